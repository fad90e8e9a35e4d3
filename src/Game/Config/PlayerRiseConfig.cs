/*
 * Maps each level, which also serves as the key, to an exp value.
 */
using LitJson;
using UnityEngine;
namespace Game.Config
{
    public class PlayerRiseConfig : IConfig
    {
        public uint level;

        public ulong exp;

        public int Key { get { return (int)level; } }
    }
}
