// Stand-in for UnityEngine (Unity engine): MonoBehaviour, the base of game scripts; messages are found by reflection.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken;
        internal bool m_onEnabled;
        internal bool m_started;

        /// <summary>
        /// Only stored in this stub, unlike Unity, where setting it to false skips the GUI layout
        /// phase for this behaviour's OnGUI.
        /// </summary>
        public bool useGUILayout { get; set; } = true;

        /// <summary>
        /// Only stored in this stub, unlike Unity, where setting it lets the script run in edit
        /// mode in the editor.
        /// </summary>
        public bool runInEditMode { get; set; }

        public static void print(object message)
        {
            Debug.Log(message);
        }

        // Brings the behaviour in line with its object's activity: Awake once, then OnEnable/OnDisable.
        internal void RefreshState()
        {
            if (m_destroyed || m_gameObject == null || !m_gameObject.IsLive)
            {
                return;
            }
            if (!m_awoken && m_gameObject.activeInHierarchy)
            {
                m_awoken = true;
                PlayerLoop.Register(this);
                Messages.Call(this, "Awake");
                if (m_destroyed || m_gameObject.m_destroyed)
                {
                    return;
                }
            }
            bool active = m_gameObject.activeInHierarchy;
            bool shouldRun = active && enabled && m_awoken;
            if (shouldRun && !m_onEnabled)
            {
                m_onEnabled = true;
                Messages.Call(this, "OnEnable");
            }
            else if (!shouldRun && m_onEnabled)
            {
                m_onEnabled = false;
                Messages.Call(this, "OnDisable");
            }
            if (!active)
            {
                Coroutines.StopAll(this);
            }
        }

        internal override void OnEnabledChanged()
        {
            RefreshState();
        }

        internal override void OnDestroying()
        {
            if (m_onEnabled)
            {
                m_onEnabled = false;
                Messages.Call(this, "OnDisable");
            }
            Coroutines.StopAll(this);
            Invoker.CancelAll(this);
            if (m_awoken)
            {
                Messages.Call(this, "OnDestroy");
            }
            PlayerLoop.Unregister(this);
        }

        // ---- coroutines ----

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new System.NullReferenceException("routine is null");
            }
            if (m_gameObject == null || !m_gameObject.activeInHierarchy || m_destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            IEnumerator routine = Messages.Invoke(this, methodName, value, true) as IEnumerator;
            if (routine == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            if (m_gameObject == null || !m_gameObject.activeInHierarchy || m_destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine, methodName);
        }

        [System.Obsolete("StartCoroutine_Auto has been deprecated. Use StartCoroutine instead (UnityUpgradable)")]
        public Coroutine StartCoroutine_Auto(IEnumerator routine)
        {
            return StartCoroutine(routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Coroutines.Stop(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Coroutines.Stop(this, routine);
        }

        public void StopCoroutine(string methodName)
        {
            Coroutines.Stop(this, methodName);
        }

        public void StopAllCoroutines()
        {
            Coroutines.StopAll(this);
        }

        // ---- invoke ----

        public void Invoke(string methodName, float time)
        {
            Invoker.Add(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Invoker.Add(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            Invoker.CancelAll(this);
        }

        public void CancelInvoke(string methodName)
        {
            Invoker.Cancel(this, methodName);
        }

        public bool IsInvoking()
        {
            return Invoker.IsInvoking(this, null);
        }

        public bool IsInvoking(string methodName)
        {
            return Invoker.IsInvoking(this, methodName);
        }
    }
}
