/*
 * Keeps one cache of loaded AssetBundles keyed by lowercase bundle name, with a reference count
 * for each bundle. GetAssetBundle loads every dependency the manifest lists and then the bundle
 * itself, and adds one reference to each. UnLoad walks the same dependency list and removes one
 * reference from each. A bundle is unloaded only when its count drops from one. The manifest is
 * read on the first dependency lookup and then kept for the life of the component.
 */
using System.Collections.Generic;
using UnityEngine;

public class AssetBundleManager : MonoBehaviour {

    private AssetBundleManifest manifest;
    /// <summary>
    /// Both dictionaries share the same keys: entries are added together, removed together and
    /// cleared together.
    /// </summary>
    private Dictionary<string, AssetBundle> assetBundleDic = new Dictionary<string, AssetBundle>();
    /// <summary>
    /// Counts are ushort, so incrementing past 65535 wraps to zero in C#'s default unchecked
    /// context.
    /// </summary>
    private Dictionary<string, ushort> assetCountDic = new Dictionary<string, ushort>();

    private static AssetBundleManager instance = null;
    /// <summary>
    /// Instance.
    /// </summary>
    public static AssetBundleManager Instance
    {
        get
        {
            // A manager already in the scene is reused as is. Only the one created below is kept
            // across scene loads.
            if (instance == null)
            {
                instance = GameObject.FindObjectOfType<AssetBundleManager>();
            }
            if (instance == null)
            {
                instance = new GameObject("AssetBundleManager").AddComponent<AssetBundleManager>();
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }

    string[] GetDependencies(string bundleName) {
        if (manifest == null) {
            AssetBundle mainAssetBundle = AssetBundle.LoadFromFile(AssetConfig.runningPath + "AssetsResources");
            manifest = mainAssetBundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
            // Unload(false) drops the main bundle but leaves the loaded manifest object usable.
            mainAssetBundle.Unload(false);
        }
        return manifest.GetAllDependencies(bundleName);
    }

    /// <summary>
    /// 从缓存中获取AssetBundle
    /// </summary>
    public AssetBundle GetAssetBundle(string bundleName) {
        AssetBundle ab = null;
        // The lookup uses the name as passed, while entries are stored lowercased, so a name with
        // capitals misses here and goes through LoadFromFile. A hit returns the cached bundle
        // without adding a reference.
        assetBundleDic.TryGetValue(bundleName, out ab);
        if (ab == null) {
            ab = LoadFromFile(bundleName);
        }
        return ab;
    }

    /// <summary>
    /// 加载AssetBundle
    /// </summary>
    AssetBundle LoadFromFile(string bundleName) {
        AssetBundle ab = null;
        try {
            bundleName = bundleName.ToLower();
            // Example: if A depends on B, the first load of A leaves both at count 1. Later
            // loading C, which also depends on B, raises B to 2.
            string[] dependencies = GetDependencies(bundleName);
            for (int i = 0; i < dependencies.Length; i++) {
                LoadAssetBundleFromFile(dependencies[i]);
            }
            ab = LoadAssetBundleFromFile(bundleName);
        } catch (System.Exception ex) {
            UDebug.LogError(ex.ToString());
            return null;
        }
        return ab;
    }

    /// <summary>
    /// 加载assetbundle
    /// </summary>
    AssetBundle LoadAssetBundleFromFile(string bundleName)
    {
        AssetBundle ab = null;
        assetBundleDic.TryGetValue(bundleName, out ab);
        if (ab == null) {
            ab = AssetBundle.LoadFromFile(AssetConfig.runningPath + bundleName);
            // If LoadFromFile returns null, nothing is stored, so a later load tries the file
            // again.
            if (ab != null) {
                assetBundleDic.Add(bundleName, ab);
                assetCountDic.Add(bundleName, 1);
            }
        } else {
            assetCountDic[bundleName] += 1;
        }
        return ab;
    }
    
    /// <summary>
    /// 卸载bundle
    /// </summary>
    public void UnLoad(string bundleName, bool unloadAll)
    {
        bundleName = bundleName.ToLower();
        AssetBundle ab = null;
        assetBundleDic.TryGetValue(bundleName, out ab);
        if (ab != null) {
            // Dependencies are released in the same order LoadFromFile acquired them, one
            // reference each, so the counts balance.
            string[] dependencies = GetDependencies(bundleName);
            for (int i = 0; i < dependencies.Length; i++) {
                UnloadAssetBundle(dependencies[i], unloadAll);
            }
            UnloadAssetBundle(bundleName, unloadAll);
        } else {
            UDebug.LogWarning(string.Format("AssetBundle：{0} has never been loaded!", bundleName));
        }
    }

    void UnloadAssetBundle(string bundleName, bool unloadAll = true)
    {
        AssetBundle ab = null;
        assetBundleDic.TryGetValue(bundleName, out ab);
        if (ab != null) {
            // count holds the value before the decrement. When it was 1 both entries are removed,
            // so that decrement is discarded. Unload(true) also destroys objects loaded from the
            // bundle.
            ushort count = assetCountDic[bundleName];
            assetCountDic[bundleName] -= 1;
            if (count == 1) {
                assetCountDic.Remove(bundleName);
                assetBundleDic.Remove(bundleName);
                ab.Unload(unloadAll);
            }
        }
    }

    public void UnloadAllAssetBundle() {
        // Ignores reference counts and unloads every cached bundle with Unload(true). Unity's null
        // check skips bundles already destroyed. The manifest stays loaded.
        foreach (KeyValuePair<string,AssetBundle> kp in assetBundleDic) {
            if (kp.Value == null) {
                continue;
            }
            kp.Value.Unload(true);
        }
        assetBundleDic.Clear();
        assetCountDic.Clear();
    }
}
