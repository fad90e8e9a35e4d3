using UnityEngine;
using System.Collections.Generic;

namespace Summoner
{
  /// <summary>
  /// Groups assets under one category or folder.
  /// </summary>
  [System.Serializable]
  public class CategoryAssetInfo
  {
    /// <summary>
    /// 是否文件夹
    /// </summary>
    [SerializeField]
    public bool folder = false;

    /// <summary>
    /// 文件夹名称
    /// </summary>
    [SerializeField]
    public string category = string.Empty;

    /// <summary>
    /// 类型里的资源列表
    /// </summary>
    [SerializeField]
    public List<AssetInfo> assetList = new List<AssetInfo>();
  }
}
