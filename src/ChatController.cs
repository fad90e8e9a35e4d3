/*
 * Keeps chat state: it sends chat lines under a client-side rate limit, receives pushed messages,
 * routes them by channel id and stores up to 30 per channel. Network replies arrive through the
 * handlers registered in OnRegisterNetHandler. GetMessageNewNotify and one error branch of
 * GetSendMessageFailed both feed NewMessage, which separates friend chat, two notice channels and
 * ordinary channels. ChatUI reads the stored history back, merged and time-sorted, through
 * GetMessageDataLinkedList. A successful blacklist request adds the remembered id to UserManager,
 * and NewMessage then uses that blacklist to drop the sender's messages.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NetProto;
using NetMsg = NetProto.Proto;
using NetProto.Api;
using NetProto.Dispatcher;
using LitJson;
using Game.Config;
using Game.UI;

public class ChatController : Controller
{
    public uint CurrentChannel { get { return currentChannel; } }
    /// <summary>
    /// AddMessageData sets this to true whenever it stores a message while ChatUI is hidden.
    /// Nothing in this class sets it back to false.
    /// </summary>
    public bool HasNewMessage { get; set; }
    CampMediator mediator;
    NetMsg.entity_id entity_id_req;
    /// <summary>
    /// Holds the id from the latest BlackFriendReq, and AddBlackListSuccess applies its updates to
    /// this id. A second blacklist request sent before the first reply replaces it.
    /// </summary>
    ulong blackFriendId;
    NetMsg.chat_message_info packet = new NetMsg.chat_message_info();
    float chatIntervalTime = 12f;
    const float kUnitTime = 60f;
    const float kUnitCount = 5f;
    /// <summary>
    /// Time.time value up to which the send budget is used up. It starts at 0, so the first send
    /// always counts from the current time.
    /// </summary>
    float chatLimitTime;

    uint currentChannel = 1;

    public const int kMessageCountMax = 30;
    public const int kFriendChatChannelId = 100;
    public const int kNoticeChannelId = 200;
    public const int kNotice250ChannelId = 250;

    Dictionary<uint, List<MessageData>> messageDataDictionary = new Dictionary<uint, List<MessageData>>();

    public override void Enter(IMediator m)
    {
        base.Enter(m);

        mediator = m as CampMediator;

        UIBase<ChatUI>.Instance.SetController(this);
    }

    public override void Exit()
    {
        base.Exit();
    }

    protected override void OnRegisterNetHandler()
    {
        NetService.Api.RegisterHandler(ENetMsgId.push_user_into_blacklist_success_ask, AddBlackListSuccess);
        NetService.Api.RegisterHandler(ENetMsgId.push_user_into_blacklist_fail_ask, AddBlackListFailed);
        NetService.Api.RegisterHandler(ENetMsgId.send_chat_message_success_ack, GetSendMessageSuccess);
        NetService.Api.RegisterHandler(ENetMsgId.send_chat_message_failed_ack, GetSendMessageFailed);
        NetService.Api.RegisterHandler(ENetMsgId.msg_new_notify, GetMessageNewNotify);
    }

    /// <summary>
    /// Sorts in place by receive time, oldest first, and returns the same instance. It swaps only
    /// when an item is strictly later than the next one, so items with equal times keep their merge
    /// order.
    /// </summary>
    List<MessageData> bubbleSort(List<MessageData> arr)
    {
        int n = arr.Count;

        for (int j = 0; j < n - 1; j++)
        {
            for (int i = 0; i < n - 1 - j; i++)
            {

                MessageData tmp = arr[i];
                if (tmp.time > arr[i + 1].time)
                {
                    MessageData temp = arr[i + 1];
                    arr[i + 1] = arr[i];
                    arr[i] = temp;
                }
            }
        }

        return arr;
    }

    /// <summary>
    /// Builds a new list of the given channel's messages followed by both notice channels'
    /// messages, each list capped at kMessageCountMax. It then orders the result by time so that
    /// notices interleave with chat.
    /// </summary>
    public List<MessageData> GetMessageDataLinkedList(uint channel)
    {
        List<MessageData> normalMessageDataList = null;
        List<MessageData> noticeMessageDataList = null;
        List<MessageData> notice250MessageDataList = null;

        messageDataDictionary.TryGetValue(channel, out normalMessageDataList);
        messageDataDictionary.TryGetValue(kNoticeChannelId, out noticeMessageDataList);
        messageDataDictionary.TryGetValue(kNotice250ChannelId, out notice250MessageDataList);

        List<MessageData> messageDataList = new List<MessageData>();
        if (normalMessageDataList != null && normalMessageDataList.Count > 0)
        {
            foreach (MessageData item in normalMessageDataList)
            {
                messageDataList.Add(item);
            }
        }
        if (noticeMessageDataList != null && noticeMessageDataList.Count > 0)
        {
            foreach (MessageData item in noticeMessageDataList)
            {
                messageDataList.Add(item);
            }
        }
        if (notice250MessageDataList != null && notice250MessageDataList.Count > 0)
        {
            foreach (MessageData item in notice250MessageDataList)
            {
                messageDataList.Add(item);
            }
        }
        bubbleSort(messageDataList);
        return messageDataList;
    }

    public void SendMessage(string context)
    {
        // Zero means the send is allowed. Any other result is a TranslationConfig id whose text is
        // shown as a tip, and a rejected send leaves chatLimitTime unchanged.
        int checkResult = CanSendMessage(context);
        if (checkResult == 0)
        {
            // The budget is charged before the request goes out, whether or not the server accepts
            // it. A limit 5 s ahead of now moves to 17 s ahead; a limit already in the past
            // restarts at now plus 12.
            if (chatLimitTime > Time.time)
            {
                chatLimitTime += chatIntervalTime;
            }
            else
            {
                chatLimitTime = Time.time + chatIntervalTime;
            }
            packet.chat_id = 0;
            packet.send_ctx = context;
            packet.type = currentChannel;
            NetService.Api.Send(ENetMsgId.send_chat_message_req, packet);
        }
        else
        {
            string text = DataCenter.Instance.GetConfigData<TranslationConfig>(checkResult).text;
            UIBase<ShowTipsUI>.Instance.ShowTips(text, 1);
        }
    }

    /// <summary>
    /// Rejects a null or empty line, or a send while chatLimitTime is more than 48 s ahead
    /// (kUnitTime minus chatIntervalTime). From idle, five quick sends leave the limit 12, 24, 36,
    /// 48 and 60 s ahead. The check before the fifth send sees 48, which passes; the sixth sees 60
    /// and fails until 12 s pass.
    /// </summary>
    int CanSendMessage(string context)
    {
        int checkResult = 0;
        if (string.IsNullOrEmpty(context))
        {
            checkResult = 73172;
        }
        else if (Time.time + kUnitTime - chatIntervalTime < chatLimitTime)
        {
            checkResult = 73121;
        }
        return checkResult;
    }

    #region 返回message_request

    /// <summary>
    /// The reply carries a byte_id. If it equals kFriendChatChannelId, FriendChatUI appends the
    /// player's own line and clears its input; any other id only clears ChatUI's input.
    /// </summary>
    object GetSendMessageSuccess(byte[] data)
    {
        NetMsg.ByteArray buffer = new NetMsg.ByteArray(data);
        NetMsg.byte_id byteID = NetMsg.byte_id.UnPack(buffer);

        if (byteID.id == kFriendChatChannelId)
        {
            UIBase<FriendChatUI>.Instance.AddSelfSendMsg();
            UIBase<FriendChatUI>.Instance.AddMessageItem(true, UIBase<FriendChatUI>.Instance.GetSelfData());
            UIBase<FriendChatUI>.Instance.ClearChatInput();
        }
        else
        {
            UIBase<ChatUI>.Instance.ClearChatInput();
        }

        return null;
    }

    object GetSendMessageFailed(byte[] data)
    {
        NetMsg.ByteArray buffer = new NetMsg.ByteArray(data);
        NetMsg.error_info errorInfo = NetMsg.error_info.UnPack(buffer);
        // The error code doubles as the TranslationConfig id. Its text is shown as a tip, or, for
        // the code below, used as a format string that receives year, month, day, hour and minute
        // as arguments 0 to 4.
        TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(errorInfo.code);

        string text = config.text;

        // For this code the error msg is a JSON body whose Msg field holds server seconds. That
        // field is rewritten as a formatted local time and injected into the chat as if the server
        // had pushed it.
        if (errorInfo.code == 50177)
        {
            UIBase<ChatUI>.Instance.ClearChatInput();

            NetMsg.msg msg = new NetMsg.msg();
            msg.type = (byte)currentChannel;
            msg.body = errorInfo.msg;

            JsonData jsonData = JsonMapper.ToObject(msg.body);
            long data1 = Int64.Parse(jsonData["Msg"].ToString());
            System.DateTime temp_dt = TimeManager.Instance.ServerSecondToLocalTime(data1);

            // Rounds up to the next minute because only minutes are printed: 10:04:30 becomes
            // 10:05:30 and shows as 10:05, while 10:04:00 stays at 10:04.
            if (temp_dt.Second > 0)
            {
                temp_dt = temp_dt.AddMinutes(1);
            }
            string msgStr = string.Format(text, temp_dt.Year, temp_dt.Month, temp_dt.Day, temp_dt.Hour, temp_dt.Minute);
            jsonData["Msg"] = msgStr;
            msg.body = jsonData.ToJson();

            // Because the message goes through NewMessage, the error body must also carry UserId,
            // UserName, UserHead and UserHeadSkin. The line lands in whichever branch
            // currentChannel selects.
            NewMessage(msg);
        }
        else
        {
            UIBase<ShowTipsUI>.Instance.ShowTips(text, 1);
        }
        UDebug.Log("errorInfo.code: " + errorInfo.code + "  errorInfo.msg" + errorInfo.msg);
        return null;
    }

    object GetMessageNewNotify(byte[] data)
    {
        NetMsg.ByteArray buffer = new NetMsg.ByteArray(data);
        NetMsg.msg msg = NetMsg.msg.UnPack(buffer);

        NewMessage(msg);

        return null;
    }
    #endregion

    /// <summary>
    /// Parses the JSON body into MessageData and routes it by msg.type. Friend chat goes only to
    /// FriendChatUI, channel 200 notices are filtered, channel 250 notices are always kept, and
    /// other channels are stored unless the sender is blacklisted. A type of 0 is dropped unparsed.
    /// </summary>
    void NewMessage(NetMsg.msg msg)
    {
        Debug.Log("有公告");
        if (msg.type > 0)
        {
            MessageData messageData = new MessageData();
            JsonData jsonData = JsonMapper.ToObject(msg.body);

            // The numeric fields are parsed from strings, so a non-numeric value makes Parse throw
            // a FormatException before anything is stored.
            messageData.id = UInt64.Parse(jsonData["UserId"].ToString());
            messageData.nickname = jsonData["UserName"].ToString();
            messageData.icon = int.Parse(jsonData["UserHead"].ToString());
            messageData.skinId = int.Parse(jsonData["UserHeadSkin"].ToString());
            messageData.message = jsonData["Msg"].ToString();
            messageData.servername = string.Empty;
            // This is the device's receive time, not the send time, and it is the key bubbleSort
            // orders by.
            messageData.time = System.DateTime.Now;
            messageData.type = msg.type;

            if (msg.type == kFriendChatChannelId)
            {
                // The message is always saved as offline data. It is also drawn at once, but only
                // while the friend-chat window is open on this sender.
                if (UIBase<FriendChatUI>.Instance.IsVisible && UIBase<FriendChatUI>.Instance.FriendId == messageData.id)
                {
                    UIBase<FriendChatUI>.Instance.AddOfflineData(messageData);
                    UIBase<FriendChatUI>.Instance.AddMessageItem(false, messageData);
                }
                else
                {
                    UIBase<FriendChatUI>.Instance.AddOfflineData(messageData);
                }
            }
            else if (msg.type == kNoticeChannelId)
            {
                Debug.Log(messageData);
                // Only notices that begin with '[' and contain Android are kept. The text between
                // the first and second ']' becomes the message, so '[Android]Maintenance' becomes
                // 'Maintenance'. Any other notice is discarded without being stored.
                if (messageData.message.Substring(0, 1) == "[" && messageData.message.Contains("Android"))
                {
                    messageData.message = messageData.message.Split(']')[1];
                    messageData.isNotice = true;
    
                    if (UIBase<ChatUI>.Instance.IsVisible)
                    {
                        UIBase<ChatUI>.Instance.AddNoticeMessage(messageData);
                    }

                    if (UIBase<Game.UI.CampUI>.Instance.IsLoad)
                    {
                        UIBase<Game.UI.CampUI>.Instance.SetChatContent(messageData);
                    }

                    uint channel = msg.type;
                    AddMessageData(messageData, channel);
                }

            }
            else if (msg.type == kNotice250ChannelId)
            {
                messageData.isNotice = true;

                uint channel = msg.type;
                AddMessageData(messageData, channel);
                if (UIBase<ChatUI>.Instance.IsVisible)
                {
                    UIBase<ChatUI>.Instance.AddMessage(messageData);
                }
                if (UIBase<Game.UI.CampUI>.Instance.IsLoad)
                {
                    UIBase<Game.UI.CampUI>.Instance.SetChatContent(messageData);
                }
            }
            else
            {
                // Scans UserManager's blacklist by index. A match drops the message entirely,
                // which is where AddBlackListSuccess takes effect.
                bool isTrue = false;
                for (int i = 0; i < UserManager.Instance.GetBlackFriendDic().Count; i++)
                {
                    if (UserManager.Instance.GetBlackFriendDic()[i] == messageData.id)
                    {
                        isTrue = true;
                        break;
                    }
                }

                if (!isTrue)
                {
                    uint channel = msg.type;
                    AddMessageData(messageData, channel);

                    // Messages for other channels are stored but not drawn. They appear when
                    // GetMessageDataLinkedList is read for that channel.
                    if (channel == currentChannel)
                    {
                        if (UIBase<ChatUI>.Instance.IsVisible)
                        {
                            UIBase<ChatUI>.Instance.AddMessage(messageData);
                        }

                        if (UIBase<Game.UI.CampUI>.Instance.IsLoad)
                        {
                            UIBase<Game.UI.CampUI>.Instance.SetChatContent(messageData);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Creates the channel's list on first use and keeps at most kMessageCountMax entries by
    /// dropping the oldest. With 30 stored, a new message removes index 0 and the count stays at
    /// 30.
    /// </summary>
    void AddMessageData(MessageData messageData, uint channel)
    {
        List<MessageData> messageDataList = null;

        if (!messageDataDictionary.TryGetValue(channel, out messageDataList))
        {
            messageDataList = new List<MessageData>();
            messageDataDictionary.Add(channel, messageDataList);
        }

        if (messageDataList.Count >= kMessageCountMax)
        {
            messageDataList.RemoveAt(0);
        }

        messageDataList.Add(messageData);

        if (!UIBase<ChatUI>.Instance.IsVisible)
        {
            HasNewMessage = true;
        }
    }

    /// <summary>
    /// ChatUI is told only on a real change, so reselecting the current channel does nothing.
    /// Stored messages are left untouched.
    /// </summary>
    public void SetCurrentChannel(uint channel)
    {
        if (currentChannel != channel)
        {
            currentChannel = channel;
            UIBase<ChatUI>.Instance.ChangeChannel(channel);
        }
    }
    public void AddFriendReq(ulong id)
    {
        if (entity_id_req == null)
        {
            entity_id_req = new NetMsg.entity_id();
        }
        entity_id_req.id = id;
        NetService.Api.Send(NetProto.Api.ENetMsgId.send_friend_request_req, entity_id_req);
    }

    public void BlackFriendReq(ulong id)
    {
        if (entity_id_req == null)
        {
            entity_id_req = new NetMsg.entity_id();
        }
        entity_id_req.id = id;
        blackFriendId = id;
        NetService.Api.Send(NetProto.Api.ENetMsgId.push_user_into_blacklist_req, entity_id_req);
    }

    /// <summary>
    /// Applies the blacklist locally for blackFriendId: it updates the friend button, adds the id
    /// to UserManager's blacklist and deletes it from the friend data. The tip appears only if its
    /// translation entry exists.
    /// </summary>
    object AddBlackListSuccess(byte[] data)
    {
        NetMsg.ByteArray buffer = new NetMsg.ByteArray(data);

        TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(11022502);
        if (config != null)
        {
            UIBase<ShowTipsUI>.Instance.ShowTips(config.text, 1);
        }

        UIBase<FriendUI>.Instance.BlackUpdateFriendBtnSign(blackFriendId);
        UserManager.Instance.AddBlackFrendData(blackFriendId);
        UserManager.Instance.DelectFriendData(blackFriendId);

        return null;
    }

    /// <summary>
    /// The failure reply is an error_index whose code is the TranslationConfig id. If there is no
    /// matching entry, no tip is shown.
    /// </summary>
    object AddBlackListFailed(byte[] data)
    {
        NetMsg.ByteArray buffer = new NetMsg.ByteArray(data);
        NetMsg.error_index errorInfo = NetMsg.error_index.UnPack(buffer);
        TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(errorInfo.code);
        if (config != null)
        {
            string text = config.text;
            UIBase<ShowTipsUI>.Instance.ShowTips(text, 1);
        }
        return null;
    }
}
