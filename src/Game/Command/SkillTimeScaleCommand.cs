/*
 * Slows battle time to 0.15 of normal for the skill's duration. The first Excute after the delay
 * sets the scale once, guarded by firstExcuted. Both Exit and OnInterrupt put the scale back to 1,
 * so an interrupted skill does not leave the game slowed.
 */
using Game.Battle;
using Game.Pool;
using UnityEngine;

namespace Game.Command
{
	public class SkillTimeScaleCommand:CommandBase,IManagedObj
	{
        private ISkill mSkill;
        private bool firstExcuted;
        public SkillTimeScaleCommand()
        {
        }

		public override void Excute ()
		{
			if (!firstExcuted) {
				firstExcuted = true;
				TimeManager.Instance.SetTimeScale (0.15f);
			}
		}

		public void SetParam(float delayTime,float duration, ISkill skill)
		{
            IsConstant = true;
			DelayTime = delayTime;
			DurationTime =  duration;
			mSkill = skill;
            firstExcuted = false;
		}

		public void Reset ()
		{
		}

		public override void Exit ()
		{
			TimeManager.Instance.SetTimeScale (1);
		}

		public override void OnInterrupt ()
		{
			TimeManager.Instance.SetTimeScale (1);
		}

		public void Recycle ()
		{
			ObjectPool.Instance.Store (this);
		}
	}
}
