// Stands in for the game server's commissions (CommissionController.cs, CommissionTeamController.cs,
// CommissionFinishController.cs): the war zones the player has opened for expeditions and the task at
// each position of each zone, kept for each account; a fleet sent on a task comes back when its time is
// up (expedition_execute_complete_notify) and its reward is the task's fixed awards (CommissionTaskConfig).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Game.Config;
using NetProto.Api;
using NetProto.Proto;

namespace GameServer
{
    public static partial class Codes
    {
        public const int NoSuchCommission = 99221;
        public const int CommissionBusy = 99222;
        // The client's own texts: a fleet on a commission, an empty fleet, conditions not met.
        public const int FleetOnCommission = 67992;
        public const int FleetEmpty = 73842;
        public const int CommissionConditions = 74002;
    }

    public partial class Account
    {
        public List<uint> warZones = new List<uint>();

        /// <summary>
        /// The task of each position of each opened war zone, by zone id; a task with a team is under
        /// way until its time (unix seconds), then waits for its reward.
        /// </summary>
        public Dictionary<uint, List<warzone_task>> warZoneTasks = new Dictionary<uint, List<warzone_task>>();
    }

    internal static class Commission
    {
        // Completion timers of the fleets under way, kept so that they run.
        private static readonly HashSet<Timer> Timers = new HashSet<Timer>();

        /// <summary>
        /// A zone opens once the player's level reaches unlockCondition2 and its stage condition asks for
        /// no pass rate (the stand-in does not judge campaign pass rates); then the fleets whose tasks are
        /// done are told.
        /// </summary>
        [Handler(ENetMsgId.expedition_unlock_info_req)]
        private static void UnlockedWarZones(Session s, byte[] body)
        {
            Account a = s.Account;
            foreach (CommissionConfig zone in Tables.List<CommissionConfig>())
            {
                if (!a.warZones.Contains((uint)zone.id) && a.user.basic.playerRiseLevel >= zone.PlayerLevel && zone.LevelRate.rate == 0)
                {
                    a.warZones.Add((uint)zone.id);
                }
            }
            s.Send(ENetMsgId.expedition_unlock_info_ack, new warzone_unlock { id = a.warZones.ToArray() });
            NotifyDone(a);
        }

        /// <summary>
        /// A zone's tasks; a task whose fleet is back shows no fleet (the client takes a fleet away
        /// with no task as back, CommissionController.CheckCommissionFinish) until its reward is taken.
        /// </summary>
        [Handler(ENetMsgId.expedition_warzone_task_req)]
        private static void ZoneTasks(Session s, byte[] body)
        {
            warzone_id req = warzone_id.UnPack(new ByteArray(body));
            List<warzone_task> tasks = Tasks(s.Account, req.id);
            if (tasks == null)
            {
                s.Fail(ENetMsgId.expedition_warzone_task_failed_ack, Codes.NoSuchCommission);
                return;
            }
            long now = DateTimeOffset.Now.ToUnixTimeSeconds();
            s.Send(ENetMsgId.expedition_warzone_task_success_ack, new warzone_info
            {
                warzone_id = req.id,
                task_info = tasks.Select(t => t.team == 0 || t.time > now ? t : new warzone_task { pos = t.pos, task = t.task }).ToArray(),
            });
        }

        /// <summary>
        /// Sends a fleet on a free task: the fleet must have ships, be at home, and meet the task's
        /// flagship level (condition1) and ship count (condition2).
        /// </summary>
        [Handler(ENetMsgId.expedition_execute_warzone_task_req)]
        private static void Execute(Session s, byte[] body)
        {
            execute_warzone_task req = execute_warzone_task.UnPack(new ByteArray(body));
            Account a = s.Account;
            warzone_task task = Task(a, req.warzone_id, req.pos);
            team_info team = a.user.teams.FirstOrDefault(t => t.teamNo == req.team);
            CommissionTaskConfig config = task == null ? null : Tables.Get<CommissionTaskConfig>((int)task.task);
            int code = config == null ? Codes.NoSuchCommission
                : task.team != 0 ? Codes.CommissionBusy
                : team == null || team.warshipConfig.Length == 0 ? Codes.FleetEmpty
                : team.isExpedition ? Codes.FleetOnCommission
                : FlagshipLevel(a, team) < config.condition1 || team.warshipConfig.Length < config.condition2 ? Codes.CommissionConditions
                : 0;
            if (code != 0)
            {
                s.Fail(ENetMsgId.expedition_execute_warzone_task_failed_ack, code);
                return;
            }
            task.team = req.team;
            task.time = DateTimeOffset.Now.ToUnixTimeSeconds() + config.time;
            SetAway(a, team, true);
            Schedule(a, config.time);
            s.Send(ENetMsgId.expedition_execute_warzone_task_success_ack, new execute_warzone_task_success
            {
                team = req.team,
                warzone_id = req.warzone_id,
                pos = req.pos,
                time = task.time,
            });
        }

        /// <summary>
        /// Calls a fleet back from its task: the task stays, free again.
        /// </summary>
        [Handler(ENetMsgId.cancel_expedition_task_req)]
        private static void Cancel(Session s, byte[] body)
        {
            cancel_expedition_task req = cancel_expedition_task.UnPack(new ByteArray(body));
            warzone_task task = Task(s.Account, req.warzone_id, req.pos);
            if (task == null || task.team == 0 || task.team != req.team_id)
            {
                s.Fail(ENetMsgId.cancel_expedition_task_failed_ack, Codes.NoSuchCommission);
                return;
            }
            Free(s.Account, task);
            s.Send(ENetMsgId.cancel_expedition_task_success_ack, req);
        }

