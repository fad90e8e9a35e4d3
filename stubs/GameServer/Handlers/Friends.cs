// Stands in for the game server's friend list and the messages players leave in each other's
// dormitories (FriendController.cs, NetHandle.GetFriendLeaveMessageSuccess): kept for each account.
using System.Collections.Generic;
using NetProto.Api;
using NetProto.Proto;

namespace GameServer
{
    public static partial class Codes
    {
        public const int NoSuchPlayer = 99101;
    }

    public partial class Account
    {
        /// <summary>
        /// Friends, requests and blocked players (friend_info.friendStatus tells which).
        /// </summary>
        public List<friend_info> friends = new List<friend_info>();

        /// <summary>
        /// The messages others left in this player's dormitory.
        /// </summary>
        public List<Message_info> leaveMessages = new List<Message_info>();
    }

    internal static class Friends
    {
        [Handler(ENetMsgId.all_friend_info_req)]
        private static void All(Session s, byte[] body)
        {
            s.Send(ENetMsgId.all_friend_info_success_ask, new all_friend_info { friendInfo = s.Account.friends.ToArray() });
        }

        /// <summary>
        /// The messages left for the player whose id is asked (the player's own on the hub, a friend's
        /// when visiting).
        /// </summary>
        [Handler(ENetMsgId.get_friend_leaveMessage_req)]
        private static void LeaveMessages(Session s, byte[] body)
        {
            entity_id who = entity_id.UnPack(new ByteArray(body));
            Account owner = Accounts.Find(who.id);
            if (owner == null)
            {
                s.Fail(ENetMsgId.get_friend_leaveMessage_failed_ack, Codes.NoSuchPlayer);
                return;
            }
            s.Send(ENetMsgId.get_friend_leaveMessage_success_ack, new get_LeaveMessage_info
            {
                id = who.id,
                Messages = owner.leaveMessages.ToArray(),
            });
        }
    }
}
