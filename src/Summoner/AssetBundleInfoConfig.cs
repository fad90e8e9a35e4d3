/*
 * Describes a set of asset bundles: a zip count, a version stamp taken from the current time in
 * ticks, and one record per key holding an asset name, a bundle size and a hash.
 */
using System;
using System.Collections.Generic;

namespace Summoner
{
  [System.Serializable]
  public class AssetBundleInfoConfig
  {
    public class AssetBundleInfo
    {
      public string assetName = string.Empty;
      public ulong abSize = 0;
      public string hash = string.Empty;
    }

    public int zip_count;
    public string version = System.DateTime.Now.Ticks.ToString();

    public Dictionary<string, AssetBundleInfo> assets = new Dictionary<string, AssetBundleInfo>();
  }

}
