// Stands in for the game server's campaign (ChapterLevelInfoController.cs, BattleReadyNetController.cs,
// CampaignPointController.cs, BattleFormationController.cs, BattleEndingController.cs): a sortie is a
// fleet deployed at a level's start point; it moves from point to point, pays each fight's supplies
// (WarshipConfig.supplyExpend) and fights; the battle's outcome is the client's own (battle_report_req),
// and the server keeps its effects: the ships' hit points, the points passed (user.missions), the level's
// task progress (missionTasks, counted as CampaignData.RefreshLevelRate counts it), experience and the
// drops of the point (ItemRandPackageConfig, the heaviest item of each package).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Game.Config;
using NetProto.Api;
using NetProto.Proto;

namespace GameServer
{
    public static partial class Codes
    {
        // The client's own texts: the fleet is away, an empty fleet, a sunk ship in the fleet.
        public const int FleetEmptyText = 73842;
        public const int ShipSunk = 73840;
        public const int NoSortie = 99194;
        public const int NotOnTheRoute = 99195;
        public const int NoSuchLevel = 99196;
        public const int NoSupplies = 1701004;
    }

    public partial class Account
    {
        /// <summary>
        /// The fleet deployed on a level (team 0: none), the point it stands on and the points it has
        /// passed since the start.
        /// </summary>
        public Sortie sortie = new Sortie();

        /// <summary>
        /// The last fight reported, for its kills reported after it (battle_task_req).
        /// </summary>
        public Sortie lastFight = new Sortie();

        /// <summary>
        /// The last clear of a level's last point, to become its auto-sortie record on request.
        /// </summary>
        public disciplineData_info lastClear;
    }

    public class Sortie
    {
        public byte team;
        public int level;
        public int point;
        public List<int> path = new List<int>();
        /// <summary>
        /// When the fleet was deployed (unix seconds), for the time of the level's clear.
        /// </summary>
        public long started;

        /// <summary>
        /// Of a reported fight: won.
        /// </summary>
        public bool won;

        /// <summary>
        /// The ammunition and fuel the fleet's fights have used.
        /// </summary>
        public int ammo;
        public int oil;
    }

    internal static class Campaign
    {
        // Experience of a won fight, for each enemy ship the point holds: the commander's and each
        // surviving ship's.
        internal const int RoleExpPerEnemy = 30;
        internal const int ShipExpPerEnemy = 20;

        /// <summary>
        /// The progress of a level's tasks (ChapterLevelInfoUI), each task of LevelConfig.taskId with the
        /// progress kept (0 before any).
        /// </summary>
        [Handler(ENetMsgId.query_battle_mission_task_req)]
        private static void LevelTasks(Session s, byte[] body)
        {
            query_mission_task_info req = query_mission_task_info.UnPack(new ByteArray(body));
            LevelConfig level = Tables.Get<LevelConfig>((int)req.id);
            if (level == null)
            {
                s.Fail(ENetMsgId.query_battle_mission_task_fail_ack, Codes.NoSuchLevel);
                return;
            }
            s.Send(ENetMsgId.query_battle_mission_task_succeed_ack, new mission_task_info_progress { type = Tasks(s.Account, level) });
            Discipline.ReportDue(s.Account);
        }

        /// <summary>
        /// The kept progress of each of a level's tasks; a level seen for the first time gets them at 0.
        /// </summary>
        private static mission_task_info[] Tasks(Account a, LevelConfig level)
        {
            mission_task_item item = a.missionTasks.type.FirstOrDefault(t => t.id == level.id);
            if (item == null)
            {
                item = new mission_task_item { id = (uint)level.id, type = level.LevelTaskId.Select(t => new mission_task_info { id = (uint)t }).ToArray() };
                a.missionTasks.type = a.missionTasks.type.Append(item).ToArray();
            }
            return item.type;
        }

