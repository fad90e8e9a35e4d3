using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

namespace Summoner
{
    /// <summary>
    /// Named timers on the real clock. A watcher runs its callback after a delay in milliseconds,
    /// or at a clock time; with repeat it runs again every delay, or every day at that time.
    /// Callbacks run on the main thread from a hidden "TimeWatcher" object's Update, created on
    /// the first AddWatcher. Adding a name that exists replaces that watcher.
    /// </summary>
    public static class TimeWatcher
    {
        private class Watcher
        {
            public long intervalMs;   // 0 for a clock-time watcher
            public bool repeat;
            public DateTime at;       // clock-time watcher: next time to run
            public long dueMs;        // delay watcher: next time to run on the stopwatch
            public Action callback;
        }

        private class Runner : MonoBehaviour
        {
            void Update()
            {
                Tick();
            }
        }

        private static readonly Dictionary<string, Watcher> watchers = new Dictionary<string, Watcher>();
        private static readonly Stopwatch clock = Stopwatch.StartNew();
        private static Runner runner;

        public static void AddWatcher(string name, long delayMs, bool repeat, Action callback)
        {
            Watcher w = new Watcher();
            w.intervalMs = Math.Max(0, delayMs);
            w.repeat = repeat;
            w.dueMs = clock.ElapsedMilliseconds + w.intervalMs;
            w.callback = callback;
            Add(name, w);
        }

        /// <summary>
        /// Runs at the given clock time; with repeat, every day at that time of day. A one-off time
        /// already past runs at the next frame; a daily one already past today starts tomorrow.
        /// </summary>
        public static void AddWatcher(string name, DateTime time, bool repeat, Action callback)
        {
            Watcher w = new Watcher();
            w.repeat = repeat;
            w.at = time;
            if (repeat)
            {
                while (w.at <= DateTime.Now)
                {
                    w.at = w.at.AddDays(1);
                }
            }
            w.callback = callback;
            Add(name, w);
        }

        public static void RemoveWatcher(string name)
        {
            if (name != null)
            {
                watchers.Remove(name);
            }
        }

        public static bool ContainKey(string name)
        {
            return name != null && watchers.ContainsKey(name);
        }

        private static void Add(string name, Watcher w)
        {
            watchers[name] = w;
            if (runner == null)
            {
                GameObject go = new GameObject("TimeWatcher");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<Runner>();
            }
        }

        private static void Tick()
        {
            if (watchers.Count == 0)
            {
                return;
            }
            long nowMs = clock.ElapsedMilliseconds;
            DateTime now = DateTime.Now;
            List<KeyValuePair<string, Watcher>> due = new List<KeyValuePair<string, Watcher>>();
            foreach (KeyValuePair<string, Watcher> pair in watchers)
            {
                Watcher w = pair.Value;
                bool isDue = w.at != default(DateTime) ? w.at <= now : w.dueMs <= nowMs;
                if (isDue)
                {
                    due.Add(pair);
                }
            }
            for (int i = 0; i < due.Count; i++)
            {
                string name = due[i].Key;
                Watcher w = due[i].Value;
                Watcher current;
                // Skipped if removed or replaced by an earlier callback in this frame.
                if (!watchers.TryGetValue(name, out current) || current != w)
                {
                    continue;
                }
                if (!w.repeat)
                {
                    watchers.Remove(name);
                }
                else if (w.at != default(DateTime))
                {
                    while (w.at <= now)
                    {
                        w.at = w.at.AddDays(1);
                    }
                }
                else
                {
                    w.dueMs = nowMs + Math.Max(1, w.intervalMs);
                }
                if (w.callback != null)
                {
                    w.callback();
                }
            }
        }
    }
}
