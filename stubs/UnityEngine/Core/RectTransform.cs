// Stand-in for UnityEngine (Unity engine): RectTransform, a Transform laid out by anchors inside its parent's rect.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        public enum Edge
        {
            Left = 0,
            Right = 1,
            Top = 2,
            Bottom = 3
        }

        private Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 m_pivot = new Vector2(0.5f, 0.5f);
        private Vector2 m_sizeDelta = new Vector2(100f, 100f);
        private Vector2 m_anchoredPosition = Vector2.zero;
        private float m_z;

        internal RectTransform()
        {
        }

        // The parent's rect (zero when the parent is no RectTransform).
        private Rect ParentRect
        {
            get
            {
                RectTransform p = m_parent as RectTransform;
                return p != null ? p.rect : new Rect(0f, 0f, 0f, 0f);
            }
        }

        // Where the pivot sits in the parent when anchoredPosition is zero.
        private Vector2 AnchorReference
        {
            get
            {
                Rect pr = ParentRect;
                float ax = m_anchorMin.x + (m_anchorMax.x - m_anchorMin.x) * m_pivot.x;
                float ay = m_anchorMin.y + (m_anchorMax.y - m_anchorMin.y) * m_pivot.y;
                return new Vector2(pr.x + pr.width * ax, pr.y + pr.height * ay);
            }
        }

        internal override Vector3 GetLocalPosition()
        {
            Vector2 r = AnchorReference;
            return new Vector3(r.x + m_anchoredPosition.x, r.y + m_anchoredPosition.y, m_z);
        }

        internal override void SetLocalPosition(Vector3 value)
        {
            Vector2 r = AnchorReference;
            m_anchoredPosition = new Vector2(value.x - r.x, value.y - r.y);
            m_z = value.z;
        }

        public Vector2 anchorMin
        {
            get { return m_anchorMin; }
            set { m_anchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return m_anchorMax; }
            set { m_anchorMax = value; }
        }

        public Vector2 pivot
        {
            get { return m_pivot; }
            set { m_pivot = value; }
        }

        public Vector2 sizeDelta
        {
            get
            {
                Vector2 screen;
                return DrivenByScreen(out screen) ? screen : m_sizeDelta;
            }
            set { m_sizeDelta = value; }
        }

        public Vector2 anchoredPosition
        {
            get { return m_anchoredPosition; }
            set { m_anchoredPosition = value; }
        }

        public Vector3 anchoredPosition3D
        {
            get { return new Vector3(m_anchoredPosition.x, m_anchoredPosition.y, m_z); }
            set
            {
                m_anchoredPosition = new Vector2(value.x, value.y);
                m_z = value.z;
            }
        }

        public Vector2 offsetMin
        {
            get
            {
                return new Vector2(m_anchoredPosition.x - m_sizeDelta.x * m_pivot.x,
                    m_anchoredPosition.y - m_sizeDelta.y * m_pivot.y);
            }
            set
            {
                Vector2 cur = offsetMin;
                float dx = value.x - cur.x;
                float dy = value.y - cur.y;
                m_sizeDelta = new Vector2(m_sizeDelta.x - dx, m_sizeDelta.y - dy);
                m_anchoredPosition = new Vector2(m_anchoredPosition.x + dx * (1f - m_pivot.x),
                    m_anchoredPosition.y + dy * (1f - m_pivot.y));
            }
        }

        public Vector2 offsetMax
        {
            get
            {
                return new Vector2(m_anchoredPosition.x + m_sizeDelta.x * (1f - m_pivot.x),
                    m_anchoredPosition.y + m_sizeDelta.y * (1f - m_pivot.y));
            }
            set
            {
                Vector2 cur = offsetMax;
                float dx = value.x - cur.x;
                float dy = value.y - cur.y;
                m_sizeDelta = new Vector2(m_sizeDelta.x + dx, m_sizeDelta.y + dy);
                m_anchoredPosition = new Vector2(m_anchoredPosition.x + dx * m_pivot.x,
                    m_anchoredPosition.y + dy * m_pivot.y);
            }
        }

        // A root canvas drawn on the screen is sized to the screen (divided by its scale factor), as Unity drives it.
        private bool DrivenByScreen(out Vector2 size)
        {
            size = Vector2.zero;
            if (m_parent is RectTransform || m_gameObject == null)
            {
                return false;
            }
            Canvas canvas = m_gameObject.GetComponent<Canvas>();
            if (canvas == null || canvas.renderMode == RenderMode.WorldSpace)
            {
                return false;
            }
            // Only the size is driven here; Unity also places a screen-space overlay root canvas
            // at the screen centre and scales it by its scale factor.
            float scale = canvas.scaleFactor > 0f ? canvas.scaleFactor : 1f;
            size = new Vector2(Screen.width / scale, Screen.height / scale);
            return true;
        }

        // The rect in local space: size from sizeDelta plus the anchors' share of the parent.
        public Rect rect
        {
            get
            {
                Vector2 screen;
                if (DrivenByScreen(out screen))
                {
                    return new Rect(-m_pivot.x * screen.x, -m_pivot.y * screen.y, screen.x, screen.y);
                }
                Rect pr = ParentRect;
                float w = m_sizeDelta.x + pr.width * (m_anchorMax.x - m_anchorMin.x);
                float h = m_sizeDelta.y + pr.height * (m_anchorMax.y - m_anchorMin.y);
                return new Rect(-m_pivot.x * w, -m_pivot.y * h, w, h);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Rect pr = ParentRect;
            if (axis == Axis.Horizontal)
            {
                m_sizeDelta = new Vector2(size - pr.width * (m_anchorMax.x - m_anchorMin.x), m_sizeDelta.y);
            }
            else
            {
                m_sizeDelta = new Vector2(m_sizeDelta.x, size - pr.height * (m_anchorMax.y - m_anchorMin.y));
            }
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            bool vertical = edge == Edge.Top || edge == Edge.Bottom;
            bool end = edge == Edge.Top || edge == Edge.Right;
            float a = end ? 1f : 0f;
            if (vertical)
            {
                m_anchorMin = new Vector2(m_anchorMin.x, a);
                m_anchorMax = new Vector2(m_anchorMax.x, a);
                m_sizeDelta = new Vector2(m_sizeDelta.x, size);
                float p = end ? -inset - size * (1f - m_pivot.y) : inset + size * m_pivot.y;
                m_anchoredPosition = new Vector2(m_anchoredPosition.x, p);
            }
            else
            {
                m_anchorMin = new Vector2(a, m_anchorMin.y);
                m_anchorMax = new Vector2(a, m_anchorMax.y);
                m_sizeDelta = new Vector2(size, m_sizeDelta.y);
                float p = end ? -inset - size * (1f - m_pivot.x) : inset + size * m_pivot.x;
                m_anchoredPosition = new Vector2(p, m_anchoredPosition.y);
            }
        }

        /// <summary>
        /// Unity logs an error and returns when the array is null or has fewer than four elements;
        /// here that throws instead.
        /// </summary>
        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.x, r.y, 0f);
            fourCornersArray[1] = new Vector3(r.x, r.y + r.height, 0f);
            fourCornersArray[2] = new Vector3(r.x + r.width, r.y + r.height, 0f);
            fourCornersArray[3] = new Vector3(r.x + r.width, r.y, 0f);
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++)
            {
                fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
            }
        }

        /// <summary>
        /// Empty here because rect and positions are worked out from the fields on every read;
        /// Unity uses this call to recalculate its internal rect data.
        /// </summary>
        public void ForceUpdateRectTransforms()
        {
        }
    }
}
