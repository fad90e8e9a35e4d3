/*
 * Pursuit behaviour, the counterpart of SteeringEvade. It extrapolates the target's last
 * per-update displacement by distance times predictionFrames and steers at max_velocity toward the
 * predicted point. Positions are scaled by fixingVector first.
 */
#pragma warning disable 1591
using UnityEngine;

namespace Summoner
{
    public class SteeringPursuit : SteeringBase
    {
        public bool infiniteRange = true;
        public float predictionFrames = 1f;
        public float range = 1f;
        public SteeringObject SteerTarget;
        private Vector3 _previousTargetPosition;

        public SteeringPursuit(SteeringVehicle vehicle, SteeringVision vision, float weighting = 1f) : base(vehicle, vision, weighting)
        {
        }

        public override void Update()
        {
            if (SteerTarget != null)
            {
                // Desired velocity; it stays zero outside range, so no force is added then.
                var gizmo = Vector3.zero;

                var targetPos = Vector3.Scale(SteerTarget.Position, Vehicle.fixingVector);
                var position = Vector3.Scale(Self.Position, Vehicle.fixingVector);

                var distance = Vector3.Distance(targetPos, position);

                // For example, a distance of 4 with predictionFrames 1 extrapolates four updates'
                // worth of displacement ahead.
                var pf = distance * predictionFrames;

                // Drops the prediction when the predicted point lies behind the agent relative to
                // the target.
                if (Vector3.Dot(targetPos - position, targetPos * (1 + pf) - _previousTargetPosition * pf - position) < 0f)
                {
                    pf = 0;
                }

                if (infiniteRange || distance <= range)
                {
                    gizmo = ((targetPos * (1 + pf)) - (_previousTargetPosition * pf) - position).normalized * Vehicle.max_velocity;
                }
                
                // Stored on every update, even outside range, so the displacement estimate stays
                // current.
                _previousTargetPosition = targetPos;

              
                if (gizmo != Vector3.zero)
                {
                    Vehicle.currentForce += (gizmo - Vehicle.velocity) * weighting;
                }
            }
        }
    }
}
