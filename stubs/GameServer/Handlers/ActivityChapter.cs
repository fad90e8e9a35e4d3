// Stands in for the game server's event chapters (ActivityChapterUI.cs, ActivityChapterController.cs,
// BattleReadyNetController.cs, ActivityBattleEndingController.cs): the chapters of the event modes of
// ChapterSetConfig (modeType 21-30), each node's kills and damage from the fights the player reported,
// the player's expeditions into them; and the research drive (ScientificResearchController.cs): the
// science items each player gave. Kept for each account.
using System.Collections.Generic;
using System.Linq;
using Game.Config;
using NetProto.Api;
using NetProto.Proto;

namespace GameServer
{
    public static partial class Codes
    {
        public const int NoEventFight = 99039;
        public const int NoScienceItems = 99040;
    }

    public partial class Account
    {
        public List<expedition> activityExpeditions = new List<expedition>();

        /// <summary>
        /// The event chapters' nodes the player has fought: kills and damage, by level id.
        /// </summary>
        public Dictionary<int, team_node_info> warzoneNodes = new Dictionary<int, team_node_info>();

        /// <summary>
        /// The event fight started (Start_Fighting_War_req) and not yet reported.
        /// </summary>
        public team_war_start_info warzoneFight;

        /// <summary>
        /// How many science items the player has given to the research drive.
        /// </summary>
        public int contribution;
    }

    internal static class ActivityChapter
    {
        // The research drive's item and lot size (ScientificResearchController.Enter).
        private const int ResearchDrive = 68;

        /// <summary>
        /// Every event chapter with its nodes as the player has fought them; no random node.
        /// </summary>
        [Handler(ENetMsgId.Get_WarZone_info_req)]
        private static void WarZones(Session s, byte[] body)
        {
            IEnumerable<int> chapters = Tables.List<ChapterSetConfig>().Where(c => c.UIRegionType == EnumChapterSetType.Additional).SelectMany(c => c.ChildrenList);
            s.Send(ENetMsgId.Get_WarZone_info_Success_ack, new team_warzones
            {
                teamzone = chapters.Select(id => new team_warzone_info
                {
                    teamwarzoneid = id,
                    teams_nodes = Tables.Get<ChapterConfig>(id).ChildrenList.Select(level => Node(s.Account, level)).ToArray(),
                }).ToArray(),
            });
        }

        /// <summary>
        /// A fleet sent to an event node (BattleFormationUI): the fleet goes as it is; its hit points come
        /// back after the fight (ActivityBattleController.RevertHp), so nothing is spent.
        /// </summary>
        [Handler(ENetMsgId.activity_battle_group_req)]
        private static void Deploy(Session s, byte[] body)
        {
            s.Send(ENetMsgId.activity_battle_group_Success_ack, new item_change_info());
        }

        [Handler(ENetMsgId.Start_Fighting_War_req)]
        private static void StartFight(Session s, byte[] body)
        {
            s.Account.warzoneFight = team_war_start_info.UnPack(new ByteArray(body));
            s.Send(ENetMsgId.Start_Fighting_War_Success_ack, null);
        }

