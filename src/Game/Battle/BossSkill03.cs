/*
 * Fires a fan of num bullets across the sector in Shapes[0], then queues a UnitMoveCommand for the
 * caster.
 */
using Game.Command;
using Game.Pool;
using Game.Shape;
using UnityEngine;

namespace Game.Battle
{
    public class BossSkill03 : BossSkill
    {
        int num = 5;

        protected override void OnDo()
        {
            IShape2D shape = Shapes[0];
            Transform unit = Controller.UnitTransform;
            shape.SetParam(new Vector2(unit.position.x, unit.position.z), new Vector2(unit.forward.x, unit.forward.z).normalized);
            Sector sector = (Sector)shape;

            // The step is the sector angle divided by num, starting at -angle/2. With 90 degrees
            // and 5 bullets the yaws are -45, -27, -9, 9 and 27.
            float angle = sector.angle / num;
            for (int i = 0; i < num; i++) {
                var bullet = GenerateBullet();
                // Unparented so the bullet no longer moves with the ship. It starts at the ship's
                // origin, where GenerateBullet placed it.
                bullet.transform.SetParent(null);
                // 子弹朝向
                Vector3 direction = Quaternion.Euler(0f, -sector.angle / 2 + angle * i, 0f) * Controller.UnitTransform.forward;
                bullet.transform.rotation = Quaternion.LookRotation(direction);
                bullet.transform.position += Vector3.up;
                // Flight time is radius divided by speed, so each bullet covers about the sector
                // radius.
                BattleTool.BulletFly(false, bullet.transform, sector.radius / bulletConfig.bulletSpeed, bulletConfig, true);
            }

            {
                IManagedObj pooled = ObjectPool.Instance.Get(typeof(UnitMoveCommand));
                UnitMoveCommand cmd = pooled as UnitMoveCommand;
                cmd.SetParam(1f, Controller);
                CommandCenter.Instance.AddCommand(cmd);
            }
        }
    }
}
