/*
 * Builds an FsmLit<S> with one state object per enum value, exposes them by indexer for attaching
 * callbacks, and forwards control calls to the machine, adding a one-step return to the previous
 * state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Summoner
{
	public class FsmLitFactory<S> where S : struct, IConvertible
	{
		FsmLit<S> _fsm;

		Array _enumList;
		Dictionary<S, StateIns<S>> _enum2State;

		public FsmLitFactory()
		{
			_enumList = Enum.GetValues(typeof(S));
			_enum2State = new Dictionary<S, StateIns<S>>();

			BuildFsm();
		}

		private void BuildFsm()
		{
			// Create Fsm
			_fsm = new FsmLit<S>();

			// Create state
			for(int i = 0; i < _enumList.Length; ++i)
			{
				S curState = (S)Enum.ToObject(typeof(S), _enumList.GetValue(i));
				StateIns<S> state = _fsm.CreateState(curState);
				_enum2State[curState] = state;
			}
		}

		public void ChangeState(S state)
		{
			_fsm.ChangeState(state);
		}

		public void ReturnToLastState()
		{
			S cur = curState;
			// Names are compared, so right after Start, when last equals current, this does
			// nothing. Going back sets lastState to the state just left, so repeated calls toggle
			// between two states.
			if (cur.ToString() != lastState.ToString())
			{
				_fsm.ChangeState(lastState);
			}
		}

		public void RegisterStateCahngeEvent(Action<S> action)
		{
			_fsm.OnStateChanged += action;
		}
		public void UnregisterStateChangeEvent(Action<S> action)
		{
			_fsm.OnStateChanged -= action;
		}

		public void Stop()
		{
			_fsm.Stop();
		}
		public void Pause()
		{
			_fsm.Pause();
		}
		public void Resume()
		{
			_fsm.Resume();
		}

		public void Start(S state)
		{
			_fsm.Start(state);
		}
		public void Update()
		{
			_fsm.Update();
		}
		public void End()
		{
			_fsm.End();
			// Indexer lookups throw KeyNotFoundException after this.
			_enum2State.Clear();
		}

		public StateIns<S> this[S state]
		{
			get
			{
				return _enum2State[state];
			}
		}

		public S curState
		{
			get
			{
				return _fsm.curState;
			}
		}

		public S lastState
		{
			get
			{
				return _fsm.lastState;
			}
		}
	}
}
