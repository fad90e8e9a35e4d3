/*
 * Checks a server for newer config and asset bundle files and downloads the changed ones into the
 * persistent data folder. TryCheckUpdate clears the temporary cache and asks GameInit for server
 * init data; its callback fetches the remote config and asset manifests, reads the local copies,
 * and DetectUpdate compares them by version and per-file hash. It then either raises onHasUpdate
 * with the total byte size or completes at once. A caller that accepts the update calls
 * ReadyUpdate, which queues the recorded names; UpdateIEnumer downloads them, then saves the
 * remote manifests and raises onCompleted, or raises onError so Resume can retry the same queue.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using System.Text;

namespace Summoner
{
    public class UpdateFeature : MonoBehaviour
    {
        /// <summary>
        /// Cached singleton returned by Instance; null until the first access finds or creates one.
        /// </summary>
        private static UpdateFeature _instance;
        /// <summary>
        /// Local manifests come from persistentDataPath and remote ones from the server; each stays
        /// null when its file is missing or the request fails. The Detect methods treat a null
        /// local manifest as version 0 and count every remote file as changed.
        /// </summary>
        private AssetBundleInfoConfig _localAssetInfo;
        private AssetBundleInfoConfig _remoteAssetInfo;
        private GameConfigInfo        _localConfigInfo;
        private GameConfigInfo        _remoteConfigInfo;

        /// <summary>
        /// Set by DetectConfig and DetectAsset; ReadyUpdate enqueues exactly this many names from
        /// the matching name list, so each count must match its list.
        /// </summary>
        private int _assetTotalUpdateFileCount;
        private int _configTotalUpdateFileCount;
        /// <summary>
        /// Sum of abSize over every changed config and asset file, reported through onHasUpdate.
        /// </summary>
        private ulong _updateAssetBundleSize;

        private Queue<AssetInfo> _assetUpdatequeue = new Queue<AssetInfo>();
        private Queue<AssetInfo> _configUpdatequeue = new Queue<AssetInfo>();

        private List<AssetInfo> _assetRemoveList = new List<AssetInfo>();
        private List<AssetInfo> _configRemoveList = new List<AssetInfo>();

        private string _refreshConfigName = string.Empty;

        private string _assetVersion = string.Empty;
        private string _configVersion = string.Empty;

        /// <summary>
        /// Names of changed files in manifest key order, filled by the Detect methods and read by
        /// ReadyUpdate.
        /// </summary>
        private List<string> _configNameUpdateList = new List<string>();
        private List<string> _assetNameUpdateList  = new List<string>();

        /// <summary>
        /// True only while UpdateIEnumer is draining the download queue.
        /// </summary>
        private bool update_state = false;

        /// <summary>
        /// One pending download: the full URL, the name relative to persistentDataPath, and the
        /// extension appended to both the URL and the saved file name.
        /// </summary>
        public class UpdateInfo
        {
            public string url;
            public string file_name;
            public string postfix;
        }

        /// <summary>
        /// An item leaves this queue only after its request succeeds, so a failed file stays at the
        /// head for the next attempt or for Resume.
        /// </summary>
        private Queue<UpdateInfo> _update_infos = new Queue<UpdateInfo>();

        /// <summary>
        /// Request in flight for RequestFile, read by Progress and set back to null when the
        /// request ends.
        /// </summary>
        UnityWebRequest www;
        protected void Update()
        {
        }

        /// <summary>
        /// Finds an existing UpdateFeature in the scene or, failing that, creates a GameObject
        /// named UpdateFeature carrying a new one.
        /// </summary>
        public static UpdateFeature Instance
        {
            get
            {
                // 宣告Instance Manager 的實體，它使用到singleton 
                if (_instance == null)
                {
                    _instance = (UpdateFeature)FindObjectOfType(typeof(UpdateFeature));
                }
                if (_instance == null)
                {
                    var instanceContainer = new GameObject("UpdateFeature");
                    _instance = instanceContainer.AddComponent<UpdateFeature>();
                }
                return _instance;
            }
        }

        AssetInfo _currentMission;
        
        public void TryCheckUpdate()
        {
            var serverInfo = GameInit.Instance.GetCurrentServerInfo();

            // 在Editor 模式下，資源是本地的，不需要檢查更新
            if (AssetPath.IsEditor)
            {
                Complete();
            }
            else
            {
                // Directory.GetFiles lists only top-level files, so subfolders of the cache are
                // left in place.
                string[] tmp = Directory.GetFiles(AssetPath.TemporaryCachePath);

                if (tmp != null && tmp.Length > 0)
                {
                    for(int i = 0; i < tmp.Length; ++i)
                    {
                        File.Delete(tmp[i]);
                    }
                }

                // The check continues asynchronously once GameInit invokes GetInitDataCallback.
                GameInit.Instance.GetServerInitData(GetInitDataCallback);
            }
        }

        private void GetInitDataCallback()
        {
            // Runs as a coroutine so the manifest requests can wait across frames.
            StartCoroutine(TryCheckAllUpdate());
        }

        /// <summary>
        /// Configs are fetched before assets, each waiting for its request; with no init data both
        /// remote manifests keep their earlier values (null on a first run) and DetectUpdate still
        /// runs.
        /// </summary>
        IEnumerator TryCheckAllUpdate()
        {
            BaseServerInitData data = GameInit.Instance.GetServerInitData();

            if (data != null)
            {
                yield return GetConfigsUpdateInfo(data.url, data.cfgVersion);
                yield return GetAssetsUpdateInfo(data.url, data.resVersion);
            }

            DetectUpdate();
        }

        IEnumerator GetConfigsUpdateInfo(string base_url, string version)
        {
            // With a version the URL is base + version + "/" + name + ".json", without one the
            // version folder is dropped; e.g. base "B/" and version "12" give "B/12/name.json".
            // The config name is lower-cased.
            string url = !string.IsNullOrEmpty(version)
                         ? base_url + version + "/" + AssetPath.HotConfigName.ToLower() + ".json"
                         : base_url + AssetPath.HotConfigName.ToLower() + ".json";

            // The tick-count query string makes every URL unique, so a cached copy of the manifest
            // is not returned.
            url =  url + "?t=" +  DateTime.Now.Ticks.ToString();
            Debug.Log("Config path = " + url);
            UnityWebRequest www = UnityWebRequest.Get(url);
            yield return www.Send();
            // Cleared before the response check so a failed request leaves no remote manifest from
            // an earlier check.
            _remoteConfigInfo = null;
            if (www.isDone && !www.isError && www.responseCode == 200)
            {
                _remoteConfigInfo = JsonSerializer.UnpackJson<GameConfigInfo>(www.downloadHandler.text);
                // RefreshDict runs on both the remote and the local config manifest before
                // DetectConfig reads their assets_dict.
                _remoteConfigInfo.RefreshDict();
            }


            string config_path = Application.persistentDataPath + "/" + AssetPath.HotConfigName.ToLower() + ".json";
            if (File.Exists(config_path))
            {
                string content = File.ReadAllText(config_path, Encoding.UTF8);
                _localConfigInfo = JsonSerializer.UnpackJson<GameConfigInfo>(content);
                _localConfigInfo.RefreshDict();
            }
            else
            {
                _localConfigInfo = null;
            }
        }

        /// <summary>
        /// Same flow as GetConfigsUpdateInfo for the asset bundle manifest, except the name is not
        /// lower-cased and no RefreshDict call is made.
        /// </summary>
        IEnumerator GetAssetsUpdateInfo(string base_url, string version)
        {
            string url = !string.IsNullOrEmpty(version)
                         ? base_url + version + "/" + AssetPath.AssetBundleInfoName + ".json"
                         : base_url + AssetPath.AssetBundleInfoName + ".json";

            url =  url + "?t=" +  DateTime.Now.Ticks.ToString();
            Debug.Log("Asset path = " + url);
            UnityWebRequest www = UnityWebRequest.Get(url);
            yield return www.Send();
            _remoteAssetInfo = null;
            if (www.isDone && !www.isError && www.responseCode == 200)
            {
                _remoteAssetInfo = JsonSerializer.UnpackJson<AssetBundleInfoConfig>(www.downloadHandler.text);
            }

            string config_path = Application.persistentDataPath + "/" + AssetPath.AssetBundleInfoName + ".json";;
            if (File.Exists(config_path))
            {
                string content = File.ReadAllText(config_path, Encoding.UTF8);
                _localAssetInfo = JsonSerializer.UnpackJson<AssetBundleInfoConfig>(content);
            }
            else
            {
                _localAssetInfo = null;
            }
        }

        private void DetectUpdate()
        {
            // Reset here because both Detect methods add to it.
            _updateAssetBundleSize = 0;

            DetectConfig();
            DetectAsset();

            Debug.Log(_updateAssetBundleSize);

            // With changes, nothing further happens until a subscriber of onHasUpdate acts, for
            // example by calling ReadyUpdate; with no subscriber the flow stops here.
            if (CheckNeedUpdate())
            {
                // update
                if (onHasUpdate != null)
                {
                    onHasUpdate(_updateAssetBundleSize);
                }
            }
            else
            {
                Complete();
            }
        }

        /// <summary>
        /// Files are compared only when the remote version is strictly greater than the local one;
        /// then each remote entry is recorded if it is missing locally or its Md5 differs. Files
        /// present only locally are never recorded, and long.Parse throws a FormatException on a
        /// non-integer version.
        /// </summary>
        private void DetectConfig()
        {
            _configNameUpdateList.Clear();
            _configTotalUpdateFileCount = 0;

            if (_remoteConfigInfo != null)
            {
                long r_config_version = long.Parse(_remoteConfigInfo.version);
                long l_config_version = 0;

                if (_localConfigInfo != null)
                {
                    l_config_version = long.Parse(_localConfigInfo.version);
                }
                Debug.Log("Compare Config:" + r_config_version + " " + l_config_version);

                // Equal versions record nothing even when hashes differ; e.g. remote 5 against
                // local 5 skips the loop, while remote 6 against local 5 checks every file.
                if (r_config_version > l_config_version)
                {
                    AssetInfo r_asset = null;
                    AssetInfo l_asset = null;
                    bool need_record   = false;

                    foreach (string file_name in _remoteConfigInfo.assets_dict.Keys)
                    {
                        need_record = false;
                        r_asset     = _remoteConfigInfo.assets_dict[file_name];

                        if (_localConfigInfo != null)
                        {
                            if (_localConfigInfo.assets_dict.TryGetValue(file_name, out l_asset))
                            {
                                if (r_asset.Md5.CompareTo(l_asset.Md5) != 0)
                                {
                                    need_record = true;
                                }
                            }
                            else
                            {
                                need_record = true;
                            }
                        }
                        else
                        {
                            need_record = true;
                        }

                        if (need_record)
                        {
                            _configTotalUpdateFileCount++;
                            _updateAssetBundleSize += r_asset.abSize;
                            _configNameUpdateList.Add(file_name);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors DetectConfig for asset bundles, comparing the hash field of entries in assets
        /// instead of Md5 in assets_dict; sizes add into the same total as configs.
        /// </summary>
        private void DetectAsset()
        {
            _assetNameUpdateList.Clear();
            _assetTotalUpdateFileCount = 0;

            if (_remoteAssetInfo != null)
            {
                long r_asset_version = long.Parse(_remoteAssetInfo.version);
                long l_asset_version = 0;

                if (_localAssetInfo != null)
                {
                    l_asset_version = long.Parse(_localAssetInfo.version);
                }
                Debug.LogError("Compare Asset" + r_asset_version + " " + l_asset_version);

                if (r_asset_version > l_asset_version)
                {
                    AssetBundleInfoConfig.AssetBundleInfo r_asset = null;
                    AssetBundleInfoConfig.AssetBundleInfo l_asset = null;
                    bool need_record = false;

                    foreach (string file_name in _remoteAssetInfo.assets.Keys)
                    {
                        need_record = false;
                        r_asset = _remoteAssetInfo.assets[file_name];

                        if (_localAssetInfo != null)
                        {
                            if (_localAssetInfo.assets.TryGetValue(file_name, out l_asset))
                            {
                                if (r_asset.hash.CompareTo(l_asset.hash) != 0)
                                {
                                    need_record = true;
                                }
                            }
                            else
                            {
                                need_record = true;
                            }
                        }
                        else
                        {
                            need_record = true;
                        }

                        if (need_record)
                        {
                            _assetTotalUpdateFileCount++; 
                            _updateAssetBundleSize += r_asset.abSize;
                            _assetNameUpdateList.Add(file_name);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True when at least one config or asset file was recorded.
        /// </summary>
        private bool CheckNeedUpdate()
        {
            bool check_result = false;

            if (_configTotalUpdateFileCount + _assetTotalUpdateFileCount > 0)
            {
                check_result = true;
            }

            return check_result;
        }

        /// <summary>
        /// Config downloads are queued before asset downloads. Configs come from url + "Config/" +
        /// remote version + "/" + name + ".txt", assets from url + "Asset/" + version + "/" + name
        /// with no extension; e.g. version "7" and name "ui" give "Config/7/ui.txt" and
        /// "Asset/7/ui". A nonzero count needs the matching remote manifest from the last check.
        /// </summary>
        public void ReadyUpdate()
        {
            // Discards items left over from an earlier failed run before the new list is built.
            _update_infos.Clear();

            BaseServerInitData init_data = GameInit.Instance.GetServerInitData();

            if (_configTotalUpdateFileCount > 0) // update config
            {
                string config_version = _remoteConfigInfo.version;
                for (int i = 0; i < _configTotalUpdateFileCount; ++i)
                {
                    UpdateInfo info = new UpdateInfo();
                    info.file_name = _configNameUpdateList[i];
                    info.postfix = ".txt";
                    info.url = init_data.url + "Config/" + config_version + "/" + info.file_name + info.postfix;
                    _update_infos.Enqueue(info);
                }
            }

            if (_assetTotalUpdateFileCount > 0)
            {
                string asset_version = _remoteAssetInfo.version;
                for (int i = 0; i < _assetTotalUpdateFileCount; ++i)
                {
                    UpdateInfo info = new UpdateInfo();
                    info.file_name = _assetNameUpdateList[i];
                    info.postfix = string.Empty;
                    info.url = init_data.url + "Asset/" + asset_version + "/" + info.file_name + info.postfix;
                    _update_infos.Enqueue(info);
                }
            }

            StartCoroutine(UpdateIEnumer());
        }

        /// <summary>
        /// Downloads the queue head one file at a time. try_number counts failures across the whole
        /// run, not per file, so after five failed requests in total the loop stops with the
        /// remaining files still queued.
        /// </summary>
        IEnumerator UpdateIEnumer()
        {
            update_state = true;

            int try_number = 0;
            int length = _update_infos.Count;

            UpdateInfo info;

            while (_update_infos.Count > 0)
            {
                // Peek rather than Dequeue: the item is removed only in the success callback.
                info = _update_infos.Peek();

                if (onContent != null)
                {
                     // Reports the remaining count, including the current file, and the total;
                     // e.g. 3 and 10 means seven files are done.
                     onContent(_update_infos.Count, _configTotalUpdateFileCount + _assetTotalUpdateFileCount);
                }

                // RequestFile calls the callback before it ends, so the queue and counter are
                // already updated when this yield resumes.
                yield return RequestFile(info.url, info.file_name, info.postfix, (success) =>
                {
                    if (success)
                    {
                        _update_infos.Dequeue();
                    }
                    else
                    {
                        ++try_number;
                    }
                });

                if ( try_number >= 5)
                {
                    break;
                }
            }

            update_state = false;
            // Manifests are written only after every file is saved, so an interrupted run keeps
            // the old local versions and the next check finds the same changes again.
            if (_update_infos.Count == 0)
            {
                //儲存文件
                if (_configTotalUpdateFileCount > 0)
                {
                    if (_remoteConfigInfo != null)
                    {
                        SaveInfoFile(JsonSerializer.PackJson(_remoteConfigInfo), AssetPath.HotConfigName.ToLower());
                    }
                }

                if (_assetTotalUpdateFileCount > 0)
                {
                    if (_remoteAssetInfo != null)
                    {
                        SaveInfoFile(JsonSerializer.PackJson(_remoteAssetInfo), AssetPath.AssetBundleInfoName);
                    }
                }

                Complete();
            }
            else
            {
                if (onError != null)
                {
                    // The message is empty; after this the caller can retry with Resume.
                    onError(string.Empty);
                }
            }
            yield return null;
        }


        /// <summary>
        /// Reports success only for a finished, error-free 200 response whose target resolves
        /// inside persistentDataPath; the file is written before the callback runs.
        /// </summary>
        private IEnumerator RequestFile(string url, string file_name, string postfix, Action<bool> resultCallback = null)
        {
            bool success = false;

            // Kept in the field so Progress can read downloadProgress while the request runs.
            www = UnityWebRequest.Get(url);
            yield return www.Send();

            if (www.isDone)
            {
                if (!www.isError)
                {
                    if (www.responseCode == 200)
                    {
                        // Checked before writing so a name that resolves outside the data folder
                        // is logged as a failure instead of reaching the exception in
                        // SaveFileToDocument.
                        if (GetDocumentPath(file_name + postfix) != null)
                        {
                            success = true;
                            SendProgress(1f);
                            SaveFileToDocument(www.downloadHandler.data, file_name, postfix);
                        }
                        else
                        {
                            Debug.LogError("Invalid file name outside the data folder:" + file_name + postfix);
                        }
                    }
                    else
                    {
                        Debug.LogError("UnityWebRequest response code unsuccess!:" + www.responseCode);
                    }
                }
                else
                {
                    Debug.LogError("UnityWebRequest is Error:"+www.error);
                }
            }
            else
            {
                Debug.LogError("UnityWebRequest is not Done!");
            }

            www = null;
            if (resultCallback != null)
            {
                resultCallback(success);
            }
        }

        /// <summary>
        /// Replaces any existing file at the resolved path and throws ArgumentException when the
        /// name resolves outside persistentDataPath.
        /// </summary>
        private void SaveFileToDocument(byte[] data, string fileName, string postfix = "")
        {
            string savePath = GetDocumentPath(fileName + postfix);
            if (savePath == null)
            {
                throw new ArgumentException("File name resolves outside the data folder: " + fileName + postfix);
            }

            if (File.Exists(savePath))
            {
                File.Delete(savePath);
            }

            using (FileStream fs = new FileStream(savePath, FileMode.Create))
            {
                fs.Write(data, 0, data.Length);
                fs.Flush();
                fs.Close();
            }
        }

        /// <summary>
        /// Resolves the name against persistentDataPath and returns the full path only when it lies
        /// under that folder, otherwise null. The trailing separator on the prefix keeps a sibling
        /// folder with the same leading name from matching; e.g. base /d/data accepts /d/data/a.txt
        /// but rejects /d/data2/a.txt and ../x.
        /// </summary>
        private static string GetDocumentPath(string fileName)
        {
            string basePath = Path.GetFullPath(Application.persistentDataPath);
            string prefix = basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) ? basePath : basePath + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(Path.Combine(basePath, fileName));
            // Ordinal comparison, so a path differing only in letter case does not match.
            return fullPath.StartsWith(prefix, StringComparison.Ordinal) ? fullPath : null;
        }

        /// <summary>
        /// Saves the JSON as UTF-8 under fileName + ".json", the same path the manifest readers
        /// load on the next check.
        /// </summary>
        private void SaveInfoFile(string content, string fileName)
        {
            byte[] bs = Encoding.UTF8.GetBytes(content);

            SaveFileToDocument(bs, fileName, ".json");
        }

        /// <summary>
        /// Restarts from the current queue head with a fresh failure counter; does nothing when the
        /// queue is empty.
        /// </summary>
        public void Resume()
        {
            if (_update_infos.Count > 0)
            {
                StartCoroutine(UpdateIEnumer());
            }
        }

        /// <summary>
        /// onContent receives (remaining, total) per file, onHasUpdate the byte total of changed
        /// files, and onError an empty message after the failure limit.
        /// </summary>
        public event Action onCompleted;
        public event Action <int,int> onContent;
        public event Action<float> onProgess;
        public event Action<string> onError;
        public event Action<ulong> onHasUpdate;


        private void Complete()
        {
            if (onCompleted != null)
            {
                onCompleted();
            }
        }

        /// <summary>
        /// Forwards the in-flight request's download progress when a request exists.
        /// </summary>
        private void Progress()
        {
            if (www != null)
            {
                SendProgress(www.downloadProgress);
            }
        }

        private void SendProgress(float progress)
        {
        }
    }
}
