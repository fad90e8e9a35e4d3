// Stands in for the game server's shipyard (DockBuildController.cs, DockBuildNumController.cs): ships
// built on the slips from the resources put in (BuildPackConfig), one or several at once, each hidden
// until its time (BuildTimeConfig) is over or the quick-build item ends it and the player accepts it,
// each build kept as a build record (Research answers the records), and the class of the best ship a build
// may give.
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Config;
using NetProto.Api;
using NetProto.Proto;

namespace GameServer
{
    public partial class Account
    {
        /// <summary>
        /// The ships on the slips: the hidden ship (user.warships holds it with tid 0 and the seconds
        /// left in warshipBuildTime, -1 once done) and when it is done (unix seconds).
        /// </summary>
        public List<ShipOnSlip> slips = new List<ShipOnSlip>();
    }

    public class ShipOnSlip
    {
        public ulong id;
        public int tid;
        public long end;
    }

    internal static class ShipBuild
    {
        // The build paper one build takes (ResearchBuild.OnClickBuildBtn checks for it).
        private const uint Paper = 5001;

        // The quick-build item that ends a build at once (DockBuildUI's speed-up and batch completion).
        internal const int QuickBuild = 5004;

        // The least of each resource a build takes (ResearchBuild.IsEnough).
        private const int LeastResource = 30;

        /// <summary>
        /// Brings the slips up to now: a ship whose time is over waits for acceptance (build time -1,
        /// the client's Confirm state), one still building gets its seconds left.
        /// </summary>
        internal static void Settle(Account a)
        {
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            foreach (ShipOnSlip slip in a.slips)
            {
                warship_info ship = a.Ship(slip.id);
                if (ship != null)
                {
                    ship.warshipBuildTime = slip.end <= now ? -1 : slip.end - now;
                }
            }
        }

        /// <summary>
        /// The ship a build gives: the build pack whose three resource ranges hold the amounts put in
        /// (pack 113 when none does, as DockBuildNumController.GetPackId does), and in it the ship of the
        /// greatest weight, the plainest outcome of the pack's odds.
        /// </summary>
        internal static int Outcome(int gold, int fuel, int steel)
        {
            BuildPackConfig pack = Tables.List<BuildPackConfig>()
                .Where(p => p.id != 113 && p.id != 114 && p.id != 119)
                .FirstOrDefault(p => gold >= p.GoodsDown && gold <= p.GoodsUp && fuel >= p.FuelDown && fuel <= p.FuelUp && steel >= p.SteelDown && steel <= p.SteelUp)
                ?? Tables.Get<BuildPackConfig>(113);
            return pack == null ? 0 : pack.PropweightList.OrderByDescending(w => w.ItemWeight).Select(w => w.ItemId).FirstOrDefault();
        }

        /// <summary>
        /// ship_build_req (ResearchBuild in dock mode): takes the resources put in (at least 30 each) and
        /// one build paper, and lays a hidden ship on the lowest free slip (slot.shipslotnum slips).
        /// The reply carries the ship as the client shows it while building (tid 0) and the costs.
        /// </summary>
        [Handler(ENetMsgId.ship_build_req)]
        private static void Build(Session s, byte[] body)
        {
            build_info req = build_info.UnPack(new ByteArray(body));
            Account a = s.Account;
            Settle(a);
            int tid = Outcome(req.gold, req.fuel, req.material);
            WarshipConfig ship = Tables.Get<WarshipConfig>(tid);
            int code = ship == null ? Codes.NoSuchShip
                : new[] { req.gold, req.fuel, req.material }.Any(n => n < LeastResource) ? Codes.NotEnough
                : a.slips.Count >= a.user.slot.shipslotnum ? Codes.ShipBusy
                : 0;
            res_change[] paid = code == 0 ? Dock.Pay(a, new[] { new Item(1, req.gold), new Item(2, req.fuel), new Item(3, req.material), new Item((int)Paper, 1) }) : null;
            if (paid == null)
            {
                s.Fail(ENetMsgId.ship_build_faild_ack, code == 0 ? Codes.NotEnough : code);
                return;
            }
            short slot = (short)Enumerable.Range(1, a.user.slot.shipslotnum).First(n => a.slips.All(x => a.Ship(x.id).slotNo != n));
            warship_info building = Lay(a, tid, slot, req.gold, req.fuel, req.material);
            s.Send(ENetMsgId.ship_build_succeed_ack, new warship_change_succeed { itemchange = new item_change_info { res = paid }, warship = building });
        }

