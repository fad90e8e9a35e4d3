using System.Collections.Generic;
using Game.Battle;
using Game.Config;
using Game.Shape;
using UnityEngine;

namespace Game.Battle
{
    /// <summary>
    /// Read-only settings such as RangeType, CDTime, DamageType and BulletConfig sit beside per-use
    /// state that has setters: Controller, SkillDir, AimTarget, TargetEffectTime and InAutoStack.
    /// CDTime is an int, while Speed and DamageFreq are floats. DamageStep is a byte, so a skill
    /// has at most 255 damage segments. SubSkills is typed as the concrete Skill array rather than
    /// ISkill, so other ISkill implementations cannot be placed there.
    /// </summary>
    public interface ISkill
    {
		/// <summary>
		/// ID
		/// </summary>
		int ID { get; }

        /// <summary>
        /// 控制器
        /// </summary>
        IUnitController Controller { get; set; }

		/// <summary>
		/// 是否已经加载资源
		/// </summary>
		bool IsLoaded { get; }

		/// <summary>
		/// 技能方向
		/// </summary>
		Vector3 SkillDir { get; set; }

		/// <summary>
		/// 加载进度
		/// </summary>
		float LoadingProgress { get; }

		/// <summary>
		/// 技能作用范围类型
		/// </summary>
		EnumSkillRangeType RangeType { get; }
		/// <summary>
		/// 影响范围上限
		/// </summary>
		int RangeLimit { get; }
		/// <summary>
		/// 忽视隐身
		/// </summary>
		bool IsSkip { get; }
		
		/// <summary>
		/// 冷却时间
		/// </summary>
		int CDTime { get; }

		/// <summary>
		/// BUFF效果数值
		/// </summary>
		float Value { get; }

		/// <summary>
		/// BUFF带出系数
		/// </summary>
		float BuffRate { get; }

		/// <summary>
		/// 目标效果时间(战斗系统非物理模拟时使用,外界不应该干涉直接干涉)
		/// </summary>
		float TargetEffectTime { get; set; }

        /// <summary>
        /// 技能效果
        /// </summary>
        EnumSkillEffect SkillEffect { get; }

        /// <summary>
        /// 动作类型
        /// </summary>
        EnumSkillAnimType AnimationType { get; }

        /// <summary>
        /// 伤害类型,对血量造成变更时会用到
        /// </summary>
        EnumSkillDamageType DamageType { get; }

		/// <summary>
		/// 速度
		/// </summary>
		float Speed { get; }

		/// <summary>
		/// 技能是否对敌方使用效果
		/// </summary>
		bool IsUseOnEnemy { get; }

		/// <summary>
		/// Buff列表
		/// </summary>
		List<IBuff> BuffList { get; }

		/// <summary>
		/// 瞄准目标
		/// </summary>
		IUnitController AimTarget { get; set; }

		/// <summary>
		/// 影响区域
		/// </summary>
		List<IShape2D> Shapes { get; }

		/// <summary>
		/// 技能图标
		/// </summary>
		string Icon { get; }
		/// <summary>
		/// 目标列表
		/// </summary>
		List<IUnitController> TargetList { get; }

        /// <summary>
        /// 子技能
        /// </summary>
        Skill[] SubSkills { get; }

        /// <summary>
        /// 技能绑定的 fx
        /// </summary>
        string SkillBindFx { get; }

        /// <summary>
        /// 技能伤害的段数
        /// </summary>
        byte DamageStep { get; }

        /// <summary>
        /// 技能伤害的频率
        /// </summary>
        float DamageFreq { get; }

        /// <summary>
        /// 技能伤害特效
        /// </summary>
        bool SpecialEffect { get; }

        /// <summary>
        /// 子弹配置
        /// </summary>
        BulletConfig BulletConfig { get; }


        /// <summary>
        /// 使用技能
        /// </summary>
        void Use();

        /// <summary>
        /// 触发技能
        /// </summary>
        /// <param name="ev"></param>
        void Trigger(TriggerEvent ev);

        /// <summary>
        /// 攻击
        /// </summary>
        void LaunchSkill();

        /// <summary>
        /// 发射
        /// </summary>
        /// <param name="isImmediate"> ture:立即发射 false:缓动发射 </param>
        void LaunchSkill(bool isImmediate);

        /// <summary>
        /// 帧更新
        /// </summary>
        void Update();

        /// <summary>
        /// 执行技能
        /// </summary>
        void DoSkill();

        /// <summary>
        /// 施加给目标
        /// </summary>
        /// <param name="target"></param>
        void CastBuff(IUnitController target);


        /// <summary>
        /// 清除技能拥有数值
        /// </summary>
        void Clear();

        /// <summary>
        /// 延迟使用技能
        /// </summary>
        /// <param name="delay"></param>
        void DelayUse(float delay);

        /// <summary>
        /// Replaces the skill data that GetProfile returns.
        /// </summary>
        void SetProfile(SkillProfile profile);

        /// <summary>
        /// 技能数据
        /// </summary>
        /// <returns></returns>
        SkillProfile GetProfile();

        /// <summary>
        /// 无攻击目标
        /// </summary>
        /// <returns></returns>
        bool HasNoTarget();

        List<IUnitController> GetTempTargets();

        Vector3 GetMissilePos();

        /// <summary>
        /// Both return bool, so the caller can branch on the outcome directly.
        /// </summary>
        bool DoAutoSkillLaunch();
        bool AIDoSkill();
        bool IsActive();
        bool IsLock();

        /// <summary>
        /// 是否放入自动释放容器
        /// </summary>
        bool InAutoStack { get; set; }
    }
}
