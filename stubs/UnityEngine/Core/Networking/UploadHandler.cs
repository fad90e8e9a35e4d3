// Stand-in for UnityEngine (Unity engine): UploadHandler and UploadHandlerRaw, the body a UnityWebRequest sends.
using System;

namespace UnityEngine.Networking
{
    public class UploadHandler : IDisposable
    {
        internal byte[] m_data;

        internal UploadHandler()
        {
        }

        public byte[] data
        {
            get { return m_data; }
        }

        public string contentType { get; set; }

        public float progress
        {
            // Always 0 in this stub, unlike Unity, which reports upload progress.
            get { return 0f; }
        }

        public virtual void Dispose()
        {
        }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            m_data = data;
        }
    }
}
