/*
 * Controller for the battle formation screen that forwards camera, model-parent and button-input
 * requests to the CampMediator and handles manual supply. SendManualSupplyReq sends a team and
 * point. The success reply applies the item changes and notifies BattleFormationUI, while the
 * failure reply only shows a configured tip.
 */
using System;
using UnityEngine;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using Game.UI;
using Game.Config;


public class BattleFormationController : Controller
{
    private CampMediator mediator;

    /// <summary>
    /// One message instance is reused and overwritten for every manual supply request.
    /// </summary>
    private NetProto.Proto.manual_supply manualSupply = new NetProto.Proto.manual_supply();

    public override void Enter(IMediator m)
    {
        base.Enter(m);
        mediator = m as CampMediator;
        UIBase<BattleFormationUI>.Instance.SetController(this);
    }

    public override void Exit()
    {
        base.Exit();
    }

    protected override void OnRegisterNetHandler()
    {
        base.OnRegisterNetHandler();
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.manual_supply_succeed_ack, GetManualSupplySucceed);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.manual_supply_fail_ack, GetManualSupplyFailed);
    }

    //添加点击与长按事件
    public void ButtonClickAndLongPress(GameObject ga, CampMediator.OnButtonListener onLongPress)
    {
         mediator.ButtonClickAndLongPress(ga, onLongPress);
    }

    //发送人工补给请求
    public void SendManualSupplyReq(byte teamId, int pointId)
    {
        manualSupply.teamId = teamId;
        // Convert.ToUInt32 throws OverflowException for a negative pointId, so nothing is sent in
        // that case.
        manualSupply.pointId = Convert.ToUInt32(pointId);
        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.manual_supply_req, manualSupply);
    }

    //获得人工补给成功的回复
    public object GetManualSupplySucceed(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);
        item_change_info msg = item_change_info.UnPack(byteArray);

        Singleton<UserManager>.Instance.ChangeItemInfo(msg);

        UIBase<BattleFormationUI>.Instance.GetManualSupplySuccess();

        return null;
    }

    //获得人工补给失败的回复
    public object GetManualSupplyFailed(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);
        // The failure payload is an empty struct; it is unpacked but its content is not used.
        null_struct msg = null_struct.UnPack(byteArray);

        TextConfig textConfigData = Singleton<DataCenter>.Instance.GetConfigData<TextConfig>(1843);
        string content = textConfigData.text;
        UIBase<ShowTipsUI>.Instance.ShowTips(content, 1);

        return null;
    }

    public Camera GetShipFormationCamer()
    {
        // Like the other mediator forwards, this throws if Enter has not set mediator to a
        // CampMediator.
        return mediator.GetShipFormationCamera();
    }

    public GameObject GetShipModelParent()
    {
        return mediator.GetShipModelParent();
    }
}
