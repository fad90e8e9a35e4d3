/*
 * Bomber dive attack, run once per tick in height bands. Above height 5 before firing, the bomber
 * slows to half speed, turns toward the predicted hit point and raises eulerAngles.x toward 45. At
 * height 5 or below it winds the angle back to level, fires once and sets the angle just under
 * 360. Above 5 again after firing, it returns to full speed and levels out. isAttacked, reset on
 * entry, separates the approach from the climb-out.
 */
using UnityEngine;

namespace Game.Battle
{
    /// <summary>
    /// 轰炸机俯冲状态
    /// </summary>
    public class DiveAttack : AirCraftUnitState
    {
        /// <summary>
        /// True once the single shot of this dive has been fired.
        /// </summary>
        private bool isAttacked;
        /// <summary>
        /// Half-width in degrees of the nose and tail cones that block entry against a moving
        /// target; at 0 no angle is blocked.
        /// </summary>
        public float forbidAngle = 0;

        /// <summary>
        /// Pitch rate in degrees per second; with a DeltaTime of 0.02 each tick turns at most 0.6
        /// degrees, so reaching 45 from level takes 75 ticks.
        /// </summary>
        private float takeOffSpeed = 30;

        public DiveAttack()
        {

        }

        protected override void OnEnter()
        {
            durationTime = 6f;
            isAttacked = false;
        }

        protected override void OnExit()
        {
            mUnit.UnitTransform.eulerAngles = new Vector3(0, mUnit.UnitTransform.eulerAngles.y, mUnit.UnitTransform.eulerAngles.z);
        }

        protected override void OnRun()
        {
            if (mUnit.Target != null && mUnit.Target.CurrentHp > 0)
            {
                Vector3 targetPos = BattleTool.GetHitPosition(mUnit.Position, mUnit.Target.UnitTransform, mUnit.BulletSpeed, mUnit.Target.CurrentSpeed);

                if (mUnit.Position.y > 5 && !isAttacked)
                {//俯冲起点到俯冲点
                    mUnit.CurrentSpeed = mUnit.MaxSpeed / 2;
                    mUnit.AdjustHorizonDirection(targetPos);
                    if (mUnit.UnitTransform.eulerAngles.x < 45)
                    {
                        float dif = Mathf.Min(45 - mUnit.UnitTransform.eulerAngles.x, takeOffSpeed * TimeManager.DeltaTime);
                        mUnit.UnitTransform.eulerAngles = new Vector3(mUnit.UnitTransform.eulerAngles.x + dif, mUnit.UnitTransform.eulerAngles.y, mUnit.UnitTransform.eulerAngles.z);
                    }
                }
                else if (mUnit.Position.y <= 5)
                {//俯冲阶段
                    mUnit.AdjustHorizonDirection(targetPos);
                    // eulerAngles.x reads back in the range 0 to 360, so values below 180 are
                    // wound back toward 0 and values above 315 are wound down toward 315; values
                    // between 180 and 315 are left alone.
                    if (mUnit.UnitTransform.eulerAngles.x < 180)
                    {
                        float dif = Mathf.Min(mUnit.UnitTransform.eulerAngles.x, takeOffSpeed * TimeManager.DeltaTime);
                        mUnit.UnitTransform.eulerAngles = new Vector3(mUnit.UnitTransform.eulerAngles.x - dif, mUnit.UnitTransform.eulerAngles.y, mUnit.UnitTransform.eulerAngles.z);
                    }
                    else if (mUnit.UnitTransform.eulerAngles.x > 315)
                    {
                        float dif = Mathf.Min(mUnit.UnitTransform.eulerAngles.x - 315, takeOffSpeed * TimeManager.DeltaTime);
                        mUnit.UnitTransform.eulerAngles = new Vector3(mUnit.UnitTransform.eulerAngles.x - dif, mUnit.UnitTransform.eulerAngles.y, mUnit.UnitTransform.eulerAngles.z);

                    }

                    // Fires once when the angle is within 0.5 of level, then sets 359.9 so that
                    // later ticks fall in the above-315 branch; if the target died in the meantime
                    // no shot is fired, but the dive still counts as attacked.
                    if (!isAttacked && Mathf.Abs(mUnit.UnitTransform.eulerAngles.x) <= 0.5f)
                    {
                        if (mUnit.Target.CurrentHp > 0)
                        {
                            targetPos = BattleTool.GetHitPosition(mUnit.Position, mUnit.Target.UnitTransform, mUnit.BulletSpeed, mUnit.Target.CurrentSpeed);
                            mUnit.Fire(targetPos);
                            UDebug.DrawLine(mUnit.Position, targetPos, Color.red, 5);
                        }
                        mUnit.UnitTransform.eulerAngles = new Vector3(359.9f, mUnit.UnitTransform.eulerAngles.y, mUnit.UnitTransform.eulerAngles.z);
                        isAttacked = true;
                    }

                }
                else
                {//俯冲结束
                    // The angle climbs back toward 360, which reads as level, only after the shot
                    // and only while it lies between 270 and 360; before the shot this band does
                    // nothing.
                    if (mUnit.UnitTransform.eulerAngles.x > 270 && mUnit.UnitTransform.eulerAngles.x < 360 && isAttacked)
                    {
                        mUnit.CurrentSpeed = mUnit.MaxSpeed;
                        float dif = Mathf.Min(360 - mUnit.UnitTransform.eulerAngles.x, takeOffSpeed * TimeManager.DeltaTime);
                        mUnit.UnitTransform.eulerAngles = new Vector3(mUnit.UnitTransform.eulerAngles.x + dif, mUnit.UnitTransform.eulerAngles.y, mUnit.UnitTransform.eulerAngles.z);
                    }

                }
            }
        }

        protected override bool IsUnderPreCondition()
        {
            if (mUnit.Target != null && mUnit.Target.CurrentHp > 0 && mUnit.AmmoNum > 0)
            {
                Vector3 v = new Vector3(mUnit.Position.x, mUnit.Target.UnitTransform.position.y, mUnit.Position.z) - mUnit.Target.Position;
                if (mUnit.Target.CurrentSpeed > 0)
                {
                    //敌方移动时，俯冲要避开敌方的机尾扫射区
                    float angle = Vector3.Angle(mUnit.Target.UnitTransform.forward, v);
                    // With forbidAngle 30, an offset at 20 or 160 degrees from the target's
                    // forward is refused and one at 90 passes; a stopped target skips this test.
                    if (angle < forbidAngle || angle > 180 - forbidAngle)
                    {
                        return false;
                    }
                }


                float dis = Vector3.SqrMagnitude(v);
                if (dis <= mUnit.Range * mUnit.Range)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
