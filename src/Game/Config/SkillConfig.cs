/*
 * Describes one skill row. Most structured cells are JSON-style arrays in quoted strings, which
 * properties parse with LitJson on first use and cache; level-based getters index them with a
 * 1-based level. Names, descriptions, buffs and sub-skills are resolved through DataCenter. Range
 * queries use the SkillRangeConfig whose key equals targetRange, except for values 1 and 2, which
 * RangeType handles itself.
 */
using System.Collections.Generic;
using Game.Config;
using LitJson;
using System;
using UnityEngine;
using Game.Shape;

namespace Game.Config
{
    public class SkillConfig : IConfig
    {
        public int id;

        public int name;
        /// <summary>
        /// Cache for Name. If the row already supplies text here, Name skips the translation
        /// lookup.
        /// </summary>
        public string T_name;

        public int def;
        private string desFormate;

        /// <summary>
        /// 是否为主动技能
        /// </summary>
        public bool isActive;
        /// <summary>
        /// 技能效果类型
        /// </summary>
        public int effectType;

        /// <summary>
        /// 技能目标
        /// </summary>
        public bool target;

        /// <summary>
        /// 技能目标范围
        /// </summary>
        public int targetRange;

        /// <summary>
        /// 技能附带的buff
        /// </summary>
        public string buff;

        private List<SkillBuffConfig> buffList;

        public uint initialCD;

        public string cd;

        private List<double> cdList;

        /// <summary>
        /// 技能升级消耗
        /// </summary>
        public string consumption;

        private List<SkillUpgradeConsumption> consumptionList;


        public string skillValue;
        private List<double> skillValueList;

        public string unlockCondition;


        public string skillIcon;

        /// <summary>
        /// 技能动作类型
        /// </summary>
        public int skillAnimationType;

        /// <summary>
        /// 技能轰炸速度
        /// </summary>
        public float skillSpeed;

        public int bulletId;

        public int skillSlot;

        public string skillFx;

        public float buffRate;

        public byte damageStep;
        public double damageFreq;

        public int triggerId;

        public ushort cost;
        public string subSkill;

        /// <summary>
        /// Cache for SubSkills, with one entry per id in subSkill order.
        /// </summary>
        private SkillConfig[] subSkillArray;

        public string score;

        //技能积分，计算船只Sp[本次上限
        private List<int> scoreArray;

        /// <summary>
        /// 技能目标范围
        /// </summary>
        public byte targetlocation;

        /// <summary>
        /// 技能目标数量
        /// </summary>
        public ushort targetNum;

        /// <summary>
        /// 攻击类型 0：百分比移除hp  1：移除护盾  2：既造成hp伤害又造成护盾伤害 3：hp伤害走护盾折算  4：增益buff
        /// </summary>
        public byte skillDamageType;

        public byte slowDown;
        public byte isLock;

        public int bulletNumber;    //子弹数量
        public float shootingSpeed; //射击时间间隔
        public float effectTime;    //效果持续时间（单位秒）

        public int hitCount;   //命中次数  普通攻击不可以命中叠加多次
        
        /// <summary>
        /// 航空战技能限制
        /// </summary>
        public int aerialWarfare;

        public int Key
        {
            get
            {
                return this.id;
            }
        }
        
        /// <summary>
        /// Stays null while no translation row is found, so the lookup repeats on each read.
        /// </summary>
        public string Name
        {
            get
            {
                if (string.IsNullOrEmpty(T_name))
                {
                    TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(name);
                    if (null != config)
                    {
                        T_name = config.text;
                    }
                }
                return T_name;
            }
        }

        /// <summary>
        /// Built once. Ids with no SkillBuffConfig are logged and skipped, so the list can be
        /// shorter than the id array; for example, ids [5,6,7] with 6 missing give two buffs.
        /// </summary>
        public List<SkillBuffConfig> BuffList
        {
            get
            {
                if (null == buffList)
                {
                    List<int> buffIds = JsonMapper.ToObject<List<int>>(buff.Replace("\"", string.Empty));
                    buffList = new List<SkillBuffConfig>();
                    for (int i = 0; i < buffIds.Count; i++)
                    {
                        SkillBuffConfig config = DataCenter.Instance.GetConfigData<SkillBuffConfig>(buffIds[i]);
                        if(null == config)
                        {
                            Debug.LogError("SkillBuffConfig的buff中："+buffIds[i]+"在SkillBuffConfig表中找不到");
                            continue;
                        }
                        buffList.Add(config);
                    }
                }
                return buffList;
            }
        }

        public List<SkillUpgradeConsumption> ConsumptionList
        {
            get
            {
                if (null == consumptionList)
                {
                    // The cell has one wrapping character at each end and doubled quotes inside.
                    // Cutting the ends and collapsing "" to " leaves a JSON array of objects whose
                    // itemid and itemquantity keys fill SkillUpgradeConsumption.
                    consumptionList = JsonMapper.ToObject<List<SkillUpgradeConsumption>>(consumption.Substring(1,consumption.Length-2).Replace("\"\"", "\""));
                }
                return consumptionList;
            }
        }

