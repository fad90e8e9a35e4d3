/*
 * Spawns a one-shot hit or miss effect after a delay, sends the hit sound event and schedules the
 * effect's return after 3 seconds. The effect either follows a target transform or sits at a fixed
 * position and rotation.
 */
using System.Collections.Generic;
using Game.Battle;
using Game.Command;
using Game.Event;
using Game.Pool;
using UnityEngine;
using Game.Config;

namespace Game.Command
{
	public class SpwanEffectCommand:CommandBase,IManagedObj
	{
    	private bool isHit;
		private Vector3 hitPos;
		private BulletConfig bulletConfig;
		private string fxName;
		private bool isPlay;
        private Transform followTarget;
            
        private Quaternion rotation = new Quaternion ();

		public SpwanEffectCommand()
		{
		}

		public override void Excute ()
		{
			string effName=null;
			if (bulletConfig!=null) {
				List<string>effs =bulletConfig.ResourcePathList;
				int index=0;
				// Entry 1 of the bullet's resource list is the hit effect and entry 2 the miss
				// effect; with no bullet config, fxName is used.
				if (isHit) {
					index=1;
				}else {
					index=2;
				}
				effName=  effs[index];
			} else if (fxName!=null) {
				effName = fxName;
				}
            // An effect name containing "null" means nothing is spawned and no sound is sent.
            if (effName.Contains("null"))
            {
                return;
            }
			GameObject hitObj = Summoner.AssetManager.LoadGameObjectPooledSync(effName);
            if (followTarget != null)
            {
                // A following effect is attached to the target, starts at its position and has its
                // rotation reset to zero; its scale is left as loaded.
                SkillHitFollowObject script = SkillHitFollowObject.Get(hitObj);
                script.SetTarget(followTarget);
                hitObj.transform.position = followTarget.position;
                hitObj.transform.eulerAngles = Vector3.zero;
            }
            else
            {
                hitObj.transform.position = hitPos;
                hitObj.transform.localScale = Vector3.one;
                hitObj.transform.rotation = rotation;
            }

            BattleBulletVoiceInfo voiceInfo = BattleBulletVoiceInfo.Instance.GetBattleBulletVoiceInfo(hitObj, bulletConfig,isHit);
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.HitVoice, voiceInfo);
            BattleTool.DelayRecycleObj(hitObj, effName, 3);
		}

		public void SetParam (float delay, bool mIsHit, Vector3 mHitPos, BulletConfig mBulletConfig = null,
			string mFxName = null, Quaternion rota = default(Quaternion),Transform followTarget = null)
		{
            DelayTime = delay;

			isHit = mIsHit;
			hitPos = mHitPos;
			bulletConfig = mBulletConfig;
			fxName = mFxName;
			rotation = rota;
            this.followTarget = followTarget;
		}

		public void Reset ()
		{
		}

		public void Recycle ()
		{
			ObjectPool.Instance.Store (this);
		}
	}
}
