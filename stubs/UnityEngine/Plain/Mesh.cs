// Stand-in for UnityEngine (Unity engine): Mesh (keeps its arrays, computes bounds and normals) and MeshFilter.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps copies of the mesh arrays, stores indices as one array per submesh, and derives bounds
    /// and normals from the stored vertices; MeshFilter holds one Mesh reference.
    /// </summary>
    public enum MeshTopology
    {
        Triangles = 0,
        Quads = 2,
        Lines = 3,
        LineStrip = 4,
        Points = 5
    }

    public sealed class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private Vector3[] m_Normals = new Vector3[0];
        private Vector4[] m_Tangents = new Vector4[0];
        private Vector2[] m_Uv = new Vector2[0];
        private Vector2[] m_Uv2 = new Vector2[0];
        private Color[] m_Colors = new Color[0];
        private List<int[]> m_SubMeshes = new List<int[]> { new int[0] };
        private Bounds m_Bounds;

        public Mesh()
        {
        }

        /// <summary>
        /// Always true in this stub, whereas in Unity it turns false after UploadMeshData(true).
        /// </summary>
        public bool isReadable { get { return true; } }
        public int vertexCount { get { return m_Vertices.Length; } }

        public int subMeshCount
        {
            get { return m_SubMeshes.Count; }
            set
            {
                while (m_SubMeshes.Count < value) m_SubMeshes.Add(new int[0]);
                while (m_SubMeshes.Count > value && m_SubMeshes.Count > 1) m_SubMeshes.RemoveAt(m_SubMeshes.Count - 1);
            }
        }

        public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }

        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set
            {
                m_Vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0];
                RecalculateBounds();
            }
        }

        public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = value != null ? (Vector3[])value.Clone() : new Vector3[0]; } }
        public Vector4[] tangents { get { return (Vector4[])m_Tangents.Clone(); } set { m_Tangents = value != null ? (Vector4[])value.Clone() : new Vector4[0]; } }
        public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = value != null ? (Vector2[])value.Clone() : new Vector2[0]; } }
        public Vector2[] uv2 { get { return (Vector2[])m_Uv2.Clone(); } set { m_Uv2 = value != null ? (Vector2[])value.Clone() : new Vector2[0]; } }
        public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = value != null ? (Color[])value.Clone() : new Color[0]; } }

        public Color32[] colors32
        {
            get
            {
                Color32[] c = new Color32[m_Colors.Length];
                for (int i = 0; i < c.Length; i++) c[i] = m_Colors[i];
                return c;
            }
            set
            {
                if (value == null)
                {
                    m_Colors = new Color[0];
                    return;
                }
                m_Colors = new Color[value.Length];
                for (int i = 0; i < value.Length; i++) m_Colors[i] = value[i];
            }
        }

        public int[] triangles
        {
            get
            {
                List<int> all = new List<int>();
                foreach (int[] t in m_SubMeshes) all.AddRange(t);
                return all.ToArray();
            }
            set
            {
                m_SubMeshes = new List<int[]> { value != null ? (int[])value.Clone() : new int[0] };
            }
        }

        public int[] GetTriangles(int submesh) { return (int[])m_SubMeshes[submesh].Clone(); }
        public int[] GetIndices(int submesh) { return GetTriangles(submesh); }

        public void SetTriangles(int[] triangles, int submesh)
        {
            subMeshCount = System.Math.Max(subMeshCount, submesh + 1);
            m_SubMeshes[submesh] = triangles != null ? (int[])triangles.Clone() : new int[0];
        }

        public void SetTriangles(List<int> triangles, int submesh) { SetTriangles(triangles != null ? triangles.ToArray() : null, submesh); }

        /// <summary>
        /// The topology argument is ignored here, unlike Unity, which stores the topology per
        /// submesh.
        /// </summary>
        public void SetIndices(int[] indices, MeshTopology topology, int submesh) { SetTriangles(indices, submesh); }

        public void SetVertices(List<Vector3> inVertices) { vertices = inVertices != null ? inVertices.ToArray() : null; }
        public void SetNormals(List<Vector3> inNormals) { normals = inNormals != null ? inNormals.ToArray() : null; }
        public void SetColors(List<Color> inColors) { colors = inColors != null ? inColors.ToArray() : null; }

        public void SetColors(List<Color32> inColors) { colors32 = inColors != null ? inColors.ToArray() : null; }

        /// <summary>
        /// Channels other than 0 and 1 are dropped in this stub, while Unity accepts more UV
        /// channels.
        /// </summary>
        public void SetUVs(int channel, List<Vector2> uvs)
        {
            if (channel == 0) uv = uvs != null ? uvs.ToArray() : null;
            else if (channel == 1) uv2 = uvs != null ? uvs.ToArray() : null;
        }

        public void GetVertices(List<Vector3> vertices)
        {
            vertices.Clear();
            vertices.AddRange(m_Vertices);
        }

        public void Clear() { Clear(true); }

        public void Clear(bool keepVertexLayout)
        {
            m_Vertices = new Vector3[0];
            m_Normals = new Vector3[0];
            m_Tangents = new Vector4[0];
            m_Uv = new Vector2[0];
            m_Uv2 = new Vector2[0];
            m_Colors = new Color[0];
            m_SubMeshes = new List<int[]> { new int[0] };
            m_Bounds = new Bounds();
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                m_Bounds = new Bounds();
                return;
            }
            Vector3 mn = m_Vertices[0];
            Vector3 mx = m_Vertices[0];
            foreach (Vector3 v in m_Vertices)
            {
                mn = Vector3.Min(mn, v);
                mx = Vector3.Max(mx, v);
            }
            Bounds b = new Bounds();
            b.SetMinMax(mn, mx);
            m_Bounds = b;
        }

        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[m_Vertices.Length];
            foreach (int[] tris in m_SubMeshes)
            {
                for (int i = 0; i + 2 < tris.Length; i += 3)
                {
                    int a = tris[i], b = tris[i + 1], c = tris[i + 2];
                    if (a >= n.Length || b >= n.Length || c >= n.Length) continue;
                    Vector3 face = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
                    n[a] += face;
                    n[b] += face;
                    n[c] += face;
                }
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            m_Normals = n;
        }

        /// <summary>
        /// Empty in this stub, whereas Unity computes tangents from the normals and UVs.
        /// </summary>
        public void RecalculateTangents()
        {
        }

        public void MarkDynamic()
        {
        }

        public void UploadMeshData(bool markNoLongerReadable)
        {
        }
    }

    public sealed class MeshFilter : Component
    {
        private Mesh m_Mesh;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }

        // Reading mesh makes an empty one when none is set.
        public Mesh mesh
        {
            // Unity gives a copy of the shared mesh on first read, but this stub returns the
            // shared object itself.
            get
            {
                if (m_Mesh == null) m_Mesh = new Mesh();
                return m_Mesh;
            }
            set { m_Mesh = value; }
        }
    }
}
