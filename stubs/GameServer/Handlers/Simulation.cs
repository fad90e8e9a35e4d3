// Stands in for the game server's simulations (SciamachyController.cs, SimulationEndingController.cs):
// each kind's runs (basic.sciamachyTimes, up to SciamachyTypeConfig.joinNum), the run begun and
// its report. A won run gives what its SciamachyConfig row names: the commander's and the fleet's
// experience (exp, which the client counts for every win), and for a rewardType 0 row the award
// packages too (each package's item of the most weight, as the campaign's drops). The runs are not
// reset at midnight (no daily push is sent).
using System.Collections.Generic;
using System.Linq;
using Game.Config;
using NetProto.Api;
using NetProto.Proto;

namespace GameServer
{
    public static partial class Codes
    {
        // The client's own texts: no runs left today, the fleet without ships.
        public const int NoSimulationRuns = 56044;
        public const int EmptyFleet = 13062004;
        public const int NoSuchSimulation = 99321;
        public const int NoSimulation = 99322;
    }

    public partial class Account
    {
        /// <summary>
        /// The simulation begun (start_sciamachy_req) and not reported yet; null when there is none.
        /// </summary>
        public sciamachy_start_info simulation;
    }

    internal static class Simulation
    {
        private const int Kinds = 3;

        /// <summary>
        /// The SciamachyConfig row of a kind (SciamachyTypeConfig id) and class (1, 2, 3), or null.
        /// </summary>
        private static SciamachyConfig Row(int kind, int level)
        {
            SciamachyTypeConfig type = Tables.Get<SciamachyTypeConfig>(kind);
            return type == null || level < 1 || level > type.SciamachyIdList.Count ? null : Tables.Get<SciamachyConfig>(type.SciamachyIdList[level - 1]);
        }

        /// <summary>
        /// A run begins (SciamachyController.OnClickEnter): a kind and class there are, a run left, the commander's level (openCondition) and a fleet with ships. The client waits for
        /// the success only, so a refusal is the generic error_ack.
        /// </summary>
        [Handler(ENetMsgId.start_sciamachy_req)]
        private static void Start(Session s, byte[] body)
        {
            sciamachy_start_info req = sciamachy_start_info.UnPack(new ByteArray(body));
            Account a = s.Account;
            SciamachyConfig row = Row(req.sciamachytype, req.sciamachyclass);
            team_info team = Fleet.Team(a, req.teamNo);
            int code = row == null || a.user.basic.playerRiseLevel < row.openCondition ? Codes.NoSuchSimulation
                : a.user.basic.sciamachyTimes[req.sciamachytype] >= Tables.Get<SciamachyTypeConfig>(req.sciamachytype).joinNum ? Codes.NoSimulationRuns
                : team == null || team.warshipConfig.Length == 0 ? Codes.EmptyFleet
                : 0;
            if (code != 0)
            {
                s.Fail(ENetMsgId.error_ack, code);
                return;
            }
            a.simulation = req;
            s.Send(ENetMsgId.start_sciamachy_success_ack, null);
        }

        /// <summary>
        /// The run's end as the client fought it: one run of the kind is spent; a won run gives its
        /// rewards. The fleet's ships come back as they are now.
        /// </summary>
        [Handler(ENetMsgId.report_sciamachy_req)]
        private static void Report(Session s, byte[] body)
        {
            sciamachy_start_info req = sciamachy_start_info.UnPack(new ByteArray(body));
            Account a = s.Account;
            sciamachy_start_info run = a.simulation;
            if (run == null || run.sciamachytype != req.sciamachytype || run.sciamachyclass != req.sciamachyclass || run.teamNo != req.teamNo)
            {
                s.Fail(ENetMsgId.report_sciamachy_failed_ack, Codes.NoSimulation);
                return;
            }
            a.simulation = null;
            a.user.basic.sciamachyTimes[req.sciamachytype]++;
            SciamachyConfig row = Row(req.sciamachytype, req.sciamachyclass);
            warship_info[] ships = Fleet.Ships(a, Fleet.Team(a, req.teamNo));
            res_change[] items = new res_change[0];
            if (req.result)
            {
                Campaign.AddRoleExp(a, row.ExpList[0]);
                foreach (warship_info ship in ships)
                {
                    Campaign.AddShipExp(ship, row.ExpList[1]);
                }
                if (row.rewardType == 0)
                {
                    items = Campaign.Drops(a, row.ItemList);
                }
            }
            s.Send(ENetMsgId.report_sciamachy_success_ack, new sciamachy_report_info
            {
                warships = ships,
                playerlv = a.user.basic.playerRiseLevel,
                playerexp = a.user.basic.playerRiseExp,
                sciamachytimes = a.user.basic.sciamachyTimes,
                itemchanges = Defaults.Fill(new item_change_info { res = items }),
            });
        }

        /// <summary>
        /// No run of any kind yet today.
        /// </summary>
        [NewAccount]
        private static void SeedRuns(Account a)
        {
            a.user.basic.sciamachyTimes = new ushort[Kinds];
        }
    }
}
