// Stands in for the game server's research: weapon refits (WeaponReformDetailController.cs), taking a
// weapon off a ship (WeaponInfoController.cs) and accessory development (ResearchController.cs,
// ResearchBuild.cs) with its build records, collections and slips, and the ship builds' records and collections
// (ShipBuild keeps them), computed from the request, the kept weapons and accessories and the client's own
// tables (WeaponReformConfig, BuildFittConfig, ConstConfig, MiscellaneousConfig).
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
        public const int AccessoryNotDone = 99261;
        public const int NoAccessoryMade = 99262;
        public const int SlipsFull = 99263;
        public const int NoSuchRefit = 99264;
        public const int NoWeaponThere = 99265;
        // The client's own texts: a refit's weapons short, its materials short.
        public const int RefitWeaponsShort = 70246;
        public const int RefitMaterialsShort = 7041;
        // TextConfig 1005's text: the resources put in are short.
        public const int ResourcesShort = 2203201;
        // TextConfig 1225's text: no accessory drawing.
        public const int NoDrawing = 2203209;
        // TextConfig 1006's text: no speed-up.
        public const int NoSpeedUp = 2203202;
    }

    public partial class Account
    {
        /// <summary>
        /// When each accessory under development is done (unix seconds), by accessory id; user.accessories
        /// holds the accessories themselves.
        /// </summary>
        public Dictionary<ulong, long> accessoryDone = new Dictionary<ulong, long>();

        /// <summary>
        /// This player's accessory developments (acs_build_record_req shows every player's; tid is the
        /// accessory made, as CommonBuildRecord reads it) and the records the player collected.
        /// </summary>
        public List<build_record_info> accessoryRecords = new List<build_record_info>();
        public List<build_record_info> accessoryCollections = new List<build_record_info>();

        /// <summary>
        /// This player's ship builds, single and batch, one a ship (ship_build_record_req shows every player's;
        /// tid is the ship built, as CommonBuildRecord reads it) and the records the player collected.
        /// </summary>
        public List<build_record_info> shipRecords = new List<build_record_info>();
        public List<build_record_info> shipCollections = new List<build_record_info>();
    }

    internal static class Research
    {
        // The item ids of the accessory drawing and the speed-up (ResearchBuild).
        private const uint Drawing = 5002;
        private const uint SpeedUp = 5004;
        // The diamonds a slip is bought with, as the build slips' and repair docks' prices name them.
        private const int Diamond = 5;

        // How many build records acs_build_record_req shows.
        private const int RecordsShown = 20;

        /// <summary>
        /// A refit uses up the weapons given (unlocked, off any ship, one for each weapon entry of
        /// WeaponReformConfig.consume1) and the items of consume2, and gives the new weapon.
        /// </summary>
        [Handler(ENetMsgId.weapon_refit_req)]
        private static void Refit(Session s, byte[] body)
        {
            weapon_refit req = weapon_refit.UnPack(new ByteArray(body));
            Account a = s.Account;
            WeaponReformConfig reform = Tables.Get<WeaponReformConfig>((int)req.weapontid);
            if (reform == null)
            {
                s.Fail(ENetMsgId.weapon_refit_failed_ack, Codes.NoSuchRefit);
                return;
            }
            List<newWeapon_info> offered = req.weaponids.Distinct()
                .Select(id => a.user.weapon_info.FirstOrDefault(w => w.weaponid == id))
                .Where(w => w != null && !w.weaponlock && !OnShip(a, w.weaponid)).ToList();
            List<newWeapon_info> used = new List<newWeapon_info>();
            foreach (GenericsPair<int, int> need in reform.WeaponAndNum.Where(n => n.Left != 0))
            {
                used.AddRange(offered.Where(w => w.weapontid == need.Left && !used.Contains(w)).Take(need.Right));
            }
            List<GenericsPair<int, int>> items = reform.ItemAndNum.Where(n => n.Left != 0).ToList();
            int code = used.Count < reform.WeaponAndNum.Where(n => n.Left != 0).Sum(n => n.Right) ? Codes.RefitWeaponsShort
                : items.Any(n => a.Res((uint)n.Left) < n.Right) ? Codes.RefitMaterialsShort
                : 0;
            if (code != 0)
            {
                s.Fail(ENetMsgId.weapon_refit_failed_ack, code);
                return;
            }
            a.user.weapon_info = a.user.weapon_info.Except(used).ToArray();
            newWeapon_info made = new newWeapon_info { weaponid = a.NewId(), weapontid = req.weapontid };
            a.user.weapon_info = a.user.weapon_info.Append(made).ToArray();
            s.Send(ENetMsgId.weapon_refit_success_ack, new weaponModify
            {
                itemchange = new item_change_info { res = items.Select(n => a.AddRes((uint)n.Left, -n.Right)).ToArray() },
                weapon = made,
            });
        }

        /// <summary>
        /// Takes the weapon in a slot of a ship off it (back to the weapons not on a ship).
        /// </summary>
        [Handler(ENetMsgId.remove_shipweapon_req)]
        private static void RemoveFromShip(Session s, byte[] body)
        {
            weaponship req = weaponship.UnPack(new ByteArray(body));
            warship_info ship = s.Account.user.warships.FirstOrDefault(w => w.warshipId == req.shipid);
            newWeapon_info fitted = ship == null || req.index >= ship.warshipWeapons.Length ? null : ship.warshipWeapons[req.index];
            if (fitted == null || fitted.weaponid == 0)
            {
                s.Fail(ENetMsgId.remove_shipweapon_failed_ack, Codes.NoWeaponThere);
                return;
            }
            ship.warshipWeapons[req.index] = new newWeapon_info();
            if (!s.Account.user.weapon_info.Any(w => w.weaponid == fitted.weaponid))
            {
                s.Account.user.weapon_info = s.Account.user.weapon_info.Append(fitted).ToArray();
            }
            s.Send(ENetMsgId.remove_shipweapon_success_ack, new item_change_info { weapon = new[] { fitted } });
        }

        /// <summary>
        /// Develops an accessory on a free slip from the gold, fuel and steel put in (each within
        /// ConstFittingResourceMin..Max and held) and one drawing: the BuildFittConfig row whose bounds
        /// hold the amounts gives the accessory of its greatest weight, done after its cdTime.
        /// </summary>
        [Handler(ENetMsgId.accessories_make_req)]
        private static void Make(Session s, byte[] body)
        {
            acs_make_payload req = acs_make_payload.UnPack(new ByteArray(body));
            Account a = s.Account;
            int[] put = { req.gold, req.fuel, req.material };
            int min = (int)(Tables.Const("ConstFittingResourceMin")?.value ?? 0);
            int max = (int)(Tables.Const("ConstFittingResourceMax")?.value ?? int.MaxValue);
            BuildFittConfig build = Tables.List<BuildFittConfig>().FirstOrDefault(b =>
                b.GoodsDown <= req.gold && req.gold <= b.GoodsUp && b.FuelDown <= req.fuel && req.fuel <= b.FuelUp
                && b.SteelDown <= req.material && req.material <= b.SteelUp);
            int code = Enumerable.Range(0, 3).Any(i => put[i] < min || put[i] > max || put[i] > a.Res((uint)i + 1)) || build == null ? Codes.ResourcesShort
                : a.Res(Drawing) < 1 ? Codes.NoDrawing
                : a.accessoryDone.Count >= a.user.slot.fitslotnum ? Codes.SlipsFull
                : 0;
            if (code != 0)
            {
                s.Fail(ENetMsgId.accessories_make_failed_ack, code);
                return;
            }
            int tid = build.PropweightList.OrderByDescending(p => p.ItemWeight).First().ItemId;
            accessories_info made = Defaults.Fill(new accessories_info { acs_id = a.NewId(), acs_tid = (uint)tid, acs_finish_make_time = build.cdTime });
            a.user.accessories = a.user.accessories.Append(made).ToArray();
            long now = DateTimeOffset.Now.ToUnixTimeSeconds();
            a.accessoryDone[made.acs_id] = now + build.cdTime;
            FittingConfig fitting = Tables.Get<FittingConfig>(tid);
            a.accessoryRecords.Add(Defaults.Fill(new build_record_info
            {
                uid = made.acs_id,
                tid = (uint)tid,
                builderName = a.user.basic.nickName,
                buildStar = (byte)(fitting == null ? 1 : fitting.quality),
                buildTime = now,
                costRes = put.Select((n, i) => new item_info { tid = (uint)i + 1, quanity = n }).ToArray(),
            }));
            List<res_change> spent = put.Select((n, i) => a.AddRes((uint)i + 1, -n)).ToList();
            spent.Add(a.AddRes(Drawing, -1));
            s.Send(ENetMsgId.accessories_make_success_ack, new item_change_info { res = spent.ToArray(), accessories = new[] { made } });
        }

        /// <summary>
        /// open_fit_by_diamon_req (ResearchBuild, a locked slip): one more accessory slip, up to the count
        /// MiscellaneousConfig 10 gives (its first condition2 entry, as ResearchBuild reads it), for the
        /// diamonds MiscellaneousConfig 14 lists for that slip (slip, diamonds).
        /// </summary>
        [Handler(ENetMsgId.open_fit_by_diamon_req)]
        private static void BuySlip(Session s, byte[] body)
        {
            Account a = s.Account;
            int next = a.user.slot.fitslotnum + 1;
            int slips = Tables.Get<MiscellaneousConfig>(10)?.Condition2List.FirstOrDefault() ?? 0;
            int price = Tables.Get<MiscellaneousConfig>(14)?.itemList.Where(i => i.itemid == next).Select(i => i.itemcnt).FirstOrDefault() ?? 0;
            bool full = next > slips || price == 0;
            res_change[] paid = full ? null : Dock.Pay(a, new[] { new Item(Diamond, price) });
            if (paid == null)
            {
                s.Fail(ENetMsgId.open_fit_by_failed_ack, full ? Codes.MaxLevel : Codes.NoDiamonds);
                return;
            }
            a.user.slot.fitslotnum = (byte)next;
            s.Send(ENetMsgId.open_fit_success_ack, new slot_item_info { num = a.user.slot, diamond = paid[0] });
        }

        /// <summary>
        /// A developed accessory goes from its slip into the player's accessories.
        /// </summary>
        [Handler(ENetMsgId.accessories_recieve_req)]
        private static void Receive(Session s, byte[] body)
        {
            entity_id req = entity_id.UnPack(new ByteArray(body));
            Account a = s.Account;
            accessories_info made = a.user.accessories.FirstOrDefault(x => x.acs_id == req.id);
            long done;
            if (made == null || !a.accessoryDone.TryGetValue(req.id, out done))
            {
                s.Fail(ENetMsgId.accessories_recieve_failed_ack, Codes.NoAccessoryMade);
                return;
            }
            if (done > DateTimeOffset.Now.ToUnixTimeSeconds())
            {
                s.Fail(ENetMsgId.accessories_recieve_failed_ack, Codes.AccessoryNotDone);
                return;
            }
            a.accessoryDone.Remove(req.id);
            made.acs_finish_make_time = 0;
            s.Send(ENetMsgId.accessories_recieve_success_ack, made);
        }

        /// <summary>
        /// A speed-up finishes an accessory under development at once.
        /// </summary>
        [Handler(ENetMsgId.accessories_clearcd_req)]
        private static void SpeedUpMake(Session s, byte[] body)
        {
            entity_id req = entity_id.UnPack(new ByteArray(body));
            Account a = s.Account;
            int code = !a.accessoryDone.ContainsKey(req.id) ? Codes.NoAccessoryMade : a.Res(SpeedUp) < 1 ? Codes.NoSpeedUp : 0;
            if (code != 0)
            {
                s.Fail(ENetMsgId.accessories_clearcd_failed_ack, code);
                return;
            }
            a.accessoryDone[req.id] = DateTimeOffset.Now.ToUnixTimeSeconds();
            s.Send(ENetMsgId.accessories_clearcd_success_ack, new accessories_clearcd_response
            {
                acs_id = req.id,
                itemchange = new item_change_info { res = new[] { a.AddRes(SpeedUp, -1) } },
            });
        }

        /// <summary>
        /// The latest accessory developments of every player, newest first.
        /// </summary>
        [Handler(ENetMsgId.acs_build_record_req)]
        private static void Records(Session s, byte[] body)
        {
            SendLatest(s, a => a.accessoryRecords, ENetMsgId.acs_build_record_success_ack);
        }

        [Handler(ENetMsgId.get_collect_acs_info_req)]
        private static void Collections(Session s, byte[] body)
        {
            s.Send(ENetMsgId.get_collect_acs_success_ack, new build_records { record = s.Account.accessoryCollections.ToArray() });
        }

        [Handler(ENetMsgId.collect_acs_info_req)]
        private static void Collect(Session s, byte[] body)
        {
            Keep(s.Account.accessoryCollections, body);
            s.Send(ENetMsgId.collect_acs_info_success_ack, null);
        }

        [Handler(ENetMsgId.remove_acs_collect_req)]
        private static void RemoveCollection(Session s, byte[] body)
        {
            Drop(s.Account.accessoryCollections, body);
            s.Send(ENetMsgId.remove_acs_collect_success_ack, null);
        }

        /// <summary>
        /// The latest ship builds of every player, newest first.
        /// </summary>
        [Handler(ENetMsgId.ship_build_record_req)]
        private static void ShipRecords(Session s, byte[] body)
        {
            SendLatest(s, a => a.shipRecords, ENetMsgId.ship_build_record_success_ack);
        }

        [Handler(ENetMsgId.get_collect_list_req)]
        private static void ShipCollections(Session s, byte[] body)
        {
            s.Send(ENetMsgId.get_collect_list_success_ack, new build_records { record = s.Account.shipCollections.ToArray() });
        }

        [Handler(ENetMsgId.collect_ship_info_req)]
        private static void CollectShip(Session s, byte[] body)
        {
            Keep(s.Account.shipCollections, body);
            s.Send(ENetMsgId.collect_ship_info_success_ack, null);
        }

        [Handler(ENetMsgId.remove_collect_req)]
        private static void RemoveShipCollection(Session s, byte[] body)
        {
            Drop(s.Account.shipCollections, body);
            s.Send(ENetMsgId.remove_collect_success_ack, null);
        }

        /// <summary>
        /// The latest records of every player's list (accessories or ships), newest first, sent with ack.
        /// </summary>
        private static void SendLatest(Session s, Func<Account, List<build_record_info>> list, ENetMsgId ack)
        {
            build_record_info[] records = Accounts.All().SelectMany(list)
                .OrderByDescending(r => r.buildTime).Take(RecordsShown).ToArray();
            s.Send(ack, new build_records { record = records });
        }

        /// <summary>
        /// The record of the request is collected, once.
        /// </summary>
        private static void Keep(List<build_record_info> collections, byte[] body)
        {
            build_record_info record = build_record_info.UnPack(new ByteArray(body));
            if (!collections.Any(r => r.uid == record.uid))
            {
                collections.Add(record);
            }
        }

        /// <summary>
        /// The record the request names (entity_id) leaves the collection.
        /// </summary>
        private static void Drop(List<build_record_info> collections, byte[] body)
        {
            entity_id req = entity_id.UnPack(new ByteArray(body));
            collections.RemoveAll(r => r.uid == req.id);
        }

        /// <summary>
        /// The client counts an accessory's development down from the seconds left that user_data
        /// gives (negative: done): they are brought up to now before it is sent.
        /// </summary>
        internal static void RefreshMakeTimes(Account a)
        {
            long now = DateTimeOffset.Now.ToUnixTimeSeconds();
            foreach (accessories_info made in a.user.accessories.Where(x => a.accessoryDone.ContainsKey(x.acs_id)))
            {
                made.acs_finish_make_time = Math.Max(a.accessoryDone[made.acs_id] - now, -1);
            }
        }

        private static bool OnShip(Account a, ulong weaponId)
        {
            return a.user.warships.Any(w => w.warshipWeapons.Any(x => x.weaponid == weaponId));
        }

        /// <summary>
        /// A new commander's weapons to refit (two single 120mm guns, a quadruple torpedo mount, a single
        /// 25mm AA gun, a carrier fighter), three accessory drawings and two speed-ups.
        /// </summary>
        [NewAccount]
        private static void SeedResearch(Account a)
        {
            uint[] weapons = { 11001, 11001, 31001, 21001, 41001 };
            a.user.weapon_info = a.user.weapon_info.Concat(weapons.Where(t => Tables.Get<WeaponConfig>((int)t) != null)
                .Select(t => new newWeapon_info { weaponid = a.NewId(), weapontid = t })).ToArray();
            a.AddRes(Drawing, 3);
            a.AddRes(SpeedUp, 2);
        }
    }
}
