/*
 * Adds a weighted force steering a vehicle toward its neighbours' average velocity.
 */
using UnityEngine;

namespace Summoner
{
    public class SteeringAlignment : SteeringBase
    {
        public float aligntmentForce = 1f;

        public SteeringAlignment(SteeringVehicle vehicle, SteeringVision vision, float weighting = 1f) : base(vehicle, vision, weighting)
        {
        }

        Vector3 Alignment()
        {
            Vector3 force = Vector2.zero;
            foreach (SteeringObject obj in Vision.Neighbours)
            {
                force += obj.Vechicle.velocity;
            }
            // Example: neighbour velocities (2,0,0) and (0,0,2) average to (1,0,1); subtracting
            // own velocity (1,0,0) gives (0,0,1). Update guards the zero-neighbour case, so this
            // never divides by zero.
            force /= Vision.Neighbours.Count;
            return (force - Vehicle.velocity).normalized;
        }

        public override void Update()
        {
            if (Vision.Neighbours.Count > 0)
                Vehicle.currentForce += Vector3.Scale(Alignment(), Vehicle.fixingVector).normalized * aligntmentForce * weighting;
        }
    }
}
