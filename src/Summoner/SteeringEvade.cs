/*
 * Flee behaviour. Each update it predicts where the target will be by extrapolating the target's
 * last per-update displacement. It then adds a steering force toward a velocity that points away
 * from that spot at max_velocity. Positions pass through the vehicle's fixingVector first, so
 * masked axes play no part. It acts only when SteerTarget is set, and only within range unless
 * infiniteRange is on.
 */
#pragma warning disable 1591
using UnityEngine;
using ElreVik;

namespace Summoner
{
    public class SteeringEvade : SteeringBase
    {
        public bool infiniteRange;
        public SteeringObject SteerTarget;

        public float predictionFrames = 1f;
        public float range = 5f;
        private Vector3 _velocity;
        /// <summary>
        /// Target position from the previous update, already scaled, used to estimate the target's
        /// displacement.
        /// </summary>
        private Vector3 _previousTargetPosition;

        private float _distance;
        private Vector3 _position;
        private Vector3 _targetPos;

        public SteeringEvade(SteeringVehicle vehicle, SteeringVision vision, float weighting = 1f) : base(vehicle, vision, weighting)
        {
        }

        public override void Update()
        {
            if (SteerTarget != null)
            {
                _targetPos = Vector3.Scale(SteerTarget.Position, Vehicle.fixingVector);
                _position = Vector3.Scale(Self.SelfPosition, Vehicle.fixingVector);
                _distance = Vector3.Distance(_targetPos, _position);
                // The lead grows with distance, so farther targets are extrapolated further. The
                // predicted point is targetPos + (targetPos - previous) * leadSteps.
                var leadSteps = _distance * predictionFrames;
                // If the predicted point lies on the far side of the agent from the target
                // (negative dot with the direction to it), prediction is dropped and the current
                // position is used.
                if (Vector3.Dot(_targetPos - _position, _targetPos * (1 + leadSteps) - _previousTargetPosition * leadSteps - _position) < 0f)
                {
                    leadSteps = 0;
                }

                // Outside range, _velocity is cleared, so no flee force is applied.
                if (infiniteRange || _distance <= range)
                {
                    var vector = _targetPos * (1 + leadSteps) - _previousTargetPosition * leadSteps - _position;
                    _velocity = -vector.normalized * Vehicle.max_velocity;
                }
                else
                {
                    _velocity = Vector3.zero;
                }

                _previousTargetPosition = _targetPos;
                if (_velocity != Vector3.zero)
                {
                    // The force is the desired velocity minus the current velocity, scaled by
                    // weighting.
                    Vehicle.currentForce += (_velocity - Vehicle.velocity) * weighting;
                }
            }
        }
    }
}
