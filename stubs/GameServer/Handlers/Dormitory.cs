// Stands in for the game server's dormitory (DormitoryMYUIController.cs, DormitoryInterUIController.cs,
// DormitoryHUDUIController.cs, DormitoryVisitUIController.cs, DormitoryDoMessageUIController.cs): the
// player's rooms (room N shows fleet N), gifts given to ships, the favour a ship gathers in its room,
// visits to a friend's room and the messages left there, computed from the kept account and the
// client's own tables (DormConfig, DormGiftConfig, DormFavorConfig, MiscellaneousConfig 16 and 37).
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
        public const int RoomsAllOpen = 99291;
        public const int RoomLocked = 99292;
        public const int NoFavourYet = 99293;
        public const int NotFriends = 99294;
        public const int EmptyMessage = 99295;
        public const int NotEnoughGifts = 99296;
        public const int ShipNotInRoom = 99297;
    }

    public partial class Account
    {
        /// <summary>
        /// When each ship last took the favour gathered in its room (unix seconds), by ship id; a ship
        /// that never took any has a full store.
        /// </summary>
        public Dictionary<ulong, long> favourTaken = new Dictionary<ulong, long>();
    }

    internal static class Dormitory
    {
        // The item ids of the free and the paid diamonds.
        private const uint FreeDiamond = 5;
        private const uint PaidDiamond = 6;

        /// <summary>
        /// Opens the next room (MiscellaneousConfig 16 rooms at most) for its price in diamonds
        /// (MiscellaneousConfig 37: room, price), free ones if they cover it, else paid ones: the reply
        /// carries one diamond change.
        /// </summary>
        [Handler(ENetMsgId.open_restRoom_req)]
        private static void OpenRoom(Session s, byte[] body)
        {
            Account a = s.Account;
            int next = a.user.slot.dormRoomnum + 1;
            int rooms = Tables.Get<MiscellaneousConfig>(16)?.itemId ?? 0;
            int price = Tables.Get<MiscellaneousConfig>(37)?.itemList.Where(i => i.itemid == next).Select(i => i.itemcnt).FirstOrDefault() ?? 0;
            uint diamond = a.Res(FreeDiamond) >= price ? FreeDiamond : PaidDiamond;
            int code = next > rooms ? Codes.RoomsAllOpen : a.Res(diamond) < price ? Codes.NoDiamonds : 0;
            if (code != 0)
            {
                s.Fail(ENetMsgId.open_restRoom_failed_ack, code);
                return;
            }
            a.user.slot.dormRoomnum = (byte)next;
            s.Send(ENetMsgId.open_restRoom_success_ack, new slot_item_info { num = a.user.slot, diamond = a.AddRes(diamond, -price) });
        }

        [Handler(ENetMsgId.set_default_dormRoom_req)]
        private static void SetDefaultRoom(Session s, byte[] body)
        {
            byte_id req = byte_id.UnPack(new ByteArray(body));
            if (req.id < 1 || req.id > s.Account.user.slot.dormRoomnum)
            {
                s.Fail(ENetMsgId.set_default_dormRoom_failed_ack, Codes.RoomLocked);
                return;
            }
            s.Account.user.basic.defaultRoom = req.id;
            s.Send(ENetMsgId.set_default_dormRoom_success_ack, new null_struct());
        }

        /// <summary>
        /// Gifts given to a ship: each adds its DormGiftConfig favour and experience, favour up to the
        /// ship's last DormFavorConfig limit.
        /// </summary>
        [Handler(ENetMsgId.resv_gift_req)]
        private static void GiveGift(Session s, byte[] body)
        {
            resv_gift req = resv_gift.UnPack(new ByteArray(body));
            Account a = s.Account;
            warship_info ship = a.user.warships.FirstOrDefault(w => w.warshipId == req.shipId);
            bool held = req.gift.All(g => Tables.Get<DormGiftConfig>((int)g.tid) != null && g.quanity > 0
                && (a.user.dormgift.FirstOrDefault(d => d.tid == g.tid)?.quanity ?? 0) >= g.quanity);
            if (ship == null || req.gift.Length == 0 || !held)
            {
                s.Fail(ENetMsgId.resv_gift_failed_ack, ship == null ? Codes.ShipNotInRoom : Codes.NotEnoughGifts);
                return;
            }
            List<dormgift_info> used = new List<dormgift_info>();
            foreach (gift_info gift in req.gift)
            {
                DormGiftConfig config = Tables.Get<DormGiftConfig>((int)gift.tid);
                a.user.dormgift.First(d => d.tid == gift.tid).quanity -= gift.quanity;
                used.Add(new dormgift_info { tid = gift.tid, quanity = -gift.quanity });
                AddFavour(ship, config.favorValue * gift.quanity);
                ship.warshipExp += config.expValue * gift.quanity;
            }
            s.Send(ENetMsgId.resv_gift_success_ack, new gift_success_info { ship = ship, itemchange = new item_change_info { dormGift = used.ToArray() } });
        }

        /// <summary>
        /// A ship in the player's room takes the favour gathered there: happinessParameter an hour since
        /// it last took some, at most happinessStorage (DormFavorConfig).
        /// </summary>
        [Handler(ENetMsgId.receive_favorability_req)]
        private static void TakeFavour(Session s, byte[] body)
        {
            get_favo req = get_favo.UnPack(new ByteArray(body));
            Account a = s.Account;
            team_info fleet = a.user.teams.FirstOrDefault(t => t.teamNo == req.roomid);
            warship_info ship = fleet == null || !fleet.warshipConfig.Any(c => c.warshipId == req.id) ? null
                : a.user.warships.FirstOrDefault(w => w.warshipId == req.id);
            DormFavorConfig favour = ship == null ? null : Tables.Get<DormFavorConfig>(ship.warshipTid);
            if (favour == null)
            {
                s.Fail(ENetMsgId.receive_favorability_failed_ack, Codes.ShipNotInRoom);
                return;
            }
            long now = DateTimeOffset.Now.ToUnixTimeSeconds();
            long taken;
            int gathered = a.favourTaken.TryGetValue(ship.warshipId, out taken)
                ? (int)Math.Min(favour.happinessStorage, (now - taken) / 3600 * favour.happinessParameter)
                : favour.happinessStorage;
            if (gathered < 1)
            {
                s.Fail(ENetMsgId.receive_favorability_failed_ack, Codes.NoFavourYet);
                return;
            }
            AddFavour(ship, gathered);
            a.favourTaken[ship.warshipId] = now;
            ship.favStatus = true;
            s.Send(ENetMsgId.receive_favorability_success_ack, ship);
        }

        /// <summary>
        /// A friend's default room: the ships of the friend's fleet of that number.
        /// </summary>
        [Handler(ENetMsgId.get_dormRoom_req)]
        private static void FriendRoom(Session s, byte[] body)
        {
            entity_id req = entity_id.UnPack(new ByteArray(body));
            Account friend = FriendOf(s, req.id, ENetMsgId.get_dormRoom_failed_ack);
            if (friend == null)
            {
                return;
            }
            byte room = Math.Max((byte)1, friend.user.basic.defaultRoom);
            team_info fleet = friend.user.teams.FirstOrDefault(t => t.teamNo == room);
            freindshipinfo[] ships = (fleet == null ? new warship_config[0] : fleet.warshipConfig)
                .Select(c => new { c.position, ship = friend.user.warships.FirstOrDefault(w => w.warshipId == c.warshipId) })
                .Where(x => x.ship != null)
                .Select(x => new freindshipinfo { shipId = x.ship.warshipId, shipTid = x.ship.warshipTid, shipLv = x.ship.shiplv, posId = x.position })
                .ToArray();
            s.Send(ENetMsgId.get_dormRoom_success_ack, new friend_team_dorm_info { id = req.id, ships = ships, defaultdormRoom = room });
        }

        /// <summary>
        /// The gifts lying in a friend's room: one of each DormConfig.friendshipGift item.
        /// </summary>
        [Handler(ENetMsgId.get_friend_dorm_req)]
        private static void FriendRoomGifts(Session s, byte[] body)
        {
            friend_gift req = friend_gift.UnPack(new ByteArray(body));
            if (FriendOf(s, req.friendId, ENetMsgId.get_friend_dorm_failed_ack) == null)
            {
                return;
            }
            DormConfig room = Tables.Get<DormConfig>(req.restRoomId);
            dormgift_info[] gifts = room == null ? new dormgift_info[0]
                : room.FriendshipGiftList.Select(g => new dormgift_info { tid = (uint)g.ItemId, quanity = 1 }).ToArray();
            s.Send(ENetMsgId.get_friend_dorm_success_ack, new friendinfo { friendId = req.friendId, gift = gifts, roomid = req.restRoomId });
        }

        /// <summary>
        /// A message left in a friend's room (the latest ConstFriendMsg are kept); the friend, if
        /// online, is told at once.
        /// </summary>
        [Handler(ENetMsgId.friend_leaveMessage_req)]
        private static void LeaveMessage(Session s, byte[] body)
        {
            message req = message.UnPack(new ByteArray(body));
            if (string.IsNullOrWhiteSpace(req.desc))
            {
                s.Fail(ENetMsgId.friend_leaveMessage_failed_ack, Codes.EmptyMessage);
                return;
            }
            Account friend = FriendOf(s, req.friendId, ENetMsgId.friend_leaveMessage_failed_ack);
            if (friend == null)
            {
                return;
            }
            basic_info me = s.Account.user.basic;
            Message_info left = new Message_info
            {
                friendId = me.id,
                messageTime = DateTimeOffset.Now.ToUnixTimeSeconds(),
                message = req.desc,
                headIcon = me.headIcon,
                headskin = me.headIconSkin,
                nickName = me.nickName,
            };
            friend.leaveMessages.Add(left);
            friend.leaveMessages.RemoveRange(0, Math.Max(0, friend.leaveMessages.Count - (int)(Tables.Const("ConstFriendMsg")?.value ?? 20)));
            // Only the asking player's account is written after a request.
            Accounts.Save(friend);
            s.Send(ENetMsgId.friend_leaveMessage_success_ack, new null_struct());
            foreach (Session other in s.Others.Where(o => o.Account == friend))
            {
                other.Send(ENetMsgId.LeaveMessage_new_notify, left);
            }
        }

        [Handler(ENetMsgId.read_leavemessage_req)]
        private static void ReadMessages(Session s, byte[] body)
        {
            s.Account.leaveMessages.ForEach(m => m.leavemessagestatus = true);
            s.Send(ENetMsgId.read_leavemessage_success_ack, null);
        }

        /// <summary>
        /// Removes a message by its place in the list as the client shows it, newest first.
        /// </summary>
        [Handler(ENetMsgId.remove_leaveMessage_req)]
        private static void RemoveMessage(Session s, byte[] body)
        {
            byte_id req = byte_id.UnPack(new ByteArray(body));
            List<Message_info> shown = s.Account.leaveMessages.OrderByDescending(m => m.messageTime).ToList();
            if (req.id >= shown.Count)
            {
                s.Fail(ENetMsgId.remove_leaveMessage_failed_ack, Codes.NoSuchPlayer);
                return;
            }
            s.Account.leaveMessages.Remove(shown[req.id]);
            s.Send(ENetMsgId.remove_leaveMessage_success_ack, req);
        }

        /// <summary>
        /// The account of a friend of the session's player, or null after failing the request.
        /// </summary>
        private static Account FriendOf(Session s, ulong id, ENetMsgId failed)
        {
            Account friend = Accounts.Find(id);
            if (friend == null)
            {
                s.Fail(failed, Codes.NoSuchPlayer);
                return null;
            }
            if (!s.Account.friends.Any(f => f.id == id && f.friendStatus == Friends.Friend))
            {
                s.Fail(failed, Codes.NotFriends);
                return null;
            }
            return friend;
        }

        private static void AddFavour(warship_info ship, int favour)
        {
            DormFavorConfig config = Tables.Get<DormFavorConfig>(ship.warshipTid);
            float limit = config == null || config.HappinessLimitList.Count == 0 ? float.MaxValue : config.HappinessLimitList.Last();
            ship.shipFavorite = Math.Min(limit, ship.shipFavorite + favour);
        }

        /// <summary>
        /// The favour markers show again over ships whose store has gathered some since they last took
        /// it; called before the player's data goes out.
        /// </summary>
        internal static void RefreshFavour(Account a)
        {
            long now = DateTimeOffset.Now.ToUnixTimeSeconds();
            foreach (warship_info ship in a.user.warships.Where(w => w.favStatus && a.favourTaken.ContainsKey(w.warshipId)))
            {
                DormFavorConfig config = Tables.Get<DormFavorConfig>(ship.warshipTid);
                ship.favStatus = config == null || (now - a.favourTaken[ship.warshipId]) / 3600 * config.happinessParameter < 1;
            }
        }

        /// <summary>
        /// A new commander has the first room open and set as default, and a few gifts.
        /// </summary>
        [NewAccount]
        private static void SeedDormitory(Account a)
        {
            a.user.slot.dormRoomnum = 1;
            a.user.basic.defaultRoom = 1;
            a.user.dormgift = new[] { new dormgift_info { tid = 7101, quanity = 3 }, new dormgift_info { tid = 7102, quanity = 2 } };
        }
    }
}