        /// <summary>
        /// May a fleet sail (ChapterLevelInfoUI's go): yes while one fleet has ships and is at home.
        /// </summary>
        [Handler(ENetMsgId.prepare_attack_req)]
        private static void Prepare(Session s, byte[] body)
        {
            bool free = s.Account.user.teams.Any(t => t.teamNo < Fleet.DefenceTeam && t.warshipConfig.Length > 0 && !t.isExpedition);
            s.Send(ENetMsgId.prepare_attack_resp, new response { result = free });
        }

        /// <summary>
        /// A fleet deployed at a level's start point (BattleFormationUI): the sortie begins there; with
        /// autoSupply the ships are filled up first.
        /// </summary>
        [Handler(ENetMsgId.battle_group_req)]
        private static void Deploy(Session s, byte[] body)
        {
            battle_group req = battle_group.UnPack(new ByteArray(body));
            Account a = s.Account;
            team_info team = Fleet.Team(a, req.teamId);
            LevelPointConfig point = Tables.Get<LevelPointConfig>((int)req.pointId);
            if (team == null || team.warshipConfig.Length == 0 || team.isExpedition || point == null)
            {
                s.Send(ENetMsgId.battle_group_fail_ack, null_struct.UnPack(new ByteArray(new byte[0])));
                return;
            }
            if (point.PointType == EnumLevelPointType.Start)
            {
                a.sortie = new Sortie { team = req.teamId, level = point.id / 100, point = point.id, started = DateTimeOffset.Now.ToUnixTimeSeconds() };
                a.sortie.path.Add(point.id);
            }
            s.Send(ENetMsgId.battle_group_succeed_ack, req.autoSupply ? Supply(a, team) : Change());
        }

        /// <summary>
        /// The fleet's planes for the sortie (sent after each deployment): the ships as they are; the
        /// stand-in's fleets carry no planes to refill.
        /// </summary>
        [Handler(ENetMsgId.war_start_supply_team_bullet_req)]
        private static void PlaneSupply(Session s, byte[] body)
        {
            byte_id req = byte_id.UnPack(new ByteArray(body));
            team_info team = Fleet.Team(s.Account, req.id);
            if (team == null)
            {
                s.Send(ENetMsgId.war_start_supply_team_bullet_failed_ack, null_struct.UnPack(new ByteArray(new byte[0])));
                return;
            }
            s.Send(ENetMsgId.war_start_supply_team_bullet_success_ack, new war_start_team_air { ships = Fleet.Ships(s.Account, team), itemchange = Change() });
        }

        /// <summary>
        /// Fills the fleet's ships up at a start or supply point (BattleFormationUI's supply button).
        /// </summary>
        [Handler(ENetMsgId.manual_supply_req)]
        private static void ManualSupply(Session s, byte[] body)
        {
            manual_supply req = manual_supply.UnPack(new ByteArray(body));
            team_info team = Fleet.Team(s.Account, req.teamId);
            if (team == null)
            {
                s.Send(ENetMsgId.manual_supply_fail_ack, null_struct.UnPack(new ByteArray(new byte[0])));
                return;
            }
            s.Send(ENetMsgId.manual_supply_succeed_ack, Supply(s.Account, team));
        }

        /// <summary>
        /// Fills each ship's ammunition and fuel to its capacity (as WarShipProfile.Ammo and Oil compute
        /// it); each unit of ammunition costs a unit of gold, each unit of fuel a unit of fuel, as far as
        /// the player has them.
        /// </summary>
        private static item_change_info Supply(Account a, team_info team)
        {
            List<ship_res_info> ships = new List<ship_res_info>();
            int gold = 0, fuel = 0;
            foreach (warship_info ship in Fleet.Ships(a, team))
            {
                WarshipConfig config = Tables.Get<WarshipConfig>(ship.warshipTid);
                float factor = ship.shiplv / 20f + config.star / 2f;
                int ammo = Math.Max(0, Math.Min((int)(factor * config.SupplyCapacityNum.goods) - (int)ship.goods, a.Res(1) - gold));
                int oil = Math.Max(0, Math.Min((int)(factor * config.SupplyCapacityNum.oil) - (int)ship.fuel, a.Res(2) - fuel));
                ship.goods += (uint)ammo;
                ship.fuel += (uint)oil;
                gold += ammo;
                fuel += oil;
                ships.Add(new ship_res_info { id = ship.warshipId, goods = ship.goods, fuel = ship.fuel });
            }
            item_change_info change = Change();
            change.ship_res = ships.ToArray();
            change.res = new[] { a.AddRes(1, -gold), a.AddRes(2, -fuel) }.Where(r => r.quanity != 0).ToArray();
            return change;
        }

