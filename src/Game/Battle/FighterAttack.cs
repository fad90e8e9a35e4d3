/*
 * Fighter attack state: while an armed fighter has a living target within range, measured in 2D,
 * each tick turns it horizontally toward the target and calls Fire with a zero vector.
 */
using UnityEngine;
namespace Game.Battle
{
    /// <summary>
    /// 战斗机攻击的状态
    /// </summary>
    public class FighterAttack : AirCraftUnitState
    {
        private Vector3 hitPos;
        public FighterAttack()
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
            // Reads Target without a null check and relies on IsUnderPreCondition having required
            // a living target.
            hitPos = mUnit.Target.Position;
            mUnit.AdjustHorizonDirection(hitPos);
            mUnit.Fire(new Vector3());
        }

        protected override bool IsUnderPreCondition()
        {
            if (mUnit.Target != null && mUnit.Target.CurrentHp > 0 && mUnit.AmmoNum > 0)
            {
                float disSqrt = Vector2.SqrMagnitude(mUnit.Target.Position2D - mUnit.Position2D);
                if (disSqrt <= mUnit.Range * mUnit.Range)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
