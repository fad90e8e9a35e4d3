/*
 * Base for battle commands that carry a Frame, an Index and a TargetId; subclasses implement
 * Excute and resolve units through BattleTool.Controller.GetUnitByIndex.
 */
using UnityEngine;

namespace Game.Battle
{
    public abstract class BattleOrderBase : IBattleOrder
    {
        public uint Frame { get; set; }

        public long TargetId { get; set; }

        public abstract void Excute(); 

        protected IUnitController GetTarget()
        {
            return GetTarget(TargetId);
        }

        protected IUnitController GetTarget(long id)
        {
            return  BattleTool.Controller.GetUnitByIndex(id);
        }

        public uint Index { get; set; }
    }
}
