/*
 * Flocking behaviour that combines separation, cohesion and alignment over the neighbours the
 * vision reports. Each rule returns a unit direction. Update weights and sums them, scales the sum
 * by fixingVector, renormalises it, and adds it at flockingForce times weighting. With no
 * neighbours nothing is added, which also keeps the averages from dividing by zero.
 */
#pragma warning disable 1591
using UnityEngine;

namespace Summoner
{
    public class SteeringFlocking : SteeringBase
    {
        [Range(0, 1)] public float alignmentWeighing = 0.5f;

        [Range(0, 1)] public float cohesionWeighting = 0.3f;

        [Range(0, 1)] public float separationWeighting = 0.7f;
        /// <summary>
        /// The Range(1, 1) attribute pins the inspector slider at 1.
        /// </summary>
        [Range(1, 1)] public float flockingForce = 1f;

        public float separationDistance = 5;

        public SteeringFlocking(SteeringVehicle vehicle, SteeringVision vision, float weighting = 1.0f) : base(vehicle, vision, weighting)
        {
        }

        /// <summary>
        /// Direction from the agent's own velocity toward the neighbours' mean velocity.
        /// </summary>
        private Vector3 Alignment()
        {
            Vector3 sum = Vector2.zero;
            foreach (var steerObj1 in Vision.Neighbours)
            {
                sum += steerObj1.Vechicle.velocity;
            }

            sum /= Vision.Neighbours.Count;
            return (sum - Vehicle.velocity).normalized;
        }

        /// <summary>
        /// Direction from the agent toward the neighbours' centroid.
        /// </summary>
        private Vector3 Cohesion()
        {
            Vector3 sum = Vector2.zero;
            foreach (var steerObj in Vision.Neighbours)
            {
                sum += steerObj.SelfPosition;
            }

            return (sum / Vision.Neighbours.Count - Self.SelfPosition).normalized;
        }

        /// <summary>
        /// Sums unit vectors toward neighbours closer than separationDistance, skipping any at the
        /// same spot, then negates the sum to point away. It divides by the count of all
        /// neighbours, but normalising removes that scale.
        /// </summary>
        private Vector3 Separation()
        {
            Vector3 sum = Vector2.zero;
            foreach (var steerObj in Vision.Neighbours)
            {
                var to = steerObj.SelfPosition - Self.SelfPosition;
                var sqrMagnitude = to.sqrMagnitude;
                if (sqrMagnitude > 0f && sqrMagnitude < separationDistance * separationDistance)
                {
                    sum += to / to.magnitude;
                }
            }

            return (-1f * sum / Vision.Neighbours.Count).normalized;
        }

        public override void Update()
        {
            if (Vision.Neighbours.Count > 0)
            {
                Vehicle.currentForce += Vector3.Scale(Separation() * separationWeighting + Cohesion() * cohesionWeighting + Alignment() * alignmentWeighing,
                        Vehicle.fixingVector).normalized * flockingForce *
                    weighting;
            }
        }
    }
}
