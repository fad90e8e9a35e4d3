/*
 * Six-strike missile barrage. OnDo anchors Shapes[0] at the caster and gives each target one of
 * the six strikes in order; any strikes left over go to random points. It places a pooled marker
 * at each strike point and raises a MissileAttack event carrying the marker, the next launch mount
 * and a flight delay. Subclasses change only how the random points are chosen.
 */
using Game.Command;
using Game.Event;
using Game.Shape;
using Game.Pool;
using UnityEngine;

namespace Game.Battle
{
    /// <summary>
    /// Payload of EnumEventType.MissileAttack. OnDo reuses one instance and overwrites its fields
    /// before each of the six sends.
    /// </summary>
    public class MissileInfo
    {
        public ISkill skill;
        public Transform missile;
        public Vector3 hitPos;
        public float delay;
    }

    //范围内导弹轰炸 挂点为机体预制件中arms_001 - arms_006 按顺(001,002,003,004,005,006...循环)
    public class BossSkill04 : BossSkill
    {
        /// <summary>
        /// Last launch mount used, from 1 to 6. It is kept across casts, so the cycle continues
        /// from where it stopped. The local pos in OnDo is a strike point, not this field.
        /// </summary>
        protected int pos = 0;
        MissileInfo info = new MissileInfo();

        protected override void OnDo()
        {
            Game.Shape.IShape2D shape = Shapes[0];

            //释放技能视野内
            Transform unit = Controller.UnitTransform;
            shape.SetParam(new Vector2(unit.position.x, unit.position.z), new Vector2(unit.forward.x, unit.forward.z).normalized);

            // Targets take the first of the six strikes, one each; the rest go to random points.
            for (int i = 0; i < 6; i++) {
                //计算轰炸点
                Vector3 pos = i < targetList.Count ? targetList[i].Position : GetRandomPos(shape);
                //计算轰炸点与机体间距离
                float distance = Vector3.Distance(pos, Controller.Position);
                // Flight time from distance and bullet speed: 30 units at speed 10 gives 3
                // seconds.
                float delay = distance / bulletConfig.bulletSpeed;

                //创建轰炸点 3秒后回收
                var marker = Summoner.AssetManager.LoadGameObjectPooledSync("EmptyObj");
                marker.name = "EmptyObj";
                marker.transform.position = pos;
                BattleTool.DelayRecycleObj(marker, "EmptyObj", 3f);

                info.skill = this;
                info.missile = marker.transform;
                info.hitPos = GetMissilePos();
                info.delay = delay;
                Singleton<EventCenter>.Instance.SendEvent(EnumEventType.MissileAttack, info);
            }

            {
                IManagedObj pooled = ObjectPool.Instance.Get(typeof(UnitMoveCommand));
                UnitMoveCommand cmd = pooled as UnitMoveCommand;
                cmd.SetParam(1f, Controller);
                CommandCenter.Instance.AddCommand(cmd);
            }
        }

        protected virtual Vector3 GetRandomPos(Game.Shape.IShape2D shape)
        {
            // Requires Shapes[0] to be a Circle. The point lies between half the radius and the
            // full radius from the caster, at a random yaw.
            Circle circle = (Circle)shape;
            float range = UnityEngine.Random.Range(circle.radius / 2, circle.radius);
            Vector3 posTmp = Controller.Position + Quaternion.Euler(new Vector3(0, UnityEngine.Random.Range(0f, 360f), 0)) * Controller.UnitTransform.forward * range;
            return posTmp;
        }

        public override Vector3 GetMissilePos()
        {
            // The counter advances before use, so calls yield 1, 2, …, 6, 1, … and the paths
            // arms/arms_001 through arms/arms_006.
            this.pos++;
            if (pos > 6) {
                pos = 1;
            }
            return Controller.UnitTransform.Find("arms/arms_00" + pos).position;
        }
    }
}