        private static item_change_info Change()
        {
            return Defaults.New<item_change_info>();
        }

        /// <summary>
        /// The sortie's fleet moves to a point it can reach (a point linked to the one it stands on) and
        /// fights there (CampaignPointUI); an EX level's fight is asked for with enter_cycle_mission_req.
        /// Each ship pays the fight's supplies (WarshipConfig.supplyExpend).
        /// </summary>
        [Handler(ENetMsgId.battle_attack_req)]
        private static void Attack(Session s, byte[] body)
        {
            Fight(s, battle_attack_info.UnPack(new ByteArray(body)), ENetMsgId.battle_attack_succeed_ack, ENetMsgId.battle_attack_faild_ack);
        }

        [Handler(ENetMsgId.enter_cycle_mission_req)]
        private static void AttackEx(Session s, byte[] body)
        {
            Fight(s, battle_attack_info.UnPack(new ByteArray(body)), ENetMsgId.enter_cycle_mission_success_ack, ENetMsgId.enter_cycle_mission_failed_ack);
        }

        private static void Fight(Session s, battle_attack_info req, ENetMsgId ok, ENetMsgId fail)
        {
            Account a = s.Account;
            int code = CheckMove(a, req);
            if (code != 0)
            {
                s.Fail(fail, code);
                return;
            }
            a.sortie.point = (int)req.missionId;
            item_change_info change = Change();
            change.ship_res = Fleet.Ships(a, Fleet.Team(a, a.sortie.team)).Select(ship =>
            {
                WarshipConfig config = Tables.Get<WarshipConfig>(ship.warshipTid);
                a.sortie.ammo += Math.Min((int)ship.goods, config.SupplyExpendNum.goods);
                a.sortie.oil += Math.Min((int)ship.fuel, config.SupplyExpendNum.oil);
                ship.goods = (uint)Math.Max(0, (int)ship.goods - config.SupplyExpendNum.goods);
                ship.fuel = (uint)Math.Max(0, (int)ship.fuel - config.SupplyExpendNum.oil);
                return new ship_res_info { id = ship.warshipId, goods = ship.goods, fuel = ship.fuel };
            }).ToArray();
            s.Send(ok, change);
        }

        /// <summary>
        /// 0 when the request's fleet is the sortie's and the point is linked to the one it stands on
        /// (or is that one, to fight again), else the failure code.
        /// </summary>
        private static int CheckMove(Account a, battle_attack_info req)
        {
            if (a.sortie.team == 0 || a.sortie.team != req.teamNo)
            {
                return Codes.NoSortie;
            }
            LevelPointConfig from = Tables.Get<LevelPointConfig>(a.sortie.point);
            bool linked = from != null && from.LevelPointList != null && from.LevelPointList.Contains((int)req.missionId);
            return linked || a.sortie.point == req.missionId ? 0 : Codes.NotOnTheRoute;
        }

        /// <summary>
        /// A point without a fight (resources, supply) reached by the sortie's fleet (CampaignPointUI):
        /// its drops are given; a supply point fills the ships up.
        /// </summary>
        [Handler(ENetMsgId.enter_point_req)]
        private static void EnterPoint(Session s, byte[] body)
        {
            battle_attack_info req = battle_attack_info.UnPack(new ByteArray(body));
            Account a = s.Account;
            int code = CheckMove(a, req);
            LevelPointConfig point = Tables.Get<LevelPointConfig>((int)req.missionId);
            if (code != 0 || point == null)
            {
                s.Fail(ENetMsgId.enter_point_failed_ack, code != 0 ? code : Codes.NotOnTheRoute);
                return;
            }
            a.sortie.point = point.id;
            Pass(a, point.id);
            item_change_info change = point.PointType == EnumLevelPointType.Supply ? Supply(a, Fleet.Team(a, a.sortie.team)) : Change();
            change.res = change.res.Concat(Drops(a, point)).ToArray();
            s.Send(ENetMsgId.enter_point_success_ack, change);
        }

