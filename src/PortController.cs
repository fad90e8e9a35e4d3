/*
 * Drives the port screen and runs the PvP opponent check. While the controller is entered, game
 * events keep PortUI's diamond count, engineering bay and shipyard red dot current.
 * CheckEnemyStatus_Req asks the server about the opponent. A status ack updates tickets and rating
 * in UserManager and passes the result to the UI, while a match ack goes straight to battle
 * through MatchController. Function-unlock checks are forwarded to the CampMediator.
 */
using UnityEngine;
using System.Collections.Generic;
using NetProto.Proto;
using NetProto;
using NetProto.Api;
using Game.Config;
using Game.Event;

public class PortController : Controller
{
    CampMediator mediator = null;
    private PortUI uiInstance;

    private const ushort kEngineeringTypeId = 10200;

    public PortController() : base() { }


    public override void Enter(IMediator m)
    {
        base.Enter(m);
        mediator = m as CampMediator;
        uiInstance = Game.UI.UIBase<PortUI>.Instance;
        uiInstance.SetController(this);

        // The four listeners added here are removed one for one in Exit; keep the two lists
        // matched or a controller that has exited keeps receiving events.
        EventCenter.Instance.RegisterListener(EnumEventType.HomeResChange, OnEventResourceChange);
        EventCenter.Instance.RegisterListener(EnumEventType.ResourceChange, OnEventResourceChange);
        EventCenter.Instance.RegisterListener(EnumEventType.UpdateEngineerBayNum, OnEventUpdateEngineerBayNum);
        EventCenter.Instance.RegisterListener(EnumEventType.PortBuildFlag, SetBuildFlag);
    }
    public override void Exit()
    {
        base.Exit();
        EventCenter.Instance.UnRegisterListener(EnumEventType.HomeResChange, OnEventResourceChange);
        EventCenter.Instance.UnRegisterListener(EnumEventType.ResourceChange, OnEventResourceChange);
        EventCenter.Instance.UnRegisterListener(EnumEventType.UpdateEngineerBayNum, OnEventUpdateEngineerBayNum);
        EventCenter.Instance.UnRegisterListener(EnumEventType.PortBuildFlag, SetBuildFlag);
    }

    #region Net handle
    protected override void OnRegisterNetHandler()
    {
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(NetProto.Api.ENetMsgId.npvp_query_enemy_success_ack, new NetProto.Dispatcher.MsgHandler(CheckEnemyStatusSuccess));
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(NetProto.Api.ENetMsgId.npvp_query_enemy_status_ack, new NetProto.Dispatcher.MsgHandler(CheckEnemyStatus));
    }

    void OnEventResourceChange(GameEvent mEvent)
    {
        // Serves both HomeResChange and ResourceChange; while the UI is hidden nothing is updated.
        if(uiInstance.IsVisible)
            uiInstance.UpdateDiamond();
    }

    void OnEventUpdateEngineerBayNum(GameEvent mEvent)
    {
        if(uiInstance.IsVisible)
            uiInstance.UpdateEngineeringBay();
    }

    /// <summary>
    /// 出港时检查对手状态
    /// </summary>
    public void CheckEnemyStatus_Req()
    {
        // The request carries no data, only an empty struct.
        Proto.null_struct data = new Proto.null_struct();
        NetProto.Singleton<NetCore>.Instance.Send(NetProto.Api.ENetMsgId.npvp_query_enemy_req, data);
    }
    object CheckEnemyStatusSuccess(byte[] data)
    {
        Proto.ByteArray byteData = new Proto.ByteArray(data);
        Proto.npvp_match_info info = Proto.npvp_match_info.UnPack(byteData);
        // GotoBattle is handed the match info before LoadScene starts the load.
        MatchController.GotoBattle(info);
        MatchController.LoadScene();
        return null;
    }
    /// <summary>
    /// 检查对手状态
    /// </summary>
    object CheckEnemyStatus(byte[] data)
    {
        Proto.ByteArray byteData = new Proto.ByteArray(data);
        Proto.query_enemy_status statusArray = Proto.query_enemy_status.UnPack(byteData);
        // UserManager is updated before the UI sees the result, so anything the UI reads from it
        // is already current.
        Singleton<UserManager>.Instance.PvpTicket = statusArray.nPvPTicket;
        Singleton<UserManager>.Instance.PvpTicketRestore = statusArray.nPvPTicketRestore;
        Singleton<UserManager>.Instance.PortScore = statusArray.baserating;

        uiInstance.CheckEnemyStatus(statusArray.result);
        return null;
    }
    /// <summary>
    /// 设置造船厂小红点
    /// </summary>
    private void SetBuildFlag(GameEvent mEvent)
    {
        // Param must hold a boxed bool: null throws NullReferenceException and any other type
        // throws InvalidCastException.
        uiInstance.SetBuildRedFlag((bool)mEvent.Param);
    }
    #endregion

    /// <summary>
    /// 显示功能解锁提示 检查是否解锁
    /// </summary>
    public bool ShowLockTipInfo(List<FunctionOpenConfig> openConfigList, int id, bool showTips = true)
    {
        // Both forwards need Enter to have stored a CampMediator; before that, mediator is null.
        return mediator.ShowLockTipInfo(openConfigList, id, showTips);
    }

    public void GetFunctionOpenBtnState(Transform btnParent, FunctionOpenConfig openConfig)
    {
        mediator.GetFunctionOpenBtnState(btnParent, openConfig);
    }

}
