/*
 * Holds one trail sample: its position, facing, index, an age that grows only through Update or
 * SetTimeActive, and a distance that is stored and read back but never computed here.
 */
using UnityEngine;

namespace PigeonCoopToolkit.Effects.Trails
{
	public class PCTrailPoint
	{
		public Vector3 Position;
		public Vector3 Forward;
		public int PointNumber;
		private float _timeActive;
		private float _distance;	//Distance to the start of the trail.


		public PCTrailPoint()
		{
			//need a default constructor
		}

		/// <summary>
		/// Virtual so subclasses can add per-frame behaviour; the base only ages the point by
		/// deltaTime.
		/// </summary>
		public virtual void Update(float deltaTime)
		{
			_timeActive += deltaTime;
		}

		public float TimeActive()
		{
			return _timeActive;
		}

		public void SetTimeActive(float time)
		{
			_timeActive=time;
		}

		public void SetDistanceFromStart(float distance)
		{
			_distance=distance;
		}

		public float GetDistanceFromStart()
		{
			return _distance;
		}

	}
}
