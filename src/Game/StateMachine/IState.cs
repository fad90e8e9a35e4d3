using System;

namespace Game.StateMachine
{
    /// <summary>
    /// Default is 0, so an unassigned state type means Default. All values are implicit, so
    /// inserting a member renumbers every later one.
    /// </summary>
    public enum EnumStateType
    {
        Default,
        FollowLeader,      // 跟随队长
        MoveToAssignPoint, // 队长移动到指定点
        MoveToAssemblyPoint, // 队伍移动到集结点
        MoveToTarget,      // 移动到目标身边（攻击用）
        Patrol,            // 巡逻
        AvoidBorder,       // 边界逃逸
        MoveToFirePoint,   // 移动到开火地点
        MoveForward,
        Evade,
        TakeOff,           //起飞
        Return,            //降落
        FollowTarget,      // 跟随目标
        MoveToDivePos,     // 移动到俯冲位置
        ReadyToDive,       //预备俯冲
        DiveAttack,        //俯冲攻击
        FighterAttack,     // 战机攻击
        Idle,
        Stop,
        GuideBattleBreak,
        //演习
        SignIn,//进入演习场景
        Commission,//接受任务后往目标点移动
        BattleBreak,//报警信号
        /* 关卡 */
        NormalVictory, //关卡胜利
        NormalLose,    //关卡失败
        PivotalVictory, //要害
        PivotalLose,    //要害
        CampDefault,   //执行营地Default状态
        BattleLog, //战斗回放
        Arena,//竞技场
        PvpSeanEnd,//pvp海域结算场景
        SciamachyEnd, // 活动海域结算
        ActivityBattleEnd,  // 活动关卡结束
    }
    public interface IState
    {
        // 进入状态.请不要调用我
        void Enter();
        // 离开状态
        void Exit();

        // 状态运行的主体...
        void Run();

        //是否符合切换状态条件
        bool IsUnderCondition();
        /// <summary>
        /// Type has a setter, so one implementation can be tagged with different state types.
        /// </summary>
        EnumStateType Type { get; set; }


    }
}
