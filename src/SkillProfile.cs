/*
 * Wraps one skill's configuration record and exposes its fields, computing level-dependent values
 * such as CD, skill value, range and shapes from the current level on each read. SetConfig must
 * run before nearly every other member, because they read the stored config directly. The buff
 * list and sub-skill profiles are built lazily on first access and then cached. The Level setter
 * pushes a new level into the buffs but not into sub-skills already built. The trigger config is
 * looked up once, when the config is set.
 */
using System;
using System.Collections.Generic;
using Game.Config;
using Game.Battle;
using UnityEngine;
using Game.Shape;


#region 技能数据

/// <summary>
/// 我方技能数据类
/// </summary>
public class SkillProfile
{
    private SkillConfig mConfig;                //技能配置
    private int level = 1;                      //技能等级
    /// <summary>
    /// Null until BuffList is first read; it then holds one buff per configured buff entry and is
    /// reused on later reads, and a later SetConfig call does not rebuild it.
    /// </summary>
    private List<IBuff> buffList;               //buff列表
    private SkillTriggerConfig trigger;         //技能触发条件类型
	/// <summary>
	/// Null until SubSkills is first read; cached afterwards, so a later SetConfig call does not
	/// rebuild it.
	/// </summary>
	private SkillProfile[] subSkills;			//子技能（次级技能）
	
	/// <summary>
	/// Leaves the config unset; callers must supply it through SetConfig before reading any
	/// config-backed member.
	/// </summary>
	public SkillProfile() {}

