// Stands in for the game server's friend list and the messages players leave in each other's
// dormitories (FriendController.cs, ChatController.cs, NetHandle.GetFriendLeaveMessageSuccess): kept for
// each account. Friends, requests and blocked players are the other accounts the server keeps; a change
// to both sides is pushed to the other player's open links, as FriendController's notify handlers expect.
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Config;
using NetProto.Api;
using NetProto.Proto;

namespace GameServer
{
    public static partial class Codes
    {
        public const int NoSuchPlayer = 99101;
        public const int FriendSelf = 99271;
        public const int FriendListFull = 99272;
        public const int AlreadyFriend = 99273;
        public const int NoFriendRequest = 99274;
    }

    public partial class Account
    {
        /// <summary>
        /// Friends, requests and blocked players: each entry's id and friendStatus (what the entry is to
        /// this player); the rest of friend_info is read from the other account when sent.
        /// </summary>
        public List<friend_info> friends = new List<friend_info>();

        /// <summary>
        /// The messages others left in this player's dormitory.
        /// </summary>
        public List<Message_info> leaveMessages = new List<Message_info>();

        /// <summary>
        /// When the player last opened the hub (all_friend_info_req): the last login friends see.
        /// </summary>
        public long lastSeen;
    }

    internal static class Friends
    {
        // friend_info.friendStatus, the FriendUI tab each entry shows in (EnumFriendData).
        internal const byte Friend = 1;
        private const byte Stranger = 2;
        private const byte AsksMe = 3;
        private const byte Blocked = 4;

        // How many players "another batch" (refresh_recommend_friend_req) offers at most.
        private const int Recommended = 10;

        /// <summary>
        /// The player's list; the hub asks for it on entering, and the friend chat kept for him follows.
        /// </summary>
        [Handler(ENetMsgId.all_friend_info_req)]
        private static void All(Session s, byte[] body)
        {
            s.Account.lastSeen = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            s.Send(ENetMsgId.all_friend_info_success_ask, List(s.Account));
            Chat.Deliver(s);
        }

        /// <summary>
        /// A push (request, accept, reject, removal, block) makes the client ask for its list again,
        /// with the push's type echoed back.
        /// </summary>
        [Handler(ENetMsgId.update_target_friend_memory_req)]
        private static void Refresh(Session s, byte[] body)
        {
            target_friend_info req = target_friend_info.UnPack(new ByteArray(body));
            s.Send(ENetMsgId.update_target_friend_memory_success_ack, new target_friend_return_info { friendinfo = List(s.Account), type = req.type });
        }

        /// <summary>
        /// The player whose role has that name, as the searcher's list shows him (a stranger if he is
        /// on none of its tabs).
        /// </summary>
        [Handler(ENetMsgId.search_friend_info_req)]
        private static void Search(Session s, byte[] body)
        {
            user_name req = user_name.UnPack(new ByteArray(body));
            Account found = Accounts.All().FirstOrDefault(a => a.roleCreated && a.user.basic.nickName == req.name.Trim());
            if (found == null || found == s.Account)
            {
                s.Fail(ENetMsgId.search_friend_info_fail_ask, found == null ? Codes.NoSuchPlayer : Codes.FriendSelf);
                return;
            }
            s.Send(ENetMsgId.search_friend_info_success_ask, Info(found, Status(s.Account, found) ?? Stranger));
        }

        /// <summary>
        /// Other players on none of the player's tabs, the ones seen last first.
        /// </summary>
        [Handler(ENetMsgId.refresh_recommend_friend_req)]
        private static void Recommend(Session s, byte[] body)
        {
            IEnumerable<Account> strangers = Accounts.All()
                .Where(a => a.roleCreated && a != s.Account && Status(s.Account, a) == null && Status(a, s.Account) == null)
                .OrderByDescending(a => a.lastSeen).Take(Recommended);
            s.Send(ENetMsgId.refresh_recommend_friend_success_ask, new all_friend_info { friendInfo = strangers.Select(a => Info(a, Stranger)).ToArray() });
        }

