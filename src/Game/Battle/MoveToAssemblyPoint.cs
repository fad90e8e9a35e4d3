/*
 * Leader ship state that sends the unit to its team's assembly point, mapping the stored 2D point
 * (x, y) to world (x, 0, y). It subscribes to reachTarget on enter and unsubscribes on exit; the
 * first arrival clears isMoving, after which IsUnderPreCondition stays false for this instance.
 */
using Game.Battle;
using Game.Config;
using Game.Event;
using Game.StateMachine;
using UnityEngine;
using UnityEngine.AI;

namespace Game.Battle
{
    public class MoveToAssemblyPoint : ShipUnitState
    {
        private bool isMoving = true;
        public MoveToAssemblyPoint()
        {

        }

        protected override void OnEnter()
        {
            Vector2 target = BattleTool.Controller.AssemblyPoint[mUnit.TeamID];
            mUnit.SetDestination(new Vector3(target.x, 0, target.y));
            mUnit.reachTarget += OnPathComplete;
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
            return mUnit.IsLeader && isMoving;
        }

        void OnPathComplete(IUnitController unit)
        {
            isMoving = false;
        }
    }
}
