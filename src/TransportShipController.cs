/*
 * Runs one TransportShip per finished building whose first characteristic contains res. InitData
 * and BuildingDone register buildings by InstanceId, creating the ship object the first time and
 * only updating the profile after that. ShowTransportShip recycles every ship and re-initialises
 * each from its stored profile. Update ticks every ship each frame, and the TransportShip event
 * shows or hides the ships according to its bool parameter.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using DG.Tweening;

using Game;
using Game.UI;
using Game.Event;
using Game.Config;




public class TransportShipController : Controller
{
    Dictionary<ulong, BuildingProfile> buildingDic = new Dictionary<ulong, BuildingProfile>();
    Dictionary<ulong, TransportShipInfo> transportShipDic = new Dictionary<ulong, TransportShipInfo>();

    public TransportShipController()
    {

    }

    public override void Enter(IMediator m)
    {
        base.Enter(m);

        EventCenter.Instance.RegisterListener(EnumEventType.BuildingDone, BuildingDone);
        EventCenter.Instance.RegisterListener(EnumEventType.TransportShip, TransportShipDisplay);
    }
    public override void Exit()
    {
        base.Exit();
        buildingDic.Clear();

        // Ships are recycled before transportShipDic is cleared, because the map is the only
        // reference this controller keeps to them.
        RecycleAllTranportShip();
        transportShipDic.Clear();

        EventCenter.Instance.UnRegisterListener(EnumEventType.BuildingDone, BuildingDone);
        EventCenter.Instance.UnRegisterListener(EnumEventType.TransportShip, TransportShipDisplay);
    }

    public void InitData()
    {
        var constructionList = UserManager.Instance.GetConstructionList();
        for (int i = 0; i < constructionList.Count; i++)
        {
            if (constructionList[i].BuildTLeftime <= 0)
            {
                // Only the first characteristic is checked here, while TransportShip searches all
                // of them for res.
                if (constructionList[i].Characteristic.Count > 0)
                {
                    var ss = constructionList[i].Characteristic[0];
                    if (ss.Contains("res"))
                    {
                        AddBuilding(constructionList[i]);
                    }
                }
            }
        }
    }

    public override void Update()
    {
        base.Update();

        var enumerator = transportShipDic.GetEnumerator();

        while (enumerator.MoveNext())
        {
            // Every registered ship is ticked, including recycled ones; their OnUpdate returns
            // early because they have no building transform.
            enumerator.Current.Value.ship.OnUpdate();
        }
        enumerator.Dispose();
    }

    public void AddBuilding(BuildingProfile building)
    {
        if (!buildingDic.ContainsKey(building.InstanceId))
            buildingDic.Add(building.InstanceId, building);
        else
            buildingDic[building.InstanceId] = building;

        // The existing TransportShip is kept and only its profile replaced, so a repeated call
        // never creates a second ship for one building.
        if (transportShipDic.ContainsKey(building.InstanceId))
            transportShipDic[building.InstanceId].buildingProfile = building;
        else
        {
            TransportShipInfo info = new TransportShipInfo();
            info.ship = new TransportShip();
            info.buildingProfile = building;

            transportShipDic.Add(building.InstanceId, info);
        }
    }

    void BuildingDone(GameEvent mEvent)
    {
        var mBuilding = mEvent.Param as BuildingProfile;
        // A building with no characteristics triggers no redraw, but any other finished building,
        // res or not, redraws all ships.
        if (mBuilding.Characteristic.Count == 0)
            return;

        if (mBuilding.Characteristic[0].Contains("res"))
            AddBuilding(mBuilding);

        ShowTransportShip();
    }

    void TransportShipDisplay(GameEvent mEvent)
    {
        // The parameter must be a bool, otherwise the cast throws. False recycles the ships but
        // keeps them registered.
        var value = (bool)mEvent.Param;
        if (value)
            ShowTransportShip();
        else
            RecycleAllTranportShip();
    }

    private void RecycleAllTranportShip()
    {
        var enumerator = transportShipDic.GetEnumerator();
        while (enumerator.MoveNext())
        {
            enumerator.Current.Value.ship.Recycle();
        }
    }

    private void ShowTransportShip()
    {
        // Recycling first returns every current model to the pool before Init loads a new one for
        // each building.
        RecycleAllTranportShip();

        var enumerator = transportShipDic.GetEnumerator();

        while (enumerator.MoveNext())
        {
            enumerator.Current.Value.ship.Init(enumerator.Current.Value.buildingProfile);

        }
    }

    //清除尾迹
    public void ClearTrails()
    {
        foreach (var tsi in transportShipDic)
        {
            tsi.Value.ship.ClearTrail();
        }
    }
}
//运输船
public class TransportShipInfo
{
    public BuildingProfile buildingProfile;
    public TransportShip ship;
}
