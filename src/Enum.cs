/// <summary>
/// Values are explicit: 0 to 11, then DogShip at 99. A loop over a contiguous range of ship types
/// misses DogShip. 8 to 11 are the classes BattleUI gives no off-screen arrow; no ship class
/// 0 to 7 is among them.
/// </summary>
public enum ShipType
{
    Default = 0,
    Quzhu = 1, // 驱逐
    Qingzhu = 2, // 轻巡
    Zhongzhu = 3, // 重巡
    Zhanlie = 4, // 战列
    Qinghang = 5, // 轻航
    Zhanghang = 6, // 正航
    Hangmu = 7, // 航母
    分队长舰 = 8,
    护卫航母 = 9,
    战斗护卫航母 = 10,
    大型航母 = 11,
    DogShip = 99,
}

/// <summary>
/// Award means ready to hand in and comes before Closed.
/// </summary>
public enum TaskStatusEnum
{
    /// <summary>
    /// 不能接受
    /// </summary>
    Unacceptable = 0,
    /// <summary>
    /// 已经接受
    /// </summary>
    Accepted = 1,
    /// <summary>
    /// 可以提交
    /// </summary>
    Award = 2,
    /// <summary>
    /// 已经完成
    /// </summary>
    Closed = 3,
}

public enum PointType
{
    /// <summary>
    /// 随机点
    /// </summary>        
    RandomPoint = 0,

    /// <summary>
    /// 敌舰点
    /// </summary>
    EnemyPoint = 1,

    /// <summary>
    /// 资源点
    /// </summary>
    ResPoint = 2,

    /// <summary>
    /// 船点
    /// </summary>
    HarbourPoint = 3,

    /// <summary>
    /// 飞机点
    /// </summary>
    AirPoint = 4,

    /// <summary>
    /// 补给点
    /// </summary>
    SupplyPoint = 5,
    
    /// <summary>
    /// 小怪物
    /// </summary>
    LittleBoss = 6,
    /// <summary>
    /// 大怪物
    /// </summary>
    BigBoss = 7,
}
