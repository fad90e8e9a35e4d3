/*
 * Score-based drag-ship simulation (IsDragShipBattle is true). Only enemies are spawned at start.
 * Each destroyed team-1 ship adds its GetSkillHuanNum value to the score, and reaching the maximum
 * score from the win conditions wins the battle.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Event;
using Game.Config;
using Game.Battle;
using Game.UI;

public class SimulationDragController : SimulationController
{
    private int score = 0;
    private int maxScore = 0;

    public SimulationDragController()
        : base()
    { }

    public override bool IsDragShipBattle
    {
        get { return true; }
    }

    protected override void SpawnUnits()
    {
        SendEnemySpawnCommand();
        SendScoreChange();
    }

    protected override void InitParams()
    {
        score = 0;
        maxScore = 0;

        SciamachyConfig sciConfig = this.GetCurrentSciConfig();

        List<int> wincon = sciConfig.WinConditionList;

        // A first win condition of 1 means the second entry is the maximum score; a value of 0 or
        // less is logged as a config error.
        if (wincon[0] == 1)
        {
            maxScore = wincon[1];
            if (maxScore <= 0)
            {
                UDebug.LogError("模拟投船战最大积分配置错误");
            }
        }
    }

    protected override void OnShipDeath(ShipController ship)
    {
        if (ship.TeamID != 1)
            return;

        int huanScore = ship.GetSkillHuanNum();

        score += huanScore;

        SendScoreChange();
        // For example, maxScore 10, score 8 and a ship worth 3 gives 11 and a win.
        if (score >= maxScore)
        {
            BattleEnd(true);
        }
    }

    protected void SendScoreChange()
    {
        EventCenter.Instance.SendEvent(EnumEventType.SimulationScore, null);
    }

    public SimulationScoreInfo GetScoreInfo()
    {
        // A new snapshot is built on each call, so later score changes do not alter it.
        SimulationScoreInfo info = new SimulationScoreInfo();

        info.current = this.score;
        info.max = this.maxScore;

        return info;
    }
}

public class SimulationScoreInfo
{
    public int current;
    public int max;

    public SimulationScoreInfo()
    { }
}
