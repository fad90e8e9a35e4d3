/*
 * Ship state that fires when the unit nears the field edge and sends it toward the point
 * BattleTool.GetPointOnNavMesh gives for the world origin.
 */
using Game.Battle;
using Game.Config;
using Game.Event;
using Game.StateMachine;
using UnityEngine;
using UnityEngine.AI;

namespace Game.Battle
{
    public class AvoidBorder : ShipUnitState
    {
        public AvoidBorder()
        {

        }

        protected override void OnEnter()
        {
            Vector3 distance = Vector3.zero;
            Vector3 assemblyPoint = BattleTool.GetPointOnNavMesh(distance);
            mUnit.SetDestination(assemblyPoint);
        }

        protected override void OnExit()
        {

        }

        protected override void OnRun()
        {

        }

        protected override bool IsUnderPreCondition()
        {
            Vector2 pos = mUnit.Position2D;
            // Fires once either coordinate passes 80% of FieldLimit on that axis; absolute values
            // are checked, so with FieldLimit.x of 100 an x of -81 qualifies.
            if (Mathf.Abs(pos.x) > BattleTool.Controller.FieldLimit.x * 0.8f)
            {
                return true;
            }
            if (Mathf.Abs(pos.y) > BattleTool.Controller.FieldLimit.y * 0.8f)
            {
                return true;
            }

            return false;
        }
    }
}
