using UnityEngine;

namespace Summoner
{
    /// <summary>
    /// Adds a random sideways push every frame, scaled by weighting.
    /// </summary>
    public class SteeringWander : SteeringBase
    {
        private Vector3 _wanderForce;
        public float circleDistance = 30.0f;

        public float circleRadius = 5.0f;

        //allow sharp movement  -- restricted as 1
        public float maxWanderAmount = 1.0f;

        public SteeringWander(SteeringVehicle
                vehicle, SteeringVision vision, float weighting = 1.0f) :
            base(vehicle, vision, weighting) { }

        public override void Update()
        {
            // find the point in front of circle world offset
            Vector3 front = Self.Forward * circleDistance;
            // find the point around that circle, calculate a vector

            Vector3 point = GetPointOnCircle(circleRadius);
            // Only the random point on the circle is used; front is computed but does not enter
            // the force.
            _wanderForce = point - Vector3.zero;
            // Flattened by fixingVector and capped, so with radius 5 and the default cap the push
            // always has length 1.
            _wanderForce = Vehicle.truncate(Vector3.Scale(_wanderForce, Vehicle.fixingVector), maxWanderAmount);
            //NOTE: Randomness is handled by getpointon circle

            // apply its power to Current Force
            Vehicle.currentForce += _wanderForce * weighting;
        }

        //============================
        // UTILITIES
        //============================
        //----------------------------
        // random point on circle
        //----------------------------
        private Vector3 GetPointOnCircle(float radius)
        {
            Vector3 pnt = Vector3.zero;
            // A new angle every call, so the direction has no memory between frames.
            float rndAngle = Random.Range(0f, 360f);

            pnt.x = Mathf.Cos(rndAngle * Mathf.Deg2Rad) * radius;
            pnt.z = Mathf.Sin(rndAngle * Mathf.Deg2Rad) * radius;
            return pnt;
        }
    }
}
