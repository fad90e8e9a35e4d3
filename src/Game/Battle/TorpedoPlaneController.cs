/*
 * Launches a torpedo that runs flat on the y = 0 plane from under the plane toward the given
 * point. Travel time is derived from 1.5 times the range. Unlike the bomber, no attack command is
 * queued here; the torpedo is handed to BattleTool.GenerateDetectorBullet.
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
    /// 鱼雷机控制器
    /// </summary>
    public class TorpedoPlaneController : AircraftController
    {
        public TorpedoPlaneController(WeaponProfile weapon) : base(weapon)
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
                return (int)(Controller.TorpedoPower * mWeapon.WeaponEffect);
            }
        }

        public override void Fire(Vector3 pos = new Vector3())
        {
            GameObject bullet = GenerateBulletModel(airplaneModel.transform.position);
            // Aim uses only x and z of pos and the plane's position, so the torpedo heads level
            // even though the plane flies above the water.
            Vector3 hitPos = new Vector3(pos.x, 0, pos.z);
            Vector3 srcPos = new Vector3(unitTransform.position.x, 0, unitTransform.position.z);
            Vector3 dir = hitPos - srcPos;
            Quaternion rot = Quaternion.LookRotation(dir);
            bullet.transform.position = new Vector3(bullet.transform.position.x, 0, bullet.transform.position.z);
            bullet.transform.rotation = rot;
            float dis = Range * 1.5f;
            // E.g. Range 100 and bulletSpeed 50 give a 150-unit run of 3 s; the projectile is
            // animated for 1.25 times that, 3.75 s.
            float deleyTime = dis / bulletConfig.bulletSpeed;
            BattleTool.GenerateDetectorBullet(this, bullet.transform);
            BattleTool.BulletFly(false, bullet.transform, deleyTime * 1.25f, bulletConfig, false, false);
            AmmoNum--;
        }
    }
}
