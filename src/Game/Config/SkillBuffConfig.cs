/*
 * Describes a skill buff whose per-level values, durations and scores are stored as JSON-style
 * number arrays in quoted strings. Each getter strips the quotes, parses its array with LitJson on
 * first use, caches it, and indexes it by a 1-based level. Def resolves a translation id that is
 * held as text. The byte fields are exposed as enums through plain casts.
 */
using System.Collections.Generic;
using Game.Config;
using LitJson;
using System;
using UnityEngine;

namespace Game.Config
{
    public class SkillBuffConfig : IConfig{
        public int buffId;
        public byte buffType;
        public int name;
        public string def;
        private string defs;

        /// <summary>
        /// 生效对象
        /// </summary>
        public byte target;
        /// <summary>
        /// 增益类型
        /// </summary>
        public byte profit;
        public string buffValue;
        public byte valueType;

        private List<double> buffValueList;

        public string buffTime;
        private List<double> buffTimeList;
        public string buffIcon;
        public string buffFx1;
        public string buffIcon2;
        public string score;

        private List<int> scoreList;

        public int Key
        {
            get
            {
                return this.buffId;
            }
        }

        /// <summary>
        /// The array is parsed before the level check, so level 0 still triggers parsing but
        /// returns 0. Levels above the array length throw. With score [10,20,30], level 2 gives 20.
        /// </summary>
        public int GetScoreValue(int level)
        {
            if (null == scoreList)
            {
                scoreList = JsonMapper.ToObject<List<int>>(score.Replace("\"", string.Empty));
            }
            if (level == 0)
            {
                return 0;
            }
            return scoreList[level - 1];
        }

        /// <summary>
        /// Has no special case for level 0, so level 0 reads index -1 and throws. With buffValue
        /// [0.1,0.2], level 2 gives 0.2 as a float.
        /// </summary>
        public float GetBuffValue(int level)
        {
            if(null == buffValueList)
            {
                buffValueList = JsonMapper.ToObject<List<double>>(buffValue.Replace("\"",string.Empty));
            }
            return (float)buffValueList[level - 1];
        }

        public string Def
        {
            get
            {
                if(string.IsNullOrEmpty(defs))
                {
                    // def holds the translation id as a string, so a non-numeric def throws
                    // FormatException here.
                    defs = DataCenter.Instance.GetConfigData<TranslationConfig>(int.Parse(def)).text;
                }
                return defs;
            }
        }

        public float GetBuffTime(int level)
        {
            if (null == buffTimeList)
            {
                buffTimeList = JsonMapper.ToObject<List<double>>(buffTime.Replace("\"", string.Empty));
            }
            return (float)buffTimeList[level - 1];
        }
        public EnumBuffAddOnType AddOnType
        {
            get
            {
                return (EnumBuffAddOnType)valueType;
            }
        }
        public EnumBuffTarget TargetType
        {
            get
            {
                return (EnumBuffTarget)target;
            }
        }
        public EnumBuffProfit ProfitType
        {
            get
            {
                return (EnumBuffProfit)profit;
            }
        }
        public EnumBuffType BuffType
        {
            get
            {
                return (EnumBuffType)buffType;
            }
        }
    }
}
