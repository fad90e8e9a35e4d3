// Stands in for the game server's events: the player's expeditions into the running events' chapters
// (ActivityChapterController.cs) and the science items each player gave to the research drive
// (ScientificResearchController.cs), kept for each account.
using System.Collections.Generic;
using System.Linq;
using NetProto.Api;
using NetProto.Proto;

namespace GameServer
{
    public partial class Account
    {
        public List<expedition> activityExpeditions = new List<expedition>();

        /// <summary>
        /// How many science items the player has given to the research drive.
        /// </summary>
        public int contribution;
    }

    internal static class Activity
    {
        [Handler(ENetMsgId.get_all_activity_expedition_req)]
        private static void Expeditions(Session s, byte[] body)
        {
            s.Send(ENetMsgId.get_all_activity_expedition_success_ack, new activity_expeditions { aEds = s.Account.activityExpeditions.ToArray() });
        }

        /// <summary>
        /// The research drive's total: what all players have given.
        /// </summary>
        [Handler(ENetMsgId.Pull_Contribution_req)]
        private static void ContributionTotal(Session s, byte[] body)
        {
            s.Send(ENetMsgId.Pull_Contribution_Success_ack, new auto_id { id = Accounts.All().Sum(a => a.contribution) });
        }
    }
}
