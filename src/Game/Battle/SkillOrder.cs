/*
 * Battle order that launches the target ship's active skill with a stored direction and, for
 * lock-on skills, a stored aim target id, where 0 means no target.
 */
using UnityEngine;

namespace Game.Battle
{
    public class SkillOrder : BattleOrderBase
    {
        
        public double x;
        public double y;
        public double z;

        public long aimTargetId;

        public override void Excute()
        {
            ShipController controller = GetTarget() as ShipController;
            controller.ActiveSkill.SkillDir = new Vector3((float)x, (float)y, (float)z);
            
            // Only lock-on skills take an aim target; a target that cannot be found or is already
            // at zero hp becomes null before launch.
            if (controller.ActiveSkill.IsLock())
            {
                if (aimTargetId == 0)
                {
                    controller.ActiveSkill.AimTarget = null;
                }
                else
                {
                    IUnitController unit = GetTarget(aimTargetId);
                    if (unit != null)
                    {
                        if (unit.CurrentHp <= 0)
                        {
                            unit = null;
                        }
                    }
                    controller.ActiveSkill.AimTarget = unit;
                }
            }
           
            controller.ActiveSkill.LaunchSkill();
        }

        public void SetAimTarget(IUnitController aimTarget)
        {
            if (aimTarget == null)
            {
                aimTargetId = 0;
            }
            else
            {
                // The stored id is the unit's InstanceID, which Excute resolves again through
                // GetTarget.
                aimTargetId = (long)aimTarget.InstanceID;
            }
        }

        public void SetDir(Vector3 dir)
        {
            x = dir.x;
            y = dir.y;
            z = dir.z;
        }
    }
}
