/*
 * Downloads a URL straight to a file on disk. DownloadFile runs a coroutine on a singleton
 * component that is created on first use. FileDownloadHandler writes each received chunk to a
 * FileStream and works out progress as bytes written divided by the reported Content-Length. While
 * the request runs, the coroutine reports that progress to onProgress once per frame. At the end
 * it passes the callback either the error text or an empty string.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using UnityEngine.Networking;
using System;

public class LoadViaRequest : MonoBehaviour
{
    #region singleton
    static LoadViaRequest _instance;
    /// <summary>
    /// Reuses a component already in the scene if there is one, and otherwise creates a GameObject
    /// named "LoadViaRequest" to hold a new one, so the getter never returns null.
    /// </summary>
    public static LoadViaRequest Instance
    {
        get{
            if(_instance == null) {
                _instance = (LoadViaRequest)FindObjectOfType(typeof(LoadViaRequest));
            }
            if(_instance == null) {
                var holder = new GameObject("LoadViaRequest");
                _instance = holder.AddComponent<LoadViaRequest>();
            }
            return _instance;
        }
    }
    #endregion
    #region Public
    /// <summary>
    /// The coroutine runs on the singleton's GameObject, so destroying that object stops every
    /// download in progress.
    /// </summary>
    public static void DownloadFile(string url, string savepath , System.Action<float> onProgress , System.Action<string> callback)
    {
        Instance.StartCoroutine(Instance.DownloadFileAsync(url, savepath, onProgress, callback));
    }
    #endregion
    #region Private
    IEnumerator DownloadFileAsync(string url,string savepath , System.Action<float> onProgress , System.Action<string> callback)
    {
        // ダウンロードファイルサイズを事前に取得しておく必要があるため、一時的にファイルを保存
        // Content-Length ヘッダが削除される現象を回避
        //  https://issuetracker.unity3d.com/issues/unitywebrequest-dot-get-response-header-content-length-is-zero-when-using-unitywebrequest-dot-downloadhandlerfile
        
        //fileDownload handler 使用してデータを書き込む。
        var uwr = UnityWebRequest.Get(url);
        var handler = new FileDownloadHandler(savepath);

        uwr.downloadHandler = handler;

        uwr.Send();

        // Reading downloadProgress calls the handler's GetProgress, so the value passed to
        // onProgress comes from the byte counts kept below.
        while(!uwr.isDone) {
            // progress計算
            if(onProgress != null) {
                var progress = uwr.downloadProgress;
                onProgress(progress);
            }
            yield return null;
        }

        // error判定
        if(uwr.isError)
        {
            Debug.LogError(uwr.error);
            if(callback != null)
            {
                callback(uwr.error);
            }
        }else
        {
            if(callback != null)
            {
                callback(string.Empty);
            }
        }
  
        // The handler is disposed only after the callback has run.
        handler.Dispose();
    }
    #endregion
}

/// <summary>
/// Streams the response body into a file instead of memory, counting the bytes written so that
/// progress can be computed.
/// </summary>
public class FileDownloadHandler : DownloadHandlerScript
{
    /// <summary>
    /// 書き込む用のファイルストリーム
    /// </summary>
    private FileStream _fileStream;
    
    /// <summary>
    /// 書き込み位置
    /// </summary>
    private int _offset;

    /// <summary>
    /// コンテンツのサイズ
    /// </summary>
    private int _length;

    public int Length{get{return _length;}}

    /// <summary>
    /// 指定したパスとバッファサイズでハンドラを作成
    /// </summary>
    /// <param name="path">Path.</param>
    public FileDownloadHandler(string path):base(new byte[256 * 1024]) // 256 * 1024 = 256KB バッファのデフォルトサイズは1KBらしい
    {
        _fileStream = new FileStream(path , FileMode.Create , FileAccess.Write);
    }

    /// <summary>
    /// Writes only the first dataLength bytes, because the buffer may be only partly filled.
    /// Returning true lets the download continue.
    /// </summary>
    protected override bool ReceiveData(byte[] data, int dataLength)
    {
        _fileStream.Write(data, 0, dataLength);
        _offset += dataLength;
        return true;
    }

    protected override void CompleteContent()
    {
        _fileStream.Flush();
        _fileStream.Close();
        _fileStream.Dispose();
    }

    protected override void ReceiveContentLength(int contentLength)
    {
        _length = contentLength;
    }

    protected override float GetProgress()
    {
        // Returns 0 when no Content-Length was received, avoiding a division by zero. For example,
        // 131072 bytes of 262144 gives 0.5.
        if(_length == 0) return 0;
        return (float)_offset / _length;
    }
}
