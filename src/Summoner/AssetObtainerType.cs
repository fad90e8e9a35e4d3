/*
 * Holds the data types passed between AssetObtainer and its callers, plus AssetPath, a static
 * helper for file paths, URLs and fixed config and bundle names. LoadMission describes one queued
 * load, LoadParam pairs a result with the caller's parameter, and LoadedAssetRef holds the
 * reference count for one name. Most AssetPath members read Unity's Application paths on each call
 * and change backslashes to slashes.
 */
using System;
using System.IO;
using UnityEngine;

namespace Summoner
{
  public class LoadMission
  {
    /// <summary>
    /// The key into AssetObtainer's asset map and into its reference counts.
    /// </summary>
    public string name;
    /// <summary>
    /// The name passed to Unload after a pooled GameObject has been placed in the pool.
    /// </summary>
    public string assetname;
    /// <summary>
    /// A full type name. Only "UnityEngine.GameObject" gets pooling and DestroyTip handling.
    /// </summary>
    public string type;
    public Action<object> callback;
    /// <summary>
    /// When this is not null, the callback receives a LoadParam instead of the raw object.
    /// </summary>
    public object parameter;
    public bool pooled = false;
  }

  public class LoadParam
  {
    public object obj;
    public object parameter;
  }

  /// <summary>
  /// The count rises with each finished load and falls with each DeleteAsset. The size is copied
  /// from the asset's RamSize.
  /// </summary>
  public class LoadedAssetRef
  {
    public string name;
    public int count;
    public long size;
  }

  public class AssetPath
  {
    //initialize in 本地or真实环境 is path or www;
    private static string _loadablepath = string.Empty;

    //save where?特殊文件
    private static string _readablepath = string.Empty;

    //网络地址
    private static string _updatepath = "http://download.example/hot/";

    private static bool _isEditor = true;

    public static bool UseResources = false;

    private static string asset_parent_path = null;

    public static bool IsEditor
    {
      get
      {
        return Application.isEditor;
      }
    }

    public static string LoadAsyncPath
    {
      get
      {
        _loadablepath = "jar:file://" + Application.dataPath + "!/assets";
        return _loadablepath;
      }
    }

    public static string LoadSyncPath
    {
      get
      {
        _loadablepath = Application.dataPath + "!assets";
        return _loadablepath;
      }
    }

    public static string DocumentsPath
    {
      get
      {
        _readablepath = Application.persistentDataPath + "/Documents";
        return _readablepath;
      }
    }

    public static string TemporaryCachePath
    {
      get
      {
        return Application.temporaryCachePath;
      }
    }

    public static string UpdatePath
    {
      get
      {
        // Appends the platform and the application identifier to the base, giving a URL such as
        // <base>Android/<identifier>.
        return _updatepath + Application.platform + "/" + Application.identifier;
      }
      set
      {
        _updatepath = value;
      }
    }

    public static string AssetNameToBundleName
    {
      get
      {
        return "AssetNameToBundleName";
      }
    }

    public static string AssetBundleInfoName
    {
      get
      {
        return "AssetBundleInfos";
      }
    }

    public static string AssetConfigName
    {
      get
      {
        return "AssetInfos";
      }
    }

    public static string HotConfigName
    {
      get
      {
        return "ConfigInfos";
      }
    }

    public static string StreamFolderName
    {
      get
      {
        return "StreamingAssets";
      }
    }

    public static string UIConfigName
    {
      get
      {
        return "UIConfigInfo";
      }
    }

    public static string AssetParentPath
    {
      get
      {
        if (string.IsNullOrEmpty(asset_parent_path))
        {
          // Computed once and cached as the parent folder of dataPath. For example, /proj/Assets
          // gives /proj. StreamingConfigPath builds on it, while PublishPath works out the same
          // parent again each time.
          asset_parent_path = Application.dataPath.Substring(0, Application.dataPath.LastIndexOf('/'));
        }
        return asset_parent_path;
      }
    }

    public static string StreamingConfigPath
    {
      get
      {
        return Path.Combine(AssetParentPath, "StreamingConfigs").Replace("\\", "/");
      }
    }

    public static string PublishPath
    {
      get
      {
        return Path.Combine(Application.dataPath.Substring(0, Application.dataPath.LastIndexOf('/')), StreamFolderName).Replace("\\", "/");
      }
    }

    public static string ConfigPath
    {
      get
      {
        return Path.Combine(Application.dataPath, "AssetConfig").Replace("\\", "/");
      }
    }

    public static string ResourcesPath
    {
      get
      {
        return Path.Combine(Application.dataPath, "Resources").Replace("\\", "/");
      }
    }

    public static string AssetVesselPath
    {
      get
      {
        return "Assets/AssetConfig/AssetVessel.asset";
      }
    }

    public static string CachePath
    {
      get
      {
        return Path.Combine(Application.dataPath, "CacheAssets").Replace("\\", "/");
      }
    }

    public static string StreamingAssetsPath
    {
      get
      {
        return Application.streamingAssetsPath;
      }
    }

    public static string GetAssetBunlePath(string assetBundleName)
    {
      // Bundles are read from persistent data. For example, StreamingAssets gives
      // <persistentDataPath>/StreamingAssets.
      string result = System.IO.Path.Combine(Application.persistentDataPath, assetBundleName);
      result = result.Replace("\\", "/");
      return result;
    }

  }
}
