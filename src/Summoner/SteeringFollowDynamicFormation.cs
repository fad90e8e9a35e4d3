/*
 * Follower side of SteeringDynamicFormation. It stores its formation and slot index, and each
 * update it steers toward the world point the formation reports for that slot. Speed is
 * max_velocity until the agent is within arrivalDistance, then falls linearly to zero at the slot.
 */
#pragma warning disable 1591
using UnityEngine;
using ElreVik;

namespace Summoner
{
    public class SteeringFollowDynamicFormation : SteeringBase
    {
        public float arrivalDistance = 0.2f;
        public SteeringDynamicFormation Formation;
        /// <summary>
        /// -1 marks no slot; otherwise it holds the value returned by the formation's
        /// EnterFormation.
        /// </summary>
        [HideInInspector] public int formationIndex = -1;

        public SteeringFollowDynamicFormation(SteeringVehicle vehicle, SteeringVision vision, float weighting = 1f) : base(vehicle, vision, weighting)
        {
        }

        public void LeaveFormation()
        {
            if (formationIndex != -1 && Formation != null)
            {
                Formation.LeaveFormation(this);
                formationIndex = -1;
            }
        }

        private void OnDestroy()
        {
            if (formationIndex != -1 && Formation != null)
            {
                Formation.LeaveFormation(this);
            }
        }

        public void SetFormationLeader(SteeringDynamicFormation newFormation)
        {
            Formation = newFormation;
            formationIndex = Formation.EnterFormation(this);
        }

        /// <summary>
        /// Joins the formation reached through the given object's DynamicFormation; a missing
        /// formation is logged as an error.
        /// </summary>
        public void SetFormationLeader(SteeringObject leader)
        {
            Formation = null; // Just for safety so we never reference another formation
            Formation = leader.DynamicFormation;
            if (Formation == null)
            {
                UDebug.LogError("The GameObject passed to " + Self.Name + " as a formation does not have the SteeringDynamicFormation.cs script attached");
            }

            formationIndex = Formation.EnterFormation(this);
        }

        public override void Update()
        {
            if (Formation != null)
            {
                var a = Vector3.Scale(Formation.GetFormationPoint(formationIndex), Vehicle.fixingVector);
                // The slot point is passed through the fixing vector, as the unit's own
                // position is.
                var b = Vector3.Scale(Self.SelfPosition, Vehicle.fixingVector);
                var distance = Vector3.Distance(a, b);
                var to = a - b;
                var velocity = to.normalized * Vehicle.max_velocity;
                // Arrival: with arrivalDistance 0.2 and a distance of 0.1, the desired speed is
                // half of max_velocity.
                if (distance < arrivalDistance)
                {
                    velocity *= distance / arrivalDistance;
                }

                // The force is desired minus current velocity, so near the slot it acts as a
                // brake.
                Vehicle.currentForce += (velocity - Vehicle.velocity) * weighting;
            }
        }
    }
}
