using UnityEngine;
using Newtonsoft.Json;

namespace Summoner
{
  /// <summary>
  /// One catalog entry. asset and assets are runtime-only and are cleared on an editor Unload.
  /// </summary>
  [System.Serializable]
  public class AssetInfo
  {
    /// <summary>
    /// 资源对象
    /// </summary>
    [JsonIgnore]
    public Object asset;


    [JsonIgnore]
    public Object[] assets;

    /// <summary>
    /// 资源名
    /// </summary>
    public string assetName = string.Empty;

    /// <summary>
    /// 类名
    /// </summary>
    public string type = string.Empty;

    /// <summary>
    /// 对应资源名称执行LoadAsset时的全称
    /// </summary>
    public string Name = string.Empty;

    /// <summary>
    /// 内存大小
    /// </summary>
    public long RamSize = 0;

    /// <summary>
    /// 文件大小
    /// </summary>

    public int FileSize = 0;

    /// <summary>
    /// AB大小
    /// </summary>
    public ulong abSize = 0;

    /// <summary>
    /// 编辑器中的资源地址
    /// </summary>
    public string pathInEditor = string.Empty;

    /// <summary>
    /// 对应资源文件物理计算的MD5值
    /// </summary>
    public string Md5 = string.Empty;
  }
}
