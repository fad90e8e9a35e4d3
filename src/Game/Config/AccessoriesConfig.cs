/*
 * Two plain value structs: AccessAttri pairs a suit id and type with a double value, and
 * AccessoriesSlot holds type, level and maxStrLv.
 */
namespace Game.Config
{
    /// <summary>
    /// 配件属性
    /// </summary>
    public struct AccessAttri
    {
        public int suitId;
        public double value;
        public int type;
    }

    /// <summary>
    /// 配件槽位
    /// </summary>
    public struct AccessoriesSlot
    {
        public int type;
        public int level;
        public int maxStrLv;
    }
}
