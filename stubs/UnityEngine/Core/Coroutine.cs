// Stand-in for UnityEngine (Unity engine): Coroutine, the handle StartCoroutine returns.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal string m_methodName;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_done;

        // What it waits on now.
        internal object m_wait;
        internal int m_waitFrame;
        internal int m_waitPass;
        internal float m_resumeAt;

        internal Coroutine()
        {
        }
    }
}
