/*
 * Sends the arena settlement to the server and handles the reply. BattleEnd turns a result code
 * into win and debug flags and reads the arena type and fighting value from PVPFormationTeamUI. It
 * then sends arena_settlement. isWin is kept in a field so the success handler can pass it to
 * PvpEndingUI. Both the success and the failure ack request fresh arena basic info.
 */
using Game.Battle;
using Game.Config;
using Game.Event;
using Game.UI;
using NetProto.Api;
using NetProto.Proto;
using UnityEngine;
using UnityEngine.SceneManagement;
using NetProto;

public class AreanEndingController : Controller
{
    private bool isWin;
    #region IController Support
    /// <summary>
    /// 场景进入接口
    /// </summary>
    public override void Enter(IMediator m)
    {
        base.Enter(m);
    }
    /// <summary>
    /// 场景退出接口
    /// </summary>
    public override void Exit()
    {
        base.Exit();
    }

    protected override void OnRegisterNetHandler()
    {
        base.OnRegisterNetHandler();
        NetCore.Instance.RegisterHandler(ENetMsgId.arena_war_report_success_ack, EndingSuccess);
        NetCore.Instance.RegisterHandler(ENetMsgId.arena_war_report_failed_ack, EndingFailed);
    }
    #endregion
    //战斗结束
    public void BattleEnd(int resultType)
    {
        bool isWinDebug = false;
        // DebugWin counts as a win with the debug flag set; Win is a plain win; any other code is
        // a loss.
        if (resultType == BattleTool.BattleResult_DebugWin)
        {
            isWin = true;
            isWinDebug = true;
        }
        else
        {
            if (resultType == BattleTool.BattleResult_Win)
            {
                isWin = true;
            }
            else
            {
                isWin = false;
            }
            isWinDebug = false;
        }
        int groupType = UIBase<PVPFormationTeamUI>.Instance.CurHard;
        float _fighting = UIBase<PVPFormationTeamUI>.Instance.CurFightValue;
        bool result = isWin;
        NetProto.Proto.arena_settlement areanEnding = new arena_settlement();
        // The arena type is sent as a byte, so a CurHard value above 255 would wrap.
        areanEnding.arenatype = (byte)groupType;
        areanEnding.clientCombatEffectiveness = _fighting;
        areanEnding.result = isWin;
        areanEnding.debug = isWinDebug;
        NetCore.Instance.Send(ENetMsgId.arena_war_report_req, areanEnding);
    }
    //结算返回数据
    object EndingSuccess(byte[] data)
    {
        ByteArray ba = new ByteArray(data);
        arena_settlement_return_info ending = arena_settlement_return_info.UnPack(ba);
        // isWin here is the value stored by the most recent BattleEnd call.
        UIBase<PvpEndingUI>.Instance.initData(isWin, ending, UIBase<PVPFormationTeamUI>.Instance.CurAreanInfo,
        UIBase<PvpSelectEnemyUI>.Instance.SelfWarshipList);
        UIManager.Instance.Forward(UIBase<PvpEndingUI>.Instance);
        NetCore.Instance.Send(ENetMsgId.arena_basicinfo_req);
        return null;
    }

    object EndingFailed(byte[] data)
    {
        // On failure no UI is shown; only the arena basic info is requested again.
        NetCore.Instance.Send(ENetMsgId.arena_basicinfo_req);
        return null;
    }
}
