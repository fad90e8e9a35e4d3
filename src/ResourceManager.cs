/*
 * Loads assets from AssetBundles through AssetBundleManager and keeps two static tables keyed by
 * full path: the loaded object, and how many times it was handed out. LoadAsset and its wrappers
 * fill both tables. UnloadAsset counts down and releases the bundle or object at zero, and
 * UnloadAllAsset empties everything at once. When AssetConfig.UseAssetBundle is false, the loaders
 * return null unless the path is already cached. Config text loading, shader rebinding and the
 * unpack check are separate helpers driven by the same flag.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.IO;

public class ResourceManager
{
	private static Dictionary<string, Object> assetObjDic = new Dictionary<string, Object>();
	/// <summary>
	/// A path can sit in assetObjDic with no count. LoadAllAsset causes this, and UnloadAsset
	/// handles that case separately.
	/// </summary>
	private static Dictionary<string, int> assetNumDic = new Dictionary<string, int>();

	#region 加载方式
	/// <summary>
	/// 加载
	/// </summary>
	public static Object LoadAsset(string path, System.Type type, string ext)
	{
		Object asset = null;
        if (assetObjDic.TryGetValue(path, out asset))
		{
			int count;
			// TryGetValue leaves count at 0 when the path has no count, so a path cached by
			// LoadAllAsset starts counting at 1 here.
			assetNumDic.TryGetValue(path, out count);
			assetNumDic[path] = count + 1;
			return asset;
		}

        if (AssetConfig.UseAssetBundle)
		{
            // The asset name is the segment after the last slash: "Prefabs/warship/s01" loads
            // "s01". A path with no slash is used whole, because LastIndexOf gives -1.
            string prefabName = path.Substring(path.LastIndexOf("/") + 1);

            AssetBundle bundle = AssetBundleManager.Instance.GetAssetBundle(path);

            if (bundle == null)
            {
                return null;
            }
            asset = bundle.LoadAsset(prefabName, type);

			if (asset != null)
			{
				// Only a found asset is cached and counted. A miss is logged and looked up in the
				// bundle again on the next call.
				assetObjDic.Add(path, asset);
				assetNumDic.Add(path, 1);
            }
            else
            {
                UDebug.LogError(string.Format("{0} is not exist !" , path));
            }
        }

        return asset;
	}

    public static UnityEngine.Object LoadPrefab(string path)
    {
        // Backslashes become forward slashes so paths written either way map to the same cache
        // key.
        path = path.Replace("\\", "/");
        UnityEngine.Object prefab = LoadAsset(path, typeof(GameObject), ".prefab");

        return prefab;
    }

    public static UnityEngine.Object LoadSpine(string path)
    {
        UnityEngine.Object skeletonDataAsset = LoadAsset(path, typeof(Spine.Unity.SkeletonDataAsset), ".asset");

        return skeletonDataAsset;
    }
	
	public static Object[] LoadAllAsset(string path, System.Type type, string ext)
	{
		Object[] assets = null;

		if (AssetConfig.UseAssetBundle)
		{
			AssetBundle bundle = AssetBundleManager.Instance.GetAssetBundle(path);

			if (bundle == null)
			{
				return null;
			}

			// Stores the bundle's main asset without a count, so UnloadAsset takes its no-count
			// branch for this path.
			if (!assetObjDic.ContainsKey(path))
			{
				assetObjDic.Add(path, bundle.mainAsset);
			}
			assets = bundle.LoadAllAssets();
		}

		return assets;
	}

	private static AssetBundle cachedConfig;
	public static Object LoadConfig(string name, System.Type type)
	{
		Object asset = null;

		if (AssetConfig.UseAssetBundle)
		{
			if (cachedConfig == null)
			{
				cachedConfig = AssetBundleManager.Instance.GetAssetBundle(GetConfigBundlePath());
			}

			// The config bundle is fetched once into cachedConfig and reused. Example:
			// "Config/Item" is looked up as "Item.txt".
			asset = cachedConfig.LoadAsset(name.Replace("Config/", string.Empty) + ".txt", type);
		}

		return asset;
	}

	static string GetConfigBundlePath()
	{
		var path = AssetConfig.configBundle;
		
		return path;
	}

	public static void ResetShader(UnityEngine.Object obj)
	{
		List<Material> mats = new List<Material>();
		if (obj is Material)
		{
			Material mat = obj as Material;
			mats.Add(mat);	
		}
		else if (obj is GameObject)
		{
			GameObject go = obj as GameObject;
			
			Renderer[] renders = go.GetComponentsInChildren<Renderer> ();
			if (renders != null)
			{
				foreach (Renderer d in renders) 
				{
                    Material[] materials = d.sharedMaterials;
                    foreach (Material m in materials)
					{
						mats.Add(m);
					}
				}
			}

			UnityEngine.UI.Image[] imges = go.GetComponentsInChildren<UnityEngine.UI.Image>();
			foreach (UnityEngine.UI.Image img in imges)
			{
				Material mat = img.material;
				if (mat != null)
				{
					mats.Add(mat);
				}
			}
		}

		for (int i = 0; i < mats.Count; i++)
		{
			Material m = mats[i];
			if (null == m)
			{
				continue;
			}
			string name = m.shader.name;
			// Looking each shader up again by its own name rebinds the material to the shader
			// instance Shader.Find returns. A material whose shader is not found keeps its current
			// one.
			Shader shader = Shader.Find(name);
			if (shader != null)
			{
				m.shader = shader;
			}
		}

	}

	/// <summary>
	/// 判断是否需要解压资源
	/// </summary>
	public static bool IsNeedUnzip()
	{
        if (AssetConfig.UseAssetBundle)
        {
			if (Directory.Exists(AssetConfig.runningPath))
            {
                // If the folder exists, unpacking is needed until the Zipped preference reads
                // "True". If the folder is missing, it is created and the method returns true.
                return PlayerPrefs.GetString("Zipped") != "True";
            }
            else
            {
                Directory.CreateDirectory(AssetConfig.runningPath);
                return true;
            }
        }
		else
		{
			return false;
		}
	}

	public static IEnumerator InitResource()
	{
		yield return null;
	}

	static void WarmupShaders()
	{
		if (!AssetConfig.UseAssetBundle)
		{
			return;
		}

		AssetBundle bundle = AssetBundleManager.Instance.GetAssetBundle("shader/shader");
		if (bundle != null)
		{
			bundle.LoadAllAssets();
			Shader.WarmupAllShaders();
		}
	}

    /// <summary>
    /// 释放所有AssetBundle
    /// </summary>
    public static void UnloadAllAsset()
    {
        if (AssetConfig.UseAssetBundle)
        {
            AssetBundleManager.Instance.UnloadAllAssetBundle();
        }
        else
        {
            foreach (Object asset in assetObjDic.Values)
            {
                // GameObjects are skipped because Resources.UnloadAsset does not accept them.
                if (asset is GameObject)
                {

                }
                else
                {
                    Resources.UnloadAsset(asset);
                }
            }
        }

        assetNumDic.Clear();
        assetObjDic.Clear();
    }

    public static void UnloadAsset(string path, bool unloadAll)
    {
        if (!assetNumDic.ContainsKey(path))
        {
            // A path with no count was cached by LoadAllAsset or never loaded. Its bundle is
            // unloaded and its entry dropped at once.
            if (AssetConfig.UseAssetBundle)
            {
                AssetBundleManager.Instance.UnLoad(path, unloadAll);
            }
            assetObjDic.Remove(path);
            return;
        }

        assetNumDic[path] -= 1;

        // Example: three LoadAsset calls give a count of 3. The first two unloads leave 2 and then
        // 1. The third reaches 0, releases the bundle or object, and removes both entries.
        if (assetNumDic[path] <= 0)
        {
            if (AssetConfig.UseAssetBundle)
            {
                AssetBundleManager.Instance.UnLoad(path, unloadAll);
            }
            else
            {
                Object asset = null;
                if (assetObjDic.TryGetValue(path, out asset))
                {
                    if (asset is GameObject)
                    {

                    }
                    else
                    {
                        Resources.UnloadAsset(asset);
                    }
                }
            }
            
            assetNumDic.Remove(path);
            assetObjDic.Remove(path);
        }
    }
    #endregion
}
