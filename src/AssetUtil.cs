/*
 * Loads assets by asset type and remembers, per type, each full path it requested, so a whole type
 * can be released later. Each loader asks ResourceHelper for the type's folder and appends the
 * caller's name. If the type has no folder, the name alone is the path. The path is recorded with
 * CheckAssetDic and then passed to ResourceManager. UnLoad and UnLoadByType hand recorded paths
 * back to ResourceManager.UnloadAsset, whose reference counts decide when anything is really
 * freed. Atlas sprites take a separate route: a whole atlas is loaded once per type and kept in
 * atlasDic.
 */
using UnityEngine;
using System.Collections.Generic;
using Spine.Unity;

public class AssetUtil
{
    /// <summary>
    /// Created together with the class, so Instance never returns null.
    /// </summary>
    private static AssetUtil instance = new AssetUtil();
    public static AssetUtil Instance
    {
        get
        {
            return instance;
        }
    }
    private ResourceHelper helper = new ResourceHelper();
    /// <summary>
    /// Holds, for each asset type, the full paths handed to ResourceManager. A HashSet keeps each
    /// path once, however often it is loaded.
    /// </summary>
    private Dictionary<EnumAssetType, HashSet<string>> assetDic = new Dictionary<EnumAssetType, HashSet<string>>();

    /// <summary>
    /// 加载资源
    /// </summary>
    public Object LoadAsset(string assetPath, string ext, System.Type type, EnumAssetType assetType = EnumAssetType.Default)
    {
        Object mObject = null;
        // The literal text "null" is treated like a null reference: it returns null and records
        // nothing.
        if (assetPath == null || assetPath == "null")
        {
            return mObject;
        }

        string path = helper.GetAssetPath(assetType); //获取文件夹路径
        if (string.IsNullOrEmpty(path))
        {
            path = assetPath;
        }
        else
        {
            path = path + assetPath;
        }

        // The path is recorded before the load, so it stays tracked even when the load returns
        // null. Example: ShipModel with "s01" gives "Prefabs/warship/s01".
        CheckAssetDic(assetType, path);
        mObject = ResourceManager.LoadAsset(path, type, ext);

        return mObject;
    }

    public Sprite LoadSprite(string assetPath, EnumAssetType assetType = EnumAssetType.Default)
    {
        return (Sprite)LoadAsset(assetPath, ".png", typeof(Sprite), assetType);
    }

    public GameObject LoadPrefab(string assetPath, EnumAssetType assetType = EnumAssetType.Default)
    {
        Object mObject = LoadAsset(assetPath, ".prefab", typeof(GameObject), assetType);
        return (GameObject)mObject;
    }

    public Texture LoadTexture(string assetPath, EnumAssetType assetType = EnumAssetType.Default)
    {
        return (Texture)LoadAsset(assetPath, ".png", typeof(Texture), assetType);
    }

    public AudioClip LoadAudioClip(string assetPath, EnumAssetType assetType = EnumAssetType.Default)
    {
        // Tries .mp3, then .wav, then .ogg, and stops at the first attempt that returns an object.
        // All three attempts use the same path, so the tracking set still holds it once.
        Object mObject = LoadAsset(assetPath, ".mp3", typeof(AudioClip), assetType);
        if (mObject == null)
            mObject = LoadAsset(assetPath, ".wav", typeof(AudioClip), assetType);
        if (mObject == null)
            mObject = LoadAsset(assetPath, ".ogg", typeof(AudioClip), assetType);

        return (AudioClip)mObject;
    }

    public Material LoadMaterial(string assetPath, EnumAssetType assetType = EnumAssetType.Default)
    {
        Object mObject = LoadAsset(assetPath, ".mat", typeof(Material), assetType);
        return (Material)mObject;
    }

    public SkeletonDataAsset LoadSkiletonDataAsset(string assetPath, EnumAssetType assetType = EnumAssetType.Default)
    {
        Object mObject = null;
        if (assetPath == null || assetPath == "null")
        {
            return null;
        }

        string path = helper.GetAssetPath(assetType); //获取文件夹路径
        if (string.IsNullOrEmpty(path))
        {
            path = assetPath;
        }
        else
        {
            path = path + assetPath;
        }

        CheckAssetDic(assetType, path);
        mObject = ResourceManager.LoadSpine(path);

        return (SkeletonDataAsset)mObject;
    }

