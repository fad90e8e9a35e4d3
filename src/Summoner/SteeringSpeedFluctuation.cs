/*
 * Adds a force along the current velocity whose size drifts over time with Perlin noise, so speed
 * rises and falls.
 */
#pragma warning disable 1591
using UnityEngine;

namespace Summoner
{
    public class SteeringSpeedFluctuation : SteeringBase
    {
        [SerializeField] private float _noiseImpact = 0.5f;

        public SteeringSpeedFluctuation(SteeringVehicle vehicle, SteeringVision vision, float weighting = 1.0f) : base(vehicle, vision, weighting)
        {
        }

        public override void Update()
        {
            // Noise near 0.5 gives a factor of 1, so with _noiseImpact 0.5 the push is half the
            // velocity; max_force chooses the noise row.
            Vehicle.currentForce += Vehicle.velocity * _noiseImpact * (1.5f - Mathf.PerlinNoise(Time.time, Vehicle.max_force));
        }
    }
}
