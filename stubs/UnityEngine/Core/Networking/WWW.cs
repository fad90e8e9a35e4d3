// Stand-in for UnityEngine (Unity engine): WWW, a download (HTTP through HttpClient, file:// and plain paths from disk)
// that finishes on the player loop; a coroutine can yield it.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly string m_url;
        private readonly WebFetch m_fetch = new WebFetch();
        private AssetBundle m_bundle;
        private Texture2D m_texture;
        private bool m_disposed;

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
        {
        }

        public WWW(string url, byte[] postData) : this(url, postData, null)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            m_url = url;
            Dictionary<string, string> h = headers != null ? new Dictionary<string, string>(headers) : new Dictionary<string, string>();
            if (postData != null && !h.ContainsKey("Content-Type"))
            {
                h["Content-Type"] = "application/x-www-form-urlencoded";
            }
            m_fetch.Start(url, postData != null ? "POST" : "GET", postData, h, 0, () => { });
        }

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            // version is ignored and nothing is cached, unlike Unity, which caches the bundle by
            // version.
            return new WWW(url);
        }

        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
        {
            // version and crc are ignored here, unlike Unity, which caches by version and checks a
            // nonzero CRC.
            return new WWW(url);
        }

        public string url
        {
            get { return m_url; }
        }

        public bool isDone
        {
            get { return m_fetch.done; }
        }

        public override bool keepWaiting
        {
            get { return !m_fetch.done; }
        }

        public float progress
        {
            // Only 0 or 1 here, unlike Unity, which reports fractional download progress.
            get { return m_fetch.done ? 1f : 0f; }
        }

        public float uploadProgress
        {
            get { return m_fetch.done ? 1f : 0f; }
        }

        public int bytesDownloaded
        {
            get { return m_fetch.done ? m_fetch.body.Length : 0; }
        }

        // Null while running or on success; the network error or "404 Not Found"-style status otherwise.
        public string error
        {
            get
            {
                if (!m_fetch.done)
                {
                    return null;
                }
                if (m_fetch.networkError != null)
                {
                    return m_fetch.networkError;
                }
                string http = m_fetch.HttpError;
                return http != null ? http.Replace("HTTP/1.1 ", "") : null;
            }
        }

        public byte[] bytes
        {
            get { return m_fetch.done ? m_fetch.body : new byte[0]; }
        }

        public string text
        {
            get
            {
                byte[] b = bytes;
                int start = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, start, b.Length - start);
            }
        }

        public Dictionary<string, string> responseHeaders
        {
            get { return new Dictionary<string, string>(m_fetch.responseHeaders); }
        }

        public Texture2D texture
        {
            get
            {
                if (m_texture == null)
                {
                    m_texture = new Texture2D(2, 2);
                    if (m_fetch.done)
                    {
                        m_texture.LoadImage(m_fetch.body);
                    }
                }
                return m_texture;
            }
        }

        public Texture2D textureNonReadable
        {
            // Same readable texture as texture here, unlike Unity, which returns one whose pixels
            // script cannot read.
            get { return texture; }
        }

        public void LoadImageIntoTexture(Texture2D tex)
        {
            if (tex != null && m_fetch.done)
            {
                tex.LoadImage(m_fetch.body);
            }
        }

        // A file:// folder opens as a bundle; downloaded bytes give a bundle of placeholders.
        public AssetBundle assetBundle
        {
            get
            {
                if (m_bundle == null && m_fetch.done && m_fetch.networkError == null)
                {
                    m_bundle = m_fetch.localPath != null
                        ? AssetBundle.LoadFromFile(m_fetch.localPath)
                        : AssetBundle.LoadFromMemory(m_fetch.body);
                }
                return m_bundle;
            }
        }

        public void Dispose()
        {
            if (!m_disposed)
            {
                m_disposed = true;
                if (!m_fetch.done)
                {
                    m_fetch.Abort();
                }
            }
        }

        public static string EscapeURL(string s)
        {
            return EscapeURL(s, Encoding.UTF8);
        }

        // Form-style escaping: spaces as '+', everything but letters, digits and -_.* as %XX.
        public static string EscapeURL(string s, Encoding e)
        {
            if (s == null)
            {
                return null;
            }
            StringBuilder sb = new StringBuilder();
            foreach (byte b in e.GetBytes(s))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '*')
                {
                    sb.Append(c);
                }
                else if (c == ' ')
                {
                    sb.Append('+');
                }
                else
                {
                    sb.Append('%').Append(((int)b).ToString("x2"));
                }
            }
            return sb.ToString();
        }

        public static string UnEscapeURL(string s)
        {
            return UnEscapeURL(s, Encoding.UTF8);
        }

        public static string UnEscapeURL(string s, Encoding e)
        {
            // The encoding argument is ignored and input is always decoded as UTF-8, unlike Unity,
            // which decodes with e.
            return s == null ? null : Uri.UnescapeDataString(s.Replace('+', ' '));
        }
    }
}
