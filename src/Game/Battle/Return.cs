/*
 * Aircraft state that flies the plane back to mUnit.Controller at MaxSpeed for a 5 second duration
 * and recycles the plane in OnExit. OnRun first levels out a nose-up pitch, then steers
 * horizontally toward the controller and, within 20 units in 2D, blends the pitch toward it. The
 * state ends once the plane drops below height 0.5 or the controller is dead.
 */
using UnityEngine;

namespace Game.Battle
{
    public class Return : AirCraftUnitState
    {
        private float takeOffSpeed = 20;
        private float rotateSpeed = 1f;
        public Return()
        {
        }

        protected override void OnEnter()
        {
            durationTime = 5;
            mUnit.CurrentSpeed = mUnit.MaxSpeed;
        }

        protected override void OnExit()
        {
            mUnit.Recycle();
        }

        protected override void OnRun()
        {
            // Euler x between 270 and 360 is a nose-up pitch in Unity; it rises toward 360 by at
            // most takeOffSpeed degrees per second, so the plane levels out before anything else.
            if (mUnit.UnitTransform.eulerAngles.x > 270f && mUnit.UnitTransform.eulerAngles.x < 360f)
            {
                float angle = Mathf.Min(360f - mUnit.UnitTransform.eulerAngles.x,
                    takeOffSpeed * TimeManager.DeltaTime);
                mUnit.UnitTransform.eulerAngles = new Vector3(mUnit.UnitTransform.eulerAngles.x + angle,
                    mUnit.UnitTransform.eulerAngles.y,
                    mUnit.UnitTransform.eulerAngles.z);
            }
            else
            {
                // Below height 0.5 the plane counts as arrived and the state ends.
                if (mUnit.UnitTransform.position.y < 0.5f)
                {
                    Exit();
                    return;
                }
                if (mUnit.Controller.CurrentHp > 0)
                {
                    Vector2 unitPos = mUnit.Position2D;
                    Vector2 targetPos = mUnit.Controller.Position2D;

                    Vector3 distance = mUnit.Controller.Position - mUnit.Position;
                    mUnit.AdjustHorizonDirection(mUnit.Controller.Position);
                    // 400 is 20 squared, so the pitch blend starts within 20 units of the
                    // controller in 2D.
                    if (Vector3.SqrMagnitude(unitPos - targetPos) <= 400f)
                    {
                        Quaternion rot = Quaternion.LookRotation(distance);

                        float rotationForward = mUnit.UnitTransform.eulerAngles.x;
                        mUnit.UnitTransform.eulerAngles = new Vector3(
                            Mathf.Lerp(rotationForward, rot.eulerAngles.x, TimeManager.DeltaTime *
                                                                           rotateSpeed), mUnit.UnitTransform.eulerAngles.y,
                            mUnit.UnitTransform.eulerAngles.z);
                    }
                }
                else
                {
                    Exit();
                }
            }
        }

        protected override bool IsUnderPreCondition()
        {
            // Eligible while the controller lives and the plane is more than 1 unit away, or, with
            // the controller dead, while the plane is still strictly inside FieldLimit on both
            // axes.
            if (mUnit.Controller.CurrentHp > 0 && Vector3.SqrMagnitude(mUnit.Position - mUnit.Controller.Position) > 1)
            {
                return true;
            }
            else if(mUnit.Controller.CurrentHp <= 0)
            {
                Vector2 pos = mUnit.Position2D;
                if (Mathf.Abs(pos.x) < Mathf.Abs(BattleTool.Controller.FieldLimit.x) &&
                    Mathf.Abs(pos.y) < Mathf.Abs(BattleTool.Controller.FieldLimit.y))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
