// Stand-in for UnityEngine (Unity engine): finds a type by name over all loaded assemblies (internal).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class TypeFinder
    {
        private static readonly Dictionary<string, Type> s_cache = new Dictionary<string, Type>();
        private static bool s_referencedLoaded;

        // The assemblies the program references may not be loaded yet; load them once.
        private static void LoadReferenced()
        {
            if (s_referencedLoaded)
            {
                return;
            }
            s_referencedLoaded = true;
            Assembly entry = Assembly.GetEntryAssembly();
            if (entry == null)
            {
                return;
            }
            foreach (AssemblyName n in entry.GetReferencedAssemblies())
            {
                try
                {
                    Assembly.Load(n);
                }
                catch (Exception)
                {
                }
            }
        }

        // Full name first ("Ns.Type", "Ns.Outer+Inner"), then a unique simple name.
        internal static Type Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            lock (s_cache)
            {
                Type found;
                if (s_cache.TryGetValue(name, out found))
                {
                    return found;
                }
                found = Type.GetType(name, false);
                LoadReferenced();
                Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
                if (found == null)
                {
                    foreach (Assembly a in assemblies)
                    {
                        found = a.GetType(name, false);
                        if (found != null)
                        {
                            break;
                        }
                    }
                }
                if (found == null && name.IndexOf('.') < 0)
                {
                    foreach (Assembly a in assemblies)
                    {
                        Type[] types;
                        try
                        {
                            types = a.GetTypes();
                        }
                        catch (ReflectionTypeLoadException e)
                        {
                            types = e.Types;
                        }
                        foreach (Type t in types)
                        {
                            if (t != null && t.Name == name && typeof(Object).IsAssignableFrom(t))
                            {
                                found = t;
                                break;
                            }
                        }
                        if (found != null)
                        {
                            break;
                        }
                    }
                }
                if (found != null)
                {
                    s_cache[name] = found;
                }
                return found;
            }
        }
    }
}
