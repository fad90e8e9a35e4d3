// Stand-in for Unity's UI package (com.unity.ugui): Graphic, the base of drawn UI elements; dirty marking is bookkeeping and Rebuild builds the mesh into a VertexHelper.
// Raycast honours the CanvasGroups above it, as Unity's does.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Graphic keeps a colour, a material and a raycast flag, sets three dirty flags and calls any
    /// registered callbacks, and on a PreRender Rebuild writes its material and texture to its
    /// CanvasRenderer and builds its mesh through OnPopulateMesh and the mesh modifiers. Unlike
    /// Unity, setting a dirty flag queues nothing with a canvas update registry, so nothing is
    /// rebuilt until something calls Rebuild.
    /// </summary>
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour, ICanvasElement
    {
        protected static Material s_DefaultUI = null;
        protected static Texture2D s_WhiteTexture = null;

        [SerializeField]
        protected Material m_Material;

        [SerializeField]
        private Color m_Color = Color.white;

        [SerializeField]
        private bool m_RaycastTarget = true;

        private RectTransform m_RectTransform;
        private CanvasRenderer m_CanvasRenderer;

        private bool m_VertsDirty;
        private bool m_MaterialDirty;
        private bool m_LayoutDirty;

        private UnityAction m_OnDirtyLayoutCallback;
        private UnityAction m_OnDirtyVertsCallback;
        private UnityAction m_OnDirtyMaterialCallback;

        private static Mesh s_Mesh;
        private static readonly VertexHelper s_VertexHelper = new VertexHelper();

        protected Graphic()
        {
            if (s_WhiteTexture == null)
            {
                s_WhiteTexture = Texture2D.whiteTexture;
            }
        }

        // One material shared by every Graphic without its own.
        public static Material defaultGraphicMaterial
        {
            get
            {
                if (s_DefaultUI == null)
                {
                    // Unity takes this material from Canvas.GetDefaultCanvasMaterial rather than
                    // building one from a shader.
                    s_DefaultUI = new Material(Shader.Find("UI/Default"));
                    s_DefaultUI.name = "Default UI Material";
                }
                return s_DefaultUI;
            }
        }

        // The mesh each Graphic's geometry is written to before it goes to its CanvasRenderer.
        protected static Mesh workerMesh
        {
            get
            {
                if (s_Mesh == null)
                {
                    s_Mesh = new Mesh();
                    s_Mesh.name = "Shared UI Mesh";
                }
                return s_Mesh;
            }
        }

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                if (m_Color.r == value.r && m_Color.g == value.g && m_Color.b == value.b && m_Color.a == value.a)
                {
                    return;
                }
                m_Color = value;
                SetVerticesDirty();
            }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        protected bool useLegacyMeshGeneration { get; set; }

        // True while a change waits for the next Rebuild.
        public bool isVerticesDirty
        {
            get { return m_VertsDirty; }
        }

        public bool isMaterialDirty
        {
            get { return m_MaterialDirty; }
        }

        public bool isLayoutDirty
        {
            get { return m_LayoutDirty; }
        }

        public virtual void SetAllDirty()
        {
            SetLayoutDirty();
            SetVerticesDirty();
            SetMaterialDirty();
        }

        public virtual void SetLayoutDirty()
        {
            m_LayoutDirty = true;
            if (m_OnDirtyLayoutCallback != null)
            {
                m_OnDirtyLayoutCallback();
            }
        }

        public virtual void SetVerticesDirty()
        {
            m_VertsDirty = true;
            if (m_OnDirtyVertsCallback != null)
            {
                m_OnDirtyVertsCallback();
            }
        }

        public virtual void SetMaterialDirty()
        {
            m_MaterialDirty = true;
            if (m_OnDirtyMaterialCallback != null)
            {
                m_OnDirtyMaterialCallback();
            }
        }

        protected override void OnRectTransformDimensionsChange()
        {
            SetLayoutDirty();
            SetVerticesDirty();
        }

        protected override void OnBeforeTransformParentChanged()
        {
            SetLayoutDirty();
        }

        protected override void OnTransformParentChanged()
        {
            base.OnTransformParentChanged();
            SetAllDirty();
        }

        public int depth
        {
            // Always -1 here, whereas Unity returns the CanvasRenderer's absolute depth, which is
            // set when the canvas draws.
            get { return -1; }
        }

        // Graphics need a RectTransform; a plain Transform is swapped for one, as RequireComponent would have done.
        public RectTransform rectTransform
        {
            get
            {
                if (m_RectTransform == null)
                {
                    m_RectTransform = transform as RectTransform;
                    if (m_RectTransform == null && gameObject != null)
                    {
                        m_RectTransform = gameObject.AddComponent<RectTransform>();
                    }
                }
                return m_RectTransform;
            }
        }

        // The nearest Canvas at or above this object.
        public Canvas canvas
        {
            get { return gameObject != null ? GetComponentInParent<Canvas>() : null; }
        }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (m_CanvasRenderer == null && gameObject != null)
                {
                    m_CanvasRenderer = GetComponent<CanvasRenderer>();
                    if (m_CanvasRenderer == null)
                    {
                        m_CanvasRenderer = gameObject.AddComponent<CanvasRenderer>();
                    }
                }
                return m_CanvasRenderer;
            }
        }

        public virtual Material defaultMaterial
        {
            get { return defaultGraphicMaterial; }
        }

        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set
            {
                if (m_Material == value)
                {
                    return;
                }
                m_Material = value;
                SetMaterialDirty();
            }
        }

        // The material after every IMaterialModifier on the object has had its turn.
        public virtual Material materialForRendering
        {
            get
            {
                List<Component> components = new List<Component>();
                GetComponents(components);
                Material currentMat = material;
                for (int i = 0; i < components.Count; i++)
                {
                    IMaterialModifier modifier = components[i] as IMaterialModifier;
                    Behaviour behaviour = components[i] as Behaviour;
                    if (modifier != null && (behaviour == null || behaviour.isActiveAndEnabled || components[i] == this))
                    {
                        currentMat = modifier.GetModifiedMaterial(currentMat);
                    }
                }
                return currentMat;
            }
        }

        public virtual Texture mainTexture
        {
            get { return s_WhiteTexture; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetAllDirty();
        }

        protected override void OnDisable()
        {
            // Unlike Unity, disabling unregisters nothing and leaves the CanvasRenderer's mesh in
            // place.
            base.OnDisable();
        }

        protected override void OnDidApplyAnimationProperties()
        {
            SetAllDirty();
        }

        // Builds whatever is dirty: the material, then the mesh (OnPopulateMesh and every IMeshModifier).
        public virtual void Rebuild(CanvasUpdate update)
        {
            if (update != CanvasUpdate.PreRender)
            {
                return;
            }
            if (m_VertsDirty)
            {
                UpdateGeometry();
                m_VertsDirty = false;
            }
            if (m_MaterialDirty)
            {
                UpdateMaterial();
                m_MaterialDirty = false;
            }
        }

        public virtual void LayoutComplete()
        {
            m_LayoutDirty = false;
        }

        public virtual void GraphicUpdateComplete()
        {
        }

        protected virtual void UpdateMaterial()
        {
            if (!IsActive())
            {
                return;
            }
            CanvasRenderer cr = canvasRenderer;
            cr.materialCount = 1;
            cr.SetMaterial(materialForRendering, 0);
            cr.SetTexture(mainTexture);
        }

        protected virtual void UpdateGeometry()
        {
            DoMeshGeneration();
        }

        // The finished mesh is handed to the CanvasRenderer (a copy, since workerMesh is shared).
        private void DoMeshGeneration()
        {
            RectTransform rt = rectTransform;
            if (rt != null && rt.rect.width >= 0 && rt.rect.height >= 0)
            {
                OnPopulateMesh(s_VertexHelper);
            }
            else
            {
                s_VertexHelper.Clear();
            }
            List<Component> components = new List<Component>();
            GetComponents(components);
            for (int i = 0; i < components.Count; i++)
            {
                IMeshModifier modifier = components[i] as IMeshModifier;
                if (modifier != null)
                {
                    modifier.ModifyMesh(s_VertexHelper);
                }
            }
            s_VertexHelper.FillMesh(workerMesh);
            Mesh mesh = new Mesh();
            s_VertexHelper.FillMesh(mesh);
            canvasRenderer.SetMesh(mesh);
        }

        // The default mesh: one quad over the rect in the graphic's colour.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = GetPixelAdjustedRect();
            Vector4 v = new Vector4(r.x, r.y, r.x + r.width, r.y + r.height);
            Color32 color32 = color;
            vh.Clear();
            vh.AddVert(new Vector3(v.x, v.y), color32, new Vector2(0f, 0f));
            vh.AddVert(new Vector3(v.x, v.w), color32, new Vector2(0f, 1f));
            vh.AddVert(new Vector3(v.z, v.w), color32, new Vector2(1f, 1f));
            vh.AddVert(new Vector3(v.z, v.y), color32, new Vector2(1f, 0f));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        public virtual void SetNativeSize()
        {
        }

        // As Unity: a graphic takes a raycast unless an enabled CanvasGroup above it (up to one that ignores its
        // parent groups, and up to a canvas that overrides sorting) does not block raycasts.
        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            // Only CanvasGroups are consulted here; Unity also asks every other
            // ICanvasRaycastFilter on each object, such as an Image's alpha test or a mask.
            if (!isActiveAndEnabled)
            {
                return false;
            }
            bool ignoreParentGroups = false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !ignoreParentGroups)
                {
                    if (!group.IsRaycastLocationValid(sp, eventCamera))
                    {
                        return false;
                    }
                    ignoreParentGroups = group.ignoreParentGroups;
                }
                Canvas canvas = t.GetComponent<Canvas>();
                if (canvas != null && canvas.overrideSorting)
                {
                    break;
                }
            }
            return true;
        }

        public Vector2 PixelAdjustPoint(Vector2 point)
        {
            // The point comes back unchanged, whereas Unity snaps it to pixels when the canvas is
            // pixel perfect.
            return point;
        }

        public Rect GetPixelAdjustedRect()
        {
            RectTransform rt = rectTransform;
            // No pixel snapping here either, whereas Unity adjusts the rect on a pixel-perfect
            // canvas.
            return rt != null ? rt.rect : new Rect();
        }

        // No renderer runs here, so a cross-fade lands at once on the renderer colour.
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);
        }

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            CanvasRenderer cr = canvasRenderer;
            if (cr == null || (!useRGB && !useAlpha))
            {
                return;
            }
            Color current = cr.GetColor();
            Color target = targetColor;
            if (!useRGB)
            {
                target = new Color(current.r, current.g, current.b, targetColor.a);
            }
            else if (!useAlpha)
            {
                target = new Color(targetColor.r, targetColor.g, targetColor.b, current.a);
            }
            cr.SetColor(target);
        }

        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            CrossFadeColor(new Color(1f, 1f, 1f, alpha), duration, ignoreTimeScale, true, false);
        }

        public void RegisterDirtyLayoutCallback(UnityAction action)
        {
            m_OnDirtyLayoutCallback += action;
        }

        public void UnregisterDirtyLayoutCallback(UnityAction action)
        {
            m_OnDirtyLayoutCallback -= action;
        }

        public void RegisterDirtyVerticesCallback(UnityAction action)
        {
            m_OnDirtyVertsCallback += action;
        }

        public void UnregisterDirtyVerticesCallback(UnityAction action)
        {
            m_OnDirtyVertsCallback -= action;
        }

        public void RegisterDirtyMaterialCallback(UnityAction action)
        {
            m_OnDirtyMaterialCallback += action;
        }

        public void UnregisterDirtyMaterialCallback(UnityAction action)
        {
            m_OnDirtyMaterialCallback -= action;
        }
    }
}
