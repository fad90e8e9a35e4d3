using UnityEngine;

namespace Summoner
{
    /// <summary>
    /// Evaluates the cubic Bezier segment between two key points: it starts at start.Position,
    /// is pulled towards start.RightHandlePosition and end.LeftHandlePosition, and ends at
    /// end.Position. time runs from 0 at the start to 1 at the end.
    /// </summary>
    public static class JBezierUtil
    {
        public static Vector3 GetPointOnCubicCurve(float time, JBezierPoint startPoint, JBezierPoint endPoint)
        {
            return GetPointOnCubicCurve(time, startPoint.Position, endPoint.Position, startPoint.RightHandlePosition, endPoint.LeftHandlePosition);
        }

        /// <summary>
        /// B(t) = (1-t)^3 P0 + 3(1-t)^2 t P1 + 3(1-t) t^2 P2 + t^3 P3, with P1 the start's handle
        /// and P2 the end's handle.
        /// </summary>
        public static Vector3 GetPointOnCubicCurve(float time, Vector3 startPosition, Vector3 endPosition, Vector3 startTangent, Vector3 endTangent)
        {
            float t = time;
            float u = 1f - t;
            float uu = u * u;
            float tt = t * t;

            Vector3 result = startPosition * (uu * u);
            result += startTangent * (3f * uu * t);
            result += endTangent * (3f * u * tt);
            result += endPosition * (tt * t);
            return result;
        }

        /// <summary>
        /// Direction of travel at time, normalized; zero where the curve has no direction (all four
        /// points the same).
        /// </summary>
        public static Vector3 GetTangentOnCubicCurve(float time, JBezierPoint startPoint, JBezierPoint endPoint)
        {
            return GetDerivativeOnCubicCurve(time, startPoint, endPoint).normalized;
        }

        /// <summary>
        /// Unit vector at right angles to both up and the tangent.
        /// </summary>
        public static Vector3 GetBinormalOnCubicCurve(float time, Vector3 up, JBezierPoint startPoint, JBezierPoint endPoint)
        {
            Vector3 tangent = GetTangentOnCubicCurve(time, startPoint, endPoint);
            return Vector3.Cross(up, tangent).normalized;
        }

        /// <summary>
        /// Unit vector at right angles to the tangent, on the side of up.
        /// </summary>
        public static Vector3 GetNormalOnCubicCurve(float time, Vector3 up, JBezierPoint startPoint, JBezierPoint endPoint)
        {
            Vector3 tangent = GetTangentOnCubicCurve(time, startPoint, endPoint);
            Vector3 binormal = GetBinormalOnCubicCurve(time, up, startPoint, endPoint);
            return Vector3.Cross(tangent, binormal).normalized;
        }

        /// <summary>
        /// Rotation that looks along the tangent with its up towards the normal.
        /// </summary>
        public static Quaternion GetRotationOnCubicCurve(float time, Vector3 up, JBezierPoint startPoint, JBezierPoint endPoint)
        {
            Vector3 tangent = GetTangentOnCubicCurve(time, startPoint, endPoint);
            Vector3 normal = GetNormalOnCubicCurve(time, up, startPoint, endPoint);
            return Quaternion.LookRotation(tangent, normal);
        }

        /// <summary>
        /// Length of the segment measured as sampling straight pieces of equal time.
        /// </summary>
        public static float GetApproximateLengthOfCubicCurve(JBezierPoint startPoint, JBezierPoint endPoint, int sampling)
        {
            if (sampling < 1)
            {
                sampling = 1;
            }
            float length = 0f;
            Vector3 fromPoint = GetPointOnCubicCurve(0f, startPoint, endPoint);
            for (int i = 1; i <= sampling; i++)
            {
                Vector3 toPoint = GetPointOnCubicCurve(i / (float)sampling, startPoint, endPoint);
                length += Vector3.Distance(fromPoint, toPoint);
                fromPoint = toPoint;
            }
            return length;
        }

        /// <summary>
        /// B'(t) = 3(1-t)^2 (P1-P0) + 6(1-t) t (P2-P1) + 3 t^2 (P3-P2).
        /// </summary>
        private static Vector3 GetDerivativeOnCubicCurve(float time, JBezierPoint startPoint, JBezierPoint endPoint)
        {
            float t = time;
            float u = 1f - t;
            Vector3 p0 = startPoint.Position;
            Vector3 p1 = startPoint.RightHandlePosition;
            Vector3 p2 = endPoint.LeftHandlePosition;
            Vector3 p3 = endPoint.Position;

            return (p1 - p0) * (3f * u * u) + (p2 - p1) * (6f * u * t) + (p3 - p2) * (3f * t * t);
        }
    }
}
