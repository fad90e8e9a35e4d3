/*
 * Config file contents parsed from JSON by AssetObtainer: a version stamp, target platform,
 * language, definition level and the asset list.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Summoner
{
  [System.Serializable]
  public class GameConfigInfo
  {
    public string version = System.DateTime.Now.Ticks.ToString();

    public RuntimePlatform platform = RuntimePlatform.Android;

    public SystemLanguage language = SystemLanguage.Chinese;

    public DefinitionLv definition = DefinitionLv.HD;

    public List<AssetInfo> assets;

    [NonSerialized]
    public Dictionary<string, AssetInfo> assets_dict = new Dictionary<string, AssetInfo>();

    public void RefreshDict()
    {
      // Keyed by assetName, and Add throws when two entries share one.
      assets_dict.Clear();
      foreach (var item in assets)
      {
        assets_dict.Add(item.assetName, item);
      }
    }
  }
}
