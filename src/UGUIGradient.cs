/*
 * Tints UI graphics with a vertical gradient. On each mesh rebuild it reads the vertices, finds
 * the lowest and highest y, and colours each vertex by its height, from bottomColor at the bottom
 * to topColor at the top.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/**
 * 适用于UGUI文本的渐变色
 * 顶点染色方式,需要在检视面板中把"color"属性设置为white(或其他纯白色)，否则最后颜色会与该颜色相乘
 */
public class UGUIGradient : BaseMeshEffect
{
    [SerializeField]
    private Color32 topColor = Color.white;
    [SerializeField]
    private Color32 bottomColor = Color.black;

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive())
        {
            return;
        }

        List<UIVertex> vertexList = new List<UIVertex>();
        // The stream comes back as a triangle list, three vertices per triangle, so it is written
        // back with AddUIVertexTriangleStream after clearing.
        vh.GetUIVertexStream(vertexList);

        ModifyVertices(vertexList);

        vh.Clear();
        vh.AddUIVertexTriangleStream(vertexList);
    }

    public void ModifyVertices(List<UIVertex> vertexList)
    {
        if (!IsActive())
        {
            return;
        }

        int count = vertexList.Count;

        if (count > 0)
        {
            float bottomY = vertexList[0].position.y;
            float topY = vertexList[0].position.y;

            // The scan starts from the first vertex's y as both bounds, so the else-if cannot miss
            // an extreme.
            for (int i = 1; i < count; i++)
            {
                float y = vertexList[i].position.y;

                if (y > topY)
                {
                    topY = y;
                }
                else if (y < bottomY)
                {
                    bottomY = y;
                }
            }

            float uiElementHeight = topY - bottomY;

            for (int i = 0; i < count; i++)
            {
                UIVertex uiVertex = vertexList[i];
                // A vertex halfway between bottomY and topY gets t = 0.5, the midpoint colour.
                uiVertex.color = Color32.Lerp(bottomColor, topColor, (uiVertex.position.y - bottomY) / uiElementHeight);
                vertexList[i] = uiVertex;
            }
        }
    }

    /// <summary>
    /// Only stores the colours; no mesh rebuild is requested here, so they show at the next
    /// rebuild.
    /// </summary>
    public void SetColor(Color topColor, Color bottonColor)
    {
        this.topColor = topColor;
        this.bottomColor = bottonColor;
    }
}