        /// <summary>
        /// The drops of a point: of each ItemRandPackageConfig package it names, the item of the most
        /// weight, added to the player.
        /// </summary>
        internal static res_change[] Drops(Account a, LevelPointConfig point)
        {
            return Drops(a, point.DropOutList ?? new List<int>());
        }

        /// <summary>
        /// Of each ItemRandPackageConfig package, the item of the most weight, added to the player.
        /// </summary>
        internal static res_change[] Drops(Account a, IEnumerable<int> packages)
        {
            return packages.Select(id => Tables.Get<ItemRandPackageConfig>(id)).Where(p => p != null && p.ItemIdList.Count > 0)
                .Select(p => p.ItemIdList.OrderByDescending(i => i.Weight).First()).Select(i => a.AddRes((uint)i.ItemId, i.ItemNum)).ToArray();
        }

        /// <summary>
        /// Records a point as passed: in the sortie's path and in the level's mission record
        /// (user.missions, point numbers as point id % 100).
        /// </summary>
        private static void Pass(Account a, int pointId)
        {
            if (!a.sortie.path.Contains(pointId))
            {
                a.sortie.path.Add(pointId);
            }
            mission_info mission = a.user.missions.FirstOrDefault(m => m.id == pointId / 100);
            if (mission == null)
            {
                mission = Defaults.Fill(new mission_info { id = (uint)(pointId / 100) });
                a.user.missions = a.user.missions.Append(mission).ToArray();
            }
            ushort number = (ushort)(pointId % 100);
            if (!mission.pointRecord.Contains(number))
            {
                mission.pointRecord = mission.pointRecord.Append(number).ToArray();
            }
        }
        /// <summary>
        /// The end of a fight the client computed (BattleEndingController): the ships keep the hit
        /// points they came back with; a won fight passes the point, gives its drops and experience
        /// (role_exp_increase, warship_exp_increase; the ships' new state follows in
        /// update_ship_favorability_notify); a lost fight or the level's last point ends the sortie,
        /// and the fleet is repaired as the client repairs it (UserManager.RechargeBattleGroupHp). The
        /// first clear of a level's last point is kept as its auto-sortie record, and the client told
        /// (replace_discipline_data_Success_ack).
        /// </summary>
        [Handler(ENetMsgId.battle_report_req)]
        private static void Report(Session s, byte[] body)
        {
            Report(s, battle_report_info.UnPack(new ByteArray(body)), ENetMsgId.battle_report_succeed_ack, ENetMsgId.battle_report_faild_ack);
        }

        [Handler(ENetMsgId.cycle_mission_report_req)]
        private static void ReportEx(Session s, byte[] body)
        {
            Report(s, battle_report_info.UnPack(new ByteArray(body)), ENetMsgId.cycle_mission_report_success_ack, ENetMsgId.cycle_mission_report_failed_ack);
        }