    // 技能ID
    public int SkillID
    {
        get { return mConfig.id; }
    }
    /// <summary>
    /// 设置技能配置数据
    /// </summary>
    /// <param name="config"></param>
    public void SetConfig(SkillConfig config)
    {
        // A null config leaves the previous config and trigger in place, so a first call with null
        // leaves the profile without data.
        if (config == null)
        {
            UDebug.LogWarning("SkillConfig for this profile not exist!");
            return;
        }
        mConfig = config;
        // The trigger is resolved once here by triggerId and cached, so Trigger stays tied to the
        // config last set.
        trigger = DataCenter.Instance.GetConfigData<SkillTriggerConfig>(mConfig.triggerId);
    }
    /// <summary>
    /// 1.获取技能的级别
    /// 2.设置级别时，同一时改变技能下的Buff级别
    /// </summary>
    public int Level
    {
        get { return level; }
        set
        {
            level = value;
            // Reading BuffList here builds the buffs if they do not exist yet, so setting Level
            // needs the config set first; sub-skills already built keep their old level.
            if (BuffList != null)
            {
                foreach (var item in BuffList)
                {
                    item.Level = level;
                }
            }
        }
    }
    /// <summary>
    /// 获取技能发射子弹的数量
    /// </summary>
    public int BulletNumber
    {
        get { return mConfig.bulletNumber; }
    }
    /// <summary>
    /// 子弹的速度
    /// </summary>
    public float ShootingSpeed
    {
        get { return mConfig.shootingSpeed; }
    }
    /// <summary>
    /// 获取技能的初始CD
    /// </summary>
    public float PreCD
    {
        get { return mConfig.initialCD; }
    }
    /// <summary>
    /// 获取技能的CD
    /// </summary>
    public float CD
    {
        // Recomputed from the current level on every read, so it follows Level changes without any
        // caching.
        get { return mConfig.GetCD(Level); }
    }
    /// <summary>
    /// 获取技能数值
    /// </summary>
    public float Value
    {
        get { return (float)mConfig.GetSkillValue(Level); }
    }
    /// <summary>
    /// 获取技能是否为主动技能
    /// </summary>
    public bool IsActive
    {
        get { return mConfig.isActive; }
    }
    /// <summary>
    /// 获取技能的效果Id
    /// </summary>
    public EnumSkillEffect SkillEffect
    {
        get { return mConfig.SkillEffect; }
    }
    /// <summary>
    /// 获取技能是否为对敌释放
    /// </summary>
    public bool IsUseOnEnemy
    {
        get { return mConfig.target; }
    }
    /// <summary>
    /// 技能发射范围限制
    /// </summary>
    public int Range
    {
        get
        {
            // Single-target skills use one shared range constant from the const table, truncated
            // to int; other range types use the config's per-level limit, for example the limit
            // configured for level 3 when the skill is at level 3.
            if (RangeType == EnumSkillRangeType.Single)
                return (int)DataCenter.Instance.GetConfigData<ConstConfig>("ConstSkillRange").value;
            else
                return mConfig.GetRangeLimit(level);
        }
    }
    /// <summary>
    /// 技能是否处于锁定状态 
    /// </summary>
    /// <returns>true:锁定 false：未锁定</returns>
    public bool IsLock()
    {
        return mConfig.isLock == 0;
    }
    /// <summary>
    /// 获取技能动画枚举类型
    /// </summary>
    public EnumSkillAnimType AnimationType
    {
        get { return mConfig.AnimType; }
    }
    /// <summary>
    /// 技能伤害计算公式
    /// </summary>
    public EnumSkillDamageType DamageType
    {
        get { return mConfig.DamageType; }
    }
    /// <summary>
    /// 技能使用的子弹ID
    /// </summary>
    public int BulletId
    {
        get { return mConfig.bulletId; }
    }
    /// <summary>
    /// 技能影响buff的概率
    /// </summary>
    public float BuffRate
    {
        get { return mConfig.buffRate; }
    }
    public List<IBuff> BuffList
    {
        get
        {
            // Built once: each buff gets the current level before its config, plus a back
            // reference to this skill, and later Level changes reach it through the setter loop.
            if (buffList == null)
            {
                buffList = new List<IBuff>();
                List<SkillBuffConfig> configs = mConfig.BuffList;
                for (int i = 0; i < configs.Count; i++)
                {
                    Buff buff = new Buff();
                    buff.Level = Level;
                    buff.SetConfig(configs[i]);
                    buff.SetSkill(this);
                    buffList.Add(buff);
                }
            }
            return buffList;
        }
    }
    /// <summary>
    /// 技能选择范围
    /// </summary>
    public EnumSkillRangeType RangeType
    {
        get { return mConfig.RangeType; }
    }
    /// <summary>
    /// 技能选择目标位置
    /// </summary>
    public EnumSkillTargetLocation TargetLocation
    {
        get { return mConfig.TargetLocation; }
    }
    /// <summary>
    /// 技能选择目标数量
    /// </summary>
    public int TargetNum
    {
        get { return mConfig.targetNum; }
    }
    /// <summary>
    /// 技能获取战船身上的挂点数据
    /// </summary>
    public List<IShape2D> Shapes
    {
        get { return mConfig.GetShape(level); }
    }
    /// <summary>
    /// 技能子弹的速度
    /// </summary>
    public float Speed
    {
        get { return mConfig.skillSpeed; }
    }
    /// <summary>
    /// 技能图标
    /// </summary>
    public string Icon
    {
        get
        {
            if (mConfig == null)
                UDebug.LogWarning("Config is null");
            return mConfig.skillIcon;
        }
    }
    /// <summary>
    /// 名字
    /// </summary>
    public string Name { get { return mConfig.Name; } }
    /// <summary>
    /// 描述
    /// </summary>
    public string DescribeFormats
    {
        get { return mConfig.DesFormate; }
    }
    /// <summary>
    /// 技能槽位置
    /// </summary>
    public int SkillSlot
    {
        get { return mConfig.skillSlot; }
    }
    /// <summary>
    /// 升级消耗列表
    /// </summary>
    public List<SkillUpgradeConsumption> ConsumptionList
    {
        get { return mConfig.ConsumptionList; }
    }
    /// <summary>
    /// 击中特效
    /// </summary>
    public string SkillBindFx
    {
        get { return mConfig.skillFx; }
    }
    /// <summary>
    /// 消耗能量数量
    /// </summary>
    public ushort Cost {
        get { return mConfig.cost; }
    }
    /// <summary>
    /// 子技能（次级技能）
    /// </summary>
    public SkillProfile[] SubSkills {
		get {
			if (subSkills == null) {
				var configs = mConfig.SubSkills;
				// Yields an empty array rather than null when the config lists no sub-skills, so
				// callers can iterate without a null check.
				subSkills = new SkillProfile[configs != null ? configs.Length : 0];
				if (configs != null) {
					for (int i = 0; i < configs.Length; i++) {
                        SkillProfile subSkill = new SkillProfile();
						// The config is set before Level so the sub-skill's Level setter can build
						// its buffs from that config; each sub-skill starts at this skill's level
						// at the moment of first access.
						subSkill.SetConfig(configs[i]);
						subSkill.Level = Level;
						subSkills[i] = subSkill;
					}
				}
			}
			return subSkills;
		}
	}
    /// <summary>
    /// Looks up the value for any given level, unlike Value, which always uses the current level
    /// and converts to float.
    /// </summary>
    public double GetSkillValue(int level)
    {
        return mConfig.GetSkillValue(level);
    }
    public int GetSkillScore()
    {
        int level = Level;
        // Level 0 is scored as level 1, so a skill at level 0 returns the same score as at level
        // 1, while level 4 scores as 4.
        if (level == 0)
            level = 1;
        return mConfig.GetSkillScore(level);
    }
    public byte DamageStep
    {
        get { return mConfig.damageStep; }
    }
    public float DamageFreq
    {
        get { return (float)mConfig.damageFreq; }
    }
    public SkillTriggerConfig Trigger
    {
        // Returns the trigger cached in SetConfig; it is null until a config has been set.
        get { return trigger; }
    }
    public byte SlowDown
    {
        get { return mConfig.slowDown; }
    }
    public float EffectTime
    {
        get { return mConfig.effectTime; }
    }
    public int HitCount
    {
        get { return mConfig.hitCount; }
    }
    public SkillTriggerLimit TriggerLimit
    {
        get { return mConfig.AerialWarfare; }
    }
}
#endregion
