// Stand-in for UnityEngine (Unity engine): runs coroutines in the phases of the player loop (internal).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Coroutines
    {
        internal enum Phase
        {
            Fixed,
            Update,
            EndOfFrame
        }

        private static readonly List<Coroutine> s_running = new List<Coroutine>();
        private static int s_pass;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine c = new Coroutine();
            c.m_owner = owner;
            c.m_routine = routine;
            c.m_methodName = methodName;
            c.m_stack.Push(routine);
            s_running.Add(c);
            Step(c);
            return c;
        }

        // Runs the routine until it yields something to wait on, or ends.
        private static void Step(Coroutine c)
        {
            while (!c.m_done)
            {
                if (c.m_stack.Count == 0)
                {
                    Finish(c);
                    return;
                }
                IEnumerator top = c.m_stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, c.m_owner);
                    Finish(c);
                    return;
                }
                if (c.m_done)
                {
                    return;
                }
                if (!more)
                {
                    c.m_stack.Pop();
                    continue;
                }
                object current = top.Current;
                IEnumerator nested = current as IEnumerator;
                if (nested != null)
                {
                    c.m_stack.Push(nested);
                    continue;
                }
                c.m_wait = current;
                c.m_waitFrame = Time.frameCount;
                c.m_waitPass = s_pass;
                WaitForSeconds wfs = current as WaitForSeconds;
                if (wfs != null)
                {
                    c.m_resumeAt = Time.time + wfs.m_Seconds;
                }
                return;
            }
        }

        private static void Finish(Coroutine c)
        {
            c.m_done = true;
            c.m_stack.Clear();
            c.m_wait = null;
            s_running.Remove(c);
        }

        // Resumes every coroutine whose wait ends in this phase.
        internal static void Run(Phase phase)
        {
            s_pass++;
            int pass = s_pass;
            Coroutine[] snapshot = s_running.ToArray();
            foreach (Coroutine c in snapshot)
            {
                if (c.m_done || c.m_waitPass >= pass)
                {
                    continue;
                }
                if (!Object.IsAlive(c.m_owner) || !c.m_owner.gameObject.activeInHierarchy)
                {
                    Finish(c);
                    continue;
                }
                if (Ready(c, phase))
                {
                    Step(c);
                }
            }
        }

        private static bool Ready(Coroutine c, Phase phase)
        {
            object w = c.m_wait;
            if (w is WaitForEndOfFrame)
            {
                return phase == Phase.EndOfFrame;
            }
            if (w is WaitForFixedUpdate)
            {
                return phase == Phase.Fixed;
            }
            if (phase != Phase.Update || Time.frameCount <= c.m_waitFrame)
            {
                return false;
            }
            if (w is WaitForSeconds)
            {
                return Time.time >= c.m_resumeAt;
            }
            AsyncOperation op = w as AsyncOperation;
            if (op != null)
            {
                return op.isDone;
            }
            Coroutine other = w as Coroutine;
            if (other != null)
            {
                return other.m_done;
            }
            return true;
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in s_running.ToArray())
            {
                if (ReferenceEquals(c.m_owner, owner) && c.m_routine == routine)
                {
                    Finish(c);
                }
            }
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && ReferenceEquals(routine.m_owner, owner))
            {
                Finish(routine);
            }
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in s_running.ToArray())
            {
                if (ReferenceEquals(c.m_owner, owner) && c.m_methodName == methodName)
                {
                    Finish(c);
                }
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_running.ToArray())
            {
                if (ReferenceEquals(c.m_owner, owner))
                {
                    Finish(c);
                }
            }
        }

        internal static void Clear()
        {
            foreach (Coroutine c in s_running.ToArray())
            {
                Finish(c);
            }
            s_running.Clear();
        }
    }
}
