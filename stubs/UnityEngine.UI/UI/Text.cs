// Stand-in for Unity's UI package (com.unity.ugui): Text, a Graphic that shows a string; the mesh is one quad per character laid out in fixed-width cells (no font rendering).
using System;

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic, ILayoutElement
    {
        [SerializeField]
        private Font m_Font;

        [SerializeField]
        private int m_FontSize = 14;

        [SerializeField]
        private FontStyle m_FontStyle = FontStyle.Normal;

        [SerializeField]
        private bool m_BestFit = false;

        [SerializeField]
        private int m_MinSize = 10;

        [SerializeField]
        private int m_MaxSize = 40;

        [SerializeField]
        private TextAnchor m_Alignment = TextAnchor.UpperLeft;

        [SerializeField]
        private bool m_AlignByGeometry = false;

        [SerializeField]
        private bool m_RichText = true;

        [SerializeField]
        private HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;

        [SerializeField]
        private VerticalWrapMode m_VerticalOverflow = VerticalWrapMode.Truncate;

        [SerializeField]
        private float m_LineSpacing = 1.0f;

        [TextArea(3, 10)]
        [SerializeField]
        protected string m_Text = String.Empty;

        protected Text()
        {
            useLegacyMeshGeneration = false;
        }

        public Font font
        {
            get { return m_Font; }
            set
            {
                if (m_Font == value)
                {
                    return;
                }
                m_Font = value;
                SetAllDirty();
            }
        }

        // Setting null or "" clears the text; any change marks the mesh and layout dirty.
        public virtual string text
        {
            get { return m_Text; }
            set
            {
                if (String.IsNullOrEmpty(value))
                {
                    if (String.IsNullOrEmpty(m_Text))
                    {
                        return;
                    }
                    m_Text = "";
                    SetVerticesDirty();
                }
                else if (m_Text != value)
                {
                    m_Text = value;
                    SetVerticesDirty();
                    SetLayoutDirty();
                }
            }
        }

        public bool supportRichText
        {
            get { return m_RichText; }
            set
            {
                if (m_RichText == value)
                {
                    return;
                }
                m_RichText = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public bool resizeTextForBestFit
        {
            get { return m_BestFit; }
            set
            {
                if (m_BestFit == value)
                {
                    return;
                }
                m_BestFit = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public int resizeTextMinSize
        {
            get { return m_MinSize; }
            set
            {
                if (m_MinSize == value)
                {
                    return;
                }
                m_MinSize = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public int resizeTextMaxSize
        {
            get { return m_MaxSize; }
            set
            {
                if (m_MaxSize == value)
                {
                    return;
                }
                m_MaxSize = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public TextAnchor alignment
        {
            get { return m_Alignment; }
            set
            {
                if (m_Alignment == value)
                {
                    return;
                }
                m_Alignment = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public bool alignByGeometry
        {
            get { return m_AlignByGeometry; }
            set
            {
                if (m_AlignByGeometry == value)
                {
                    return;
                }
                m_AlignByGeometry = value;
                SetVerticesDirty();
            }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set
            {
                if (m_FontSize == value)
                {
                    return;
                }
                m_FontSize = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public HorizontalWrapMode horizontalOverflow
        {
            get { return m_HorizontalOverflow; }
            set
            {
                if (m_HorizontalOverflow == value)
                {
                    return;
                }
                m_HorizontalOverflow = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public VerticalWrapMode verticalOverflow
        {
            get { return m_VerticalOverflow; }
            set
            {
                if (m_VerticalOverflow == value)
                {
                    return;
                }
                m_VerticalOverflow = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public float lineSpacing
        {
            get { return m_LineSpacing; }
            set
            {
                if (m_LineSpacing == value)
                {
                    return;
                }
                m_LineSpacing = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public FontStyle fontStyle
        {
            get { return m_FontStyle; }
            set
            {
                if (m_FontStyle == value)
                {
                    return;
                }
                m_FontStyle = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public float pixelsPerUnit
        {
            // Fixed at 1 here; Unity returns the canvas scale factor for dynamic fonts and 1 only
            // without a canvas.
            get { return 1f; }
        }

        public void FontTextureChanged()
        {
            // Unity also invalidates its cached text generator and, when active, rebuilds or marks
            // everything dirty; this stub only marks the vertices dirty.
            SetVerticesDirty();
        }

        // Width of one character cell: half the font size for ASCII, the full size for wider scripts.
        private float CharWidth(char c)
        {
            if (c == '\n' || c == '\r')
            {
                return 0f;
            }
            return c < 0x80 ? m_FontSize * 0.5f : m_FontSize;
        }

        private float LineHeight
        {
            get { return m_FontSize * m_LineSpacing; }
        }

        // One quad (top-left, top-right, bottom-right, bottom-left) per character, newlines included,
        // laid out left to right from the rect's top-left corner.
        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            // Unity returns here when there is no font and otherwise lays out glyphs with its text
            // generator; this stub draws quads even without a font, ignoring alignment, wrapping,
            // rich text and best fit, so at size 14 "ab" gives two quads 7 wide and 14 tall from
            // the rect's left edge.
            toFill.Clear();
            if (string.IsNullOrEmpty(m_Text))
            {
                return;
            }
            Rect r = GetPixelAdjustedRect();
            Color32 color32 = color;
            float x = r.xMin;
            float top = r.yMax;
            for (int i = 0; i < m_Text.Length; i++)
            {
                char c = m_Text[i];
                float w = CharWidth(c);
                float bottom = top - m_FontSize;
                int start = toFill.currentVertCount;
                toFill.AddVert(new Vector3(x, top), color32, new Vector2(0f, 1f));
                toFill.AddVert(new Vector3(x + w, top), color32, new Vector2(1f, 1f));
                toFill.AddVert(new Vector3(x + w, bottom), color32, new Vector2(1f, 0f));
                toFill.AddVert(new Vector3(x, bottom), color32, new Vector2(0f, 0f));
                toFill.AddTriangle(start, start + 1, start + 2);
                toFill.AddTriangle(start + 2, start + 3, start);
                x += w;
                if (c == '\n')
                {
                    x = r.xMin;
                    top -= LineHeight;
                }
            }
        }

        public virtual void CalculateLayoutInputHorizontal()
        {
        }

        public virtual void CalculateLayoutInputVertical()
        {
        }

        public virtual float minWidth
        {
            get { return 0; }
        }

        // The widest line in character cells.
        public virtual float preferredWidth
        {
            get
            {
                // Unity measures with the font's glyphs and divides by pixelsPerUnit; here cells
                // are summed per line, so "ab\nxyz" at size 14 gives 3 × 7 = 21.
                float widest = 0f;
                float line = 0f;
                string s = m_Text ?? "";
                for (int i = 0; i < s.Length; i++)
                {
                    if (s[i] == '\n')
                    {
                        line = 0f;
                        continue;
                    }
                    line += CharWidth(s[i]);
                    if (line > widest)
                    {
                        widest = line;
                    }
                }
                return widest;
            }
        }

        public virtual float flexibleWidth
        {
            get { return -1; }
        }

        public virtual float minHeight
        {
            get { return 0; }
        }

        public virtual float preferredHeight
        {
            get
            {
                if (string.IsNullOrEmpty(m_Text))
                {
                    return 0f;
                }
                // Unity lays the text out at the rect's width, so wrapped lines count too; here
                // only newlines add lines, so "a\nb" at size 14 and spacing 1 gives 1 × 14 + 14 =
                // 28.
                int lines = 1;
                for (int i = 0; i < m_Text.Length; i++)
                {
                    if (m_Text[i] == '\n')
                    {
                        lines++;
                    }
                }
                return (lines - 1) * LineHeight + m_FontSize;
            }
        }

        public virtual float flexibleHeight
        {
            get { return -1; }
        }

        public virtual int layoutPriority
        {
            get { return 0; }
        }
    }
}
