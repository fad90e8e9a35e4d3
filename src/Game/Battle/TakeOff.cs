/*
 * Aircraft launch state: the plane waits half a second, detaches from its parent transform,
 * pitches up to 45 degrees nose-up, then levels back out. The sub-phase lives in state, which also
 * drives the precondition: it holds during Up and Down and ends once Fly is reached, when pitch
 * falls within 0 to 5 degrees.
 */
using UnityEngine;

namespace Game.Battle
{
    public class TakeOff : AirCraftUnitState
    {
        enum TakeOffState
        {
            TakeOffState_Up,
            TakeOffState_Down,
            TakeOffState_Fly
        }

        private float takeOffSpeed = 30;
        private float moveTime = 0;
        private TakeOffState state;

        public TakeOff()
        {
        }

        protected override void OnEnter()
        {
            durationTime = 3f;
            moveTime = 0;
            // 359.9 starts just nose-up, so the 0 to 5 degree level check does not switch to Fly
            // on the first rotating tick.
            mUnit.UnitTransform.eulerAngles = new Vector3(359.9f, mUnit.UnitTransform.eulerAngles.y, mUnit.UnitTransform.eulerAngles.z);
            mUnit.CurrentSpeed = mUnit.MaxSpeed;
            state = TakeOffState.TakeOffState_Up;
        }

        protected override void OnExit()
        {
            mUnit.UnitTransform.eulerAngles = new Vector3(0, mUnit.UnitTransform.eulerAngles.y, mUnit.UnitTransform.eulerAngles.z);
        }

        protected override void OnRun()
        {
            moveTime += TimeManager.DeltaTime;
            if (mUnit.UnitTransform.parent != null && moveTime >= 0.5f)
            {
                mUnit.UnitTransform.SetParent(null);
            }
            
            // For the first 0.5 seconds the plane stays attached and unrotated.
            if(moveTime < 0.5f)
            {
                return;
            }

            Vector3 eulerAngle = mUnit.UnitTransform.eulerAngles;
            if (eulerAngle.x >= 0f && eulerAngle.x <= 5f)
            {
                state = TakeOffState.TakeOffState_Fly;
            }
            switch (state)
            {
                case TakeOffState.TakeOffState_Up:
                    // Pitch drops by up to 30 degrees per second and stops exactly at 315; from
                    // 359.9 this takes about 1.5 seconds.
                    float angle = Mathf.Min(eulerAngle.x - 315f,
                      takeOffSpeed * TimeManager.DeltaTime);
                    eulerAngle = new Vector3(eulerAngle.x - angle, eulerAngle.y,
                        eulerAngle.z);
                    if(eulerAngle.x <= 315f)
                    {
                        state = TakeOffState.TakeOffState_Down;
                    }
                    break;
                case TakeOffState.TakeOffState_Down:
                    // Pitch rises back toward 360 at the same rate; 360 reads back as 0, and the
                    // level check then switches to Fly.
                    float angle1 = Mathf.Min(360f - eulerAngle.x,
                        takeOffSpeed * TimeManager.DeltaTime);
                    eulerAngle = new Vector3(eulerAngle.x + angle1, eulerAngle.y,
                        eulerAngle.z);
                    break;
            }

            mUnit.UnitTransform.eulerAngles = eulerAngle;
        }

        protected override bool IsUnderPreCondition()
        {
            switch (state)
            {
                case TakeOffState.TakeOffState_Up:
                    return true;
                case TakeOffState.TakeOffState_Down:
                    return true;
            }
            return false;
        }
    }
}