        /// <summary>
        /// The end of the started fight, as the client computed it: a won fight is one kill more (at most
        /// the level's limitLoot), a kill's share of the node's strength (timeLimitShow) as damage, and
        /// the drops and experience of the level's point (as a campaign point's, Campaign.Drops and
        /// Campaign.PayExp: the commander's, and each ship of the fleet that came back afloat).
        /// </summary>
        [Handler(ENetMsgId.Team_Fighting_Report_War_req)]
        private static void ReportFight(Session s, byte[] body)
        {
            team_war_end_info end = team_war_end_info.UnPack(new ByteArray(body));
            team_war_start_info fight = s.Account.warzoneFight;
            LevelConfig level = Tables.Get<LevelConfig>(end.nodeid);
            if (fight == null || fight.warzoneid != end.warzoneid || fight.nodeid != end.nodeid || level == null)
            {
                s.Fail(ENetMsgId.error_ack, Codes.NoEventFight);
                return;
            }
            s.Account.warzoneFight = null;
            team_node_info node = Node(s.Account, end.nodeid);
            item_change_info change = new item_change_info();
            if (end.result)
            {
                int kills = level.limitLoot == null || level.limitLoot.Count == 0 ? 1 : (int)level.limitLoot[0];
                int strength = level.TimeLimitShowList == null || level.TimeLimitShowList.Count == 0 ? 0 : (int)level.TimeLimitShowList[0];
                node.zhanShaTimes = (short)System.Math.Min(node.zhanShaTimes + 1, kills);
                node.nodeidHurt = System.Math.Min(node.nodeidHurt + strength / kills, strength);
                LevelPointConfig point = Tables.Get<LevelPointConfig>(level.ChildrenList[0]);
                change.res = Campaign.Drops(s.Account, point);
                team_info team = Fleet.Team(s.Account, fight.teamid);
                IEnumerable<warship_info> afloat = (team == null ? new warship_info[0] : Fleet.Ships(s.Account, team))
                    .Where(w => end.durability.Any(d => d.warshipId == w.warshipId && d.durability > 0));
                Campaign.PayExp(s, point, afloat);
            }
            s.Account.warzoneNodes[end.nodeid] = node;
            s.Send(ENetMsgId.Team_Fighting_Report_War_Success_ack, new team_war_report_info { warzoneid = end.warzoneid, node_info = node, itemChange = change });
        }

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
            s.Send(ENetMsgId.Pull_Contribution_Success_ack, new auto_id { id = Total() });
        }

        /// <summary>
        /// Science items given to the drive (MiscellaneousConfig 68's item), as many as the player has.
        /// </summary>
        [Handler(ENetMsgId.Giving_Contribution_req)]
        private static void Give(Session s, byte[] body)
        {
            item_info give = item_info.UnPack(new ByteArray(body));
            MiscellaneousConfig drive = Tables.Get<MiscellaneousConfig>(ResearchDrive);
            if (drive == null || give.tid != drive.itemId || give.quanity <= 0 || s.Account.Res(give.tid) < give.quanity)
            {
                s.Fail(ENetMsgId.error_ack, Codes.NoScienceItems);
                return;
            }
            s.Account.contribution += give.quanity;
            item_change_info change = s.Account.Grant(new[] { new Item { itemid = (int)give.tid, itemcnt = -give.quanity } });
            s.Send(ENetMsgId.Giving_Contribution_Success_ack, new contribution_info { itemchange = change, servercontributionNum = Total() });
        }

        /// <summary>
        /// The players who gave, most first, and the player's own place (uid 0 while it gave nothing).
        /// </summary>
        [Handler(ENetMsgId.Get_Contribution_Rank_req)]
        private static void Ranks(Session s, byte[] body)
        {
            List<Account> givers = Accounts.All().Where(a => a.contribution > 0).OrderByDescending(a => a.contribution).ToList();
            List<rank_info> ranks = givers.Select((a, i) => new rank_info
            {
                uid = a.user.basic.id,
                userName = a.user.basic.nickName,
                headIcon = a.user.basic.headIcon,
                recordNum = (uint)a.contribution,
                ranking = (uint)(i + 1),
            }).ToList();
            s.Send(ENetMsgId.Get_Contribution_Rank_Success_ack, new ranks_info
            {
                ranks = ranks.ToArray(),
                myrank = ranks.FirstOrDefault(r => r.uid == s.Account.user.basic.id) ?? new rank_info(),
            });
        }

        private static int Total()
        {
            return Accounts.All().Sum(a => a.contribution);
        }

        private static team_node_info Node(Account a, int level)
        {
            team_node_info node;
            return a.warzoneNodes.TryGetValue(level, out node) ? node : new team_node_info { nodeid = level };
        }
    }
}
