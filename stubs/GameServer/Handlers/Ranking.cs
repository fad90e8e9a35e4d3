// Stands in for the game server's rankings (RankingController.cs, RankingUI.cs): four boards of the players
// the server keeps, drawn up when asked. Each ranks one record, highest first and the earlier of two equal
// ones first: ship types in the handbook (counted from the book), and the kept counts of ships sunk, planes
// shot down and exercises won, which the battles that make them raise. A player with none is on no board.
using System;
using System.Collections.Generic;
using System.Linq;
using NetProto.Api;
using NetProto.Proto;

namespace GameServer
{
    public partial class Account
    {
        /// <summary>
        /// The record of each board (handbook, sinking, blow falling, drill) and when it was last raised.
        /// </summary>
        public uint[] rankRecords = new uint[4];
        public long[] rankTimes = new long[4];
    }

    internal static class Ranking
    {
        // How many players a board lists; a player further down sees his place as a share of the board.
        private const int Listed = 50;

        [Handler(ENetMsgId.get_rank_info_req)]
        private static void Ranks(Session s, byte[] body)
        {
            List<Account> players = Accounts.All().Where(a => a.roleCreated).ToList();
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            foreach (Account a in players)
            {
                Raise(a, 0, (uint)Handbook.Book(a).Length, now);
            }
            List<rank_info>[] boards = Enumerable.Range(0, 4).Select(board => Board(players, board)).ToArray();
            Func<int, rank_info> mine = board => boards[board].FirstOrDefault(r => r.uid == s.Account.user.basic.id) ?? new rank_info();
            s.Send(ENetMsgId.get_rank_info_success_ack, new all_rank_info
            {
                ArchivesRank = boards[0].Take(Listed).ToArray(),
                SinkingRank = boards[1].Take(Listed).ToArray(),
                BlowFallingRank = boards[2].Take(Listed).ToArray(),
                DrillRank = boards[3].Take(Listed).ToArray(),
                MySelfArchivesRank = mine(0),
                MySelfSinkingRank = mine(1),
                MySelfBlowFallingRank = mine(2),
                MySelfDrillRank = mine(3),
            });
        }

        /// <summary>
        /// Sets a board's record of a player; a new value is dated at the time given (unix seconds).
        /// </summary>
        internal static void Raise(Account a, int board, uint record, long time)
        {
            if (a.rankRecords[board] != record)
            {
                a.rankRecords[board] = record;
                a.rankTimes[board] = time;
                Accounts.Save(a);
            }
        }

        private static List<rank_info> Board(List<Account> players, int board)
        {
            List<Account> ranked = players.Where(a => a.rankRecords[board] > 0)
                .OrderByDescending(a => a.rankRecords[board]).ThenBy(a => a.rankTimes[board]).ThenBy(a => a.user.basic.id).ToList();
            return ranked.Select((a, place) => new rank_info
            {
                uid = a.user.basic.id,
                userName = a.user.basic.nickName,
                headIcon = a.user.basic.headIcon,
                headskin = a.user.basic.headIconSkin,
                updateTime = a.rankTimes[board],
                recordNum = a.rankRecords[board],
                ranking = (uint)place + 1,
                rankNum = (uint)ranked.Count,
            }).ToList();
        }
    }
}
