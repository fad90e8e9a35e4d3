// Stands in for the game server's chat (ChatController.cs, FriendChatController.cs): a message on a channel
// (1 to 99, ChatSelectChannelController) reaches every player online, the sender too; a friend chat
// message (type 100) reaches that friend's open links, or waits until he next comes to the hub. The body is
// the JSON ChatController.NewMessage reads.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using NetProto.Api;
using NetProto.Proto;

namespace GameServer
{
    public static partial class Codes
    {
        public const int ChatEmpty = 99276;
        public const int ChatNoChannel = 99277;
        public const int ChatNotFriend = 99278;
    }

    public partial class Account
    {
        /// <summary>
        /// Friend chat messages sent while the player was away, delivered when he next opens the hub.
        /// </summary>
        public List<msg> chatInbox = new List<msg>();
    }

    internal static class Chat
    {
        // The channels players pick (ChatSelectChannelController) and the friend chat's type
        // (ChatController.kFriendChatChannelId).
        private const uint LastChannel = 99;
        private const uint FriendChat = 100;

        [Handler(ENetMsgId.send_chat_message_req)]
        private static void Send(Session s, byte[] body)
        {
            chat_message_info req = chat_message_info.UnPack(new ByteArray(body));
            Account friend = req.type == FriendChat ? Accounts.Find(req.chat_id) : null;
            int code = req.send_ctx.Trim().Length == 0 ? Codes.ChatEmpty
                : req.type == FriendChat ? (friend == null || Friends.Status(s.Account, friend) != Friends.Friend ? Codes.ChatNotFriend : 0)
                : req.type == 0 || req.type > LastChannel ? Codes.ChatNoChannel
                : 0;
            if (code != 0)
            {
                s.Fail(ENetMsgId.send_chat_message_failed_ack, code);
                return;
            }
            basic_info basic = s.Account.user.basic;
            msg message = new msg
            {
                type = (byte)req.type,
                body = JsonConvert.SerializeObject(new
                {
                    UserId = basic.id,
                    UserName = basic.nickName,
                    UserHead = basic.headIcon,
                    UserHeadSkin = basic.headIconSkin,
                    Msg = req.send_ctx,
                }),
            };
            s.Send(ENetMsgId.send_chat_message_success_ack, new byte_id { id = (byte)req.type });
            if (friend != null && s.Others.Any(o => o.Account == friend))
            {
                Friends.Push(s, friend, ENetMsgId.msg_new_notify, message);
                return;
            }
            if (friend != null)
            {
                friend.chatInbox.Add(message);
                Accounts.Save(friend);
                return;
            }
            s.Send(ENetMsgId.msg_new_notify, message);
            foreach (Session other in s.Others)
            {
                other.Send(ENetMsgId.msg_new_notify, message);
            }
        }

        /// <summary>
        /// Hands the player the friend chat messages kept for him (ChatController stores them for
        /// FriendChatUI and marks the friends' rows).
        /// </summary>
        internal static void Deliver(Session s)
        {
            foreach (msg message in s.Account.chatInbox)
            {
                s.Send(ENetMsgId.msg_new_notify, message);
            }
            s.Account.chatInbox.Clear();
        }
    }
}
