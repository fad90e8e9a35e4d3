// Stand-in for UnityEngine (Unity engine): Canvas, CanvasGroup, CanvasRenderer, RectTransformUtility and UIVertex; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    public enum AdditionalCanvasShaderChannels
    {
        None = 0,
        TexCoord1 = 1,
        TexCoord2 = 2,
        TexCoord3 = 4,
        Normal = 8,
        Tangent = 16
    }

    public sealed class Canvas : Behaviour
    {
        public delegate void WillRenderCanvases();

        public static event WillRenderCanvases willRenderCanvases;

        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public float planeDistance { get; set; } = 100f;
        public bool pixelPerfect { get; set; }
        public bool overrideSorting { get; set; }
        public bool overridePixelPerfect { get; set; }
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int targetDisplay { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public float referencePixelsPerUnit { get; set; } = 100f;
        public float normalizedSortingGridSize { get; set; } = 0.1f;
        public AdditionalCanvasShaderChannels additionalShaderChannels { get; set; }

        public bool isRootCanvas
        {
            get
            {
                Transform p = transform != null ? transform.parent : null;
                return p == null || p.GetComponentInParent<Canvas>() == null;
            }
        }

        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                Transform p = transform != null ? transform.parent : null;
                while (p != null)
                {
                    Canvas c = p.GetComponent<Canvas>();
                    if (c != null) root = c;
                    p = p.parent;
                }
                return root;
            }
        }

        public int renderOrder { get { return sortingOrder; } }

        /// <summary>
        /// Always the whole screen, whatever renderMode or worldCamera is set; in camera mode Unity
        /// follows the camera's viewport instead.
        /// </summary>
        public Rect pixelRect { get { return new Rect(0f, 0f, Screen.width, Screen.height); } }

        public static void ForceUpdateCanvases()
        {
            if (willRenderCanvases != null) willRenderCanvases();
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }

        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) { return blocksRaycasts; }
    }

    public sealed class CanvasRenderer : Component
    {
        private Color m_Color = Color.white;
        private float m_Alpha = 1f;
        private readonly List<Material> m_Materials = new List<Material>();
        private readonly List<Material> m_PopMaterials = new List<Material>();
        private Texture m_Texture;
        private Mesh m_Mesh;

        public bool cull { get; set; }
        /// <summary>
        /// Fixed values: hasMoved is always false and both depths are 0, while Unity's
        /// CanvasRenderer reports movement since the last frame and the renderer's place in the
        /// canvas draw order.
        /// </summary>
        public bool hasMoved { get { return false; } }
        public bool hasRectClipping { get; private set; }
        public bool hasPopInstruction { get; set; }
        public bool cullTransparentMesh { get; set; }
        public int absoluteDepth { get { return 0; } }
        public int relativeDepth { get { return 0; } }

        public int materialCount
        {
            get { return m_Materials.Count; }
            set
            {
                while (m_Materials.Count < value) m_Materials.Add(null);
                while (m_Materials.Count > value) m_Materials.RemoveAt(m_Materials.Count - 1);
            }
        }

        public int popMaterialCount
        {
            get { return m_PopMaterials.Count; }
            set
            {
                while (m_PopMaterials.Count < value) m_PopMaterials.Add(null);
                while (m_PopMaterials.Count > value) m_PopMaterials.RemoveAt(m_PopMaterials.Count - 1);
            }
        }

        public void SetColor(Color color) { m_Color = color; }
        public Color GetColor() { return m_Color; }
        public void SetAlpha(float alpha) { m_Alpha = alpha; }
        public float GetAlpha() { return m_Alpha; }
        /// <summary>
        /// Returns only this renderer's own alpha; Unity's also multiplies in the alpha of
        /// enclosing CanvasGroups.
        /// </summary>
        public float GetInheritedAlpha() { return m_Alpha; }

        public void SetMaterial(Material material, int index)
        {
            if (materialCount <= index) materialCount = index + 1;
            m_Materials[index] = material;
        }

        public void SetMaterial(Material material, Texture texture)
        {
            SetMaterial(material, 0);
            m_Texture = texture;
        }

        public Material GetMaterial() { return GetMaterial(0); }
        public Material GetMaterial(int index) { return index < m_Materials.Count ? m_Materials[index] : null; }

        public void SetPopMaterial(Material material, int index)
        {
            if (popMaterialCount <= index) popMaterialCount = index + 1;
            m_PopMaterials[index] = material;
        }

        public Material GetPopMaterial(int index) { return index < m_PopMaterials.Count ? m_PopMaterials[index] : null; }

        public void SetTexture(Texture texture) { m_Texture = texture; }
        /// <summary>
        /// The texture is ignored here; Unity uses it as the renderer's alpha texture.
        /// </summary>
        public void SetAlphaTexture(Texture texture)
        {
        }

        public void SetMesh(Mesh mesh) { m_Mesh = mesh; }

        public void Clear()
        {
            m_Mesh = null;
            m_Texture = null;
            m_Materials.Clear();
        }

        /// <summary>
        /// Only the flag changes and the rect is not kept, so nothing is clipped; Unity clips the
        /// rendered mesh to that rect.
        /// </summary>
        public void EnableRectClipping(Rect rect) { hasRectClipping = true; }
        public void DisableRectClipping() { hasRectClipping = false; }
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Vector4 tangent;
        public Color32 color;
        public Vector2 uv0;
        public Vector2 uv1;
        public Vector2 uv2;
        public Vector2 uv3;

        public static UIVertex simpleVert = new UIVertex
        {
            position = Vector3.zero,
            normal = Vector3.back,
            tangent = new Vector4(1f, 0f, 0f, -1f),
            color = new Color32(255, 255, 255, 255),
            uv0 = Vector2.zero,
            uv1 = Vector2.zero,
            uv2 = Vector2.zero,
            uv3 = Vector2.zero
        };
    }

    public sealed class RectTransformUtility
    {
        // Point on the rect's plane under the screen point: the camera's ray when there is one, else the screen point itself.
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector2.zero;
            Ray ray = ScreenPointToRay(cam, screenPoint);
            Plane plane = new Plane(rect.rotation * Vector3.back, rect.position);
            float dist;
            float vdot = Vector3.Dot(ray.direction, plane.normal);
            if (Mathf.Abs(vdot) < 1E-06f) return false;
            dist = (-Vector3.Dot(ray.origin, plane.normal) - plane.distance) / vdot;
            worldPoint = ray.GetPoint(dist);
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 world;
            if (ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world))
            {
                localPoint = rect.InverseTransformPoint(world);
                return true;
            }
            return false;
        }

        public static Ray ScreenPointToRay(Camera cam, Vector2 screenPos)
        {
            if (cam != null) return cam.ScreenPointToRay(screenPos);
            Vector3 pos = screenPos;
            pos.z -= 100f;
            return new Ray(pos, Vector3.forward);
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
            return cam.WorldToScreenPoint(worldPoint);
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            return RectangleContainsScreenPoint(rect, screenPoint, null);
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 local;
            if (!ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local)) return false;
            return rect.rect.Contains(local);
        }

        /// <summary>
        /// Both return their input unchanged; Unity snaps to whole pixels when the canvas is pixel
        /// perfect.
        /// </summary>
        public static Vector2 PixelAdjustPoint(Vector2 point, Transform elementTransform, Canvas canvas) { return point; }
        public static Rect PixelAdjustRect(RectTransform rectTransform, Canvas canvas) { return rectTransform.rect; }

        public static Bounds CalculateRelativeRectTransformBounds(Transform root, Transform child)
        {
            // Only the child's own four corners count; Unity encloses every RectTransform under
            // the child.
            RectTransform rt = child as RectTransform;
            if (rt == null) return new Bounds(Vector3.zero, Vector3.zero);
            Vector3[] corners = new Vector3[4];
            rt.GetWorldCorners(corners);
            Bounds b = new Bounds(root.InverseTransformPoint(corners[0]), Vector3.zero);
            for (int i = 1; i < 4; i++) b.Encapsulate(root.InverseTransformPoint(corners[i]));
            return b;
        }

        public static Bounds CalculateRelativeRectTransformBounds(Transform trans) { return CalculateRelativeRectTransformBounds(trans, trans); }
    }
}