    /// <summary>
    /// Keeps one loaded atlas per asset type, holding every object from its bundle. Once filled for
    /// a type, it answers every later lookup for that type, and atlasPath is then ignored.
    /// </summary>
    private Dictionary<EnumAssetType, UnityEngine.Object[]> atlasDic = new Dictionary<EnumAssetType, UnityEngine.Object[]>();
    public Sprite LoadSpriteFromAtlas(string spriteName, EnumAssetType assetType, string atlasPath = null)
    {
        Sprite sprite = null;

        UnityEngine.Object[] objs = null;
        // On a cache hit the sprite is found by a linear search on object name. A name that is
        // absent returns null without reloading the atlas.
        if (atlasDic.TryGetValue(assetType, out objs))
        {
            for (int i = 0; i < objs.Length; i++)
            {
                if (objs[i].name == spriteName)
                {
                    sprite = (Sprite)objs[i];
                    break;
                }
            }
            return sprite;
        }

        string path = helper.GetAssetPath(assetType);
        if (string.IsNullOrEmpty(path))
        {
            // atlasPath is consulted only for types that have no folder of their own. A type with
            // a folder always uses that folder as the atlas path.
            if (atlasPath == null)
            {
                UDebug.Log("No Atlas path!!");
                return sprite;
            }
            else
            {
                path = atlasPath;
            }
        }

        CheckAssetDic(assetType, path);
        objs = ResourceManager.LoadAllAsset(path, typeof(Texture), ".png");
        if (objs == null)
        {
            return sprite;
        }
        // Only a successful load is cached, so a null result lets a later call try again.
        atlasDic.Add(assetType, objs);
        for (int i = 0; i < objs.Length; i++)
        {
            if (objs[i].name == spriteName)
            {
                sprite = (Sprite)objs[i];
                break;
            }
        }

        return sprite;
    }

    private void CheckAssetDic(EnumAssetType assetType, string path)
    {
        HashSet<string> hashSet = null;
        if (assetDic.TryGetValue(assetType, out hashSet))
        {
            if (!hashSet.Contains(path))
                hashSet.Add(path);
        }
        else
        {
            hashSet = new HashSet<string>();
            hashSet.Add(path);
            assetDic.Add(assetType, hashSet);
        }
    }

    /// <summary>
    /// Releases each path recorded for the type once, however many times it was loaded, then
    /// forgets the type. atlasDic is left as is.
    /// </summary>
    public void UnLoadByType(EnumAssetType iconType, bool unloadAll = true)
    {
        HashSet<string> hashSet = null;
        if (assetDic.TryGetValue(iconType, out hashSet))
        {
            var enumerator = hashSet.GetEnumerator();
            while (enumerator.MoveNext())
            {
                ResourceManager.UnloadAsset(enumerator.Current, unloadAll);
            }
            enumerator.Dispose();

            hashSet.Clear();
            assetDic.Remove(iconType);
        }
        else
        {
            UDebug.Log("No asset under this type!");
        }
    }

    public void UnLoad(string assetPath, EnumAssetType assetType = EnumAssetType.Default, bool unloadAll = true)
    {
        HashSet<string> hashSet = null;

        string path = helper.GetAssetPath(assetType);
        if (string.IsNullOrEmpty(path))
        {
            path = assetPath;
        }
        else
        {
            path = path + assetPath;
        }

        // ResourceManager.UnloadAsset is called whether or not the path was tracked here.
        if (assetDic.TryGetValue(assetType, out hashSet) && hashSet.Contains(path))
        {
            hashSet.Remove(path);
        }
        ResourceManager.UnloadAsset(path, unloadAll);
    }

    public void Clear()
    {
        // Only forgets the bookkeeping and releases nothing in ResourceManager. Paths dropped here
        // can no longer be released by type.
        assetDic.Clear();
        atlasDic.Clear();
    }
}
