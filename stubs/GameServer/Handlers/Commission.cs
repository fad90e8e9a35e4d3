// Stands in for the game server's commissions (CommissionController.cs): the war zones the player has
// opened for expeditions, kept for each account.
using System.Collections.Generic;
using NetProto.Api;
using NetProto.Proto;

namespace GameServer
{
    public partial class Account
    {
        public List<uint> warZones = new List<uint>();
    }

    internal static class Commission
    {
        [Handler(ENetMsgId.expedition_unlock_info_req)]
        private static void UnlockedWarZones(Session s, byte[] body)
        {
            s.Send(ENetMsgId.expedition_unlock_info_ack, new warzone_unlock { id = s.Account.warZones.ToArray() });
        }
    }
}
