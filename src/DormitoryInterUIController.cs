/*
 * Handles giving gifts to a ship in the dormitory. Send_GiveGift sends the ship id and the gift
 * list. On success the item changes and the returned ship are applied to UserManager before
 * DormitoryShipInter is raised with the GiveGift kind and an analytics event is logged. Failure
 * shows the translation stored under the error code. GetFravInfo forwards to the CampMediator
 * stored in Enter, so it needs Enter to have run with that mediator type.
 */
using Game.UI;
using NetProto.Api;
using NetProto;
using NetProto.Proto;
using Game.Event;
using Game.Config;
using UnityEngine;
using Game.SDK.Analyse;

public class DormitoryInterUIController : Controller
{
    private CampMediator mediator;

    public override void Enter(IMediator m)
    {
        base.Enter(m);
        mediator = m as CampMediator;
        UIBase<DormitoryInterUI>.Instance.SetController(this);
    }

    public override void Exit()
    {
        base.Exit();
    }

    protected override void OnRegisterNetHandler()
    {
        NetCore.Instance.RegisterHandler(ENetMsgId.resv_gift_success_ack, Receive_GiveGiftSuccess);
        NetCore.Instance.RegisterHandler(ENetMsgId.resv_gift_failed_ack, Receive_GiveGiftFailure);
    }

    public void Send_GiveGift(ulong shipId, gift_info[] gifts)
    {
        NetProto.Proto.resv_gift sendMsg = new resv_gift();
        sendMsg.shipId = shipId;
        // The gift array is attached as given; building its item ids and counts is the caller's
        // job.
        sendMsg.gift = gifts;

        NetCore.Instance.Send(ENetMsgId.resv_gift_req, sendMsg);
    }

    public object Receive_GiveGiftSuccess(byte[] data)
    {
        ByteArray msg = new ByteArray(data);
        gift_success_info info = gift_success_info.UnPack(msg);
        // Inventory and ship are updated first so that listeners of the event below read the
        // post-gift values.
        UserManager.Instance.ChangeItemInfo(info.itemchange);
        UserManager.Instance.AddWarShip(info.ship, true);
        EventCenter.Instance.SendEvent(EnumEventType.DormitoryShipInter,
            new GameEvent { Param = new ShipInterParam { shipInter = EShipInter.GiveGift } });
        AnalyseManager.OnEvent("GiveGift", null);
        return null;
    }

    public object Receive_GiveGiftFailure(byte[] data)
    {
        ByteArray msg = new ByteArray(data);
        error_index recMsg = error_index.UnPack(msg);
        // The error code is used as the TranslationConfig id.
        TranslationConfig textConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(recMsg.code);
        UIBase<ShowTipsUI>.Instance.ShowTips(textConfig.text);
        return null;
    }

    public void GetFravInfo(ulong shipId, int shipTid, out Sprite sprite, out float percent, out TranslationConfig text,
        out string line, out string action, out float current, out int max)
    {
        // All nine results come from the mediator; a null mediator, left by a non-CampMediator in
        // Enter, makes this throw.
        mediator.GetFravInfo(shipId, shipTid, out sprite, out percent, out text, out line, out action, out current, out max);
    }

    public ulong CurrentShipId
    {
        get
        {
            return DormitoryController.CurrentShipId;
        }
    }
}
