// Stands in for the game server's event chapters (ActivityChapterController.cs): the player's
// expeditions into the running events' chapters, kept for each account.
using System.Collections.Generic;
using NetProto.Api;
using NetProto.Proto;

namespace GameServer
{
    public partial class Account
    {
        public List<expedition> activityExpeditions = new List<expedition>();
    }

    internal static class Activity
    {
        [Handler(ENetMsgId.get_all_activity_expedition_req)]
        private static void Expeditions(Session s, byte[] body)
        {
            s.Send(ENetMsgId.get_all_activity_expedition_success_ack, new activity_expeditions { aEds = s.Account.activityExpeditions.ToArray() });
        }
    }
}
