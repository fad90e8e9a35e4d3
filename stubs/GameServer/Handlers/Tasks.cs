// Stands in for the game server's task book (TaskController.cs, TaskUI.cs): every TaskConfig task of the
// player, its progress counted from what the server keeps of the player, and the awards taken, kept for
// each account. Daily tasks (type 3) start again each day.
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Config;
using NetProto.Api;
using NetProto.Proto;

namespace GameServer
{
    public static partial class Codes
    {
        public const int TaskNotDone = 99037;
        public const int TaskAwardTaken = 99038;
    }

    public partial class Account
    {
        /// <summary>
        /// The tasks whose award the player took, with the day (yyyy-MM-dd) it was taken.
        /// </summary>
        public Dictionary<uint, string> taskAwards = new Dictionary<uint, string>();
    }

    internal static class Tasks
    {
        private const byte Daily = 3;
        // The event the tasks of an event belong to runs (TaskConfig.ActivityId; -1 = no event).
        private const int NoEvent = -1;

        [Handler(ENetMsgId.task_info_list_req)]
        private static void List(Session s, byte[] body)
        {
            s.Send(ENetMsgId.task_info_list_success_ack, Book(s.Account));
        }

        /// <summary>
        /// A done task's award (TaskConfig awardId/awardNum), once (once a day for a daily task).
        /// </summary>
        [Handler(ENetMsgId.task_get_award_req)]
        private static void Award(Session s, byte[] body)
        {
            task_id req = task_id.UnPack(new ByteArray(body));
            TaskConfig config = Tables.Get<TaskConfig>((int)req.id);
            task_info task = Book(s.Account).info.FirstOrDefault(t => t.taskId == req.id);
            int code = task == null ? Codes.TaskNotDone
                : task.status == (byte)TaskStateType.FinishTaskStateType ? Codes.TaskAwardTaken
                : task.status != (byte)TaskStateType.AwardTaskStateType ? Codes.TaskNotDone
                : 0;
            if (code != 0)
            {
                s.Fail(ENetMsgId.task_get_award_failed_ack, code);
                return;
            }
            s.Account.taskAwards[req.id] = Activity.Today();
            item_change_info change = s.Account.Grant(config.AwardIdList.Select((id, i) => new Item { itemid = id, itemcnt = config.AwardNumList[i] }));
            s.Send(ENetMsgId.task_get_award_success_ack, new task_award_response { item_change = change, task_info = Book(s.Account) });
        }

        /// <summary>
        /// Every task the player has now: those of no event and those of a running event, each with its
        /// progress and state (awarded, done, under way).
        /// </summary>
        private static task_list Book(Account a)
        {
            List<task_info> book = new List<task_info>();
            foreach (TaskConfig config in Tables.List<TaskConfig>())
            {
                if (config.ActivityId != NoEvent && !Activity.IsRunning(config.ActivityId))
                {
                    continue;
                }
                string day;
                bool awarded = a.taskAwards.TryGetValue((uint)config.id, out day) && (config.type != Daily || day == Activity.Today());
                int progress = Progress(a, config);
                TaskStateType state = awarded ? TaskStateType.FinishTaskStateType
                    : progress >= config.conditionParam1 ? TaskStateType.AwardTaskStateType
                    : TaskStateType.UnFinishStateType;
                book.Add(new task_info { taskId = (uint)config.id, status = (byte)state, taskParams = new[] { (uint)Math.Min(progress, config.conditionParam1) } });
            }
            return new task_list { info = book.ToArray() };
        }

        /// <summary>
        /// A task's progress: today signed in or come in, days come in during its event, event rewards
        /// taken, commander level.
        /// </summary>
        private static int Progress(Account a, TaskConfig config)
        {
            switch (config.condition)
            {
                case "checkin_today":
                    int today = SignIn.Today(a);
                    return today >= 0 && a.user.check_info.checkInDays.Contains((ushort)Tables.List<CheckInConfig>()[today].id) ? 1 : 0;
                case "login_today":
                    return a.loginDays.Contains(Activity.Today()) ? 1 : 0;
                case "login_days":
                    return Activity.LoginDays(a, config.ActivityId);
                case "event_rewards":
                    return a.activityRewards.Values.Sum(taken => taken.Count);
                case "level":
                    return a.user.basic.playerRiseLevel;
                default:
                    return 0;
            }
        }
    }
}
