/*
 * Catalogue of assets kept as a ScriptableObject: a version stamp from the creation time in ticks,
 * the full AssetInfo list, groups of repeated assets, and per-category lists sorted by key.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Summoner
{
  [System.Serializable]
  public class AssetVessel : ScriptableObject
  {
    [SerializeField]
    public string version = System.DateTime.Now.Ticks.ToString();

    /// <summary>
    /// 总的资源列表
    /// </summary>
    [SerializeField]
    public List<AssetInfo> assetList = new List<AssetInfo>();

    [SerializeField]
    public List<RepeatAsset> repeatList = new List<RepeatAsset>();

    /// <summary>
    /// 类别排序
    /// </summary>
    [SerializeField]
    public SortedDictionary<string, CategoryAssetInfo> cate2assets = new SortedDictionary<string, CategoryAssetInfo>();
  }
}
