// Stand-in for UnityEngine (Unity engine): ScriptableObject, a data asset; CreateInstance calls its Awake and OnEnable.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public ScriptableObject()
        {
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            return CreateInstance(type, null);
        }

        // A loaded asset: its data (fill) is in place before Awake and OnEnable.
        internal static ScriptableObject CreateInstance(Type type, Action<ScriptableObject> fill)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            if (fill != null)
            {
                fill(so);
            }
            so.SendMessageToSelf("Awake");
            so.SendMessageToSelf("OnEnable");
            return so;
        }

        public static ScriptableObject CreateInstance(string className)
        {
            Type type = TypeFinder.Find(className);
            return type != null && typeof(ScriptableObject).IsAssignableFrom(type) ? CreateInstance(type) : null;
        }

        internal override void DestroyNow()
        {
            if (!m_destroyed)
            {
                SendMessageToSelf("OnDisable");
                SendMessageToSelf("OnDestroy");
            }
            base.DestroyNow();
        }

        private void SendMessageToSelf(string message)
        {
            for (Type t = GetType(); t != null && t != typeof(ScriptableObject); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    try
                    {
                        m.Invoke(this, null);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.LogException(e.InnerException ?? e);
                    }
                    return;
                }
            }
        }
    }
}
