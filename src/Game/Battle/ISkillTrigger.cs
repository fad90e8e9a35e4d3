/*
 * A trigger returns a bool from a TriggerEvent, which carries a trigger type, a related unit and
 * an integer value; SetParam configures it by level and SkillTriggerConfig, and Reset clears it.
 */
using Game.Config;
using UnityEngine;

namespace Game.Battle
{
	public interface ISkillTrigger
	{
		bool Trigger(TriggerEvent ev);
		void Reset();
        void SetParam(int lv, SkillTriggerConfig config);
	}

	public struct TriggerEvent
	{
		public EnumSkillTrigger triggerType;
        public IUnitController param;
		public int value;
	}
}
