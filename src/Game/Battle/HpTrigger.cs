/*
 * Tests the event unit's health as a percentage of its maximum, so 30 of 120 HP gives 25. An Hp
 * event passes at or below the level's condition and an HpMax event above it; other event types
 * fail.
 */
using Game.Config;
using UnityEngine;

namespace Game.Battle
{
    public class HpTrigger : SkillTrigger
    {
        public override void Reset()
        {

        }

        protected override bool OnTrigger(TriggerEvent ev)
        {
            IUnitController unit = ev.param;
            float value = (float)(unit.CurrentHp * 1.0 / unit.MaxHp*100);
            switch (ev.triggerType)
            {
                case EnumSkillTrigger.Hp:
                    if (value <= mConfig.GetCondition(level))
                    {
                        return true;
                    }
                    break;
                case EnumSkillTrigger.HpMax:
                    if (value > mConfig.GetCondition(level))
                    {
                        return true;
                    }
                    break;
            }

            return false;
        }
    }
}
