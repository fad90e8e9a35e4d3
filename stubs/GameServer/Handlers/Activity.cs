// Stands in for the game server's events (ActivityFramUIController.cs and the event pages of ActivityFramUI):
// which events of ActivityTypeConfig run now, each player's progress toward their reward goals and the
// rewards taken, kept for each account. The events' chapters are in ActivityChapter.cs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Game.Config;
using NetProto.Api;
using NetProto.Proto;

namespace GameServer
{
    public static partial class Codes
    {
        public const int ActivityNotRunning = 99031;
        public const int NoSuchReward = 99032;
        public const int RewardTaken = 99033;
        public const int GoalNotReached = 99034;
    }

    public partial class Account
    {
        /// <summary>
        /// The reward indices taken of each event (activity.activityCompleteRecord), by event id.
        /// </summary>
        public Dictionary<uint, List<int>> activityRewards = new Dictionary<uint, List<int>>();

        /// <summary>
        /// The days (yyyy-MM-dd, server time) the player came into the game: the "login" goals count them.
        /// </summary>
        public List<string> loginDays = new List<string>();

        /// <summary>
        /// What the event handlers granted ("gain") and took ("spend") of each item, by item id: the goals of
        /// those types count them.
        /// </summary>
        public Dictionary<uint, int> gained = new Dictionary<uint, int>();
        public Dictionary<uint, int> spent = new Dictionary<uint, int>();

        /// <summary>
        /// Change (Items.cs) that also counts what it grants and takes of each item for the "gain" and
        /// "spend" goals.
        /// </summary>
        public item_change_info Grant(IEnumerable<Item> deltas)
        {
            List<Item> list = deltas.ToList();
            foreach (Item delta in list)
            {
                Dictionary<uint, int> counter = delta.itemcnt < 0 ? spent : gained;
                int kept;
                counter.TryGetValue((uint)delta.itemid, out kept);
                counter[(uint)delta.itemid] = kept + Math.Abs(delta.itemcnt);
            }
            return Change(list);
        }
    }

    internal static class Activity
    {
        /// <summary>
        /// The events that run now and those whose time is over. An event with a time range runs within it;
        /// one without runs always.
        /// </summary>
        [Handler(ENetMsgId.get_activity_info_req)]
        private static void Events(Session s, byte[] body)
        {
            if (!s.Account.loginDays.Contains(Today()))
            {
                s.Account.loginDays.Add(Today());
            }
            List<ActivityTypeConfig> events = Tables.List<ActivityTypeConfig>();
            s.Send(ENetMsgId.get_activity_info_success_ack, new activityinfo
            {
                runningactivityinfo = events.Where(c => Running(c)).Select(c => State(s.Account, c)).ToArray(),
                finishactivityinfo = events.Where(c => Window(c) != null && DateTime.Now > Window(c).endTime).Select(c => State(s.Account, c)).ToArray(),
            });
        }

        [Handler(ENetMsgId.get_one_activity_req)]
        private static void OneEvent(Session s, byte[] body)
        {
            ActivityTypeConfig config = RunningEvent(auto_id.UnPack(new ByteArray(body)).id);
            if (config == null)
            {
                s.Send(ENetMsgId.get_one_activity_failed_ack, null);
                return;
            }
            s.Send(ENetMsgId.get_one_activity_success_ack, State(s.Account, config));
        }

