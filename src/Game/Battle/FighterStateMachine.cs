/*
 * Fighter state machine: registers take-off, attack, follow-target, idle and return states; the
 * constructor then hands the same AircraftController to each registered state through the base
 * class's SetUnit.
 */
using Game.StateMachine;
using UnityEngine;

namespace Game.Battle
{
    public class FighterStateMachine : AirCraftStateMachine
    {
        public FighterStateMachine(AircraftController unit)
        {
            SetUnit(unit);
        }

        protected override void Init()
        {
            //出击
            AddState(EnumStateType.TakeOff, new TakeOff());
            //飞机自动攻击状态
            AddState(EnumStateType.FighterAttack, new FighterAttack());
            //跟随目标飞行
            AddState(EnumStateType.FollowTarget, new FollowTarget());
            //待机
            AddState(EnumStateType.Idle, new Idle());
            //返回
            AddState(EnumStateType.Return, new Return());
        }
    }
}
