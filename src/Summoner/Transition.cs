/*
 * Pairs a target state with conditions; AreAllConditionSatisfied stops at the first false and
 * returns true for an empty array.
 */
using System;
using UnityEngine;

namespace Summoner
{
	public class Transition<S> where S : struct, IConvertible
	{
		public Func<bool>[] conditions;
        public S nextState;

		public bool AreAllConditionSatisfied()
		{
			foreach(Func<bool> f in conditions)
			{
				if(!f())
				{
					return false;
				}
			}
			return true;
		}
    }
}
