/*
 * Circle with a center and radius used in intersection tests; SetParam only moves the center and
 * ignores the direction. DrawCircle draws debug lines from the center to ten points on the rim in
 * the XZ plane.
 */
using UnityEngine;

namespace Game.Shape
{
    public class Circle : IShape2D
    {
        public Vector2 center { get; set; }
        public float radius;

        public void SetParam(Vector2 c, Vector2 f)
        {
            center = c;
        }

        public void DrawCircle()
        {
            int n = 10;
            for (int i = 0; i < n; i++)
            {
                float x = Mathf.Cos(360 / n * i * Mathf.PI / 180) * radius;
                float y = Mathf.Sin(360 / n * i * Mathf.PI / 180) * radius;
                Vector2 v = center;
                Debug.DrawLine(new Vector3(v.x,0,center.y),new Vector3(center.x+x,0,center.y+y),Color.red);
            }
        }
    }
}
