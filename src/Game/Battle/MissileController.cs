/*
 * Fires missiles along a track file picked at random for each shot. Each missile is stored by
 * instance ID and moved by the tracker's progress callback. On completion it damages the current
 * target, spawns a hit effect and is recycled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Battle{
	//小导弹
	public class MissileController : WeaponControllerBase
	{
		private Dictionary<int, GameObject> _id2missile = new Dictionary<int, GameObject>();

		public MissileController () { }

		public override int Damage {
			get {
				return (int)(Controller.GunPower * mProfile.WeaponEffect);
			}
		}

		protected override bool IsInAngle () {
			return true;
		}

		protected override void ShootBullet(Vector3 hitPos, bool isHit = false)
		{
			if (target == null)
				return;

			GameObject go = GenerateBulletModel ();
			_id2missile [go.GetInstanceID ()] = go;
			
			// Random.Range with int bounds excludes the upper bound, so a list of 4 entries yields
			// indices 0 to 3.
			bulletConfig.missileTrack = "missileTrack" + bulletConfig.MissileTrackList [UnityEngine.Random.Range(0, bulletConfig.MissileTrackList.Count)];
			var missileTrackData = Summoner.AssetManager.LoadConfigSync (bulletConfig.missileTrack, ".txt");
			Summoner.MissileTrackerMgr.CreateMisslieTracker (go.GetInstanceID(), firePos.position, target.UnitTransform,missileTrackData , FireRate, OnProcess, OnCompleted);
		}

		void OnProcess(int id, float process){
			if (_id2missile.ContainsKey (id)) {
				_id2missile [id].transform.position = Summoner.MissileTrackerMgr.GetTrackerPosition (id, process);
				_id2missile [id].transform.rotation = Summoner.MissileTrackerMgr.GetTrackerRotation (id, process ,Vector3.up);
			}
		}

		void OnCompleted (int id)
		{
			// IDs missing from the dictionary are ignored, so a completion reported twice for one
			// missile produces only one hit.
			if (_id2missile.ContainsKey (id)) {
				AttackTarget (0.0f, target);

				BattleEffect.SpawnHitEffect (0f, true, _id2missile[id].transform.position, bulletConfig, null, default(Quaternion));
				BattleTool.DelayRecycleObj (_id2missile [id], _id2missile [id].name);

				_id2missile [id] = null;
				_id2missile.Remove (id);
			}
		}
	}
}
