// Stands in for the game server's ship handbook (IllustratedHandbookController.cs): the ships the player
// has met, kept in the player's data (user.basic.shiphandbook).
using NetProto.Api;
using NetProto.Proto;

namespace GameServer
{
    internal static class Handbook
    {
        [Handler(ENetMsgId.get_handbook_req)]
        private static void Books(Session s, byte[] body)
        {
            s.Send(ENetMsgId.get_handbook_success_ack, new allbooks { shipbook = s.Account.user.basic.shiphandbook });
        }
    }
}
