// Stand-in for UnityEngine (Unity engine): AsyncOperation, a background job whose isDone a coroutine can wait on.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private bool m_isDone;
        private Action<AsyncOperation> m_completed;

        public bool isDone
        {
            get { return m_isDone; }
        }

        // A scene load held back by allowSceneActivation = false stops at 0.9, as in Unity.
        internal float m_progress;

        public virtual float progress
        {
            get { return m_isDone ? 1f : m_progress; }
        }

        public int priority { get; set; }

        public bool allowSceneActivation { get; set; } = true;

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (m_isDone)
                {
                    value(this);
                }
                else
                {
                    m_completed += value;
                }
            }
            remove
            {
                m_completed -= value;
            }
        }

        // Marks the job done and tells the listeners (called from the player loop).
        internal void Complete()
        {
            if (m_isDone)
            {
                return;
            }
            m_isDone = true;
            Action<AsyncOperation> c = m_completed;
            m_completed = null;
            if (c != null)
            {
                try
                {
                    c(this);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
