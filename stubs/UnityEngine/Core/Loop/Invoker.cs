// Stand-in for UnityEngine (Unity engine): MonoBehaviour.Invoke/InvokeRepeating timers, run by the player loop (internal).
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Invoker
    {
        private sealed class Entry
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float due;
            internal float repeat;
            internal bool cancelled;
        }

        private static readonly List<Entry> s_entries = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string method, float delay, float repeat)
        {
            Entry e = new Entry();
            e.owner = owner;
            e.method = method;
            e.due = Time.time + (delay < 0f ? 0f : delay);
            e.repeat = repeat;
            s_entries.Add(e);
        }

        internal static void Cancel(MonoBehaviour owner, string method)
        {
            foreach (Entry e in s_entries.ToArray())
            {
                if (ReferenceEquals(e.owner, owner) && (method == null || e.method == method))
                {
                    e.cancelled = true;
                    s_entries.Remove(e);
                }
            }
        }

        internal static void CancelAll(MonoBehaviour owner)
        {
            Cancel(owner, null);
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            foreach (Entry e in s_entries)
            {
                if (ReferenceEquals(e.owner, owner) && (method == null || e.method == method))
                {
                    return true;
                }
            }
            return false;
        }

        // Calls every timer that is due (in the order they are due).
        internal static void Run()
        {
            List<Entry> due = s_entries.FindAll(e => e.due <= Time.time);
            due.Sort((a, b) => a.due.CompareTo(b.due));
            foreach (Entry e in due)
            {
                if (e.cancelled)
                {
                    continue;
                }
                if (!Object.IsAlive(e.owner))
                {
                    s_entries.Remove(e);
                    continue;
                }
                if (e.repeat > 0f)
                {
                    e.due += e.repeat;
                    if (e.due <= Time.time)
                    {
                        e.due = Time.time + e.repeat;
                    }
                }
                else
                {
                    s_entries.Remove(e);
                }
                if (!Messages.Has(e.owner, e.method))
                {
                    Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
                    continue;
                }
                Messages.Invoke(e.owner, e.method, null, false);
            }
        }

        internal static void Clear()
        {
            s_entries.Clear();
        }
    }
}
