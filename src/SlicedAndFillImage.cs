/*
 * Builds a UI image mesh as a nine-slice grid of up to nine quads, and when the image type is
 * Filled with a Horizontal or Vertical fill method it clips that grid instead of stretching it, so
 * sprite borders keep their size while the fill shrinks. OnPopulateMesh hands off to
 * GenerateSprite whenever a sprite is set, whatever the image type; without a sprite the base
 * Image mesh is used. A sprite with no border is drawn as one quad by GenerateSimpleSprite.
 * GenerateSprite fills two static four-entry scratch arrays with grid positions and UVs, moves
 * entries onto the fill edge, then emits quads through AddQuad.
 */
using System;
using UnityEngine;
using UnityEngine.Sprites;
using UnityEngine.UI;

[AddComponentMenu("UI/SlicedAndFillImage")]
public class SlicedAndFillImage : Image
{

    /// <summary>
    ///   <para>Constructor.</para>
    /// </summary>
    public SlicedAndFillImage()
    {
    }

    protected override void OnPopulateMesh(VertexHelper toFill)
    {
        if (overrideSprite == null)
        {
            base.OnPopulateMesh(toFill);
            return;
        }
        GenerateSprite(toFill);
    }

    /// <summary>
    /// Returns the drawing rect as (xMin, yMin, xMax, yMax), inset by the sprite's transparent
    /// padding. Edges first become fractions of the sprite size, then are applied to the rect. With
    /// aspect kept, a 100x50 sprite (ratio 2) in a 200x200 rect gets height 200 / 2 = 100, and with
    /// pivot y 0.5 the rect moves up by (200 - 100) * 0.5 = 50.
    /// </summary>
    private Vector4 GetDrawingDimensions(bool shouldPreserveAspect)
    {
        var padding = overrideSprite == null ? Vector4.zero : DataUtility.GetPadding(overrideSprite);
        Vector2 spriteSize = overrideSprite == null ? Vector2.zero : new Vector2(overrideSprite.rect.width, overrideSprite.rect.height);
        Rect lPixelAdjustedRect = GetPixelAdjustedRect();
        int spriteWidth = Mathf.RoundToInt(spriteSize.x);
        int spriteHeight = Mathf.RoundToInt(spriteSize.y);
        Vector4 edges = new Vector4(padding.x / spriteWidth, padding.y / spriteHeight, (spriteWidth - padding.z) / spriteWidth, (spriteHeight - padding.w) / spriteHeight);
        if (shouldPreserveAspect && spriteSize.sqrMagnitude > 0.0f)
        {
            float spriteRatio = spriteSize.x / spriteSize.y;
            float rectRatio = lPixelAdjustedRect.width / lPixelAdjustedRect.height;
            if (spriteRatio > (double)rectRatio)
            {
                float height = lPixelAdjustedRect.height;
                lPixelAdjustedRect.height = lPixelAdjustedRect.width * (1f / spriteRatio);
                lPixelAdjustedRect.y += (height - lPixelAdjustedRect.height) * rectTransform.pivot.y;
            }
            else
            {
                float width = lPixelAdjustedRect.width;
                lPixelAdjustedRect.width = lPixelAdjustedRect.height * spriteRatio;
                lPixelAdjustedRect.x += (width - lPixelAdjustedRect.width) * rectTransform.pivot.x;
            }
        }
        edges = new Vector4(lPixelAdjustedRect.x + lPixelAdjustedRect.width * edges.x, lPixelAdjustedRect.y + lPixelAdjustedRect.height * edges.y, lPixelAdjustedRect.x + lPixelAdjustedRect.width * edges.z, lPixelAdjustedRect.y + lPixelAdjustedRect.height * edges.w);
        return edges;
    }