        //"參數"列中的數字；公式層描述中的"技能相關公式宏-參數"
        public double GetSkillValue(int level)
        {
            // Levels are 1-based: with skillValue [1.5,2,2.5], level 3 returns 2.5 and level 0
            // throws.
            if(null == skillValueList)
            {
                skillValueList = JsonMapper.ToObject<List<double>>(skillValue.Replace("\"", string.Empty));
            }
            return skillValueList[level-1];
        }

        /// <summary>
        /// Indexes the parsed score array at level - 1, so level 1 reads the first entry.
        /// </summary>
        public int GetSkillScore(int level)
        {
            if (null == scoreArray)
            {
                scoreArray = JsonMapper.ToObject<List<int>>(score.Replace("\"", string.Empty));
            }
            return scoreArray[level - 1];
        }

        /// <summary>
        /// The cd array is parsed as doubles and narrowed to float. initialCD is a separate field
        /// and is not read here.
        /// </summary>
        public float GetCD(int level)
        {
            if(null == cdList)
            {
                cdList = JsonMapper.ToObject<List<double>>(cd.Replace("\"", string.Empty));
            }
            return (float)cdList[level - 1];
        }

        public bool IsLock()
        {
            return isLock==0;
        }

        /// <summary>
        /// The enum getters are plain casts, so an unknown number becomes an unnamed enum value
        /// rather than an error.
        /// </summary>
        public EnumSkillEffect SkillEffect
        {
            get
            {
                return (EnumSkillEffect)this.effectType;
            }
        }

        public EnumSkillTargetLocation TargetLocation
        {
            get
            {
                return (EnumSkillTargetLocation)this.targetlocation;
            }
        }

        /// <summary>
        /// targetRange values 1 and 2 have fixed meanings. Any other value is used as a
        /// SkillRangeConfig key, and that row's stored type decides the result.
        /// </summary>
        public EnumSkillRangeType RangeType
        {
            get
            {
                if (targetRange == 1)
                {
                    return EnumSkillRangeType.Single;
                }
                else if (targetRange == 2)
                {
                    return EnumSkillRangeType.All;
                }
                else
                {
                    SkillRangeConfig config = DataCenter.Instance.GetConfigData<SkillRangeConfig>(targetRange);
                    return config.RangeType;
                }
            }
        }

        /// <summary>
        /// targetRange 1 gives null rather than an empty list. Every other value, including 2,
        /// needs a SkillRangeConfig row with that key.
        /// </summary>
        public List<Shape.IShape2D> GetShape(int level)
        {
            if (targetRange == 1)
            {
                return null;
            }
            else 
            {
                SkillRangeConfig config = DataCenter.Instance.GetConfigData<SkillRangeConfig>(targetRange);
                return config.GetRange(level);
            }
        }

        /// <summary>
        /// An empty or null subSkill returns null on every read. Otherwise the id array is parsed
        /// once and each id is looked up in DataCenter, keeping its position.
        /// </summary>
        public SkillConfig[] SubSkills
        {
            get
            {
                if (string.IsNullOrEmpty(subSkill))
                {
                    return null;
                }
                if(null == subSkillArray)
                {
                    int[] subSkillId = JsonMapper.ToObject<int[]>(subSkill.Replace("\"",string.Empty));
                    subSkillArray = new SkillConfig[subSkillId.Length];
                    for (int i = 0; i < subSkillId.Length; i++)
                    {
                        subSkillArray[i] = DataCenter.Instance.GetConfigData<SkillConfig>(subSkillId[i]);
                    }
                }
                return subSkillArray;
            }
        }

        /// <summary>
        /// Only range types 5 and 6 in SkillRangeConfig.GetRange set the limit. For other types,
        /// whatever value is left in that row is returned.
        /// </summary>
        public int GetRangeLimit(int level)
        {
            SkillRangeConfig config = DataCenter.Instance.GetConfigData<SkillRangeConfig>(targetRange);
            return config.GetRangeLimit(level);
        }

        public EnumSkillAnimType AnimType
        {
            get
            {
                return (EnumSkillAnimType)skillAnimationType;
            }
        }
        
        public EnumSkillDamageType DamageType
        {
            get
            {
                return (EnumSkillDamageType)skillDamageType;
            }
        }

        /// <summary>
        /// Resolves def through DataCenter once and caches the text. An empty text is looked up
        /// again on each read.
        /// </summary>
        public string DesFormate
        {
            get
            {
                if (string.IsNullOrEmpty(desFormate))
                {
                    TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(def);
                    desFormate = config.text;
                }
                return desFormate;
            }
        }
        
        /// <summary>
        /// Casts the aerialWarfare number straight to SkillTriggerLimit, so unnamed values pass
        /// through.
        /// </summary>
        public SkillTriggerLimit AerialWarfare
        {
            get
            {
                return (SkillTriggerLimit)this.aerialWarfare;
            }
        }
    }
}
