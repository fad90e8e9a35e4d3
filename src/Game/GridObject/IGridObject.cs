using Game.Config;

namespace Game.GridObject
{
    // GridObject: 放在格子上的物体（与物体的逻辑相关信息）
    public enum EnumAreaType
    {
        /// <summary>
        /// Sea is 0, so a default EnumAreaType means the walkable sea area.
        /// </summary>
        Sea,
        Sand,
        Obstacle,
        All,

    }
    /// <summary>
    /// GridLayer is a byte, so layers range from 0 to 255.
    /// </summary>
    public interface IGridObject
    {
        // 物体生成逻辑格子或移动到目标格子之前，会检测该格子的AreaType是否可以生成该物体或可移动至此。
        // AreaType_Sea， 可行走的区域，船只可以在海里移动
        // AreaType_Sand, 不可行走的区域，船只不可以在沙滩上移动
        // AreaType_Obstacle， 障碍区域，只有设置为不占格的物体才可以spawn在障碍区域上, 船只不可以在障碍上移动
        EnumAreaType AreaType { get; }

        // IMPORTANT:可直接修改实现
        // 物体在网格上的位置
        Pos GridPos { set; get; }
        // 物体的大小（大小使用网格数表示）
        SizeData Size { get; }
        // 物体所在的层级（如：要像墙壁一样放置在网格的间隔线上，应该放在 GridLayer 为1的层上, 在地面上例如船只放在GridLayer为0的层上）
        byte GridLayer { get; }


    }
}
