/*
 * Defense simulation. The player's fleet and constructions are placed on the field, and enemy
 * waves come from RefreshMonsterManager. The battle is lost when a team-0 central building dies,
 * and won at time end if that centre is still alive; clearing ships does not end it. GetSpawnInfo
 * turns the wave counter and battle time into a wave number and countdown. RevertHp restores both
 * ships and buildings afterward.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Game.Event;
using Game.Config;
using Game.Battle;
using Game.UI;

public class SimulationDefendController : SimulationController
{
    DefendSpawnInfo spawnInfo = new DefendSpawnInfo();
    public BuildingUnitController centr = null;
    public float recoverInterval = 3f;
    public float recoverRate = 1f;
    public float lastRecoverTime = 0f;
    private float delayTime;//延迟出怪时间
    private int lastPart = 0;
    private float lastGameTime;//上一部分开始的游戏时间

    
    public SimulationDefendController()
        : base()
    { }

    protected override void InitParams()
    {
        lastRecoverTime = 0f;
        centr = null;
        spawnInfo.reset();

        delayTime = DataCenter.Instance.GetConfigData<ConstConfig>("ConstDelayTime").value;
    }

    protected override void OnEnemySpawn(List<IUnitController> enemies)
    {
        // The event carries no data; wave numbers are exposed through GetSpawnInfo.
        this.SendSpawnFleetEvent();
    }

    public override bool CanEndBattleOnShipClear
    {
        get { return false; }
    }

    protected void SendSpawnFleetEvent()
    {
        EventCenter.Instance.SendEvent(EnumEventType.SimulationDefend, null);
    }

    /// <summary>
    /// The same spawnInfo object is returned on each call and updated in place.
    /// </summary>
    public DefendSpawnInfo GetSpawnInfo()
    {
        spawnInfo.maxNumber = _levelConfig.MonsterList.Count;

        // part counts waves already taken from the level's monster list; for example, 5 entries
        // with 3 left gives part 2.
        int part = _levelConfig.MonsterList.Count - RefreshMonsterManager.Instance.GetSurplusConfigCnt();

        if (lastPart != part)
        {
            lastPart = part;
            // Wave 1 is dated to -delayTime so it skips the countdown. With delayTime 5, at battle
            // time 0 c is 0 - (-5) = 5, which is not below 4.
            if (lastPart == 1)
            {
                lastGameTime = -delayTime;
            }
            else
            {
                lastGameTime = TimeManager.Instance.BattleTime;
            }
        }

        float refreshTime = RefreshMonsterManager.Instance.GetNextRefreshTime();
        float c = TimeManager.Instance.BattleTime - lastGameTime;
        // During the first delayTime - 1 seconds of a wave, the previous number is shown with a
        // countdown. With delayTime 5 and wave 2 started at 100, time 102 gives curNumber 1 and 5
        // - 1 - 2 = 2. If the enemy team list exists and is empty, the countdown shows 0.
        if (c < (delayTime - 1))
        {
            if(teamSeaLists.Count > 1 && teamSeaLists[1].Count <= 0)
            {
                spawnInfo.curNumber = part - 1;
                spawnInfo.nextSurplusTime = 0f;
            }
            else
            {
                
                spawnInfo.curNumber = part - 1;
                spawnInfo.nextSurplusTime = (int)delayTime - 1 - (int)c;               
            }            
        }
        else
        {         
            spawnInfo.curNumber = part;
            // Otherwise the wait is refreshTime plus delayTime minus now, truncated, and a
            // refreshTime of 0 gives 0.
            spawnInfo.nextSurplusTime = refreshTime != 0f ? (int)(refreshTime + delayTime - TimeManager.Instance.BattleTime) : 0;            
        }                                

        if (spawnInfo.nextSurplusTime < 0f)
        {
            spawnInfo.nextSurplusTime = 0f;
        }

        return spawnInfo;
    }

    protected override void SpawnUnits() {
        // Camp grids are initialised before the user's constructions are spawned as buildings.
        CampGridsManager.Instance.Init();
        SpwanPlayerFleet();
        SpawnBuilding(UserManager.Instance.GetConstructionList());
        SendEnemySpawnCommand();
    }

    protected override void UpdateExtend() { }

    private void RecoverCenterHp()
    {
        if (centr == null)
        {
            foreach (IUnitController unit in this.teamSeaLists[0])
            {
                if (unit is BuildingUnitController)
                {
                    BuildingUnitController building = unit as BuildingUnitController;
                    if (building.GetProfile().IsCentr())
                    {
                        centr = building;
                        break;
                    }
                }
            }
        }

        float now = TimeManager.Instance.BattleTime;
        if (lastRecoverTime == 0f)
        {
            lastRecoverTime = now;
        }
        else
        {
            if (now - lastRecoverTime >= recoverInterval)
            {
                if (centr.CurrentHp > 0 && centr.CurrentHp < centr.MaxHp)
                {
                    int addHp = (int)(centr.MaxHp * recoverRate / 100f);

                    centr.CurrentHp += addHp;
                }

                lastRecoverTime = now;
            }
        }
    }

    protected override void OnBuildingDeath(BuildingUnitController building)
    {
        // Only team 0 buildings matter, and losing the central one ends the battle as a loss.
        if (building.TeamID != 0)
            return;

        if (building.GetProfile().IsCentr())
        {
            this.BattleEnd(false);
        }
    }

    protected override void OnTimeEnd()
    {
        // The centre may not be cached yet, so team 0 units are searched for it before the result
        // is decided.
        if (centr == null)
        {
            foreach (IUnitController unit in this.teamSeaLists[0])
            {
                if (unit is BuildingUnitController)
                {
                    BuildingUnitController building = unit as BuildingUnitController;
                    if (building.GetProfile().IsCentr())
                    {
                        centr = building;
                        break;
                    }
                }
            }
        }

        if (centr != null && centr.CurrentHp > 0)
        {
            this.BattleEnd(true);
        }
        else
        {
            this.BattleEnd(false);
        }
    }

    public override void RevertHp()
    {
        base.RevertHp();

        // Constructions from UserManager get full HP too, in addition to the ships handled by the
        // base.
        List<BuildingProfile> buildingList = UserManager.Instance.GetConstructionList();

        if (buildingList != null && buildingList.Count > 0)
        {
            foreach (BuildingProfile profile in buildingList)
            {
                profile.CurrentHp = profile.MaxHp;
            }
        }
    }
}

public class DefendSpawnInfo
{
    public int curNumber;
    public int maxNumber;
    public float nextSurplusTime;

    public DefendSpawnInfo()
    {

    }

    /// <summary>
    /// Zeroes all fields; InitParams calls it at the start of each battle.
    /// </summary>
    public void reset()
    {
        this.curNumber = 0;
        this.maxNumber = 0;
        this.nextSurplusTime = 0;
    }
}
