/*
 * Holds the three optional callbacks for one state; the machine calls OnStart on entry, OnUpdate
 * each tick and OnEnd on exit, and each call is skipped when its delegate is null.
 */
using System;
using UnityEngine;

namespace Summoner
{
	public class StateIns<S> where S : struct, IConvertible
	{
		private S _curState;
        
        /// <summary>
        /// Plain assignment replaces any earlier callback rather than adding to it.
        /// </summary>
        public Action onEnterAction;
        public Action onUpdateAction;
        public Action onExitAction;

        public StateIns(S state)
		{
			_curState = state;
		}

        public void OnStart()
        {
            if (onEnterAction != null)
            {
                onEnterAction();
            }
        }

        public void OnUpdate()
        {
            if (onUpdateAction != null)
            {
                onUpdateAction();
            }
        }

        public void OnEnd()
        {
            if (onExitAction != null)
            {
                onExitAction();
            }
        }

		public S curState
		{
			get
			{
				return _curState;
			}
		}
	}
}
