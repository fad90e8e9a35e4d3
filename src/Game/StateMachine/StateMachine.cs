/*
 * Builds polled state machines in which each state decides for itself whether it may run.
 * StateBase records enter and exit times and combines a duration window, a cooldown window and an
 * abstract precondition into IsUnderCondition. StateMachineBase keeps states in a dictionary keyed
 * by type and in a list kept in add order. It switches the current state by calling Exit on the
 * old one and then Enter on the new one, and runs the current state followed by an optional global
 * state. LoopState picks the first listed state that is eligible, switches to it if needed and
 * runs it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.StateMachine
{
    /// <summary>
    /// 试图将状态机整理得具有状态管理功能和条件判定功能
    /// 可由状态机自行轮询
    /// </summary>
    public abstract class StateBase : IState
    {
        protected float enterTime;
        protected float exitTime;

        protected float durationTime;
        protected float cdTime;
        protected abstract void OnEnter();
        protected abstract void OnExit();
        protected abstract void OnRun();
        protected abstract bool IsUnderPreCondition();

        protected StateBase() { }

        public void Enter()
        {
            enterTime = GetTime();
            OnEnter();
        }
        public void Exit()
        {
            exitTime = GetTime();
            OnExit();
        }
        public void Run()
        {
            OnRun();
        }

        protected bool IsUnderDuration()
        {
            // An enterTime of zero means the state has never been entered, so the precondition
            // decides instead of the window.
            if (enterTime == 0f)
            {
                if (IsUnderPreCondition())
                {
                    return true;
                }
                return false;
            }
            // The window is measured from the latest Enter and is not cut short by Exit. For
            // example, entering at 10s with durationTime 3 keeps the state eligible until 13s.
            if (GetTime() - enterTime <= durationTime)
            {
                return true;
            }
            return false;
        }
        protected bool IsUnderCD()
        {
            // A zero exitTime means the state has never exited, so no cooldown applies. Otherwise
            // a state that exited at 20s with cdTime 5 is blocked until 25s.
            if (exitTime == 0f)
            {
                return false;
            }
            if (GetTime() - exitTime <= cdTime)
            {
                return true;
            }
            return false;
        }
        public bool IsUnderCondition()
        {
            // The duration window is checked first, so a state inside it stays eligible whatever
            // its cooldown or precondition says.
            if (IsUnderDuration())
            {
                return true;
            }
            if (!IsUnderCD() && IsUnderPreCondition())
            {
                return true;
            }
            return false;
        }

        public EnumStateType Type { get; set; }

        /// <summary>
        /// Every timestamp and window uses this clock, so an override changes all of them together.
        /// </summary>
        protected virtual float GetTime()
        {
            return Time.time;
        }
    }

    public abstract class StateMachineBase
    {
        private EnumStateType mCurrentStateType;
        protected IState mCurrentState;
        private IState globalState;
        protected Dictionary<EnumStateType, IState> mStateDictionary = new Dictionary<EnumStateType, IState>();
        protected List<IState> mStateList = new List<IState>();
        protected abstract void Init();

        public StateMachineBase()
        {
            // Init runs inside the base constructor, before any derived constructor body. It can
            // still use mStateDictionary and mStateList because base field initializers have
            // already run.
            Init();
        }
        public virtual void ChangeState(EnumStateType thisState)
        {
            IState state = null;
            // An unregistered type is ignored and the current state is left untouched. Passing the
            // current type exits and re-enters that state.
            if (mStateDictionary.TryGetValue(thisState, out state))
            {
                if (mCurrentState != null)
                {
                    mCurrentState.Exit();
                }
                mCurrentStateType = thisState;
                mCurrentState = state;
                mCurrentState.Enter();
            }
        }

        public void ChangeGlobalState(IState thisState)
        {
            if (globalState != null)
            {
                globalState.Exit();
            }
            globalState = thisState;
            thisState.Enter();
        }

        public void RemoveState(IState thisState)
        {
            // Exit is called only when the removed state is the current one. The dictionary entry
            // is found through the state's Type.
            if (mCurrentState == thisState)
            {
                thisState.Exit();
                mCurrentState = null;
                mCurrentStateType = EnumStateType.Default;
            }
            mStateDictionary.Remove(thisState.Type);
            mStateList.Remove(thisState);
        }

        public virtual void Run()
        {
            if (mCurrentState != null)
            {
                mCurrentState.Run();
            }
            if (globalState != null)
            {
                globalState.Run();
            }
        }

        public bool IsCurrentStateEquals(EnumStateType thisStateType)
        {
            if (thisStateType == mCurrentStateType)
            {
                return true;
            }
            return false;
        }

        public void Clear()
        {
            mCurrentState = null;
            mCurrentStateType = EnumStateType.Default;
            globalState = null;
            mStateDictionary.Clear();
            // Nothing is exited here. Neither the current state nor the global state gets an Exit
            // call.
            mStateList.Clear();
        }

        public IState CurrentState
        {
            get
            {
                return mCurrentState;
            }
        }

        public void ClearCurrentState()
        {
            mCurrentStateType = EnumStateType.Default;
            mCurrentState = null;
        }


        protected void AddState(EnumStateType stateType, IState state)
        {
            // Dictionary.Add throws on a type that is already registered. Setting Type lets
            // RemoveState and LoopState find the state again.
            mStateDictionary.Add(stateType, state);
            state.Type = stateType;
            mStateList.Add(state);
        }

        public void LoopState()
        {
            // List order sets priority. The first eligible state wins, and because of the break at
            // most one state runs per call.
            for (int i = 0; i < mStateList.Count; i++)
            {
                var state = mStateList[i];
                if (state.IsUnderCondition())
                {
                    if (mCurrentStateType != state.Type)
                    {
                        ChangeState(mStateList[i].Type);
                    }
                    // Run is called even when the state did not change. It also runs the global
                    // state, but only when some listed state qualified.
                    Run();
                    break;
                }
            }
        }
    }
}