        /// <summary>
        /// One reward of an event: its goal reached (an exchange goal costs its items instead) and not
        /// taken before. The first-pay reward's goal counts money paid, which is never granted here.
        /// </summary>
        [Handler(ENetMsgId.receive_activity_req)]
        private static void TakeReward(Session s, byte[] body)
        {
            activity_info req = activity_info.UnPack(new ByteArray(body));
            ActivityTypeConfig config = RunningEvent((int)req.activityId);
            List<List<ActivityTypeConfig.QItem2>> rewards = config == null ? null : config.ItemList;
            List<int> taken = Taken(s.Account, req.activityId);
            int code = config == null ? Codes.ActivityNotRunning
                : rewards == null || req.index >= rewards.Count || req.index >= Goals(config).Count ? Codes.NoSuchReward
                : taken.Contains(req.index) ? Codes.RewardTaken
                : Progress(s.Account, config, Goals(config)[req.index]) < Goals(config)[req.index].ParamNum ? Codes.GoalNotReached
                : 0;
            if (code != 0)
            {
                s.Fail(ENetMsgId.receive_activity_failed_ack, code);
                return;
            }
            ActivityTypeConfig.QItem3 goal = Goals(config)[req.index];
            IEnumerable<Item> items = rewards[req.index].Select(i => new Item { itemid = i.itemid, itemcnt = i.itemQuantity });
            if (goal.ParamType == "item")
            {
                items = new[] { new Item { itemid = int.Parse(goal.ParamId), itemcnt = -goal.ParamNum } }.Concat(items);
            }
            taken.Add(req.index);
            s.Send(ENetMsgId.receive_activity_success_ack, s.Account.Grant(items));
        }

        /// <summary>
        /// Today as the days come in are kept (yyyy-MM-dd, server time).
        /// </summary>
        internal static string Today()
        {
            return DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        internal static bool IsRunning(int id)
        {
            return RunningEvent(id) != null;
        }

        /// <summary>
        /// The days the player came in during an event (all of them for an event with no time range).
        /// </summary>
        internal static int LoginDays(Account a, int id)
        {
            ActivityTypeConfig config = Tables.Get<ActivityTypeConfig>(id);
            ActiveDataItem window = config == null ? null : Window(config);
            return a.loginDays.Count(d => window == null || DateTime.Parse(d, CultureInfo.InvariantCulture) >= window.startTime.Date);
        }

        private static ActivityTypeConfig RunningEvent(int id)
        {
            ActivityTypeConfig config = Tables.Get<ActivityTypeConfig>(id);
            return config != null && Running(config) ? config : null;
        }

        private static bool Running(ActivityTypeConfig config)
        {
            ActiveDataItem window = Window(config);
            return window == null || (DateTime.Now >= window.startTime && DateTime.Now <= window.endTime);
        }

        // The time range of an event that has one (ActivityTypeConfig.ActiveDataItemList), else null.
        private static ActiveDataItem Window(ActivityTypeConfig config)
        {
            return config.ActiveDataItemList.FirstOrDefault();
        }

        private static List<ActivityTypeConfig.QItem3> Goals(ActivityTypeConfig config)
        {
            return (config.RewardInfoList ?? new List<List<ActivityTypeConfig.QItem3>>()).Select(g => g[0]).ToList();
        }

        private static List<int> Taken(Account a, uint id)
        {
            List<int> taken;
            if (!a.activityRewards.TryGetValue(id, out taken))
            {
                taken = a.activityRewards[id] = new List<int>();
            }
            return taken;
        }

        /// <summary>
        /// An event as the client reads it: the rewards taken, and for each goal the player's progress.
        /// </summary>
        private static activity State(Account a, ActivityTypeConfig config)
        {
            return new activity
            {
                activityId = config.id,
                activityCompleteRecord = Taken(a, config.id).ToArray(),
                activityParams = Goals(config).Select(g => new params_info
                {
                    paraminfo = new[] { new param_info { paramId = g.ParamId, paramNum = Progress(a, config, g), paramType = g.ParamType } },
                }).ToArray(),
            };
        }

        /// <summary>
        /// A player's progress toward a goal: days come in during the event, commander level, money paid,
        /// items held, or items the event handlers granted or took.
        /// </summary>
        private static int Progress(Account a, ActivityTypeConfig config, ActivityTypeConfig.QItem3 goal)
        {
            int count;
            switch (goal.ParamType)
            {
                case "login":
                    return LoginDays(a, (int)config.id);
                case "level":
                    return a.user.basic.playerRiseLevel;
                case "recharge":
                    return a.user.basic.totalRechange;
                case "item":
                    return a.Res(uint.Parse(goal.ParamId));
                case "gain":
                    return a.gained.TryGetValue(uint.Parse(goal.ParamId), out count) ? count : 0;
                case "spend":
                    return a.spent.TryGetValue(uint.Parse(goal.ParamId), out count) ? count : 0;
                default:
                    return 0;
            }
        }
    }
}
