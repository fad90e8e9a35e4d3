/*
 * Spawns a lasting hit effect and, unless disabled, a matching NLHitBullet collision area that
 * tracks the effect's position and current scale. The first Excute after the delay loads the
 * effect and sizes it. It also schedules the effect's recycling after the HitEffectBehaviour's
 * Duration and extends DurationTime to match. Every Excute then creates or updates the collision
 * bullet. Recycle removes the bullet from the battle controller, pools it, drops the effect
 * reference and stores the command.
 */
using System.Collections.Generic;
using Game.Battle;
using Game.Command;
using Game.Config;
using Game.Event;
using Game.Pool;
using UnityEngine;

namespace Game.Command
{
	public class SpwanEffectNLCommand:CommandBase,IManagedObj
	{
    	protected bool isHit;
		protected Vector3 hitPos;
		protected BulletConfig bulletConfig;
		protected string fxName;
		protected bool isPlay;
        protected ISkill skill;
        protected NLHitBullet bullet;
        protected GameObject fx;
        /// <summary>
        /// When true, each Excute keeps an NLHitBullet in the battle controller at the effect's
        /// ground position.
        /// </summary>
        protected bool isHasBoxClider;

        protected HitEffectBehaviour effectBehaviour;
        protected bool needSetScale;
        protected Vector3 scale;
        protected string resName;
            
        protected Quaternion rotation = new Quaternion ();

		public SpwanEffectNLCommand()
		{
		}

		public override void Excute ()
		{
            // fx stays null until an effect is loaded, so setup runs once. When the name contains
            // "null" it returns early, and the check repeats on the next call.
            if (fx==null)
            {

                string effName = null;
                if (bulletConfig != null) {
                    List<string> effs = bulletConfig.ResourcePathList;
                    // Only the hit entry of the resource list is used here, whatever isHit is.
                    effName =  effs[1];
                } else if (fxName!=null) {
                    effName = fxName;
                }
                if (effName.Contains("null"))
                {
                    return;
                }

                fx = Summoner.AssetManager.LoadGameObjectPooledSync(effName);
                fx.transform.position = hitPos;

                if (needSetScale)
                {
                    fx.transform.localScale = scale;
                }
                else
                {
                    fx.transform.localScale = Vector3.one;

                }
                fx.transform.rotation = rotation;

                effectBehaviour = fx.GetComponent<HitEffectBehaviour>();

                if (needSetScale)
                {
                    // With a custom scale, its x and y also become the behaviour's start and end
                    // sizes, not only the transform scale.
                    effectBehaviour.SetUseStartSize(scale.x);
                    effectBehaviour.SetUseEndSize(scale.y);

                }
                BattleTool.DelayRecycleObj(fx, effName, effectBehaviour.Duration);
                // Replaces the 3 s default from SetParam with the current battle time plus the
                // effect's own duration.
                DurationTime = TimeManager.Instance.BattleTime+effectBehaviour.Duration;


                BattleBulletVoiceInfo voiceInfo = BattleBulletVoiceInfo.Instance.GetBattleBulletVoiceInfo(fx, bulletConfig, isHit);
                Singleton<EventCenter>.Instance.SendEvent(EnumEventType.HitVoice, voiceInfo);

            }
            if (isHasBoxClider)
            {
                if (bullet == null)
                {
                    bullet = (NLHitBullet)ObjectPool.Instance.Get(typeof(NLHitBullet));
                    // The collision bullet works on the XZ plane, so the effect's x and z become
                    // its 2D position.
                    bullet.SetParam(skill, new Vector2(fx.transform.position.x, fx.transform.position.z), effectBehaviour.currentScale());
                    BattleTool.Controller.AddBullet(bullet);
                }
                else
                {
                    bullet.SetParam(skill, new Vector2(fx.transform.position.x, fx.transform.position.z), effectBehaviour.currentScale());
                }
            }
            

		}

        public void SetParam(float delay,bool mIsHit , Vector3 mHitPos,  ISkill skill,BulletConfig mBulletConfig =null,string mFxName=null, Quaternion rota = default(Quaternion),bool isHasBoxClider = true)
		{
            DelayTime = delay;
            DurationTime = 3f;
            IsConstant = true;
            isHit = mIsHit;
            this.skill = skill;
			hitPos = mHitPos;
			bulletConfig = mBulletConfig;
			fxName = mFxName;
			rotation = rota;
            this.isHasBoxClider=isHasBoxClider;
            needSetScale = false;
		}

        public void SetParamWithScale(float delay, bool mIsHit, Vector3 mHitPos, ISkill skill, Vector3 scale,BulletConfig mBulletConfig = null,string mFxName = null, Quaternion rota = default(Quaternion), bool isHasBoxClider = true)
        {
            SetParam(delay, mIsHit, mHitPos, skill, mBulletConfig, mFxName, rota, isHasBoxClider);
            // SetParam clears the scale flag, so it is set here after that call.
            needSetScale = true;
            this.scale = scale;
        }

		public virtual void Reset ()
		{
		}

		public virtual void Recycle ()
		{
            if (bullet!=null)
            {
                BattleTool.Controller.RemoveBullet(bullet);
                ObjectPool.Instance.Store(bullet);
                bullet = null;
            }
            // fx is only dropped here; the object itself goes back through the delayed recycle
            // scheduled when it was spawned.
            fx = null;
			ObjectPool.Instance.Store (this);
		}
	}
}