        /// <summary>
        /// ship_build_list_req (DockBuildNumUI): one build on each slip the request numbers, the
        /// resources put in shared evenly among them (at least 30 of each a ship), one build paper
        /// each, as many builds as slips are free. All are of the class the share gives (Outcome);
        /// the reply carries them as building (tid 0) and the costs, and no build waits in a queue.
        /// </summary>
        [Handler(ENetMsgId.ship_build_list_req)]
        private static void BuildList(Session s, byte[] body)
        {
            ship_build_req_info req = ship_build_req_info.UnPack(new ByteArray(body));
            Account a = s.Account;
            Settle(a);
            int count = req.slotNolist.Length;
            int tid = count == 0 ? 0 : Outcome(req.gold / count, req.fuel / count, req.material / count);
            int code = Tables.Get<WarshipConfig>(tid) == null ? Codes.NoSuchShip
                : new[] { req.gold, req.fuel, req.material }.Any(n => n < LeastResource * count) ? Codes.NotEnough
                : a.slips.Count + count > a.user.slot.shipslotnum ? Codes.ShipBusy
                : 0;
            res_change[] paid = code == 0 ? Dock.Pay(a, new[] { new Item(1, req.gold), new Item(2, req.fuel), new Item(3, req.material), new Item((int)Paper, count) }) : null;
            if (paid == null)
            {
                s.Fail(ENetMsgId.ship_build_faild_ack, code == 0 ? Codes.NotEnough : code);
                return;
            }
            warship_info[] ships = req.slotNolist.Select(slot => Lay(a, tid, slot, req.gold / count, req.fuel / count, req.material / count)).ToArray();
            s.Send(ENetMsgId.ship_build_list_success_ack, new ship_build_ack_info { itemchange = new item_change_info { res = paid }, warships = ships, waitingQueue = new short[0] });
        }

        /// <summary>
        /// Lays a hidden ship of class tid on the slip numbered slotNo (the number screen marks the
        /// slips taken by it) for the build time of her class (BuildTimeConfig by ship type), and keeps
        /// her build record: the ship's class and stars, the builder, the time and the resources she took.
        /// </summary>
        private static warship_info Lay(Account a, int tid, short slotNo, int gold, int fuel, int steel)
        {
            WarshipConfig config = Tables.Get<WarshipConfig>(tid);
            int type = config.type;
            int time = Tables.List<BuildTimeConfig>().Where(t => t.type == type).Select(t => t.cdTime).FirstOrDefault();
            warship_info building = Defaults.New<warship_info>();
            building.warshipId = a.NewId();
            building.warshipBuildTime = time > 0 ? time : -1;
            building.slotNo = slotNo;
            a.user.warships = a.user.warships.Append(building).ToArray();
            a.slips.Add(new ShipOnSlip { id = building.warshipId, tid = tid, end = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + time });
            a.shipRecords.Add(Defaults.Fill(new build_record_info
            {
                uid = building.warshipId,
                tid = (uint)tid,
                builderName = a.user.basic.nickName,
                buildStar = config.star,
                buildTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                costRes = new[] { gold, fuel, steel }.Select((n, i) => new item_info { tid = (uint)i + 1, quanity = n }).ToArray(),
            }));
            return building;
        }

        /// <summary>
        /// The slip of a ship still being built (after Settle), or null.
        /// </summary>
        internal static ShipOnSlip Building(Account a, warship_info ship)
        {
            return ship == null || ship.warshipBuildTime <= 0 ? null : a.slips.FirstOrDefault(x => x.id == ship.warshipId);
        }

        /// <summary>
        /// Ends a build now (the speed-up): the ship waits for acceptance.
        /// </summary>
        internal static void Finish(ShipOnSlip slip, warship_info ship)
        {
            slip.end = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            ship.warshipBuildTime = -1;
        }

        /// <summary>
        /// ship_build_time_end_req (DockBuildEvent.Complete): the client's timers ran out. The reply's
        /// ships are the ones to time again (DockBuildController.GetTimeEndSucceed starts a timer for
        /// each): of the ships named, those whose slip still has seconds left; a ship done is not sent
        /// back, its new timer would end at once and ask again.
        /// </summary>
        [Handler(ENetMsgId.ship_build_time_end_req)]
        private static void TimeEnd(Session s, byte[] body)
        {
            entity_id_array req = entity_id_array.UnPack(new ByteArray(body));
            Settle(s.Account);
            warship_info[] ships = req.ids.Where(id => s.Account.slips.Any(slip => slip.id == id)).Select(s.Account.Ship)
                .Where(w => w != null && w.warshipBuildTime > 0).ToArray();
            s.Send(ENetMsgId.ship_build_time_end_success_ack, new ship_array_info { ships = ships });
        }

