// Stand-in for UnityEngine (Unity engine): Shader and Material; nothing is drawn, the properties set are kept.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        private static readonly Dictionary<string, Shader> s_Found = new Dictionary<string, Shader>();
        private static readonly Dictionary<int, float> s_GlobalFloats = new Dictionary<int, float>();
        private static readonly Dictionary<int, Color> s_GlobalColors = new Dictionary<int, Color>();
        private static readonly Dictionary<int, Vector4> s_GlobalVectors = new Dictionary<int, Vector4>();
        private static readonly Dictionary<int, Texture> s_GlobalTextures = new Dictionary<int, Texture>();

        public Shader()
        {
        }

        public int maximumLOD { get; set; } = -1;
        /// <summary>
        /// This stub reports every shader as supported, while Unity checks whether the shader can
        /// run on the current hardware.
        /// </summary>
        public bool isSupported { get { return true; } }
        public int renderQueue { get; set; } = 2000;
        public static int globalMaximumLOD { get; set; } = int.MaxValue;

        // Returns a placeholder shader carrying the requested name (the same one for the same name).
        public static Shader Find(string name)
        {
            // Unlike Unity, which returns null for a shader it cannot find, this stub returns a
            // shader for any non-null name, so a missing shader is never detected here.
            if (name == null) return null;
            Shader s;
            if (!s_Found.TryGetValue(name, out s))
            {
                s = new Shader();
                s.name = name;
                s_Found[name] = s;
            }
            return s;
        }

        public static int PropertyToID(string name)
        {
            name = name ?? "";
            int id;
            if (!s_Ids.TryGetValue(name, out id))
            {
                id = s_Ids.Count + 1;
                s_Ids[name] = id;
            }
            return id;
        }

        public static void WarmupAllShaders()
        {
        }

        /// <summary>
        /// The global keyword calls are empty in this stub, so nothing is recorded, while Unity
        /// turns the keyword on or off for every shader.
        /// </summary>
        public static void EnableKeyword(string keyword)
        {
        }

        public static void DisableKeyword(string keyword)
        {
        }

        public static void SetGlobalFloat(string name, float value) { s_GlobalFloats[PropertyToID(name)] = value; }
        public static void SetGlobalFloat(int nameID, float value) { s_GlobalFloats[nameID] = value; }
        public static void SetGlobalColor(string name, Color value) { s_GlobalColors[PropertyToID(name)] = value; }
        public static void SetGlobalColor(int nameID, Color value) { s_GlobalColors[nameID] = value; }
        public static void SetGlobalVector(string name, Vector4 value) { s_GlobalVectors[PropertyToID(name)] = value; }
        public static void SetGlobalVector(int nameID, Vector4 value) { s_GlobalVectors[nameID] = value; }
        public static void SetGlobalTexture(string name, Texture value) { s_GlobalTextures[PropertyToID(name)] = value; }
        public static void SetGlobalTexture(int nameID, Texture value) { s_GlobalTextures[nameID] = value; }

        public static float GetGlobalFloat(string name)
        {
            float v;
            return s_GlobalFloats.TryGetValue(PropertyToID(name), out v) ? v : 0f;
        }

        public static Color GetGlobalColor(string name)
        {
            Color v;
            return s_GlobalColors.TryGetValue(PropertyToID(name), out v) ? v : Color.clear;
        }

        public static Vector4 GetGlobalVector(string name)
        {
            Vector4 v;
            return s_GlobalVectors.TryGetValue(PropertyToID(name), out v) ? v : Vector4.zero;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        private readonly Dictionary<int, int> m_Ints = new Dictionary<int, int>();
        private readonly Dictionary<int, Color> m_Colors = new Dictionary<int, Color>();
        private readonly Dictionary<int, Vector4> m_Vectors = new Dictionary<int, Vector4>();
        private readonly Dictionary<int, Texture> m_Textures = new Dictionary<int, Texture>();
        private readonly Dictionary<int, Vector2> m_Offsets = new Dictionary<int, Vector2>();
        private readonly Dictionary<int, Vector2> m_Scales = new Dictionary<int, Vector2>();
        private readonly Dictionary<int, Matrix4x4> m_Matrices = new Dictionary<int, Matrix4x4>();
        private readonly HashSet<string> m_Keywords = new HashSet<string>();
        private Shader m_Shader;
        private int m_RenderQueue = -1;

        private static readonly int s_MainTex = Shader.PropertyToID("_MainTex");
        private static readonly int s_Color = Shader.PropertyToID("_Color");

        public Material()
        {
        }

        public Material(Shader shader)
        {
            m_Shader = shader;
            if (shader != null) name = shader.name;
        }

        public Material(Material source)
        {
            if (source == null) return;
            m_Shader = source.m_Shader;
            m_RenderQueue = source.m_RenderQueue;
            name = source.name;
            CopyPropertiesFromMaterial(source);
        }

        public Shader shader
        {
            get { return m_Shader; }
            set { m_Shader = value; }
        }

        public int renderQueue
        {
            get { return m_RenderQueue >= 0 ? m_RenderQueue : (m_Shader != null ? m_Shader.renderQueue : 2000); }
            set { m_RenderQueue = value; }
        }

        /// <summary>
        /// The pass count is fixed at 1 here, while Unity gives the number of passes in the
        /// material's shader.
        /// </summary>
        public int passCount { get { return 1; } }
        public bool enableInstancing { get; set; }
        public bool doubleSidedGI { get; set; }

        public Color color
        {
            get { return GetColor(s_Color); }
            set { SetColor(s_Color, value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture(s_MainTex); }
            set { SetTexture(s_MainTex, value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset(s_MainTex); }
            set { SetTextureOffset(s_MainTex, value); }
        }

        public Vector2 mainTextureScale
        {
            get { return GetTextureScale(s_MainTex); }
            set { SetTextureScale(s_MainTex, value); }
        }

        public string[] shaderKeywords
        {
            get
            {
                string[] k = new string[m_Keywords.Count];
                m_Keywords.CopyTo(k);
                return k;
            }
            set
            {
                m_Keywords.Clear();
                if (value != null)
                {
                    foreach (string s in value) m_Keywords.Add(s);
                }
            }
        }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            if (mat == null) return;
            foreach (KeyValuePair<int, float> p in mat.m_Floats) m_Floats[p.Key] = p.Value;
            foreach (KeyValuePair<int, int> p in mat.m_Ints) m_Ints[p.Key] = p.Value;
            foreach (KeyValuePair<int, Color> p in mat.m_Colors) m_Colors[p.Key] = p.Value;
            foreach (KeyValuePair<int, Vector4> p in mat.m_Vectors) m_Vectors[p.Key] = p.Value;
            foreach (KeyValuePair<int, Texture> p in mat.m_Textures) m_Textures[p.Key] = p.Value;
            foreach (KeyValuePair<int, Vector2> p in mat.m_Offsets) m_Offsets[p.Key] = p.Value;
            foreach (KeyValuePair<int, Vector2> p in mat.m_Scales) m_Scales[p.Key] = p.Value;
            foreach (KeyValuePair<int, Matrix4x4> p in mat.m_Matrices) m_Matrices[p.Key] = p.Value;
            foreach (string k in mat.m_Keywords) m_Keywords.Add(k);
        }

        public bool HasProperty(string name) { return HasProperty(Shader.PropertyToID(name)); }

        /// <summary>
        /// Unlike Unity, which asks whether the shader declares the property, this stub answers
        /// from values set on this material, and it also always reports _MainTex and _Color as
        /// present.
        /// </summary>
        public bool HasProperty(int nameID)
        {
            return m_Floats.ContainsKey(nameID) || m_Ints.ContainsKey(nameID) || m_Colors.ContainsKey(nameID) || m_Vectors.ContainsKey(nameID)
                || m_Textures.ContainsKey(nameID) || m_Matrices.ContainsKey(nameID) || nameID == s_MainTex || nameID == s_Color;
        }

        public void EnableKeyword(string keyword) { m_Keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { m_Keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return m_Keywords.Contains(keyword); }

        /// <summary>
        /// This stub always returns true and activates nothing, while Unity sets up the given pass
        /// for drawing.
        /// </summary>
        public bool SetPass(int pass) { return true; }

        public void SetFloat(string name, float value) { m_Floats[Shader.PropertyToID(name)] = value; }
        public void SetFloat(int nameID, float value) { m_Floats[nameID] = value; }

        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }

        public float GetFloat(int nameID)
        {
            float v;
            return m_Floats.TryGetValue(nameID, out v) ? v : 0f;
        }

        public void SetInt(string name, int value) { m_Ints[Shader.PropertyToID(name)] = value; }
        public void SetInt(int nameID, int value) { m_Ints[nameID] = value; }

        public int GetInt(string name) { return GetInt(Shader.PropertyToID(name)); }

        public int GetInt(int nameID)
        {
            int v;
            if (m_Ints.TryGetValue(nameID, out v)) return v;
            float f;
            return m_Floats.TryGetValue(nameID, out f) ? (int)f : 0;
        }

        public void SetColor(string name, Color value) { m_Colors[Shader.PropertyToID(name)] = value; }
        public void SetColor(int nameID, Color value) { m_Colors[nameID] = value; }

        public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }

        public Color GetColor(int nameID)
        {
            Color v;
            if (m_Colors.TryGetValue(nameID, out v)) return v;
            return nameID == s_Color ? Color.white : Color.clear;
        }

        public void SetVector(string name, Vector4 value) { m_Vectors[Shader.PropertyToID(name)] = value; }
        public void SetVector(int nameID, Vector4 value) { m_Vectors[nameID] = value; }

        public Vector4 GetVector(string name) { return GetVector(Shader.PropertyToID(name)); }

        public Vector4 GetVector(int nameID)
        {
            Vector4 v;
            return m_Vectors.TryGetValue(nameID, out v) ? v : Vector4.zero;
        }

        public void SetMatrix(string name, Matrix4x4 value) { m_Matrices[Shader.PropertyToID(name)] = value; }
        public void SetMatrix(int nameID, Matrix4x4 value) { m_Matrices[nameID] = value; }

        public Matrix4x4 GetMatrix(string name)
        {
            Matrix4x4 v;
            return m_Matrices.TryGetValue(Shader.PropertyToID(name), out v) ? v : Matrix4x4.identity;
        }

        public void SetTexture(string name, Texture value) { m_Textures[Shader.PropertyToID(name)] = value; }
        public void SetTexture(int nameID, Texture value) { m_Textures[nameID] = value; }

        public Texture GetTexture(string name) { return GetTexture(Shader.PropertyToID(name)); }

        public Texture GetTexture(int nameID)
        {
            Texture v;
            return m_Textures.TryGetValue(nameID, out v) ? v : null;
        }

        public void SetTextureOffset(string name, Vector2 value) { m_Offsets[Shader.PropertyToID(name)] = value; }
        public void SetTextureOffset(int nameID, Vector2 value) { m_Offsets[nameID] = value; }

        public Vector2 GetTextureOffset(string name) { return GetTextureOffset(Shader.PropertyToID(name)); }

        public Vector2 GetTextureOffset(int nameID)
        {
            Vector2 v;
            return m_Offsets.TryGetValue(nameID, out v) ? v : Vector2.zero;
        }

        public void SetTextureScale(string name, Vector2 value) { m_Scales[Shader.PropertyToID(name)] = value; }
        public void SetTextureScale(int nameID, Vector2 value) { m_Scales[nameID] = value; }

        public Vector2 GetTextureScale(string name) { return GetTextureScale(Shader.PropertyToID(name)); }

        public Vector2 GetTextureScale(int nameID)
        {
            Vector2 v;
            return m_Scales.TryGetValue(nameID, out v) ? v : Vector2.one;
        }
    }

    public sealed class MaterialPropertyBlock
    {
        private readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        private readonly Dictionary<int, Color> m_Colors = new Dictionary<int, Color>();
        private readonly Dictionary<int, Vector4> m_Vectors = new Dictionary<int, Vector4>();
        private readonly Dictionary<int, Texture> m_Textures = new Dictionary<int, Texture>();

        public bool isEmpty { get { return m_Floats.Count + m_Colors.Count + m_Vectors.Count + m_Textures.Count == 0; } }

        public void Clear()
        {
            m_Floats.Clear();
            m_Colors.Clear();
            m_Vectors.Clear();
            m_Textures.Clear();
        }

        public void SetFloat(string name, float value) { m_Floats[Shader.PropertyToID(name)] = value; }
        public void SetFloat(int nameID, float value) { m_Floats[nameID] = value; }
        public void SetColor(string name, Color value) { m_Colors[Shader.PropertyToID(name)] = value; }
        public void SetColor(int nameID, Color value) { m_Colors[nameID] = value; }
        public void SetVector(string name, Vector4 value) { m_Vectors[Shader.PropertyToID(name)] = value; }
        public void SetVector(int nameID, Vector4 value) { m_Vectors[nameID] = value; }
        public void SetTexture(string name, Texture value) { m_Textures[Shader.PropertyToID(name)] = value; }
        public void SetTexture(int nameID, Texture value) { m_Textures[nameID] = value; }

        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }

        public float GetFloat(int nameID)
        {
            float v;
            return m_Floats.TryGetValue(nameID, out v) ? v : 0f;
        }

        public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }

        public Color GetColor(int nameID)
        {
            Color v;
            return m_Colors.TryGetValue(nameID, out v) ? v : Color.clear;
        }

        public Vector4 GetVector(string name) { return GetVector(Shader.PropertyToID(name)); }

        public Vector4 GetVector(int nameID)
        {
            Vector4 v;
            return m_Vectors.TryGetValue(nameID, out v) ? v : Vector4.zero;
        }

        public Texture GetTexture(string name) { return GetTexture(Shader.PropertyToID(name)); }

        public Texture GetTexture(int nameID)
        {
            Texture v;
            return m_Textures.TryGetValue(nameID, out v) ? v : null;
        }

        public void CopyFrom(MaterialPropertyBlock other)
        {
            Clear();
            foreach (KeyValuePair<int, float> p in other.m_Floats) m_Floats[p.Key] = p.Value;
            foreach (KeyValuePair<int, Color> p in other.m_Colors) m_Colors[p.Key] = p.Value;
            foreach (KeyValuePair<int, Vector4> p in other.m_Vectors) m_Vectors[p.Key] = p.Value;
            foreach (KeyValuePair<int, Texture> p in other.m_Textures) m_Textures[p.Key] = p.Value;
        }
    }
}
