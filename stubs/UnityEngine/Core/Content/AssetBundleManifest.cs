// Stand-in for UnityEngine (Unity engine): AssetBundleManifest, read from a plain file: JSON {"bundle":["dependency",...]}
// or Unity's text .manifest layout (AssetBundleInfos / Info_n / Name / Dependencies / Dependency_n).
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public class AssetBundleManifest : Object
    {
        private readonly List<string> m_bundles = new List<string>();
        private readonly Dictionary<string, List<string>> m_dependencies = new Dictionary<string, List<string>>();

        internal static AssetBundleManifest Parse(string text)
        {
            AssetBundleManifest m = new AssetBundleManifest();
            m.name = "AssetBundleManifest";
            text = text ?? "";
            if (text.TrimStart().StartsWith("{"))
            {
                Dictionary<string, List<string>> map = JsonConvert.DeserializeObject<Dictionary<string, List<string>>>(text);
                if (map != null)
                {
                    foreach (KeyValuePair<string, List<string>> kv in map)
                    {
                        m.Add(kv.Key);
                        m.m_dependencies[kv.Key].AddRange(kv.Value ?? new List<string>());
                    }
                }
                return m;
            }
            string current = null;
            using (StringReader reader = new StringReader(text))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string t = line.Trim();
                    if (t.StartsWith("Name:"))
                    {
                        current = t.Substring(5).Trim();
                        m.Add(current);
                    }
                    else if (t.StartsWith("Dependency_") && current != null)
                    {
                        int colon = t.IndexOf(':');
                        if (colon > 0)
                        {
                            m.m_dependencies[current].Add(t.Substring(colon + 1).Trim());
                        }
                    }
                }
            }
            return m;
        }

        private void Add(string bundle)
        {
            if (!m_dependencies.ContainsKey(bundle))
            {
                m_bundles.Add(bundle);
                m_dependencies[bundle] = new List<string>();
            }
        }

        public string[] GetAllAssetBundles()
        {
            return m_bundles.ToArray();
        }

        // Bundle variants are not recorded in the plain file: none.
        public string[] GetAllAssetBundlesWithVariant()
        {
            return new string[0];
        }

        public string[] GetDirectDependencies(string assetBundleName)
        {
            List<string> deps;
            return m_dependencies.TryGetValue(assetBundleName, out deps) ? deps.ToArray() : new string[0];
        }

        // All dependencies, also those of dependencies.
        public string[] GetAllDependencies(string assetBundleName)
        {
            List<string> result = new List<string>();
            Stack<string> todo = new Stack<string>();
            todo.Push(assetBundleName);
            while (todo.Count > 0)
            {
                List<string> deps;
                if (!m_dependencies.TryGetValue(todo.Pop(), out deps))
                {
                    continue;
                }
                foreach (string d in deps)
                {
                    if (d != assetBundleName && !result.Contains(d))
                    {
                        result.Add(d);
                        todo.Push(d);
                    }
                }
            }
            return result.ToArray();
        }
    }
}
