/*
 * Controller for PvP matching and ticket display. Enter binds the match and port UIs and reads the
 * ticket cap and per-ticket regain time from ConstConfig. Battle_PVP_MatchReq sends an empty
 * request. On success a coroutine shows the match-end state and waits 2.2 seconds. It then hides
 * both UIs, stores the match and ticket counts, and loads the raid scene. On failure a translated
 * tip is shown and the match UI returns to its start state.
 */
using Game;
using NetProto;
using Api = NetProto.Api;
using Game.Config;
using System.Collections;
using System.Collections.Generic;
using Game.UI;
using Game.SDK.Analyse;
using NetProto.Proto;
using UnityEngine;
using Manager;

public class MatchController : Controller
{
    private CampMediator mediator;
    /// <summary>
    /// Static so that other controllers, such as the enemy port screen, can read the current match
    /// after the scene change.
    /// </summary>
    public static MatchEnemyUnit MatchEnemy;

    public MatchController()
    {

    }

    public override void Enter(IMediator m)
    {
        base.Enter(m);
        mediator = m as CampMediator;

        MatchUI.Instance.SetController(this);
        PortUI.Instance.SetController(this);

        // These overwrite the field defaults of 5 and 7200, so the defaults only apply before
        // Enter runs.
        maxTimes = (int)(DataCenter.Instance.GetConfigData<ConstConfig>("ConstTicket").value);
        RefreshRate = (int)(DataCenter.Instance.GetConfigData<ConstConfig>("ConstTicketRegainTime").value);
    }
    public override void Exit()
    {
        base.Exit();
    }

    protected override void OnRegisterNetHandler()
    {
        NetCore.Instance.RegisterHandler(Api.ENetMsgId.npvp_match_success_ack, ReceivePVPMatchSuccess);
        NetCore.Instance.RegisterHandler(Api.ENetMsgId.npvp_match_failed_ack, ReceivePVPMatchFailed);
    }

    int maxTimes = 5;
    //pvp每次恢复时间
    int RefreshRate = 7200;
    //下次恢复时间的时间戳
    public long RecoverTime { get { return UserManager.Instance.PvpTicketRestore; } }
    //剩余点数
    public int RemainTimes { get { return UserManager.Instance.PvpTicket; } }

    public int MaxTimes => maxTimes;
    /// <summary>
    /// Counts the whole tickets regained since RecoverTime as elapsed time divided by RefreshRate,
    /// truncated; 15000 elapsed at 7200 gives 2. Returns 0 when no restore time is set.
    /// </summary>
    public int AddTimes
    {
        get
        {
            if (RecoverTime == 0)
            {
                return 0;
            }
            long remainTime = TimeManager.Instance.GetCurServerTimeStamp() - RecoverTime;
            return (int)(remainTime / RefreshRate);
        }
    }
    /// <summary>
    /// Returns empty when no restore is pending, or when tickets, counting those already regained,
    /// reach the cap. Otherwise it formats the time left until the next ticket: with 15000 elapsed
    /// at 7200, 15000 % 7200 = 600, so 6600 is formatted.
    /// </summary>
    public string CaculateCountDown()
    {
        if (RecoverTime == 0)
        {
            return string.Empty;
        }

        if (RemainTimes >= maxTimes || RemainTimes + AddTimes >= maxTimes)
        {
            return string.Empty;
        }

        long remainTime = TimeManager.Instance.GetCurServerTimeStamp() - RecoverTime;
        long time = remainTime % RefreshRate;

        return CommonFunction.GetTimeByFormat(RefreshRate - time);
    }

    #region ////匹配
    /// <summary>
    /// 进入
    /// </summary>
    /// <param name="info"></param>
    public static void GotoBattle(npvp_match_info info)
    {
        var match = new MatchEnemyUnit(info);
        MatchEnemy = match;

        // Ticket values from the match reply replace the local counts that RemainTimes and
        // RecoverTime read.
        UserManager.Instance.PvpTicket = info.nPvPTicket;
        UserManager.Instance.PvpTicketRestore = info.nPvPTicketRestore;
        UserManager.Instance.PvpTimes = info.nPvPTimes;
    }

    /// <summary>
    /// 加载到远洋出战场景
    /// </summary>
    public static void LoadScene()
    {
        GameSceneManager.Instance.LoadSceneAsync(GameSceneManager.RaidScene);
    }

    public void Battle_PVP_MatchReq()
    {
        var msg = new null_struct();
        NetCore.Instance.Send(Api.ENetMsgId.npvp_match_req, msg);
    }


    public object ReceivePVPMatchSuccess(byte[] data)
    {
        var ba = new ByteArray(data);
        var msg = npvp_match_info.UnPack(ba);

        AnalyseManager.OnEvent("Drill", null);
        // The coroutine handle is kept so that StopMatchEndReadyGotoBattleCoroutine can cancel the
        // pending scene load.
        MatchEndReadyGotoBattleCoroutine = CoroutineManager.Instance.StartCoroutine(MatchEndReadyGotoBattle(msg));

        return null;
    }

    private Coroutine MatchEndReadyGotoBattleCoroutine = null;
    public void StopMatchEndReadyGotoBattleCoroutine()
    {
        if (MatchEndReadyGotoBattleCoroutine != null)
        {
            CoroutineManager.Instance.StopCoroutine(MatchEndReadyGotoBattleCoroutine);
            MatchEndReadyGotoBattleCoroutine = null;
        }
    }
    IEnumerator MatchEndReadyGotoBattle(npvp_match_info info)
    {
        MatchUI.Instance.SetTermActive(MatchUI.EnumMatchState.MatchEnd);

        // The UIs are hidden and the match stored only after this delay, so stopping the coroutine
        // before then leaves MatchEnemy unchanged and loads no scene.
        yield return StaticCoroutine.WaitForSecond(2.2f);

        MatchUI.Instance.SetVisible(false, 0);
        PortUI.Instance.SetVisible(false, 0);
        GotoBattle(info);
        LoadScene();
    }

    public object ReceivePVPMatchFailed(byte[] data)
    {

        var ba = new ByteArray(data);
        var msg = error_index.UnPack(ba);

        TranslationConfig kTranslationCfg = DataCenter.Instance.GetConfigData<TranslationConfig>(msg.code);
        ShowTipsUI.Instance.ShowTips(kTranslationCfg.text);

        MatchUI.Instance.CurState = MatchUI.EnumMatchState.MatchStart;
        return null;
    }
    #endregion
}