    /// <summary>
    /// Draws one quad: vertices bottom-left, top-left, top-right, bottom-right with the sprite's
    /// outer UVs, joined as triangles 0-1-2 and 2-3-0. GenerateSprite calls it with aspect
    /// preservation off.
    /// </summary>
    private void GenerateSimpleSprite(VertexHelper vh, bool lPreserveAspect)
    {
        Vector4 drawingDimensions = GetDrawingDimensions(lPreserveAspect);
        Vector4 uv = overrideSprite != null ? DataUtility.GetOuterUV(overrideSprite) : Vector4.zero;
        Color color1 = color;
        vh.Clear();
        vh.AddVert(new Vector3(drawingDimensions.x, drawingDimensions.y), color1, new Vector2(uv.x, uv.y));
        vh.AddVert(new Vector3(drawingDimensions.x, drawingDimensions.w), color1, new Vector2(uv.x, uv.w));
        vh.AddVert(new Vector3(drawingDimensions.z, drawingDimensions.w), color1, new Vector2(uv.z, uv.w));
        vh.AddVert(new Vector3(drawingDimensions.z, drawingDimensions.y), color1, new Vector2(uv.z, uv.y));
        vh.AddTriangle(0, 1, 2);
        vh.AddTriangle(2, 3, 0);
    }

