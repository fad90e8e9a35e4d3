/*
 * Steers a bomber horizontally toward a point ahead of and beside a moving target, or straight at
 * a stopped one, while it has ammunition and a living target.
 */
using UnityEngine;
namespace Game.Battle
{
    public class MoveToDivePos : AirCraftUnitState
    {
        public MoveToDivePos()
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
                // The sign of this dot product chooses the side; Mathf.Sign returns 1 for 0, so a
                // zero result picks the positive side.
                float dot = Vector3.Dot(mUnit.Position2D, mUnit.Target.UnitTransform.right);

                Vector3 targetPos = Vector3.zero;//目标点
                // A moving target is approached at a point 1.4 × Range along its forward
                // direction, turned 35 degrees toward the chosen side; with Range 10 that is 14
                // units from the target.
                if (mUnit.Target.CurrentSpeed > 0)
                {
                    //目标正在移动竖直俯冲
                    targetPos = mUnit.Target.Position + Quaternion.Euler(0, 35 * Mathf.Sign(dot), 0) * mUnit.Target.UnitTransform.forward * mUnit.Range * 1.4f;
                }
                else
                {
                    targetPos = mUnit.Target.Position;
                }
                mUnit.AdjustHorizonDirection(targetPos);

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
