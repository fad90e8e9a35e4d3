/*
 * Tracks asset bundles by name with reference counts, unloads each one when its count falls to
 * zero, and loads bundles in one of two ways. The asynchronous path goes through LoadAssetBundle,
 * which remaps variant names, starts one UnityWebRequest per bundle that is neither loaded nor in
 * flight, and records the manifest's dependency list. Each frame, Update moves finished requests
 * into the loaded dictionary or the error dictionary, then ticks queued operations until they
 * return false. The synchronous path loads the bundle and its dependencies straight from file with
 * AssetBundle.LoadFromFile. The manifest must be set through AssetBundleManifestObject before any
 * non-manifest load, because both variant remapping and dependency lookup read it.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

namespace Summoner
{
    /// <summary>
    /// Pairs a loaded bundle with the number of loads still holding it; it starts at 1 because an
    /// entry is created only by the first load that completes.
    /// </summary>
    public class LoadedAssetBundle
    {
        public AssetBundle m_AssetBundle;
        public int m_ReferencedCount;

        public LoadedAssetBundle(AssetBundle assetBundle)
        {
            m_AssetBundle = assetBundle;
            m_ReferencedCount = 1;
        }
    }

    /// <summary>
    /// AssetBundle 加载卸载统一管理器
    /// </summary>
    public class AssetBundleManager : MonoBehaviour
    {
        private static AssetBundleManager _instance;

        /// <summary>
        /// Null until the manifest operation assigns it through AssetBundleManifestObject.
        /// </summary>
        private AssetBundleManifest m_AssetBundleManifest = null;
        private const string AssetBundleManifestName = "AssetBundleManifest";
        /// <summary>
        /// Preferred variant order, where a lower index wins in RemapVariantName; while the array
        /// is empty no variant matches, so names stay as requested.
        /// </summary>
        private string[] m_Variants = new string[] { };

        private Dictionary<string, LoadedAssetBundle> m_LoadedAssetBundles =
            new Dictionary<string, LoadedAssetBundle>();
        private Dictionary<string, WWW> m_DownloadingWWWs = new Dictionary<string, WWW>();
        /// <summary>
        /// An entry means a request for that bundle name is in flight; Update removes it once the
        /// request errors or completes.
        /// </summary>
        private Dictionary<string, UnityWebRequest> m_DownloadingWebRequest = new Dictionary<string, UnityWebRequest>();

        /// <summary>
        /// Error text per bundle name from failed requests; LoadAssetBundleInternal clears it when
        /// it starts a new request for that name.
        /// </summary>
        private Dictionary<string, string> m_DownloadingErrors = new Dictionary<string, string>();
        /// <summary>
        /// Ticked in list order by Update every frame and dropped as soon as an operation's Update
        /// returns false.
        /// </summary>
        private List<AssetBundleLoadOperation> m_InProgressOperations = new List<AssetBundleLoadOperation>();
        /// <summary>
        /// Dependency names recorded per bundle at load time, read by GetLoadedAssetBundle and
        /// consumed by UnloadDependencies.
        /// </summary>
        private Dictionary<string, string[]> m_Dependencies = new Dictionary<string, string[]>();

        //-----------------下载器--------------
        public AssetBundleManifest AssetBundleManifestObject
        {
            set { m_AssetBundleManifest = value; }
        }
        
        #region 下载/加载 AssetBundle
        /// <summary>
        /// Returns the bundle only when it and every recorded dependency are loaded. It returns
        /// null while anything is still downloading, in which case error is null, or when the
        /// bundle or any dependency failed, in which case error holds that failure's text. Example:
        /// "a" is loaded but its dependency "b" is in flight, so the result is null with a null
        /// error.
        /// </summary>
        public LoadedAssetBundle GetLoadedAssetBundle(string assetBundleName, out string error)
        {
            if (m_DownloadingErrors.TryGetValue(assetBundleName, out error))
                return null;

            LoadedAssetBundle bundle = null;
            m_LoadedAssetBundles.TryGetValue(assetBundleName, out bundle);
            if (bundle == null)
                return null;

            string[] dependencies = null;
            if (!m_Dependencies.TryGetValue(assetBundleName, out dependencies))
                return bundle;

            foreach (var dependency in dependencies)
            {
                if (m_DownloadingErrors.TryGetValue(dependency, out error))
                    return null;

                LoadedAssetBundle dependentBundle;
                m_LoadedAssetBundles.TryGetValue(dependency, out dependentBundle);
                if (dependentBundle == null)
                    return null;
            }
            return bundle;
        }

        /// <summary>
        /// The manifest bundle skips remapping and dependency loading because the manifest is what
        /// supplies both. Dependencies are loaded only when this call started a new request, so
        /// repeating the load of an already loaded bundle raises only that bundle's own count.
        /// </summary>
        protected void LoadAssetBundle(string assetBundleName, bool isLoadingAssetBundleManifest = false)
        {
            if (!isLoadingAssetBundleManifest)
                assetBundleName = RemapVariantName(assetBundleName);
            
            bool isAlreadyProcessed = LoadAssetBundleInternal(assetBundleName,isLoadingAssetBundleManifest);
            if (!isAlreadyProcessed && !isLoadingAssetBundleManifest)
                LoadDependencies(assetBundleName);
        }

        /// <summary>
        /// 查找variant 变种的AB名
        /// </summary>
        /// <param name="assetBundleName"></param>
        /// <returns></returns>
        protected string RemapVariantName(string assetBundleName)
        {
            // Only names listed among the manifest's variant bundles are remapped; any other name
            // is returned unchanged.
            string[] bundlesWithVariant = m_AssetBundleManifest.GetAllAssetBundlesWithVariant();
            if (Array.IndexOf(bundlesWithVariant, assetBundleName) < 0)
                return assetBundleName;

            // The text before the first dot is the base name and the text after it is the variant.
            // Example: with m_Variants {"hd","sd"} and a request for "ui.sd", the candidates are
            // "ui.hd" at index 0 and "ui.sd" at index 1, so "ui.hd" is returned.
            string[] split = assetBundleName.Split('.');

            int bestFit = int.MaxValue;
            int bestFitIndex = -1;

            for (var i = 0; i < bundlesWithVariant.Length; i++)
            {
                string[] curSplit = bundlesWithVariant[i].Split('.');
                if (curSplit[0] != split[0])
                    continue;

                int found = System.Array.IndexOf(m_Variants, curSplit[1]);
                if (found != -1 && found < bestFit)
                {
                    bestFit = found;
                    bestFitIndex = i;
                }
            }

            // Falls back to the requested name when none of its variants appears in m_Variants.
            if (bestFitIndex != -1)
                return bundlesWithVariant[bestFitIndex];
            else
                return assetBundleName;
        }

        /// <summary>
        /// In the editor the path is built under AssetPath.PublishPath, and in a player under the
        /// persistent data path; backslashes become forward slashes before the path is handed to
        /// UnityWebRequest.
        /// </summary>
        private string GetLoadPathAsync(string assetBundleName)
        {
            string loadPath = string.Empty;

            if(AssetPath.IsEditor)
                loadPath = System.IO.Path.Combine(AssetPath.PublishPath, assetBundleName);
            else
                loadPath = System.IO.Path.Combine(CommonFunction.GetPersistentDataPath(), assetBundleName);
            
            loadPath = loadPath.Replace("\\", "/");
            return loadPath;
        }

        /// <summary>
        /// Returns true when no new request was started. If the bundle is already loaded its count
        /// goes up; if it is only in flight the count is left alone, and the entry Update creates
        /// later starts at 1.
        /// </summary>
        protected bool LoadAssetBundleInternal(string assetBundleName, bool isLoadingAssetBundleManifest)
        {
            LoadedAssetBundle bundle = null;
            m_LoadedAssetBundles.TryGetValue(assetBundleName, out bundle);

            if (bundle != null)
            {
                bundle.m_ReferencedCount++;
                return true;
            }

            if (m_DownloadingWebRequest.ContainsKey(assetBundleName))
                return true;
            
            string path = GetLoadPathAsync(assetBundleName);
            // Clears an error left by an earlier failed attempt so GetLoadedAssetBundle does not
            // report it for the new request.
            m_DownloadingErrors.Remove(assetBundleName);
            var www = UnityWebRequest.GetAssetBundle(path);
            // Send only starts the request; Update polls it for completion.
            www.Send();
            m_DownloadingWebRequest.Add(assetBundleName, www);

            return false;
        }

        protected void LoadDependencies(string assetBundleName)
        {
            if (m_AssetBundleManifest == null)
            {
                UDebug.LogError("Please initialize AssetBundleManifest by calling AssetBundleManager.Initialize()");
                return;
            }

            // Get dependecies from the AssetBundleManifest object..
            string[] dependencies = m_AssetBundleManifest.GetAllDependencies(assetBundleName);
            // A bundle with no dependencies gets no entry in m_Dependencies, so there is nothing
            // to wait for in GetLoadedAssetBundle or to release in UnloadDependencies.
            if (dependencies.Length == 0) return;

            // Dependency names are remapped to their preferred variants before they are recorded.
            // Dictionary.Add then requires that no entry already exists for this name, for example
            // one added by LoadDependenciesSync and not yet unloaded.
            for (int i = 0; i < dependencies.Length; ++i)
                dependencies[i] = RemapVariantName(dependencies[i]);

            // Record and load all dependencies.
            m_Dependencies.Add(assetBundleName, dependencies);
            // Calls LoadAssetBundleInternal rather than LoadAssetBundle, so loaded dependencies
            // gain one count, in-flight ones stay unchanged, and nothing recurses further;
            // GetAllDependencies already returns indirect dependencies as well.
            for (int i = 0; i < dependencies.Length; i++)
                LoadAssetBundleInternal(dependencies[i],false);
        }

        /// <summary>
        /// Releases the bundle once, then each of its recorded dependencies once. The dependency
        /// record is dropped even if counts stay above zero.
        /// </summary>
        public void UnloadAssetBundle(string assetBundleName, bool unloadAllLoadedObjects = false)
        {
            UnloadAssetBundleInternal(assetBundleName, unloadAllLoadedObjects);
            UnloadDependencies(assetBundleName,unloadAllLoadedObjects);
        }

        protected void UnloadDependencies(string assetBundleName, bool unloadAllLoadedObjects = false)
        {
            string[] dependencies = null;
            if (!m_Dependencies.TryGetValue(assetBundleName, out dependencies))
                return;

            // Loop dependencies.
            foreach (var dependency in dependencies)
            {    
                UnloadAssetBundleInternal(dependency, unloadAllLoadedObjects);
            }

            m_Dependencies.Remove(assetBundleName);
        }
        
        /// <summary>
        /// Goes through GetLoadedAssetBundle, so nothing is decremented while the bundle has an
        /// error or any of its recorded dependencies is missing or failed. Example: a bundle loaded
        /// twice has count 2, so the first call leaves 1 and the second unloads it and removes the
        /// entry.
        /// </summary>
        protected void UnloadAssetBundleInternal(string assetBundleName, bool unloadAllLoadedObjects = false)
        {
            string error;
            LoadedAssetBundle bundle = GetLoadedAssetBundle(assetBundleName, out error);
            if (bundle == null)
            {
                return;
            }

            if (--bundle.m_ReferencedCount == 0)
            {
                bundle.m_AssetBundle.Unload(unloadAllLoadedObjects);
                m_LoadedAssetBundles.Remove(assetBundleName);
                UDebug.Log("AssetBundle " + assetBundleName + " has been unloaded successfully");
            }
        }

        void Update()
        {
            // Collect all the finished WWs.
            var keysToRemove = new List<string>();
            // Finished requests are collected in keysToRemove and removed after the loop, because
            // a dictionary cannot be changed while it is being enumerated.
            foreach (var keyValue in m_DownloadingWebRequest)
            {
                UnityWebRequest w = keyValue.Value;

                //WWW下载资源错误..
                if (w.isError)
                {
                    // isError is checked before isDone so that a failed request is recorded as an
                    // error and never added as a loaded bundle.
                    m_DownloadingErrors.Add(keyValue.Key, w.error);
                    keysToRemove.Add(keyValue.Key);
                    continue;
                }

                // Loaded assetBundle.
                if (w.isDone)
                {
                    // The bundle comes from the request's DownloadHandlerAssetBundle, and the new
                    // entry starts with a count of 1.
                    m_LoadedAssetBundles.Add(keyValue.Key, new LoadedAssetBundle((w.downloadHandler as DownloadHandlerAssetBundle).assetBundle));
                    keysToRemove.Add(keyValue.Key);
                }
            }

            // Remove the finished WWs.
            foreach (var key in keysToRemove)
                m_DownloadingWebRequest.Remove(key);

            // Update all in progress operations
            for (int i = 0; i < m_InProgressOperations.Count; )
            {
                // The index advances only when the operation is kept, because RemoveAt shifts the
                // later items down into slot i.
                if (!m_InProgressOperations[i].Update())
                    m_InProgressOperations.RemoveAt(i);
                else
                    i++;
            }
        }
        #endregion

        #region 异步资源加载与卸载
        /// <summary>
        /// 加载指定类型的资源
        /// </summary>
        /// <param name="assetBundleName"></param>
        /// <param name="assetName"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName,System.Type type)
        {
            // Starts the bundle load first and then queues the operation. Update handles downloads
            // before ticking operations, so each frame the operation sees bundles finished that
            // frame; the caller polls the returned operation.
            AssetBundleLoadAssetOperation operation = null;
            //AssetBundle 加载
            LoadAssetBundle(assetBundleName);
            //加载资源
            operation = new AssetBundleLoadAssetOperationFull(assetBundleName, assetName, type);
            m_InProgressOperations.Add(operation);

            return operation;
        }
        /// <summary>
        /// 卸载已加载的assetBundle
        /// </summary>
        public void UnloadBundles()
        {
            // Unloads every bundle with Unload(false) regardless of count, so objects already
            // loaded from them stay alive. In-flight requests and recorded errors are left as they
            // are.
            foreach (var b in m_LoadedAssetBundles.Values)
            {
                b.m_AssetBundle.Unload(false);
            }
            m_LoadedAssetBundles.Clear();
            m_Dependencies.Clear();
        }

        #endregion

        #region 同步资源加载
        /// <summary>
        /// 同步加载指定名称的AssetBundle
        /// </summary>
        /// <param name="assetBundleName"></param>
        /// <returns></returns>
        public AssetBundle LoadAssetBundleSync(string assetBundleName)
        {
            // Dependencies are loaded before the bundle itself. This path does no variant
            // remapping, and it raises each dependency's count on every call, even when the bundle
            // was already loaded.
            LoadDependenciesSync(assetBundleName);
            //加载资源
            if (!m_LoadedAssetBundles.ContainsKey(assetBundleName))
            {
                m_LoadedAssetBundles[assetBundleName] = new LoadedAssetBundle(AssetBundle.LoadFromFile(AssetPath.GetAssetBunlePath(assetBundleName)));
            }
            else
            {
                m_LoadedAssetBundles[assetBundleName].m_ReferencedCount++;
            }
            AssetBundle bundle = m_LoadedAssetBundles[assetBundleName].m_AssetBundle;
            return bundle;
        }

        // <summary>
        /// 同步加载依赖项 
        /// </summary>
        /// <param name="assetBundleName"></param>
        protected void LoadDependenciesSync(string assetBundleName)
        {
            // Dependency names are used exactly as the manifest gives them. An existing record is
            // kept, so repeated synchronous loads do not throw on Add.
            if (m_AssetBundleManifest == null)
            {
                UDebug.LogError("Please initialize AssetBundleManifest by calling AssetBundleManager.Initialize()");
                return;
            }
            // Get dependecies from the AssetBundleManifest object..
            string[] dependencies = m_AssetBundleManifest.GetAllDependencies(assetBundleName);
            if (dependencies.Length == 0) return;
            // Record and load all dependencies.
            if (!m_Dependencies.ContainsKey(assetBundleName))
                m_Dependencies.Add(assetBundleName, dependencies);
            for (int i = 0; i < dependencies.Length; i++)
                LoadAssetBundleInternalSync(dependencies[i]);
        }
        /// <summary>   
        /// 加载指定的AseetBundle..
        /// 若已经加载，就引用计数器++
        /// </summary>
        /// <param name="assetBundleName"></param>
        /// <returns></returns>
        protected bool LoadAssetBundleInternalSync(string assetBundleName)
        {
            // Loads from file immediately when the name is not loaded yet and always returns true.
            // It does not consult the in-flight request table.
            LoadedAssetBundle bundle = null;
            m_LoadedAssetBundles.TryGetValue(assetBundleName, out bundle);
            if (bundle != null)
            {
                bundle.m_ReferencedCount++;
                return true;
            }
            m_LoadedAssetBundles[assetBundleName] = new LoadedAssetBundle (AssetBundle.LoadFromFile (AssetPath.GetAssetBunlePath (assetBundleName)));
            return true;
        }
        #endregion

        /// <summary>
        /// Copies the keys before indexing and then unloads every bundle with Unload(false),
        /// ignoring reference counts; the loaded and dependency tables are both cleared.
        /// </summary>
        public static void End()
        {
            //AssetBundle 卸载
            List<string> lst = new List<string>(Instance.m_LoadedAssetBundles.Keys);
            for (int i = 0; i < lst.Count; ++i)
            {
                Instance.m_LoadedAssetBundles[lst[i]].m_AssetBundle.Unload(false);
            }
            Instance.m_LoadedAssetBundles.Clear();
            Instance.m_Dependencies.Clear();
        }
        /// <summary>
        /// Runs End when the application quits.
        /// </summary>
        private void OnApplicationQuit()
        {
            End();
        }

        /// <summary>
        /// Reuses a component already in the scene if one exists; otherwise it creates a new
        /// GameObject that is kept across scene loads with DontDestroyOnLoad.
        /// </summary>
        public static AssetBundleManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<AssetBundleManager>();
                }
                if (_instance == null)
                {
                    var go = new GameObject("AssetBundleManager");
                    _instance = go.AddComponent<AssetBundleManager>();
                    DontDestroyOnLoad(_instance.gameObject);
                }
                return _instance;
            }
        }
        
    }
}
