/*
 * Drives a laser weapon: each shot spawns a pooled laser model at the fire position, points its
 * end at the target, recycles it after two seconds and calls AttackTarget with 0.1. Damage scales
 * the unit's gun power by the weapon effect.
 */
using Game.Event;
using Game.UI;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Battle
{
	//激光枪
	public class LaserGunController : WeaponControllerBase
	{
		private GameObject _laserObj;
		private float _interal;

		public LaserGunController(WeaponProfile weapon) : base(weapon)
		{
		}

		//伤害
		public override int Damage {
			get {
				return (int)(Controller.GunPower * mProfile.WeaponEffect);
			}
		}

		/// <summary>
		/// On ships, only the main slot rotates and must pass the angle test, and other ship slots
		/// fire at any angle; non-ship units always rotate.
		/// </summary>
		protected override bool IsNeedRotate {
			get {
				if (Controller is ShipController) {
					if (mProfile.Slot.IsMain)
						return true;
					else
						return false;
				} else
					return true;
			}
		}

		protected override bool IsInAngle() {
			if (Controller is ShipController && !mProfile.Slot.IsMain) {
				return true;
			}
			return base.IsInAngle ();
		}

		protected override void ShootBullet(Vector3 hitPos, bool isHit = false)
		{
			if (target == null)
				return;
			
			_laserObj = GenerateLaserModel ();
			LaserEndBehaviour laserEnd = _laserObj.GetComponent<LaserEndBehaviour> ();
			laserEnd.SetTarget (target.UnitTransform);
			BattleTool.DelayRecycleObj (_laserObj, _laserObj.name, 2f);
			AttackTarget (0.1f, target);
		}

		private GameObject GenerateLaserModel()
		{
			List<string> bullets = bulletConfig.ResourcePathList;
			// Only the first resource path is used, and the object is renamed to that path, which
			// the recycle call later receives as its name.
			var _laserObj = Summoner.AssetManager.LoadGameObjectPooledSync(bullets [0], true);
			_laserObj.name = bullets[0];
			_laserObj.transform.SetParent (firePos);
			_laserObj.transform.localScale = Vector3.one;
			_laserObj.transform.localPosition = Vector3.zero;
			CommonFunction.ClearTrail (_laserObj.transform);
			BattleBulletVoiceInfo voiceInfo = BattleBulletVoiceInfo.Instance.GetBattleBulletVoiceInfo (_laserObj, bulletConfig);
			Singleton<EventCenter>.Instance.SendEvent (EnumEventType.FireVoice, voiceInfo);
			return _laserObj;
		}
	}
}
