/*
 * Keeps one ConstructionShip for each building that is being built or upgraded. Each ship starts
 * at the building of type kConstructionTypeId and moves to a point beside its target. Enter
 * subscribes to engineer-bay count updates and construction moves: the first rebuilds the set of
 * ships and the second retargets one ship. Ships whose building is done or gone are recycled into
 * a destroy list, which Update keeps ticking until each reports CanDestory. Exit empties both
 * collections and unsubscribes.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Event;

public class ConstructionShipController : Controller
{
    private BuildingPortMediator mediator;
    /// <summary>
    /// Type of the building ships launch from.
    /// </summary>
    private int kConstructionTypeId = 10200;
    private Dictionary<ulong, ConstructionShip> constructionShipDictionary = new Dictionary<ulong, ConstructionShip>();
    private List<ConstructionShip> constructionShipDestoryList = new List<ConstructionShip>();

    public ConstructionShipController()
        : base()
    {
    }

    public override void Enter(IMediator m)
    {
        base.Enter(m);
        // The as cast leaves mediator null when m is some other mediator type.
        this.mediator = m as BuildingPortMediator;
        // Exit unregisters these same two method groups, so the pair must change together.
        EventCenter.Instance.RegisterListener(EnumEventType.UpdateEngineerBayNum, OnEventUpdateEngineerBayNum);
        EventCenter.Instance.RegisterListener(EnumEventType.ConstructionMove, OnEventConstructionMove);
    }

    public override void Exit()
    {
        base.Exit();
        constructionShipDictionary.Clear();
        constructionShipDestoryList.Clear();
        EventCenter.Instance.UnRegisterListener(EnumEventType.UpdateEngineerBayNum, OnEventUpdateEngineerBayNum);
        EventCenter.Instance.UnRegisterListener(EnumEventType.ConstructionMove, OnEventConstructionMove);
    }


    public void Init()
    {
        // Creates ships for work already in progress when the controller starts; later changes
        // arrive through UpdateEngineerBayNum.
        RefreshConstructionShip();
    }

    private void OnEventUpdateEngineerBayNum(GameEvent mEvent)
    {
        RefreshConstructionShip();
    }

    private void OnEventConstructionMove(GameEvent mEvent)
    {
        // Param must be a boxed ulong instance id, or the cast throws.
        ulong targetId = (ulong)(mEvent.Param);
        // A move event for a building that has no ship is ignored.
        if (constructionShipDictionary.ContainsKey(targetId))
        {
            // The target is recomputed from the building's current grid position, so the ship
            // follows the building to its new cell.
            Vector3 targetPosition = GetBuildingSkewPositionById(targetId);
            ConstructionShip constructionShip = constructionShipDictionary[targetId];
            constructionShip.ResetTarget(targetPosition);
        }
    }

    public override void Update()
    {
        base.Update();
        // The Count check skips creating the enumerator when there are no ships.
        if (constructionShipDictionary.Count > 0)
        {
            foreach (KeyValuePair<ulong, ConstructionShip> pair in constructionShipDictionary)
            {
                pair.Value.Update();
            }
        }
        if (constructionShipDestoryList.Count > 0)
        {
            // Ships here are out of the dictionary but still updated until their model is
            // released.
            for (int i = 0;i < constructionShipDestoryList.Count; )
            {

                ConstructionShip constructionShip = constructionShipDestoryList[i];
                // i is not advanced after a removal, because the next ship shifts into slot i. For
                // example, in [a, b] with a ready, a is removed and b, now at index 0, is checked
                // in the same pass.
                if (constructionShip.CanDestory)
                {
                    constructionShipDestoryList.RemoveAt(i);
                }
                else
                {
                    constructionShip.Update();
                    i++;
                }
            }
        }
    }

    /// <summary>
    /// Adds a ship for each building under work, then sends away the ones whose building finished
    /// or is gone.
    /// </summary>
    private void RefreshConstructionShip()
    {
        List<BuildingProfile> constructionList = UserManager.Instance.GetConstructionList();
        //1.add new
        int constructionListCount = constructionList.Count;
        for (int i = 0; i < constructionListCount; i++)
        {
            BuildingProfile item = constructionList[i];
            // This is the same test IsComplate uses, so a ship added here is not removed again by
            // the second pass of the same refresh.
            if (item.BuildTLeftime > 0 || item.UpgradeLeftTime > 0)
            {
                ulong targetId = item.InstanceId;
                if (!constructionShipDictionary.ContainsKey(targetId))
                {
                    // Every new ship starts from the same meeting point, whichever building it
                    // serves.
                    Vector3 meetingPosition = GetBuildingSkewPositionByType(kConstructionTypeId);
                    ConstructionShip constructionShip = new ConstructionShip();
                    // Added before Init so the ship is tracked by its target id.
                    constructionShipDictionary.Add(targetId, constructionShip);
                    constructionShip.Init(targetId, meetingPosition);

                    Vector3 targetPosition = GetBuildingSkewPositionById(targetId);
                    constructionShip.MoveToTarget(targetPosition);
                }
            }
        }

        //2.remove over 
        foreach (ConstructionShip item in constructionShipDictionary.Values)
        {
            // The building is looked up again rather than taken from constructionList, so
            // buildings that are no longer in the user's data are also caught.
            if (IsComplate(item.TargetBuildingId))
            {
                item.Recycle();
                constructionShipDestoryList.Add(item);
            }
        }

        // Removed in a second pass, since changing the dictionary during the foreach would throw.
        for (int i = 0; i < constructionShipDestoryList.Count; i++)
        {
            ConstructionShip item = constructionShipDestoryList[i];
            // If a building restarts work, a new ship can hold the same id while the old one is
            // still in the destroy list. The reference check keeps that new ship in the
            // dictionary.
            if(constructionShipDictionary.ContainsKey(item.TargetBuildingId) && ReferenceEquals(constructionShipDictionary[item.TargetBuildingId], item))
            {
                constructionShipDictionary.Remove(item.TargetBuildingId);
            }
        }
    }

    private bool IsComplate(ulong buildingId)
    {
        // A missing building counts as complete, so its ship is sent away.
        BuildingProfile buildingProfile = UserManager.Instance.GetConstruction(buildingId);
        if (buildingProfile == null)
        {
            return true;
        }
        if (buildingProfile.BuildTLeftime > 0 || buildingProfile.UpgradeLeftTime > 0)
        {
            return false;
        }
        return true;
    }

    private Vector3 GetBuildingSkewPosition(BuildingProfile profile)
    {
        Vector3 position = CampGridsManager.Instance.GetContentWorldPos(profile.UnitController);
        // Offsets x by (Size.X-1) cells; a 3-wide building on 3-unit cells moves 6 units.
        float delta = CampGridsManager.Instance.CellSize * (profile.Size.X - 1);
        position.x -= delta;
        return position;
    }
    private Vector3 GetBuildingSkewPositionById(ulong id)
    {
        BuildingProfile profile = UserManager.Instance.GetConstruction(id);
        return GetBuildingSkewPosition(profile);
    }
    private Vector3 GetBuildingSkewPositionByType(int type)
    {
        BuildingProfile profile = UserManager.Instance.GetBuildingByType(type);
        return GetBuildingSkewPosition(profile);
    }

    public void ClearTrails()
    {
        // Ships in the destroy list are not included, so their trails are left as they are.
        foreach (KeyValuePair<ulong, ConstructionShip> pair in constructionShipDictionary)
        {
           pair.Value.ClearTrail();
        }
    }
}
