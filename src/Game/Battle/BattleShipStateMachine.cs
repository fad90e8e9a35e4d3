/*
 * Registers eight ship movement states, such as assembly, following, border avoidance, the firing
 * approach and patrol, then binds one ShipController to all of them; each state change is also
 * logged with a rich-text color tag.
 */
using Game.StateMachine;
using UnityEngine;

namespace Game.Battle
{
    /// <summary>
    /// 主船状态机，通用
    /// </summary>
    public class BattleShipStateMachine : StateMachineBase
    {
        /// <summary>
        /// SetUnit only reaches states already in mStateDictionary, so the Init registrations must
        /// have run before this body for the states to receive the unit.
        /// </summary>
        public BattleShipStateMachine(ShipController unit)
        {
            SetUnit(unit);
        }
        /// <summary>
        /// 主做初始化状态
        /// </summary>
        protected override void Init()
        {
            //路点状态
            AddState(EnumStateType.MoveToAssemblyPoint, new MoveToAssemblyPoint());
            //跟随状态
            AddState(EnumStateType.FollowLeader, new FollowLeader());
            //规避状态
            AddState(EnumStateType.AvoidBorder, new AvoidBorder());
            //移动到指定点
            AddState(EnumStateType.MoveToAssignPoint, new MoveToAssignPoint());
            //移动到开火点
            AddState(EnumStateType.MoveToFirePoint, new MoveToFirePoint());
            //移动到指定目标
            AddState(EnumStateType.MoveToTarget, new MoveToTarget());
            //待机
            AddState(EnumStateType.Patrol, new Patrol());
            //继续前进
            AddState(EnumStateType.MoveForward, new MoveForward());

        }

        /// <summary>
        /// Each stored state is cast to ShipUnitState, so registering any other state type would
        /// throw here.
        /// </summary>
        private void SetUnit(ShipController unit)
        {
            foreach (ShipUnitState state in mStateDictionary.Values)
            {
                state.SetUnit(unit);
            }
        }

        public override void ChangeState(EnumStateType thisState)
        {
            base.ChangeState(thisState);
            UDebug.Log("<color=#FFFF00FF><<" + thisState + ">></color>");
        }
    }
}
