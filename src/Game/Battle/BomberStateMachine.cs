/*
 * Bomber state machine: registers take-off, the dive sequence (move to dive position, ready to
 * dive, dive attack), idle and return states; the constructor then hands the bomber's
 * AircraftController to each registered state through the base class's SetUnit.
 */
using Game.StateMachine;
using UnityEngine;

namespace Game.Battle
{
    public class BomberStateMachine : AirCraftStateMachine
    {
        public BomberStateMachine(AircraftController unit)
        {
            SetUnit(unit);
        }

        protected override void Init()
        {
            //出击
            AddState(EnumStateType.TakeOff, new TakeOff());
            //俯冲
            AddState(EnumStateType.DiveAttack, new DiveAttack());
            //准备俯冲
            AddState(EnumStateType.ReadyToDive, new ReadyToDive());
            //移动至俯冲位置
            AddState(EnumStateType.MoveToDivePos, new MoveToDivePos());
            //待机
            AddState(EnumStateType.Idle, new Idle());
            //返回
            AddState(EnumStateType.Return, new Return());
        }
    }
}
