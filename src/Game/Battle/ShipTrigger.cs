using Game.Config;
using System.Collections.Generic;
using UnityEngine;
namespace Game.Battle
{
    /// <summary>
    /// 任一敌人出现该类型战舰时为战舰释放波纹
    /// </summary>
    public class ShipTrigger : SkillTrigger
    {
        public override void Reset()
        {
        }

        protected override bool OnTrigger(TriggerEvent ev)
        {
            EnumSkillTrigger triggerType = ev.triggerType;
            if (triggerType != EnumSkillTrigger.SpecShip)
            {
                return false;
            }
            // The event parameter is the ship whose team is excluded from the scan.
            if (!(ev.param is ShipController))
            {
                return false;
            }
            ShipController controller = ev.param as ShipController;
            // Only units on teams other than the owner's are scanned, so only a ship of the
            // configured ID on the enemy side triggers the skill.
            foreach (List<IUnitController> seaList in BattleTool.Controller.teamSeaLists)
            {
                if (seaList.Contains(controller))
                {
                    continue;
                }
                foreach (IUnitController unit in seaList)
                {
                    if (!(unit is ShipController))
                    {
                        continue;
                    }
                    ShipController ship = unit as ShipController;
                    if (ship.ConfigID == mConfig.GetCondition(level))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
