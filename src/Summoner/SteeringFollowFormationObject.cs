/*
 * Follower of a SteeringFormationObject. It holds a world-space point handed out by the formation
 * and steers toward it each update, slowing inside slowingDistance. The point is a snapshot. It
 * changes only when the formation calls ResetFormationPosition, for example after an earlier
 * follower leaves, or when leaving sets it to zero.
 */
#pragma warning disable 1591
using UnityEngine;
using ElreVik;

namespace Summoner
{
    public class SteeringFollowFormationObject : SteeringBase
    {
        private SteeringFormationObject _formation;

        /// <summary>
        /// World point this follower steers toward; zero until assigned.
        /// </summary>
        private Vector3 _formationPoint;
        /// <summary>
        /// Radius inside which the desired speed drops linearly toward zero.
        /// </summary>
        public float slowingDistance = .5f;

        public SteeringFollowFormationObject(SteeringVehicle vehicle, SteeringVision vision, float weighting = 1f) : base(vehicle, vision, weighting)
        {
        }

        public SteeringFormationObject Formation { get { return _formation; } set { _formation = value; } }

        /// <summary>
        /// Formation must be set first; otherwise this only logs an error.
        /// </summary>
        public void EnterFormation()
        {
            if (Formation != null)
            {
                _formationPoint = _formation.EnterFormation(this);
            }
            else
            {
                UDebug.LogError(Self.Name + " tried to enter formation without having\n a formation to join\nTry setting variable 'formation' first");
            }
        }

        /// <summary>
        /// Clears the formation and zeroes the target point after the formation drops this
        /// follower.
        /// </summary>
        public void LeaveFormation()
        {
            if (Formation != null)
            {
                Formation.LeaveFormation(this);
                Formation = null;
                _formationPoint = Vector3.zero;
            }
            else
            {
                UDebug.LogError(Self.Name + " tried to leave formation without having\n a formation to leave\nTry setting variable 'formation' first");
            }
        }

        private void LeaveFormationPoint()
        {
            if (_formation != null)
            {
                _formation.LeaveFormation(this);
                _formationPoint = Vector3.zero;
            }
            else
            {
                UDebug.LogError(Self.Name + " tried to leave formation without having\n a formation to leave\nTry setting variable 'formation' first");
            }
        }

        /// <summary>
        /// The formation calls this to move the follower to the world point of its new slot.
        /// </summary>
        public void ResetFormationPosition(Vector3 newFormationPoint)
        {
            _formationPoint = newFormationPoint;
        }

        public override void Update()
        {
            // Both points pass through fixingVector, so masked axes are ignored in the distance
            // and the direction.
            var b = Vector3.Scale(_formationPoint, Vehicle.fixingVector);
            var a = Vector3.Scale(Self.SelfPosition, Vehicle.fixingVector);
            var distance = Vector3.Distance(b, a);
            var toTarget = b - a;
            var velocity = toTarget.normalized * Vehicle.max_velocity;
            // For example, a slowingDistance of 0.5 and a distance of 0.25 give half of
            // max_velocity.
            if (distance < slowingDistance)
            {
                // At the point itself, distance is zero, so the desired velocity is zero and the force
                // only brakes.
                velocity *= distance / slowingDistance;
            }

            // Desired minus current velocity, times weighting.
            Vehicle.currentForce += (velocity - Vehicle.velocity) * weighting;
        }
    }
}
