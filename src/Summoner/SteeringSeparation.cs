/*
 * Separation-only behaviour that pushes the agent away from neighbours closer than
 * separationDistance, finding the direction the same way as the flocking separation rule. The
 * result is scaled by fixingVector, normalised, and added at separationForce times weighting.
 */
using UnityEngine;

namespace Summoner
{
    public class SteeringSeparation : SteeringBase
    {
        public float separationDistance = 1;
        public float separationForce = 1;


        public SteeringSeparation(SteeringVehicle vehicle, SteeringVision vision, float weighting = 1.0f) : base(vehicle, vision, weighting)
        {
        }

        /// <summary>
        /// Sums unit vectors toward close neighbours and negates the sum; neighbours at the same
        /// spot are skipped.
        /// </summary>
        private Vector3 DoSeparation()
        {
            Vector3 force = Vector2.zero;
            foreach (var steerObj in Vision.Neighbours)
            {
                var to = steerObj.SelfPosition - Self.SelfPosition;
                var sqrMagnitude = to.sqrMagnitude;
                if (sqrMagnitude > 0f && sqrMagnitude < separationDistance * separationDistance)
                {
                    force += to / to.magnitude;
                }
            }

            return (-1f * force / Vision.Neighbours.Count).normalized;
        }

        public override void Update()
        {
            // This guard keeps the average from dividing by zero.
            if (Vision.Neighbours.Count > 0)
            {
                // Because normalising comes after scaling, a push that lies only along masked axes
                // becomes zero.
                Vehicle.currentForce += Vector3.Scale(DoSeparation(), Vehicle.fixingVector).normalized * separationForce * weighting;
            }
        }
    }
}
