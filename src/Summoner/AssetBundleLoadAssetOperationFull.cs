using System;
using UnityEngine;

namespace Summoner
{
    /// <summary>
    /// Loads one asset from a bundle: it waits until AssetBundleManager has the bundle and its
    /// dependencies, then starts the asset request on it. It is done when that request is done,
    /// or at once when the bundle failed to load.
    /// </summary>
    public class AssetBundleLoadAssetOperationFull : AssetBundleLoadAssetOperation
    {
        protected string m_AssetBundleName;
        protected string m_AssetName;
        protected string m_DownloadingError;
        protected Type m_Type;
        protected AssetBundleRequest m_Request = null;

        public AssetBundleLoadAssetOperationFull(string bundleName, string assetName, Type type)
        {
            m_AssetBundleName = bundleName;
            m_AssetName = assetName;
            m_Type = type;
        }

        public override T GetAsset<T>()
        {
            if (m_Request != null && m_Request.isDone)
                return m_Request.asset as T;
            return null;
        }

        /// <summary>
        /// Returns false once the asset request has started (or the bundle failed), so the manager
        /// stops polling; the request itself then runs on its own.
        /// </summary>
        public override bool Update()
        {
            if (m_Request != null)
                return false;

            LoadedAssetBundle bundle = AssetBundleManager.Instance.GetLoadedAssetBundle(m_AssetBundleName, out m_DownloadingError);
            if (bundle != null)
            {
                m_Request = bundle.m_AssetBundle.LoadAssetAsync(m_AssetName, m_Type);
                return false;
            }
            return m_DownloadingError == null;
        }

        public override bool IsDone()
        {
            // A failed bundle never gives a request, so the operation ends with no asset.
            if (m_Request == null && m_DownloadingError != null)
            {
                UDebug.LogError(m_DownloadingError);
                return true;
            }
            return m_Request != null && m_Request.isDone;
        }
    }
}
