/*
 * Brings the persistent data folder up to date with the configs and asset bundles shipped in
 * StreamingAssets. CheckAssets reads a version file from each location, compares the numbers and
 * reports through OnHasUpgradeCallback whether anything must be copied. Copy relies on the loaded
 * infos and on the copy_configs and copy_assets flags left by that check, so it must run
 * afterwards. It writes changed config files one by one, extracts the asset zips, and only then
 * saves the streaming version files locally. Progress goes out as UpdateGame events: from the copy
 * loop for configs, and from Update while zips extract.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.IO;
using Game.UI;
using Game.Event;
using Game.Config;
using Summoner;



public class AssetsManager : MonoBehaviour
{

    static AssetsManager _instance;
    /// <summary>
    /// Builds a new GameObject on first use. It is not looked up in the scene or kept across scene
    /// loads here.
    /// </summary>
    public static AssetsManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject assetsManager = new GameObject("AssetsManager");
                _instance = assetsManager.AddComponent<AssetsManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Read from StreamingAssets. It stays unset if the request fails.
    /// </summary>
    GameConfigInfo streaming_config_info;
    AssetBundleInfoConfig streaming_asset_info;

    /// <summary>
    /// Read from persistent data. It stays null when the file doesn't exist, and the comparisons
    /// treat that as needing a copy.
    /// </summary>
    GameConfigInfo document_config_info;
    AssetBundleInfoConfig document_asset_info;

    /// <summary>
    /// Set by the version comparison and cleared again when a copy step fails. SaveUpgradeConfigs
    /// then skips writing the new version, so the next check finds the upgrade again.
    /// </summary>
    private bool copy_configs;
    private bool copy_assets;
    public System.Action<bool> OnHasUpgradeCallback;
    public System.Action OnUpgradeEndCallback;
    private bool show_zip_percent;


    /// <summary>
    /// Shared by the config copy loop and the zip loop. They don't overlap because
    /// CopyAllFilesToDocument runs them one after another.
    /// </summary>
    private int current_index;
    private List<string> files_name_list = new List<string>();

    private void Update()
    {
        if (show_zip_percent)
        {
            // Fraction of extracted entries: ZipNumber 30 with 120 assets gives 0.25. With an
            // empty asset list the float division yields NaN or infinity instead of throwing.
            var pp = ZipManager.ZipNumber *1.0f / streaming_asset_info.assets.Count;
            UpdateMessage message = new UpdateMessage();
            message.Progress = pp;
            TranslationConfig progressConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(76020);
            message.Message = progressConfig.text;
            EventCenter.Instance.SendEvent(EnumEventType.UpdateGame, message);
        }
    }


    public void CheckAssets()
    {
        StartCoroutine(CheckStreamingAssetsWithDoument());
    }

    /// <summary>
    /// 异步获取streaming的配置文件
    /// </summary>
    IEnumerator CheckStreamingAssetsWithDoument()
    {
        // The streaming files arrive asynchronously, so the comparison waits for both requests
        // before reading the local files.
        yield return GetStreamingAssetsConfigs();
        GetDocumentConfigs();
        bool result = CompareVersions();
        if (OnHasUpgradeCallback != null)
        {
            OnHasUpgradeCallback(result);
        }
    }

    IEnumerator GetStreamingAssetsConfigs()
    {
        string config_path = CommonFunction.GetStreamingAssetPath() + "/" + AssetPath.HotConfigName.ToLower() + ".json";
        // Read with WWW rather than File because on Android the streaming assets sit inside the
        // package archive. The config name is lowercased here and in SaveUpgradeConfigs, while the
        // asset info name is used as is in both places.
        WWW www = new WWW(config_path);
        yield return www;
        if(www.isDone && string.IsNullOrEmpty(www.error))
        {
            streaming_config_info = JsonSerializer.UnpackJson<GameConfigInfo>(www.text);
            streaming_config_info.RefreshDict();
        }
        string asset_path = CommonFunction.GetStreamingAssetPath() + "/" + AssetPath.AssetBundleInfoName + ".json";
        www = new WWW(asset_path);
        yield return www;
        if (www.isDone && string.IsNullOrEmpty(www.error))
        {
            streaming_asset_info = JsonSerializer.UnpackJson<AssetBundleInfoConfig>(www.text);
        }
    }

    void GetDocumentConfigs()
    {
        string config_path = UnityEngine.Application.persistentDataPath + "/" + AssetPath.HotConfigName.ToLower() + ".json";
        if (File.Exists(config_path))
        {
            string config_text = File.ReadAllText(config_path, System.Text.Encoding.UTF8);
            document_config_info = JsonSerializer.UnpackJson<GameConfigInfo>(config_text);
            document_config_info.RefreshDict();
        }

        string asset_path = UnityEngine.Application.persistentDataPath + "/" + AssetPath.AssetBundleInfoName + ".json";
        if (File.Exists(asset_path))
        {
            string asset_text = File.ReadAllText(asset_path, System.Text.Encoding.UTF8);
            document_asset_info = JsonSerializer.UnpackJson<AssetBundleInfoConfig>(asset_text);
        }
    }

    void CompareConfigVersions()
    {
        copy_configs = false;
        if(streaming_config_info != null)
        {
            // Versions are parsed as whole numbers, so a non-numeric string throws. Streaming
            // "105" against local "104" sets copy_configs. "104" against "104" leaves it false.
            long streaming_config_version = long.Parse(streaming_config_info.version);
            if (document_config_info != null)
            {
                long document_config_version = long.Parse(document_config_info.version);
                if (streaming_config_version > document_config_version)
                {
                    copy_configs = true;
                }
            }
            else
            {
                copy_configs = true;
            }
        }
    }

    void CompareAssetVersions()
    {
        copy_assets = false;
        if(streaming_asset_info != null)
        {
            long streaming_asset_version = long.Parse(streaming_asset_info.version);
            if(document_asset_info != null)
            {
                long document_asset_version = long.Parse(document_asset_info.version);
                if (streaming_asset_version > document_asset_version)
                {
                    copy_assets = true;
                }
            }
            else
            {
                copy_assets = true;
            }

        }
    }

    bool CompareVersions()
    {
        CompareConfigVersions();
        CompareAssetVersions();
        return copy_configs || copy_assets;
    }

    public void Copy()
    {
        files_name_list.Clear();
        GetAllNeedUpgradeConfigs();
        StartCoroutine(CopyAllFilesToDocument());
    }

    void GetAllNeedUpgradeConfigs()
    {
        if(!copy_configs)
        {
            return;
        }

        bool need_add = false;
        foreach (var config in streaming_config_info.assets)
        {
            need_add = false;
            // A config is copied if there is no local config info, if its name is missing there,
            // or if the Md5 strings differ. The copied file is the asset name plus ".txt".
            if(document_config_info == null)
            {
                need_add = true;
            }
            else
            {
                AssetInfo document_info;
                if (document_config_info.assets_dict.TryGetValue(config.assetName, out document_info))
                {
                    if(config.Md5.CompareTo(document_info.Md5) != 0)
                    {
                        need_add = true;
                    }
                }
                else
                {
                    need_add = true;
                }
            }
            if(need_add)
            {
                files_name_list.Add(config.assetName + ".txt");
            }
        }
    }

    IEnumerator CopyAllFilesToDocument(){
        int count = files_name_list.Count;
        if(count > 0){
            Singleton<LoadUnzipUIControl>.Instance.SetLoadingTipsInfo(13063013, true);
            current_index = 0;
            while (current_index < count){
                UpdateMessage message = new UpdateMessage();
                // Progress is sent before each copy, so with three files the values are 0, 0.33
                // and 0.67.
                message.Progress = current_index * 1.0f/count;
                TranslationConfig progressConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(76019);
                message.Message = progressConfig.text ;
                EventCenter.Instance.SendEvent(EnumEventType.UpdateGame, message);
                yield return CopyFileToDocument(files_name_list[current_index]);
                current_index++;
            }
        }
        // Runs whether or not any configs were copied, because the zip step checks copy_assets
        // itself.
        yield return CopyStreamingAssetsZipToTemp();
        // Version files are written last. An interrupted upgrade therefore keeps the old versions,
        // and the next check repeats it.
        SaveUpgradeConfigs();
        if (OnUpgradeEndCallback != null)
        {
            OnUpgradeEndCallback();
        }
    }

    IEnumerator CopyStreamingAssetsZipToTemp()
    {
        if (copy_assets && streaming_asset_info != null)
        {
            Singleton<LoadUnzipUIControl>.Instance.SetLoadingTipsInfo(13063014, true);
            show_zip_percent = true;
            ZipManager.ZipNumber = 0;
            string groupZipName = "AssetBundle_";
            current_index = 0;
            // Zips are named AssetBundle_0.zip up to zip_count - 1. A failed read logs and leaves the
            // asset version unsaved, and the loop moves on to the next zip.
            while (current_index < streaming_asset_info.zip_count)
            {
                string zip_name = groupZipName + current_index+ ".zip";
                string path = CommonFunction.GetStreamingAssetPath() + "/" + zip_name;
                WWW read_www = new WWW(path);
                yield return read_www;
                if (read_www.isDone && string.IsNullOrEmpty(read_www.error))
                {
                    // Each zip is extracted into persistentDataPath and awaited before the next
                    // one is fetched.
                    yield return ZipManager.Extract(read_www.bytes, UnityEngine.Application.persistentDataPath);
                }
                else
                {
                    Debug.LogError("asset zip error!");
                    copy_assets = false;
                }
                current_index++;
            }
            show_zip_percent = false;
        }
        yield return null;
    }

    IEnumerator CopyFileToDocument(string file_name){
        string path = CommonFunction.GetStreamingAssetPath()+"/"+ file_name; 
        WWW www = new WWW(path);
        yield return www;
        if (www.isDone && string.IsNullOrEmpty(www.error)){
            // FileMode.Create overwrites an existing file. A failed read clears copy_configs, but
            // the loop goes on with the remaining files.
            FileStream fileStream = new FileStream(UnityEngine.Application.persistentDataPath + "/" + file_name, FileMode.Create);
            fileStream.Write(www.bytes, 0, www.bytes.Length);
            fileStream.Flush();
            fileStream.Close();
        }
        else
        {
            Debug.LogError("config copy error!");
            copy_configs = false;
        }
    }

    void SaveUpgradeConfigs()
    {
        if(copy_configs && streaming_config_info != null)
        {
            ReplaceFile(JsonSerializer.PackJson(streaming_config_info), AssetPath.HotConfigName.ToLower());
        }

        if (copy_assets && streaming_asset_info != null)
        {
            ReplaceFile(JsonSerializer.PackJson(streaming_asset_info), AssetPath.AssetBundleInfoName);
        }
    }

    void ReplaceFile(string content, string fileName){
        // FileMode.Create truncates any earlier version file. The UTF-8 bytes match the encoding
        // GetDocumentConfigs reads back with.
        FileStream fileStream = new FileStream(UnityEngine.Application.persistentDataPath + "/" + fileName + ".json", FileMode.Create);
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(content);
        fileStream.Write(bytes, 0, bytes.Length);
        fileStream.Flush();
        fileStream.Close();
    }
}
