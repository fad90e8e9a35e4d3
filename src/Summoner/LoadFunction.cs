/*
 * Loads one named asset from an asset bundle through AssetBundleManager, in a coroutine hosted on
 * a singleton component that is created on first use. LoadBundleAsync starts the coroutine, which
 * waits for the load operation to finish. Entries whose type is GameObject are instantiated, and
 * the copy is returned rather than the loaded asset. If a parameter is given, the result is
 * wrapped with it in a LoadParam, so the callback gets its own context back.
 */
using UnityEngine;
using System.Collections;

namespace Summoner{
    //リソースをロードする
    public class LoadFunction : MonoBehaviour {
        #region singleton
        static LoadFunction _instance;
        public static LoadFunction instance
        {
            get{
                if(_instance == null) {
                    _instance = (LoadFunction)FindObjectOfType(typeof(LoadFunction));
                }
                if(_instance == null) {
                    var holder = new GameObject("LoadFunction");
                    _instance = holder.AddComponent<LoadFunction>();
                }
                return _instance;
            }
        }
        #endregion
        #region public
        //アセットバンドルのロード
        IEnumerator AssetBundleIEnum(LoadMission info , System.Action<object> callback = null , object parameter = null)
        {
            // The bundle name is the asset name in lower case. If no operation comes back, the
            // coroutine ends without ever calling the callback.
            AssetBundleLoadAssetOperation request = AssetBundleManager.Instance.LoadAssetAsync(info.assetname.ToLower() , info.assetname , typeof(Object));
            if(request == null) {
                yield break;
            }
            // Running the operation as a nested coroutine suspends this one until the asset has
            // loaded.
            yield return StartCoroutine(request);

            if(callback != null)
            {
                Object asset = request.GetAsset<Object>();

                if(parameter == null)
                {
                    // The type name must match "UnityEngine.GameObject" exactly to be
                    // instantiated.
                    if(info.type == "UnityEngine.GameObject"){
                        callback(Instantiate(asset));
                    }
                    else{
                        callback(asset);
                    }
                }
                else{
                   
                    if(info.type == "UnityEngine.GameObject") {
                        callback(new LoadParam{ obj = Instantiate(asset) , parameter = parameter });
                    }
                    else{
                        callback(new LoadParam{ obj = asset , parameter = parameter });
                    }

                }
            }
        }
        
        //非同期ロード(アセットバンドル）
        public void LoadBundleAsync(LoadMission info , System.Action<object> callback = null , object parameter = null)
        {
            StartCoroutine(AssetBundleIEnum(info , callback , parameter));
        }
        #endregion
        #region protected
        #endregion
        #region private
        #endregion
    }
}