    private void GenerateSprite(VertexHelper toFill)
    {
        if (!hasBorder)
        {
            GenerateSimpleSprite(toFill, false);
        }
        else
        {
            // The mesh is cleared here because every cell below is appended through AddQuad.
            toFill.Clear();
            Vector4 vector4_1;
            Vector4 vector4_2;
            Vector4 vector4_3;
            Vector4 vector4_4;
            if (overrideSprite != null)
            {
                vector4_1 = DataUtility.GetOuterUV(overrideSprite);
                vector4_2 = DataUtility.GetInnerUV(overrideSprite);
                vector4_3 = DataUtility.GetPadding(overrideSprite);
                vector4_4 = this.overrideSprite.border;
            }
            else
            {
                vector4_1 = Vector4.zero;
                vector4_2 = Vector4.zero;
                vector4_3 = Vector4.zero;
                vector4_4 = Vector4.zero;
            }
            Rect lPixelAdjustedRect = GetPixelAdjustedRect();
            // Border is in sprite pixels; dividing by pixelsPerUnit puts it in rect units before
            // GetAdjustedBorders shrinks it to fit.
            Vector4 local = GetAdjustedBorders(vector4_4 / pixelsPerUnit, lPixelAdjustedRect);
            vector4_3 /= pixelsPerUnit;
            // Each axis has four grid lines: entry 0 is the padded outer start, 1 the inner border
            // start, 2 the inner border end, 3 the padded outer end, all in rect-local units until
            // the loop below adds the rect position.
            s_VertScratch[0] = new Vector2(vector4_3.x, vector4_3.y);
            s_VertScratch[3] = new Vector2(lPixelAdjustedRect.width - vector4_3.z, lPixelAdjustedRect.height - vector4_3.w);
            s_VertScratch[1].x = local.x;
            s_VertScratch[1].y = local.y;
            s_VertScratch[2].x = lPixelAdjustedRect.width - local.z;
            s_VertScratch[2].y = lPixelAdjustedRect.height - local.w;
            for (int index = 0; index < 4; ++index)
            {
                s_VertScratch[index].x += lPixelAdjustedRect.x;
                s_VertScratch[index].y += lPixelAdjustedRect.y;
            }

            // x1 and x2 hold the outer x bounds and x3 and x4 the outer y bounds; the fill code
            // moves one of each pair to the clip edge.
            float x1 = s_VertScratch[0].x;
            float x2 = s_VertScratch[3].x;
            float x3 = s_VertScratch[0].y;
            float x4 = s_VertScratch[3].y;
            // UV entries match the grid lines: outer min, inner min, inner max, outer max.
            s_UVScratch[0] = new Vector2(vector4_1.x, vector4_1.y);
            s_UVScratch[1] = new Vector2(vector4_2.x, vector4_2.y);
            s_UVScratch[2] = new Vector2(vector4_2.z, vector4_2.w);
            s_UVScratch[3] = new Vector2(vector4_1.z, vector4_1.w);

            //Fill Method
            if (type == UnityEngine.UI.Image.Type.Filled &&
           (fillMethod == FillMethod.Horizontal || fillMethod == FillMethod.Vertical))
            {
                if (fillMethod == FillMethod.Horizontal)
                {
                    float fillStart = x1;
                    float fillEnd = x2;
                    // Distance to cut off. For outer x from 0 to 100 and fillAmount 0.75 the
                    // offset is 25; fillOrigin 1 moves the left edge to 25, otherwise the right
                    // edge moves to 75.
                    float fillOffset = (fillEnd - fillStart) * (1f - fillAmount);
                    float uvMin = 0.0f;
                    float span = 0.0f;
                    float spanFilled = 0.0f;
                    if (fillOrigin == 1)
                    {
                        x1 += fillOffset;
                        span = x1 - fillStart;
                        spanFilled = fillEnd - x1;
                    }
                    else
                    {
                        x2 -= fillOffset;
                        span = x2 - fillStart;
                        spanFilled = fillEnd - x2;
                    }
                    // The texture u at the clip edge depends on which slice it lands in: the left
                    // border, the right border (measured back from the outer end) or the stretched
                    // centre. With 10-unit borders, width 100 and the edge at 75, span 75 is past
                    // the left border and spanFilled 25 is not inside the right one, so the centre
                    // applies: (75 - 10) / 80 = 0.8125 of the inner UV range.
                    if (span <= local.x)
                    {
                        uvMin = (span / local.x) * (s_UVScratch[1].x - s_UVScratch[0].x) + s_UVScratch[0].x;
                    }
                    else if (spanFilled < local.z)
                    {
                        uvMin = s_UVScratch[3].x - (spanFilled / local.z) * (s_UVScratch[3].x - s_UVScratch[2].x);
                    }
                    else
                    {
                        span -= local.x;
                        uvMin = (span / (lPixelAdjustedRect.width - local.x - local.z)) * (s_UVScratch[2].x - s_UVScratch[1].x) + s_UVScratch[1].x;
                    }
                    // Grid lines beyond the clip edge are pulled onto it with the clip UV; cells
                    // that collapse to zero width are dropped by the equality check in the final
                    // loop.
                    for (int i = 0; i < 4; i++)
                    {

                        if (s_VertScratch[i].x < x1)
                        {
                            s_VertScratch[i].x = x1;
                            s_UVScratch[i].x = uvMin;
                        }
                        else if (s_VertScratch[i].x > x2)
                        {

                            s_VertScratch[i].x = x2;
                            s_UVScratch[i].x = uvMin;
                        }
                    }
                }
                else if (fillMethod == FillMethod.Vertical)
                {
                    // Same steps as the horizontal case on the y axis, with local.y as the bottom
                    // border and local.w as the top.
                    float fillStart = x3;
                    float fillEnd = x4;
                    float fillOffset = (fillEnd - fillStart) * (1f - fillAmount);

                    float uvMin = 0.0f;
                    float span = 0.0f;
                    float spanFilled = 0.0f;
                    if (fillOrigin == 1)
                    {
                        x3 += fillOffset;
                        span = x3 - fillStart;
                        spanFilled = fillEnd - x3;
                    }
                    else
                    {
                        x4 -= fillOffset;
                        span = x4 - fillStart;
                        spanFilled = fillEnd - x4;
                    }
                    if (span <= local.y)
                    {
                        uvMin = (span / local.y) * (s_UVScratch[1].y - s_UVScratch[0].y) + s_UVScratch[0].y;
                    }
                    else if (spanFilled < local.w)
                    {
                        uvMin = s_UVScratch[3].y - (spanFilled / local.w) * (s_UVScratch[3].y - s_UVScratch[2].y);
                    }
                    else
                    {
                        span -= local.y;
                        uvMin = (span / (lPixelAdjustedRect.height - local.y - local.w)) * (s_UVScratch[2].y - s_UVScratch[1].y) + s_UVScratch[1].y;
                    }
                    for (int i = 0; i < 4; i++)
                    {

                        if (s_VertScratch[i].y < x3)
                        {
                            s_VertScratch[i].y = x3;
                            s_UVScratch[i].y = uvMin;
                        }
                        else if (s_VertScratch[i].y > x4)
                        {
                            s_VertScratch[i].y = x4;
                            s_UVScratch[i].y = uvMin;
                        }
                    }
                }
            }

            // Walks the 3x3 cells column by column; zero-width columns and zero-height rows are
            // skipped, and the centre cell (1,1) is left out when fillCenter is off.
            for (int index = 0; index < 3; ++index)
            {
                int xEnd = index + 1;
                if (s_VertScratch[index].x != (double)s_VertScratch[xEnd].x)
                {
                    for (int index1 = 0; index1 < 3; ++index1)
                    {
                        if (fillCenter || index != 1 || index1 != 1)
                        {
                            int yEnd = index1 + 1;
                            if (s_VertScratch[index1].y != (double)s_VertScratch[yEnd].y)
                            {
                                AddQuad(toFill, new Vector2(s_VertScratch[index].x, s_VertScratch[index1].y), new Vector2(s_VertScratch[xEnd].x, s_VertScratch[yEnd].y), color, new Vector2(s_UVScratch[index].x, s_UVScratch[index1].y), new Vector2(s_UVScratch[xEnd].x, s_UVScratch[yEnd].y));
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// For index 0 (x) and 1 (y), if the two opposite borders together are wider than the rect,
    /// both shrink by the same factor. Width 30 with borders 20 and 20 gives scale 30 / 40 = 0.75,
    /// so each becomes 15. The total != 0 test keeps an empty border from dividing by zero.
    /// </summary>
    private Vector4 GetAdjustedBorders(Vector4 border, Rect rect)
    {
        for (int index = 0; index <= 1; ++index)
        {
            float total = border[index] + border[index + 2];
            if (rect.size[index] < (double)total && total != 0.0)
            {
                float scale = rect.size[index] / total;
                border[index] *= scale;
                border[index + 2] *= scale;
            }
        }
        return border;
    }

    private static void AddQuad(VertexHelper vertexHelper, Vector2 posMin, Vector2 posMax, Color32 color, Vector2 uvMin, Vector2 uvMax)
    {
        // Vertices are appended after existing ones, so triangle indices start at the current
        // count to point at this quad's four vertices.
        int currentVertCount = vertexHelper.currentVertCount;
        vertexHelper.AddVert(new Vector3(posMin.x, posMin.y, 0.0f), color, new Vector2(uvMin.x, uvMin.y));
        vertexHelper.AddVert(new Vector3(posMin.x, posMax.y, 0.0f), color, new Vector2(uvMin.x, uvMax.y));
        vertexHelper.AddVert(new Vector3(posMax.x, posMax.y, 0.0f), color, new Vector2(uvMax.x, uvMax.y));
        vertexHelper.AddVert(new Vector3(posMax.x, posMin.y, 0.0f), color, new Vector2(uvMax.x, uvMin.y));
        vertexHelper.AddTriangle(currentVertCount, currentVertCount + 1, currentVertCount + 2);
        vertexHelper.AddTriangle(currentVertCount + 2, currentVertCount + 3, currentVertCount);
    }

    /// <summary>
    /// Static, so every instance writes the same arrays; each GenerateSprite call fills them fresh
    /// before reading them.
    /// </summary>
    private static readonly Vector2[] s_VertScratch = new Vector2[4];
    private static readonly Vector2[] s_UVScratch = new Vector2[4];
}
