// Stands in for the game server's shipyard (DockBuildNumController.cs): the class of the best ship the
// player may be given by a build, taken as the highest star among the player's ships (WarshipConfig).
using System.Linq;
using Game.Config;
using NetProto.Api;
using NetProto.Proto;

namespace GameServer
{
    internal static class ShipBuild
    {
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
