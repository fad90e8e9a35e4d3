// Stand-in for Unity's UI package (com.unity.ugui): Image, a Graphic that shows a Sprite; keeps sprite, type and fill settings; the mesh is one quad.
using UnityEngine.Sprites;

namespace UnityEngine.UI
{
    /// <summary>
    /// Image stores its sprite, override sprite, type, fill and hit-test settings, and marks its
    /// geometry dirty when a drawn setting changes (everything, for a sprite change). It takes its
    /// texture, size and mesh from the override sprite when one is set, and otherwise from the
    /// sprite. Unlike Unity's Image, its mesh ignores type, fill settings and useSpriteMesh, so
    /// Sliced, Tiled and Filled images draw as Simple ones.
    /// </summary>
    public class Image : MaskableGraphic, ILayoutElement
    {
        public enum Type
        {
            Simple = 0,
            Sliced = 1,
            Tiled = 2,
            Filled = 3,
        }

        public enum FillMethod
        {
            Horizontal = 0,
            Vertical = 1,
            Radial90 = 2,
            Radial180 = 3,
            Radial360 = 4,
        }

        public enum OriginHorizontal
        {
            Left = 0,
            Right = 1,
        }

        public enum OriginVertical
        {
            Bottom = 0,
            Top = 1,
        }

        public enum Origin90
        {
            BottomLeft = 0,
            TopLeft = 1,
            TopRight = 2,
            BottomRight = 3,
        }

        public enum Origin180
        {
            Bottom = 0,
            Left = 1,
            Top = 2,
            Right = 3,
        }

        public enum Origin360
        {
            Bottom = 0,
            Right = 1,
            Top = 2,
            Left = 3,
        }

        [SerializeField]
        private Sprite m_Sprite;

        [System.NonSerialized]
        private Sprite m_OverrideSprite;

        [SerializeField]
        private Type m_Type = Type.Simple;

        [SerializeField]
        private bool m_PreserveAspect = false;

        [SerializeField]
        private bool m_FillCenter = true;

        [SerializeField]
        private FillMethod m_FillMethod = FillMethod.Radial360;

        [Range(0, 1)]
        [SerializeField]
        private float m_FillAmount = 1.0f;

        [SerializeField]
        private bool m_FillClockwise = true;

        [SerializeField]
        private int m_FillOrigin;

        private float m_AlphaHitTestMinimumThreshold = 0;

        [SerializeField]
        private bool m_UseSpriteMesh;