        private static void Report(Session s, battle_report_info req, ENetMsgId ok, ENetMsgId fail)
        {
            Account a = s.Account;
            team_info team = Fleet.Team(a, a.sortie.team);
            LevelPointConfig point = Tables.Get<LevelPointConfig>(a.sortie.point);
            if (team == null || point == null || point.PointType == EnumLevelPointType.Start)
            {
                s.Fail(fail, Codes.NoSortie);
                return;
            }
            warship_info[] ships = Fleet.Ships(a, team);
            foreach (warship_durability_info hp in req.durability)
            {
                warship_info ship = ships.FirstOrDefault(w => w.warshipId == hp.warshipId);
                if (ship != null)
                {
                    ship.warshipDurability = Math.Max(0, Math.Min(hp.durability, Dock.MaxHp(ship.warshipTid, ship.shiplv)));
                }
            }
            long time = Math.Max(1, DateTimeOffset.Now.ToUnixTimeSeconds() - a.sortie.started);
            a.lastFight = new Sortie { team = a.sortie.team, level = a.sortie.level, point = point.id, won = req.result };
            war_report report = Defaults.New<war_report>();
            report.missiontime = time;
            if (req.result)
            {
                Pass(a, point.id);
                report.itemchange.res = Drops(a, point);
                PayExp(s, point, ships.Where(w => w.warshipDurability > 0));
                report.currentData = new currentData_info
                {
                    TongGuanLevelid = a.sortie.level,
                    TongGuanTime = time,
                    // What the clear used, as the gold and fuel that refill it (see Supply).
                    TongGuanItem = new[] { new item_info { tid = 1, quanity = a.sortie.ammo }, new item_info { tid = 2, quanity = a.sortie.oil } },
                    TongGuanPath = a.sortie.path.ToArray(),
                };
            }
            if (!req.result || point.PointType == EnumLevelPointType.RealEnd || point.PointType == EnumLevelPointType.FakeEnd)
            {
                foreach (warship_info ship in ships)
                {
                    ship.warshipDurability = Dock.MaxHp(ship.warshipTid, ship.shiplv);
                }
                if (req.result && point.PointType == EnumLevelPointType.RealEnd)
                {
                    a.lastClear = Discipline.FromClear(a.sortie.team, report.currentData, req.qiangdu);
                    if (Discipline.Record(a, a.sortie.level) == null)
                    {
                        Discipline.KeepLastClear(s);
                    }
                }
                a.sortie = new Sortie();
            }
            s.Send(ok, report);
            s.Send(ENetMsgId.update_ship_favorability_notify, new ship_favorability { item = new favorability_info[0], warships = ships });
        }

        /// <summary>
        /// The sortie given up (CampaignPointUI's close on the way, BattleUI's retreat): the fleet is
        /// repaired (the client refills its HP too) and its path forgotten; the fleet and its point stay
        /// for the lost fight a retreat reports next, and the next deployment starts afresh. No reply.
        /// </summary>
        [Handler(ENetMsgId.clear_mission_save_req)]
        private static void GiveUp(Session s, byte[] body)
        {
            Account a = s.Account;
            team_info team = Fleet.Team(a, a.sortie.team);
            foreach (warship_info ship in team == null ? new warship_info[0] : Fleet.Ships(a, team))
            {
                ship.warshipDurability = Dock.MaxHp(ship.warshipTid, ship.shiplv);
            }
            a.sortie.path.Clear();
        }

        /// <summary>
        /// A won fight's experience at a point, for each of its enemy ships: the commander's and each
        /// given ship's (role_exp_increase, warship_exp_increase), sent before the fight's report.
        /// </summary>
        internal static void PayExp(Session s, LevelPointConfig point, IEnumerable<warship_info> ships)
        {
            int enemies = Enemies(point).Count();
            s.Send(ENetMsgId.role_exp_increase, AddRoleExp(s.Account, enemies * RoleExpPerEnemy));
            s.Send(ENetMsgId.warship_exp_increase, new warship_exp_increase
            {
                item = ships.Select(w => new exp_increase { warship_id = w.warshipId, expinc = (uint)AddShipExp(w, enemies * ShipExpPerEnemy) }).ToArray(),
            });
        }

        /// <summary>
        /// The enemy ships of a point (MonsterFormationConfig.monster of each formation it names).
        /// </summary>
        internal static IEnumerable<int> Enemies(LevelPointConfig point)
        {
            return (point.MonsterList ?? new List<int>()).Select(id => Tables.Get<MonsterFormationConfig>(id)).Where(f => f != null).SelectMany(f => f.MonsterList);
        }

