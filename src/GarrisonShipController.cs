/*
 * Shows defence ships moored at finished garrison buildings of type 14000. InitData fills the
 * building map from the user's construction list, and BuildingDone adds or replaces a building
 * when one finishes and then redraws. A DefendShips event also redraws. Each redraw recycles the
 * current ships and creates one GarrsionShip for every non-null warship of formation 101 at every
 * garrison building. Exit recycles the ships and removes both listeners.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using DG.Tweening;

using Game;
using Game.UI;
using Game.Event;
using Game.Config;



public class GarrisonShipController : Controller
{
    int kGarrisonTypeId = 14000;
    int kDefFormationId = 101;

    Dictionary<ulong, BuildingProfile> garrsionBuildings = new Dictionary<ulong, BuildingProfile>();
    List<GarrsionShip> garrsionShips = new List<GarrsionShip>();

    public GarrisonShipController()
    {

    }

    public override void Enter(IMediator m)
    {
        base.Enter(m);

        EventCenter.Instance.RegisterListener(EnumEventType.BuildingDone, BuildingDone);
        EventCenter.Instance.RegisterListener(EnumEventType.DefendShips, GarrsionShipDisplay);
    }
    public override void Exit()
    {
        base.Exit();

        RecycleAllGarrsionShip();
        garrsionShips.Clear();

        EventCenter.Instance.UnRegisterListener(EnumEventType.BuildingDone, BuildingDone);
        EventCenter.Instance.UnRegisterListener(EnumEventType.DefendShips, GarrsionShipDisplay);
    }

    public void InitData()
    {
        // Clearing first lets InitData be called again without Dictionary.Add throwing on an
        // InstanceId already present.
        garrsionBuildings.Clear();
        var constructionList = UserManager.Instance.GetConstructionList();
        for (int i = 0; i < constructionList.Count; i++)
        {
            // Only finished buildings count; a building with zero time left is included.
            if (constructionList[i].BuildTLeftime <= 0)
            {
                AddBuilding(constructionList[i]);
            }
        }
    }

    public void AddBuilding(BuildingProfile building)
    {
        if (building.Type != kGarrisonTypeId)//判断是否是防御建筑
            return;

        // Unlike BuildingDone, this uses Add, so a second call with the same InstanceId throws an
        // ArgumentException.
        garrsionBuildings.Add(building.InstanceId, building);
    }

    private void BuildingDone(GameEvent mEvent)
    {
        var mBuilding = mEvent.Param as BuildingProfile;
        if (mBuilding.Type != kGarrisonTypeId)//判断是否是防御建筑
            return;

        if (garrsionBuildings != null)
        {
            // Adds or replaces, so a repeated BuildingDone for the same building just updates the
            // stored profile.
            if (!garrsionBuildings.ContainsKey(mBuilding.InstanceId))
                garrsionBuildings.Add(mBuilding.InstanceId, mBuilding);
            else
                garrsionBuildings[mBuilding.InstanceId] = mBuilding;
        }

        ShowGarrsionShip();
    }

    private void GarrsionShipDisplay(GameEvent mEvent)
    {
        ShowGarrsionShip();
    }

    private void RecycleAllGarrsionShip()
    {
        foreach (var item in garrsionShips)
        {
            item.Recycle();
        }

        garrsionShips.Clear();
    }

    private void ShowGarrsionShip()
    {
        RecycleAllGarrsionShip();
        garrsionShips.Clear();

        var enumerator = garrsionBuildings.GetEnumerator();

        foreach (var item in garrsionBuildings.Values)
        {
            // The same formation 101 is used for every garrison building, so each building gets
            // ships for the same warships.
            byte fid = (byte)kDefFormationId;
            var formation = UserManager.Instance.GetFormationProfile(fid);
            if (formation == null) continue;

            for (var i = 0; i < formation.WarshipGroup.Count; i++) {
                var ship = formation.WarshipGroup[i];
                if (ship == null) continue;

                GarrsionShip garrison = new GarrsionShip();
                // The slot index plus one picks the mooring point: slot 0 goes to p1 and slot 2 to
                // p3. Null slots are skipped but still use up their number.
                garrison.Init(item, ship, i + 1);
                garrsionShips.Add(garrison);
            }
        }
    }

    //清除尾迹
    public void ClearTrails()
    {
        for (var i = 0; i < garrsionShips.Count; i++)
        {
            garrsionShips[i].ClearTrail();
        }
    }
}