        protected Image()
        {
            useLegacyMeshGeneration = false;
        }

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                if (m_Sprite == value)
                {
                    return;
                }
                m_Sprite = value;
                SetAllDirty();
            }
        }

        // The sprite actually shown: the override when one is set, else sprite.
        public Sprite overrideSprite
        {
            get { return activeSprite; }
            set
            {
                if (m_OverrideSprite == value)
                {
                    return;
                }
                m_OverrideSprite = value;
                SetAllDirty();
            }
        }

        private Sprite activeSprite
        {
            get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; }
        }

        public Type type
        {
            get { return m_Type; }
            set
            {
                if (m_Type == value)
                {
                    return;
                }
                m_Type = value;
                SetVerticesDirty();
            }
        }

        public bool preserveAspect
        {
            get { return m_PreserveAspect; }
            set
            {
                if (m_PreserveAspect == value)
                {
                    return;
                }
                m_PreserveAspect = value;
                SetVerticesDirty();
            }
        }

        public bool fillCenter
        {
            get { return m_FillCenter; }
            set
            {
                if (m_FillCenter == value)
                {
                    return;
                }
                m_FillCenter = value;
                SetVerticesDirty();
            }
        }

        // Changing the method resets the origin to 0.
        public FillMethod fillMethod
        {
            get { return m_FillMethod; }
            set
            {
                if (m_FillMethod == value)
                {
                    return;
                }
                m_FillMethod = value;
                SetVerticesDirty();
                m_FillOrigin = 0;
            }
        }

        // Kept between 0 and 1.
        public float fillAmount
        {
            get { return m_FillAmount; }
            set
            {
                float clamped = Mathf.Clamp01(value);
                if (m_FillAmount == clamped)
                {
                    return;
                }
                m_FillAmount = clamped;
                SetVerticesDirty();
            }
        }

        public bool fillClockwise
        {
            get { return m_FillClockwise; }
            set
            {
                if (m_FillClockwise == value)
                {
                    return;
                }
                m_FillClockwise = value;
                SetVerticesDirty();
            }
        }

        public int fillOrigin
        {
            get { return m_FillOrigin; }
            set
            {
                if (m_FillOrigin == value)
                {
                    return;
                }
                m_FillOrigin = value;
                SetVerticesDirty();
            }
        }

        public bool useSpriteMesh
        {
            get { return m_UseSpriteMesh; }
            set
            {
                if (m_UseSpriteMesh == value)
                {
                    return;
                }
                m_UseSpriteMesh = value;
                SetVerticesDirty();
            }
        }

        [System.Obsolete("eventAlphaThreshold has been deprecated. Use eventMinimumAlphaThreshold instead (UnityUpgradable) -> alphaHitTestMinimumThreshold")]
        public float eventAlphaThreshold
        {
            get { return 1 - alphaHitTestMinimumThreshold; }
            set { alphaHitTestMinimumThreshold = 1 - value; }
        }

        public float alphaHitTestMinimumThreshold
        {
            get { return m_AlphaHitTestMinimumThreshold; }
            set { m_AlphaHitTestMinimumThreshold = value; }
        }

        public override Texture mainTexture
        {
            get
            {
                Sprite s = activeSprite;
                if (s == null)
                {
                    if (material != null && material.mainTexture != null)
                    {
                        return material.mainTexture;
                    }
                    return s_WhiteTexture;
                }
                return s.texture;
            }
        }

        public bool hasBorder
        {
            get
            {
                Sprite s = activeSprite;
                return s != null && s.border.sqrMagnitude > 0f;
            }
        }

        public float pixelsPerUnit
        {
            get
            {
                float spritePixelsPerUnit = 100;
                if (activeSprite != null)
                {
                    spritePixelsPerUnit = activeSprite.pixelsPerUnit;
                }
                float referencePixelsPerUnit = 100;
                if (canvas != null)
                {
                    referencePixelsPerUnit = canvas.referencePixelsPerUnit;
                }
                return spritePixelsPerUnit / referencePixelsPerUnit;
            }
        }

        // Sizes the rect to the sprite's pixel size.
        public override void SetNativeSize()
        {
            Sprite s = activeSprite;
            if (s == null)
            {
                return;
            }
            float w = s.rect.width / pixelsPerUnit;
            float h = s.rect.height / pixelsPerUnit;
            RectTransform rt = rectTransform;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(w, h);
            SetAllDirty();
        }

        // One quad over the rect (fitted to the sprite's aspect when preserveAspect is on), with the sprite's UVs.
        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            Sprite s = activeSprite;
            if (s == null)
            {
                base.OnPopulateMesh(toFill);
                return;
            }
            Rect r = GetPixelAdjustedRect();
            Vector2 size = new Vector2(s.rect.width, s.rect.height);
            if (m_PreserveAspect && size.sqrMagnitude > 0.0f && r.height != 0f)
            {
                float spriteRatio = size.x / size.y;
                float rectRatio = r.width / r.height;
                if (spriteRatio > rectRatio)
                {
                    float oldHeight = r.height;
                    r.height = r.width * (1.0f / spriteRatio);
                    r.y += (oldHeight - r.height) * rectTransform.pivot.y;
                }
                else
                {
                    float oldWidth = r.width;
                    r.width = r.height * spriteRatio;
                    r.x += (oldWidth - r.width) * rectTransform.pivot.x;
                }
            }
            Vector4 uv = DataUtility.GetOuterUV(s);
            Color32 color32 = color;
            toFill.Clear();
            toFill.AddVert(new Vector3(r.xMin, r.yMin), color32, new Vector2(uv.x, uv.y));
            toFill.AddVert(new Vector3(r.xMin, r.yMax), color32, new Vector2(uv.x, uv.w));
            toFill.AddVert(new Vector3(r.xMax, r.yMax), color32, new Vector2(uv.z, uv.w));
            toFill.AddVert(new Vector3(r.xMax, r.yMin), color32, new Vector2(uv.z, uv.y));
            toFill.AddTriangle(0, 1, 2);
            toFill.AddTriangle(2, 3, 0);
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

        public virtual float preferredWidth
        {
            // For Sliced and Tiled images Unity uses the sprite's minimum border size here, while
            // this stub always uses the full sprite rect, for height as well.
            get { return activeSprite == null ? 0 : activeSprite.rect.size.x / pixelsPerUnit; }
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
            get { return activeSprite == null ? 0 : activeSprite.rect.size.y / pixelsPerUnit; }
        }

        public virtual float flexibleHeight
        {
            get { return -1; }
        }

        public virtual int layoutPriority
        {
            get { return 0; }
        }

        public virtual bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
        {
            // Always true here, whereas Unity, when alphaHitTestMinimumThreshold is above 0,
            // rejects points where the sprite's alpha is below it.
            return true;
        }
    }
}
