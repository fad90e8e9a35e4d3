/*
 * Runs a raid battle against enemy buildings and ships, and can also play back a recorded one.
 * Enter pauses logic, registers listeners and sends ReplayRequest. The battle then starts from
 * either BattleStartReady or ReplayStart. Both paths compute spawn points from the static
 * spawnArea, spawn units and unpause. EnemyBuildingInfo rebuilds the enemy buildings and caches
 * enemy warships, which SendPvpEnemySpawnCommand later queues as a spawn command. On exit the
 * battle group's HP is recharged and the listeners are removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Summoner;
using UnityEngine;
using Manager;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using Game.Config;
using Game.Event;
using Game.Battle;
using Game.Command;
using Game.Pool;
using Game.UI;

public class RaidController : BattleController
{
    /// <summary>
    /// This is static, so it outlives controller instances. It is written by
    /// PvpSelectPointController.SelectPoint or restored from a replay record.
    /// </summary>
    private static byte spawnArea = 0;
    private List<WarShipProfile> warShipProfileList = null;

    public RaidController() : base()
    {
    }

    public override void Enter(IMediator m)
    {
        base.Enter(m);

        // Logic stays paused until a start event arrives.
        PauseLogic = true;

        EventCenter.Instance.RegisterListener(EnumEventType.EnemyBuildingInfo, OnSpawnBuilding);
        EventCenter.Instance.RegisterListener(EnumEventType.BattleStartReady, OnStartBattle);
        EventCenter.Instance.RegisterListener(EnumEventType.ReplayStart, OnReplayStart);

        EventCenter.Instance.SendEvent(EnumEventType.ReplayRequest);
    }

    public static byte SpawnArea
    {
        get { return spawnArea; }
        set { spawnArea = value; }
    }

    protected override void OnEnterPrepare()
    {
        Prepare();
        // 加载战场地图
        LoadBattleScene();
        _fsm.ChangeState(BattleStatus.Battle);
    }

    /// <summary>
    /// On every call, this moves the scene objects PlayerSpawn and EnemySpawn to SpawnPoint[0] and
    /// SpawnPoint[1] and turns each toward its assembly point. Team 0 gets the player transform and
    /// any other team gets the enemy transform. SetSpawnPoint must have run first so those entries
    /// exist.
    /// </summary>
    protected override Transform GetSpawnPoint(byte teamId = 0)
    {
        Vector2 point = SpawnPoint[teamId];

        Transform fleetTransform = GameObject.Find("PlayerSpawn").transform;
        Transform enemyTransform = GameObject.Find("EnemySpawn").transform;

        fleetTransform.position = new Vector3(SpawnPoint[0].x, 0, SpawnPoint[0].y);
        enemyTransform.position = new Vector3(SpawnPoint[1].x, 0, SpawnPoint[1].y);

        fleetTransform.LookAt(new Vector3(_assemblyPoint[0].x, 0, _assemblyPoint[0].y));
        enemyTransform.LookAt(new Vector3(_assemblyPoint[1].x, 0, _assemblyPoint[1].y));

        Transform t = null;

        if (teamId == 0)
        {
            t = fleetTransform;
        }
        else
        {
            t = enemyTransform;
        }

        return t;
    }

    /// <summary>
    /// Spawn points are set before anything spawns, and the enemy ship command is queued before the
    /// player fleet spawns.
    /// </summary>
    public void OnStartBattle(GameEvent ev)
    {
        SetSpawnPoint();
        SendPvpEnemySpawnCommand();
        SpwanPlayerFleet();
        PauseLogic = false;
        GetAllAircraftNumber();

        UIBase<BattleUI>.Instance.AirState = BattleUI.BattleAirState.RaidAir;
        EventCenter.Instance.SendEvent(EnumEventType.RefreshPlanesNumber);
    }

    public override ShipController SpawnPlayerShip(WarShipProfile profile)
    {
        var sc = base.SpawnPlayerShip(profile);

        if (sc != null)
        {
            sc.ResetPlaneNum();
        }

        return sc;
    }

    void OnReplayStart(GameEvent ev)
    {
        ReplayInfo info = ev.Param as ReplayInfo;
        // The recorded JSON is parsed into a FrameRecorder with LitJson. Its spawnArea is copied
        // into the static field before SetSpawnPoint, so the replay uses the same direction as the
        // original battle.
        FrameRecorder recordData = LitJson.JsonMapper.ToObject<FrameRecorder>(info.recordStr);

        FrameEventCenter.Instance.SetRecord(recordData);

        spawnArea = recordData.spawnArea;

        SetSpawnPoint();
        SpawnBuilding(info.buildingList, (byte)EnumTeam.ENEMY);
        SpwanEnemyShips(info.shipEnemyList);
        SpwanPlayerFleet(info.shipList, info.formType);

        PauseLogic = false;
    }

    /// <summary>
    /// Does nothing until OnSpawnBuilding has cached a non-empty enemy ship list. The command
    /// object comes from the object pool.
    /// </summary>
    public void SendPvpEnemySpawnCommand()
    {
        if(warShipProfileList == null || warShipProfileList.Count <= 0)
        {
            return;
        }

        IManagedObj cmd = ObjectPool.Instance.Get(typeof(SpwanShipsCommand));
        SpwanShipsCommand spwanShipsCommand = cmd as SpwanShipsCommand;
        spwanShipsCommand.SetParam(warShipProfileList, this);
        CommandCenter.Instance.AddCommand(spwanShipsCommand);
    }

    /// <summary>
    /// The direction is forward rotated about Y by 90 times spawnArea plus 225 degrees. Area 0
    /// gives 225 degrees, about (-0.707, 0, -0.707), and area 1 gives 315 degrees, about (-0.707,
    /// 0, 0.707). The player spawns at ConstBuildStart × 3 along that direction and assembles at
    /// ConstBuildFoothold × 3. The second spawn is the origin, with its assembly point at
    /// ConstBuildFoothold along the same direction. The factor of 3 matches the map size scaling in
    /// InitData.
    /// </summary>
    void SetSpawnPoint()
    {
        float realFoothold = Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstBuildStart").value;
        float realFootholdThrough = Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstBuildFoothold").value;

        Vector3 dir = Quaternion.Euler(0, 90 * spawnArea + 225, 0) * Vector3.forward;
        Vector3 spawnPos = dir * realFoothold * 3;
        Vector3 asPos = dir * realFootholdThrough * 3;
        Vector3 point = dir * realFootholdThrough;

        _spawnPoint.Add(new Vector2(spawnPos.x, spawnPos.z));
        _assemblyPoint.Add(new Vector2(asPos.x, asPos.z));

        SpawnPoint.Add(new Vector2(0, 0));
        _assemblyPoint.Add(new Vector2(point.x, point.z));
    }

    protected override void InitData()
    {
        // The battle time limit and square field size come from constants. The field side is
        // ConstBuildMapSize × 3.
        _timeLimit = (uint)Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstBuildBattleTime").value;

        float length = Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstBuildMapSize").value * 3f;
        _fieldLimit = new Vector2(length, length);
    }

    void OnSpawnBuilding(GameEvent ev)
    {
        // Old buildings and containers are cleared first, so each match event fully replaces the
        // previous layout.
        ClearBuilding();
        ClearContainer();

        MatchEnemyUnit matchunit = ev.Param as MatchEnemyUnit;
        List<BuildingProfile> infolist = matchunit.BuildInfoList;
        warShipProfileList = matchunit.WarShipInfoList;

        SpawnBuilding(infolist, (byte)EnumTeam.ENEMY);

        if (infolist != null && infolist.Count > 0)
        {
            int len = infolist.Count;
            for (int i = 0; i < len; i++)
            {
                BuildingProfile profile = infolist[i];
                if (profile == null)
                {
                    continue;
                }

                // GENERATE buildings have their "all" child shown and its "jiguang" child hidden.
                // Both lookups assume these children exist.
                if (profile.Type == (int)EnumBuildingType.GENERATE)
                {
                    var t = profile.UnitController.UnitTransform.Find(profile.UnitController.UnitTransform.name + "/" + "all");
                    t.gameObject.SetActive(true);
                    var son = profile.UnitController.UnitTransform.Find(profile.UnitController.UnitTransform.name + "/" + "all/jiguang");
                    son.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// In this mode aircraft are not really consumed and the player cannot operate.
    /// </summary>
    public override bool IsRealConsumeAir
    {
        get { return false; }
    }

    public override bool IsCanOperator
    {
        get { return false; }
    }

    protected override void OnControllerExit()
    {
        Singleton<UserManager>.Instance.RechargeBattleGroupHp();

        EventCenter.Instance.UnRegisterListener(EnumEventType.EnemyBuildingInfo, OnSpawnBuilding);
        EventCenter.Instance.UnRegisterListener(EnumEventType.BattleStartReady, OnStartBattle);
        EventCenter.Instance.UnRegisterListener(EnumEventType.ReplayStart, OnReplayStart);
    }
}

/// <summary>
/// Payload of the ReplayStart event. recordStr holds the FrameRecorder JSON, and formType is passed
/// to SpwanPlayerFleet.
/// </summary>
public class ReplayInfo
{
    public List<WarShipProfile> shipList;
    public List<WarShipProfile> shipEnemyList;
    public List<BuildingProfile> buildingList;
    public string recordStr;
    public byte formType;
}
