// Stand-in for UnityEngine (Unity engine): DownloadHandler and its kinds (Buffer, File, Texture, AssetBundle, Script).
// The body arrives on the player loop: ReceiveContentLength, then ReceiveData in buffer-sized pieces, then CompleteContent.
using System;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        private MemoryStream m_buffer;
        private bool m_done;
        internal int m_chunkSize = 64 * 1024;

        internal DownloadHandler()
        {
        }

        public bool isDone
        {
            get { return m_done; }
        }

        public byte[] data
        {
            get { return GetData(); }
        }

        public string text
        {
            get { return GetText(); }
        }

        // Kept bytes (Buffer-like handlers keep them, others don't).
        internal virtual bool KeepsData
        {
            get { return false; }
        }

        internal float Progress
        {
            get { return GetProgress(); }
        }

        internal void Deliver(byte[] body, string localPath)
        {
            if (KeepsData)
            {
                m_buffer = new MemoryStream();
                m_buffer.Write(body, 0, body.Length);
            }
            OnBody(body, localPath);
            ReceiveContentLength(body.Length);
            int offset = 0;
            while (offset < body.Length)
            {
                int n = Math.Min(m_chunkSize, body.Length - offset);
                // A new array of the chunk size is made for every piece, so a
                // DownloadHandlerScript never receives its preallocated buffer itself, unlike
                // Unity, which passes that same buffer to ReceiveData each time.
                byte[] piece = new byte[m_chunkSize];
                Buffer.BlockCopy(body, offset, piece, 0, n);
                if (!ReceiveData(piece, n))
                {
                    break;
                }
                offset += n;
            }
            m_done = true;
            CompleteContent();
        }

        // The whole body, for handlers that build something from it (file, texture, bundle).
        internal virtual void OnBody(byte[] body, string localPath)
        {
        }

        protected virtual byte[] GetData()
        {
            return m_buffer != null ? m_buffer.ToArray() : null;
        }

        protected virtual string GetText()
        {
            byte[] d = GetData();
            if (d == null)
            {
                return null;
            }
            int start = d.Length >= 3 && d[0] == 0xEF && d[1] == 0xBB && d[2] == 0xBF ? 3 : 0;
            return Encoding.UTF8.GetString(d, start, d.Length - start);
        }

        protected virtual bool ReceiveData(byte[] data, int dataLength)
        {
            return true;
        }

        protected virtual void ReceiveContentLength(int contentLength)
        {
        }

        protected virtual void CompleteContent()
        {
        }

        protected virtual float GetProgress()
        {
            return m_done ? 1f : 0f;
        }

        public virtual void Dispose()
        {
            m_buffer = null;
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        public DownloadHandlerBuffer()
        {
        }

        internal override bool KeepsData
        {
            get { return true; }
        }

        public static string GetContent(UnityWebRequest www)
        {
            return www.downloadHandler != null ? www.downloadHandler.text : null;
        }
    }

    public sealed class DownloadHandlerFile : DownloadHandler
    {
        private readonly string m_path;
        private bool m_append;

        public DownloadHandlerFile(string path)
        {
            m_path = path;
        }

        public DownloadHandlerFile(string path, bool append) : this(path)
        {
            m_append = append;
        }

        /// <summary>
        /// Only stored in this stub, unlike Unity, which deletes the file when the request is
        /// aborted.
        /// </summary>
        public bool removeFileOnAbort { get; set; }

        internal override void OnBody(byte[] body, string localPath)
        {
            string dir = Path.GetDirectoryName(m_path);
            if (!string.IsNullOrEmpty(dir))
            {
                Directory.CreateDirectory(dir);
            }
            using (FileStream fs = new FileStream(m_path, m_append ? FileMode.Append : FileMode.Create, FileAccess.Write))
            {
                fs.Write(body, 0, body.Length);
            }
        }

        protected override byte[] GetData()
        {
            throw new NotSupportedException("Raw data access is not supported");
        }

        protected override string GetText()
        {
            throw new NotSupportedException("String access is not supported");
        }
    }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        private Texture2D m_texture;

        public DownloadHandlerTexture()
        {
        }

        /// <summary>
        /// The readable flag is ignored here, unlike Unity, where false makes the texture
        /// unreadable from script.
        /// </summary>
        public DownloadHandlerTexture(bool readable)
        {
        }

        internal override bool KeepsData
        {
            get { return true; }
        }

        internal override void OnBody(byte[] body, string localPath)
        {
            m_texture = new Texture2D(2, 2);
            m_texture.LoadImage(body);
        }

        public Texture2D texture
        {
            get { return m_texture; }
        }

        public static Texture2D GetContent(UnityWebRequest www)
        {
            DownloadHandlerTexture h = www.downloadHandler as DownloadHandlerTexture;
            return h != null ? h.texture : null;
        }
    }

    // A file:// folder opens as a bundle; downloaded bytes give a bundle of placeholders.
    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        private AssetBundle m_bundle;

        /// <summary>
        /// The url and crc are ignored here, unlike Unity, which checks the bundle against a
        /// nonzero CRC.
        /// </summary>
        public DownloadHandlerAssetBundle(string url, uint crc)
        {
        }

        /// <summary>
        /// Version and crc are ignored here, unlike Unity, which caches the bundle by version and
        /// checks a nonzero CRC.
        /// </summary>
        public DownloadHandlerAssetBundle(string url, uint version, uint crc)
        {
        }

        internal override void OnBody(byte[] body, string localPath)
        {
            m_bundle = localPath != null ? AssetBundle.LoadFromFile(localPath) : AssetBundle.LoadFromMemory(body);
        }

        public AssetBundle assetBundle
        {
            get { return m_bundle; }
        }

        public static AssetBundle GetContent(UnityWebRequest www)
        {
            DownloadHandlerAssetBundle h = www.downloadHandler as DownloadHandlerAssetBundle;
            return h != null ? h.assetBundle : null;
        }
    }

    // Game code subclasses this and overrides ReceiveData / ReceiveContentLength / CompleteContent / GetProgress.
    public class DownloadHandlerScript : DownloadHandler
    {
        public DownloadHandlerScript()
        {
        }

        public DownloadHandlerScript(byte[] preallocatedBuffer)
        {
            if (preallocatedBuffer != null && preallocatedBuffer.Length > 0)
            {
                m_chunkSize = preallocatedBuffer.Length;
            }
        }
    }
}
