/*
 * Sends a message left for another user and shows the outcome. OnRegisterNetHandler ties the
 * success and failure acks to the two receivers. Success opens a one-button tooltip box whose
 * texts come from two translation entries. Failure unpacks an error code and shows the translation
 * stored under that code as a tip. CurrentUserId mirrors the static shared with the other
 * dormitory controllers.
 */
using Game.UI;
using NetProto.Api;
using Game.Config;
using Game.SDK.Analyse;
using NetProto;
using NetProto.Proto;

public class DormitoryDoMessageUIController : Controller
{
    public override void Enter(IMediator m)
    {
        base.Enter(m);
        UIBase<DormitoryDoMessageUI>.Instance.SetController(this);
    }

    public override void Exit()
    {
        base.Exit();
    }

    protected override void OnRegisterNetHandler()
    {

        NetCore.Instance.RegisterHandler(ENetMsgId.friend_leaveMessage_success_ack, Receive_DoLeaveMessageSuccess);
        NetCore.Instance.RegisterHandler(ENetMsgId.friend_leaveMessage_failed_ack, Receive_DoLeaveMessageFailure);
    }

    public void Send_DoLeaveMessage(ulong userId, string description)
    {
        NetProto.Proto.message sendMsg = new NetProto.Proto.message();
        // The target is the friend's user id and the text travels unchanged in desc.
        sendMsg.friendId = userId;
        sendMsg.desc = description;

        NetCore.Instance.Send(ENetMsgId.friend_leaveMessage_req, sendMsg);
       
    }

    public object Receive_DoLeaveMessageSuccess(byte[] data)
    {
        NetProto.Proto.ByteArray msg = new NetProto.Proto.ByteArray(data);

        NetProto.Proto.null_struct recMsg = NetProto.Proto.null_struct.UnPack(msg);

        // Both text fields of the box come from TranslationConfig lookups, not from the server
        // reply.
        UIBase<ToolTipBoxUI>.Instance.Show(EnumContentTipsType.SmallChara, EnumBtnTipsType.OneBtn, DataCenter.Instance.GetConfigData<TranslationConfig>(100035).text, string.Empty, DataCenter.Instance.GetConfigData<TranslationConfig>(50041).text, string.Empty, null, null, false, false);

        return null;
    }

    public object Receive_DoLeaveMessageFailure(byte[] data)
    {

        NetProto.Proto.ByteArray msg = new NetProto.Proto.ByteArray(data);
        NetProto.Proto.error_index recMsg = NetProto.Proto.error_index.UnPack(msg);

        // The server's error code is used directly as the TranslationConfig id, so each failure
        // code needs a matching translation entry.
        TranslationConfig textConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(recMsg.code);

        UIBase<ShowTipsUI>.Instance.ShowTips(textConfig.text);

        return null;
    }

    public ulong CurrentUserId
    {
        get
        {
            return DormitoryController.CurrentUserId;
        }
    }
}
