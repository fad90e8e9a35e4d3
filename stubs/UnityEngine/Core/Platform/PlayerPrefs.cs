// Stand-in for UnityEngine (Unity engine): PlayerPrefs, kept in PlayerPrefs.json under Application.persistentDataPath (Save writes it).
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private sealed class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        private static Store s_store;
        private static readonly object s_lock = new object();

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        /// <summary>
        /// Reads PlayerPrefs.json once, on first use after start or Unload; JSON that cannot be
        /// parsed logs a warning and leaves an empty store, which the next Save writes over the
        /// file.
        /// </summary>
        private static Store Data
        {
            get
            {
                if (s_store == null)
                {
                    s_store = new Store();
                    string path = FilePath;
                    if (File.Exists(path))
                    {
                        try
                        {
                            s_store = JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) ?? new Store();
                        }
                        catch (JsonException e)
                        {
                            Debug.LogWarning("PlayerPrefs: unreadable " + path + ": " + e.Message);
                        }
                    }
                }
                return s_store;
            }
        }

        // Forgets what is in memory so the next call reads the file again (PlayerLoop.Reset).
        internal static void Unload()
        {
            lock (s_lock)
            {
                s_store = null;
            }
        }

        private static void Forget(Store d, string key)
        {
            d.ints.Remove(key);
            d.floats.Remove(key);
            d.strings.Remove(key);
        }

        public static void SetInt(string key, int value)
        {
            lock (s_lock)
            {
                Store d = Data;
                Forget(d, key);
                d.ints[key] = value;
            }
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            lock (s_lock)
            {
                int v;
                return Data.ints.TryGetValue(key, out v) ? v : defaultValue;
            }
        }

        public static void SetFloat(string key, float value)
        {
            lock (s_lock)
            {
                Store d = Data;
                Forget(d, key);
                d.floats[key] = value;
            }
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            lock (s_lock)
            {
                float v;
                return Data.floats.TryGetValue(key, out v) ? v : defaultValue;
            }
        }

        public static void SetString(string key, string value)
        {
            lock (s_lock)
            {
                Store d = Data;
                Forget(d, key);
                d.strings[key] = value ?? "";
            }
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            lock (s_lock)
            {
                string v;
                return Data.strings.TryGetValue(key, out v) ? v : defaultValue;
            }
        }

        public static bool HasKey(string key)
        {
            lock (s_lock)
            {
                Store d = Data;
                return d.ints.ContainsKey(key) || d.floats.ContainsKey(key) || d.strings.ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (s_lock)
            {
                Forget(Data, key);
            }
        }

        /// <summary>
        /// Clears only what is in memory; the file keeps its keys until Save writes the empty
        /// store.
        /// </summary>
        public static void DeleteAll()
        {
            lock (s_lock)
            {
                s_store = new Store();
            }
        }

        /// <summary>
        /// Writes only the store in memory, so if nothing has been read or set since start or
        /// Unload, the file is left as it is.
        /// </summary>
        public static void Save()
        {
            lock (s_lock)
            {
                if (s_store == null)
                {
                    return;
                }
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(s_store, Formatting.Indented));
            }
        }
    }
}
