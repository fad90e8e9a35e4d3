/*
 * Handles the PvP spawn-point choice and fleet confirmation. SelectPoint stores the chosen area in
 * RaidController.SpawnArea and opens the formation UI. A BattleFormationSucceed event then sends
 * its team index to the server. On success, the server's team ID becomes BattleFormationID and the
 * battle starts. On failure, the point UI is shown again. An enemy-update ack loads the raid scene
 * with the new match data.
 */
using Game.Config;
using Game.Event;
using Game.UI;
using NetProto;
using NetProto.Api;
using NetProto.Dispatcher;
using NetProto.Proto;
using UnityEngine;

public class PvpSelectPointController : Controller
{
    RaidMediator mediator;
    PvpSelectPointUI uiInstance;
    public PvpSelectPointController()
    {

    }

    public override void Enter(IMediator m)
    {
        base.Enter(m);
        mediator = m as RaidMediator;
        uiInstance = UIBase<PvpSelectPointUI>.Instance;

        uiInstance.SetController(this);
        EventCenter.Instance.RegisterListener(EnumEventType.BattleFormationSucceed, OnBattleFormationSucceed);
    }

    public override void Exit()
    {
        base.Exit();
        EventCenter.Instance.UnRegisterListener(EnumEventType.BattleFormationSucceed, OnBattleFormationSucceed);
    }

    protected override void OnRegisterNetHandler()
    {
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.npvp_fight_enemy_success_ack, GetPvpFightEnemySucceed);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.npvp_fight_enemy_failed_ack, GetPvpFightEnemyFailed);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.npvp_update_enemy_ack, GetUpdateEnemy);
    }

    public void SelectPoint(byte pointIndex)
    {
        // This value later sets the spawn direction angle in RaidController.SetSpawnPoint, which
        // is 90 times the area plus 225 degrees.
        RaidController.SpawnArea = pointIndex;
        uiInstance.SetVisible(false, 0);
        UIBase<BattleFormationUI>.Instance.OpenUI(EnumBattleFormationState.PVPSelect);
    }

    public void OnBattleFormationSucceed(GameEvent ev)
    {
        // ev.Param must be a boxed byte, because unboxing any other type throws
        // InvalidCastException.
        byte index = (byte)ev.Param;
        SendPvpFightEnemyReport(index);
    }

    public void SendPvpFightEnemyReport(byte index)
    {
        npvp_fight_enemy report = new npvp_fight_enemy();
        report.teamId = index;
        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.npvp_fight_enemy_req, report);
    }

    object GetPvpFightEnemySucceed(byte[] data)
    {
        ByteArray rawData = new ByteArray(data);
        teamId info = teamId.UnPack(rawData);
        // The team ID returned by the server replaces the index that was sent.
        Singleton<UserManager>.Instance.BattleFormationID = info.Id;
        SendBattleStartEvent();
        return null;
    }

    /// <summary>
    /// Matches PvpBattleStartController.SendBattleStartEvent but also turns on the PvP info display
    /// in BattleUI.
    /// </summary>
    public void SendBattleStartEvent()
    {
        UIBase<BattleUI>.Instance.isStartPvpBattle = true;
        UIManager.Instance.Forward(UIBase<BattleUI>.Instance);
        UIBase<BattleUI>.Instance.SetPvpShowInfo(true);
        UIBase<EnemyPortUI>.Instance.SetVisible(false, 0);
        Game.Event.EventCenter.Instance.SendEvent(EnumEventType.BattleStartReady, new GameEvent());

        UIBase<BattleUI>.Instance.TiggerOpenDialog();
    }

    object GetPvpFightEnemyFailed(byte[] data)
    {
        uiInstance.SetVisible(true, 0);
        return null;
    }

    object GetUpdateEnemy(byte[] data)
    {
        ByteArray rawData = new ByteArray(data);
        npvp_match_info info = npvp_match_info.UnPack(rawData);
        // Match data is handed to MatchController before the raid scene starts loading.
        MatchController.GotoBattle(info);
        GameSceneManager.Instance.LoadSceneAsync(GameSceneManager.RaidScene, true, null, "LoadingScene");
        return null;
    }

    /// <summary>
    /// Sends the current match enemy only when one exists. RaidController spawns buildings from it,
    /// and PvpBattleEndingController caches it for the report.
    /// </summary>
    void SendBuildingEvent()
    {
        MatchEnemyUnit matchunit = MatchController.MatchEnemy;
        if(matchunit != null)
        {
            EventCenter.Instance.SendEvent(EnumEventType.EnemyBuildingInfo, matchunit);
        }
    }
}
