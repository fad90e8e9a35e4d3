// Stand-in for UnityEngine (Unity engine): work that finishes on the player loop — async loads, web requests (internal).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Jobs
    {
        private static readonly List<Func<bool>> s_jobs = new List<Func<bool>>();

        // The job is polled once a frame (at its start) until it returns true.
        internal static void Add(Func<bool> job)
        {
            lock (s_jobs)
            {
                s_jobs.Add(job);
            }
        }

        internal static void Poll()
        {
            Func<bool>[] jobs;
            lock (s_jobs)
            {
                jobs = s_jobs.ToArray();
            }
            foreach (Func<bool> job in jobs)
            {
                bool done;
                try
                {
                    done = job();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                }
                if (done)
                {
                    lock (s_jobs)
                    {
                        s_jobs.Remove(job);
                    }
                }
            }
        }

        internal static void Clear()
        {
            lock (s_jobs)
            {
                s_jobs.Clear();
            }
        }
    }
}
