/*
 * Finite state machine keyed by S values: Start enters an initial state, ChangeState runs exit
 * then enter callbacks and raises OnStateChanged, and Update runs the current state's update
 * callback while the machine is running.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Summoner
{
	public class FsmLit<S> where S : struct, IConvertible
	{
		private StateIns<S> _curStateIns;
        private Dictionary<S, StateIns<S>> _state2Ins;

		/// <summary>
		/// Gates ChangeState and Update; cleared by Pause, Stop and End.
		/// </summary>
		private bool _isRun;
		
		private S _curState;
		private S _lastState;

		public FsmLit()
		{
            _state2Ins = new Dictionary<S, StateIns<S>>();
			_isRun = false;
		}

		public StateIns<S> CreateState(S state)
		{
			if (!_state2Ins.ContainsKey(state))
			{
				_state2Ins[state] = new StateIns<S>(state);
			}
			return _state2Ins[state];
		}

		public void ChangeState(S state)
		{
			// A change to the current state, or any change while paused, is ignored, so no exit
			// and enter pair fires.
			if(_isRun && !_curState.Equals(state))
			{
				if (_state2Ins.ContainsKey(state))
				{
					// Exit runs before curState is updated, so exit callbacks still see the old
					// state; enter and the notification follow the switch.
					_curStateIns.OnEnd();
					_lastState = _curState;
					_curState = state;
					_curStateIns = _state2Ins[state];
					_curStateIns.OnStart();

					if(OnStateChanged != null)
					{
						OnStateChanged(state);
					}
				}
				else
				{
					Console.WriteLine("State is not exist!");
				}
			}
		}
		
		public void Start(S state)
		{
			if (_state2Ins.ContainsKey(state))
			{
			    _isRun = true;

				_curState = state;
				// Last equals current after Start, so lastState differs from curState only after a
				// ChangeState.
				_lastState = state;
				_curStateIns = _state2Ins[state];
			    _curStateIns.OnStart();

				if (OnStateChanged != null)
				{
					OnStateChanged(state);
				}
			}
			else
			{
				Console.WriteLine("State is not exist!");
			}
		}
		
		public void Update()
		{
			if (_isRun && _curStateIns != null)
			{
				_curStateIns.OnUpdate();
			}
		}

		public void End()
		{
			if (_isRun && _curStateIns != null)
			{
				_isRun = false;
				_curStateIns.OnEnd();
				_curStateIns = null;

				// Also drops every state, so a later Start finds none and only prints the message.
				_state2Ins.Clear();
			}
		}

		public void Stop()
		{
			_isRun = false;
			_curStateIns.OnEnd();
		}

		public void Pause()
		{
			_isRun = false;
		}

		public void Resume()
		{
			if (_curStateIns != null)
			{
				// After End has cleared the state object, Resume leaves the machine stopped.
				_isRun = true;
			}
		}

		public event Action<S> OnStateChanged;

		public S curState
		{
			get
			{
				return _curState;
			}
		}

		public S lastState
		{
			get
			{
				return _lastState;
			}
		}
	}
}
