/*
 * Groups the AssetInfo entries that share one asset name.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Summoner
{
  [System.Serializable]
  public class RepeatAsset
  {
    public string assetName = string.Empty;
    public List<AssetInfo> repeats = new List<AssetInfo>();
  }
}