        /// <summary>
        /// Adds commander experience; the level is the highest PlayerRiseConfig level whose (total)
        /// experience is reached.
        /// </summary>
        internal static player AddRoleExp(Account a, int exp)
        {
            basic_info basic = a.user.basic;
            basic.playerRiseExp += exp;
            basic.playerRiseLevel = (int)Tables.List<PlayerRiseConfig>().Where(r => r.exp <= (ulong)basic.playerRiseExp).Select(r => r.level).DefaultIfEmpty((uint)basic.playerRiseLevel).Max();
            return new player { roleExp = exp, playerLv = basic.playerRiseLevel, playExp = (int)basic.playerRiseExp };
        }

        /// <summary>
        /// Adds a ship's experience: a level's experience (WarshipLevelConfig.levelExp) used up raises
        /// the level, up to the ship's maxLevel. Returns the experience added.
        /// </summary>
        internal static int AddShipExp(warship_info ship, int exp)
        {
            ushort max = Tables.Get<WarshipConfig>(ship.warshipTid)?.maxLevel ?? 1;
            ship.warshipExp += exp;
            WarshipLevelConfig level;
            while (ship.shiplv < max && (level = Tables.Get<WarshipLevelConfig>(ship.shiplv)) != null && ship.warshipExp >= level.levelExp)
            {
                ship.warshipExp -= (int)level.levelExp;
                ship.shiplv++;
            }
            return exp;
        }

        /// <summary>
        /// The kills of the fight just reported (BattleEndingController.SendBattleTaskInfo): a won
        /// fight counts toward the level's tasks as the client counts it (CampaignData.RefreshLevelRate:
        /// every enemy of the point for the kill tasks, the point for a pass task, all points for a
        /// clear task). No reply is read.
        /// </summary>
        [Handler(ENetMsgId.battle_task_req)]
        private static void TaskProgress(Session s, byte[] body)
        {
            battle_task_info req = battle_task_info.UnPack(new ByteArray(body));
            Account a = s.Account;
            mission_info mission = a.user.missions.FirstOrDefault(m => m.id == a.lastFight.level);
            LevelConfig level = Tables.Get<LevelConfig>(a.lastFight.level);
            LevelPointConfig point = Tables.Get<LevelPointConfig>(a.lastFight.point);
            if (!req.result || level == null || point == null || !a.lastFight.won)
            {
                return;
            }
            List<int> enemies = Enemies(point).ToList();
            foreach (mission_task_info task in Tasks(a, level))
            {
                LevelTaskConfig config = Tables.Get<LevelTaskConfig>((int)task.id);
                if (config == null)
                {
                    continue;
                }
                int add;
                switch ((EnumLevelTaskType)config.type)
                {
                    case EnumLevelTaskType.KillAnyWarship:
                        add = enemies.Count;
                        break;
                    case EnumLevelTaskType.KillSpecifiedTypeWarship:
                        add = enemies.Count(id => Tables.Get<MonsterInfoConfig>(id)?.type == config.require);
                        break;
                    case EnumLevelTaskType.KillSpecifiedIdWarship:
                        add = enemies.Count(id => id == config.require);
                        break;
                    case EnumLevelTaskType.PassSpecifiedLevelPoint:
                        add = config.require == point.id ? 1 : 0;
                        break;
                    case EnumLevelTaskType.PassAllLevelPoint:
                        add = mission != null && level.ChildrenList.All(p => Tables.Get<LevelPointConfig>(p)?.PointType == EnumLevelPointType.Start || mission.pointRecord.Contains((ushort)(p % 100))) ? config.requireNum : 0;
                        break;
                    default:
                        add = 0;
                        break;
                }
                task.progress = (uint)Math.Min(task.progress + add, config.requireNum);
            }
        }
    }
    /// <summary>
    /// Auto-sorties ("discipline", ZiLvUI, ZilvEndingUI, ZiLvReplaceUI): a level's first clear is kept
    /// as its record (time, fleet strength, the supplies it used, the points it passed); an auto-sortie
    /// pays the record's supplies, takes the record's time, and then comes back with the drops and
    /// experience of the record's points (report_discipline_Success_ack), pushed when its time is up or,
    /// after a restart, when the player next opens a level (query_battle_mission_task_req).
    /// </summary>
    internal static class Discipline
    {
        private static readonly HashSet<Timer> Timers = new HashSet<Timer>();

