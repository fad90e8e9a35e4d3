using System;
using LitJson;

namespace Game.Config
{    
    /// <summary>
    /// Fleet formation row: an unlock condition and a formation id.
    /// </summary>
    public class FormationConfig : IConfig
    {
        /// <summary>
        /// 编号
        /// </summary>
        public Int32 id;

        /// <summary>
        /// 开启条件
        /// </summary>
        public Int32 condition;

        /// <summary>
        /// 舰队队形ID
        /// </summary>
        public Int32 formationId;

        public int Key { get { return id; } }
    }
}
