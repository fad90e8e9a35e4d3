/*
 * Drives a visit to a friend's dormitory and the current user's leave messages, each as a request
 * and a success or failed acknowledgement through NetCore. A successful room-list reply stores the
 * friend's ships, sets the current user and dorm, and then requests the friend's gifts. The gift
 * reply swaps the visit and own-dorm windows for the friend window and raises the Live2D list and
 * gift events. Every failed acknowledgement shows a translated tip chosen by the error code. The
 * current user, dorm and friend list are static state on DormitoryController, shared with other
 * code. The new-message listener is added in Enter and removed in Exit.
 */
using Game.Config;
using Game.SDK.Analyse;
using Game.UI;
using System.Collections.Generic;
using UnityEngine;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using Game.Event;

public class DormitoryVisitUIController : Controller
{
    public override void Enter(IMediator m)
    {
        base.Enter(m);
        UIBase<DormitoryVisitUI>.Instance.SetController(this);
        // Must be paired with the removal in Exit, or the listener would keep firing after this
        // controller leaves.
        Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.DormitoryNewMessage, NewMessage);
    }

    public override void Exit()
    {
        base.Exit();
        Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.DormitoryNewMessage, NewMessage);
    }

    protected override void OnRegisterNetHandler()
    {
        // Eight handlers: a success and a failed acknowledgement for room list, friend dorm,
        // message removal and message read.
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.get_dormRoom_success_ack, Receive_GetDormRoomListSuccess);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.get_dormRoom_failed_ack, Receive_GetDormRoomListFailure);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.get_friend_dorm_success_ack, Receive_RefreshGiftSuccess);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.get_friend_dorm_failed_ack, Receive_RefreshGiftFailure);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.remove_leaveMessage_success_ack, Receive_DeleteLeaveMessageSuccess);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.remove_leaveMessage_failed_ack, Receive_DeleteLeaveMessageFailure);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.read_leavemessage_success_ack, Receive_ReadLeaveMessageSuccess);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.read_leavemessage_failed_ack, Receive_ReadLeaveMessageFailure);
    }

    public void Send_GetLeaveMessage(ulong userId)
    {
        // The user id is wrapped in entity_id, the message type used for a bare id.
        entity_id message = new entity_id();
        message.id = userId;
        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.get_friend_leaveMessage_req, message);
    }

    public object Receive_GetDormRoomListSuccess(byte[] data)
    {
        ByteArray bytes = new ByteArray(data);
        friend_team_dorm_info info = friend_team_dorm_info.UnPack(bytes);
        // The ships are filed under the friend's id and default room before the current ids are
        // replaced below.
        UserManager.Instance.SetDormShipDictionary(info.id, info.defaultdormRoom, info.ships, info.defaultdormRoom);
        CurrentUserId = info.id;
        CurrentDormId = info.defaultdormRoom;
        // Chains the gift request, so the friend window opens only after both replies have
        // arrived.
        Send_GetGift(CurrentUserId, CurrentDormId);
        return null;
    }

    public object Receive_GetDormRoomListFailure(byte[] data)
    {
        error_index error = error_index.UnPack(new ByteArray(data));
        // The error code doubles as a TranslationConfig id, and the tip is shown with its second
        // argument set to 1.
        TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(error.code);
        UIBase<ShowTipsUI>.Instance.ShowTips(config.text, 1);
        return null;
    }

    public void Send_GetGift(ulong userId,int roomId)
    {
        // The room id is cast to byte, so 300 would be sent as 44.
        friend_gift gift = new friend_gift() { friendId = userId , restRoomId = (byte)roomId};
        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.get_friend_dorm_req,gift);
    }

    public object Receive_RefreshGiftSuccess(byte[] data)
    {       
        friendinfo info = friendinfo.UnPack(new ByteArray(data));
        UserManager.Instance.SetGiftList(info.friendId, info.gift);
        // Hides the bullet screen, visit and own-dorm windows first, so only the friend window is
        // left open.
        UIBase<DormitoryBulletScreenUI>.Instance.SetVisible(false);
        UIBase<DormitoryVisitUI>.Instance.SetVisible(false);
        UIBase<DormitoryMYUI>.Instance.SetVisible(false);

        UIBase<DormitoryFriendUI>.Instance.Show();
        // Param true is passed to the Live2D list listeners; the gift event carries a default
        // GameEvent.
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.ChangeDormitoryLive2DList, new GameEvent() { Param = true });
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.ChangeDormitoryGift, default(GameEvent));

        AnalyseManager.OnEvent("Visit", null);
        return null;
    }

    public object Receive_RefreshGiftFailure(byte[] data)
    {
        error_index error = error_index.UnPack(new ByteArray(data));
        TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(error.code);
        UIBase<ShowTipsUI>.Instance.ShowTips(config.text, 1);
        return null;
    }

    public void Send_DeleteLeaveMessage(int leaveMessageIndex)
    {
        byte_id message = new byte_id();
        // Only the low eight bits of the index are sent; the server echoes the index in its
        // success reply.
        message.id = (byte)(leaveMessageIndex);
        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.remove_leaveMessage_req, message);
    }

    public object Receive_DeleteLeaveMessageSuccess(byte[] data)
    {
        byte_id removed = byte_id.UnPack(new ByteArray(data));
        var messageList = UserManager.Instance.GetMessageList(UserManager.Instance.UserId);
        // With a single entry, the list is replaced by an empty array without using the echoed
        // index.
        if (messageList.Length == 1)
        {
            UserManager.Instance.SetMessageList(UserManager.Instance.UserId, new Message_info[0]);
        }
        else
        {
            var remaining = new List<Message_info>(messageList);
            // Removes by position: for three messages and an echoed id of 1, entries 0 and 2
            // remain.
            remaining.RemoveAt(removed.id);
            UserManager.Instance.SetMessageList(UserManager.Instance.UserId, remaining.ToArray());
        }

        // The UI re-sorts only after the stored list has been replaced.
        UIBase<DormitoryVisitUI>.Instance.SortMessageList();
        return null;
    }

    public object Receive_DeleteLeaveMessageFailure(byte[] data)
    {
        error_index error = error_index.UnPack(new ByteArray(data));
        TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(error.code);
        UIBase<ShowTipsUI>.Instance.ShowTips(config.text, 1);
        return null;
    }

    public void Send_ReadLeaveMessage()
    {
        null_struct message = new null_struct();
        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.read_leavemessage_req, message);
    }

    public object Receive_ReadLeaveMessageSuccess(byte[] data)
    {
        // Marks each of the user's stored messages as read in place, then has the UI recount them.
        var messages = UserManager.Instance.GetMessageList(UserManager.Instance.UserId);
        foreach (var item in messages)
        {
            item.leavemessagestatus = true;
        }
        UIBase<DormitoryVisitUI>.Instance.CheckMessageNum();
        return null;
    }

    public object Receive_ReadLeaveMessageFailure(byte[] data)
    {
        error_index error = error_index.UnPack(new ByteArray(data));
        TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(error.code);
        UIBase<ShowTipsUI>.Instance.ShowTips(config.text, 1);
        return null;
    }

    /// <summary>
    /// Raised on a new message. The UI re-sorts and recounts, and if the message view is in its
    /// read state, it reports the messages as read at once, which leads to
    /// Receive_ReadLeaveMessageSuccess.
    /// </summary>
    void NewMessage(GameEvent obj)
    {
        UIBase<DormitoryVisitUI>.Instance.SortMessageList();
        UIBase<DormitoryVisitUI>.Instance.CheckMessageNum();
        if (UIBase<DormitoryVisitUI>.Instance.ReadMessageState)
        {
            Send_ReadLeaveMessage();
        }
    }

    public Sprite GetUserImageById(uint id, int skinId)
    {
        Sprite go = null;
        // A skinId of 0 means the base figure, looked up by ship id in ShipFigureConfig; any other
        // value is a GirlSkinConfig id. A missing config gives null.
        if (skinId == 0)
        {
            ShipFigureConfig config = DataCenter.Instance.GetConfigData<ShipFigureConfig>((int)id);
            go = config != null ? Summoner.AssetManager.LoadSpriteSync(config.iconMax) : null;
        }
        else
        {
            GirlSkinConfig config = DataCenter.Instance.GetConfigData<GirlSkinConfig>(skinId);
            go = config != null ? Summoner.AssetManager.LoadSpriteSync(config.iconMax) : null;
        }
        return go;
    }

    public string GetLastLoginTime(long time)
    {
        // The difference is handed to TimeConvert, which reads it as seconds.
        long timeSapn = TimeManager.Instance.GetCurServerTimeStamp() - time;

        return TimeConvert(timeSapn);
    }

    /// <summary>
    /// Under 3600 gives text 100011 with no number; under 86400 gives text 100012 formatted with
    /// whole hours; anything else gives text 100013 with whole days. 7200 gives 2 hours, 90000
    /// gives 25/24 = 1 day, and negative values take the first branch.
    /// </summary>
    public string TimeConvert(long secend)
    {
        System.Text.StringBuilder stb = new System.Text.StringBuilder();
        if (secend < 3600)
        {
            stb.Append(DataCenter.Instance.GetConfigData<TranslationConfig>(100011).text);
        }
        else if (secend < 24 * 3600)
        {
            stb.AppendFormat(DataCenter.Instance.GetConfigData<TranslationConfig>(100012).text, (secend / 3600));
        }
        else
        {
            stb.AppendFormat(DataCenter.Instance.GetConfigData<TranslationConfig>(100013).text, (secend / 3600 / 24));
        }
        return stb.ToString();
    }
    /// <summary>
    /// These properties forward to DormitoryController's static members, so their values outlive
    /// this controller.
    /// </summary>
    public List<friend_info> FriendList
    {
        get { return DormitoryController.FriendList; }
        set { DormitoryController.FriendList = value; }
    }
    public ulong CurrentUserId
    {
        get { return DormitoryController.CurrentUserId; }
        set { DormitoryController.CurrentUserId = value; }
    }
    public int CurrentDormId
    {
        get { return DormitoryController.CurrentDormId; }
        set { DormitoryController.CurrentDormId = value; }
    }


}
