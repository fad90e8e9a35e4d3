/*
 * Holds tuning values for seeking: an arrival flag, an unlimited-range flag, range and weight.
 */
using UnityEngine;

namespace Summoner
{
	public class SteeringProperty
    {		
		/** Seek **/
		public bool seek_arrival;
		public bool seek_noRange = true;
		public float seek_range = 10f;
		public float seek_weight = 1f;
	}
}
