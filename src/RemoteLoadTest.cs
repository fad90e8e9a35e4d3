/*
 * Test component that logs Unity's data folders at start. A button click passes the lowercased
 * asset config JSON path under AssetPath.UpdatePath and a local target under AssetPath.ConfigPath
 * to LoadViaRequest.DownloadFile. Progress is reported to a slider, and on completion either the
 * error or the local file's text is shown.
 */
using System;
using System.IO;
using Summoner;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class RemoteLoadTest : MonoBehaviour
{
    public Button Btn_Start;

    public Slider Sdr_Progress;
    public Text Text_Content;

    private void Start()
    {
        Debug.Log(Application.dataPath);
        Debug.Log(Application.streamingAssetsPath);
        Debug.Log(Application.persistentDataPath);
        Debug.Log(Application.temporaryCachePath);
        if (Btn_Start != null)
        {
            Btn_Start.onClick.AddListener(OnClickButton);
        }
    }

    /// <summary>
    /// The target path built here must match the one read back in OnCompleted.
    /// </summary>
    private void OnClickButton()
    {
        LoadViaRequest.DownloadFile(AssetPath.UpdatePath + "/" + AssetPath.AssetConfigName.ToLower() + ".json",
            AssetPath.ConfigPath + "/" + AssetPath.AssetConfigName.ToLower() + ".json",
            OnProgress, OnCompleted);
    }

    private void OnProgress(float progress)
    {
        if (Sdr_Progress != null)
        {
            Sdr_Progress.value = progress;
        }
    }

    /// <summary>
    /// A null or empty error counts as success. File.Open with FileMode.Open throws if the file is
    /// missing at that path.
    /// </summary>
    private void OnCompleted(string error)
    {
        if (Text_Content != null)
        {
            if (!string.IsNullOrEmpty(error))
                Text_Content.text = error;
            else
            {
                using (var sr = new StreamReader(File.Open(AssetPath.ConfigPath + "/" + AssetPath.AssetConfigName.ToLower() + ".json",
                    FileMode.Open)))
                {
                    Text_Content.text = sr.ReadToEnd();
                }
            }
        }
    }
}
