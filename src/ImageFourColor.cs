/*
 * Draws a Simple-type Image as one quad whose four corners carry separate colors, and those colors
 * are blended across the surface. Each corner setter calls SetVerticesDirty only when
 * SetPropertyUtility reports a change, so Unity UI rebuilds the mesh through OnPopulateMesh. There
 * the base Image builds its mesh first. For the Simple type that mesh is replaced by four vertices
 * placed by GetDrawingDimensions, while other types keep the base mesh and ignore the corner
 * colors.
 */
using UnityEngine;
using UnityEngine.Sprites;
using UnityEngine.UI;

/// <summary>
/// Image subclass.
/// </summary>
public class ImageFourColor : Image
{
    [SerializeField]
    Color m_leftUpColor;
    [SerializeField]
    Color m_leftDownColor;
    [SerializeField]
    Color m_rightUpColor;
    [SerializeField]
    Color m_rightDownColor;

    public Color leftUpColor
    {
        get { return m_leftUpColor; }
        set
        {
            if (SetPropertyUtility.SetColor(ref m_leftUpColor, value)) SetVerticesDirty();
        }
    }

    public Color leftDownColor
    {
        get { return m_leftDownColor; }
        set
        {
            if (SetPropertyUtility.SetColor(ref m_leftDownColor, value)) SetVerticesDirty();
        }
    }

    public Color rightUpColor
    {
        get { return m_rightUpColor; }
        set
        {
            if (SetPropertyUtility.SetColor(ref m_rightUpColor, value)) SetVerticesDirty();
        }
    }

    public Color rightDownColor
    {
        get { return m_rightDownColor; }
        set
        {
            if (SetPropertyUtility.SetColor(ref m_rightDownColor, value)) SetVerticesDirty();
        }
    }

    protected override void OnPopulateMesh(VertexHelper toFill)
    {
        base.OnPopulateMesh(toFill);

        switch (type)
        {
            case Type.Simple:
                GenerateSimpleSprite(toFill, preserveAspect);
                break;
        }
    }

    /// <summary>
    /// Generate vertices for a simple Image.
    /// </summary>
    void GenerateSimpleSprite(VertexHelper vh, bool lPreserveAspect)
    {
        Vector4 v = GetDrawingDimensions(lPreserveAspect);
        Vector4 uv = (overrideSprite != null) ? DataUtility.GetOuterUV(overrideSprite) : Vector4.zero;

        var color32 = (Color32)leftUpColor;
        var color32_left_down = (Color32)leftDownColor;
        var color32_right_up = (Color32)rightUpColor;
        var color32_right_down = (Color32)rightDownColor;
        // Drops the base mesh, so vertex colors now come only from the corner fields and not from
        // the Image color.
        vh.Clear();
        // Order is bottom-left, top-left, top-right, bottom-right (v.x/v.y are the minimum corner,
        // v.z/v.w the maximum), so triangles 0-1-2 and 2-3-0 together cover the quad.
        vh.AddVert(new Vector3(v.x, v.y), color32_left_down, new Vector2(uv.x, uv.y));
        vh.AddVert(new Vector3(v.x, v.w), color32, new Vector2(uv.x, uv.w));
        vh.AddVert(new Vector3(v.z, v.w), color32_right_up, new Vector2(uv.z, uv.w));
        vh.AddVert(new Vector3(v.z, v.y), color32_right_down, new Vector2(uv.z, uv.y));

        vh.AddTriangle(0, 1, 2);
        vh.AddTriangle(2, 3, 0);
    }

    private Vector4 GetDrawingDimensions(bool shouldPreserveAspect)
    {
        var padding = overrideSprite == null ? Vector4.zero : DataUtility.GetPadding(overrideSprite);
        var size = overrideSprite == null ? Vector2.zero : new Vector2(overrideSprite.rect.width, overrideSprite.rect.height);

        Rect r = GetPixelAdjustedRect();
        int spriteW = Mathf.RoundToInt(size.x);
        int spriteH = Mathf.RoundToInt(size.y);

        // Padding is expressed as fractions of the sprite size; with no sprite the factors are
        // 0,0,1,1, which covers the whole rect.
        var v = (spriteW == 0 || spriteH == 0) ? new Vector4(0, 0, 1, 1) : new Vector4(
                padding.x / spriteW,
                padding.y / spriteH,
                (spriteW - padding.z) / spriteW,
                (spriteH - padding.w) / spriteH);

        if (shouldPreserveAspect && size.sqrMagnitude > 0.0f)
        {
            var spriteRatio = size.x / size.y;
            var rectRatio = r.width / r.height;

            // Example: a 100x50 sprite in a 200x200 rect with pivot 0.5 gives ratio 2 against 1,
            // so height becomes 100 and y shifts by (200-100)*0.5 = 50.
            if (spriteRatio > rectRatio)
            {
                var oldHeight = r.height;
                r.height = r.width * (1.0f / spriteRatio);
                r.y += (oldHeight - r.height) * rectTransform.pivot.y;
            }
            else
            {
                var oldWidth = r.width;
                r.width = r.height * spriteRatio;
                r.x += (oldWidth - r.width) * rectTransform.pivot.x;
            }
        }

        // Turns the factors into pixel positions of the min and max corners.
        v = new Vector4(
            r.x + r.width * v.x,
            r.y + r.height * v.y,
            r.x + r.width * v.z,
            r.y + r.height * v.w
            );
        return v;
    }
}
