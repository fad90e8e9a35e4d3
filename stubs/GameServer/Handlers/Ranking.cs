// Stands in for the game server's rankings (RankingController.cs). The boards the server draws up are
// kept for each account as it last saw them; a new player is on none yet.
using NetProto.Api;
using NetProto.Proto;

namespace GameServer
{
    public partial class Account
    {
        public all_rank_info ranks = Defaults.New<all_rank_info>();
    }

    internal static class Ranking
    {
        [Handler(ENetMsgId.get_rank_info_req)]
        private static void Ranks(Session s, byte[] body)
        {
            s.Send(ENetMsgId.get_rank_info_success_ack, s.Account.ranks);
        }
    }
}
