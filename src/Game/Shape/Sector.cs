/*
 * Sector with a center, radius, facing direction and full opening angle in degrees, set by
 * SetParam. DrawSector rotates the forward radius vector by half the angle each way about the up
 * axis and draws debug lines from the center and between the rotated vectors.
 */
using UnityEngine;

namespace Game.Shape
{
    public class Sector : IShape2D
    {
        public Vector2 center { get; set; }
        public float radius;
        public float angle;
        public Vector2 forward;

        public void SetParam(Vector2 c, Vector2 f)
        {
            center = c;
            forward = f;
        }

        public void DrawSector()
        {
            Vector3 p1 = new Vector3(center.x, 0, center.y);
            Vector3 vec = new Vector3(forward.x, 0, forward.y);
            Vector3 p2 = p1 + vec * this.radius;
            Vector3 newPoint1 = Quaternion.AngleAxis(-angle / 2, Vector3.up) * (p2 - p1);
            Vector3 newPoint2 = Quaternion.AngleAxis(angle / 2, Vector3.up) * (p2 - p1);
            Vector3 newPoint3 = p2 - p1;
            UDebug.DrawLine(p1, newPoint1, Color.red);
            UDebug.DrawLine(p1, newPoint2, Color.red);
            UDebug.DrawLine(newPoint1, newPoint3, Color.red);
            UDebug.DrawLine(newPoint3, newPoint2, Color.red);
        }
    }
}
