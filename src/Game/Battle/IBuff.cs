using System;
using Game.Config;
using Game.Shape;
using UnityEngine;

namespace Game.Battle
{
    /// <summary>
    /// Level is set-only, so a buff's level cannot be read back through this interface.
    /// </summary>
    public interface IBuff
    {
        /// <summary>
        /// There is no getter for the config, target, user or skill passed to these setters.
        /// Callers that need them again must keep their own references.
        /// </summary>
        void SetConfig(SkillBuffConfig config);
        void SetTarget(IUnitController controller);
        void SetUser(IUnitController controller);
        void SetSkill(SkillProfile skill);

        /// <summary>
        /// Buff等级
        /// </summary>
        int Level { set; }

		/// <summary>
		/// EnumBuffTarget has no zero member, so an unset or default value is neither Self nor
		/// SkillTarget.
		/// </summary>
		EnumBuffTarget Target { get; }

        /// <summary>
        /// 是否有收益
        /// </summary>
        EnumBuffProfit Profit { get; }

        /// <summary>
        /// 收益数值
        /// </summary>
        float BuffValue { get; }

        /// <summary>
        /// 生效时间
        /// </summary>
        float EffectTime { set; get; }

        /// <summary>
        /// 继续时长
        /// </summary>
        float Duration { get; set; }

        /// <summary>
        /// ID
        /// </summary>
        int ID { get; }

		/// <summary>
		/// BUFF类型
		/// </summary>
		EnumBuffType Type { get; }

        /// <summary>
        /// BUFF值类型
        /// </summary>
        EnumBuffAddOnType BuffValueType { get; }

        /// <summary>
        /// 是否是永久生效
        /// </summary>
        Boolean IsPermanent { get; }

        /// <summary>
        /// 特效资源
        /// </summary>
        string FxResource { get; }

        /// <summary>
        /// BUFF的图标
        /// </summary>
        string Icon { get; }

        /// <summary>
        /// BUFF的图标2
        /// </summary>
        string Icon2 { get; }

        /// <summary>
        /// 帧更行
        /// </summary>
        void Update();

        /// <summary>
        /// 添加BUFF
        /// </summary>
        void AddEffect();

        /// <summary>
        /// 移除BUFF效果
        /// </summary>
        void RemoveEffect();

        /// <summary>
        /// 是否被特殊清除
        /// </summary>
        /// <returns></returns>
        bool IsSpecialClear();

        /// <summary>
        /// 克隆Buff
        /// </summary>
        /// <returns></returns>
        IBuff Clone();
    }
}
