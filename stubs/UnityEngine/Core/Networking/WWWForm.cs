// Stand-in for UnityEngine (Unity engine): WWWForm, form fields encoded as url-encoded text or multipart/form-data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Keeps each field's name, bytes, file name and content type in four lists that are filled
    /// together, so index i in every list describes one field. data writes the fields url-encoded
    /// until any binary part is added, and after that both headers and data switch to multipart
    /// using this instance's boundary.
    /// </summary>
    public class WWWForm
    {
        private readonly List<string> m_names = new List<string>();
        private readonly List<byte[]> m_values = new List<byte[]>();
        private readonly List<string> m_fileNames = new List<string>();
        private readonly List<string> m_types = new List<string>();
        private readonly string m_boundary = "ZzUnityFormBoundary" + Guid.NewGuid().ToString("N").Substring(0, 16);
        private bool m_containsFiles;

        public void AddField(string fieldName, string value)
        {
            AddField(fieldName, value, Encoding.UTF8);
        }

        public void AddField(string fieldName, string value, Encoding e)
        {
            m_names.Add(fieldName);
            m_fileNames.Add(null);
            m_values.Add(e.GetBytes(value ?? ""));
            m_types.Add("text/plain; charset=\"" + e.WebName + "\"");
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        public void AddBinaryData(string fieldName, byte[] contents)
        {
            AddBinaryData(fieldName, contents, null, null);
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName)
        {
            AddBinaryData(fieldName, contents, fileName, null);
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            m_containsFiles = true;
            m_names.Add(fieldName);
            m_values.Add(contents ?? new byte[0]);
            m_fileNames.Add(fileName ?? fieldName + ".dat");
            m_types.Add(mimeType ?? "application/octet-stream");
        }

        public Dictionary<string, string> headers
        {
            get
            {
                Dictionary<string, string> h = new Dictionary<string, string>();
                h["Content-Type"] = m_containsFiles
                    ? "multipart/form-data; boundary=\"" + m_boundary + "\""
                    : "application/x-www-form-urlencoded";
                return h;
            }
        }

        public byte[] data
        {
            get
            {
                if (!m_containsFiles)
                {
                    StringBuilder sb = new StringBuilder();
                    for (int i = 0; i < m_names.Count; i++)
                    {
                        if (i > 0)
                        {
                            sb.Append('&');
                        }
                        sb.Append(WWW.EscapeURL(m_names[i]));
                        sb.Append('=');
                        sb.Append(WWW.EscapeURL(Encoding.UTF8.GetString(m_values[i])));
                    }
                    return Encoding.UTF8.GetBytes(sb.ToString());
                }
                using (MemoryStream ms = new MemoryStream())
                {
                    for (int i = 0; i < m_names.Count; i++)
                    {
                        StringBuilder head = new StringBuilder();
                        head.Append("--").Append(m_boundary).Append("\r\n");
                        head.Append("Content-Type: ").Append(m_types[i]).Append("\r\n");
                        head.Append("Content-disposition: form-data; name=\"").Append(m_names[i]).Append('"');
                        if (m_fileNames[i] != null)
                        {
                            head.Append("; filename=\"").Append(m_fileNames[i]).Append('"');
                        }
                        head.Append("\r\n\r\n");
                        byte[] h = Encoding.UTF8.GetBytes(head.ToString());
                        ms.Write(h, 0, h.Length);
                        ms.Write(m_values[i], 0, m_values[i].Length);
                        ms.Write(new byte[] { 13, 10 }, 0, 2);
                    }
                    byte[] end = Encoding.UTF8.GetBytes("--" + m_boundary + "--");
                    ms.Write(end, 0, end.Length);
                    return ms.ToArray();
                }
            }
        }
    }
}
