/*
 * Defers a skill use: after DelayTime it asks the battle controller to have the attacker perform
 * the skill on the victim. Reset leaves the references in place, so they stay until SetParam is
 * called again.
 */
using Game.Battle;
using Game.Config;
using Game.Pool;
using UnityEngine;


namespace Game.Command
{
	public class SkillCommand:CommandBase,IManagedObj
	{
    	private IUnitController mAttacker;
		private IUnitController mVictim;
		private ISkill mSkill;
		public SkillCommand ()
		{
		}

		public override void Excute ()
		{
			BattleTool.Controller.UnitDoSkill (mAttacker, mVictim, mSkill);
		}

		public void SetParam(float delayTime, IUnitController attacker,IUnitController victim,ISkill skill)
		{
			DelayTime = delayTime;
			mAttacker = attacker;
			mVictim = victim;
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
