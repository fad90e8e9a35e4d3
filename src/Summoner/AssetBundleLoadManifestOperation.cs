/*
 * Loads the AssetBundleManifest asset through the full asset-load operation. Once its request is
 * done, it stores the manifest on the AssetBundleManager singleton and returns false to report
 * that it is finished.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace Summoner{
	public class AssetBundleLoadManifestOperation : AssetBundleLoadAssetOperationFull {

		public AssetBundleLoadManifestOperation (string bundleName, string assetName, System.Type type)
			: base (bundleName, assetName, type) {
		}

		public override bool Update () {
			base.Update ();

			if(m_Request != null && m_Request.isDone) {
				AssetBundleManager.Instance.AssetBundleManifestObject = GetAsset<AssetBundleManifest>();
				return false;
			} else
				return true;
		}
	}
}
