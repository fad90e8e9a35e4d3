// Stand-in for UnityEngine (Unity engine): Resources, loading from the folder <dataPath>/Resources on disk.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
        private static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();

        internal static string Root
        {
            get { return Path.Combine(Application.dataPath, "Resources"); }
        }

        internal static void ClearCache()
        {
            s_cache.Clear();
            s_prefabs.Clear();
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null)
            {
                return null;
            }
            if (systemTypeInstance == null)
            {
                systemTypeInstance = typeof(Object);
            }
            string key = path.Replace('\\', '/').ToLowerInvariant() + "|" + systemTypeInstance.FullName;
            Object cached;
            if (s_cache.TryGetValue(key, out cached) && Object.IsAlive(cached))
            {
                return cached;
            }
            Object asset = AssetFiles.Load(Root, path, systemTypeInstance, s_prefabs);
            if (asset != null)
            {
                s_cache[key] = asset;
            }
            return asset;
        }

        public static ResourceRequest LoadAsync(string path)
        {
            return LoadAsync(path, typeof(Object));
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return LoadAsync(path, typeof(T));
        }

        // Loads on the next frame of the player loop.
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest request = new ResourceRequest();
            Jobs.Add(() =>
            {
                request.m_asset = Load(path, type);
                request.Complete();
                return true;
            });
            return request;
        }

        public static Object[] LoadAll(string path)
        {
            return LoadAll(path, typeof(Object));
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            Object[] all = LoadAll(path, typeof(T));
            T[] result = new T[all.Length];
            for (int i = 0; i < all.Length; i++)
            {
                result[i] = (T)all[i];
            }
            return result;
        }

        // Everything in the folder (or the single asset at that path) that loads as the type.
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            List<Object> result = new List<Object>();
            List<string> entries = AssetFiles.ListFolder(Root, path);
            if (entries.Count == 0 && AssetFiles.FindFile(Root, path, n => true) != null)
            {
                entries.Add(path);
            }
            foreach (string entry in entries)
            {
                Object o = Load(entry, systemTypeInstance);
                if (o != null && systemTypeInstance.IsInstanceOfType(o))
                {
                    result.Add(o);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// This stub gives whatever Object.FindObjectsOfType gives for the type, whereas Unity's
        /// Resources.FindObjectsOfTypeAll also returns inactive objects and loaded assets, which
        /// Unity's Object.FindObjectsOfType leaves out.
        /// </summary>
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            return Object.FindObjectsOfType(type);
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return Object.FindObjectsOfType<T>();
        }

        public static T GetBuiltinResource<T>(string path) where T : Object
        {
            return (T)AssetFiles.Load(null, path, typeof(T), null);
        }

        // Forgets a loaded asset (a later Load makes a new one).
        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (KeyValuePair<string, Object> kv in new List<KeyValuePair<string, Object>>(s_cache))
            {
                if (ReferenceEquals(kv.Value, assetToUnload))
                {
                    s_cache.Remove(kv.Key);
                }
            }
        }

        /// <summary>
        /// In this stub nothing is unloaded: the operation only completes through a queued job.
        /// Unity instead frees the assets that are no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            Jobs.Add(() =>
            {
                op.Complete();
                return true;
            });
            return op;
        }
    }
}
