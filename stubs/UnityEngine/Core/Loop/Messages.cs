// Stand-in for UnityEngine (Unity engine): finds and calls message methods (Awake, Update, ...) by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Finds message methods by name through reflection, caching per type and name the non-generic
    /// methods declared on the type and its bases below MonoBehaviour, one per override chain. Call
    /// runs the first parameterless match and starts a returned IEnumerator as a coroutine if the
    /// behaviour is alive and active. Send and Invoke prefer a one-parameter method when an
    /// argument is given and use a value type's default for a missing argument. Exceptions thrown
    /// inside are logged, not rethrown.
    /// </summary>
    internal static class Messages
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

        // All methods of that name on the type or its bases (most derived first, overrides once), up to MonoBehaviour.
        private static MethodInfo[] Find(Type type, string name)
        {
            Dictionary<string, MethodInfo[]> byName;
            if (!s_cache.TryGetValue(type, out byName))
            {
                byName = new Dictionary<string, MethodInfo[]>();
                s_cache[type] = byName;
            }
            MethodInfo[] found;
            if (!byName.TryGetValue(name, out found))
            {
                List<MethodInfo> list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(Flags))
                    {
                        if (m.Name == name && !m.IsGenericMethodDefinition && list.Find(x => x.GetBaseDefinition() == m.GetBaseDefinition()) == null)
                        {
                            list.Add(m);
                        }
                    }
                }
                found = list.ToArray();
                byName[name] = found;
            }
            return found;
        }

        internal static bool Has(MonoBehaviour mb, string name)
        {
            return Find(mb.GetType(), name).Length > 0;
        }

        // Calls a message without arguments; a coroutine-shaped message (IEnumerator Start) is started as a coroutine.
        internal static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo[] methods = Find(mb.GetType(), name);
            foreach (MethodInfo m in methods)
            {
                if (m.GetParameters().Length == 0)
                {
                    object result = Run(mb, m, null);
                    IEnumerator routine = result as IEnumerator;
                    if (routine != null && Object.IsAlive(mb) && mb.gameObject.activeInHierarchy)
                    {
                        Coroutines.Start(mb, routine, name);
                    }
                    return;
                }
            }
        }

        // Calls a message with one argument (or none if the method takes none).
        internal static void Call(MonoBehaviour mb, string name, object arg)
        {
            Send(mb, name, arg);
        }

        // SendMessage: true when the behaviour has such a method.
        internal static bool Send(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo[] methods = Find(mb.GetType(), name);
            if (methods.Length == 0)
            {
                return false;
            }
            Invoke(mb, name, arg, arg != null);
            return true;
        }

        // Invokes the named method, with arg when it takes one parameter; returns its result.
        internal static object Invoke(MonoBehaviour mb, string name, object arg, bool hasArg)
        {
            MethodInfo[] methods = Find(mb.GetType(), name);
            MethodInfo best = null;
            foreach (MethodInfo m in methods)
            {
                int n = m.GetParameters().Length;
                if (n == 1 && (hasArg || best == null))
                {
                    best = m;
                }
                else if (n == 0 && (!hasArg || best == null))
                {
                    best = m;
                }
            }
            if (best == null)
            {
                return null;
            }
            ParameterInfo[] ps = best.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                args = new object[] { arg != null ? arg : (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            }
            return Run(mb, best, args);
        }

        private static object Run(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, mb);
                return null;
            }
        }
    }
}
