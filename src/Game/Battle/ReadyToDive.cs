/*
 * Aircraft state that keeps the plane turning toward a living target while it holds ammo and is
 * close enough to dive. Eligibility measures the offset from the target at the target's own height
 * and rejects approaches nearly along or against a moving target's heading.
 */
using DG.Tweening;
using UnityEngine;

namespace Game.Battle
{
    public class ReadyToDive : AirCraftUnitState
    {
        public float forbidAngle;//俯冲禁用范围
        public ReadyToDive()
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
                Vector3 distance = new Vector3(mUnit.Position.x, mUnit.Target.UnitTransform.position.y, mUnit.Position.z) -
                    mUnit.Target.Position;
                if (mUnit.Target.CurrentSpeed > 0)
                {
                    // With forbidAngle 15, angles under 15 or over 165 degrees between the
                    // target's heading and the offset are rejected; a target with no speed skips
                    // this test.
                    float angle = Vector3.Angle(mUnit.Target.UnitTransform.forward, distance);
                    if (angle < forbidAngle || angle > (180f - forbidAngle))
                    {
                        return false;
                    }
                }

                float dis = Vector3.SqrMagnitude(distance);
                // 2.25 is 1.5 squared, so the plane qualifies within 1.5 times Range.
                if (dis <= (mUnit.Range * mUnit.Range * 2.25f))
                {
                    return true;
                }
            }

            return false;
        }
    }

}
