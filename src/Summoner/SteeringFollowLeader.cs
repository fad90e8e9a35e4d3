/*
 * Follow-the-leader behaviour. It aims at a point followDistance behind the leader along the
 * leader's velocity and slows linearly inside slowingDistance. When the agent is within evadeAhead
 * of the matching point ahead of the leader, it flees that point instead, to get out of the
 * leader's path. It needs SetLeader with an object that has a vehicle, and RemoveLeader stops it.
 */
#pragma warning disable 1591
using UnityEngine;
using ElreVik;

namespace Summoner
{
    public class SteeringFollowLeader : SteeringBase
    {
        private SteeringObject _leader;
        private SteeringVehicle leaderAgent;
        public float evadeAhead = 3f;
        public float followDistance = 3f;
        public float slowingDistance = 6f;
        private Vector3 _velocity;

        public SteeringFollowLeader(SteeringVehicle vehicle, SteeringVision vision, float weighting = 1.0f) : base(vehicle, vision, weighting)
        {
        }

        public void RemoveLeader()
        {
            _leader = null;
            leaderAgent = null;
        }

        public void SetLeader(SteeringObject newleader)
        {
            _leader = newleader;
            leaderAgent = _leader.Vechicle;
            if (leaderAgent == null)
            {
                UDebug.LogError("Leader object does not have SteeringVehicle script");
            }
        }

        public override void Update()
        {
            if (leaderAgent != null)
            {
                // Point behind the leader. If the leader is standing still, its normalised
                // velocity is zero, so this point and the point ahead both collapse onto the
                // leader.
                var to = _leader.SelfPosition + leaderAgent.velocity.normalized * -followDistance;
                var b = _leader.SelfPosition + leaderAgent.velocity.normalized * followDistance;
                var to2 = b - Self.SelfPosition;
                // The check for the point ahead takes precedence over following.
                if (Vector3.Distance(b, Self.SelfPosition) < evadeAhead)
                {
                    _velocity = -to2.normalized * Vehicle.max_velocity;
                    UDebug.DrawLine(Self.SelfPosition, b, Color.magenta);
                    Vehicle.currentForce += (_velocity - Vehicle.velocity) * weighting;
                }
                else
                {
                    var distance = Vector3.Distance(to, Self.SelfPosition);
                    var to3 = to - Self.SelfPosition;
                    _velocity = to3.normalized * Vehicle.max_velocity;
                    if (distance < slowingDistance)
                    {
                        // With slowingDistance 6 and a distance of 3, the desired speed is half of
                        // max_velocity.
                        _velocity *= distance / slowingDistance;
                    }

                    // Debug line: magenta marks evading and green marks following.
                    UDebug.DrawLine(Self.SelfPosition, to, Color.green);
                    Vehicle.currentForce += (_velocity - Vehicle.velocity) * weighting;
                }
            }
        }
    }
}
