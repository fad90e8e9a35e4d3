/*
 * Starts an arena fight against a chosen enemy. SendFight stores both teams, the robot flag and
 * static PvpAnimationData from each team's first ship, sets the PVP battle formation id from the
 * difficulty, and sends the start request. On success the stored teams become ArenaController's
 * static team info and the arena scene loads; on failure a translated tip is shown. SendFight must
 * run before the success ack, which reads the teams it stored.
 */
using System;
using System.Collections.Generic;
using NetProto.Proto;
using Game.UI;
using NetProto.Api;
using UnityEngine;
using Game.Config;
using UnityEngine.Events;
using NetProto;

public class PvpSelectEnemyController:Controller
{
	/// <summary>
	/// The mediator.
	/// </summary>
	private CampMediator mediator;  
	private List<WarShipProfile> SelfTeam;
	private List<WarShipProfile> EnemyTeam;
    private bool isrobot;
    /// <summary>
    /// Static, so it keeps the last SendFight's data after this controller exits, until the next
    /// call replaces it.
    /// </summary>
    public static PvpAnimationData pvpAnimationdata;
	public PvpSelectEnemyController()
	{
	}
	public override void Enter(IMediator m)
	{
		base.Enter(m);
        mediator = m as CampMediator;
        //注册ui与controller消息
        UIBase<PvpSelectEnemyUI>.Instance.SetController(this);
	}
    protected override void OnRegisterNetHandler()
    {
        base.OnRegisterNetHandler();
        NetCore.Instance.RegisterHandler(ENetMsgId.arena_start_war_success_ack, FightSuccesd);

        NetCore.Instance.RegisterHandler(ENetMsgId.arena_start_war_failed_ack, FightFailed);
    }
    public override void Exit()
    {
        base.Exit();
    }
    public void SendFight(arena_basic_type_info selfarena,arena_match_enemy_info enemyarena,int CurhardNo,UInt64 userID,List<WarShipProfile> _SelfTeam, List<WarShipProfile>_EnemyTeam,bool _isrobot)
    {
        // Both team lists need at least one ship; an empty list makes index 0 throw before any
        // request is sent.
        pvpAnimationdata = new PvpAnimationData(_SelfTeam[0], _EnemyTeam[0], selfarena, enemyarena);

        // Difficulties 0, 1 and 2 map to 201, 202 and 203; any other value leaves
        // BattleFormationIDByPvp as it was.
        switch (CurhardNo)
        {
            case 0:
                UserManager.Instance.BattleFormationIDByPvp = 201;
                break;
            case 1:
                UserManager.Instance.BattleFormationIDByPvp = 202;
                break;
            case 2:
                UserManager.Instance.BattleFormationIDByPvp = 203;
                break;
        }

        arena_war_start war_Start = new arena_war_start();
        war_Start.arenaType = (Byte)CurhardNo;
        war_Start.enemyid = userID;
        SelfTeam = _SelfTeam;
        EnemyTeam = _EnemyTeam;
        isrobot = _isrobot;
        NetCore.Instance.Send(ENetMsgId.arena_start_war_req, war_Start);
    }
    public object FightSuccesd(byte[] data)
    {
        // The player team is marked not robot and the enemy team robot; the ship lists are the
        // references SendFight kept.
        ArenaController.TeamInfo _PlayerTeam = new ArenaController.TeamInfo();
        _PlayerTeam.isRobot = false;
        _PlayerTeam.ships = SelfTeam;
        ArenaController.TeamInfo _EnemyTeam = new ArenaController.TeamInfo();
        _EnemyTeam.isRobot = true;
        _EnemyTeam.ships = EnemyTeam;

        // Hides the current screen before the async load so it is not shown during the scene
        // change.
        UIManager.Instance.CurrentUI.SetVisible(false, 0);

        ArenaController.playerTeamInfo = _PlayerTeam;
        ArenaController.enemyTeamInfo = _EnemyTeam;

        GameSceneManager.Instance.LoadSceneAsync(GameSceneManager.ArenaScene,false,null,"PvpLogingScene");
        return null;
    }
    public object FightFailed(byte[] data)
    {
        ByteArray bt = new ByteArray(data);
        error_info error = error_info.UnPack(bt);
        TranslationConfig language = DataCenter.Instance.GetConfigData<TranslationConfig>(error.code);
        UIBase<ShowTipsUI>.Instance.ShowTips(language.text, 1);
        return null;
    }
}
/// <summary>
/// Holds references to both lead ships and both sides' arena info, all set by its constructor.
/// </summary>
public class PvpAnimationData
{
    public WarShipProfile _self;
    public WarShipProfile _enemy;
    public arena_basic_type_info _selfinfo;
    public arena_match_enemy_info _enemyinfo;
    public PvpAnimationData(WarShipProfile self, WarShipProfile enemy, arena_basic_type_info selfinfo, arena_match_enemy_info enemyinfo)
    {
        _self = self;
        _enemy = enemy;
        _selfinfo = selfinfo;
        _enemyinfo = enemyinfo;
    }


}
