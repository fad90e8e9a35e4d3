/*
 * Keeps a vehicle inside a box by looking ahead. It predicts where the current velocity leads
 * after predictionTime, tests that point against the area's local bounds, and pushes back along
 * each axis that would cross. The push scales with current speed, so a stopped vehicle gets none.
 * The push can go to a separate priority force instead of the ordinary one.
 */
using UnityEngine;

namespace Summoner
{
    public class SteeringContainment : SteeringBase
    {
        public bool priority = false;

        [SerializeField]
        SteeringContainmentArea _area;
        public float containmentForce = 2f;
        public float predictionTime = 3f;

        public SteeringContainment(SteeringVehicle vehicle, SteeringVision vision, float weighting = 1f) : base(vehicle, vision, weighting)
        {
        }

        public SteeringContainmentArea Area { get { return _area; } set { _area = value; } }

        public override void Update()
        {
            if (_area != null)
            {
                //calc the predicated next position
                Vector3 predicated = _area.transform.InverseTransformPoint(Self.SelfPosition + Vehicle.velocity * predictionTime);

                Vector3 result = Vector3.zero;

                //左は純粋に境界xよりも行くなら右に行ってほしいんだよね
                if (predicated.x + Self.Size > _area.localSpace_top_right_front.x)
                {
                    result += new Vector3(-1, 0, 0);
                }
                else if (predicated.x - Self.Size < _area.localSpace_bottom_left_back.x)
                {
                    result += new Vector3(1, 0, 0);
                }

                if (predicated.y > _area.localSpace_top_right_front.y)
                {
                    result += new Vector3(0, -1, 0);
                }
                else if (predicated.y < _area.localSpace_bottom_left_back.y)
                {
                    result += new Vector3(0, 1, 0);
                }

                if (predicated.z + Self.Size > _area.localSpace_top_right_front.z)
                {
                    result += new Vector3(0, 0, -1);
                }
                else if (predicated.z - Self.Size < _area.localSpace_bottom_left_back.z)
                {
                    result += new Vector3(0, 0, 1);
                }

                // result holds one ±1 per crossing axis, so normalizing gives diagonal corrections
                // equal weight, e.g. (-1,0,1) becomes about (-0.71,0,0.71).
                if (priority)
                {
                    Vehicle.priorityForce += result.normalized * Vehicle.velocity.magnitude * containmentForce * weighting;
                }
                else
                {
                    Vehicle.currentForce += result.normalized * Vehicle.velocity.magnitude * containmentForce * weighting;
                }
            }
        }
    }
}
