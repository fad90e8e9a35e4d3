// Stands in for the game server's warehouse (ResWareHouseController.cs, WaitingController.cs,
// PvpBuyActionController.cs): the player's items used and boxes opened, and the loose accessories and
// weapons dismantled and locked, by the client's own ItemConfig, ItemRandPackageConfig, ExpItemConfig,
// FittingConfig and WeaponConfig. Random boxes are not drawn: a box gives the entry its package weighs
// most.
using System.Collections.Generic;
using System.Linq;
using Game.Config;
using NetProto.Api;
using NetProto.Proto;

namespace GameServer
{
    public static partial class Codes
    {
        public const int NotEnoughItems = 99232;
        public const int ItemNotUsable = 99233;
        public const int NoSuchAccessory = 99234;
        public const int AccessoryInUse = 99235;
        public const int NoSuchWeapon = 99236;
    }

    public partial class Account
    {
        /// <summary>
        /// Adds each item count (negative to take) to the player's stock and returns the change as the
        /// client adds it: resources in res, other items in item.
        /// </summary>
        public item_change_info Change(IEnumerable<Item> deltas)
        {
            List<res_change> res = new List<res_change>();
            List<item_info> items = new List<item_info>();
            foreach (Item delta in deltas)
            {
                res_change change = AddRes((uint)delta.itemid, delta.itemcnt);
                if (ResFields.ContainsKey(change.tid))
                {
                    res.Add(change);
                }
                else
                {
                    items.Add(new item_info { tid = change.tid, quanity = change.quanity });
                }
            }
            return Defaults.Fill(new item_change_info { res = res.ToArray(), item = items.ToArray() });
        }
    }

    internal static class Items
    {
        // ItemConfig rows of the boxes in the starting supplies.
        public const uint FuelCrate = 23001;
        public const uint SupplyBox = 23003;
        // FittingConfig rows of the starting accessories.
        private static readonly uint[] StartingAccessories = { 23101, 23101, 23102 };

        /// <summary>
        /// A box (ItemConfig.box, or the ItemRandPackageConfig row of its id) is opened itemnum times
        /// and answered with use_box_succuess_ack, which the warehouse waits for (errorcode on a
        /// failure). An arena ticket (an ExpItemConfig row) adds its value to the actions of the arena
        /// specialExtend[0] names, answered with use_item_success_ack (PvpBuyActionController).
        /// </summary>
        [Handler(ENetMsgId.use_item_req)]
        private static void Use(Session s, byte[] body)
        {
            use_item use = use_item.UnPack(new ByteArray(body));
            ItemConfig item = Tables.Get<ItemConfig>((int)use.itemid);
            ExpItemConfig ticket = Tables.Get<ExpItemConfig>((int)use.itemid);
            List<Item> contents = item == null ? null : Contents(item);
            int code = use.itemnum < 1 || s.Account.Res(use.itemid) < use.itemnum ? Codes.NotEnoughItems
                : contents == null && ticket == null ? Codes.ItemNotUsable
                : 0;
            if (contents == null && ticket != null)
            {
                UseTicket(s, use, ticket, code);
                return;
            }
            if (code != 0)
            {
                s.Send(ENetMsgId.use_box_succuess_ack, new open_box_info { errorcode = code });
                return;
            }
            List<Item> change = new List<Item> { new Item((int)use.itemid, -use.itemnum) };
            change.AddRange(contents.Select(c => new Item(c.itemid, c.itemcnt * use.itemnum)));
            s.Send(ENetMsgId.use_box_succuess_ack, new open_box_info { itemChange = s.Account.Change(change) });
        }

        /// <summary>
        /// What one box gives: its fixed contents, else the heaviest entry of its random package; null
        /// for an item that is no box.
        /// </summary>
        private static List<Item> Contents(ItemConfig item)
        {
            if (!string.IsNullOrEmpty(item.box) && item.box != "null")
            {
                return item.BoxInfoList.Select(q => new Item(q.ItemId, q.ItemQuantity)).ToList();
            }
            ItemRandPackageConfig package = Tables.Get<ItemRandPackageConfig>((int)item.id);
            if (package == null || package.ItemIdList.Count == 0)
            {
                return null;
            }
            ItemRandPackageConfig.ItemPackage likeliest = package.ItemIdList.Aggregate((a, b) => b.Weight > a.Weight ? b : a);
            return new List<Item> { new Item(likeliest.ItemId, likeliest.ItemNum) };
        }

