/*
 * Torpedo-plane state machine: the constructor binds the unit, and Init registers six states by
 * type. DiveAttack and ReadyToDive get the same 15 degree forbidAngle, so both use one
 * approach-angle limit.
 */
using UnityEngine;

namespace Game.Battle
{
    public class TorpedoPlaneStateMachine : AirCraftStateMachine
    {
        public TorpedoPlaneStateMachine(AircraftController unit)
        {
            SetUnit(unit);
        }

        protected override void Init()
        {
            float forbidAngle = 15f;
            AddState(Game.StateMachine.EnumStateType.TakeOff, new TakeOff());
            DiveAttack diveAttack = new DiveAttack();
            diveAttack.forbidAngle = forbidAngle;
            AddState(Game.StateMachine.EnumStateType.DiveAttack, diveAttack);
            ReadyToDive readyToDive = new ReadyToDive();
            readyToDive.forbidAngle = forbidAngle;
            AddState(Game.StateMachine.EnumStateType.ReadyToDive, readyToDive);
            AddState(Game.StateMachine.EnumStateType.MoveToDivePos, new MoveToDivePos());
            AddState(Game.StateMachine.EnumStateType.Idle, new Idle());
            AddState(Game.StateMachine.EnumStateType.Return, new Return());
        }
    }
}
