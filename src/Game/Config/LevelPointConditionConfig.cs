/*
 * Holds one row of plain data fields, exposed to its table through Key, which returns id.
 */
using UnityEngine;
using LitJson;

namespace Game.Config
{
    public class LevelPointConditionConfig : IConfig
    {
        public int id;

        public byte type;

        public byte shipType;

        public byte condition;

        public int number;

        public string des;


        public int Key { get { return id; } }
    }
}