        private static void UseTicket(Session s, use_item use, ExpItemConfig ticket, int code)
        {
            int[] executions = s.Account.arena.executions;
            int arena = use.specialExtend.Length > 0 ? (int)use.specialExtend[0] : -1;
            if (code == 0 && (arena < 0 || arena >= executions.Length))
            {
                code = Codes.ItemNotUsable;
            }
            if (code != 0)
            {
                s.Fail(ENetMsgId.use_item_failed_ack, code);
                return;
            }
            executions[arena] += ticket.AttriList[0].value * use.itemnum;
            s.Send(ENetMsgId.use_item_success_ack, s.Account.Change(new[] { new Item((int)use.itemid, -use.itemnum) }));
        }

        /// <summary>
        /// Loose, unlocked accessories are dismantled for their FittingConfig.dismantle items; one that
        /// is missing, fitted or locked fails the whole request. The client drops the accessories
        /// itself.
        /// </summary>
        [Handler(ENetMsgId.accessories_disintegration_req)]
        private static void DismantleAccessories(Session s, byte[] body)
        {
            ulong[] ids = entity_id_array.UnPack(new ByteArray(body)).ids;
            List<accessories_info> chosen = s.Account.user.accessories.Where(a => ids.Contains(a.acs_id)).ToList();
            int code = chosen.Count != ids.Distinct().Count() ? Codes.NoSuchAccessory
                : chosen.Any(a => a.acs_fit != 0 || a.acs_lock || a.acs_finish_make_time != 0) ? Codes.AccessoryInUse
                : 0;
            if (code != 0)
            {
                s.Fail(ENetMsgId.accessories_disintegration_failed_ack, code);
                return;
            }
            s.Account.user.accessories = s.Account.user.accessories.Except(chosen).ToArray();
            IEnumerable<Item> gained = chosen.SelectMany(a => Tables.Get<FittingConfig>((int)a.acs_tid).AwardList);
            s.Send(ENetMsgId.accessories_disintegration_success_ack, s.Account.Change(gained));
        }

        /// <summary>
        /// Locks an unlocked accessory and unlocks a locked one. No reply: the client has switched the
        /// lock already and listens for none.
        /// </summary>
        [Handler(ENetMsgId.accessories_lock_req)]
        private static void LockAccessory(Session s, byte[] body)
        {
            ulong id = entity_id.UnPack(new ByteArray(body)).id;
            accessories_info accessory = s.Account.user.accessories.FirstOrDefault(a => a.acs_id == id);
            if (accessory != null)
            {
                accessory.acs_lock = !accessory.acs_lock;
            }
        }

        /// <summary>
        /// Unlocked weapons are dismantled for their WeaponConfig.dismantle items; a missing or locked one
        /// fails the whole request.
        /// </summary>
        [Handler(ENetMsgId.weapon_remove_req)]
        private static void DismantleWeapons(Session s, byte[] body)
        {
            ulong[] ids = entity_id_array.UnPack(new ByteArray(body)).ids;
            List<newWeapon_info> chosen = s.Account.user.weapon_info.Where(w => ids.Contains(w.weaponid)).ToList();
            if (chosen.Count != ids.Distinct().Count() || chosen.Any(w => w.weaponlock))
            {
                s.Fail(ENetMsgId.weapon_remove_faild_ack, Codes.NoSuchWeapon);
                return;
            }
            s.Account.user.weapon_info = s.Account.user.weapon_info.Except(chosen).ToArray();
            IEnumerable<Item> gained = chosen.SelectMany(w => Tables.Get<WeaponConfig>((int)w.weapontid).DismantleItem ?? new Item[0]);
            s.Send(ENetMsgId.weapon_remove_succeed_ack, s.Account.Change(gained));
        }

        /// <summary>
        /// Locks an unlocked weapon and unlocks a locked one.
        /// </summary>
        [Handler(ENetMsgId.weapon_lock_req)]
        private static void LockWeapon(Session s, byte[] body)
        {
            entity_id which = entity_id.UnPack(new ByteArray(body));
            newWeapon_info weapon = s.Account.user.weapon_info.FirstOrDefault(w => w.weaponid == which.id);
            if (weapon == null)
            {
                s.Send(ENetMsgId.weapon_lock_failed_ack, which);
                return;
            }
            weapon.weaponlock = !weapon.weaponlock;
            s.Send(ENetMsgId.weapon_lock_success_ack, which);
        }

        /// <summary>
        /// A new commander's warehouse holds a few loose accessories.
        /// </summary>
        [NewAccount]
        private static void SeedAccessories(Account a)
        {
            a.user.accessories = a.user.accessories.Concat(StartingAccessories.Select(tid => Defaults.Fill(new accessories_info { acs_id = a.NewId(), acs_tid = tid }))).ToArray();
        }
    }
}
