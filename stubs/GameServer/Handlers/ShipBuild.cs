// Stands in for the game server's shipyard (DockBuildController.cs, DockBuildNumController.cs): ships
// built on the slips from the resources put in (BuildPackConfig), each hidden until its time
// (BuildTimeConfig) is over and the player accepts it, and the class of the best ship a build may give.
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
        /// one build paper, and lays a hidden ship on a free slip (slot.shipslotnum slips) for the
        /// build time of her class (BuildTimeConfig by ship type). The reply carries the ship as the
        /// client shows it while building (tid 0) and the costs.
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
            int time = Tables.List<BuildTimeConfig>().Where(t => t.type == ship.type).Select(t => t.cdTime).FirstOrDefault();
            warship_info building = Defaults.New<warship_info>();
            building.warshipId = a.NewId();
            building.warshipBuildTime = time > 0 ? time : -1;
            a.user.warships = a.user.warships.Append(building).ToArray();
            a.slips.Add(new ShipOnSlip { id = building.warshipId, tid = tid, end = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + time });
            s.Send(ENetMsgId.ship_build_succeed_ack, new warship_change_succeed { itemchange = new item_change_info { res = paid }, warship = building });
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
        /// ship_accept_req (DockBuildUI): a ship whose time is over leaves her slip as the ship she was
        /// built as, new (Dock.NewShip: level 1, her weapons and first skill).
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
            warship_info built = Dock.NewShip(a, slip.tid, 1);
            built.warshipId = ship.warshipId;
            a.user.warships = a.user.warships.Select(w => w == ship ? built : w).ToArray();
            a.slips.Remove(slip);
            s.Send(ENetMsgId.ship_accept_succeed_ack, built);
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
                s.Fail(ENetMsgId.open_ship_by_failed_ack, limit == null || opened >= limit.itemId ? Codes.MaxLevel : Codes.NotEnough);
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
