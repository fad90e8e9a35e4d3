// Stand-in for UnityEngine (Unity engine): Renderer and its kinds (mesh, skinned mesh, sprite, trail, line); nothing is drawn,
// materials, sorting and line positions are kept.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SpriteDrawMode
    {
        Simple = 0,
        Sliced = 1,
        Tiled = 2
    }

    public enum SpriteMaskInteraction
    {
        None = 0,
        VisibleInsideMask = 1,
        VisibleOutsideMask = 2
    }

    public enum LineTextureMode
    {
        Stretch = 0,
        Tile = 1,
        DistributePerSegment = 2,
        RepeatPerSegment = 3
    }

    public enum LineAlignment
    {
        View = 0,
        Local = 1,
        TransformZ = 1
    }

    public class Renderer : Component
    {
        private bool m_Enabled = true;
        private Material[] m_SharedMaterials = new Material[0];
        private bool m_Instanced;
        private MaterialPropertyBlock m_Block;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        /// <summary>
        /// This stub never culls: a renderer counts as visible whenever it is enabled and its
        /// GameObject is active in the hierarchy, while Unity reports whether any camera currently
        /// renders it.
        /// </summary>
        public bool isVisible { get { return m_Enabled && gameObject != null && gameObject.activeInHierarchy; } }
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public bool receiveShadows { get; set; } = true;
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
        public int lightmapIndex { get; set; } = -1;
        public Vector4 lightmapScaleOffset { get; set; } = new Vector4(1f, 1f, 0f, 0f);
        public bool allowOcclusionWhenDynamic { get; set; } = true;

        public virtual Bounds bounds
        {
            // The base bounds here are a zero-size box at the transform's position (or at the
            // origin without a transform), while Unity gives the world-space box around the
            // renderer's geometry.
            get { return new Bounds(transform != null ? transform.position : Vector3.zero, Vector3.zero); }
        }

        public Material sharedMaterial
        {
            get { return m_SharedMaterials.Length > 0 ? m_SharedMaterials[0] : null; }
            set
            {
                if (m_SharedMaterials.Length == 0) m_SharedMaterials = new Material[1];
                m_SharedMaterials[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_SharedMaterials.Clone(); }
            set { m_SharedMaterials = value != null ? (Material[])value.Clone() : new Material[0]; }
        }

        // Like Unity: the first read of material/materials gives this renderer its own copies
        // (a renderer with no material gets a plain default one, so its properties can still be set).
        public Material material
        {
            get
            {
                MakeInstances();
                if (m_SharedMaterials.Length == 0) m_SharedMaterials = new Material[1];
                if (m_SharedMaterials[0] == null) m_SharedMaterials[0] = new Material { name = "Default-Material (Instance)" };
                return m_SharedMaterials[0];
            }
            set
            {
                sharedMaterial = value;
                m_Instanced = true;
            }
        }

        public Material[] materials
        {
            get
            {
                MakeInstances();
                return (Material[])m_SharedMaterials.Clone();
            }
            set
            {
                sharedMaterials = value;
                m_Instanced = true;
            }
        }

        private void MakeInstances()
        {
            if (m_Instanced) return;
            m_Instanced = true;
            for (int i = 0; i < m_SharedMaterials.Length; i++)
            {
                Material m = m_SharedMaterials[i];
                if (m == null) continue;
                Material copy = new Material(m);
                copy.name = m.name + " (Instance)";
                m_SharedMaterials[i] = copy;
            }
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties) { m_Block = properties; }

        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            if (dest == null) return;
            if (m_Block != null) dest.CopyFrom(m_Block);
            else dest.Clear();
        }
    }

    public class MeshRenderer : Renderer
    {
        public Mesh additionalVertexStreams { get; set; }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform rootBone { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public bool updateWhenOffscreen { get; set; }
        public Bounds localBounds { get; set; }

        public void BakeMesh(Mesh mesh)
        {
            // Unlike Unity, which bakes the current skinned pose, this stub copies the shared
            // mesh's vertices, normals, UVs and triangles unchanged, so bones and blend shapes
            // have no effect on the result.
            if (mesh == null || sharedMesh == null) return;
            mesh.Clear();
            mesh.vertices = sharedMesh.vertices;
            mesh.normals = sharedMesh.normals;
            mesh.uv = sharedMesh.uv;
            mesh.triangles = sharedMesh.triangles;
        }

        /// <summary>
        /// Blend shape weights are not kept in this stub: reads always give 0 and writes are
        /// ignored, unlike Unity, which stores and applies them.
        /// </summary>
        public float GetBlendShapeWeight(int index) { return 0f; }

        public void SetBlendShapeWeight(int index, float value)
        {
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public SpriteDrawMode drawMode { get; set; }
        public Vector2 size { get; set; }
        public SpriteMaskInteraction maskInteraction { get; set; }

        public override Bounds bounds
        {
            get
            {
                if (sprite == null || transform == null) return base.bounds;
                Bounds local = sprite.bounds;
                Bounds b = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
                Vector3 e = local.extents;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
                    b.Encapsulate(transform.TransformPoint(corner));
                }
                return b;
            }
        }
    }

    public sealed class TrailRenderer : Renderer
    {
        private readonly List<Vector3> m_Positions = new List<Vector3>();

        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public AnimationCurve widthCurve { get; set; } = new AnimationCurve();
        public Gradient colorGradient { get; set; } = new Gradient();
        public float minVertexDistance { get; set; } = 0.1f;
        public bool autodestruct { get; set; }
        public bool emitting { get; set; } = true;
        public int numCapVertices { get; set; }
        public int numCornerVertices { get; set; }
        public LineTextureMode textureMode { get; set; }
        public LineAlignment alignment { get; set; }

        public int positionCount { get { return m_Positions.Count; } }
        public int numPositions { get { return m_Positions.Count; } }

        public void Clear() { m_Positions.Clear(); }

        /// <summary>
        /// Unlike Unity, where a trail gathers points as its transform moves, this stub holds only
        /// the points added through this method or set by index.
        /// </summary>
        public void AddPosition(Vector3 position) { m_Positions.Add(position); }

        public Vector3 GetPosition(int index) { return m_Positions[index]; }

        public int GetPositions(Vector3[] positions)
        {
            int n = Math.Min(positions.Length, m_Positions.Count);
            m_Positions.CopyTo(0, positions, 0, n);
            return n;
        }

        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
    }

    public sealed class LineRenderer : Renderer
    {
        private Vector3[] m_Positions = new Vector3[] { Vector3.zero, Vector3.forward };

        public bool useWorldSpace { get; set; } = true;
        public bool loop { get; set; }
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public AnimationCurve widthCurve { get; set; } = new AnimationCurve(new Keyframe(0f, 1f));
        public Gradient colorGradient { get; set; } = new Gradient();
        public int numCapVertices { get; set; }
        public int numCornerVertices { get; set; }
        public LineTextureMode textureMode { get; set; }
        public LineAlignment alignment { get; set; }

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { Array.Resize(ref m_Positions, Math.Max(0, value)); }
        }

        public int numPositions
        {
            get { return positionCount; }
            set { positionCount = value; }
        }

        public void SetVertexCount(int count) { positionCount = count; }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length) return;
            m_Positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            if (index < 0 || index >= m_Positions.Length) return Vector3.zero;
            return m_Positions[index];
        }

        public void SetPositions(Vector3[] positions)
        {
            if (positions == null) return;
            if (positions.Length > m_Positions.Length) m_Positions = new Vector3[positions.Length];
            Array.Copy(positions, m_Positions, positions.Length);
        }

        public int GetPositions(Vector3[] positions)
        {
            int n = Math.Min(positions.Length, m_Positions.Length);
            Array.Copy(m_Positions, positions, n);
            return n;
        }

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }

        public void SetColors(Color start, Color end)
        {
            startColor = start;
            endColor = end;
        }

        public override Bounds bounds
        {
            get
            {
                if (m_Positions.Length == 0) return base.bounds;
                Bounds b = new Bounds(ToWorld(m_Positions[0]), Vector3.zero);
                for (int i = 1; i < m_Positions.Length; i++) b.Encapsulate(ToWorld(m_Positions[i]));
                return b;
            }
        }

        private Vector3 ToWorld(Vector3 p)
        {
            return useWorldSpace || transform == null ? p : transform.TransformPoint(p);
        }
    }

    public sealed class Skybox : Behaviour
    {
        public Material material { get; set; }
    }

    public sealed class RenderSettings : Object
    {
        public static Material skybox { get; set; }
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static float ambientIntensity { get; set; } = 1f;
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1,
        TwoSided = 2,
        ShadowsOnly = 3
    }

    [Flags]
    public enum ColorWriteMask
    {
        Alpha = 1,
        Blue = 2,
        Green = 4,
        Red = 8,
        All = 15
    }

    public enum CompareFunction
    {
        Disabled = 0,
        Never = 1,
        Less = 2,
        Equal = 3,
        LessEqual = 4,
        Greater = 5,
        NotEqual = 6,
        GreaterEqual = 7,
        Always = 8
    }

    public enum StencilOp
    {
        Keep = 0,
        Zero = 1,
        Replace = 2,
        IncrementSaturate = 3,
        DecrementSaturate = 4,
        Invert = 5,
        IncrementWrap = 6,
        DecrementWrap = 7
    }

    public enum BlendMode
    {
        Zero = 0,
        One = 1,
        DstColor = 2,
        SrcColor = 3,
        OneMinusDstColor = 4,
        SrcAlpha = 5,
        OneMinusSrcColor = 6,
        DstAlpha = 7,
        OneMinusDstAlpha = 8,
        SrcAlphaSaturate = 9,
        OneMinusSrcAlpha = 10
    }
}
