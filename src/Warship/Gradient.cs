/*
 * Recolors the vertices of a UI graphic with a vertical blend between two colors. ModifyMesh takes
 * the triangle stream out of the VertexHelper, ModifyVertices rewrites the vertex colors in place,
 * and the stream is written back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Warship
{
	/// <summary>
	/// Vertical gradient effect on the UI Text or images such as buttons.
	/// </summary>
	[AddComponentMenu("UI/Effects/Gradient")]
    public class Gradient : BaseMeshEffect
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

            List<UIVertex> list = new List<UIVertex>();
            vh.GetUIVertexStream(list);

            ModifyVertices(list);

            // The list is already expanded into triangles, so the helper is cleared and refilled
            // as a triangle stream.
            vh.Clear();
            vh.AddUIVertexTriangleStream(list);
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
                float bottomY, topY;

                float y1 = vertexList[0].position.y;
                bottomY = y1;
                topY = y1;
                // One pass finds the lowest and highest y. The else-if works because topY never
                // falls below bottomY.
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
                    // The factor is the vertex's height fraction. With bottomY 0 and topY 40, a
                    // vertex at y 10 gets 0.25, a quarter of the way from bottomColor to topColor.
                    uiVertex.color = Color32.Lerp(bottomColor, topColor, (uiVertex.position.y - bottomY) / uiElementHeight);
                    vertexList[i] = uiVertex;
                }
            }
        }

        /// <summary>
        /// Only stores the colors, which are applied on the next ModifyMesh call.
        /// </summary>
        public void SetColor(Color topColor, Color bottonColor)
        {
            this.topColor = topColor;
            this.bottomColor = bottonColor;
        }
    }
}
