/*
 * Adds a weighted force pushing the vehicle straight away from one target, either always or only
 * within range.
 */
using UnityEngine;

namespace Summoner
{
    public class SteeringAvoid : SteeringBase
    {
        public SteeringObject SteerTarget;
        public bool infiniteRange = true;
        public float range = 10;
        public SteeringAvoid(SteeringVehicle vehicle, SteeringVision vision, float weighting = 1f) : base(vehicle, vision, weighting)
        {
        }

        public override void Update()
        {
            if (SteerTarget != null)
            {
                // Scaling by fixingVector first makes both distance and direction ignore any axis
                // it zeroes.
                Vector3 t_pos = Vector3.Scale(SteerTarget.Position, Vehicle.fixingVector);
                Vector3 self_pos = Vector3.Scale(Self.SelfPosition, Vehicle.fixingVector);
                float distance = Vector3.Distance(t_pos, self_pos);

                if (infiniteRange || distance <= range)
                {
                    Vector3 DesireVelocity = t_pos - self_pos;
                    // Flee steering: the desired velocity is max_force directly away from the
                    // target, and subtracting the current velocity gives the correction. A target
                    // exactly on the vehicle normalizes to zero, leaving only braking.
                    var vector = (-DesireVelocity.normalized * Vehicle.max_force - Vehicle.velocity) * weighting;
                    Vehicle.currentForce += vector;
                }
            }
        }
    }
}
