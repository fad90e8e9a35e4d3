/*
 * Maps one trigger table row. The trigger kind is cast from triggerConditions. Two per-level
 * arrays are parsed from quote-stripped JSON on their first call and then cached. The description
 * text is looked up in the translation table by def through DataCenter.
 */
using Game.Config;
using LitJson;
using System;
using UnityEngine;

namespace Game.Config
{
    /// <summary>
    /// Trigger row with per-level condition values and probabilities.
    /// </summary>
    public class SkillTriggerConfig : IConfig{
        public int id;
        public int triggerConditions;
        public string conditionsValue;
        public string probabilityValue;
        
        public int def;
        private string triggerDes;

        public int Key
        {
            get
            {
                return this.id;
            }
        }

        public EnumSkillTrigger TriggerType
        {
            get
            {
                // The cast has no range check, so a number outside the enum's named members passes
                // through unchanged.
                return (EnumSkillTrigger)triggerConditions;
            }
        }

        private int[] conditions;
        /// <summary>
        /// 1-based per level. Level 0 throws.
        /// </summary>
        public int GetCondition(int level)
        {
            if(null == conditions)
            {
                // All quote characters are stripped first, so a quoted cell holding [3,5] parses
                // as [3,5], and level 2 then returns 5.
                conditions = JsonMapper.ToObject<int[]>(conditionsValue.Replace("\"", string.Empty));
            }
            return conditions[level - 1];
        }

        private double[] randoms;

        /// <summary>
        /// 获得触发概率
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        public double GetRandom(int level)
        {
            if (null == randoms)
            {
                // This is the same lazy parse as for conditions. Level n reads entry n-1, so level
                // 0, or a level past the array length, throws.
                randoms = JsonMapper.ToObject<double[]>(probabilityValue.Replace("\"", string.Empty));
            }
            return randoms[level - 1];
        }

        /// <summary>
        /// A missing translation leaves null and is retried on the next read.
        /// </summary>
        public string TriggerDes
        {
            get
            {
                if(string.IsNullOrEmpty(triggerDes))
                {
                    TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(def);
                    if(null != config)
                    {
                        triggerDes = config.text;
                    }
                }
                return triggerDes;
            }
        }


    }
}
