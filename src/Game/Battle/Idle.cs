/*
 * Aircraft idle state, allowed while ammunition remains: once the unit's 2D position lies more
 * than 20 units from the origin (squared length above 400), the unit is turned back toward the
 * origin.
 */
using UnityEngine;
namespace Game.Battle
{
    public class Idle : AirCraftUnitState
    {
        public Idle()
        {

        }

        protected override void OnEnter()
        {
        }

        protected override void OnExit()
        {
           
        }

        protected override void OnRun()
        {
            if (mUnit.Position2D.sqrMagnitude>400)
            {
                mUnit.AdjustHorizonDirection(Vector3.zero);
            }
        }

        protected override bool IsUnderPreCondition()
        {
            if (mUnit.AmmoNum > 0)
            {
                return true;
            }
            return false;
        }
    }
}
