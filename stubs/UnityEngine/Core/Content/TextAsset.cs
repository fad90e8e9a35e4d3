// Stand-in for UnityEngine (Unity engine): TextAsset, a text or bytes file loaded as an asset.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private byte[] m_bytes = new byte[0];

        public TextAsset()
        {
        }

        public TextAsset(string text)
        {
            m_bytes = Encoding.UTF8.GetBytes(text ?? "");
        }

        internal TextAsset(byte[] bytes, string name)
        {
            m_bytes = bytes ?? new byte[0];
            this.name = name;
        }

        public string text
        {
            get
            {
                int start = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_bytes, start, m_bytes.Length - start);
            }
        }

        public byte[] bytes
        {
            get { return m_bytes; }
        }

        public long dataSize
        {
            get { return m_bytes.Length; }
        }

        public override string ToString()
        {
            return text;
        }
    }
}
