/*
 * Sends a chat message to a friend over the network and records messages received from a friend.
 * Enter keeps the camp mediator and registers this controller with the chat UI singleton. An
 * incoming message is stored through UserManager as an offline message for that user. The sender
 * is also flagged in the friend UI's message-tip list, and the tip marker is shown only when that
 * UI is loaded.
 */
using Game.Config;
using Game.Event;
using Game.UI;
using NetProto;
using NetProto.Api;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 聊天界面
/// </summary>
public class FriendChatController : Controller
{
    #region 服务器协议属性
    CampMediator mediator;

    /// <summary>
    /// A single packet instance is kept for the controller's lifetime, and each SendMessage
    /// overwrites its three fields before sending.
    /// </summary>
    NetProto.Proto.chat_message_info packet = new NetProto.Proto.chat_message_info();
    #endregion

    public FriendChatController()
    {

    }

    #region 界面逻辑
    public override void Enter(IMediator m)
    {
        base.Enter(m);
        this.mediator = m as CampMediator;
        FriendChatUI.Instance.SetController(this);
    }

    public override void Exit()
    {
        base.Exit();
    }

    protected override void OnRegisterNetHandler()
    {

    }

    #endregion

    #region 请求发送聊天消息 + 获得发送聊天消息成功
    public void SendMessage(ulong friendId, string context)
    {
        // An empty or null message is never sent; instead a tip is shown using the text from
        // TextConfig entry 1172.
        if (!string.IsNullOrEmpty(context))
        {
            packet.chat_id = friendId;
            packet.send_ctx = context;
            packet.type = 100;
            NetCore.Instance.Send(ENetMsgId.send_chat_message_req, packet);
        }
        else
        {
            string text = DataCenter.Instance.GetConfigData<TextConfig>(1172).text;
            ShowTipsUI.Instance.ShowTips(text, 1);
        }
    }
    #endregion

    #region 请求获得对方聊天消息 + 获得对方聊天消息成功

    /// <summary>
    /// The message is stored in the offline store on every call, even when the user is already in
    /// the tip list.
    /// </summary>
    public void AddMessageData(MessageData messageData, ulong userId)
    {
        Singleton<UserManager>.Instance.AddOfflineMsg(messageData, userId);

        // Checking the list first keeps each user at most once in MsgTipList, so repeated messages
        // from the same friend show the tip marker only once.
        if (!FriendUI.Instance.MsgTipList.Contains(userId))
        {
            FriendUI.Instance.MsgTipList.Add(userId);
            if (FriendUI.Instance.IsLoad)
            {
                FriendUI.Instance.ShowMsgTipObj(true, userId);
            }
        }
    }
    #endregion


}
