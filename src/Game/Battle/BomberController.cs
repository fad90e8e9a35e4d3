/*
 * Drops projectiles at the current Target: each Fire resolves hit or miss up front and picks an
 * impact point. It then schedules damage for the same moment the projectile arrives. Damage scales
 * the launching unit's gun power by the weapon effect.
 */
namespace Game.Battle
{
    using Config;
    using DG.Tweening;
    using Event;
    using Game.Command;
    using Pool;
    using Summoner;
    using StateMachine;
    using System;
    using UnityEngine;
    using Random = UnityEngine.Random;

    /// <summary>
    /// 轰炸机控制器（投弹型）
    /// </summary>
    public class BomberController : AircraftController
    {
        public BomberController(WeaponProfile weapon) : base(weapon)
        {
        }

        public override float BulletSpeed
        {
            get
            {
                return bulletConfig.bulletSpeed;
            }
        }

        public override int Damage
        {
            get
            {
                return (int)(Controller.GunPower * mWeapon.WeaponEffect);
            }
        }

        public override void Fire(Vector3 pos = new Vector3())
        {
            // Needs a non-null Target, which Update keeps only while ammo remains.
            GameObject bullet = GenerateBulletModel(airplaneModel.transform.position);
            bool isHit = BattleTool.IsHit(Target, this);
            Vector3 hitPos = GetHitPos(isHit);
            bullet.transform.LookAt(hitPos);
            float dis = Vector3.Distance(hitPos, airplaneModel.transform.position);
            // Flight time is distance over speed, e.g. 30 units at bulletSpeed 60 gives 0.5 s; the
            // projectile animation and the queued attack both use this delay.
            float deleyTime = dis / bulletConfig.bulletSpeed;
            BattleTool.BulletFly(false, bullet.transform, deleyTime, bulletConfig, isHit);
            AttackTarget(deleyTime, Target, isHit);
            AmmoNum--;       
        }
    }
}
