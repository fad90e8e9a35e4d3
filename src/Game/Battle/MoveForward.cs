/*
 * Ship state that sets speed to SpeedLimit and, for a 0.5 second duration, sends the unit to the
 * navmesh point for a spot 20 units along its forward direction.
 */
using Game.Battle;
using Game.Config;
using Game.Event;
using Game.StateMachine;
using UnityEngine;
using UnityEngine.AI;

namespace Game.Battle
{
    public class MoveForward : ShipUnitState
    {
        public MoveForward()
        {

        }

        protected override void OnEnter()
        {
            durationTime = 0.5f;
            mUnit.CurrentSpeed = mUnit.SpeedLimit;
            Move();
        }

        protected void Move()
        {
            Vector3 distance = mUnit.UnitTransform.forward * 20f;
            Vector3 target = mUnit.Position + distance;
            Vector3 endPoint = BattleTool.GetPointOnNavMesh(target);
            mUnit.SetDestination(endPoint);
        }

        protected override void OnExit()
        {
        }

        protected override void OnRun()
        {

        }

        protected override bool IsUnderPreCondition()
        {
            // Always true, so eligibility never blocks this state.
            return true;
        }
    }
}
