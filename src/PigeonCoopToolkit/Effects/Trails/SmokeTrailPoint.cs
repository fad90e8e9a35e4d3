/*
 * Trail point that, after the base update, drifts by RandomVec scaled by elapsed time, so
 * RandomVec acts as a velocity per second.
 */
using UnityEngine;

namespace PigeonCoopToolkit.Effects.Trails
{
    public class SmokeTrailPoint : PCTrailPoint
    {
		public Vector3 RandomVec;

        public override void Update(float deltaTime)
        {
			base.Update(deltaTime); 
			Position += RandomVec * deltaTime;
        }
    }
}
