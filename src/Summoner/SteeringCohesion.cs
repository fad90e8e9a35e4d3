/*
 * Adds a weighted force steering a vehicle toward the centre of the neighbours its vision reports.
 */
using UnityEngine;

namespace Summoner
{
    public class SteeringCohesion : SteeringBase
    {
        /// <summary>
        /// Scratch vectors overwritten on every Cohesion call, so nothing carries between calls.
        /// </summary>
        Vector3 _vector;
        Vector3 _vector2;

        public float cohesionForce = 1f;

        public SteeringCohesion(SteeringVehicle vehicle, SteeringVision vision, float weighting = 1f) : base(vehicle, vision, weighting)
        {

        }

        private Vector3 Cohesion()
        {
            _vector = Vector2.zero;
            foreach (SteeringObject obj in Vision.Neighbours)
            {
                _vector += obj.SelfPosition;
            }

            // Centroid minus own position: neighbours at (0,0,0) and (4,0,0), seen from (0,0,4),
            // give (2,0,-4) before normalizing.
            _vector2 = (_vector / Vision.Neighbours.Count - Self.SelfPosition);

            return _vector2.normalized;
        }

        public override void Update()
        {
            if (Vision.Neighbours.Count > 0)
                Vehicle.currentForce += Vector3.Scale(Cohesion(), Vehicle.fixingVector).normalized * cohesionForce * weighting;
        }
    }
}
