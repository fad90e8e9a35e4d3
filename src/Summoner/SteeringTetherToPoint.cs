/*
 * Leash behaviour. When the agent is farther than allowedRadius from tetherPoint, measured after
 * fixingVector scaling, it adds a push toward the point equal to max_velocity times weighting. The
 * push goes into priorityForce or currentForce depending on priority. Inside the radius it adds
 * nothing.
 */
#pragma warning disable 1591
using UnityEngine;

namespace Summoner
{
    public class SteeringTetherToPoint : SteeringBase
    {
        public float allowedRadius;

        /// <summary>
        /// World point the agent is held near; the origin until it is set.
        /// </summary>
        private Vector3 _tetherPoint = Vector3.zero;
        public bool priority = true;

        public SteeringTetherToPoint(SteeringVehicle vehicle, SteeringVision vision, float weighting = 1f) : base(vehicle, vision, weighting)
        {
        }

        public override void Update()
        {
            var to = Vector3.Scale(tetherPoint, Vehicle.fixingVector) - Vector3.Scale(Self.SelfPosition, Vehicle.fixingVector);
            if (to.magnitude > allowedRadius)
            {
                if (priority)
                {
                    // The push has a fixed size and does not depend on the current velocity.
                    Vehicle.priorityForce += to.normalized * Vehicle.max_velocity * weighting;
                }
                else
                {
                    Vehicle.currentForce += to.normalized * Vehicle.max_velocity * weighting;
                }
            }
        }

        public Vector3 tetherPoint
        {
            get => _tetherPoint;
            set => _tetherPoint = value;
        }
    }
}
