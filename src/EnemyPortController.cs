/*
 * Controller for the enemy port screen in raids. On entry it binds the UI and broadcasts the
 * matched enemy stored in MatchController.MatchEnemy. It then handles server replies for
 * refreshing the enemy and for retreating. A successful refresh replaces the stored match through
 * MatchController.GotoBattle, redraws the UI and broadcasts the new enemy. A successful retreat
 * loads the building port scene, and each failure shows a translated tip keyed by the server's
 * error code.
 */
using Game;
using Game.Event;
using Game.Config;
using Game.SDK.Analyse;
using Game.UI;
using Manager;
using NetProto;
using Api = NetProto.Api;
using NetProto.Proto;
using UnityEngine;

public class EnemyPortController : Controller
{
    private RaidMediator mediator;

    public static bool isRetreat = false;
    public EnemyPortController()
    {

    }
    public override void Enter(IMediator m)
    {
        base.Enter(m);
        mediator = m as RaidMediator;


        EnemyPortUI.Instance.SetController(this);


        SendBuildingEvent();
    }
    public override void Exit()
    {
        base.Exit();

    }

    protected override void OnRegisterNetHandler()
    {
        NetCore.Instance.RegisterHandler(Api.ENetMsgId.npvp_refresh_enemy_success_ack, Receive_RefreshSuccess);
        NetCore.Instance.RegisterHandler(Api.ENetMsgId.npvp_refresh_enemy_failed_ack, Receive_RefreshFailed);


        NetCore.Instance.RegisterHandler(Api.ENetMsgId.npvp_cancel_enemy_success_ack, Receive_RetreatSuccess);
        NetCore.Instance.RegisterHandler(Api.ENetMsgId.npvp_cancel_enemy_failed_ack, Receive_RetreatFailed);
    }

    private void SendBuildingEvent()
    {
        var match = MatchController.MatchEnemy;
        // When no match is stored, no event is sent.
        if (match != null)
        {
            Game.Event.EventCenter.Instance.SendEvent(Game.Event.EnumEventType.EnemyBuildingInfo, match, 0f);
        }
    }

    #region 发送和接收

    //邀战
    private object Receive_RefreshSuccess(byte[] data)
    {
        var ba = new ByteArray(data);
        var msg = npvp_match_info.UnPack(ba);
        // GotoBattle runs first so that SendBuildingEvent broadcasts the newly received match and
        // not the previous one.
        MatchController.GotoBattle(msg);
        EnemyPortUI.Instance.RefreshUI();
        SendBuildingEvent();
        return null;
    }
    private object Receive_RefreshFailed(byte[] data)
    {
        var ba = new ByteArray(data);
        var msg = error_index.UnPack(ba);
        // The server's error code is the key into the TranslationConfig table, and the tip shows
        // that entry's text.
        var kTranslationCfg = DataCenter.Instance.GetConfigData<TranslationConfig>(msg.code);
        ShowTipsUI.Instance.ShowTips(kTranslationCfg.text);
        return null;
    }

    //一键撤退
    private object Receive_RetreatSuccess(byte[] data)
    {
        // The success reply's payload is not read; receiving the message is enough to leave for
        // the port scene.
        GameSceneManager.Instance.LoadSceneAsync(GameSceneManager.BuildingPortScene);
        return null;
    }
    private object Receive_RetreatFailed(byte[] data)
    {
        var ba = new ByteArray(data);
        var msg = error_index.UnPack(ba);
        var kTranslationCfg = DataCenter.Instance.GetConfigData<TranslationConfig>(msg.code);
        ShowTipsUI.Instance.ShowTips(kTranslationCfg.text);
        return null;
    }
    #endregion
}