        internal static disciplineData_info Record(Account a, int level)
        {
            return a.disciplines.disciplineinfos.FirstOrDefault(d => d.DisciplineLevelid == level);
        }

        internal static disciplineData_info FromClear(byte team, currentData_info clear, float strength)
        {
            return Defaults.Fill(new disciplineData_info
            {
                DisciplineLevelid = clear.TongGuanLevelid,
                DisciplineTeamId = team,
                DisciplineTime = clear.TongGuanTime,
                DisciplineItem = clear.TongGuanItem,
                DisciplinePath = clear.TongGuanPath,
                DisciplineQiangdu = strength,
                DisciplineShipCostEnergy = clear.TongGuanShipCostEnergy,
            });
        }

        /// <summary>
        /// Starts an auto-sortie of a fleet on a level with a record, when the fleet is at home and the
        /// player has the record's supplies; the fleet is busy until the record's time is up.
        /// </summary>
        [Handler(ENetMsgId.start_discipline_req)]
        private static void Start(Session s, byte[] body)
        {
            discipline_info req = discipline_info.UnPack(new ByteArray(body));
            Account a = s.Account;
            disciplineData_info record = Record(a, req.levelid);
            team_info team = Fleet.Team(a, req.teamid);
            int code = record == null ? Codes.NoSuchLevel
                : team == null || team.warshipConfig.Length == 0 ? Codes.FleetEmptyText
                : team.isExpedition || team.IsDiscipline || record.DisciplineEndTime != 0 ? Codes.FleetAway
                : record.DisciplineItem.Any(i => a.Res(i.tid) < i.quanity) ? Codes.NoSupplies
                : 0;
            if (code != 0)
            {
                s.Fail(ENetMsgId.error_ack, code);
                return;
            }
            item_change_info change = Defaults.New<item_change_info>();
            change.res = record.DisciplineItem.Select(i => a.AddRes(i.tid, -i.quanity)).ToArray();
            record.DisciplineTeamId = req.teamid;
            record.DisciplineEndTime = DateTimeOffset.Now.ToUnixTimeSeconds() + Math.Max(1, record.DisciplineTime);
            team.IsDiscipline = true;
            Schedule(a, record.DisciplineEndTime);
            s.Send(ENetMsgId.start_discipline_Success_ack, new discipline_return { dinfo = record, itemchange = change });
        }

        /// <summary>
        /// Calls an auto-sortie under way back: its supplies are given back, the fleet is free.
        /// </summary>
        [Handler(ENetMsgId.cancel_discipline_req)]
        private static void Cancel(Session s, byte[] body)
        {
            discipline_info req = discipline_info.UnPack(new ByteArray(body));
            Account a = s.Account;
            disciplineData_info record = Record(a, req.levelid);
            if (record == null || record.DisciplineEndTime == 0)
            {
                s.Fail(ENetMsgId.error_ack, Codes.NoSortie);
                return;
            }
            item_change_info change = Defaults.New<item_change_info>();
            change.res = record.DisciplineItem.Select(i => a.AddRes(i.tid, i.quanity)).ToArray();
            Free(a, record);
            s.Send(ENetMsgId.cancel_discipline_Success_ack, new discipline_return { dinfo = record, itemchange = change });
        }

        /// <summary>
        /// Makes the last clear of a level its record (ZiLvReplaceUI, offered when the clear was faster).
        /// </summary>
        [Handler(ENetMsgId.replace_discipline_data_req)]
        private static void Replace(Session s, byte[] body)
        {
            discipline_info req = discipline_info.UnPack(new ByteArray(body));
            Account a = s.Account;
            disciplineData_info record = Record(a, req.levelid);
            if (a.lastClear == null || a.lastClear.DisciplineLevelid != req.levelid || (record != null && record.DisciplineEndTime != 0))
            {
                s.Fail(ENetMsgId.error_ack, Codes.NoSortie);
                return;
            }
            KeepLastClear(s);
        }

