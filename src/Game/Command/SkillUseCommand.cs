/*
 * After DelayTime, refreshes a boss skill's direction with GetSkillDir(true) and then uses the
 * skill; the skill passed to SetParam is expected to be a BossSkill.
 */
using Game.Battle;
using Game.Pool;

namespace Game.Command
{
	public class SkillUseCommand:CommandBase,IManagedObj
	{
        private ISkill mSkill;
        public SkillUseCommand()
        {
        }

		public override void Excute ()
		{
			BossSkill skill = mSkill as BossSkill;
			skill.GetSkillDir (true);
			mSkill.Use ();

		}

		public void SetParam(float delayTime,ISkill skill)
		{
			DelayTime = delayTime;
			mSkill = skill;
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