        /// <summary>
        /// The reward of a fleet whose task is done: the task's fixed awards (awardId/awardNum), the
        /// chance award (awardId2) only when its rate is certain; the position then gets the next task
        /// of its list in CommissionConfig.commonTasks.
        /// </summary>
        [Handler(ENetMsgId.accept_expedition_reward_req)]
        private static void Reward(Session s, byte[] body)
        {
            teamId req = teamId.UnPack(new ByteArray(body));
            Account a = s.Account;
            long now = DateTimeOffset.Now.ToUnixTimeSeconds();
            foreach (KeyValuePair<uint, List<warzone_task>> zone in a.warZoneTasks)
            {
                warzone_task task = zone.Value.FirstOrDefault(t => t.team == req.Id && t.time <= now);
                if (task == null)
                {
                    continue;
                }
                CommissionTaskConfig config = Tables.Get<CommissionTaskConfig>((int)task.task);
                List<res_change> gained = new List<res_change>();
                for (int i = 0; i < config.AwardIdList.Count; i++)
                {
                    gained.Add(a.AddRes((uint)config.AwardIdList[i], config.AwardNumList[i]));
                }
                if (config.awardId2 != 0 && config.rate >= 1)
                {
                    gained.Add(a.AddRes((uint)config.awardId2, config.awardNum2));
                }
                List<int> candidates = Tables.Get<CommissionConfig>((int)zone.Key).TaskList[task.pos];
                task.task = (uint)candidates[(candidates.IndexOf((int)task.task) + 1) % candidates.Count];
                Free(a, task);
                s.Send(ENetMsgId.accept_expedition_reward_success_ack, new expedition_reward
                {
                    teamId = req.Id,
                    item = new item_change_info { res = gained.ToArray() },
                    warzone_id = zone.Key,
                    pos = task.pos,
                    newTask = task.task,
                });
                return;
            }
            s.Send(ENetMsgId.accept_expedition_reward_failed_ack, null);
        }

        /// <summary>
        /// The tasks of an opened zone (first asked: the first task of each position), or null.
        /// </summary>
        private static List<warzone_task> Tasks(Account a, uint zoneId)
        {
            CommissionConfig zone = Tables.Get<CommissionConfig>((int)zoneId);
            if (zone == null || !a.warZones.Contains(zoneId))
            {
                return null;
            }
            List<warzone_task> tasks;
            if (!a.warZoneTasks.TryGetValue(zoneId, out tasks))
            {
                tasks = zone.TaskPosList.Select((anchor, pos) => new warzone_task { pos = (byte)pos, task = (uint)zone.TaskList[pos][0] }).ToList();
                a.warZoneTasks[zoneId] = tasks;
            }
            return tasks;
        }

        private static warzone_task Task(Account a, uint zoneId, int pos)
        {
            List<warzone_task> tasks = Tasks(a, zoneId);
            return tasks == null ? null : tasks.FirstOrDefault(t => t.pos == pos);
        }

        private static void Free(Account a, warzone_task task)
        {
            foreach (team_info team in a.user.teams.Where(t => t.teamNo == task.team))
            {
                SetAway(a, team, false);
            }
            task.team = 0;
            task.time = 0;
        }

        /// <summary>
        /// A fleet and its ships leave for a task or come back (the client reads both flags at login).
        /// </summary>
        private static void SetAway(Account a, team_info team, bool away)
        {
            team.isExpedition = away;
            foreach (warship_info ship in a.user.warships.Where(w => team.warshipConfig.Any(c => c.warshipId == w.warshipId)))
            {
                ship.isExpedition = away;
            }
        }

        /// <summary>
        /// The level of the fleet's flagship (position 1), 0 without one.
        /// </summary>
        private static int FlagshipLevel(Account a, team_info team)
        {
            warship_config flagship = team.warshipConfig.FirstOrDefault(c => c.position == 1);
            warship_info ship = flagship == null ? null : a.user.warships.FirstOrDefault(w => w.warshipId == flagship.warshipId);
            return ship == null ? 0 : ship.shiplv;
        }

        private static void Schedule(Account a, int seconds)
        {
            Timer timer = null;
            timer = new Timer(state =>
            {
                lock (Server.Gate)
                {
                    Timers.Remove(timer);
                    NotifyDone(a);
                }
                timer.Dispose();
            });
            lock (Server.Gate)
            {
                Timers.Add(timer);
            }
            timer.Change(seconds * 1000L, Timeout.Infinite);
        }

        /// <summary>
        /// Tells the player's open links which fleets are back and wait for their reward.
        /// </summary>
        private static void NotifyDone(Account a)
        {
            long now = DateTimeOffset.Now.ToUnixTimeSeconds();
            byte[] done = a.warZoneTasks.Values.SelectMany(t => t).Where(t => t.team != 0 && t.time <= now).Select(t => t.team).ToArray();
            if (done.Length == 0)
            {
                return;
            }
            foreach (Session session in Session.Open().Where(x => x.Account == a))
            {
                session.Send(ENetMsgId.expedition_execute_complete_notify, new GroupTeamID { Id = done });
            }
        }
    }
}
