/*
 * Holds one secretary row linking a ship id and type to text and speech numbers, keyed by id.
 */
using UnityEngine;
using LitJson;
namespace Game.Config
{
    /// <summary>
    /// 秘书文本配置
    /// </summary>
    public class SecretaryConfig : IConfig
    {
        public int id;
        public int shipId;
        public int type;
        public int text;
        public int speech;
        public int Key { get { return id; } }
    }
}