        /// <summary>
        /// The request waits on the other player's tab 3 (pushed to him if he is online); a player who
        /// blocked the asker, or who already has him as a friend, takes no request.
        /// </summary>
        [Handler(ENetMsgId.send_friend_request_req)]
        private static void Ask(Session s, byte[] body)
        {
            Account other = Other(s, body, ENetMsgId.send_friend_request_fail_ask, o =>
                Status(s.Account, o) == Friend ? Codes.AlreadyFriend
                : Count(s.Account, Friend) >= Limit() ? Codes.FriendListFull
                : Status(o, s.Account) == Blocked ? Codes.NoSuchPlayer
                : 0);
            if (other == null)
            {
                return;
            }
            if (Status(other, s.Account) == null)
            {
                Set(other, s.Account, AsksMe);
            }
            s.Send(ENetMsgId.send_friend_request_success_ask, null);
            Push(s, other, ENetMsgId.friend_request_notify, Info(s.Account, AsksMe));
        }

        [Handler(ENetMsgId.cancel_send_friend_request_req)]
        private static void CancelAsk(Session s, byte[] body)
        {
            Account other = Other(s, body, ENetMsgId.cancel_send_friend_request_fail_ask, o => Status(o, s.Account) != AsksMe ? Codes.NoFriendRequest : 0);
            if (other == null)
            {
                return;
            }
            Remove(other, s.Account);
            s.Send(ENetMsgId.cancel_send_friend_request_success_ask, null);
            Push(s, other, ENetMsgId.push_cancel_send_friend_request_notify, new entity_id { id = s.Account.user.basic.id });
        }

        /// <summary>
        /// A request on the player's tab 3 makes the two friends, if the player's list has room.
        /// </summary>
        [Handler(ENetMsgId.accept_friend_request_req)]
        private static void Accept(Session s, byte[] body)
        {
            Account other = Other(s, body, ENetMsgId.is_accept_friend_request_fail_ask, o =>
                Status(s.Account, o) != AsksMe ? Codes.NoFriendRequest
                : Count(s.Account, Friend) >= Limit() || Count(o, Friend) >= Limit() ? Codes.FriendListFull
                : 0);
            if (other == null)
            {
                return;
            }
            Set(s.Account, other, Friend);
            Set(other, s.Account, Friend);
            s.Send(ENetMsgId.is_accept_friend_request_success_ask, Info(other, Friend));
            Push(s, other, ENetMsgId.push_accept_success_info_notify, Info(s.Account, Friend));
        }

        [Handler(ENetMsgId.reject_friend_request_req)]
        private static void Reject(Session s, byte[] body)
        {
            Account other = Other(s, body, ENetMsgId.is_reject_friend_request_fail_ask, o => Status(s.Account, o) != AsksMe ? Codes.NoFriendRequest : 0);
            if (other == null)
            {
                return;
            }
            Remove(s.Account, other);
            s.Send(ENetMsgId.is_reject_friend_request_success_ask, null);
            Push(s, other, ENetMsgId.push_reject_success_info_notify, new entity_id { id = s.Account.user.basic.id });
        }

        /// <summary>
        /// Takes a player off the list (friendStatus tells from which tab, FriendUI's delete and
        /// remove buttons); a friend loses the player from his list too.
        /// </summary>
        [Handler(ENetMsgId.remove_blacklist_req)]
        private static void Delete(Session s, byte[] body)
        {
            remove_friend_and_blacklist req = remove_friend_and_blacklist.UnPack(new ByteArray(body));
            Account other = Accounts.Find(req.friendUid);
            if (other == null || Status(s.Account, other) == null)
            {
                s.Fail(ENetMsgId.remove_blacklist_fail_ask, Codes.NoSuchPlayer);
                return;
            }
            bool wasFriend = Status(s.Account, other) == Friend;
            Remove(s.Account, other);
            if (wasFriend)
            {
                Remove(other, s.Account);
            }
            s.Send(ENetMsgId.remove_blacklist_success_ask, null);
            if (wasFriend)
            {
                Push(s, other, ENetMsgId.push_remove_success_info_notify, new entity_id { id = s.Account.user.basic.id });
            }
        }

