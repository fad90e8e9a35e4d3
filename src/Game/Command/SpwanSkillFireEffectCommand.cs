/*
 * Keeps a skill's firing effect attached to the casting unit for a set time, pointing it at the
 * skill's first target or direction. SetParam parents and aims the effect at once. Excute re-aims
 * it at the first target each frame, but only when locking is on. Recycle deletes the effect.
 */
using Game.Battle;
using Game.Pool;
using UnityEngine;

namespace Game.Command
{
	public class SpwanSkillFireEffectCommand:CommandBase,IManagedObj
	{
        private ISkill skill;
        private GameObject fireObj;
		private bool isLockTarget;
		public SpwanSkillFireEffectCommand ()
		{
		}

		public override void Excute ()
		{
			if(isLockTarget&&skill.TargetList!=null&& skill.TargetList.Count!=0)
			{
				fireObj.transform.LookAt(skill.TargetList[0].UnitTransform);
			}
		}

		public void SetParam(GameObject fireObj, ISkill skill,float delay,float duration,bool isLock)
		{
            IsConstant = true;
            this.fireObj = fireObj;
            this.skill = skill;
			isLockTarget = isLock;
            DelayTime = delay;
            DurationTime = duration;
            fireObj.transform.parent = skill.Controller.UnitTransform;
            fireObj.transform.localScale = Vector3.one;
            fireObj.transform.localPosition = Vector3.zero;

            if (skill.TargetList != null && skill.TargetList.Count != 0)
            {
                fireObj.transform.LookAt(skill.TargetList[0].UnitTransform);
            }
            else
            {
                // With no target, LookAt treats SkillDir as a world position to face.
                fireObj.transform.LookAt(skill.SkillDir);

            }
		}

		public void Reset ()
		{
		}

		public void Recycle ()
		{
            if (fireObj != null)
            {
                Summoner.AssetManager.DeleteAsset(fireObj);
            }
            ObjectPool.Instance.Store (this);
		}
	}
}
