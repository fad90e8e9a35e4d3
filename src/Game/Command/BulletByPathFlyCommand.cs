/*
 * Flies a pooled bullet through a list of waypoints, each with its own speed. After the delay, the
 * first Excute spawns the bullet under bulletParent and, if the hit effect defines a size, places
 * a range marker at the final point. Each later tick steers and moves the bullet toward the
 * current waypoint until every point has been passed. Exit spawns the hit effect where the bullet
 * stopped and then frees both objects, while OnInterrupt only frees them. Instances are reused
 * through the pool, so SetParam resets all per-flight state.
 */
using UnityEngine;
using Game.Battle;
using Game.Config;
namespace Game.Command {
    public class BulletByPathFlyCommand : CommandBase, Pool.IManagedObj {

        private Transform bullet;
        private Transform bulletParent;
        private Transform targetRange;
        private BulletConfig bulletConfig;
        private Vector3[] points;
        private float[] pointSpeeds;
        private int pathIndex;
        private float rotSpeed = 240;
        private float lastDistance = float.MaxValue;
        private ISkill skill;

        public BulletByPathFlyCommand() {

        }

        public override void Excute() {

            // A null bullet marks the first tick after SetParam, because SetParam nulls it. That
            // tick only spawns objects and does not move anything.
            if (bullet == null) {
                bullet = GenerateBullet().transform;
                // The pooled bullet may still carry trails from its last flight, so they are wiped
                // after it is placed.
                clear();
                // The hit effect is loaded only to read its EndSize and is deleted straight after.
                // With EndSize 1.5, the marker gets scale (3, 3, 3).
                var hitEffectObject = Summoner.AssetManager.LoadGameObjectPooledSync(bulletConfig.ResourcePathList[1], true);
                var hitEffect = hitEffectObject.GetComponent<HitEffectBehaviour>();
                if(hitEffect != null) {
                    targetRange = Summoner.AssetManager.LoadGameObjectPooledSync("fx_round_attack_03", true).transform;
                    targetRange.localScale = new Vector3(2 * hitEffect.EndSize, 2 * hitEffect.EndSize, 2 * hitEffect.EndSize);
                    targetRange.localPosition = points[points.Length - 1];
                }
                Summoner.AssetManager.DeleteAsset(hitEffectObject);
                
                return;
            }

            Move();

            // The index only passes the end when Move snaps the bullet onto the last point.
            if (isFinish()) {
                End();
            }
        }

        bool isFinish() {
            return pathIndex >= points.Length;
        }

        GameObject GenerateBullet() {
            GameObject item = Summoner.AssetManager.LoadGameObjectPooledSync(bulletConfig.ResourcePathList[0], false);
            item.name = bulletConfig.ResourcePathList[0];
            item.transform.SetParent(bulletParent);
            item.transform.localScale = Vector3.one;
            item.transform.localPosition = Vector3.zero;
            // The bullet is aimed at the first waypoint from its world position after it has been
            // placed at the parent's origin.
            item.transform.forward = (points[0] - item.transform.position).normalized;
            item.SetActive(true);

            // Each spawned bullet raises a FireVoice event built from the bullet object and its
            // config.
            BattleBulletVoiceInfo info = BattleBulletVoiceInfo.Instance.GetBattleBulletVoiceInfo(item, bulletConfig);
            Game.Event.EventCenter.Instance.SendEvent(Game.Event.EnumEventType.FireVoice, info);
            return item;
        }

        void End() {
            // This runs once the last waypoint is reached, replacing the maximum fly time that
            // SetParam put in DurationTime.
            DurationTime = TimeManager.Instance.BattleTime;
        }

        void Move() {

            if (pathIndex >= points.Length) {
                return;
            }

            if (bullet == null) {
                return;
            }

            Vector3 targetPos = points[pathIndex];
            float distance = (targetPos - bullet.transform.position).magnitude;
            // A waypoint counts as reached when the bullet is within 0.1 units of it or is no
            // longer getting closer. For example, if the distance was 0.4 and is now 0.5, the
            // bullet overshot, so it snaps onto the point and the next segment starts.
            // lastDistance is reset so the next point's first distance always passes the check.
            if (distance <= 0.1f || distance >= lastDistance) {
                bullet.transform.position = targetPos;
                lastDistance = float.MaxValue;
                pathIndex++;
                return;
            }
            lastDistance = distance;
            Vector3 dir = (targetPos - bullet.transform.position).normalized;
            // The angle is turned into the seconds a 240 deg/s turn would need. At 120 degrees
            // that is 0.5 s, so with a 0.02 s tick the bullet slerps 4% of the way. At 24 degrees
            // or less, it faces the point at once.
            float angle = Vector3.Angle(bullet.transform.forward, dir) / rotSpeed;
            if (angle > 0.1f || angle < -0.1f) {
                bullet.transform.forward = Vector3.Slerp(bullet.transform.forward, dir, TimeManager.DeltaTime/angle).normalized;
            }
            else {
                bullet.transform.forward = Vector3.Slerp(bullet.transform.forward, dir, 1f).normalized;
            }

            // Each segment uses the speed stored at the same index as its target point, so
            // pointSpeeds needs at least as many entries as points.
            bullet.transform.position += bullet.transform.forward * pointSpeeds[pathIndex]  * TimeManager.DeltaTime;
            
        }


        /// <summary>
        /// Makes a one-point path to the target, flown at the config's bullet speed.
        /// </summary>
        public void SetParam(BulletConfig bulletConfig, Transform bulletParent, ISkill skill, Vector3 targetPosition, float delay = 0, float maxFlyTime = 2f) {
            SetParam(bulletConfig, bulletParent, skill, new Vector3[] { targetPosition }, new float[] { bulletConfig.bulletSpeed }, delay, maxFlyTime);
        }

        public void SetParam(BulletConfig bulletConfig, Transform bulletParent, ISkill skill, Vector3[] points, float[] pointSpeeds, float delay = 0, float maxFlyTime = 2f) {
            bullet = null;
            this.points = points;
            this.bulletParent = bulletParent;
            this.pathIndex = 0;
            this.skill = skill;
            DurationTime = maxFlyTime;
            IsConstant = true;
            this.bulletConfig = bulletConfig;
            DelayTime = delay;
            this.pointSpeeds = pointSpeeds;
            lastDistance = float.MaxValue;
        }

        public override void OnInterrupt() {
            RecycleObj();
        }

        public void Reset() {
            DelayTime = 0;
        }

        public override void Exit() {
            // Impact happens only on a normal exit, at the bullet's final position and facing.
            BattleEffect.SpawnHitNLEffect(0, true, skill, bullet.position, null, bullet.rotation); //执行打击碰撞
            RecycleObj();
        }

        void RecycleObj() {
            if (bullet != null) {
                Summoner.AssetManager.DeleteAsset(bullet.gameObject);
                bullet = null;
            }
            if (targetRange != null) {
                Summoner.AssetManager.DeleteAsset(targetRange.gameObject);
                targetRange = null;
            }
        }



        void clear() {

            if (bullet == null) {
                return;
            }

            TrailRenderer[] trs = bullet.transform.GetComponentsInChildren<TrailRenderer>();
            if (trs != null && trs.Length > 0) {
                foreach (TrailRenderer tr in trs) {
                    tr.Clear();
                }
            }
        }

        public void Recycle() {
            Game.Pool.ObjectPool.Instance.Store(this);
        }
    }
}
