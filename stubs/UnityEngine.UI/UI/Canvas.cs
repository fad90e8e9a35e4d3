// Stand-in for Unity's UI package (com.unity.ugui): CanvasScaler (keeps its scale settings) and GraphicRaycaster (finds the
// raycast-target Graphics under a screen point: a screen-space canvas spans the screen, a world-space one is taken as screen).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// CanvasScaler only stores its scaling settings, clamping scaleFactor and defaultSpriteDPI,
    /// while GraphicRaycaster collects the raycast-target Graphics beneath it whose rect holds the
    /// pointer and that pass their own Raycast. Unity's CanvasScaler applies its settings to the
    /// Canvas on every update, but this one never touches the Canvas.
    /// </summary>
    [RequireComponent(typeof(Canvas))]
    [ExecuteAlways]
    [DisallowMultipleComponent]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode
        {
            ConstantPixelSize = 0,
            ScaleWithScreenSize = 1,
            ConstantPhysicalSize = 2,
        }

        public enum ScreenMatchMode
        {
            MatchWidthOrHeight = 0,
            Expand = 1,
            Shrink = 2,
        }

        public enum Unit
        {
            Centimeters = 0,
            Millimeters = 1,
            Inches = 2,
            Points = 3,
            Picas = 4,
        }

        [SerializeField]
        private ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;

        [SerializeField]
        protected float m_ReferencePixelsPerUnit = 100;

        [SerializeField]
        protected float m_ScaleFactor = 1;

        [SerializeField]
        protected Vector2 m_ReferenceResolution = new Vector2(800, 600);

        [SerializeField]
        protected ScreenMatchMode m_ScreenMatchMode = ScreenMatchMode.MatchWidthOrHeight;

        [Range(0, 1)]
        [SerializeField]
        protected float m_MatchWidthOrHeight = 0;

        [SerializeField]
        protected Unit m_PhysicalUnit = Unit.Points;

        [SerializeField]
        protected float m_FallbackScreenDPI = 96;

        [SerializeField]
        protected float m_DefaultSpriteDPI = 96;

        [SerializeField]
        protected float m_DynamicPixelsPerUnit = 1;

        protected CanvasScaler()
        {
        }

        public ScaleMode uiScaleMode { get { return m_UiScaleMode; } set { m_UiScaleMode = value; } }

        public float referencePixelsPerUnit { get { return m_ReferencePixelsPerUnit; } set { m_ReferencePixelsPerUnit = value; } }

        // At least 0.01.
        public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = Mathf.Max(0.01f, value); } }

        public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; } }

        public ScreenMatchMode screenMatchMode { get { return m_ScreenMatchMode; } set { m_ScreenMatchMode = value; } }

        public float matchWidthOrHeight { get { return m_MatchWidthOrHeight; } set { m_MatchWidthOrHeight = value; } }

        public Unit physicalUnit { get { return m_PhysicalUnit; } set { m_PhysicalUnit = value; } }

        public float fallbackScreenDPI { get { return m_FallbackScreenDPI; } set { m_FallbackScreenDPI = value; } }

        public float defaultSpriteDPI { get { return m_DefaultSpriteDPI; } set { m_DefaultSpriteDPI = Mathf.Max(1, value); } }

        public float dynamicPixelsPerUnit { get { return m_DynamicPixelsPerUnit; } set { m_DynamicPixelsPerUnit = value; } }
    }

    [AddComponentMenu("Event/Graphic Raycaster")]
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        public enum BlockingObjects
        {
            None = 0,
            TwoD = 1,
            ThreeD = 2,
            All = 3,
        }

        [SerializeField]
        private bool m_IgnoreReversedGraphics = true;

        [SerializeField]
        private BlockingObjects m_BlockingObjects = BlockingObjects.None;

        protected GraphicRaycaster()
        {
        }

        public bool ignoreReversedGraphics { get { return m_IgnoreReversedGraphics; } set { m_IgnoreReversedGraphics = value; } }

        public BlockingObjects blockingObjects { get { return m_BlockingObjects; } set { m_BlockingObjects = value; } }

        public override Camera eventCamera
        {
            // Always null in this stub, whereas Unity returns a camera for canvases that render
            // through one.
            get { return null; }
        }

        // Every active raycast-target Graphic below this object whose rect holds the point is a hit, later-drawn ones
        // deeper. A screen-space root canvas spans the screen (its rect is driven to the screen size), so the screen
        // point is taken to the same place in the canvas's rect; in a world-space canvas world and screen are the same.
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            List<Graphic> graphics = new List<Graphic>();
            GetComponentsInChildren(graphics);
            Vector3[] corners = new Vector3[4];
            Vector2 point = eventData.position;
            Canvas canvas = GetComponent<Canvas>();
            Canvas root = canvas != null ? canvas.rootCanvas : null;
            RectTransform space = root != null && root.renderMode != RenderMode.WorldSpace ? root.transform as RectTransform : null;
            Vector2 local = point;
            if (space != null)
            {
                Rect r = space.rect;
                local = new Vector2(r.xMin + point.x / Screen.width * r.width, r.yMin + point.y / Screen.height * r.height);
            }
            for (int i = 0; i < graphics.Count; i++)
            {
                Graphic g = graphics[i];
                if (!g.raycastTarget || !g.IsActive() || g.rectTransform == null)
                {
                    continue;
                }
                g.rectTransform.GetWorldCorners(corners);
                if (space != null)
                {
                    for (int k = 0; k < 4; k++)
                    {
                        corners[k] = space.InverseTransformPoint(corners[k]);
                    }
                }
                float xMin = Mathf.Min(corners[0].x, corners[2].x);
                float xMax = Mathf.Max(corners[0].x, corners[2].x);
                float yMin = Mathf.Min(corners[0].y, corners[2].y);
                float yMax = Mathf.Max(corners[0].y, corners[2].y);
                if (local.x < xMin || local.x > xMax || local.y < yMin || local.y > yMax)
                {
                    continue;
                }
                if (!g.Raycast(point, eventCamera))
                {
                    continue;
                }
                RaycastResult result = new RaycastResult();
                result.gameObject = g.gameObject;
                result.module = this;
                result.distance = 0;
                result.screenPosition = point;
                result.index = resultAppendList.Count;
                // blockingObjects and ignoreReversedGraphics are never read, and hits are not
                // sorted; depth here is the child index, whereas Unity uses each graphic's canvas
                // depth and sorts hits deepest first.
                result.depth = i;
                resultAppendList.Add(result);
            }
        }
    }
}
