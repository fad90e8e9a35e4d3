// Stands in for the game server's arena (PVPFormationTeamController.cs, PvpSelectEnemyController.cs,
// AreanEndingController.cs): each arena type's team (teams 201, 202, 203), the rivals, who are the
// other players the server keeps with the team they field, and the fight's score by the client's own
// ArenaRankConfig (winPoint, losePoint, battleReward of the player's type and step), WarshipConfig.cost
// for the actions a fight takes, and the season (PvpUI, PvpSeanEnd.cs): a plan of BounsShipConfig.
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
        // The client's own text for too few actions (PVPFormationTeamUI.Start).
        public const int NoArenaActions = 51500;
        public const int NoSuchArena = 99301;
        public const int ShipInAnotherArena = 99302;
        public const int NoSuchRival = 99303;
        public const int NoArenaFight = 99304;
    }

    public partial class Account
    {
        /// <summary>
        /// The arena fight begun (arena_start_war_req) and not reported yet; null when there is none.
        /// </summary>
        public ArenaFight arenaFight;
        /// <summary>
        /// When the arena season the player is in (arena.seasonid) ends, in Unix seconds; 0 before the
        /// first season.
        /// </summary>
        public long arenaSeasonEnd;
    }

    public class ArenaFight
    {
        public byte arenaType;
        public ulong enemyId;
    }

    internal static class Arena
    {
        // Arena type 0, 1, 2 fields team 201, 202, 203 (PvpSelectEnemyController.SendFight).
        internal const byte FirstTeam = 201;
        private const int Types = 3;
        // The shown results of a round (PvpUI's Combo slots 1..5).
        private const int RoundFights = 5;

        /// <summary>
        /// The arena team of a type, or null for a type the client does not have.
        /// </summary>
        private static team_info Team(Account a, int arenaType)
        {
            return arenaType < 0 || arenaType >= Types ? null : Fleet.Team(a, (byte)(FirstTeam + arenaType));
        }

        /// <summary>
        /// The player's standing in an arena type; a type not fought yet starts at step 1.
        /// </summary>
        private static arena_basic_type_info Standing(Account a, int arenaType)
        {
            arena_basic_type_info info = a.arena.arenaInfo.FirstOrDefault(i => i.arenatype == arenaType);
            if (info == null)
            {
                info = Defaults.Fill(new arena_basic_type_info { arenatype = (byte)arenaType, step = 1 });
                a.arena.arenaInfo = a.arena.arenaInfo.Append(info).ToArray();
            }
            return info;
        }

        /// <summary>
        /// A team's ships and formation (PVPFormationTeamUI): each ship the player's and in no other
        /// arena type's team; the kept team is echoed.
        /// </summary>
        [Handler(ENetMsgId.arena_team_req)]
        private static void SetTeam(Session s, byte[] body)
        {
            team_info req = team_info.UnPack(new ByteArray(body));
            Account a = s.Account;
            team_info team = Team(a, req.teamNo - FirstTeam);
            int code = team == null ? Codes.NoSuchArena
                : req.warshipConfig.Any(c => !a.user.warships.Any(w => w.warshipId == c.warshipId)) ? Codes.NoSuchShip
                : req.warshipConfig.Any(c => a.user.teams.Any(t => t != team && t.teamNo >= FirstTeam && t.warshipConfig.Any(o => o.warshipId == c.warshipId))) ? Codes.ShipInAnotherArena
                : 0;
            if (code != 0)
            {
                s.Fail(ENetMsgId.arena_team_failed_ack, code);
                return;
            }
            team.warshipConfig = req.warshipConfig;
            s.Send(ENetMsgId.arena_team_success_ack, team);
        }

        /// <summary>
        /// The rivals of an arena type: the other players, at most three (the cards of PvpSelectEnemyUI),
        /// each with the team it fields there (its first fleet while it has set none), its step and the
        /// strength its own client last reported there.
        /// </summary>
        [Handler(ENetMsgId.arena_match_req)]
        private static void Match(Session s, byte[] body)
        {
            arena_match_req_info req = arena_match_req_info.UnPack(new ByteArray(body));
            Standing(s.Account, req.arenaType).combatEffectiveness = req.clientCombatEffectiveness;
            List<arena_match_enemy_info> rivals = new List<arena_match_enemy_info>();
            foreach (Account rival in Rivals(s.Account, req.arenaType).Take(3))
            {
                arena_basic_type_info standing = rival.arena.arenaInfo.FirstOrDefault(i => i.arenatype == req.arenaType);
                rivals.Add(new arena_match_enemy_info
                {
                    index = (byte)rivals.Count,
                    enemyid = rival.user.basic.id,
                    enemyrolename = rival.user.basic.nickName,
                    enemyroleLevel = (uint)rival.user.basic.playerRiseLevel,
                    enemystep = standing == null ? (sbyte)1 : standing.step,
                    enemyheadIcon = (int)rival.user.basic.headIcon,
                    enemycombatEffectiveness = standing == null ? 0 : standing.combatEffectiveness,
                    enemyships = FieldedShips(rival, req.arenaType),
                    enemyrobots = new uint[0],
                });
            }
            s.Send(ENetMsgId.arena_match_success_ack, new arena_match_info { enemys = rivals.ToArray() });
        }

        /// <summary>
        /// The other players with a role and ships to field, by player id.
        /// </summary>
        private static IEnumerable<Account> Rivals(Account a, int arenaType)
        {
            return Accounts.All().Where(o => o != a && o.roleCreated && FieldedShips(o, arenaType).Length > 0).OrderBy(o => o.user.basic.id);
        }

        private static warship_info[] FieldedShips(Account a, int arenaType)
        {
            team_info team = Team(a, arenaType);
            if (team == null || team.warshipConfig.Length == 0)
            {
                team = Fleet.Team(a, 1);
            }
            return team == null ? new warship_info[0] : Fleet.Ships(a, team);
        }

        /// <summary>
        /// A fight against a rival begins: the arena type's actions pay the team's cost (WarshipConfig.cost
        /// of each ship).
        /// </summary>
        [Handler(ENetMsgId.arena_start_war_req)]
        private static void StartFight(Session s, byte[] body)
        {
            arena_war_start req = arena_war_start.UnPack(new ByteArray(body));
            Account a = s.Account;
            team_info team = Team(a, req.arenaType);
            Account rival = Accounts.Find(req.enemyid);
            int cost = team == null ? 0 : Fleet.Ships(a, team).Sum(w => (int)(Tables.Get<WarshipConfig>(w.warshipTid)?.cost ?? 0));
            int code = team == null || team.warshipConfig.Length == 0 ? Codes.NoSuchArena
                : rival == null || rival == a ? Codes.NoSuchRival
                : a.arena.executions[req.arenaType] < cost ? Codes.NoArenaActions
                : 0;
            if (code != 0)
            {
                s.Fail(ENetMsgId.arena_start_war_failed_ack, code);
                return;
            }
            a.arena.executions[req.arenaType] -= cost;
            a.arenaFight = new ArenaFight { arenaType = req.arenaType, enemyId = req.enemyid };
            s.Send(ENetMsgId.arena_start_war_success_ack, null);
        }

        /// <summary>
        /// The fight's end as the client fought it: the score moves by the ArenaRankConfig row of the
        /// player's type and step (winPoint up, more by the season's bonus of each of the team's ships,
        /// losePoint down, not below 0), a win brings its battleReward, the round's results and the win streak are kept, the team's ships are bound to
        /// this arena, and the rank is counted among the players of the type.
        /// </summary>
        [Handler(ENetMsgId.arena_war_report_req)]
        private static void Report(Session s, byte[] body)
        {
            arena_settlement req = arena_settlement.UnPack(new ByteArray(body));
            Account a = s.Account;
            if (a.arenaFight == null || a.arenaFight.arenaType != req.arenatype)
            {
                s.Fail(ENetMsgId.arena_war_report_failed_ack, Codes.NoArenaFight);
                return;
            }
            a.arenaFight = null;
            team_info team = Team(a, req.arenatype);
            arena_basic_type_info info = Standing(a, req.arenatype);
            ArenaRankConfig rank = Tables.List<ArenaRankConfig>().FirstOrDefault(r => r.type == req.arenatype && r.lev == info.step);
            float bonus = Fleet.Ships(a, team).Sum(w => Tables.List<BounsShipConfig>()
                .Where(b => b.planId == a.arena.seasonid && b.shipId == w.warshipTid).Sum(b => b.bounsValue));
            int change = rank == null ? 0 : req.result ? (int)Math.Round(rank.winPoint * (1 + bonus)) : -Math.Min(rank.losePoint, info.score);
            info.score += change;
            info.maxscore = Math.Max(info.maxscore, info.score);
            info.victory = req.result ? (sbyte)(info.victory + 1) : (sbyte)0;
            info.combatEffectiveness = req.clientCombatEffectiveness;
            info.team = team;
            if (info.fightResult.Length >= RoundFights)
            {
                info.fightResult = new fight_info[0];
            }
            info.fightResult = info.fightResult.Append(new fight_info { fightnum = (sbyte)(info.fightResult.Length + 1), fightresult = req.result }).ToArray();
            foreach (warship_info ship in Fleet.Ships(a, team))
            {
                ship.arenaship = (byte)(FirstTeam + req.arenatype);
            }
            Rank(req.arenatype);
            List<Item> reward = req.result && rank != null ? Reward(rank.battleReward) : new List<Item>();
            s.Send(ENetMsgId.arena_war_report_success_ack, new arena_settlement_return_info
            {
                scorechange = change,
                arenainfo = info,
                itemchange = a.Change(reward),
            });
        }

        /// <summary>
        /// The season: a plan of BounsShipConfig (its ships bring their bonus), ending at the first Monday
        /// midnight after it began, and the seconds left of it (seasontime). A season ended gives way to
        /// the next plan; in each arena type ranked, the step moves by the rank's cut-offs as PvpUI's
        /// arrow shows them (ArenaRankConfig upInterval, downInterval), the rank's rankreward is paid, the
        /// score and round start again, and the change is marked for the season-end screen (changestatus,
        /// stepchange).
        /// </summary>
        internal static void Season(Account a)
        {
            DateTimeOffset now = DateTimeOffset.Now;
            List<int> plans = Tables.List<BounsShipConfig>().Select(b => b.planId).Distinct().OrderBy(p => p).ToList();
            if (now.ToUnixTimeSeconds() >= a.arenaSeasonEnd)
            {
                if (a.arenaSeasonEnd != 0)
                {
                    a.arena.seasonid = plans.SkipWhile(p => p <= a.arena.seasonid).DefaultIfEmpty(plans.FirstOrDefault()).First();
                    foreach (arena_basic_type_info info in a.arena.arenaInfo.Where(i => i.rankNum > 0))
                    {
                        NewSeason(a, info);
                    }
                }
                else
                {
                    a.arena.seasonid = plans.FirstOrDefault();
                }
                DateTimeOffset midnight = new DateTimeOffset(now.Date, now.Offset);
                a.arenaSeasonEnd = midnight.AddDays(7 - ((int)now.DayOfWeek + 6) % 7).ToUnixTimeSeconds();
            }
            a.arena.seasontime = a.arenaSeasonEnd - now.ToUnixTimeSeconds();
        }

        private static void NewSeason(Account a, arena_basic_type_info info)
        {
            List<ArenaRankConfig> rows = Tables.List<ArenaRankConfig>().Where(r => r.type == info.arenatype).ToList();
            ArenaRankConfig rank = rows.FirstOrDefault(r => r.lev == info.step);
            int players = (int)info.rankPercent;
            int step = info.step;
            if (rank != null && info.rankNum <= Math.Ceiling(players * rank.upInterval) && rows.Any(r => r.lev == step + 1))
            {
                step++;
            }
            else if (rank != null && rank.downInterval != 0 && info.rankNum > Math.Ceiling(players * rank.downInterval) && step > 1)
            {
                step--;
            }
            a.Change(Reward(rank?.rankreward));
            info.stepchange = (sbyte)(step - info.step);
            info.step = (sbyte)step;
            info.score = 0;
            info.victory = 0;
            info.fightResult = new fight_info[0];
            info.changestatus = true;
        }

        /// <summary>
        /// Ranks the players of an arena type by score, highest first; each keeps how many there are.
        /// </summary>
        private static void Rank(int arenaType)
        {
            List<Account> all = Accounts.All().Where(o => o.arena.arenaInfo.Any(i => i.arenatype == arenaType))
                .OrderByDescending(o => Standing(o, arenaType).score).ToList();
            for (int i = 0; i < all.Count; i++)
            {
                arena_basic_type_info info = Standing(all[i], arenaType);
                info.rankNum = i + 1;
                info.rankPercent = all.Count;
                Accounts.Save(all[i]);
            }
        }

        /// <summary>
        /// Items written as ArenaRankConfig writes its rewards: [[[id,count],[id,count]]].
        /// </summary>
        private static List<Item> Reward(string text)
        {
            string[] pairs = (text ?? string.Empty).Replace(" ", string.Empty).Trim('[', ']').Split(new[] { "],[" }, StringSplitOptions.RemoveEmptyEntries);
            return pairs.Select(p => p.Split(',')).Where(p => p.Length == 2).Select(p => new Item(int.Parse(p[0]), int.Parse(p[1]))).ToList();
        }

        /// <summary>
        /// The three arena teams, empty (PVPFormationTeamUI reads each type's team), and two exercise
        /// permits (the ConstArenaJoinItem) to buy actions with (PvpBuyActionUI).
        /// </summary>
        [NewAccount]
        private static void SeedTeams(Account a)
        {
            a.user.teams = a.user.teams.Concat(Enumerable.Range(FirstTeam, Types).Select(t => Defaults.Fill(new team_info { teamNo = (byte)t }))).ToArray();
            ConstConfig permit = Tables.Const("ConstArenaJoinItem");
            if (permit != null)
            {
                a.AddRes((uint)permit.value, 2);
            }
        }
    }
}
