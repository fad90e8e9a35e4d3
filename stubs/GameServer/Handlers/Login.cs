// Stands in for the game server's link upkeep (heartbeat, ping), its account login (LoginManager.cs),
// role creation (LoginController.cs, CreatRoleUI.cs) and the player data and queries login asks for
// (LoginManager.UserLoginSucceedAck and GetUserDataSucceed, CommonNetMessageManager.cs). A feature that
// keeps more of one of these queries' state may move its handler into its own file.
using System;
using System.Linq;
using Game.Config;
using NetProto.Api;
using NetProto.Proto;

namespace GameServer
{
    public static partial class Codes
    {
        public const int WrongPassword = 99011;
        public const int PlatformLoginRefused = 99012;
        public const int ReconnectRefused = 99013;
        public const int RoleNotCreated = 99014;
        public const int RoleExists = 99015;
        public const int NameInvalid = 99016;
        public const int NameTaken = 99017;
        public const int BindRefused = 99018;
    }

    internal static class Login
    {
        // The building type of the command centre (EnumBuildingType.GENERATE).
        private const uint CommandCentre = 10100;

        [Handler(ENetMsgId.heart_beat_req, BeforeLogin = true)]
        private static void HeartBeat(Session s, byte[] body)
        {
            s.Send(ENetMsgId.heart_beat_ack, auto_id.UnPack(new ByteArray(body)));
        }

        [Handler(ENetMsgId.proto_ping_req, BeforeLogin = true)]
        private static void Ping(Session s, byte[] body)
        {
            s.SendRaw(ENetMsgId.proto_ping_ack, body);
        }

        /// <summary>
        /// The game's own account (EditLoginUI): the first login of a name creates the account with the
        /// token given, a later one must give the same token. A login without a name or token is a
        /// platform or tourist login, which the stand-in cannot verify.
        /// </summary>
        [Handler(ENetMsgId.user_login_req, BeforeLogin = true)]
        private static void UserLogin(Session s, byte[] body)
        {
            user_login_info info = user_login_info.UnPack(new ByteArray(body));
            if (string.IsNullOrEmpty(info.userid) || string.IsNullOrEmpty(info.token))
            {
                s.Fail(ENetMsgId.user_login_faild_ack, Codes.PlatformLoginRefused);
                return;
            }
            Account account = Accounts.Find(info.userid) ?? Accounts.Create(info.userid, info.token);
            if (account.token != info.token)
            {
                s.Fail(ENetMsgId.user_login_faild_ack, Codes.WrongPassword);
                return;
            }
            LogIn(s, account, ENetMsgId.user_login_succeed_ack);
            if (!account.roleCreated)
            {
                s.Send(ENetMsgId.user_new_notify, null);
            }
        }

        /// <summary>
        /// A lost link comes back with the key of its last login (LoginManager.UserReconnect).
        /// </summary>
        [Handler(ENetMsgId.reconnection_req, BeforeLogin = true)]
        private static void Reconnect(Session s, byte[] body)
        {
            user_login_info info = user_login_info.UnPack(new ByteArray(body));
            Account account = info.reconnectK.Length == 0 ? null : Accounts.All().FirstOrDefault(a => a.reconnectK == info.reconnectK);
            if (account == null)
            {
                s.Fail(ENetMsgId.reconnection_failed_ack, Codes.ReconnectRefused);
                return;
            }
            LogIn(s, account, ENetMsgId.reconnection_success_ack);
        }

        private static void LogIn(Session s, Account account, ENetMsgId ack)
        {
            account.reconnectK = Guid.NewGuid().ToString("N");
            s.Account = account;
            s.Send(ack, new user_snapshot { uid = account.user.basic.id.ToString(), token = account.reconnectK, reconnectK = account.reconnectK });
        }

        /// <summary>
        /// Platform-SDK logins and account binding need the platform's verification: refused.
        /// </summary>
        [Handler(ENetMsgId.lansavex_use_login_req, BeforeLogin = true)]
        [Handler(ENetMsgId.test_login_req, BeforeLogin = true)]
        [Handler(ENetMsgId.token_login_req, BeforeLogin = true)]
        [Handler(ENetMsgId.quick_login_req, BeforeLogin = true)]
        [Handler(ENetMsgId.quick_ios_login_req, BeforeLogin = true)]
        private static void PlatformLogin(Session s, byte[] body)
        {
            s.Fail(ENetMsgId.user_login_faild_ack, Codes.PlatformLoginRefused);
        }

        [Handler(ENetMsgId.bind_third_account_req)]
        private static void Bind(Session s, byte[] body)
        {
            s.Fail(ENetMsgId.bind_third_account_failed_ack, Codes.BindRefused);
        }

        /// <summary>
        /// CreatRoleUI's name and head icon; a name is one player's only.
        /// </summary>
        [Handler(ENetMsgId.user_reg_req)]
        private static void Register(Session s, byte[] body)
        {
            user_reg_info reg = user_reg_info.UnPack(new ByteArray(body));
            int code = s.Account.roleCreated ? Codes.RoleExists
                : reg.nickname.Trim().Length == 0 || reg.nickname.Contains(' ') ? Codes.NameInvalid
                : Accounts.All().Any(a => a.roleCreated && a.user.basic.nickName == reg.nickname) ? Codes.NameTaken
                : 0;
            if (code != 0)
            {
                s.Fail(ENetMsgId.user_reg_faild_ack, code);
                return;
            }
            s.Account.user.basic.nickName = reg.nickname;
            s.Account.user.basic.headIcon = reg.headIcon;
            s.Account.roleCreated = true;
            s.Send(ENetMsgId.user_reg_succeed_ack, reg);
        }

