/*
 * An item id and quantity pair, filled by JsonMapper from SkillConfig's consumption cell.
 */
using Game.Config;
using LitJson;
using UnityEngine;

namespace Game.Config
{
    public class SkillUpgradeConsumption
    {
        public uint itemid;
        public int itemquantity;
    }
}
