// Stands in for the game server's ship handbook (IllustratedHandbookController.cs, IllustratedHandbookUI.cs):
// every ship type the player has owned, kept in the player's data (user.basic.shiphandbook, with the ships
// owned now written in), and the collection awards of the ship groups (WarshipGroupConfig) taken so far
// (user.basic.pickingStatus), each goal once.
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Config;
using NetProto.Api;
using NetProto.Proto;

namespace GameServer
{
    internal static class Handbook
    {
        [Handler(ENetMsgId.get_handbook_req)]
        private static void Books(Session s, byte[] body)
        {
            s.Send(ENetMsgId.get_handbook_success_ack, new allbooks { shipbook = Book(s.Account) });
        }

        /// <summary>
        /// A group's goal (plot_info id = WarshipGroupConfig id, num = goal 1 to 3) reached and not taken
        /// yet gives its reward (RewardList) once; otherwise the failure, which carries nothing.
        /// </summary>
        [Handler(ENetMsgId.ship_book_arward_req)]
        private static void Award(Session s, byte[] body)
        {
            plot_info req = plot_info.UnPack(new ByteArray(body));
            basic_info basic = s.Account.user.basic;
            WarshipGroupConfig group = Tables.Get<WarshipGroupConfig>(req.id);
            shipbookstatusinfo taken = basic.pickingStatus.FirstOrDefault(p => p.id == req.id);
            if (group == null || req.num < 1 || req.num > group.RewardList.Count
                || (taken != null && taken.pos.Contains(req.num)) || !Reached(s.Account, group, req.num - 1))
            {
                s.Send(ENetMsgId.ship_book_award_failed_ack, new null_struct());
                return;
            }
            if (taken == null)
            {
                taken = new shipbookstatusinfo { id = req.id, pos = new ushort[0] };
                basic.pickingStatus = basic.pickingStatus.Append(taken).ToArray();
            }
            taken.pos = taken.pos.Append(req.num).ToArray();
            RewardItem reward = group.RewardList[req.num - 1];
            s.Send(ENetMsgId.ship_book_award_success_ack, new item_change_info { res = new[] { s.Account.AddRes((uint)reward.itemid, reward.itemquantity) } });
        }

        /// <summary>
        /// Every ship type the player has owned, at the highest level and stage one of its ships reached:
        /// the kept book with the ships owned now written in.
        /// </summary>
        internal static handbook[] Book(Account a)
        {
            List<handbook> book = a.user.basic.shiphandbook.ToList();
            foreach (warship_info ship in a.user.warships.Where(w => w.warshipTid != 0))
            {
                handbook entry = book.FirstOrDefault(b => b.shiptid == (uint)ship.warshipTid);
                if (entry == null)
                {
                    entry = new handbook { shiptid = (uint)ship.warshipTid };
                    book.Add(entry);
                }
                entry.shiplv = Math.Max(entry.shiplv, ship.shiplv);
                entry.upstagelv = Math.Max(entry.upstagelv, ship.upstagelv);
            }
            a.user.basic.shiphandbook = book.ToArray();
            return a.user.basic.shiphandbook;
        }

        /// <summary>
        /// A group's goals as IllustratedHandbookUI counts them: 0, members in the book; 1, the members'
        /// average level (a member not in the book at 0); 2, a count the client shows as 0.
        /// </summary>
        private static bool Reached(Account a, WarshipGroupConfig group, int goal)
        {
            List<int> members = group.ShipGroupList.Select(m => m.shipConfigId).Where(id => id != -1).ToList();
            handbook[] book = Book(a);
            List<handbook> owned = book.Where(b => members.Contains((int)b.shiptid)).ToList();
            float reached = goal == 0 ? owned.Count
                : goal == 1 && members.Count > 0 ? 1f * owned.Sum(b => b.shiplv) / members.Count
                : 0;
            return reached >= group.RewardCondition[goal].parameter;
        }
    }
}
