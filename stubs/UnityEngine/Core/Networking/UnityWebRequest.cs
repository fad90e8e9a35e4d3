// Stand-in for UnityEngine (Unity engine): UnityWebRequest — HTTP through HttpClient, file:// and plain paths from disk;
// it finishes on the player loop (a coroutine can yield SendWebRequest()/Send()).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbHEAD = "HEAD";
        public const string kHttpVerbPOST = "POST";
        public const string kHttpVerbPUT = "PUT";
        public const string kHttpVerbCREATE = "CREATE";
        public const string kHttpVerbDELETE = "DELETE";

        public enum Result
        {
            InProgress = 0,
            Success = 1,
            ConnectionError = 2,
            ProtocolError = 3,
            DataProcessingError = 4
        }

        private readonly Dictionary<string, string> m_requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private WebFetch m_fetch;
        private UnityWebRequestAsyncOperation m_operation;
        private bool m_disposed;

        public UnityWebRequest()
        {
            method = kHttpVerbGET;
        }

        public UnityWebRequest(string url) : this()
        {
            this.url = url;
        }

        public UnityWebRequest(Uri uri) : this(uri.AbsoluteUri)
        {
        }

        public UnityWebRequest(string url, string method) : this(url)
        {
            this.method = method;
        }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) : this(url, method)
        {
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }

        public Uri uri
        {
            get { return new Uri(url); }
            set { url = value.AbsoluteUri; }
        }

        public string method { get; set; }

        public DownloadHandler downloadHandler { get; set; }

        public UploadHandler uploadHandler { get; set; }

        public int timeout { get; set; }

        /// <summary>
        /// Only stored: SendWebRequest passes just the timeout to the fetch, so this limit,
        /// chunkedTransfer and useHttpContinue change nothing here, unlike Unity, which stops after
        /// this many redirects.
        /// </summary>
        public int redirectLimit { get; set; } = 32;

        public bool chunkedTransfer { get; set; }

        public bool useHttpContinue { get; set; } = true;

        public bool disposeDownloadHandlerOnDispose { get; set; } = true;

        public bool disposeUploadHandlerOnDispose { get; set; } = true;

        // ---- constructors for common requests ----

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        }

        public static UnityWebRequest Delete(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbDELETE);
        }

        public static UnityWebRequest Head(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbHEAD);
        }

        public static UnityWebRequest Put(string uri, byte[] bodyData)
        {
            return new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData));
        }

        public static UnityWebRequest Put(string uri, string bodyData)
        {
            return Put(uri, Encoding.UTF8.GetBytes(bodyData ?? ""));
        }

        // The string is sent url-escaped as a form body, as Unity does.
        public static UnityWebRequest Post(string uri, string postData)
        {
            byte[] body = string.IsNullOrEmpty(postData) ? null : Encoding.UTF8.GetBytes(WWW.EscapeURL(postData));
            UnityWebRequest r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), body != null ? new UploadHandlerRaw(body) : null);
            r.SetRequestHeader("Content-Type", "application/x-www-form-urlencoded");
            return r;
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            byte[] body = formData != null ? formData.data : null;
            UnityWebRequest r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), body != null && body.Length > 0 ? new UploadHandlerRaw(body) : null);
            if (formData != null)
            {
                foreach (KeyValuePair<string, string> h in formData.headers)
                {
                    r.SetRequestHeader(h.Key, h.Value);
                }
            }
            return r;
        }

        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            WWWForm form = new WWWForm();
            if (formFields != null)
            {
                foreach (KeyValuePair<string, string> kv in formFields)
                {
                    form.AddField(kv.Key, kv.Value);
                }
            }
            return Post(uri, form);
        }

        public static UnityWebRequest GetAssetBundle(string uri)
        {
            return GetAssetBundle(uri, 0u);
        }

        public static UnityWebRequest GetAssetBundle(string uri, uint crc)
        {
            return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerAssetBundle(uri, crc), null);
        }

        public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc)
        {
            return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerAssetBundle(uri, version, crc), null);
        }

        public static UnityWebRequest GetTexture(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerTexture(), null);
        }

        public static UnityWebRequest GetTexture(string uri, bool nonReadable)
        {
            // nonReadable is ignored, unlike Unity, where true gives a texture whose pixels script
            // cannot read.
            return GetTexture(uri);
        }

        // ---- headers ----

        public void SetRequestHeader(string name, string value)
        {
            m_requestHeaders[name] = value;
        }

        public string GetRequestHeader(string name)
        {
            string v;
            return m_requestHeaders.TryGetValue(name, out v) ? v : null;
        }

        public string GetResponseHeader(string name)
        {
            string v;
            return m_fetch != null && m_fetch.done && m_fetch.responseHeaders.TryGetValue(name, out v) ? v : null;
        }

        public Dictionary<string, string> GetResponseHeaders()
        {
            return m_fetch != null && m_fetch.done ? new Dictionary<string, string>(m_fetch.responseHeaders) : null;
        }

        // ---- sending ----

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_operation != null)
            {
                throw new InvalidOperationException("UnityWebRequest has already been sent; its request cannot be sent again");
            }
            m_operation = new UnityWebRequestAsyncOperation();
            m_operation.webRequest = this;
            m_fetch = new WebFetch();
            Dictionary<string, string> headers = new Dictionary<string, string>(m_requestHeaders);
            byte[] body = uploadHandler != null ? uploadHandler.data : null;
            if (body != null && uploadHandler.contentType != null && !headers.ContainsKey("Content-Type"))
            {
                headers["Content-Type"] = uploadHandler.contentType;
            }
            WebFetch fetch = m_fetch;
            m_fetch.Start(url, method, body, headers, timeout, () =>
            {
                if (fetch.networkError == null && downloadHandler != null)
                {
                    try
                    {
                        downloadHandler.Deliver(fetch.body, fetch.localPath);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
                m_operation.Complete();
            });
            return m_operation;
        }

        [Obsolete("Use SendWebRequest.  It returns a UnityWebRequestAsyncOperation which contains a reference to the WebRequest object.")]
        public AsyncOperation Send()
        {
            return SendWebRequest();
        }

        public void Abort()
        {
            if (m_fetch != null && !m_fetch.done)
            {
                m_fetch.Abort();
            }
        }

        // ---- results ----

        public bool isDone
        {
            get { return m_operation != null && m_operation.isDone; }
        }

        public bool isModifiable
        {
            get { return m_operation == null; }
        }

        public bool isNetworkError
        {
            get { return isDone && m_fetch.networkError != null; }
        }

        [Obsolete("UnityWebRequest.isError has been renamed to isNetworkError for clarity. (UnityUpgradable) -> isNetworkError", false)]
        public bool isError
        {
            get { return isNetworkError; }
        }

        public bool isHttpError
        {
            get { return isDone && m_fetch.networkError == null && m_fetch.statusCode >= 400; }
        }

        public Result result
        {
            get
            {
                if (!isDone)
                {
                    return Result.InProgress;
                }
                if (isNetworkError)
                {
                    return Result.ConnectionError;
                }
                // DataProcessingError is never returned in this stub, unlike Unity, which reports
                // it when received data fails to process; here an exception from the download
                // handler is only logged.
                return isHttpError ? Result.ProtocolError : Result.Success;
            }
        }

        public string error
        {
            get
            {
                if (!isDone)
                {
                    return null;
                }
                return m_fetch.networkError ?? m_fetch.HttpError;
            }
        }

        public long responseCode
        {
            get { return isDone ? m_fetch.statusCode : -1; }
        }

        public float downloadProgress
        {
            get
            {
                if (m_operation == null)
                {
                    return -1f;
                }
                if (isDone)
                {
                    return 1f;
                }
                return downloadHandler != null ? downloadHandler.Progress : 0f;
            }
        }

        public float uploadProgress
        {
            // Only 0 or 1 here once sent, unlike Unity, which reports fractional upload progress.
            get { return m_operation == null ? -1f : (isDone ? 1f : 0f); }
        }

        public ulong downloadedBytes
        {
            // Zero until the request is done, unlike Unity, which counts bytes as they arrive.
            get { return isDone ? (ulong)m_fetch.body.Length : 0ul; }
        }

        public ulong uploadedBytes
        {
            get { return isDone && uploadHandler != null && uploadHandler.data != null ? (ulong)uploadHandler.data.Length : 0ul; }
        }

        public void Dispose()
        {
            if (m_disposed)
            {
                return;
            }
            m_disposed = true;
            Abort();
            if (disposeDownloadHandlerOnDispose && downloadHandler != null)
            {
                downloadHandler.Dispose();
            }
            if (disposeUploadHandlerOnDispose && uploadHandler != null)
            {
                uploadHandler.Dispose();
            }
        }

        public static string EscapeURL(string s)
        {
            return WWW.EscapeURL(s);
        }

        public static string UnEscapeURL(string s)
        {
            return WWW.UnEscapeURL(s);
        }
    }
}
