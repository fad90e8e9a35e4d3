// Stands in for the game server's port raids (PortController.cs, MatchController.cs, EnemyPortUI.cs,
// PvpSelectPointController.cs, PvpBattleEndingController.cs, BattleLogController.cs): raid tickets
// (ConstTicket, one back every ConstTicketRegainTime seconds), the port raided, which is another
// player's port with its defence fleet (team 101), the raid's outcome from the fight the client
// reports, and the records of the raids the player made on other ports and of those made on the
// player's own, with what replays them. The outcome is the plainest one the client's tables give:
// each building destroyed counts its ConstructionConfig.score and yields ConstConstructionTake of the
// resources it stores, and the raid is won when at least half the buildings are destroyed.
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Config;
using NetProto.Api;
using NetProto.Proto;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static partial class Codes
    {
        public const int NoRaidTickets = 50253;
        public const int NoRefreshes = 50252;
        public const int NoPortToRaid = 99311;
        public const int NoRaid = 99312;
        public const int NoSuchRecord = 99313;
    }

    public partial class Account
    {
        public List<npvp_record> attackRecords = new List<npvp_record>();
        public List<npvp_record> defenseRecords = new List<npvp_record>();
        /// <summary>
        /// What replays each record (npvp_playback_req), by the record's id.
        /// </summary>
        public Dictionary<long, npvp_playback> playbacks = new Dictionary<long, npvp_playback>();
        /// <summary>
        /// The raid under way: the port matched, the fleet sent; null when there is none.
        /// </summary>
        public PortRaid raid;
    }

    public class PortRaid
    {
        public string rival;
        public byte team;
    }

    internal static class Raid
    {
        private const byte DefenceTeam = 101;
        // The share of the buildings a raid must destroy to be won.
        private const float WinShare = 0.5f;

        [Handler(ENetMsgId.npvp_attck_record_req)]
        private static void AttackRecords(Session s, byte[] body)
        {
            s.Send(ENetMsgId.npvp_attck_record_success_ack, new npvp_record_list { item = s.Account.attackRecords.ToArray() });
        }

        [Handler(ENetMsgId.npvp_defense_record_req)]
        private static void DefenseRecords(Session s, byte[] body)
        {
            s.Send(ENetMsgId.npvp_defense_record_success_ack, new npvp_record_list { item = s.Account.defenseRecords.ToArray() });
        }

        /// <summary>
        /// Leaving port (PortUI's battle button): a raid under way goes on against the same port;
        /// otherwise the tickets and the port's rating for MatchUI.
        /// </summary>
        [Handler(ENetMsgId.npvp_query_enemy_req)]
        private static void Query(Session s, byte[] body)
        {
            Account a = s.Account;
            Account rival = a.raid == null ? null : Accounts.Find(a.raid.rival);
            if (rival != null)
            {
                s.Send(ENetMsgId.npvp_query_enemy_success_ack, Match(a, rival));
                return;
            }
            basic_info basic = RefillTickets(a);
            s.Send(ENetMsgId.npvp_query_enemy_status_ack, new query_enemy_status
            {
                result = false,
                baserating = basic.baseRating,
                nPvPTicket = basic.nPvPTicket,
                nPvPTicketRestore = basic.nPvPTicketRestore,
            });
        }

        /// <summary>
        /// A port to raid (MatchUI): a ticket is spent and the first other player's port is matched,
        /// with ConstRefresh searches for another.
        /// </summary>
        [Handler(ENetMsgId.npvp_match_req)]
        private static void MatchPort(Session s, byte[] body)
        {
            Account a = s.Account;
            basic_info basic = RefillTickets(a);
            Account rival = Ports(a).FirstOrDefault();
            int code = basic.nPvPTicket <= 0 ? Codes.NoRaidTickets : rival == null ? Codes.NoPortToRaid : 0;
            if (code != 0)
            {
                s.Fail(ENetMsgId.npvp_match_failed_ack, code);
                return;
            }
            if (basic.nPvPTicketRestore == 0)
            {
                basic.nPvPTicketRestore = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            }
            basic.nPvPTicket--;
            basic.nPvPTimes = (int)(Tables.Const("ConstRefresh")?.value ?? 0);
            a.raid = new PortRaid { rival = rival.name };
            s.Send(ENetMsgId.npvp_match_success_ack, Match(a, rival));
        }

        /// <summary>
        /// Another port (EnemyPortUI's refresh): the next other player's port, one search spent.
        /// </summary>
        [Handler(ENetMsgId.npvp_refresh_enemy_req)]
        private static void Refresh(Session s, byte[] body)
        {
            Account a = s.Account;
            List<Account> ports = Ports(a).ToList();
            int code = a.raid == null ? Codes.NoRaid : a.user.basic.nPvPTimes <= 0 ? Codes.NoRefreshes : ports.Count == 0 ? Codes.NoPortToRaid : 0;
            if (code != 0)
            {
                s.Fail(ENetMsgId.npvp_refresh_enemy_failed_ack, code);
                return;
            }
            a.user.basic.nPvPTimes--;
            Account next = ports[(ports.FindIndex(p => p.name == a.raid.rival) + 1) % ports.Count];
            a.raid.rival = next.name;
            s.Send(ENetMsgId.npvp_refresh_enemy_success_ack, Match(a, next));
        }

        /// <summary>
        /// The raid given up before it began (EnemyPortUI's retreat); the ticket stays spent.
        /// </summary>
        [Handler(ENetMsgId.npvp_cancel_enemy_req)]
        private static void Cancel(Session s, byte[] body)
        {
            if (s.Account.raid == null)
            {
                s.Fail(ENetMsgId.npvp_cancel_enemy_failed_ack, Codes.NoRaid);
                return;
            }
            s.Account.raid = null;
            s.Send(ENetMsgId.npvp_cancel_enemy_success_ack, null);
        }

        /// <summary>
        /// The fleet that lands (BattleFormationUI after PvpSelectPointUI): one of the player's fleets
        /// with ships.
        /// </summary>
        [Handler(ENetMsgId.npvp_fight_enemy_req)]
        private static void Fight(Session s, byte[] body)
        {
            npvp_fight_enemy req = npvp_fight_enemy.UnPack(new ByteArray(body));
            Account a = s.Account;
            team_info team = Fleet.Team(a, req.teamId);
            if (a.raid == null || team == null || req.teamId >= DefenceTeam || team.warshipConfig.Length == 0)
            {
                s.Fail(ENetMsgId.npvp_fight_enemy_failed_ack, Codes.NoRaid);
                return;
            }
            a.raid.team = req.teamId;
            s.Send(ENetMsgId.npvp_fight_enemy_success_ack, new teamId { Id = req.teamId });
        }

        /// <summary>
        /// The raid's end as the client fought it: the fleet keeps the durability it ended with; each
        /// building destroyed yields its score and ConstConstructionTake of what it stores, taken from
        /// the raided player; both players keep a record of the raid and what replays it.
        /// </summary>
        [Handler(ENetMsgId.npvp_fight_enemy_report_req)]
        private static void Report(Session s, byte[] body)
        {
            fight_enemy_report req = fight_enemy_report.UnPack(new ByteArray(body));
            Account a = s.Account;
            Account rival = a.raid == null ? null : Accounts.Find(a.raid.rival);
            team_info team = a.raid == null ? null : Fleet.Team(a, a.raid.team);
            if (rival == null || team == null)
            {
                s.Fail(ENetMsgId.npvp_fight_enemy_report_failed_ack, Codes.NoRaid);
                return;
            }
            warship_info[] fleet = Fleet.Ships(a, team);
            npvp_playback playback = Playback(a, rival, team, req.record);
            foreach (warship_durability_info hp in req.info_dura)
            {
                warship_info ship = fleet.FirstOrDefault(w => w.warshipId == hp.warshipId);
                if (ship != null)
                {
                    ship.warshipDurability = Math.Max(0, Math.Min(hp.durability, Dock.MaxHp(ship.warshipTid, ship.shiplv)));
                }
            }
            List<construction_info> destroyed = rival.buildings.Where(b => req.info_con.Any(c => c.constructionId == b.constructionId && c.constructionHp <= 0)).ToList();
            warship_info[] defenders = DefenceShips(rival);
            int sunk = req.info_dura_enemy.Count(d => d.durability <= 0 && defenders.Any(w => w.warshipId == d.warshipId));
            float buildingRate = rival.buildings.Count == 0 ? 0 : (float)destroyed.Count / rival.buildings.Count;
            float shipRate = defenders.Length == 0 ? 0 : (float)sunk / defenders.Length;
            int points = req.isAbandon ? 0 : destroyed.Sum(b => Row(b)?.score ?? 0);
            List<Item> loot = req.isAbandon ? new List<Item>() : Loot(destroyed);
            foreach (construction_info b in destroyed.Where(b => Row(b)?.Resours != null))
            {
                b.constructionStoreRes -= (uint)(b.constructionStoreRes * Take());
            }
            bool win = !req.isAbandon && buildingRate >= WinShare;
            a.user.basic.nPvpScore += points;
            item_change_info gained = a.Change(loot);
            item_change_info lost = rival.Change(loot.Select(i => new Item(i.itemid, -i.itemcnt)));
            long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            npvp_ship_record[] ships = fleet.Select(w => new npvp_ship_record { tid = w.warshipTid, level = w.shiplv }).ToArray();
            Keep(a, a.attackRecords, Record(now, rival, ships, gained.res, win, buildingRate, shipRate), playback);
            Keep(rival, rival.defenseRecords, Record(now, a, ships, lost.res, win, buildingRate, shipRate), playback);
            Accounts.Save(rival);
            a.raid = null;
            s.Send(ENetMsgId.npvp_fight_enemy_report_success_ack, new npvp_result
            {
                win = win,
                score = points,
                npvpbuild = new[]
                {
                    new npvp_result_buildline { tid = (ushort)(loot.Select(i => i.itemid).FirstOrDefault()), destoryRate = buildingRate, num = loot.Select(i => i.itemcnt).FirstOrDefault() },
                    new npvp_result_buildline { tid = (ushort)(loot.Select(i => i.itemid).Skip(1).FirstOrDefault()), destoryRate = shipRate, num = loot.Select(i => i.itemcnt).Skip(1).FirstOrDefault() },
                },
                npvpscores = new float[] { buildingRate, points, shipRate, 0, points },
            });
            s.Send(ENetMsgId.item_change_notify, gained);
        }

        /// <summary>
        /// What replays a raid (BattleLogUI's playback), by the record's id.
        /// </summary>
        [Handler(ENetMsgId.npvp_playback_req)]
        private static void Replay(Session s, byte[] body)
        {
            npvp_playback_id req = npvp_playback_id.UnPack(new ByteArray(body));
            npvp_playback playback;
            if (!s.Account.playbacks.TryGetValue(req.time, out playback))
            {
                s.Fail(ENetMsgId.npvp_playback_failed_ack, Codes.NoSuchRecord);
                return;
            }
            s.Send(ENetMsgId.npvp_playback_success_ack, playback);
        }

        /// <summary>
        /// The other players' ports that can be raided: a role and buildings, by player id.
        /// </summary>
        private static IEnumerable<Account> Ports(Account a)
        {
            return Accounts.All().Where(o => o != a && o.roleCreated && o.buildings.Count > 0).OrderBy(o => o.user.basic.id);
        }

        private static npvp_match_info Match(Account a, Account rival)
        {
            basic_info basic = a.user.basic;
            return new npvp_match_info
            {
                constructions = rival.buildings.ToArray(),
                ships = new warship_info[0],
                shipsEnemy = DefenceShips(rival),
                nickname = rival.user.basic.nickName,
                baserating = Rating(rival),
                level = rival.user.basic.playerRiseLevel,
                headicon = rival.user.basic.headIcon,
                nPvPTicket = basic.nPvPTicket,
                nPvPTicketRestore = basic.nPvPTicketRestore,
                nPvPTimes = basic.nPvPTimes,
                items = rival.buildings.Where(b => Row(b)?.Resours != null && b.constructionStoreRes > 0)
                    .Select(b => new item_info { tid = (uint)Row(b).Resours.ItemId, quanity = (int)b.constructionStoreRes }).ToArray(),
            };
        }

        private static warship_info[] DefenceShips(Account a)
        {
            team_info defence = Fleet.Team(a, DefenceTeam);
            return defence == null ? new warship_info[0] : Fleet.Ships(a, defence);
        }

        private static ConstructionConfig Row(construction_info b)
        {
            return Tables.Get<ConstructionConfig>(b.constructionTid + b.constructionLv);
        }

        private static float Take()
        {
            return Tables.Const("ConstConstructionTake")?.value ?? 0;
        }

        /// <summary>
        /// A port's rating: the score of each of its buildings (ConstructionConfig.score).
        /// </summary>
        private static int Rating(Account a)
        {
            return a.buildings.Sum(b => Row(b)?.score ?? 0);
        }

        private static List<Item> Loot(IEnumerable<construction_info> destroyed)
        {
            return destroyed.Where(b => Row(b)?.Resours != null && b.constructionStoreRes > 0)
                .GroupBy(b => Row(b).Resours.ItemId)
                .Select(g => new Item(g.Key, (int)g.Sum(b => b.constructionStoreRes * Take()))).Where(i => i.itemcnt > 0).ToList();
        }

        /// <summary>
        /// Brings the raid tickets up to now: one more every ConstTicketRegainTime seconds since the
        /// restore time, up to ConstTicket.
        /// </summary>
        private static basic_info RefillTickets(Account a)
        {
            basic_info basic = a.user.basic;
            int max = (int)(Tables.Const("ConstTicket")?.value ?? 0);
            long every = (long)(Tables.Const("ConstTicketRegainTime")?.value ?? 0);
            if (basic.nPvPTicketRestore == 0 || every <= 0)
            {
                return basic;
            }
            long gained = (DateTimeOffset.UtcNow.ToUnixTimeSeconds() - basic.nPvPTicketRestore) / every;
            basic.nPvPTicket = (int)Math.Min(max, basic.nPvPTicket + gained);
            basic.nPvPTicketRestore = basic.nPvPTicket >= max ? 0 : basic.nPvPTicketRestore + gained * every;
            return basic;
        }

        private static npvp_playback Playback(Account a, Account rival, team_info team, string record)
        {
            Dictionary<ulong, ulong> copies = new Dictionary<ulong, ulong>();
            return new npvp_playback
            {
                ships = Fleet.Ships(a, team).Select(w => Snapshot(a, w, copies)).ToArray(),
                shipsEnemy = DefenceShips(rival).Select(w => Snapshot(a, w, copies)).ToArray(),
                constructions = rival.buildings.ToArray(),
                record = Renumber(record, copies),
                formation = team.formationNo,
            };
        }

        /// <summary>
        /// A ship as the record keeps it: a copy that later changes to the ship leave alone, the copy and
        /// its weapons under the record's own ids (copies maps the ship's id to its copy's), so that no
        /// player's store holds them and no request about a copy reaches a real ship (ReplayShipProfile
        /// fits a weapon found in the viewer's store to the ship that holds it there, not to the replay's).
        /// </summary>
        private static warship_info Snapshot(Account a, warship_info ship, Dictionary<ulong, ulong> copies)
        {
            ByteArray w = new ByteArray();
            Defaults.Fill(ship).Pack(w);
            warship_info copy = warship_info.UnPack(new ByteArray(w.Data()));
            copy.warshipId = copies[ship.warshipId] = a.NewId();
            foreach (newWeapon_info weapon in (copy.warshipWeapons ?? new newWeapon_info[0]).Where(x => x != null && x.weaponid != 0))
            {
                weapon.weaponid = a.NewId();
            }
            return copy;
        }

        /// <summary>
        /// The fight's record (FrameRecorder) with its orders' ships (a retreat's or a skill's ship, a
        /// skill's aim) renamed to their copies, so that the replay finds them.
        /// </summary>
        private static string Renumber(string record, Dictionary<ulong, ulong> copies)
        {
            JObject json = JObject.Parse(record);
            foreach (JProperty id in json.Descendants().OfType<JProperty>().Where(p => p.Name == "TargetId" || p.Name == "aimTargetId").ToList())
            {
                ulong copy;
                if (copies.TryGetValue((ulong)(long)id.Value, out copy))
                {
                    id.Value = copy;
                }
            }
            return json.ToString(Formatting.None);
        }

        private static npvp_record Record(long id, Account other, npvp_ship_record[] ships, res_change[] res, bool win, float buildingRate, float shipRate)
        {
            return new npvp_record
            {
                id = id,
                ships = ships,
                res = res,
                star = (byte)(win ? 1 : 0),
                destroy_rate = buildingRate,
                destroy_rate1 = shipRate,
                nickname = other.user.basic.nickName,
                time = id / 1000,
            };
        }

        private static void Keep(Account a, List<npvp_record> records, npvp_record record, npvp_playback playback)
        {
            records.Add(record);
            a.playbacks[record.id] = playback;
        }

        /// <summary>
        /// A full stock of raid tickets.
        /// </summary>
        [NewAccount]
        private static void SeedTickets(Account a)
        {
            a.user.basic.nPvPTicket = (int)(Tables.Const("ConstTicket")?.value ?? 0);
        }
    }
}
