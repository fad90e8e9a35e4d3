/*
 * Battle order that makes its target retreat when executed; the target must be a ShipController.
 */
using UnityEngine;

namespace Game.Battle
{
    public class RetreatOrder : BattleOrderBase
    {
        public override void Excute()
        {
            ShipController controller = GetTarget() as ShipController;
                       
            controller.Retreat();
        }
    }
}
