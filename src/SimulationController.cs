/*
 * Base controller for simulation battles. It turns off dragged ships, real air consumption and air
 * war, and takes its level and team from the SciamachyController settings. OnEnterPrepare resets
 * state, loads the scene, starts monster refresh, spawns units through the overridable SpawnUnits
 * and enters battle. A battle ends only once, and that first BattleEnd restores the used team's
 * HP, so a simulation leaves no damage.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Event;
using Game.Config;
using Game.Battle;
using Game.UI;


public class SimulationController: BattleController
{
    public bool isResultExecute = false;

    public SimulationController()
        : base()
    {
    }

    public override bool IsDragShipBattle
    {
        get { return false; }
    }

    public override bool IsRealConsumeAir
    {
        get { return false; }
    }

    public override bool UseAirWar
    {
        get { return false; }
    }

    public override int GetCurrentLevelPoint() {
        SciamachyConfig sciConfig = GetCurrentSciConfig();
        return sciConfig.levelPoint;
    }

    public override List<WarShipProfile> GetWarShipBattleList()
    {
        FormationProfile profile = UserManager.Instance.GetFormationProfile(SciamachyController.SimulationTeamId);


        return profile.WarshipGroup;
    }

    protected SciamachyConfig GetCurrentSciConfig() {
        //请求与服务器一致的模拟战关卡
        SciamachyTypeConfig typeConfig = DataCenter.Instance.GetConfigData<SciamachyTypeConfig>((int)SciamachyController.SimulationType);

        // SimulationClass is 1-based, so class 2 uses SciamachyIdList[1].
        int sciamachyId = typeConfig.SciamachyIdList[(byte)SciamachyController.SimulationClass - 1];
        SciamachyConfig sciConfig = DataCenter.Instance.GetConfigData<SciamachyConfig>(sciamachyId);

        return sciConfig;
    }

    protected override byte GetBattleForm()
    {
        return UserManager.Instance.GetTeamForm(SciamachyController.SimulationTeamId);
    }

    protected override void OnEnterPrepare()
    {
        // InitBaseParams clears the result flag and lets a subclass reset its own state.
        // RefreshMonsterManager.Begin runs before SpawnUnits issues the enemy spawn command.
        InitBaseParams();
        Prepare();
        LoadBattleScene(_levelConfig.levelWeather);

        RefreshMonsterManager.Instance.Begin(this);
        SpawnUnits();
        GetAllAircraftNumber();

        // UseAirWar is false here, so this branch runs only when a subclass overrides it;
        // otherwise the state machine goes straight to Battle.
        if (UseAirWar && BattleAirWarManager.Instance.CheckAirWar())
        {
            BattleAirWarManager.Instance.GetAllHandersByShip();
            this._fsm.ChangeState(BattleStatus.AirWar);
        }
        else
        {
            this._fsm.ChangeState(BattleStatus.Battle);
        }
        EventCenter.Instance.SendEvent(EnumEventType.RefreshPlanesNumber);
    }

    public override ShipController SpawnPlayerShip(WarShipProfile profile)
    {
        var ship = base.SpawnPlayerShip(profile);
        if (ship != null)
        {
            ship.ResetPlaneNum();
        }
        return ship;
    }

    protected void InitBaseParams()
    {
        isResultExecute = false;
        this.InitParams();
    }

    protected virtual void InitParams() { }

    protected virtual void SpawnUnits()
    {
        SpwanPlayerFleet();
        SendEnemySpawnCommand();
    }
    protected override void UpdateExtend() { }
    protected override void OnBuildingDeath(BuildingUnitController building) { }

    protected override void OnTimeEnd()
    {
        BattleEnd(false);
    }

    public override void BattleEnd(bool isWin)
    {
        // isResultExecute makes later calls, such as a time end after a win, return without ending
        // the battle again; InitBaseParams clears it for the next battle.
        if (isResultExecute)
            return;

        this.isResultExecute = true;
        base.BattleEnd(isWin);
        this.RevertHp();
    }

    public virtual void RevertHp()
    {
        // Only profiles in the simulation team's formation are set back to MaxHp; a null or empty
        // list is skipped.
        List<WarShipProfile> warList = GetWarShipBattleList();

        if (warList != null && warList.Count > 0)
        {
            foreach (WarShipProfile profile in warList)
            {
                profile.CurrentHp = profile.MaxHp;
            }
        }
    }
}
