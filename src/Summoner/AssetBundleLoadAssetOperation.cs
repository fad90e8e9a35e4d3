using UnityEngine;

namespace Summoner
{
    /// <summary>
    /// A loading job that ends with one asset.
    /// </summary>
    public abstract class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
    {
        /// <summary>
        /// The loaded asset as T, or null while it is still loading or when it is no T.
        /// </summary>
        public abstract T GetAsset<T>() where T : Object;
    }
}
