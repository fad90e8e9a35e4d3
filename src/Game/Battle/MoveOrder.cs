/*
 * Battle order that stores a destination as three doubles copied from a Vector3; its Excute does
 * nothing.
 */
using UnityEngine;

namespace Game.Battle
{
    public class MoveOrder : BattleOrderBase
    {
        public double x;
        public double y;
        public double z;

        public override void Excute()
        {

        }

        public void SetPos(Vector3 pos)
        {
            x = pos.x;
            y = pos.y;
            z = pos.z;
        }
    }
}
