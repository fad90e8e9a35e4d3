// Stands in for the game server's player store: one account a player, kept as a JSON file
// (<player data>/Server/<escaped name>.json) and written again after each request, so a later run
// goes on where the last one ended.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NetProto.Proto;
using Newtonsoft.Json;

namespace GameServer
{
    /// <summary>
    /// What the server keeps of one player. A feature keeps its own state in its own file:
    /// <c>public partial class Account { public List&lt;mail_info&gt; mails = new List&lt;mail_info&gt;(); }</c>
    /// (give each field its starting value there or in a [NewAccount] method).
    /// </summary>
    public partial class Account
    {
        // Where the client keeps each resource of res_info by item id (LoginManager.GetUserDataSucceed).
        private static readonly Dictionary<uint, string> ResFields = new Dictionary<uint, string>
        {
            { 1, "gold" }, { 2, "fuel" }, { 3, "material" }, { 5, "diamondtoken" }, { 6, "diamond" },
            { 15, "arc" }, { 16, "merit" }, { 18, "bullet" }, { 20, "tacticalKernel" },
        };

        /// <summary>
        /// The login name (EditLoginUI) and the token the client computed for it on the first login.
        /// </summary>
        public string name;
        public string token;
        /// <summary>
        /// The key the last login handed out; reconnection_req must bring it.
        /// </summary>
        public string reconnectK = string.Empty;
        /// <summary>
        /// Set by user_reg_req (CreatRoleUI); until then a login gets user_new_notify.
        /// </summary>
        public bool roleCreated;
        /// <summary>
        /// The last id handed out by NewId; a new account's ids start at its player id × 1000000, clear
        /// of the small numbers the battle gives the units it makes (BattleController.GetUnitIndex).
        /// </summary>
        public ulong lastId;
        /// <summary>
        /// The player's data as user_data_succeed_ack sends it; basic.guide_node holds the guide nodes
        /// passed (the last one decides the scene after login).
        /// </summary>
        public user_info user = Defaults.New<user_info>();
        /// <summary>
        /// The buildings, as get_construction_info_req answers them (user.constructions is not read).
        /// </summary>
        public List<construction_info> buildings = new List<construction_info>();
        /// <summary>
        /// What the login-time queries answer: battle_mission_task_req, query_plot_req, arena_basicinfo_req,
        /// get_all_discipline_info_req (the events' state is in Handlers/Activity.cs).
        /// </summary>
        public battle_mission_task missionTasks = Defaults.New<battle_mission_task>();
        public List<plot_info> plots = new List<plot_info>();
        public arena_basic_info arena = Defaults.New<arena_basic_info>();
        public all_discipline_info disciplines = Defaults.New<all_discipline_info>();

        /// <summary>
        /// A new id for an entity of this account (ship, weapon, building, mail...).
        /// </summary>
        public ulong NewId()
        {
            return ++lastId;
        }

        /// <summary>
        /// How much of an item (resource or other) the player has.
        /// </summary>
        public int Res(uint tid)
        {
            string field;
            if (ResFields.TryGetValue(tid, out field))
            {
                return (int)typeof(res_info).GetField(field).GetValue(user.res);
            }
            item_info item = user.items.FirstOrDefault(i => i.tid == tid);
            return item == null ? 0 : item.quanity;
        }

        /// <summary>
        /// Adds delta (negative to take) to an item the player has and returns the change as the client
        /// adds it (for item_change_info.res).
        /// </summary>
        public res_change AddRes(uint tid, int delta)
        {
            string field;
            if (ResFields.TryGetValue(tid, out field))
            {
                typeof(res_info).GetField(field).SetValue(user.res, Res(tid) + delta);
            }
            else
            {
                item_info item = user.items.FirstOrDefault(i => i.tid == tid);
                if (item == null)
                {
                    item = new item_info { tid = tid };
                    user.items = user.items.Append(item).ToArray();
                }
                item.quanity += delta;
            }
            return new res_change { tid = tid, quanity = delta };
        }
    }

    /// <summary>
    /// Every account, by login name; the files are read at start and each is written after each request.
    /// </summary>
    public static class Accounts
    {
        private static readonly JsonSerializerSettings Json = new JsonSerializerSettings
        {
            Formatting = Formatting.Indented,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        private static string dir;
        private static Dictionary<string, Account> byName = new Dictionary<string, Account>();

        internal static void Load(string folder)
        {
            dir = folder;
            byName = new Dictionary<string, Account>();
            foreach (string file in Directory.Exists(dir) ? Directory.GetFiles(dir, "*.json") : new string[0])
            {
                Account account = Defaults.Fill(JsonConvert.DeserializeObject<Account>(File.ReadAllText(file), Json));
                byName[account.name] = account;
            }
        }

        public static Account Find(string name)
        {
            Account account;
            byName.TryGetValue(name, out account);
            return account;
        }

        /// <summary>
        /// The account whose player id (user.basic.id) is uid, or null.
        /// </summary>
        public static Account Find(ulong uid)
        {
            return byName.Values.FirstOrDefault(a => a.user.basic.id == uid);
        }

        public static List<Account> All()
        {
            return byName.Values.ToList();
        }

        /// <summary>
        /// A new player: the next player id (and the ids of its entities from there), created now, guide node 1 (the story, then the tutorial), the
        /// lowest level PlayerRiseConfig has; then each [NewAccount] method seeds its feature's state.
        /// </summary>
        internal static Account Create(string name, string token)
        {
            Account account = new Account { name = name, token = token };
            basic_info basic = account.user.basic;
            basic.id = byName.Values.Select(a => a.user.basic.id).DefaultIfEmpty(0UL).Max() + 1;
            account.lastId = basic.id * 1000000;
            basic.createTime = basic.creatPlayerTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            basic.guide_node = new uint[] { 1 };
            basic.playerRiseLevel = (int)Tables.List<Game.Config.PlayerRiseConfig>().Select(r => r.level).DefaultIfEmpty(1U).Min();
            Handlers.Seed(account);
            byName[name] = account;
            Save(account);
            return account;
        }

        public static void Save(Account account)
        {
            string file = Path.Combine(dir, Uri.EscapeDataString(account.name) + ".json");
            File.WriteAllText(file + ".tmp", JsonConvert.SerializeObject(account, Json));
            File.Move(file + ".tmp", file, true);
        }
    }
}
