// Stands in for the game server's fleets (FormationTeamController.cs, ChooseFormationController.cs):
// the player's teams (user.teams: fleets 1.., the port's defence fleet 101), the ships in each, their
// formation, the fleets bought with diamonds (MiscellaneousConfig 2 and 16) and the ships' locks.
using System;
using System.Linq;
using Game.Config;
using NetProto.Api;
using NetProto.Proto;

namespace GameServer
{
    public static partial class Codes
    {
        // The client's own texts: no diamonds to buy a fleet with, a fleet away on a commission.
        public const int NoDiamonds = 1701007;
        public const int FleetAway = 67992;
        public const int ShipInAnotherFleet = 99192;
        public const int AllFleetsOpen = 99193;
    }

    internal static class Fleet
    {
        // The port's defence fleet (UserManager.defenceFormationPortID).
        internal const byte DefenceTeam = 101;

        internal static team_info Team(Account a, byte teamNo)
        {
            return a.user.teams.FirstOrDefault(t => t.teamNo == teamNo);
        }

        /// <summary>
        /// The ships of a team, flagship (position 1) first.
        /// </summary>
        internal static warship_info[] Ships(Account a, team_info team)
        {
            return team.warshipConfig.OrderBy(c => c.position)
                .Select(c => a.user.warships.FirstOrDefault(w => w.warshipId == c.warshipId)).Where(w => w != null).ToArray();
        }

        /// <summary>
        /// A fleet's ships and formation (FormationTeamUI, BattleFormationUI): each ship the player's, in
        /// no other fleet (the defence fleet aside), not while the fleet is away on a commission; the kept
        /// team is echoed.
        /// </summary>
        [Handler(ENetMsgId.team_set_req)]
        private static void SetTeam(Session s, byte[] body)
        {
            team_info req = team_info.UnPack(new ByteArray(body));
            int code = CheckTeam(s.Account, req);
            if (code != 0)
            {
                s.Fail(ENetMsgId.team_set_faild_ack, code);
                return;
            }
            s.Send(ENetMsgId.team_set_succeed_ack, Keep(s.Account, req));
        }

        /// <summary>
        /// The defence fleet (GuideTeamUI, FormationTeamUI with fleet 101): its ships may sail in another
        /// fleet as well.
        /// </summary>
        [Handler(ENetMsgId.defend_team_set_req)]
        private static void SetDefenceTeam(Session s, byte[] body)
        {
            team_info req = team_info.UnPack(new ByteArray(body));
            int code = CheckTeam(s.Account, req);
            if (code != 0)
            {
                s.Fail(ENetMsgId.defend_team_set_faild_ack, code);
                return;
            }
            s.Send(ENetMsgId.team_set_succeed_ack, Keep(s.Account, req));
        }

        private static int CheckTeam(Account a, team_info req)
        {
            team_info team = Team(a, req.teamNo);
            if (team == null)
            {
                return Codes.AllFleetsOpen;
            }
            if (team.isExpedition)
            {
                return Codes.FleetAway;
            }
            foreach (warship_config ship in req.warshipConfig)
            {
                if (!a.user.warships.Any(w => w.warshipId == ship.warshipId))
                {
                    return Codes.NoSuchShip;
                }
                if (req.teamNo != DefenceTeam && a.user.teams.Any(t => t.teamNo != req.teamNo && t.teamNo != DefenceTeam && t.warshipConfig.Any(c => c.warshipId == ship.warshipId)))
                {
                    return Codes.ShipInAnotherFleet;
                }
            }
            return 0;
        }

        private static team_info Keep(Account a, team_info req)
        {
            team_info team = Team(a, req.teamNo);
            team.warshipConfig = req.warshipConfig;
            team.formationNo = req.formationNo;
            return team;
        }

        /// <summary>
        /// The formation a fleet sails in (ChooseFormationUI); no reply is read but the echo.
        /// </summary>
        [Handler(ENetMsgId.modify_team_formation_req)]
        private static void SetFormation(Session s, byte[] body)
        {
            team_formation req = team_formation.UnPack(new ByteArray(body));
            team_info team = Team(s.Account, req.teamNo);
            if (team != null)
            {
                team.formationNo = req.formationNo;
            }
            s.Send(ENetMsgId.modify_team_formation_success_ack, req);
        }

        /// <summary>
        /// The next fleet bought with diamonds: MiscellaneousConfig 2 gives the price of each (by the
        /// number of fleets open), MiscellaneousConfig 16 how many there can be.
        /// </summary>
        [Handler(ENetMsgId.open_team_by_diamon_req)]
        private static void BuyTeam(Session s, byte[] body)
        {
            Account a = s.Account;
            int open = a.user.teams.Count(t => t.teamNo != DefenceTeam);
            MiscellaneousConfig max = Tables.Get<MiscellaneousConfig>(16);
            MiscellaneousConfig prices = Tables.Get<MiscellaneousConfig>(2);
            if (max == null || prices == null || open >= max.itemId || open > prices.itemList.Count)
            {
                s.Fail(ENetMsgId.open_team_by_failed_ack, Codes.AllFleetsOpen);
                return;
            }
            Item price = prices.itemList[open - 1];
            if (a.Res((uint)price.itemid) < price.itemcnt)
            {
                s.Fail(ENetMsgId.open_team_by_failed_ack, Codes.NoDiamonds);
                return;
            }
            team_info team = NewTeam((byte)(open + 1));
            a.user.teams = a.user.teams.Append(team).ToArray();
            s.Send(ENetMsgId.open_team_success_ack, new Active_team_return { teamINfo = team, Diamond = a.AddRes((uint)price.itemid, -price.itemcnt) });
        }

        private static team_info NewTeam(byte teamNo)
        {
            return Defaults.Fill(new team_info { teamNo = teamNo });
        }

        /// <summary>
        /// Two fleets open (the port's seed adds the defence fleet): the first fleet is the four ships
        /// strongest first (the battlecruiser flagship, the heavy cruiser, the two destroyers), the second
        /// is empty, the rest wait in the dock.
        /// </summary>
        [NewAccount]
        private static void SeedTeams(Account a)
        {
            team_info first = NewTeam(1), second = NewTeam(2);
            int[] firstTids = { 1005, 1004, 1001, 1002 };
            first.warshipConfig = firstTids.Select(tid => a.user.warships.FirstOrDefault(w => w.warshipTid == tid)).Where(w => w != null)
                .Select((w, i) => new warship_config { warshipId = w.warshipId, position = (byte)(i + 1) }).ToArray();
            a.user.teams = new[] { first, second }.Concat(a.user.teams.Where(t => t.teamNo > 2)).ToArray();
        }
    }
}
