/*
 * Splits a vector into its projection onto another vector's direction and the perpendicular
 * remainder.
 */
using UnityEngine;

public static class AISteeringExtensions
{
    public static Vector3 parallelComponent(this Vector3 v, Vector3 u)
    {
        return Vector3.Dot(v, u.normalized) * u.normalized;
    }

    public static Vector3 perpendicularComponent(this Vector3 v, Vector3 u)
    {
        // The remainder is v minus its projection, so the two results always add back up to v.
        return v - (Vector3.Dot(v, u.normalized) * u.normalized);
    }
}
