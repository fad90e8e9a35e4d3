/*
 * Base for skill triggers. SetParam must run before Trigger, which passes only for events of the
 * configured type that pass the subclass test and then win a random roll; SkillTriggerBase's test
 * always passes, which leaves only the roll.
 */
using Game.Config;
using System;
using UnityEngine;

namespace Game.Battle
{
    public abstract class SkillTrigger : ISkillTrigger
    {
        protected int level;
        protected SkillTriggerConfig mConfig;

        public abstract void Reset();
        protected abstract bool OnTrigger(TriggerEvent ev);

        protected SkillTrigger()
        {
        }

        public void SetParam(int lv, SkillTriggerConfig config)
        {
            level = lv;
            mConfig = config;
        }

        public bool Trigger(TriggerEvent ev)
        {
            if (ev.triggerType != mConfig.TriggerType)
            {
                return false;
            }
            // OnTrigger runs on every matching event, even when the roll then fails.
            return OnTrigger(ev) && IsInRp();
        }
        //概率
        private bool IsInRp()
        {
            // Both bounds are int literals, so the int overload returns 0 to 99; GetRandom 30
            // passes on 30 of the 100 values, 100 always passes and 0 never does.
            float rp = UnityEngine.Random.Range(0, 100);
            return rp < mConfig.GetRandom(level);
        }
    }

    /// <summary>
    /// 无触发条件
    /// </summary>
    class SkillTriggerBase : SkillTrigger
    {
        public override void Reset()
        {
        }

        protected override bool OnTrigger(TriggerEvent ev)
        {
            return true;
        }
    }

}
