/*
 * Avoidance behaviour. Each update it checks every enabled obstacle and every nearby actor from
 * SteeringManager, and sums a sideways push away from each one that lies ahead within reach. The
 * total is scaled by fixingVector and weighting. It goes into priorityForce when priority is on,
 * otherwise into currentForce. The tests happen in the horizontal plane because the offset's y is
 * dropped.
 */
#pragma warning disable 1591
using UnityEngine;

namespace Summoner
{
    public class SteeringObstacleAvoidance : SteeringBase
    {
        public float agentVisionDistance;
        public float avoidanceForce;
        public float forwardFeelerAngle = 8f;
        public float forwardFeelerLength = .8f;

        public float maxAvoidanceForce;
        public bool priority = true;

        public float sideFeelerAngle = 45f;
        public float sideFeelerLength = .2f;

        public float offset = 2f;
        
        public SteeringObstacleAvoidance(SteeringVehicle vehicle, SteeringVision vision, float weighting = 1f) : base(vehicle, vision, weighting)
        {
        }

        public override void Update()
        {
            var obstacles = SteeringManager.instance.GetObstacles();
            // Queries actors near this agent's ID, with 100 as the second argument; the agent
            // itself is skipped below by ID.
            var steerActors = SteeringManager.instance.GetNearActors(Self.ID, 100);
            var avoidForce = Vector3.zero;
            foreach (var o in obstacles)
            {
                if (!o.Enabled) continue;
                avoidForce += AvoidObstacle(o);
            }

            foreach (var steerActor in steerActors)
            {
                if (Self.ID != steerActor.ID)
                {
                    avoidForce += AvoidObstacle(steerActor);
                }
            }

            if (avoidForce.magnitude > 0f)
            {
                if (!priority)
                    Vehicle.currentForce += Vector3.Scale(avoidForce, Vehicle.fixingVector) * weighting;
                else
                    Vehicle.priorityForce += Vector3.Scale(avoidForce, Vehicle.fixingVector) * weighting;
            }

            avoidForce = Vector3.zero;
        }

        /// <summary>
        /// Returns zero unless the object is within offset plus both sizes, lies in front
        /// (non-negative dot with SelfVector), and sits no further sideways than the two sizes
        /// combined.
        /// </summary>
        Vector3 AvoidObstacle(SteeringObject steerObj)
        {
            var to = steerObj.Position - Self.SelfPosition;
            to.y = 0;
            var dist = to.magnitude;

            if (dist > offset + steerObj.Size + Self.Size) return Vector3.zero;

            if (Vector3.Dot(Self.SelfVector, to) < 0f) return Vector3.zero;

            // A positive value means the object lies toward Self.Right.
            var lateral = Vector3.Dot(to, Self.Right);

            if (Mathf.Abs(lateral) > Self.Size + steerObj.Size)
            {
                return Vector3.zero;
            }

            UDebug.DrawLine(Self.SelfPosition, steerObj.Position, Color.red);

            // Guards the division below.
            if (dist <= 0f) return Vector3.zero;
            // The push points away from the object's side and grows as the object gets closer:
            // with offset 2, it is twice max_velocity at distance 1 and half max_velocity at
            // distance 4.
            if (lateral > 0f) return Self.Right * -Vehicle.max_velocity * offset / dist;
            return Self.Right * Vehicle.max_velocity * offset / dist;
        }
    }
}
