/*
 * Aircraft chase state: allowed while the unit has ammunition and a living target; each tick it
 * turns the unit horizontally toward the target's current position, with no lead and no firing.
 */
using UnityEngine;
namespace Game.Battle
{
    /// <summary>
    /// 追踪目标
    /// </summary>
    public class FollowTarget : AirCraftUnitState
    {

        public FollowTarget()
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
            if (mUnit.Target != null && mUnit.Target.CurrentHp > 0)
            {
                mUnit.AdjustHorizonDirection(mUnit.Target.Position);
            }
        }

        protected override bool IsUnderPreCondition()
        {
            if (mUnit.Target != null && mUnit.Target.CurrentHp > 0 && mUnit.AmmoNum > 0)
            {
                return true;
            }
            return false;
        }
    }
}
