/*
 * Wraps an FsmLit<S> by creating one state object for every value of the enum S at construction
 * and exposing them through the indexer, so callers only attach callbacks. Its other methods
 * forward to the machine; End also clears the lookup, after which the indexer throws
 * KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Summoner
{
    public class FSMFactory<S> where S : struct, IConvertible
    {
        FsmLit<S> _fsm;

        Array _enumList;
        Dictionary<S, StateIns<S>> _enum2State;

        public FSMFactory()
        {
            // Enum.GetValues throws ArgumentException if S is not an enum, even though the type
            // constraint allows any IConvertible struct.
            _enumList = Enum.GetValues(typeof(S));
            _enum2State = new Dictionary<S, StateIns<S>>();

            BuildFsm();
        }

        private void BuildFsm()
        {
            // Create Fsm
            _fsm = new FsmLit<S>();

            // Create state
            for (int i = 0; i < _enumList.Length; ++i)
            {
                // Enum members that share a number compare equal, so CreateState returns the same
                // instance for them and they share callbacks.
                S curState = (S)Enum.ToObject(typeof(S), _enumList.GetValue(i));
                StateIns<S> state = _fsm.CreateState(curState);
                _enum2State[curState] = state;
            }
        }

        public void ChangeState(S state)
        {
            _fsm.ChangeState(state);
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
            // The indexer has nothing to return after this; a new factory is needed to use the
            // states again.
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
