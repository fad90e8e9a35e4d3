// Stands in for the game server's home port (BuildingController.cs, BuildingListController.cs,
// QuickEnterUI.cs): the player's buildings on the port's grid and the work going on in them. Costs,
// times, outputs, limits and repair prices come from the client's own tables (ConstructionConfig,
// ConstructionAttrConfig, ConstConfig), with the formulas the client itself shows them by; a timer
// that has run out is settled whenever the port is asked about.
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
        public const int NoSuchBuilding = 99111;
        public const int BuildingBusy = 99112;
        public const int NotEnoughResources = 99113;
        public const int NoFreeCrew = 99114;
        public const int PlayerLevelTooLow = 99115;
        public const int CommandCentreTooLow = 99116;
        public const int BuildingMaxLevel = 99117;
        public const int CannotPlace = 99118;
        public const int BuildLimit = 99119;
        public const int StorageFull = 99120;
        public const int NothingToHarvest = 99121;
        public const int NotDamaged = 99122;
        public const int NotEnoughDiamonds = 99123;
        public const int NotInProgress = 99124;
        public const int Damaged = 99125;
        public const int NoSuchBatch = 99126;
        public const int NoSpeedItem = 99127;
    }

    /// <summary>
    /// When a building's work ends, in unix milliseconds (0 = none), and until when its output has been
    /// counted.
    /// </summary>
    public class PortClock
    {
        public long buildEnd;
        public long upgradeEnd;
        public long repairEnd;
        public long producedUntil;
    }

    public partial class Account
    {
        /// <summary>
        /// The clock of each building, by constructionId.
        /// </summary>
        public Dictionary<ulong, PortClock> portClocks = new Dictionary<ulong, PortClock>();
    }

    internal static class Port
    {
        // Building types the client treats apart (BuildingData, BuildingController).
        private const int CommandCentre = 10100;
        private const int Engineering = 10200;
        // The storage building of each resource and the ConstConfig capacity without one (BuildingData).
        private static readonly Dictionary<int, int> Storage = new Dictionary<int, int> { { 1, 10400 }, { 2, 10600 }, { 3, 10800 } };
        // Free diamonds are spent before bought ones.
        private static readonly uint[] Diamonds = { 5, 6 };
        // The aircraft works' planes (res_info.bullet), the steel they cost and the item that finishes
        // a batch at once (MakePlaneUI).
        internal const uint Planes = 18;
        private const uint Steel = 3;
        private const uint SpeedItem = 5006;
        // The team number of the port's defence fleet.
        private const byte DefenceFleet = 101;

        private static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        private static ConstructionConfig Row(construction_info b, int levels = 0)
        {
            return Tables.Get<ConstructionConfig>(b.constructionTid + b.constructionLv + levels);
        }

        private static int MaxHp(construction_info b)
        {
            ConstructionAttrConfig attr = Tables.Get<ConstructionAttrConfig>(b.constructionTid + b.constructionLv);
            return attr == null ? 0 : (int)attr.maxHp;
        }

        private static PortClock Clock(Account a, construction_info b)
        {
            PortClock clock;
            if (!a.portClocks.TryGetValue(b.constructionId, out clock))
            {
                clock = new PortClock { producedUntil = Now() };
                a.portClocks[b.constructionId] = clock;
            }
            return clock;
        }

        private static int Seconds(long end, long now)
        {
            return end <= now ? 0 : (int)Math.Ceiling((end - now) / 1000.0);
        }

        /// <summary>
        /// Brings every building up to now: finished builds, upgrades and repairs take effect and the
        /// output produced since the last count is stored (up to the harvest limit).
        /// </summary>
        internal static List<res_change> Settle(Account a)
        {
            long now = Now();
            List<res_change> delivered = new List<res_change>();
            foreach (construction_info b in a.buildings)
            {
                delivered.AddRange(DeliverPlanes(a, b, now / 1000));
                PortClock clock = Clock(a, b);
                if (clock.buildEnd != 0 && clock.buildEnd <= now)
                {
                    clock.producedUntil = clock.buildEnd;
                    clock.buildEnd = 0;
                }
                if (clock.upgradeEnd != 0 && clock.upgradeEnd <= now)
                {
                    Produce(b, clock, clock.upgradeEnd);
                    LevelUp(b);
                    clock.upgradeEnd = 0;
                }
                if (clock.repairEnd != 0 && clock.repairEnd <= now)
                {
                    b.constructionHp = MaxHp(b);
                    clock.repairEnd = 0;
                }
                Produce(b, clock, now);
                b.constructionBuildTime = (uint)Seconds(clock.buildEnd, now);
                b.constructionUpgradeTime = (uint)Seconds(clock.upgradeEnd, now);
                b.constructionRequireTime = (uint)Seconds(clock.repairEnd, now);
                b.constructionMaxHp = MaxHp(b);
                b.supTime = now - clock.producedUntil;
            }
            return delivered;
        }

        // The plane batches whose time has come go into the player's stock.
        private static IEnumerable<res_change> DeliverPlanes(Account a, construction_info b, long nowSeconds)
        {
            int done = b.bulletendtimes.TakeWhile(end => end <= nowSeconds).Count();
            int planes = b.bulletlist.Take(done).Sum();
            b.bulletlist = b.bulletlist.Skip(done).ToArray();
            b.bulletendtimes = b.bulletendtimes.Skip(done).ToArray();
            return planes == 0 ? new res_change[0] : new[] { a.AddRes(Planes, planes) };
        }

        // One unit of output every 3600 / ItemQuantity seconds, as the client's harvest timer counts.
        private static void Produce(construction_info b, PortClock clock, long until)
        {
            ConstructionConfig row = Row(b);
            if (clock.buildEnd != 0 || row == null || !row.BuildCharacteristic.Any(c => c.Contains("res")) || row.Resours.ItemQuantity <= 0)
            {
                clock.producedUntil = Math.Max(clock.producedUntil, until);
                return;
            }
            long unit = 3600000L / row.Resours.ItemQuantity;
            long units = Math.Max(0, (until - clock.producedUntil) / unit);
            b.constructionStoreRes = (uint)Math.Min(row.harvestLimit, b.constructionStoreRes + units);
            clock.producedUntil = b.constructionStoreRes >= row.harvestLimit ? until : clock.producedUntil + units * unit;
        }

        // A level up keeps the damage taken (BuildingProfile.LevelUp).
        private static void LevelUp(construction_info b)
        {
            int oldMax = MaxHp(b);
            b.constructionLv++;
            b.constructionHp += MaxHp(b) - oldMax;
        }

        private static construction_info Find(Account a, ulong id)
        {
            return a.buildings.FirstOrDefault(b => b.constructionId == id);
        }

        private static bool Busy(construction_info b)
        {
            return b.constructionBuildTime > 0 || b.constructionUpgradeTime > 0 || b.constructionRequireTime > 0;
        }

        private static int Level(Account a, int type)
        {
            construction_info b = a.buildings.FirstOrDefault(x => x.constructionTid == type);
            return b == null ? 0 : b.constructionLv;
        }

        // Build crews: the engineering bay's levels, less the buildings being built or upgraded.
        private static bool CrewFree(Account a)
        {
            int crews = a.buildings.Where(b => b.constructionTid == Engineering).Sum(b => b.constructionLv);
            return a.buildings.Count(b => b.constructionBuildTime > 0 || b.constructionUpgradeTime > 0) < crews;
        }

        private static int Capacity(Account a, int item)
        {
            int type;
            if (!Storage.TryGetValue(item, out type))
            {
                return int.MaxValue;
            }
            int stored = a.buildings.Where(b => b.constructionTid == type && b.constructionBuildTime == 0).Sum(b => Row(b).storeLimit);
            return stored > 0 ? stored : (int)(Tables.Const("ConstResourceCapacity" + item)?.value ?? 0);
        }

        // The grid (CampGridsManager): 2 * ConstBuildExternal cells a side; buildings may not overlap.
        private static bool CanPlace(Account a, ulong id, int x, int y, SizeData size)
        {
            int cells = 2 * (int)(Tables.Const("ConstBuildExternal")?.value ?? 0);
            if (x + size.X > cells || y + size.Y > cells)
            {
                return false;
            }
            return a.buildings.Where(b => b.constructionId != id).All(b =>
            {
                SizeData s = Row(b).BuildSize;
                return x + size.X <= b.constructionX || b.constructionX + s.X <= x || y + size.Y <= b.constructionY || b.constructionY + s.Y <= y;
            });
        }

        private static bool CanPay(Account a, List<BuildConsumptionData> cost, int times = 1)
        {
            return cost.All(c => a.Res((uint)c.ItemId) >= c.ItemQuantity * times);
        }

        // Takes (or with sign 1 gives back) the amounts; the changes as the client adds them.
        private static item_change_info Pay(Account a, IEnumerable<BuildConsumptionData> cost, int sign = -1)
        {
            return new item_change_info { res = cost.Where(c => c.ItemQuantity != 0).Select(c => a.AddRes((uint)c.ItemId, sign * c.ItemQuantity)).ToArray() };
        }

        /// <summary>
        /// The first reason the upgrade (next = the next level's row) or build of a building may not
        /// start, as the client checks them (BuildingController.IsMeetUpdateCondition, BuildingListController);
        /// 0 when it may.
        /// </summary>
        private static int CannotStart(Account a, ConstructionConfig next)
        {
            return next == null ? Codes.BuildingMaxLevel
                : a.user.basic.playerRiseLevel < next.playerLv ? Codes.PlayerLevelTooLow
                : Level(a, CommandCentre) < int.Parse(next.frontId) - CommandCentre ? Codes.CommandCentreTooLow
                : !CanPay(a, next.BuildConsumption) ? Codes.NotEnoughResources
                : !CrewFree(a) ? Codes.NoFreeCrew
                : 0;
        }

        private static void Succeed(Session s, ENetMsgId id, item_change_info change, construction_info b)
        {
            s.Send(id, new construction_succeed_info { itemchange = change, construction = b });
        }

        [Handler(ENetMsgId.get_construction_info_req)]
        private static void Buildings(Session s, byte[] body)
        {
            Settle(s.Account);
            s.Send(ENetMsgId.get_construction_info_success_ack, new all_construction_info { allconstrutionInof = s.Account.buildings.ToArray() });
        }

        /// <summary>
        /// A new building at level 1 where the player placed it (BuildingController.SendBuildRequest).
        /// </summary>
        [Handler(ENetMsgId.construction_build_req)]
        private static void Build(Session s, byte[] body)
        {
            construction_build_info req = construction_build_info.UnPack(new ByteArray(body));
            Account a = s.Account;
            Settle(a);
            ConstructionConfig row = Tables.Get<ConstructionConfig>(req.tid + 1);
            int hqLevel = Level(a, CommandCentre);
            int code = row == null ? Codes.NoSuchBuilding
                : a.buildings.Count(b => b.constructionTid == req.tid) >= (hqLevel > 0 && hqLevel <= row.LimitNumList.Count ? row.LimitNumList[hqLevel - 1] : 0) ? Codes.BuildLimit
                : !CanPlace(a, 0, req.x, req.y, row.BuildSize) ? Codes.CannotPlace
                : CannotStart(a, row);
            if (code != 0)
            {
                s.Fail(ENetMsgId.construction_build_faild_ack, code);
                return;
            }
            ConstructionAttrConfig attr = Tables.Get<ConstructionAttrConfig>((int)row.id);
            construction_info built = Defaults.Fill(new construction_info
            {
                constructionId = a.NewId(),
                constructionTid = req.tid,
                constructionLv = 1,
                constructionX = req.x,
                constructionY = req.y,
                constructionHp = attr == null ? 0 : (int)attr.maxHp,
            });
            a.buildings.Add(built);
            Clock(a, built).buildEnd = Now() + row.buildTime * 1000L;
            item_change_info paid = Pay(a, row.BuildConsumption);
            Settle(a);
            Succeed(s, ENetMsgId.construction_build_succeed_ack, paid, built);
        }

        [Handler(ENetMsgId.construction_move_req)]
        private static void Move(Session s, byte[] body)
        {
            construction_move_info req = construction_move_info.UnPack(new ByteArray(body));
            construction_info b = Find(s.Account, req.id);
            if (b == null || !CanPlace(s.Account, b.constructionId, req.x, req.y, Row(b).BuildSize))
            {
                s.Fail(ENetMsgId.construction_move_faild_ack, b == null ? Codes.NoSuchBuilding : Codes.CannotPlace);
                return;
            }
            b.constructionX = req.x;
            b.constructionY = req.y;
            Settle(s.Account);
            s.Send(ENetMsgId.construction_move_succeed_ack, b);
        }

        /// <summary>
        /// The stored output as the client shows it (scaled by the building's health, at least a fifth),
        /// as far as the storage has room.
        /// </summary>
        [Handler(ENetMsgId.construction_harvest_req)]
        private static void Harvest(Session s, byte[] body)
        {
            construction_id_info req = construction_id_info.UnPack(new ByteArray(body));
            Account a = s.Account;
            Settle(a);
            construction_info b = Find(a, req.id);
            ConstructionConfig row = b == null ? null : Row(b);
            int item = row == null ? 0 : row.Resours.ItemId;
            float hurt = b == null || b.constructionMaxHp == 0 ? 1f : Math.Max(0.2f, (float)b.constructionHp / b.constructionMaxHp);
            int shown = b == null ? 0 : (int)(b.constructionStoreRes * hurt);
            int gain = Math.Min(shown, Math.Max(0, Capacity(a, item) - a.Res((uint)item)));
            int code = row == null || item == 0 ? Codes.NoSuchBuilding : shown == 0 ? Codes.NothingToHarvest : gain == 0 ? Codes.StorageFull : 0;
            if (code != 0)
            {
                s.Fail(ENetMsgId.construction_harvest_faild_ack, code);
                return;
            }
            b.constructionStoreRes = gain == shown ? 0 : (uint)Math.Ceiling((shown - gain) / hurt);
            Clock(a, b).producedUntil = Now();
            Settle(a);
            Succeed(s, ENetMsgId.construction_harvest_succeed_ack, new item_change_info { res = new[] { a.AddRes((uint)item, gain) } }, b);
        }

        [Handler(ENetMsgId.construction_upgrade_req)]
        private static void Upgrade(Session s, byte[] body)
        {
            construction_id_info req = construction_id_info.UnPack(new ByteArray(body));
            Account a = s.Account;
            Settle(a);
            construction_info b = Find(a, req.id);
            int code = b == null ? Codes.NoSuchBuilding
                : Busy(b) ? Codes.BuildingBusy
                : b.constructionHp < b.constructionMaxHp ? Codes.Damaged
                : b.constructionLv >= Row(b).maxLevel ? Codes.BuildingMaxLevel
                : CannotStart(a, Row(b, 1));
            if (code != 0)
            {
                s.Fail(ENetMsgId.construction_upgrade_faild_ack, code);
                return;
            }
            ConstructionConfig next = Row(b, 1);
            Clock(a, b).upgradeEnd = Now() + Math.Max(1, next.buildTime) * 1000L;
            item_change_info paid = Pay(a, next.BuildConsumption);
            Settle(a);
            Succeed(s, ENetMsgId.construction_upgrade_succeed_ack, paid, b);
        }

        /// <summary>
        /// Finishes a build or upgrade at once for diamonds: the next level's cost for each minute
        /// left (BuildingDetailUI.ShowAccelerateInfo), 2 when there is no next level.
        /// </summary>
        [Handler(ENetMsgId.construction_clearcd_req)]
        private static void FinishNow(Session s, byte[] body)
        {
            construction_id_info req = construction_id_info.UnPack(new ByteArray(body));
            Account a = s.Account;
            Settle(a);
            construction_info b = Find(a, req.id);
            uint left = b == null ? 0 : b.constructionBuildTime > 0 ? b.constructionBuildTime : b.constructionUpgradeTime;
            ConstructionConfig next = b == null ? null : Row(b, 1);
            int price = next == null ? 2 : next.cost * (int)Math.Ceiling(left / 60f);
            int code = b == null ? Codes.NoSuchBuilding : left == 0 ? Codes.NotInProgress
                : Diamonds.Sum(d => a.Res(d)) < price ? Codes.NotEnoughDiamonds : 0;
            if (code != 0)
            {
                s.Fail(ENetMsgId.construction_clearcd_faild_ack, code);
                return;
            }
            List<res_change> paid = new List<res_change>();
            foreach (uint d in Diamonds)
            {
                int take = Math.Min(price, a.Res(d));
                if (take > 0)
                {
                    paid.Add(a.AddRes(d, -take));
                    price -= take;
                }
            }
            PortClock clock = Clock(a, b);
            clock.buildEnd = clock.buildEnd == 0 ? 0 : Now();
            clock.upgradeEnd = clock.upgradeEnd == 0 ? 0 : Now();
            Settle(a);
            Succeed(s, ENetMsgId.construction_clearcd_succeed_ack, new item_change_info { res = paid.ToArray() }, b);
        }

        /// <summary>
        /// The aircraft works' queue (MakePlaneUI): a batch of planes costs Planecost steel each and takes
        /// Productivity seconds each after the batch before it; a cancelled batch gives its steel back and
        /// the later ones move up; a speed item finishes a batch now. Finished batches go into the stock.
        /// </summary>
        [Handler(ENetMsgId.air_bullet_req)]
        private static void PlaneQueue(Session s, byte[] body)
        {
            construction_air_bullet req = construction_air_bullet.UnPack(new ByteArray(body));
            Account a = s.Account;
            List<res_change> change = Settle(a);
            construction_info b = Find(a, req.constructionid);
            ConstructionConfig row = b == null ? null : Row(b);
            long now = Now() / 1000;
            int cost = (int)(Tables.Const("Planecost")?.value ?? 0);
            int perBatch = (int)(Tables.Const("Planenum")?.value ?? 1);
            int code = row == null || row.Productivity <= 0 ? Codes.NoSuchBuilding
                : req.type == 1 && (req.bulletnum <= 0 || b.bulletlist.Length >= row.harvestLimit / perBatch) ? Codes.BuildingBusy
                : req.type == 1 && a.Res(Planes) + b.bulletlist.Sum() + req.bulletnum > row.storeLimit ? Codes.StorageFull
                : req.type == 1 && a.Res(Steel) < cost * req.bulletnum ? Codes.NotEnoughResources
                : req.type == 2 && (req.index < 0 || req.index >= b.bulletlist.Length) ? Codes.NoSuchBatch
                : req.type == 4 && (b.bulletlist.Length == 0 || a.Res(SpeedItem) <= 0) ? Codes.NoSpeedItem
                : 0;
            if (code != 0)
            {
                s.Fail(ENetMsgId.air_bullet_failed_ack, code);
                return;
            }
            List<int> batches = b.bulletlist.ToList();
            List<long> ends = b.bulletendtimes.ToList();
            if (req.type == 1)
            {
                change.Add(a.AddRes(Steel, -cost * req.bulletnum));
                batches.Add(req.bulletnum);
                ends.Add(Math.Max(now, ends.LastOrDefault()) + row.Productivity * req.bulletnum);
            }
            else if (req.type == 2)
            {
                long duration = row.Productivity * batches[req.index];
                change.Add(a.AddRes(Steel, cost * batches[req.index]));
                batches.RemoveAt(req.index);
                ends.RemoveAt(req.index);
                for (int i = req.index; i < ends.Count; i++)
                {
                    ends[i] -= duration;
                }
            }
            else if (req.type == 4)
            {
                int count = Math.Min(a.Res(SpeedItem), ends.Count);
                change.Add(a.AddRes(SpeedItem, -count));
                for (int i = 0; i < count; i++)
                {
                    ends[i] = now;
                }
            }
            b.bulletlist = batches.ToArray();
            b.bulletendtimes = ends.ToArray();
            change.AddRange(DeliverPlanes(a, b, now));
            Succeed(s, ENetMsgId.air_bullet_success_ack, new item_change_info { res = change.ToArray() }, b);
        }

        /// <summary>
        /// Stops an upgrade; what it cost is given back.
        /// </summary>
        [Handler(ENetMsgId.construction_cancel_upgrade_req)]
        private static void CancelUpgrade(Session s, byte[] body)
        {
            construction_id_info req = construction_id_info.UnPack(new ByteArray(body));
            Account a = s.Account;
            Settle(a);
            construction_info b = Find(a, req.id);
            if (b == null || b.constructionUpgradeTime == 0)
            {
                s.Fail(ENetMsgId.construction_cancel_upgrade_faild_ack, b == null ? Codes.NoSuchBuilding : Codes.NotInProgress);
                return;
            }
            Clock(a, b).upgradeEnd = 0;
            item_change_info refund = Pay(a, Row(b, 1).BuildConsumption, 1);
            Settle(a);
            Succeed(s, ENetMsgId.construction_cancel_upgrade_succeed_ack, refund, b);
        }

        /// <summary>
        /// Takes down a building still being built; what it cost is given back.
        /// </summary>
        [Handler(ENetMsgId.construction_cancel_req)]
        private static void CancelBuild(Session s, byte[] body)
        {
            construction_id_info req = construction_id_info.UnPack(new ByteArray(body));
            Account a = s.Account;
            Settle(a);
            construction_info b = Find(a, req.id);
            if (b == null || b.constructionBuildTime == 0)
            {
                s.Fail(ENetMsgId.construction_cancel_faild_ack, b == null ? Codes.NoSuchBuilding : Codes.NotInProgress);
                return;
            }
            a.buildings.Remove(b);
            a.portClocks.Remove(b.constructionId);
            s.Send(ENetMsgId.construction_cancel_succeed_ack, new construction_destroy_info { id = b.constructionId, itemchange = Pay(a, Row(b).BuildConsumption, 1) });
        }

        /// <summary>
        /// Repairs a damaged building: each repair resource costs base * Level^ConstConstructionLv *
        /// (1 - health)^ConstConstructionHp (at least 5) and the repair takes repairTime times the same
        /// factor, the client's own formulas (BuildingController.GetRepairResNum, BuildingProfile.RepairMaxTime).
        /// </summary>
        [Handler(ENetMsgId.fix_base_req)]
        private static void Repair(Session s, byte[] body)
        {
            entity_id req = entity_id.UnPack(new ByteArray(body));
            Account a = s.Account;
            Settle(a);
            construction_info b = Find(a, req.id);
            ConstructionConfig row = b == null ? null : Row(b);
            float factor = 0f;
            List<BuildConsumptionData> cost = new List<BuildConsumptionData>();
            if (row != null)
            {
                float hurt = Math.Max(0.2f, (float)b.constructionHp / b.constructionMaxHp);
                factor = (float)(Math.Pow(b.constructionLv, Tables.Const("ConstConstructionLv").value) * Math.Pow(1 - hurt, Tables.Const("ConstConstructionHp").value));
                cost = row.RepairConsumption.Select(c => new BuildConsumptionData { ItemId = c.ItemId, ItemQuantity = Math.Max((int)(c.ItemQuantity * factor), 5) }).ToList();
            }
            int code = row == null ? Codes.NoSuchBuilding : b.constructionHp >= b.constructionMaxHp ? Codes.NotDamaged
                : Busy(b) ? Codes.BuildingBusy : !CanPay(a, cost) ? Codes.NotEnoughResources : 0;
            if (code != 0)
            {
                s.Fail(ENetMsgId.fix_base_fail_ask, code);
                return;
            }
            int seconds = Math.Max((int)(row.repairTime * factor), 0);
            item_change_info paid = Pay(a, cost);
            if (seconds == 0)
            {
                b.constructionHp = b.constructionMaxHp;
            }
            else
            {
                Clock(a, b).repairEnd = Now() + seconds * 1000L;
            }
            Settle(a);
            s.Send(ENetMsgId.fix_base_success_ask, new construction_change_succeed { itemchange = paid, constructions = b });
        }

        /// <summary>
        /// A new commander takes over a port with a starting stock of each resource and some diamonds,
        /// and its first buildings round the command centre: the engineering bay, the three resource
        /// buildings with the output they had piled up, and the aircraft works. The oil well was hit in
        /// the attack the story opens with. The port's defence fleet (GuideTeamController.GuideTeamIndex)
        /// has no ships yet.
        /// </summary>
        [NewAccount]
        private static void SeedPort(Account a)
        {
            a.user.res.gold = 2000;
            a.user.res.fuel = 2000;
            a.user.res.material = 2000;
            a.user.res.diamondtoken = 100;
            construction_info hq = a.buildings.FirstOrDefault(b => b.constructionTid == CommandCentre);
            if (hq != null)
            {
                hq.constructionX = 8;
                hq.constructionY = 8;
            }
            Place(a, Engineering, 4, 12, 0, 1f);
            Place(a, 10300, 13, 13, 150, 1f);
            Place(a, 10500, 13, 9, 150, 0.6f);
            Place(a, 10700, 13, 5, 150, 1f);
            Place(a, 15000, 4, 6, 0, 1f);
            Settle(a);
            a.user.teams = a.user.teams.Append(Defaults.New<team_info>()).ToArray();
            a.user.teams[a.user.teams.Length - 1].teamNo = DefenceFleet;
        }

        private static void Place(Account a, int type, ushort x, ushort y, uint stored, float health)
        {
            ConstructionAttrConfig attr = Tables.Get<ConstructionAttrConfig>(type + 1);
            if (Tables.Get<ConstructionConfig>(type + 1) == null || attr == null)
            {
                return;
            }
            a.buildings.Add(Defaults.Fill(new construction_info
            {
                constructionId = a.NewId(),
                constructionTid = (ushort)type,
                constructionLv = 1,
                constructionX = x,
                constructionY = y,
                constructionStoreRes = stored,
                constructionHp = (int)(attr.maxHp * health),
            }));
        }
    }
}
