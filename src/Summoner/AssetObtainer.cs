/*
 * Loads and tracks game assets from asset bundles at runtime. Init starts a coroutine that reads
 * the bundle manifest and then two JSON config files from persistent storage into a map from asset
 * key to AssetInfo, and CheckAssetInit becomes true once that finishes. The synchronous loaders
 * turn a key into a lowercase bundle name and load through AssetBundleManager. Queued missions
 * load asynchronously one at a time through LoadFunction and finish in OnAssetLoaded. GameObjects
 * can be served from a GameObjectPoolCtr and carry a DestroyTip, and DeleteAsset uses that tip and
 * a per-name reference count to choose between returning an object to the pool and destroying it.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;

namespace Summoner
{
  /// <summary>
  /// Asset Manager
  /// </summary>
  public class AssetObtainer : IDisposable
  {
    private static AssetObtainer _instance;
    /// <summary>
    /// Pending missions, which CheckLoadList takes in FIFO order, one at a time.
    /// </summary>
    private Queue<LoadMission> _loadqueue = new Queue<LoadMission>();
    /// <summary>
    /// The mission in flight. OnAssetLoaded reads it, so it must stay unchanged until that callback
    /// has run.
    /// </summary>
    private LoadMission _curmission;

    /// <summary>
    /// Filled by both config callbacks, which only add missing keys, so the first entry seen for a
    /// key is the one kept.
    /// </summary>
    private Dictionary<string, AssetInfo> _name2info = new Dictionary<string, AssetInfo>();

    private GameConfigInfo _gameInfo;
    /// <summary>
    /// True while a mission is loading, so CheckLoadList won't start another.
    /// </summary>
    private bool _waitting;
    private System.Action _onInit;
    private GameObjectPoolCtr _poolCtr;

    /// <summary>
    /// Per-name reference counts for loaded assets, raised in OnAssetLoaded and lowered in
    /// DeleteAsset. An entry is dropped when its count reaches zero.
    /// </summary>
    private LRUDictionary<string, LoadedAssetRef> _lruRef = new LRUDictionary<string, LoadedAssetRef>(100);


    private bool init_assets = false;
    public bool CheckAssetInit
    {
      get
      {
        return init_assets;
      }
    }

    /// <summary>
    /// The callback runs only after the configs are read, and the loaders look names up in
    /// _name2info, so they should wait for it.
    /// </summary>
    public void Init(System.Action callback)
    {
      _poolCtr = new GameObjectPoolCtr();
      _onInit = callback;
      Singleton<Manager.CoroutineManager>.Instance.StartCoroutine(LoadManifest());
    }

    private IEnumerator LoadManifest()
    {
      //Load config files
      if (AssetPath.IsEditor)
      {
        InitInEditor();
      }
      else
      {
        // The manifest loads synchronously before either config request starts.
        LoadAssetBundleMenifest();
        yield return OnManifestLoaded();
      }
      // Set once both requests have ended, even if they failed, because LoadBaseConfig skips
      // failed requests without reporting them.
      init_assets = true;
      //Load top config file ok, start load other config files
      if (_onInit != null)
      {
        _onInit();
      }
    }

    private void InitInEditor()
    {
    }

    private AssetBundle LoadAssetBundle(string bundle_name)
    {
      AssetBundle ab = AssetBundle.LoadFromFile(AssetPath.GetAssetBunlePath(bundle_name));
      return ab;
    }

    private void LoadAssetBundleMenifest()
    {
      // Reads the bundle named StreamingAssets from persistent data. Unload(false) frees the
      // bundle but leaves the loaded manifest object alive for AssetBundleManager.
      AssetBundle ab = LoadAssetBundle(AssetPath.StreamFolderName);
      AssetBundleManager.Instance.AssetBundleManifestObject = ab.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
      ab.Unload(false);
    }

    private IEnumerator OnManifestLoaded()
    {
      // AssetInfos loads before ConfigInfos, and both callbacks add only missing keys, so on a
      // duplicate key the AssetInfos entry wins. Both callbacks also assign _gameInfo, so it ends
      // up holding the ConfigInfos result, possibly null, unless that request fails.
      yield return  LoadBaseConfig(AssetPath.AssetConfigName.ToLower(), OnAssetInfosLoaded);

      yield return LoadBaseConfig(AssetPath.HotConfigName.ToLower(), OnConfigInfosLoaded);
    }

    private void OnConfigInfosLoaded(string json)
    {
      _gameInfo = JsonSerializer.UnpackJson<GameConfigInfo>(json);
      if (_gameInfo != null)
      {
        foreach (var asset in _gameInfo.assets)
        {
          if (!_name2info.ContainsKey(asset.Name))
          {
            _name2info[asset.Name] = asset;
          }
        }
      }
    }

    private void OnAssetInfosLoaded(string json)
    {
        _gameInfo = JsonSerializer.UnpackJson<GameConfigInfo>(json);
        if (_gameInfo != null)
        {
            foreach (var asset in _gameInfo.assets)
            {
                if (!_name2info.ContainsKey(asset.Name))
                {
                    _name2info[asset.Name] = asset;
                }
            }
        }
    }

    private IEnumerator LoadBaseConfig(string filename, System.Action<string> callback)
    {
      // The name is lowercased by the caller, so AssetInfos is read from assetinfos.json.
      var url = GetConfigLoadPath(filename, ".json");
      UnityWebRequest www = UnityWebRequest.Get(url);
      yield return www.Send();
      // On a failed request the callback is not called and loading carries on.
      if (www.isDone && !www.isError && callback != null)
      {
        callback(www.downloadHandler.text);
      }
    }

    private string GetConfigLoadPath(string filename, string ext)
    {
      string result = "";

      result = System.IO.Path.Combine(Application.persistentDataPath, filename + ext);
      result = "file://" + result.Replace("\\", "/");
      return result;
    }

    private void DoLoadAsset(LoadMission mission, Action<object> callback)
    {
      if (AssetPath.IsEditor)
      {
      }
      else
      {
        // The result always arrives in OnAssetLoaded, which works from _curmission rather than
        // from the mission argument.
        LoadFunction.instance.LoadBundleAsync(mission, OnAssetLoaded);
      }
    }

    private void OnAssetLoaded(object obj)
    {
      // The first load of a name records a count of 1 and the RamSize of its AssetInfo. Each later
      // load adds one to the count.
      if (!_lruRef.ContainsKey(_curmission.name))
      {
        _lruRef[_curmission.name] = new LoadedAssetRef() { name = (obj as UnityEngine.Object).name, count = 1, size = _name2info[_curmission.name].RamSize };
      }
      else
      {
        _lruRef[_curmission.name].count++;
        ChangeLRNOrder(_curmission.name);
      }

      object lastObj = null;
      if (_curmission.type == "UnityEngine.GameObject")
      {
        var go = (GameObject)obj;
        // A pooled GameObject is tagged and placed in the pool, and its bundle is then unloaded by
        // the mission's assetname without unloading loaded objects.
        if (_curmission.pooled)
        {
          PrepooledObject(go);
          Unload(_curmission.assetname);
        }

        // With pooling on, the caller gets a rented instance instead of the loaded object.
        if (_poolCtr.poolManagerEnabled && _curmission.pooled)
        {
          lastObj = _poolCtr.RentPooledObject(_curmission.name);
        }
        else
        {
          lastObj = obj;
        }
      }
      else
      {
        lastObj = obj;
      }

      // With no mission parameter the callback receives the object itself. Otherwise it receives a
      // LoadParam that carries both.
      if (_curmission.parameter == null)
      {
        _curmission.callback(lastObj);
      }
      else
      {
        _curmission.callback(new LoadParam() { obj = lastObj, parameter = _curmission.parameter });
      }
      // The flag must be cleared before CheckLoadList runs, or the next queued mission would not
      // start.
      _waitting = false;
      CheckLoadList();
    }

    private void PrepooledObject(GameObject go)
    {
      AddDestroyTip(go, _curmission.name, _curmission.pooled);
      if (_poolCtr.poolManagerEnabled && _curmission.pooled)
      {
        _poolCtr.PrePooled(go);
      }
    }

    private void AddDestroyTip(GameObject go, string assetName, bool isPool)
    {
      if (go == null)
      {
        Debug.LogError(assetName);
      }
      // Adds a DestroyTip only when none exists, then overwrites its pooled flag and asset name.
      var tip = go.GetComponent<DestroyTip>();
      if (tip == null)
      {
        go.AddComponent<DestroyTip>();
        tip = go.GetComponent<DestroyTip>();
      }
      tip.Pooled = isPool;
      tip.AssetName = assetName;
    }

    public string LoadConfigSync(string name, string ext = ".txt")
    {
      if (!_name2info.ContainsKey(name))
      {
        UDebug.LogError(string.Format("{0} is not exit !", name));
      }
      if (AssetPath.IsEditor)
      {
        return null;
      }
      if (AssetPath.UseResources)
      {
        return ((TextAsset)Resources.Load(_name2info[name].assetName)).text;
      }
      // When the name is unknown, the name itself is used as the file name.
      string assetName = name;
      if (_name2info.ContainsKey(name))
      {
        assetName = _name2info[name].assetName;
      }
      // Reads the file as UTF-8 and decrypts it with the key from EncryptClass.GetConfigKey. For
      // example, asset name cfg with the default ext reads cfg.txt from persistent data.
      return EncryptClass.Decrypt(File.ReadAllText(Path.Combine(Application.persistentDataPath, assetName + ext), System.Text.Encoding.UTF8), EncryptClass.GetConfigKey());
    }

    public UnityEngine.Object LoadAssetSync(string name)
    {
      if (AssetPath.IsEditor)
      {
        return null;
      }
      AssetInfo info = null;
      if (!_name2info.TryGetValue(name, out info))
      {
        Debug.LogError("未找到资源:" + name);
        return null;
      }
      Debug.Log("加载:" + info.assetName);
      // The bundle name comes from the editor path through CommonFunction.GetLongStringByPath,
      // falls back to assetName when that is empty, and is lowercased.
      string assetstring = CommonFunction.GetLongStringByPath(info.pathInEditor);
      if (string.IsNullOrEmpty(assetstring))
      {
        assetstring = info.assetName;
      }
      assetstring = assetstring.ToLower();
      AssetBundle ab = AssetBundleManager.Instance.LoadAssetBundleSync(assetstring);
      if (ab != null)
      {
        UnityEngine.Object assetObj = null;
        // A GameObject is instantiated, so the caller gets a scene copy instead of the bundle's
        // prefab. Other types return the asset itself.
        if (_name2info[name].type == "UnityEngine.GameObject")
        {
          var subObj = ab.LoadAsset(_name2info[name].Name);
          assetObj = (GameObject)GameObject.Instantiate(subObj);
        }
        else
        {

          assetObj = ab.LoadAsset(_name2info[name].Name);
        }
        return assetObj;
      }
      return null;
    }

    public UnityEngine.Object[] LoadAssetsSync(string name)
    {
      if (AssetPath.IsEditor)
      {
        return null;
      }
      AssetInfo info = null;
      if (!_name2info.TryGetValue(name, out info))
      {
        Debug.LogError("未找到资源:" + name);
        return null;
      }

      Debug.Log("加载:" + info.assetName);
      string assetstring = CommonFunction.GetLongStringByPath(info.pathInEditor);
      if (string.IsNullOrEmpty(assetstring))
      {
        assetstring = info.assetName;
      }
      assetstring = assetstring.ToLower();
      AssetBundle ab = AssetBundleManager.Instance.LoadAssetBundleSync(assetstring);
      if (ab != null)
      {
        // Returns the main asset together with its sub-assets, such as the sprites stored in one
        // texture.
        UnityEngine.Object[] assetObj = ab.LoadAssetWithSubAssets(info.Name);
        return assetObj;
      }
      return null;
    }

    public UnityEngine.Object LoadAssetPooledSync(string name, bool active = true)
    {
      // Returns null when pooling is disabled or the asset is not a GameObject.
      if (!_poolCtr.poolManagerEnabled)
      {
        return null;
      }
      if (!_name2info.ContainsKey(name))
      {
        UDebug.LogError(string.Format("{0} is not exit ! {1}", name, "请找张三添加av"));
      }
      if (_name2info[name].type != "UnityEngine.GameObject")
      {
        UDebug.LogError("It is not an GameObject, can not load from here !");
        return null;
      }

      // When the pool has nothing, an instance is loaded through LoadAssetSync by its Name and
      // added to the pool before one is rented.
      if (!_poolCtr.HasPooledObject(name))
      {
        var loaded = LoadAssetSync(_name2info[name].Name) as GameObject;
        if (loaded == null)
        {
          return null;
        }
        _poolCtr.PrePooled(loaded);
      }
      var last = _poolCtr.RentPooledObject(name, active);
      // No reference count is taken here, so DeleteAsset treats these objects as untracked and
      // uses their pooled tip to return them to the pool.
      AddDestroyTip(last, name, true);
      return last;
    }

    public void Unload(string asset_name, bool unloadAllLoadedObjects = false)
    {
      if (AssetPath.IsEditor)
      {
        // In the editor only the cached object references are cleared. No bundle is touched.
        AssetInfo info = null;
        if (_name2info.TryGetValue(asset_name, out info))
        {
          if (info.asset != null)
          {
            info.asset = null;
          }
          if (info.assets != null)
          {
            info.assets = null;
          }
        }
      }
      else
      {
        AssetInfo info = null;
        if (_name2info.TryGetValue(asset_name, out info))
        {
          // Uses the same bundle name as the loaders, so unloading matches what was loaded.
          string assetstring = CommonFunction.GetLongStringByPath(info.pathInEditor);
          if (string.IsNullOrEmpty(assetstring))
          {
            assetstring = info.assetName;
          }
          assetstring = assetstring.ToLower();
          AssetBundleManager.Instance.UnloadAssetBundle(assetstring, unloadAllLoadedObjects);
        }
      }
    }

    private void ChangeLRNOrder(string name)
    {

    }

    /// <summary>
    /// Cuts at the first hyphen after position 0 and then at "(Clone)". For example, Hero-3(Clone)
    /// gives Hero, Hero(Clone) gives Hero, and -Hero stays as it is.
    /// </summary>
    private string FilterAssetName(string assetName)
    {
      var index = assetName.IndexOf("-");
      var result = assetName;
      if (index > 0)
      {
        result = assetName.Substring(0, index);
      }
      index = 0;
      index = result.IndexOf("(Clone)");
      if (index > 0)
      {
        result = result.Substring(0, index);
      }
      return result;
    }

    public void DeleteAsset(UnityEngine.Object obj)
    {
      if (obj == null) return;
      // Instance names are reduced with FilterAssetName before the count is looked up.
      string keyname = FilterAssetName(obj.name);
      if (_lruRef.ContainsKey(keyname))
      {
        _lruRef[keyname].count--;
        // The entry is removed at zero. For a tracked object that is not a GameObject, only the
        // count changes.
        if (_lruRef[keyname].count == 0)
        {
          _lruRef.Remove(keyname);
        }

        if (obj is GameObject)
        {
          var disTip = ((GameObject)obj).GetComponent<DestroyTip>();
          if (disTip != null && disTip.Pooled)
          {
            _poolCtr.ReturnToPool((GameObject)obj);
          }
          else
          {
            // Setting CanDestoryed first stops DestroyTip.OnDestroy from treating this destroy as
            // unmanaged.
            if (((GameObject)obj).GetComponent<DestroyTip>() != null)
            {
              ((GameObject)obj).GetComponent<DestroyTip>().CanDestoryed = true;
            }
            UnityEngine.Object.Destroy(obj);
          }
        }
      }
      else
      {
        var obj_game = obj as GameObject;
        if (obj_game != null)
        {
          DestroyTip tip = obj_game.GetComponent<DestroyTip>();
          if (tip != null)
          {
            if (tip.Pooled)
            {
              _poolCtr.ReturnToPool(obj_game);
            }
            else
            {
              tip.CanDestoryed = true;
              UnityEngine.Object.Destroy(obj);
            }
          }
          else
          {
            // Destroy is deferred to the end of the frame, so the object still compares non-null
            // here and DestroyImmediate removes it at once.
            UnityEngine.Object.Destroy(obj);
            if (obj != null)
            {
              UnityEngine.Object.DestroyImmediate(obj, true);
            }
          }
        }
        else
        {
          // Objects that are not GameObjects are destroyed immediately, and allowDestroyingAssets
          // is true.
          UnityEngine.Object.DestroyImmediate(obj, true);
        }
      }
    }

    public void ClearObjectPool(string name)
    {
      _poolCtr.DeletePooledObject(name);
    }

    private void CheckLoadList()
    {
      // Starts the next mission only when none is in flight. OnAssetLoaded calls this again, which
      // runs the queue to its end.
      if (!_waitting && _loadqueue.Count > 0)
      {
        _waitting = true;
        _curmission = _loadqueue.Dequeue();
        DoLoadAsset(_curmission, OnAssetLoaded);
      }
    }

    public void ClearPool()
    {
      if (_poolCtr != null)
      {
        _poolCtr.Clear();
      }
    }

    /// <summary>
    /// Created on first access. Init must still be called before loading.
    /// </summary>
    public static AssetObtainer instance
    {
      get
      {
        if (_instance == null)
        {
          _instance = new AssetObtainer();
        }
        return _instance;
      }
    }

    public void End()
    {
    }

    #region IDisposable Support

    private bool disposedValue = false;

    protected virtual void Dispose(bool disposing)
    {
      // The disposedValue flag makes repeat calls do nothing, and End runs only when disposing is
      // true.
      if (!disposedValue)
      {
        if (disposing)
        {
          End();
        }

        disposedValue = true;
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    #endregion
  }
}
