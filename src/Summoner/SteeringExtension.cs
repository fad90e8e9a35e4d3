/*
 * Vector helpers that split v into the part along u and the part across it; the two parts add back
 * to v, and a zero u gives a zero parallel part.
 */
using UnityEngine;

namespace Summoner
{
    public static class SteeringExtension
    {
        public static Vector3 parallelComponent(this Vector3 v, Vector3 u)
        {
            return Vector3.Dot(v, u.normalized) * u.normalized;
        }

        public static Vector3 perpendicularComponent(this Vector3 v, Vector3 u)
        {
            return v - Vector3.Dot(v, u.normalized) * u.normalized;
        }
    }
}
