/*
 * Carrier ship state machine with a small state set: border avoidance, moving to an assigned
 * point, evading and stopping. The constructor passes one ShipController to every registered state
 * through its own SetUnit, which casts each state to ShipUnitState.
 */
using Game.StateMachine;
using UnityEngine;

namespace Game.Battle
{
    public class CVStateMachine : StateMachineBase
    {
        public CVStateMachine(ShipController unit)
        {
            SetUnit(unit);
        }
        /// <summary>
        /// 主做初始化状态
        /// </summary>
        protected override void Init()
        {
            //规避
            AddState(EnumStateType.AvoidBorder, new AvoidBorder());
            //移动到指定点
            AddState(EnumStateType.MoveToAssignPoint, new MoveToAssignPoint());
            //避战
            AddState(EnumStateType.Evade, new Evade());
            //待机
            AddState(EnumStateType.Stop, new Stop());
        }

        private void SetUnit(ShipController unit)
        {
            foreach (ShipUnitState state in mStateDictionary.Values)
            {
                state.SetUnit(unit);
            }
        }
    }
}
