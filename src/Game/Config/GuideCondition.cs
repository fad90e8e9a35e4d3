using System;

namespace Game.Config
{
    /// <summary>
    /// Marked Serializable so serializers can write it. LeftTime and PassTime are in seconds.
    /// </summary>
    [Serializable]
    public struct GuideCondition
    {
        public int LevelId;//关卡ID
        public int FinishRate;//完成度
        public string UI;//打开指定界面
        public int RoleLevel;//玩家等级
        public int Repair;//有正在修理的船
        public int LeftTime;//有倒计时超过多少秒的任务
        public int CommanderLevel;//指挥等级
        public int LevelPointID; //通关某个点位
        public int ShipLevel; //拥有的船只达到指定等级
        public int PassTime; //当前关卡时间超过多少秒
    }
}
