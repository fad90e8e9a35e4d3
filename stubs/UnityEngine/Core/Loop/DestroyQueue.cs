// Stand-in for UnityEngine (Unity engine): Object.Destroy's delayed destroys, done at the end of a frame (internal).
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class DestroyQueue
    {
        private struct Entry
        {
            internal Object obj;
            internal float due;
        }

        private static readonly List<Entry> s_entries = new List<Entry>();

        internal static void Add(Object obj, float delay)
        {
            Entry e;
            e.obj = obj;
            e.due = Time.time + (delay > 0f ? delay : 0f);
            if (delay <= 0f)
            {
                obj.m_destroyPending = true;
            }
            s_entries.Add(e);
        }

        // Destroys everything that is due by now.
        internal static void Flush()
        {
            List<Entry> due = s_entries.FindAll(e => e.due <= Time.time);
            s_entries.RemoveAll(e => e.due <= Time.time);
            foreach (Entry e in due)
            {
                if (Object.IsAlive(e.obj))
                {
                    e.obj.DestroyNow();
                }
            }
        }

        internal static void Clear()
        {
            s_entries.Clear();
        }
    }
}