        /// <summary>
        /// Blocks a player (ChatUI's block button): he goes to the player's tab 4, and any friendship
        /// or request between the two ends.
        /// </summary>
        [Handler(ENetMsgId.push_user_into_blacklist_req)]
        private static void Block(Session s, byte[] body)
        {
            Account other = Other(s, body, ENetMsgId.push_user_into_blacklist_fail_ask);
            if (other == null)
            {
                return;
            }
            Set(s.Account, other, Blocked);
            if (Status(other, s.Account) != Blocked)
            {
                Remove(other, s.Account);
            }
            s.Send(ENetMsgId.push_user_into_blacklist_success_ask, null);
            Push(s, other, ENetMsgId.add_friend_blacklist_notify, new entity_id { id = s.Account.user.basic.id });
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

        /// <summary>
        /// A new player was last seen when he came.
        /// </summary>
        [NewAccount]
        private static void SeedLastSeen(Account a)
        {
            a.lastSeen = a.user.basic.createTime;
        }

        /// <summary>
        /// What other is on owner's list (Friend, AsksMe, Blocked), or null.
        /// </summary>
        internal static byte? Status(Account owner, Account other)
        {
            friend_info entry = owner.friends.FirstOrDefault(f => f.id == other.user.basic.id);
            return entry == null ? (byte?)null : entry.friendStatus;
        }

        /// <summary>
        /// The account a request's entity_id names, other than the player's own, if the rule (a failure
        /// code, 0 for none) lets the request through; else the failure is sent and null returned.
        /// </summary>
        private static Account Other(Session s, byte[] body, ENetMsgId fail, Func<Account, int> rule = null)
        {
            Account other = Accounts.Find(entity_id.UnPack(new ByteArray(body)).id);
            int code = other == s.Account ? Codes.FriendSelf
                : other == null || !other.roleCreated ? Codes.NoSuchPlayer
                : rule == null ? 0 : rule(other);
            if (code != 0)
            {
                s.Fail(fail, code);
                return null;
            }
            return other;
        }

        private static all_friend_info List(Account owner)
        {
            return new all_friend_info
            {
                friendInfo = owner.friends.Select(f => Tuple.Create(Accounts.Find(f.id), f.friendStatus))
                    .Where(f => f.Item1 != null).Select(f => Info(f.Item1, f.Item2)).ToArray(),
            };
        }

        /// <summary>
        /// A player as another's list shows him: his role's name, head, level, and whether he is online
        /// (then his last login is now).
        /// </summary>
        private static friend_info Info(Account a, byte status)
        {
            basic_info basic = a.user.basic;
            bool online = Session.Open().Any(o => o.Account == a);
            return new friend_info
            {
                id = basic.id,
                nickName = basic.nickName,
                headIcon = basic.headIcon,
                headskin = basic.headIconSkin,
                playerRiseLv = basic.playerRiseLevel,
                lastLoginTime = online ? DateTimeOffset.UtcNow.ToUnixTimeSeconds() : a.lastSeen,
                status = online,
                friendStatus = status,
            };
        }

        private static void Set(Account owner, Account other, byte status)
        {
            Remove(owner, other);
            owner.friends.Add(new friend_info { id = other.user.basic.id, friendStatus = status });
            Accounts.Save(owner);
        }

        private static void Remove(Account owner, Account other)
        {
            owner.friends.RemoveAll(f => f.id == other.user.basic.id);
            Accounts.Save(owner);
        }

        private static int Count(Account owner, byte status)
        {
            return owner.friends.Count(f => f.friendStatus == status);
        }

        /// <summary>
        /// How many friends a player may have (ConstConfig ConstFriendNum, as FriendUI shows it).
        /// </summary>
        private static int Limit()
        {
            ConstConfig row = Tables.Const("ConstFriendNum");
            return row == null ? 0 : (int)row.value;
        }

        /// <summary>
        /// Sends a push to every open link of the other player.
        /// </summary>
        internal static void Push(Session s, Account to, ENetMsgId id, NetBase message)
        {
            foreach (Session other in s.Others.Where(o => o.Account == to))
            {
                other.Send(id, message);
            }
        }
    }
}