        /// <summary>
        /// The player's data, after the server time (the sign-in day is counted from it).
        /// </summary>
        [Handler(ENetMsgId.user_data_req)]
        private static void UserData(Session s, byte[] body)
        {
            if (!s.Account.roleCreated)
            {
                s.Fail(ENetMsgId.user_data_faild_ack, Codes.RoleNotCreated);
                return;
            }
            DateTimeOffset now = DateTimeOffset.Now;
            Dock.Settle(s.Account);
            Port.Settle(s.Account);
            Research.RefreshMakeTimes(s.Account);
            Dormitory.RefreshFavour(s.Account);
            Arena.Season(s.Account);
            s.Send(ENetMsgId.server_time_notify, new server_time { time = now.ToUnixTimeSeconds(), timezoneoffset = (short)now.Offset.TotalHours });
            s.Send(ENetMsgId.user_data_succeed_ack, s.Account.user);
        }

        [Handler(ENetMsgId.battle_mission_task_req)]
        private static void MissionTasks(Session s, byte[] body)
        {
            s.Send(ENetMsgId.battle_mission_task_success_ack, s.Account.missionTasks);
        }

        [Handler(ENetMsgId.query_plot_req)]
        private static void Plots(Session s, byte[] body)
        {
            s.Send(ENetMsgId.query_plot_success_ack, new plot_list { id = s.Account.plots.ToArray() });
        }

        /// <summary>
        /// A plot has started (PlotTrigger.PlayPlot): one more play of it is kept; no reply.
        /// </summary>
        [Handler(ENetMsgId.push_new_plot_req)]
        private static void PlotPlayed(Session s, byte[] body)
        {
            plot_id plot = plot_id.UnPack(new ByteArray(body));
            plot_info kept = s.Account.plots.FirstOrDefault(p => p.id == plot.id);
            if (kept == null)
            {
                kept = new plot_info { id = plot.id };
                s.Account.plots.Add(kept);
            }
            kept.num++;
        }

        /// <summary>
        /// Guide nodes passed (GuideController.SendNodeCompleteRequest sends all it has not had
        /// confirmed): each new one is kept after the others, and all of them are confirmed.
        /// </summary>
        [Handler(ENetMsgId.record_guide_node_req)]
        private static void GuideNodes(Session s, byte[] body)
        {
            entity_array nodes = entity_array.UnPack(new ByteArray(body));
            basic_info basic = s.Account.user.basic;
            basic.guide_node = basic.guide_node.Concat(nodes.tid.Select(n => (uint)n).Where(n => !basic.guide_node.Contains(n))).Distinct().ToArray();
            s.Send(ENetMsgId.record_guide_node_success_ack, nodes);
        }

        /// <summary>
        /// The arena standing in the season now; a season change is marked in one answer only.
        /// </summary>
        [Handler(ENetMsgId.arena_basicinfo_req)]
        private static void ArenaInfo(Session s, byte[] body)
        {
            Arena.Season(s.Account);
            s.Send(ENetMsgId.arena_basicinfo_success_ack, s.Account.arena);
            foreach (arena_basic_type_info info in s.Account.arena.arenaInfo)
            {
                info.changestatus = false;
            }
        }

        [Handler(ENetMsgId.get_all_discipline_info_req)]
        private static void Disciplines(Session s, byte[] body)
        {
            s.Send(ENetMsgId.get_all_discipline_info_success_ack, s.Account.disciplines);
        }

        /// <summary>
        /// The command centre at its lowest level in ConstructionConfig, at full health; no building
        /// while the table has none.
        /// </summary>
        [NewAccount]
        private static void SeedCommandCentre(Account a)
        {
            ConstructionConfig row = Tables.List<ConstructionConfig>().Where(c => c.typeId == CommandCentre).OrderBy(c => c.id).FirstOrDefault();
            if (row == null)
            {
                return;
            }
            ConstructionAttrConfig attr = Tables.Get<ConstructionAttrConfig>((int)row.id);
            int hp = attr == null ? 0 : (int)attr.maxHp;
            a.buildings.Add(Defaults.Fill(new construction_info
            {
                constructionId = a.NewId(),
                constructionTid = (ushort)row.typeId,
                constructionLv = (byte)(row.id - row.typeId),
                constructionHp = hp,
                constructionMaxHp = hp,
            }));
        }

        /// <summary>
        /// Each arena type's action points start full: ConstArenaCostquantity1..3, as the midnight push
        /// refills them (LoginController.RestPvpAction).
        /// </summary>
        [NewAccount]
        private static void SeedArena(Account a)
        {
            a.arena.executions = Enumerable.Range(1, 3).Select(i => (int)(Tables.Const("ConstArenaCostquantity" + i)?.value ?? 0)).ToArray();
        }
    }
}
