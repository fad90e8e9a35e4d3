/*
 * Oriented rectangle whose corners are rebuilt by SetParam from an origin and a facing direction,
 * placed ahead of the origin at distance offSet; width runs across the facing and length along it.
 */
using UnityEngine;

namespace Game.Shape
{
    public class Rect2D : IShape2D
    {
        public Vector2 center { get; set; }
        public float width;
        public float length;
        public float offSet;

        public Vector2[] vertex = new Vector2[4];

        public Rect2D(float w, float l)
        {
            width = w;
            length = l;
        }

        public void SetParam(Vector2 c, Vector2 f)
        {
            GetRectVertex(c, f);
        }

        void GetRectVertex(Vector2 c, Vector2 f)
        {
            // The center lies offSet plus half the length along f: origin (0,0), f (0,1), offSet 1
            // and length 4 give (0,3). f should be unit length, as only right is normalized.
            center = c + f * (offSet + length / 2);
            Vector2 right = new Vector2(f.y, -f.x).normalized;
            Vector2 v1 = center + right * width / 2 + f * length / 2;
            Vector2 v2 = center - right * width / 2 + f * length / 2;
            Vector2 v3 = center - right * width / 2 - f * length / 2;
            Vector2 v4 = center + right * width / 2 - f * length / 2;
            // Corners go front-right, front-left, back-left, back-right, so edges 0-1 and 0-3 are
            // the two axes IntersectDetector uses.
            vertex[0] = v1;
            vertex[1] = v2;
            vertex[2] = v3;
            vertex[3] = v4;
        }

        public void DrawRect()
        {
            Debug.DrawLine(new Vector3(vertex[0].x, 0, vertex[0].y), new Vector3(vertex[1].x, 0, vertex[1].y), Color.red);
            Debug.DrawLine(new Vector3(vertex[1].x, 0, vertex[1].y), new Vector3(vertex[2].x, 0, vertex[2].y), Color.red);
            Debug.DrawLine(new Vector3(vertex[2].x, 0, vertex[2].y), new Vector3(vertex[3].x, 0, vertex[3].y), Color.red);
            Debug.DrawLine(new Vector3(vertex[3].x, 0, vertex[3].y), new Vector3(vertex[0].x, 0, vertex[0].y), Color.red);
        }
    }
}
