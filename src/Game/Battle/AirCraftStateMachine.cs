/*
 * Base state machine for aircraft units: SetUnit gives the same AircraftController to every state
 * already in mStateDictionary, and each stored state must be an AirCraftUnitState or the cast
 * throws.
 */
using UnityEngine;
using Game.StateMachine;
using Game.Shape;

namespace Game.Battle
{
    /// <summary>
    /// 飞机状态机
    /// </summary>
    public abstract class AirCraftStateMachine : StateMachineBase
    {
        protected AirCraftStateMachine()
        {
        }

        protected void SetUnit(AircraftController unit)
        {
            foreach (AirCraftUnitState state in mStateDictionary.Values)
            {
                state.SetUnit(unit);
            }
        }

        public override void Run()
        {
            base.Run();

        }
    }
}
