namespace Game.Config
{
    //策划约定 字段名（可选）
    public class WarshipLevelConfig : IConfig
    {
        /// <summary>
		/// Id:Id
		/// </summary>
        public int id;
        /// <summary>
		/// 等级累积经验:Exp
		/// </summary>
        public uint levelExp;
        /// <summary>
		/// 舰船等级:Lev
		/// </summary>
        public uint level;

        /// <summary>
        /// Keyed by id, not by level. levelExp is the cumulative experience for the level.
        /// </summary>
        public int Key
        {
            get { return id; }
        }
    }
}
