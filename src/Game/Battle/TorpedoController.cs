/*
 * Fires torpedo volleys. A ship may fire only when the target lies 30 to 150 degrees off its bow.
 * Each torpedo is set flat at sea level and flies along the launcher's heading.
 */
using Game.Event;
using Game.UI;
using UnityEngine;

namespace Game.Battle
{
	//鱼雷
	public class TorpedoController : WeaponControllerBase
	{
		public TorpedoController(WeaponProfile weapon) : base(weapon)
		{
		}

		public int TorpedoWeaponIndex { get; set; }
		public int TorpedoWeaponCount { get; set; }

		protected override bool IsInAngle () {
			if (target == null)
				return false;
			if (Controller is ShipController) {
				float angle = Vector3.Angle (Controller.UnitTransform.forward, target.Position - Controller.UnitTransform.position);
				if (angle >= 30 && angle <= 150)
					return true;
				return false;
			} else
				return true;
		}

		protected override void KeepFire()
		{
			if (!startFire)
				return;
			if (mFireNum > 0 && fireProgress == 0) {
				// The launcher aims only before a volley's first shot, at a predicted intercept
				// point. With integer division, a count of 4 and index 0 gives an offset of (2 -
				// 0) * 3 = 6 degrees, and index 3 gives -3.
				if (mFireNum == GetMaxBoomNum) {
					Vector3 hitPos = BattleTool.GetHitPosition (Controller.Position, target.UnitTransform, bulletConfig.bulletSpeed, target.CurrentSpeed);
					mAxis.LookAt (hitPos);
					mAxis.localEulerAngles = new Vector3 (0, mAxis.localEulerAngles.y + (TorpedoWeaponCount / 2 - TorpedoWeaponIndex) * 3, 0);
				}
				Shoot ();
				mFireNum--;
			}
			if (mFireNum == 0) {
				startFire = false;
			}
			fireProgress += TimeManager.DeltaTime;
			if (fireProgress >= FireRate) {
				fireProgress = 0f;
			}
		}

		protected override void Shoot ()
		{
			SpawnFireEffect();
			SpawnFireAnimation();
			ShootBullet ();
		}

		protected void ShootBullet()
		{
			GameObject go = GenerateBulletModel();
			go.transform.eulerAngles = new Vector3(0, mAxis.eulerAngles.y, 0);
			go.transform.position = new Vector3(go.transform.position.x, 0,go.transform.position.z);
			// Flight time is range divided by speed, so a Horizon of 30 at speed 10 flies for 3
			// seconds.
			float time = Horizon / bulletConfig.bulletSpeed;

			BattleTool.GenerateDetectorBullet (this, go.transform);
			BattleTool.BulletFly(false, go.transform, time, bulletConfig, false);
		}

		public override int Damage {
			get {
				return (int)(Controller.TorpedoPower * mProfile.WeaponEffect);
			}
		}
	}
}
