/*
 * A fighter that fires at most once per FireRate seconds of battle time, and only when the target
 * lies within 110 degrees of its nose. Each shot queues damage almost at once and flashes a muzzle
 * effect on each active muzzle found in Start.
 */
using Game.Config;
using Game.Event;
using Summoner;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Battle
{
    public class FighterController : AircraftController
    {
        protected List<Transform> firePos = new List<Transform>();

        /// <summary>
        /// Battle time of the last shot; 0 lets the first shot go as soon as battle time reaches
        /// FireRate.
        /// </summary>
        private float lastFireTime = 0;

        public FighterController(WeaponProfile weapon) : base(weapon)
        {
        }

        public override float BulletSpeed => bulletConfig.bulletSpeed;

        protected override float RotateSpeed
        {
            get
            {
                // Turns 1.2 times as fast as the base rate of 1, so fighters track targets more
                // tightly.
                return 1.2f;
            }
        }

        public override float MaxSpeed
        {
            get
            {
                if (maxSpeed == 0)
                {
                    // Fighters read their own "ConstFighter" speed cap, with 0 again meaning not
                    // yet loaded.
                    maxSpeed = DataCenter.Instance.GetConfigData<ConstConfig>("ConstFighter").value;
                }
                return maxSpeed;
            }
        }

        public override int Damage
        {
            get
            {
                return (int)(Controller.AntiAirPower * mWeapon.WeaponEffect);
            }
        }

        public override void Start()
        {
            // The base Start must run first because it creates airplaneModel, whose two named
            // muzzle children are looked up here.
            base.Start();
            firePos.Clear();
            firePos.Add(airplaneModel.transform.Find(airplaneModel.name).Find("arms_001"));
            firePos.Add(airplaneModel.transform.Find(airplaneModel.name).Find("arms_002"));
        }

        public override void Fire(Vector3 pos = new Vector3())
        {
            if (AmmoNum <= 0)
            {
                return;
            }
            // Rate gate, e.g. FireRate 0.5 with the last shot at 10.0: at 10.4 nothing happens,
            // and at 10.5 it fires.
            if (TimeManager.Instance.BattleTime - lastFireTime >= mWeapon.FireRate)
            {
                float angle = Vector3.Angle(Target.Position - Position, unitTransform.forward);
                // An out-of-cone target returns before ammo or the timer change, so the shot can
                // come on a later frame.
                if (angle > 110)
                {
                    return;
                }
                lastFireTime = TimeManager.Instance.BattleTime;
                AmmoNum--;
                bool isHit = BattleTool.IsHit(Target, this);
                // The near-zero delay applies damage almost immediately, since no projectile
                // flies.
                AttackTarget(0.01f, Target, isHit);
                for (int i = 0; i < firePos.Count; i++)
                {
                    // Inactive muzzles are skipped, so only visible guns flash.
                    if (firePos[i].gameObject.activeSelf == false)
                    {
                        continue;
                    }
                    GameObject fx = GenerateFx();
                    fx.transform.SetParent(firePos[i]);
                    fx.transform.localScale = Vector3.one;
                    fx.transform.localEulerAngles = Vector3.zero;
                    fx.transform.localPosition = Vector3.zero;
                    BattleTool.DelayRecycleObj(fx, fx.name, 1f, false);
                }
            }
        }

        /// <summary>
        /// 生成枪口特效
        /// </summary>
        protected GameObject GenerateFx()
        {
            List<string> models = bulletConfig.ResourcePathList;
            // The muzzle effect is the fourth resource path; naming the instance after it gives
            // DelayRecycleObj the key to return it after 1 s.
            GameObject gameobj = AssetManager.LoadGameObjectPooledSync(models[3], true);
            gameobj.name = models[3];
            BattleBulletVoiceInfo info = BattleBulletVoiceInfo.Instance.GetBattleBulletVoiceInfo(gameobj, bulletConfig, false);
            EventCenter.Instance.SendEvent(EnumEventType.NoHitEffect, info);
            return gameobj;
        }
    }
}
