/*
 * Anti-air behaviour on top of the shared weapon controller. Shoot asks BattleTool whether the
 * shot hits, then GetHitPos picks an aim point near the target. ShootBullet then schedules the hit
 * effect and the damage after the bullet's flight time.
 */
using Game.Config;
using UnityEngine;

namespace Game.Battle
{
    public class AntiAirController : WeaponControllerBase
    {
        public AntiAirController(WeaponProfile weapon) : base(weapon)
        {
        }

        protected override void FindTarget()
        {
            base.FindTarget();
        }

        protected override bool IsCanFire()
        {
            return base.IsCanFire();
        }

        /// <summary>
        /// Weapons on a ShipController skip the angle check here, and IsNeedRotate keeps them from
        /// turning, so they can fire in any direction.
        /// </summary>
        protected override bool IsInAngle()
        {
            if (this.Controller is ShipController)
                return true;
            return base.IsInAngle();
        }

        protected override bool IsNeedRotate
        {
            get
            {
                if (this.Controller is ShipController)
                    return false;
                return true;
            }
        }


        public override int Damage
        {
            get
            {
                // The product is truncated to an integer, e.g. power 45 with effect 1.5 gives 67.
                return (int) (Controller.AntiAirPower * mProfile.WeaponEffect);
            }
        }

        protected override void SpawnFireEffect()
        {
            GameObject fxGo = GenerateFx();
            BattleTool.DelayRecycleObj(fxGo, fxGo.name, 3f);
        }


        protected override void Shoot()
        {
            bool isHit = BattleTool.IsHit(target, this);
            Vector3 hitPos = GetHitPos(isHit);
            ShootBullet(hitPos, isHit);
        }

        protected override Vector3 GetHitPos(bool isHit)
        {
            if (isHit)
            {
                // A hit leads the target along its facing by twice its current speed, e.g. speed 3
                // puts the aim point 6 units ahead.
                return target.Position + target.UnitTransform.forward * 2f * target.CurrentSpeed;
            }
            else
            {
                // A miss lands at a random whole-degree heading with an integer offset of 0 to 4
                // around the target, because the integer Range excludes its upper bound.
                int randomAngle = Random.Range(0, 360);
                int randomSpeed = Random.Range(0, 5);
                return target.Position +
                       Quaternion.Euler(0, randomAngle, 0) * target.UnitTransform.forward * randomSpeed;
            }
        }

        protected override void ShootBullet(Vector3 hitPos, bool isHit = false)
        {
            float dist = Vector3.Distance(mAxis.position, hitPos);
            // Flight time, e.g. 60 units at bullet speed 30 gives 2 s, which both the hit effect
            // and AttackTarget use as their delay.
            float time = dist / bulletConfig.bulletSpeed;


            BattleEffect.SpawnHitEffect(time, isHit, hitPos, bulletConfig);

            AttackTarget(time, target, isHit);
        }
    }
}
