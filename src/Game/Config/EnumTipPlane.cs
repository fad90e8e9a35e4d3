using UnityEngine;
namespace Game.Config
{
    /// <summary>
    /// 指挥部提示功能
    /// </summary>
    public enum EnumTipPlane
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,
        /// <summary>
        /// 技能提示
        /// </summary>
        SkillTip,
        /// <summary>
        /// 建造界面
        /// </summary>
        Build,
        /// <summary>
        /// 部件强化
        /// </summary>
        PartEnhance,
        /// <summary>
        /// 舰船移动界面
        /// </summary>
        ShipMove,
        /// <summary>
        /// 委任
        /// </summary>
        Commission,
        /// <summary>
        /// 经验上限
        /// </summary>
        EXLevel,
        /// <summary>
        /// 改造
        /// </summary>
        ShipReform,
        /// <summary>
        /// 参观好友
        /// </summary>
        VistiFriend,
        /// <summary>
        /// 武器强化
        /// </summary>
        WeaponeReform,
        /// <summary>
        /// 舰船修理
        /// </summary>
        DockRepairUI,
        /// <summary>
        /// Values are implicit after None = 0, so PeopleUI is 11, Pvp 12, AirBattle 13 and
        /// SingleControl 14. A member added anywhere but the end shifts these.
        /// </summary>
        PeopleUI,
        Pvp,
        ///空战开关
        AirBattle,
        //单船操作
        SingleControl,

    }
}
