// Stand-in for Unity's UI package (com.unity.ugui): ScrollRect, which moves its content inside the viewport and fires onValueChanged with the normalized position when it moves.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [SelectionBase]
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IScrollHandler, ICanvasElement
    {
        public enum MovementType
        {
            Unrestricted = 0,
            Elastic = 1,
            Clamped = 2,
        }

        public enum ScrollbarVisibility
        {
            Permanent = 0,
            AutoHide = 1,
            AutoHideAndExpandViewport = 2,
        }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField]
        private RectTransform m_Content;

        [SerializeField]
        private bool m_Horizontal = true;

        [SerializeField]
        private bool m_Vertical = true;

        [SerializeField]
        private MovementType m_MovementType = MovementType.Elastic;

        [SerializeField]
        private float m_Elasticity = 0.1f;

        [SerializeField]
        private bool m_Inertia = true;

        [SerializeField]
        private float m_DecelerationRate = 0.135f;

        [SerializeField]
        private float m_ScrollSensitivity = 1.0f;

        [SerializeField]
        private RectTransform m_Viewport;

        [SerializeField]
        private Scrollbar m_HorizontalScrollbar;

        [SerializeField]
        private Scrollbar m_VerticalScrollbar;

        [SerializeField]
        private ScrollbarVisibility m_HorizontalScrollbarVisibility;

        [SerializeField]
        private ScrollbarVisibility m_VerticalScrollbarVisibility;

        [SerializeField]
        private float m_HorizontalScrollbarSpacing;

        [SerializeField]
        private float m_VerticalScrollbarSpacing;

        [SerializeField]
        private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        private Vector2 m_Velocity;
        private bool m_Dragging;

        // Bounds of the view and the content in the view's local space.
        private Vector2 m_ViewMin;
        private Vector2 m_ViewMax;
        private Vector2 m_ContentMin;
        private Vector2 m_ContentMax;

        private bool m_HasPrev;
        private Vector2 m_PrevPosition;
        private Vector2 m_PrevViewMin;
        private Vector2 m_PrevViewMax;
        private Vector2 m_PrevContentMin;
        private Vector2 m_PrevContentMax;

        protected ScrollRect()
        {
        }

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }

        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }

        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }

        public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }

        public float elasticity { get { return m_Elasticity; } set { m_Elasticity = value; } }

        public bool inertia { get { return m_Inertia; } set { m_Inertia = value; } }

        public float decelerationRate { get { return m_DecelerationRate; } set { m_DecelerationRate = value; } }

        public float scrollSensitivity { get { return m_ScrollSensitivity; } set { m_ScrollSensitivity = value; } }

        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }

        /// <summary>
        /// This is a plain field: assigning a scrollbar adds no listener, so moving the scrollbar
        /// does not scroll the content, unlike Unity, which scrolls to the scrollbar's value.
        /// </summary>
        public Scrollbar horizontalScrollbar { get { return m_HorizontalScrollbar; } set { m_HorizontalScrollbar = value; } }

        public Scrollbar verticalScrollbar { get { return m_VerticalScrollbar; } set { m_VerticalScrollbar = value; } }

        /// <summary>
        /// The visibility and spacing settings are stored but never applied here; Unity hides
        /// AutoHide scrollbars when the content fits and can widen the viewport.
        /// </summary>
        public ScrollbarVisibility horizontalScrollbarVisibility { get { return m_HorizontalScrollbarVisibility; } set { m_HorizontalScrollbarVisibility = value; } }

        public ScrollbarVisibility verticalScrollbarVisibility { get { return m_VerticalScrollbarVisibility; } set { m_VerticalScrollbarVisibility = value; } }

        public float horizontalScrollbarSpacing { get { return m_HorizontalScrollbarSpacing; } set { m_HorizontalScrollbarSpacing = value; } }

        public float verticalScrollbarSpacing { get { return m_VerticalScrollbarSpacing; } set { m_VerticalScrollbarSpacing = value; } }

        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

        protected RectTransform viewRect
        {
            get
            {
                if (m_Viewport != null)
                {
                    return m_Viewport;
                }
                return transform as RectTransform;
            }
        }

        /// <summary>
        /// This is empty here; Unity's version, once layout is done, updates the bounds and
        /// scrollbars and stores the state that later moves are compared with.
        /// </summary>
        public virtual void Rebuild(CanvasUpdate executing)
        {
        }

        public virtual void LayoutComplete()
        {
        }

        public virtual void GraphicUpdateComplete()
        {
        }

        public virtual void StopMovement()
        {
            m_Velocity = Vector2.zero;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            m_HasPrev = false;
        }

        protected override void OnDisable()
        {
            m_Dragging = false;
            m_Velocity = Vector2.zero;
            base.OnDisable();
        }

        public override bool IsActive()
        {
            return base.IsActive() && m_Content != null;
        }

        // Where the content is, 0..1 on each axis: (0, 0) shows its bottom-left, (1, 1) its top-right.
        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set
            {
                SetNormalizedPosition(value.x, 0);
                SetNormalizedPosition(value.y, 1);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return GetNormalizedPosition(0); }
            set { SetNormalizedPosition(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return GetNormalizedPosition(1); }
            set { SetNormalizedPosition(value, 1); }
        }

        private static float Axis(Vector2 v, int axis)
        {
            return axis == 0 ? v.x : v.y;
        }

        private float GetNormalizedPosition(int axis)
        {
            UpdateBounds();
            float contentSize = Axis(m_ContentMax, axis) - Axis(m_ContentMin, axis);
            float viewSize = Axis(m_ViewMax, axis) - Axis(m_ViewMin, axis);
            if (contentSize <= viewSize)
            {
                return Axis(m_ViewMin, axis) > Axis(m_ContentMin, axis) ? 1 : 0;
            }
            return (Axis(m_ViewMin, axis) - Axis(m_ContentMin, axis)) / (contentSize - viewSize);
        }

        protected virtual void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null)
            {
                return;
            }
            RecordIfFirst();
            UpdateBounds();
            float hiddenLength = (Axis(m_ContentMax, axis) - Axis(m_ContentMin, axis)) - (Axis(m_ViewMax, axis) - Axis(m_ViewMin, axis));
            float contentBoundsMinPosition = Axis(m_ViewMin, axis) - value * hiddenLength;
            Vector3 localPosition = m_Content.localPosition;
            float current = axis == 0 ? localPosition.x : localPosition.y;
            float newLocalPosition = current + contentBoundsMinPosition - Axis(m_ContentMin, axis);
            if (Mathf.Abs(current - newLocalPosition) > 0.01f)
            {
                if (axis == 0)
                {
                    localPosition.x = newLocalPosition;
                    m_Velocity.x = 0;
                }
                else
                {
                    localPosition.y = newLocalPosition;
                    m_Velocity.y = 0;
                }
                m_Content.localPosition = localPosition;
                // onValueChanged fires at once here, where Unity waits for LateUpdate; so setting
                // normalizedPosition can fire it twice, once for each axis.
                NotifyIfMoved();
            }
        }

        // Content corners taken into the view's local space.
        private void UpdateBounds()
        {
            RectTransform view = viewRect;
            if (view == null)
            {
                m_ViewMin = m_ViewMax = Vector2.zero;
            }
            else
            {
                Rect vr = view.rect;
                m_ViewMin = new Vector2(vr.xMin, vr.yMin);
                m_ViewMax = new Vector2(vr.xMax, vr.yMax);
            }
            if (m_Content == null || view == null)
            {
                m_ContentMin = m_ContentMax = Vector2.zero;
                return;
            }
            Vector3[] corners = new Vector3[4];
            m_Content.GetWorldCorners(corners);
            Vector2 min = new Vector2(float.MaxValue, float.MaxValue);
            Vector2 max = new Vector2(float.MinValue, float.MinValue);
            for (int i = 0; i < 4; i++)
            {
                Vector3 p = view.InverseTransformPoint(corners[i]);
                min = Vector2.Min(min, new Vector2(p.x, p.y));
                max = Vector2.Max(max, new Vector2(p.x, p.y));
            }
            // Content smaller than the view counts as view-sized, grown away from its pivot.
            Vector2 viewSize = m_ViewMax - m_ViewMin;
            Vector2 contentSize = max - min;
            Vector2 contentPos = (min + max) * 0.5f;
            Vector2 pivot = m_Content.pivot;
            if (viewSize.x > contentSize.x)
            {
                contentPos.x -= (viewSize.x - contentSize.x) * (pivot.x - 0.5f);
                contentSize.x = viewSize.x;
            }
            if (viewSize.y > contentSize.y)
            {
                contentPos.y -= (viewSize.y - contentSize.y) * (pivot.y - 0.5f);
                contentSize.y = viewSize.y;
            }
            m_ContentMin = contentPos - contentSize * 0.5f;
            m_ContentMax = contentPos + contentSize * 0.5f;
        }

        // Takes the state before the first move as the one to compare with.
        private void RecordIfFirst()
        {
            if (!m_HasPrev)
            {
                NotifyIfMoved();
            }
        }

        // Fires onValueChanged once for each change of the content position or of either bounds.
        private void NotifyIfMoved()
        {
            if (m_Content == null)
            {
                return;
            }
            UpdateBounds();
            Vector2 position = m_Content.anchoredPosition;
            bool changed = !m_HasPrev || position != m_PrevPosition || m_ViewMin != m_PrevViewMin || m_ViewMax != m_PrevViewMax
                || m_ContentMin != m_PrevContentMin || m_ContentMax != m_PrevContentMax;
            if (!changed)
            {
                return;
            }
            bool first = !m_HasPrev;
            m_HasPrev = true;
            m_PrevPosition = position;
            m_PrevViewMin = m_ViewMin;
            m_PrevViewMax = m_ViewMax;
            m_PrevContentMin = m_ContentMin;
            m_PrevContentMax = m_ContentMax;
            Vector2 normalized = normalizedPosition;
            if (m_HorizontalScrollbar != null)
            {
                // Only the value is set; Unity also sizes each scrollbar's handle from the ratio
                // of view size to content size.
                m_HorizontalScrollbar.SetValueWithoutNotify(normalized.x);
            }
            if (m_VerticalScrollbar != null)
            {
                m_VerticalScrollbar.SetValueWithoutNotify(normalized.y);
            }
            if (!first)
            {
                m_OnValueChanged.Invoke(normalized);
            }
        }

        /// <summary>
        /// This only reports moves; Unity also pulls Elastic content back into the view and keeps
        /// content gliding after a drag when inertia is on, slowing by decelerationRate, so
        /// elasticity, inertia, decelerationRate and velocity change nothing in this stub's motion.
        /// </summary>
        protected virtual void LateUpdate()
        {
            NotifyIfMoved();
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            m_Velocity = Vector2.zero;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive())
            {
                return;
            }
            NotifyIfMoved();
            m_Dragging = true;
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            m_Dragging = false;
        }

        // Moves the content by the pointer delta on the enabled axes; Clamped keeps it inside the view.
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive())
            {
                return;
            }
            // The pointer's screen-space delta is added straight to anchoredPosition with no
            // conversion into the view's space; Unity follows the pointer's offset from the drag
            // start in view space and slows content dragged past the edges under Elastic, which
            // this stub moves like Unrestricted.
            MoveBy(eventData.delta);
        }

        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive())
            {
                return;
            }
            Vector2 delta = data.scrollDelta;
            delta.y *= -1;
            if (vertical && !horizontal)
            {
                if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
                {
                    delta.y = delta.x;
                }
                delta.x = 0;
            }
            if (horizontal && !vertical)
            {
                if (Mathf.Abs(delta.y) > Mathf.Abs(delta.x))
                {
                    delta.x = delta.y;
                }
                delta.y = 0;
            }
            MoveBy(delta * m_ScrollSensitivity);
        }

        private void MoveBy(Vector2 delta)
        {
            RecordIfFirst();
            if (!m_Horizontal)
            {
                delta.x = 0;
            }
            if (!m_Vertical)
            {
                delta.y = 0;
            }
            Vector2 position = m_Content.anchoredPosition + delta;
            if (m_MovementType == MovementType.Clamped)
            {
                m_Content.anchoredPosition = position;
                UpdateBounds();
                Vector2 offset = Vector2.zero;
                offset.x = ClampOffset(m_ViewMin.x, m_ViewMax.x, m_ContentMin.x, m_ContentMax.x);
                offset.y = ClampOffset(m_ViewMin.y, m_ViewMax.y, m_ContentMin.y, m_ContentMax.y);
                position += offset;
            }
            m_Content.anchoredPosition = position;
            NotifyIfMoved();
        }

        // How far the content must move so that it covers the whole view.
        private static float ClampOffset(float viewMin, float viewMax, float contentMin, float contentMax)
        {
            float minOffset = viewMin - contentMin;
            float maxOffset = viewMax - contentMax;
            if (minOffset < -0.001f)
            {
                return minOffset;
            }
            if (maxOffset > 0.001f)
            {
                return maxOffset;
            }
            return 0;
        }
    }
}
