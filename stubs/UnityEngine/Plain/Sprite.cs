// Stand-in for UnityEngine (Unity engine): Sprite, a rectangle of a texture with pivot, border and pixels-per-unit.
namespace UnityEngine
{
    public enum SpriteMeshType
    {
        FullRect = 0,
        Tight = 1
    }

    public enum SpritePackingMode
    {
        Tight = 0,
        Rectangle = 1
    }

    public class Sprite : Object
    {
        private Texture2D m_Texture;
        private Rect m_Rect;
        private Vector2 m_Pivot;
        private float m_PixelsPerUnit = 100f;
        private Vector4 m_Border;

        public Sprite()
        {
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f, 0u, SpriteMeshType.Tight, Vector4.zero);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return Create(texture, rect, pivot, pixelsPerUnit, 0u, SpriteMeshType.Tight, Vector4.zero);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude)
        {
            return Create(texture, rect, pivot, pixelsPerUnit, extrude, SpriteMeshType.Tight, Vector4.zero);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
        {
            return Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, Vector4.zero);
        }

        // pivot is given normalised (0..1 of rect); the sprite keeps it in pixels like Unity.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            // extrude and meshType are ignored, so every sprite gets the four-corner full-rect
            // mesh below; Unity builds an outline-fitting mesh when meshType is Tight, which is
            // also what the shorter overloads pass.
            Sprite s = new Sprite();
            s.m_Texture = texture;
            s.m_Rect = rect;
            s.m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            s.m_PixelsPerUnit = pixelsPerUnit;
            s.m_Border = border;
            if (texture != null) s.name = texture.name;
            return s;
        }

        public Texture2D texture { get { return m_Texture; } }
        public Texture2D associatedAlphaSplitTexture { get { return null; } }
        public Rect rect { get { return m_Rect; } }
        public Rect textureRect { get { return m_Rect; } }
        public Vector2 textureRectOffset { get { return Vector2.zero; } }
        public Vector2 pivot { get { return m_Pivot; } }
        public float pixelsPerUnit { get { return m_PixelsPerUnit; } }
        public Vector4 border { get { return m_Border; } }
        public bool packed { get { return false; } }
        public SpritePackingMode packingMode { get { return SpritePackingMode.Rectangle; } }

        public Bounds bounds
        {
            get
            {
                float ppu = m_PixelsPerUnit != 0f ? m_PixelsPerUnit : 100f;
                Vector3 size = new Vector3(m_Rect.width / ppu, m_Rect.height / ppu, 0f);
                Vector3 center = new Vector3((m_Rect.width * 0.5f - m_Pivot.x) / ppu, (m_Rect.height * 0.5f - m_Pivot.y) / ppu, 0f);
                return new Bounds(center, size);
            }
        }

        // Four corners (full rect mesh): bottom-left, top-left, top-right, bottom-right.
        public Vector2[] vertices
        {
            get
            {
                Bounds b = bounds;
                return new Vector2[] { new Vector2(b.min.x, b.min.y), new Vector2(b.min.x, b.max.y), new Vector2(b.max.x, b.max.y), new Vector2(b.max.x, b.min.y) };
            }
        }

        public ushort[] triangles { get { return new ushort[] { 0, 1, 2, 2, 3, 0 }; } }

        public Vector2[] uv
        {
            get
            {
                Vector4 o = Sprites.DataUtility.GetOuterUV(this);
                return new Vector2[] { new Vector2(o.x, o.y), new Vector2(o.x, o.w), new Vector2(o.z, o.w), new Vector2(o.z, o.y) };
            }
        }
    }
}

namespace UnityEngine.Sprites
{
    // UVs and padding computed from the sprite's rects on its texture.
    public sealed class DataUtility
    {
        public static Vector4 GetOuterUV(Sprite sprite)
        {
            if (sprite == null || sprite.texture == null) return new Vector4(0f, 0f, 1f, 1f);
            Rect r = sprite.textureRect;
            float w = sprite.texture.width;
            float h = sprite.texture.height;
            if (w <= 0f || h <= 0f) return new Vector4(0f, 0f, 1f, 1f);
            return new Vector4(r.xMin / w, r.yMin / h, r.xMax / w, r.yMax / h);
        }

        public static Vector4 GetInnerUV(Sprite sprite)
        {
            if (sprite == null) return new Vector4(0f, 0f, 1f, 1f);
            Vector4 border = sprite.border;
            if (sprite.texture == null)
            {
                Rect sr = sprite.rect;
                if (sr.width <= 0f || sr.height <= 0f) return new Vector4(0f, 0f, 1f, 1f);
                return new Vector4(border.x / sr.width, border.y / sr.height, 1f - border.z / sr.width, 1f - border.w / sr.height);
            }
            Rect r = sprite.textureRect;
            float w = sprite.texture.width;
            float h = sprite.texture.height;
            if (w <= 0f || h <= 0f) return new Vector4(0f, 0f, 1f, 1f);
            return new Vector4((r.xMin + border.x) / w, (r.yMin + border.y) / h, (r.xMax - border.z) / w, (r.yMax - border.w) / h);
        }

        // Transparent margins trimmed off the sprite's rect: none for the sprites made here.
        public static Vector4 GetPadding(Sprite sprite)
        {
            if (sprite == null) return Vector4.zero;
            Rect rect = sprite.rect;
            Rect tr = sprite.textureRect;
            Vector2 offset = sprite.textureRectOffset;
            return new Vector4(offset.x, offset.y, rect.width - tr.width - offset.x, rect.height - tr.height - offset.y);
        }

        public static Vector2 GetMinSize(Sprite sprite)
        {
            if (sprite == null) return Vector2.zero;
            Vector4 b = sprite.border;
            return new Vector2(b.x + b.z, b.y + b.w);
        }
    }
}
