/*
 * Buys arena action by sending a use_item request that carries the difficulty. A success reply
 * applies the item changes to UserManager and refreshes PvpBuyActionUI; a failure reply only logs
 * the server message. Enter binds the UI to this controller and stores the CampMediator, which
 * Mediator exposes read-only.
 */
using System;
using Game;
using Game.UI;
using Game.Config;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
public class PvpBuyActionController:Controller
{
    private CampMediator mediator;
    public CampMediator Mediator
    {
        get { return mediator; }
    }
    public PvpBuyActionController()
    { 

    }
    public override void Enter(IMediator m)
    {
        base.Enter(m);
        UIBase<PvpBuyActionUI>.Instance.SetController(this);
        mediator = m as CampMediator;
        
    }
    public override void Exit()
    {
        base.Exit();
    }
    protected override void OnRegisterNetHandler()
    {
        NetCore.Instance.RegisterHandler(ENetMsgId.use_item_success_ack, GetByActionSucced);
        NetCore.Instance.RegisterHandler(ENetMsgId.use_item_failed_ack, GetByActionFailed);
    }
    /// <summary>
    /// The difficulty travels as the only element of specialExtend. Example: curhard 2, item 10,
    /// count 3 send itemid 10, itemnum 3, specialExtend [2]. Negative ids or difficulties wrap when
    /// cast to UInt32.
    /// </summary>
    public void SendBuyAction(int curhard, int _itemid, int _itemnum)
    {
        use_item use = new use_item();
        use.itemid = (UInt32)_itemid;
        use.itemnum = _itemnum;
        UInt32[] specialones = new UInt32[1];
        specialones[0] = (UInt32)curhard;
        use.specialExtend = specialones;
        NetCore.Instance.Send(ENetMsgId.use_item_req, use);
    }
    private object GetByActionSucced(byte[] data)
    {
        ByteArray bt = new ByteArray(data);

        item_change_info item_info = item_change_info.UnPack(bt);

        // Item data is updated before the UI refresh so ChangeActionData reads the new counts.
        UserManager.Instance.ChangeItemInfo(item_info);

        UIBase<PvpBuyActionUI>.Instance.ChangeActionData();

        return null;
    }
    private object GetByActionFailed(byte[] data)
    {
        ByteArray bt = new ByteArray(data);
        error_info error = error_info.UnPack(bt);
        // The error is already unpacked into error, so the buffer can be released before its
        // message is logged.
        bt.Dispose();
        UDebug.LogWarning(error.msg);
        return null;
    }
}
