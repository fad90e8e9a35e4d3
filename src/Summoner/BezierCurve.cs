using System.Collections.Generic;
using UnityEngine;

namespace Summoner
{
    /// <summary>
    /// One Bezier curve through its control points, given in this object's local space: it starts
    /// at the first point, ends at the last and is pulled towards the ones between (three points
    /// make a quadratic curve, four a cubic one). t runs from 0 at the start to 1 at the end;
    /// values outside 0..1 continue the curve beyond its ends.
    /// </summary>
    public class BezierCurve : MonoBehaviour
    {
        public Vector3[] points = new Vector3[0];

        /// <summary>
        /// World position at t; this object's position when there are no points.
        /// </summary>
        public Vector3 GetPoint(float t)
        {
            if (points == null || points.Length == 0)
            {
                return transform.position;
            }
            return transform.TransformPoint(GetPoint(points, t));
        }

        /// <summary>
        /// World direction of travel at t, normalized; this object's forward where the curve has
        /// no direction (fewer than two distinct points).
        /// </summary>
        public Vector3 GetTangent(float t)
        {
            Vector3 derivative = Vector3.zero;
            if (points != null && points.Length > 1)
            {
                // The derivative of a degree-n curve is n times the degree-(n-1) curve through
                // the differences of neighbouring points.
                Vector3[] differences = new Vector3[points.Length - 1];
                for (int i = 0; i < differences.Length; i++)
                {
                    differences[i] = (points[i + 1] - points[i]) * differences.Length;
                }
                derivative = transform.TransformDirection(GetPoint(differences, t));
            }
            if (derivative.sqrMagnitude < 1e-12f)
            {
                return transform.forward;
            }
            return derivative.normalized;
        }

        /// <summary>
        /// Point at t on the Bezier curve with these control points, by de Casteljau's repeated
        /// interpolation. Needs at least one point.
        /// </summary>
        public static Vector3 GetPoint(IList<Vector3> controlPoints, float t)
        {
            Vector3[] work = new Vector3[controlPoints.Count];
            controlPoints.CopyTo(work, 0);
            for (int level = work.Length - 1; level > 0; level--)
            {
                for (int i = 0; i < level; i++)
                {
                    work[i] = work[i] + (work[i + 1] - work[i]) * t;
                }
            }
            return work[0];
        }
    }
}
