/*
 * Seek behaviour that steers toward SteerTarget at max_velocity, with positions scaled by
 * fixingVector. With arrivalBehaviour on, the desired speed falls linearly inside arrivalDistance,
 * so the agent eases in. Unless infiniteRange is on, a new desired velocity is computed only
 * within range.
 */
#pragma warning disable 1591
using UnityEngine;
using ElreVik;

namespace Summoner
{
    public class SteeringSeek : SteeringBase
    {
        public bool arrivalBehaviour = true;
        public float arrivalDistance = 3.0f;

        public bool infiniteRange = true;
        
        public float range = 10;
        public SteeringObject SteerTarget;
        private Vector3 _targetPos;
        private Vector3 _position;
        private Vector3 _velocity;
        private float _distance;

        public SteeringSeek(SteeringVehicle vehicle, SteeringVision vision, float weighting = 1f) : base(vehicle, vision, weighting)
        {
        }

        public override void Update()
        {
            if (SteerTarget != null)
            {
                _targetPos = Vector3.Scale(SteerTarget.Position, Vehicle.fixingVector);
                _position = Vector3.Scale(Self.SelfPosition, Vehicle.fixingVector);
                _distance = Vector3.Distance(_targetPos, _position);

                if (infiniteRange || _distance <= range)
                {
                    UDebug.DrawLine(Self.SelfPosition, SteerTarget.Position, Color.green);
                    var to = _targetPos - _position;
                    _velocity = to.normalized * Vehicle.max_velocity;
                }
                
                // For example, an arrivalDistance of 3 and a distance of 1.5 give half of
                // max_velocity; the debug line shades from green at the target toward blue at the
                // edge.
                if (arrivalBehaviour && _distance < arrivalDistance)
                {
                    UDebug.DrawLine(Self.SelfPosition, SteerTarget.Position, Color.Lerp(Color.green, Color.blue, _distance / arrivalDistance));
                    _velocity *= _distance / arrivalDistance;
                }
                
                // Desired minus current velocity, times weighting.
                Vehicle.currentForce += (_velocity - Vehicle.velocity) * weighting;
            }
        }
    }
}
