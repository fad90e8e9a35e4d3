using System;

namespace Game.Battle
{
    /// <summary>
    /// 战斗阶段指令
    /// </summary>
    public interface IBattleOrder
    {
        /// <summary>
        /// 帧数
        /// </summary>
        uint Frame { get; set; }
        /// <summary>
        /// 命令目标
        /// </summary>
        long TargetId { get; set; }
        /// <summary>
        /// 指令索引
        /// </summary>
        uint Index { get; set; }
        /// <summary>
        /// 执行命令
        /// </summary>
        void Excute();
    }
}
