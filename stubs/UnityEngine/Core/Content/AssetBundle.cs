// Stand-in for UnityEngine (Unity engine): AssetBundle — a bundle is a folder on disk; assets load like Resources
// (view files, text files, blank placeholders). A bundle file that is no folder loads with only placeholders.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private static readonly List<AssetBundle> s_loaded = new List<AssetBundle>();

        private string m_folder;
        private string m_path;
        private readonly Dictionary<string, GameObject> m_prefabs = new Dictionary<string, GameObject>();
        private readonly Dictionary<string, Object> m_assets = new Dictionary<string, Object>();

        public bool isStreamedSceneAssetBundle
        {
            // Always false in this stub, while Unity returns true for a bundle built from scenes,
            // whose scene paths GetAllScenePaths would then list.
            get { return false; }
        }

        public Object mainAsset
        {
            get { return null; }
        }

        internal static AssetBundle Open(string path, string folder)
        {
            AssetBundle b = new AssetBundle();
            b.m_path = path;
            b.m_folder = folder;
            b.name = path != null ? Path.GetFileName(path.TrimEnd('/', '\\')) : "";
            // Unity refuses to load a bundle whose content is already loaded, and returns null;
            // here the same path may be opened again and appears in the loaded list once per open.
            s_loaded.Add(b);
            return b;
        }

        public static AssetBundle LoadFromFile(string path)
        {
            return LoadFromFile(path, 0u, 0ul);
        }

        public static AssetBundle LoadFromFile(string path, uint crc)
        {
            return LoadFromFile(path, crc, 0ul);
        }

        public static AssetBundle LoadFromFile(string path, uint crc, ulong offset)
        {
            // crc and offset are never used here, while Unity checks the content against a nonzero
            // CRC and starts reading the file at the offset.
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            if (path.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                path = path.Substring(7);
            }
            path = ApkPaths.ToLocal(path);
            if (Directory.Exists(path))
            {
                return Open(path, path);
            }
            if (File.Exists(path))
            {
                return Open(path, null);
            }
            Debug.LogError("Unable to open archive file: " + path);
            return null;
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            return LoadFromFileAsync(path, 0u, 0ul);
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc)
        {
            return LoadFromFileAsync(path, crc, 0ul);
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc, ulong offset)
        {
            AssetBundleCreateRequest request = new AssetBundleCreateRequest();
            Jobs.Add(() =>
            {
                request.m_bundle = LoadFromFile(path, crc, offset);
                request.Complete();
                return true;
            });
            return request;
        }

        // Bytes are no folder: the bundle holds only placeholders.
        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            return LoadFromMemory(binary, 0u);
        }

        public static AssetBundle LoadFromMemory(byte[] binary, uint crc)
        {
            return binary == null ? null : Open(null, null);
        }

        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
        {
            return LoadFromMemoryAsync(binary, 0u);
        }

        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary, uint crc)
        {
            AssetBundleCreateRequest request = new AssetBundleCreateRequest();
            Jobs.Add(() =>
            {
                request.m_bundle = LoadFromMemory(binary, crc);
                request.Complete();
                return true;
            });
            return request;
        }

        public static AssetBundle[] GetAllLoadedAssetBundles()
        {
            return s_loaded.ToArray();
        }

        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            foreach (AssetBundle b in s_loaded.ToArray())
            {
                b.Unload(unloadAllObjects);
            }
        }

        // ---- assets ----

        // The path (relative to the folder, no extension) of the asset called name, or null.
        private string Locate(string assetName)
        {
            return m_folder != null ? AssetFiles.Locate(m_folder, assetName, null) : null;
        }

        private AssetBundleManifest LoadManifest()
        {
            string file = m_folder != null ? AssetFiles.FindFile(m_folder, "AssetBundleManifest", n => true) : null;
            if (file == null && m_path != null && File.Exists(m_path.TrimEnd('/', '\\') + ".manifest"))
            {
                file = m_path.TrimEnd('/', '\\') + ".manifest";
            }
            return AssetBundleManifest.Parse(file != null ? File.ReadAllText(file) : "");
        }

        public Object LoadAsset(string name)
        {
            return LoadAsset(name, typeof(Object));
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return LoadAsset(name, typeof(T)) as T;
        }

        public Object LoadAsset(string name, Type type)
        {
            if (m_destroyed || name == null)
            {
                return null;
            }
            if (type == null)
            {
                type = typeof(Object);
            }
            string key = name.ToLowerInvariant() + "|" + type.FullName;
            Object cached;
            if (m_assets.TryGetValue(key, out cached) && Object.IsAlive(cached))
            {
                return cached;
            }
            Object asset;
            if (type == typeof(AssetBundleManifest))
            {
                asset = LoadManifest();
            }
            else
            {
                string rel = Locate(name);
                // Unity returns null for a name the bundle does not hold, but this load still
                // gives a blank placeholder named after the leaf for GameObject, component and
                // most other types; only a TextAsset load falls to null.
                asset = AssetFiles.Load(m_folder, rel ?? AssetFiles.LeafName(name), type, m_prefabs);
            }
            if (asset != null)
            {
                m_assets[key] = asset;
            }
            return asset;
        }

        public AssetBundleRequest LoadAssetAsync(string name)
        {
            return LoadAssetAsync(name, typeof(Object));
        }

        public AssetBundleRequest LoadAssetAsync<T>(string name)
        {
            return LoadAssetAsync(name, typeof(T));
        }

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            AssetBundleRequest request = new AssetBundleRequest();
            Jobs.Add(() =>
            {
                request.m_asset = LoadAsset(name, type);
                request.m_all = request.m_asset != null ? new Object[] { request.m_asset } : new Object[0];
                request.Complete();
                return true;
            });
            return request;
        }

        public Object[] LoadAssetWithSubAssets(string name)
        {
            return LoadAssetWithSubAssets(name, typeof(Object));
        }

        public T[] LoadAssetWithSubAssets<T>(string name) where T : Object
        {
            Object[] all = LoadAssetWithSubAssets(name, typeof(T));
            T[] result = new T[all.Length];
            Array.Copy(all, result, all.Length);
            return result;
        }

        // A sprite atlas is a folder of the bundle named after it: its sub-assets are a sprite for each
        // image in the folder, named after the image.
        public Object[] LoadAssetWithSubAssets(string name, Type type)
        {
            string atlas = m_folder != null && name != null ? Path.Combine(m_folder, name) : null;
            if (atlas != null && Directory.Exists(atlas) && type.IsAssignableFrom(typeof(Sprite)))
            {
                List<Object> sprites = new List<Object>();
                foreach (string file in Directory.GetFiles(atlas))
                {
                    sprites.Add(LoadAsset(name + "/" + Path.GetFileNameWithoutExtension(file), typeof(Sprite)));
                }
                return sprites.ToArray();
            }
            Object asset = LoadAsset(name, type);
            return asset != null ? new Object[] { asset } : new Object[0];
        }

        public Object[] LoadAllAssets()
        {
            return LoadAllAssets(typeof(Object));
        }

        public T[] LoadAllAssets<T>() where T : Object
        {
            Object[] all = LoadAllAssets(typeof(T));
            T[] result = new T[all.Length];
            Array.Copy(all, result, all.Length);
            return result;
        }

        public Object[] LoadAllAssets(Type type)
        {
            List<Object> result = new List<Object>();
            foreach (string assetName in GetAllAssetNames())
            {
                Object o = LoadAsset(assetName, type);
                if (o != null && type.IsInstanceOfType(o))
                {
                    result.Add(o);
                }
            }
            return result.ToArray();
        }

        public AssetBundleRequest LoadAllAssetsAsync()
        {
            AssetBundleRequest request = new AssetBundleRequest();
            Jobs.Add(() =>
            {
                request.m_all = LoadAllAssets();
                request.m_asset = request.m_all.Length > 0 ? request.m_all[0] : null;
                request.Complete();
                return true;
            });
            return request;
        }

        public bool Contains(string name)
        {
            return Locate(name) != null;
        }

        // Relative paths of the files in the folder, lower case, as Unity lists asset names.
        public string[] GetAllAssetNames()
        {
            List<string> names = new List<string>();
            if (m_folder == null || !Directory.Exists(m_folder))
            {
                return names.ToArray();
            }
            foreach (string file in Directory.GetFiles(m_folder, "*", SearchOption.AllDirectories))
            {
                string rel = Path.GetRelativePath(m_folder, file).Replace('\\', '/');
                if (Path.GetFileNameWithoutExtension(rel) == "AssetBundleManifest")
                {
                    continue;
                }
                if (AssetFiles.IsView(rel))
                {
                    rel = rel.Substring(0, rel.Length - ViewFile.Suffix.Length) + ".prefab";
                }
                // Unity reports each name as its project path beginning with assets/, while here
                // the names are relative to the bundle folder, with view files listed as .prefab.
                names.Add(rel.ToLowerInvariant());
            }
            names.Sort(StringComparer.Ordinal);
            return names.ToArray();
        }

        public string[] GetAllScenePaths()
        {
            return new string[0];
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object o in m_assets.Values)
                {
                    if (Object.IsAlive(o))
                    {
                        o.DestroyNow();
                    }
                }
            }
            m_assets.Clear();
            m_prefabs.Clear();
            s_loaded.Remove(this);
            m_destroyed = true;
        }
    }
}
