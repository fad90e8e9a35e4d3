// Stand-in for Unity's UI package (com.unity.ugui): layout components (LayoutElement, layout groups, ContentSizeFitter, LayoutRebuilder); they keep their settings and compute no layout.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour, ILayoutElement, ILayoutIgnorer
    {
        [SerializeField]
        private bool m_IgnoreLayout = false;

        [SerializeField]
        private float m_MinWidth = -1;

        [SerializeField]
        private float m_MinHeight = -1;

        [SerializeField]
        private float m_PreferredWidth = -1;

        [SerializeField]
        private float m_PreferredHeight = -1;

        [SerializeField]
        private float m_FlexibleWidth = -1;

        [SerializeField]
        private float m_FlexibleHeight = -1;

        [SerializeField]
        private int m_LayoutPriority = 1;

        protected LayoutElement()
        {
        }

        public virtual bool ignoreLayout { get { return m_IgnoreLayout; } set { m_IgnoreLayout = value; } }

        public virtual void CalculateLayoutInputHorizontal()
        {
        }

        public virtual void CalculateLayoutInputVertical()
        {
        }

        public virtual float minWidth { get { return m_MinWidth; } set { m_MinWidth = value; } }

        public virtual float minHeight { get { return m_MinHeight; } set { m_MinHeight = value; } }

        public virtual float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; } }

        public virtual float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; } }

        public virtual float flexibleWidth { get { return m_FlexibleWidth; } set { m_FlexibleWidth = value; } }

        public virtual float flexibleHeight { get { return m_FlexibleHeight; } set { m_FlexibleHeight = value; } }

        public virtual int layoutPriority { get { return m_LayoutPriority; } set { m_LayoutPriority = value; } }
    }

    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
    {
        [SerializeField]
        protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        protected LayoutGroup()
        {
        }

        public TextAnchor childAlignment { get { return m_ChildAlignment; } set { m_ChildAlignment = value; } }

        protected RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        // The active children that take part in the layout.
        protected List<RectTransform> rectChildren
        {
            get
            {
                List<RectTransform> children = new List<RectTransform>();
                for (int i = 0; i < transform.childCount; i++)
                {
                    RectTransform rect = transform.GetChild(i) as RectTransform;
                    if (rect == null || !rect.gameObject.activeInHierarchy)
                    {
                        continue;
                    }
                    ILayoutIgnorer ignorer = rect.GetComponent<ILayoutIgnorer>();
                    if (ignorer != null && ignorer.ignoreLayout)
                    {
                        continue;
                    }
                    children.Add(rect);
                }
                return children;
            }
        }

        public virtual void CalculateLayoutInputHorizontal()
        {
        }

        public virtual void CalculateLayoutInputVertical()
        {
        }

        /// <summary>
        /// These sizes are fixed in this stub: 0 for min and preferred and -1 for flexible. Unity's
        /// LayoutGroup returns totals that its subclasses compute from the children when their
        /// layout input is calculated.
        /// </summary>
        public virtual float minWidth { get { return 0; } }

        public virtual float preferredWidth { get { return 0; } }

        public virtual float flexibleWidth { get { return -1; } }

        public virtual float minHeight { get { return 0; } }

        public virtual float preferredHeight { get { return 0; } }

        public virtual float flexibleHeight { get { return -1; } }

        public virtual int layoutPriority { get { return 0; } }

        /// <summary>
        /// Empty, and no subclass here overrides it, so children are never moved or sized. Unity's
        /// horizontal, vertical and grid groups place their children in these calls.
        /// </summary>
        public virtual void SetLayoutHorizontal()
        {
        }

        public virtual void SetLayoutVertical()
        {
        }

        /// <summary>
        /// Empty here, and the setters above don't call it. In Unity, property setters call it to
        /// mark the RectTransform for a layout rebuild.
        /// </summary>
        protected void SetDirty()
        {
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField]
        protected float m_Spacing = 0;

        [SerializeField]
        protected bool m_ChildForceExpandWidth = true;

        [SerializeField]
        protected bool m_ChildForceExpandHeight = true;

        [SerializeField]
        protected bool m_ChildControlWidth = true;

        [SerializeField]
        protected bool m_ChildControlHeight = true;

        public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }

        public bool childForceExpandWidth { get { return m_ChildForceExpandWidth; } set { m_ChildForceExpandWidth = value; } }

        public bool childForceExpandHeight { get { return m_ChildForceExpandHeight; } set { m_ChildForceExpandHeight = value; } }

        public bool childControlWidth { get { return m_ChildControlWidth; } set { m_ChildControlWidth = value; } }

        public bool childControlHeight { get { return m_ChildControlHeight; } set { m_ChildControlHeight = value; } }
    }

    [AddComponentMenu("Layout/Horizontal Layout Group", 150)]
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected HorizontalLayoutGroup()
        {
        }
    }

    [AddComponentMenu("Layout/Vertical Layout Group", 151)]
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected VerticalLayoutGroup()
        {
        }
    }

    [AddComponentMenu("Layout/Grid Layout Group", 152)]
    public class GridLayoutGroup : LayoutGroup
    {
        public enum Corner
        {
            UpperLeft = 0,
            UpperRight = 1,
            LowerLeft = 2,
            LowerRight = 3,
        }

        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1,
        }

        public enum Constraint
        {
            Flexible = 0,
            FixedColumnCount = 1,
            FixedRowCount = 2,
        }

        [SerializeField]
        protected Corner m_StartCorner = Corner.UpperLeft;

        [SerializeField]
        protected Axis m_StartAxis = Axis.Horizontal;

        [SerializeField]
        protected Vector2 m_CellSize = new Vector2(100, 100);

        [SerializeField]
        protected Vector2 m_Spacing = Vector2.zero;

        [SerializeField]
        protected Constraint m_Constraint = Constraint.Flexible;

        [SerializeField]
        protected int m_ConstraintCount = 2;

        protected GridLayoutGroup()
        {
        }

        public Corner startCorner { get { return m_StartCorner; } set { m_StartCorner = value; } }

        public Axis startAxis { get { return m_StartAxis; } set { m_StartAxis = value; } }

        public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }

        public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }

        public Constraint constraint { get { return m_Constraint; } set { m_Constraint = value; } }

        // At least 1.
        public int constraintCount { get { return m_ConstraintCount; } set { m_ConstraintCount = Mathf.Max(1, value); } }
    }

    [AddComponentMenu("Layout/Content Size Fitter", 141)]
    [ExecuteAlways]
    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour, ILayoutSelfController
    {
        public enum FitMode
        {
            Unconstrained = 0,
            MinSize = 1,
            PreferredSize = 2,
        }

        [SerializeField]
        protected FitMode m_HorizontalFit = FitMode.Unconstrained;

        [SerializeField]
        protected FitMode m_VerticalFit = FitMode.Unconstrained;

        protected ContentSizeFitter()
        {
        }

        public FitMode horizontalFit { get { return m_HorizontalFit; } set { m_HorizontalFit = value; } }

        public FitMode verticalFit { get { return m_VerticalFit; } set { m_VerticalFit = value; } }

        /// <summary>
        /// Empty here, so the RectTransform keeps its size whatever the fit modes are. Unity's
        /// ContentSizeFitter resizes it to its content's min or preferred size on each fitted axis.
        /// </summary>
        public virtual void SetLayoutHorizontal()
        {
        }

        public virtual void SetLayoutVertical()
        {
        }
    }

    // Layout is not computed here, so rebuilding only notifies the layout controllers.
    public class LayoutRebuilder
    {
        /// <summary>
        /// Unity first has each layout element calculate its inputs and then has the controllers
        /// set the layout. Here only the controllers are called, and the ones shown are empty.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null)
            {
                return;
            }
            List<Component> components = new List<Component>();
            layoutRoot.GetComponentsInChildren(components);
            for (int i = 0; i < components.Count; i++)
            {
                ILayoutController controller = components[i] as ILayoutController;
                if (controller != null)
                {
                    controller.SetLayoutHorizontal();
                    controller.SetLayoutVertical();
                }
            }
        }

        /// <summary>
        /// Empty here. Unity queues the layout root for a rebuild in the next canvas update.
        /// </summary>
        public static void MarkLayoutForRebuild(RectTransform rect)
        {
        }
    }
}
