// Stand-in for Unity's UI package (com.unity.ugui): VertexHelper, the vertex and index lists a Graphic builds its mesh in.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class VertexHelper : IDisposable
    {
        private static readonly Vector3 s_DefaultNormal = Vector3.back;
        private static readonly Vector4 s_DefaultTangent = new Vector4(1.0f, 0.0f, 0.0f, -1.0f);

        private readonly List<UIVertex> m_Vertices = new List<UIVertex>();
        private readonly List<int> m_Indices = new List<int>();

        public VertexHelper()
        {
        }

        // Starts from the vertices and triangles of a mesh.
        public VertexHelper(Mesh m)
        {
            Vector3[] positions = m.vertices;
            Color32[] colors = m.colors32;
            // Only the mesh's first two UV channels are read here, so uv2 and uv3 of every vertex
            // stay zero; Unity reads all four UV channels from the mesh.
            Vector2[] uv0 = m.uv;
            Vector2[] uv1 = m.uv2;
            Vector3[] normals = m.normals;
            Vector4[] tangents = m.tangents;
            for (int i = 0; i < positions.Length; i++)
            {
                UIVertex v = new UIVertex();
                v.position = positions[i];
                v.color = i < colors.Length ? colors[i] : new Color32(255, 255, 255, 255);
                v.uv0 = i < uv0.Length ? uv0[i] : Vector2.zero;
                v.uv1 = i < uv1.Length ? uv1[i] : Vector2.zero;
                v.normal = i < normals.Length ? normals[i] : s_DefaultNormal;
                v.tangent = i < tangents.Length ? tangents[i] : s_DefaultTangent;
                m_Vertices.Add(v);
            }
            m_Indices.AddRange(m.triangles);
        }

        public void Clear()
        {
            m_Vertices.Clear();
            m_Indices.Clear();
        }

        public void Dispose()
        {
            Clear();
        }

        public int currentVertCount
        {
            get { return m_Vertices.Count; }
        }

        public int currentIndexCount
        {
            get { return m_Indices.Count; }
        }

        // Writes the vertices and triangles into the mesh (at most 65000 vertices).
        public void FillMesh(Mesh mesh)
        {
            mesh.Clear();
            if (m_Vertices.Count >= 65000)
            {
                throw new ArgumentException("Mesh can not have more than 65000 vertices");
            }
            int count = m_Vertices.Count;
            List<Vector3> positions = new List<Vector3>(count);
            List<Color32> colors = new List<Color32>(count);
            List<Vector2> uv0 = new List<Vector2>(count);
            List<Vector2> uv1 = new List<Vector2>(count);
            List<Vector2> uv2 = new List<Vector2>(count);
            List<Vector2> uv3 = new List<Vector2>(count);
            List<Vector3> normals = new List<Vector3>(count);
            Vector4[] tangents = new Vector4[count];
            for (int i = 0; i < count; i++)
            {
                UIVertex v = m_Vertices[i];
                positions.Add(v.position);
                colors.Add(v.color);
                uv0.Add(v.uv0);
                uv1.Add(v.uv1);
                uv2.Add(v.uv2);
                uv3.Add(v.uv3);
                normals.Add(v.normal);
                tangents[i] = v.tangent;
            }
            mesh.SetVertices(positions);
            mesh.SetColors(colors);
            mesh.SetUVs(0, uv0);
            mesh.SetUVs(1, uv1);
            mesh.SetUVs(2, uv2);
            mesh.SetUVs(3, uv3);
            mesh.SetNormals(normals);
            mesh.tangents = tangents;
            mesh.SetTriangles(m_Indices, 0);
            mesh.RecalculateBounds();
        }

        // Copies vertex i into the given vertex.
        public void PopulateUIVertex(ref UIVertex vertex, int i)
        {
            vertex = m_Vertices[i];
        }

        // Replaces vertex i.
        public void SetUIVertex(UIVertex vertex, int i)
        {
            m_Vertices[i] = vertex;
        }

        public void AddVert(Vector3 position, Color32 color, Vector2 uv0, Vector2 uv1, Vector3 normal, Vector4 tangent)
        {
            UIVertex v = new UIVertex();
            v.position = position;
            v.color = color;
            v.uv0 = uv0;
            v.uv1 = uv1;
            v.normal = normal;
            v.tangent = tangent;
            m_Vertices.Add(v);
        }

        public void AddVert(Vector3 position, Color32 color, Vector2 uv0)
        {
            AddVert(position, color, uv0, Vector2.zero, s_DefaultNormal, s_DefaultTangent);
        }

        public void AddVert(UIVertex v)
        {
            m_Vertices.Add(v);
        }

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
            m_Indices.Add(idx0);
            m_Indices.Add(idx1);
            m_Indices.Add(idx2);
        }

        // Adds four vertices as two triangles (0-1-2 and 2-3-0).
        public void AddUIVertexQuad(UIVertex[] verts)
        {
            int startIndex = currentVertCount;
            for (int i = 0; i < 4; i++)
            {
                AddVert(verts[i]);
            }
            AddTriangle(startIndex, startIndex + 1, startIndex + 2);
            AddTriangle(startIndex + 2, startIndex + 3, startIndex);
        }

        // Adds vertices and indices as given; as in Unity the indices are not shifted by the vertices already there.
        public void AddUIVertexStream(List<UIVertex> verts, List<int> indices)
        {
            if (verts != null)
            {
                m_Vertices.AddRange(verts);
            }
            if (indices != null)
            {
                m_Indices.AddRange(indices);
            }
        }

        // Adds a flat triangle list: every three vertices make one triangle.
        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            if (verts == null)
            {
                return;
            }
            int startIndex = currentVertCount;
            m_Vertices.AddRange(verts);
            for (int i = 0; i < verts.Count; i++)
            {
                m_Indices.Add(startIndex + i);
            }
        }

        // Fills the stream with one vertex per index, so each three entries are one triangle.
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            if (stream == null)
            {
                return;
            }
            stream.Clear();
            for (int i = 0; i < m_Indices.Count; i++)
            {
                stream.Add(m_Vertices[m_Indices[i]]);
            }
        }
    }
}
