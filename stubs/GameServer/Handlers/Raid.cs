// Stands in for the game server's port raids (BattleLogController.cs): the records of the raids the
// player made on other ports and of those made on the player's own, kept for each account.
using System.Collections.Generic;
using NetProto.Api;
using NetProto.Proto;

namespace GameServer
{
    public partial class Account
    {
        public List<npvp_record> attackRecords = new List<npvp_record>();
        public List<npvp_record> defenseRecords = new List<npvp_record>();
    }

    internal static class Raid
    {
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
    }
}