        /// <summary>
        /// ship_accept_req (DockBuildUI): a ship whose time is over leaves her slip (Launch).
        /// </summary>
        [Handler(ENetMsgId.ship_accept_req)]
        private static void Accept(Session s, byte[] body)
        {
            entity_id req = entity_id.UnPack(new ByteArray(body));
            Account a = s.Account;
            Settle(a);
            ShipOnSlip slip = a.slips.FirstOrDefault(x => x.id == req.id);
            warship_info ship = a.Ship(req.id);
            if (slip == null || ship == null || ship.warshipBuildTime != -1)
            {
                s.Fail(ENetMsgId.ship_accept_faild_ack, slip == null || ship == null ? Codes.NoSuchShip : Codes.ShipBusy);
                return;
            }
            s.Send(ENetMsgId.ship_accept_succeed_ack, Launch(a, slip, ship));
        }

        /// <summary>
        /// A ship leaves her slip as the ship she was built as, new (Dock.NewShip: level 1, her
        /// weapons and first skill).
        /// </summary>
        private static warship_info Launch(Account a, ShipOnSlip slip, warship_info ship)
        {
            warship_info built = Dock.NewShip(a, slip.tid, 1);
            built.warshipId = ship.warshipId;
            a.user.warships = a.user.warships.Select(w => w == ship ? built : w).ToArray();
            a.slips.Remove(slip);
            return built;
        }

        /// <summary>
        /// batch_complete_req (DockBuildUI's batch completion): the first completenum ships named,
        /// each still being built, are finished at once for one quick-build item and leave their
        /// slips as new ships (Launch), as the client takes them in (DockBuildController.
        /// GetPiliangCompleteSucceed); no queued build moves up.
        /// </summary>
        [Handler(ENetMsgId.batch_complete_req)]
        private static void BatchComplete(Session s, byte[] body)
        {
            batch_complete_sendinfo req = batch_complete_sendinfo.UnPack(new ByteArray(body));
            Account a = s.Account;
            Settle(a);
            List<warship_info> ships = req.shipids.Take(req.completenum).Distinct().Select(a.Ship).ToList();
            int code = a.Res(QuickBuild) < 1 ? Codes.NoSpeedUp
                : ships.Count == 0 || ships.Any(w => Building(a, w) == null) ? Codes.NoSuchShip
                : 0;
            if (code != 0)
            {
                s.Fail(ENetMsgId.batch_complete_failed_ack, code);
                return;
            }
            res_change[] paid = Dock.Pay(a, new[] { new Item(QuickBuild, 1) });
            warship_info[] built = ships.Select(w => Launch(a, Building(a, w), w)).ToArray();
            s.Send(ENetMsgId.batch_complete_success_ack, new batch_complete_recvinfo
            {
                buildwarships = new warship_info[0],
                completewarships = built,
                itemchange = new item_change_info { res = paid },
                waitingQueue = new short[0],
            });
        }

        /// <summary>
        /// open_ship_by_diamon_req (DockBuildUI, a locked slip): one more slip, up to MiscellaneousConfig
        /// 18's count, for the price its list gives the next slip (item, count).
        /// </summary>
        [Handler(ENetMsgId.open_ship_by_diamon_req)]
        private static void BuySlip(Session s, byte[] body)
        {
            Account a = s.Account;
            MiscellaneousConfig limit = Tables.Get<MiscellaneousConfig>(18);
            int opened = a.user.slot.shipslotnum;
            List<Item> prices = limit == null ? new List<Item>() : limit.itemList;
            int extra = Math.Max(0, opened - 2);
            res_change[] paid = limit == null || opened >= limit.itemId || extra >= prices.Count ? null : Dock.Pay(a, new[] { prices[extra] });
            if (paid == null)
            {
                s.Fail(ENetMsgId.open_ship_by_failed_ack, limit == null || opened >= limit.itemId ? Codes.MaxLevel : Codes.NoDiamonds);
                return;
            }
            a.user.slot.shipslotnum++;
            s.Send(ENetMsgId.open_ship_success_ack, new slot_item_info { num = a.user.slot, diamond = paid[0] });
        }
        [Handler(ENetMsgId.get_warshiplevel_req)]
        private static void BestClass(Session s, byte[] body)
        {
            int star = s.Account.user.warships
                .Select(w => Tables.Get<WarshipConfig>(w.warshipTid))
                .Where(c => c != null)
                .Select(c => (int)c.star)
                .DefaultIfEmpty(1)
                .Max();
            s.Send(ENetMsgId.get_warshiplevel_success_ack, new byte_id { id = (byte)star });
        }
    }
}
