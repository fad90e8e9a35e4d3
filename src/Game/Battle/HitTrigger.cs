/*
 * Counts matching trigger events and passes once the count reaches the level's condition: with
 * condition 3, it passes on the third event and every later one until Reset.
 */
using UnityEngine;

namespace Game.Battle
{
    /// <summary>
    /// 击中目标首次为子弹释放技能
    /// </summary>
    public class HitTrigger : SkillTrigger
    {
        private int value;

        public override void Reset()
        {
            value = 0;
        }

        protected override bool OnTrigger(TriggerEvent ev)
        {
            value++;
            if (value >= mConfig.GetCondition(level))
            {
                return true;
            }
            return false;
        }
    }
}
