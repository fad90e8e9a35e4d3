/*
 * Draws a raw image filled to a fraction of its width, cut off by a vertical or slanted edge. The
 * FillAmount, EdgeType and Degrees setters mark the vertices dirty so Unity rebuilds the mesh.
 * OnPopulateMesh then emits one quad, or a quad plus a triangle when the edge is slanted.
 * Right-type fills grow from the left side and Left-type fills from the right side. UVs are cut at
 * the same fraction, so the texture is clipped rather than squeezed.
 */
using UnityEngine;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Custom Raw Image", 12)]
    public class CustomRawImage : RawImage
    {
        /// <summary>
        /// Names the side that moves: Right fills from the left side with the moving edge on the
        /// right, and Left does the reverse.
        /// </summary>
        public enum Edge_Type
        {
            Edge_Type_Right = 0, 
            Edge_Type_Left = 1, 
        }

        private Edge_Type m_edge_type = Edge_Type.Edge_Type_Right;
        [Range(0, 1)]
        private float m_FillAmount = 0.5f;
        [Range(-90, 90)]
        private float m_degrees = 0;

        /// <summary>
        /// Tangent of m_degrees. It is refreshed only in the Degrees setter, so the slanted mesh
        /// uses the angle last set through that setter.
        /// </summary>
        private float angle_tan;

        private float aspect_ratio = 0;

        protected CustomRawImage() { }

        public float FillAmount
        {
            get
            {
                return m_FillAmount;
            }
            set
            {
                m_FillAmount = value;
                // Marks the geometry dirty so OnPopulateMesh runs again with the new value.
                SetVerticesDirty();
            }
        }

        public Edge_Type EdgeType
        {
            get
            {
                return m_edge_type;
            }
            set
            {
                m_edge_type = value;
                SetVerticesDirty();
            }
        }

        public float Degrees
        {
            get
            {
                return m_degrees;
            }
            set
            {
                m_degrees = value;
                // The slant's horizontal shift per unit of height; 45 degrees gives 1.
                angle_tan = Mathf.Tan(m_degrees * Mathf.Deg2Rad);
                SetVerticesDirty();
            }
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            Texture tex = mainTexture;
            // Starts from an empty mesh, so nothing is drawn when there is no texture.
            vh.Clear();
            if(tex != null)
            {
                var r = GetPixelAdjustedRect();
                if(aspect_ratio == 0)
                {
                    aspect_ratio = r.width / r.height;
                }
                // Rect corners as (left, bottom, right, top) in x, y, z and w.
                var v = new Vector4 (r.x, r.y, r.x + r.width, r.y + r.height);

                // tex.width times texelSize.x is normally 1, so UVs stay within uvRect's range.
                var scaleX = tex.width * tex.texelSize.x;
                var scaleY = tex.height * tex.texelSize.y;

                var color32 = color;

                var v_type = m_edge_type;
                switch (v_type)
                {
                    case Edge_Type.Edge_Type_Right:
                        // A zero angle needs only one quad, from the left edge to the fill point.
                        if (m_degrees == 0)
                        {
                            vh.AddVert(new Vector3(v.x, v.y), color32, new Vector2(uvRect.xMin * scaleX, uvRect.yMin * scaleY));
                            vh.AddVert(new Vector3 (v.x, v.w), color32, new Vector2 (uvRect.xMin * scaleX, uvRect.yMax * scaleY));
                            // The fill edge is r.x plus width times fill, so it matches the
                            // fraction wherever the rect starts.
                            vh.AddVert(new Vector3 (v.x + r.width * m_FillAmount, v.w), color32, new Vector2 (uvRect.xMax * scaleX * m_FillAmount, uvRect.yMax * scaleY));
                            vh.AddVert(new Vector3 (v.x + r.width * m_FillAmount, v.y), color32, new Vector2 (uvRect.xMax * scaleX * m_FillAmount, uvRect.yMin * scaleY));

                            vh.AddTriangle (0, 1, 2);
                            vh.AddTriangle (2, 3, 0);
                        }
                        else
                        {
                            // offsetX is how far the edge leans over half the height. Example:
                            // width 100, height 40, fill 0.5 and 45 degrees give offsetX 20,
                            // pointX1 70 and pointX2 30.
                            float offsetX = r.height * 0.5f * angle_tan;
                            float pointX1 = r.width * m_FillAmount + offsetX;
                            float pointX2 = r.width * m_FillAmount - offsetX;
                            float tmpLeft = pointX1;
                            float tmpRight = pointX2;
                            float tmpRightY = v.y;
                            float tmpRightV = uvRect.yMin * scaleY;
                            // A positive angle swaps the points so that tmpLeft is the nearer x
                            // and the far point sits at the top. In the example, the edge runs
                            // from x 30 at the bottom to x 70 at the top. A negative angle keeps
                            // the far point at the bottom.
                            if (pointX2 < pointX1)
                            {
                                tmpLeft = pointX2;
                                tmpRight = pointX1;
                                tmpRightY = v.w;
                                tmpRightV = uvRect.yMax * scaleY;
                            }

                            // Fractions of the width that cut the UVs at the same places as the
                            // vertices.
                            float triangleBaseX = tmpLeft / r.width;
                            float triangleEndX = tmpRight / r.width;

                            vh.AddVert(new Vector3(v.x, v.y), color32, new Vector2(uvRect.xMin * scaleX, uvRect.yMin * scaleY));
                            vh.AddVert(new Vector3(v.x, v.w), color32, new Vector2(uvRect.xMin * scaleX, uvRect.yMax * scaleY));
                            vh.AddVert(new Vector3(v.x + tmpLeft, v.w), color32, new Vector2(uvRect.xMax * scaleX * triangleBaseX, uvRect.yMax * scaleY));
                            vh.AddVert(new Vector3(v.x + tmpLeft, v.y), color32, new Vector2(uvRect.xMax * scaleX * triangleBaseX, uvRect.yMin * scaleY));
                            vh.AddVert(new Vector3(v.x + tmpRight, tmpRightY), color32, new Vector2(uvRect.xMax * scaleX * triangleEndX, tmpRightV));

                            vh.AddTriangle(0, 1, 2);
                            vh.AddTriangle(2, 3, 0);
                            // The quad covers the area up to tmpLeft; this triangle adds the wedge
                            // between the vertical line at tmpLeft and the far point at tmpRight.
                            vh.AddTriangle(3, 2, 4);
                        }
                        break;
                    case Edge_Type.Edge_Type_Left:
                        // The visible span starts at 1 - fill of the width. For example, fill 0.25
                        // on width 100 starts at x 75, and with the default uvRect its U starts at
                        // 0.75.
                        float reversFill = 1 - m_FillAmount;
                        if (m_degrees == 0)
                        {
                            vh.AddVert(new Vector3(v.x + r.width * reversFill, v.y), color32, new Vector2(uvRect.xMin * scaleX + uvRect.xMax * scaleX * reversFill, uvRect.yMin * scaleY));
                            vh.AddVert(new Vector3(v.x + r.width * reversFill, v.w), color32, new Vector2(uvRect.xMin * scaleX + uvRect.xMax * scaleX * reversFill, uvRect.yMax * scaleY));
                            vh.AddVert(new Vector3(v.z, v.w), color32, new Vector2(uvRect.xMax * scaleX, uvRect.yMax * scaleY));
                            vh.AddVert(new Vector3(v.z, v.y), color32, new Vector2(uvRect.xMax * scaleX, uvRect.yMin * scaleY));

                            vh.AddTriangle(0, 1, 2);
                            vh.AddTriangle(2, 3, 0);
                        }
                        else
                        {
                            // Same slant maths as the Right case, measured from the start of the
                            // visible span.
                            float offsetX = r.height * 0.5f * angle_tan;
                            float pointX1 = r.width * reversFill + offsetX;
                            float pointX2 = r.width * reversFill - offsetX;
                            float tmpLeft = pointX1;
                            float tmpRight = pointX2;
                            // Unlike the Right case, the far point starts at the top and moves to
                            // the bottom when the points swap.
                            float tmpRightY = v.w;
                            float tmpRightV = uvRect.yMax * scaleY;
                            if (pointX2 < pointX1)
                            {
                                tmpLeft = pointX2;
                                tmpRight = pointX1;
                                tmpRightY = v.y;
                                tmpRightV = uvRect.yMin * scaleY;
                            }

                            float triangleBaseX = tmpLeft / r.width;
                            float triangleEndX = tmpRight / r.width;

                            vh.AddVert(new Vector3(v.x + tmpRight, v.y), color32, new Vector2(uvRect.xMin * scaleX + triangleEndX, uvRect.yMin * scaleY));
                            vh.AddVert(new Vector3(v.x + tmpRight, v.w), color32, new Vector2(uvRect.xMin * scaleX + triangleEndX, uvRect.yMax * scaleY));
                            vh.AddVert(new Vector3(v.z, v.w), color32, new Vector2(uvRect.xMax * scaleX, uvRect.yMax * scaleY));
                            vh.AddVert(new Vector3(v.z, v.y), color32, new Vector2(uvRect.xMax * scaleX, uvRect.yMin * scaleY));
                            vh.AddVert(new Vector3(v.x + tmpLeft, tmpRightY), color32, new Vector2(uvRect.xMax * scaleX * triangleBaseX, tmpRightV));

                            vh.AddTriangle(0, 1, 2);
                            vh.AddTriangle(2, 3, 0);
                            // The quad spans from tmpRight to the right edge; this triangle
                            // reaches left to the far point at tmpLeft.
                            vh.AddTriangle(0, 4, 1);
                        }
                        break;
					default:
						break;
                }
            }
        }
    }
}
