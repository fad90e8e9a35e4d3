/*
 * Ship state that drives the unit to its AssignPoint at SpeedLimit. isMove is set true in OnEnter
 * and cleared by the reachTarget handler, which is attached on enter and removed on exit; the
 * precondition simply reads that flag.
 */
using Game.Battle;
using Game.Config;
using Game.Event;
using Game.StateMachine;
using UnityEngine;
using UnityEngine.AI;

namespace Game.Battle
{
    public class MoveToAssignPoint : ShipUnitState
    {
        bool isMove;
        public MoveToAssignPoint()
        {
        }

        protected override void OnEnter()
        {
            isMove = true;
            mUnit.CurrentSpeed = mUnit.SpeedLimit;
            mUnit.reachTarget += OnPathComplete;
            mUnit.SetDestination(mUnit.AssignPoint);
        }

        protected override void OnExit()
        {
            mUnit.reachTarget -= OnPathComplete;
        }

        protected override void OnRun()
        {

        }

        protected override bool IsUnderPreCondition()
        {
            return isMove;
        }

        void OnPathComplete(IUnitController unit)
        {
            isMove = false;
        }
    }
}