        /// <summary>
        /// Keeps the last clear as its level's record and tells the client, which adds or replaces the
        /// level's record (BattleEndingController.Get_replace_discipline_data_Success).
        /// </summary>
        internal static void KeepLastClear(Session s)
        {
            disciplineData_info record = s.Account.lastClear;
            s.Account.disciplines.disciplineinfos = s.Account.disciplines.disciplineinfos.Where(d => d.DisciplineLevelid != record.DisciplineLevelid).Append(record).ToArray();
            s.Send(ENetMsgId.replace_discipline_data_Success_ack, new discipline_return { dinfo = record, itemchange = Defaults.New<item_change_info>() });
        }

        private static void Free(Account a, disciplineData_info record)
        {
            record.DisciplineEndTime = 0;
            team_info team = Fleet.Team(a, record.DisciplineTeamId);
            if (team != null)
            {
                team.IsDiscipline = false;
            }
        }

        /// <summary>
        /// The server stops: auto-sorties still out report when the player next opens a level.
        /// </summary>
        internal static void Stop()
        {
            lock (Server.Gate)
            {
                foreach (Timer timer in Timers)
                {
                    timer.Dispose();
                }
                Timers.Clear();
            }
        }

        private static void Schedule(Account a, long endTime)
        {
            Timer timer = null;
            timer = new Timer(state =>
            {
                lock (Server.Gate)
                {
                    Timers.Remove(timer);
                    ReportDue(a);
                    Accounts.Save(a);
                }
                timer.Dispose();
            });
            lock (Server.Gate)
            {
                Timers.Add(timer);
            }
            timer.Change(Math.Max(0, endTime - DateTimeOffset.Now.ToUnixTimeSeconds()) * 1000L, Timeout.Infinite);
        }

        /// <summary>
        /// Each auto-sortie whose time is up comes back, while the player is online: the drops of the
        /// record's points and the experience of their fights (as a won fight gives them: each ship's
        /// gain in warship_exp_increase, then the report with the ships' new state), told to the
        /// player's open links.
        /// </summary>
        internal static void ReportDue(Account a)
        {
            List<Session> sessions = Session.Open().Where(x => x.Account == a).ToList();
            long now = DateTimeOffset.Now.ToUnixTimeSeconds();
            foreach (disciplineData_info record in a.disciplines.disciplineinfos.Where(d => d.DisciplineEndTime != 0 && d.DisciplineEndTime <= now).ToList())
            {
                if (sessions.Count == 0)
                {
                    return;
                }
                team_info team = Fleet.Team(a, record.DisciplineTeamId);
                warship_info[] ships = team == null ? new warship_info[0] : Fleet.Ships(a, team);
                List<LevelPointConfig> points = record.DisciplinePath.Select(p => Tables.Get<LevelPointConfig>(p)).Where(p => p != null).ToList();
                int enemies = points.Sum(p => Campaign.Enemies(p).Count());
                item_change_info change = Defaults.New<item_change_info>();
                change.res = points.SelectMany(p => Campaign.Drops(a, p)).ToArray();
                warship_exp_increase gained = new warship_exp_increase
                {
                    item = ships.Select(w => new exp_increase { warship_id = w.warshipId, expinc = (uint)Campaign.AddShipExp(w, enemies * Campaign.ShipExpPerEnemy) }).ToArray(),
                };
                Free(a, record);
                report_discipline report = new report_discipline { dinfo = record, itemchange = change, ships = ships };
                foreach (Session session in sessions)
                {
                    session.Send(ENetMsgId.warship_exp_increase, gained);
                    session.Send(ENetMsgId.report_discipline_Success_ack, report);
                }
            }
        }
    }
}
