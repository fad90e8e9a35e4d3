/*
 * Steers a bullet supplied by the caller through optional waypoints, then toward a final point or
 * a live target that it keeps following. The first tick already moves the bullet, because SetParam
 * receives an existing bullet. Each tick advances a local clock, turns the bullet toward the
 * current goal at up to 360 deg/s, and moves it at a speed picked from an optional time-based
 * schedule. Reaching the last goal calls End, and the command also stops at maxFlyTime. Exit
 * spawns the hit effect and frees the bullet, while OnInterrupt only frees it.
 */
using UnityEngine;
using Game.Battle;
namespace Game.Command {
    public class BulletFollowFlyCommand : CommandBase, Pool.IManagedObj {
        private Transform bullet;
        private Game.Config.BulletConfig bulletConfig;
        private Transform lockTarget;
        private bool isHit;
        private Vector3[] points;           //曲线飞行的点
        private Vector3 pointLast;
        private int pathIndex;

        private float rotSpeed = 360;
        private float nearDistance = 2f;

        private float maxFlyTime;
        private bool isArrivedTarget;

        private float[] changeSpeedTimes;
        private float[] changeSpeeds;
        private float currentTime;

        public BulletFollowFlyCommand() {
            
        }

        public override void Excute() {

            currentTime += TimeManager.DeltaTime;
            Move();

            if (isArrivedTarget ) {
                End();
            }
        }

        void End() {
            DurationTime = TimeManager.Instance.BattleTime;
        }

        void Move() {

            if (isArrivedTarget) {
                return;
            }

            if (bullet == null) {
                return;
            }

            // A locked target overrides the final point every tick, so the bullet follows the
            // target as it moves.
            if (lockTarget != null) {
                pointLast = lockTarget.position;
            }

            Vector3 targetPos = (points == null || pathIndex >= points.Length) ? pointLast : points[pathIndex];
            float distance = (targetPos - bullet.transform.position).magnitude;
            // Goals count as reached within 2 units. Passing a waypoint only bumps the index, and
            // arrival is declared only when the final point or target is within range. Neither
            // case moves the bullet on that tick.
            if (distance <= nearDistance) {
                if (points == null || pathIndex >= points.Length) {
                    isArrivedTarget = true;
                }
                else {
                    pathIndex++;
                }
                return;
            }

            Vector3 dir = (targetPos - bullet.transform.position).normalized;
            // Like the path command, but at 360 deg/s. The instant-turn cutoff of 0.1 s means any
            // error of 36 degrees or less is turned away at once.
            float angle = Vector3.Angle(bullet.transform.forward, dir) / rotSpeed;
            if (angle > 0.1f || angle < -0.1f) {
                bullet.transform.forward = Vector3.Slerp(bullet.transform.forward, dir, TimeManager.DeltaTime/angle).normalized;
            }
            else {
                bullet.transform.forward = Vector3.Slerp(bullet.transform.forward, dir, 1f).normalized;
            }

            float speed = bulletConfig.bulletSpeed;
            if(changeSpeeds != null && changeSpeeds.Length > 0) {
                // The schedule is scanned from the end to find the latest switch time already
                // reached. It expects ascending times and a speeds array at least as long as the
                // times array. With times {0.5, 1.2} and speeds {5, 12}, the speed is 5 at 0.8 s
                // and 12 at 1.5 s. Before 0.5 s, the config speed applies.
                for(int i = changeSpeedTimes.Length - 1; i >= 0; i--) {
                    if (currentTime >= changeSpeedTimes[i]) {
                        speed = changeSpeeds[i];
                        break;
                    }
                }
            }

            bullet.transform.position += bullet.transform.forward * speed * TimeManager.DeltaTime;
        }

        public void SetParam(Game.Config.BulletConfig mBulletConfig, Transform bullet, Transform target = null, float maxFlyTime = 2f, bool hit = false, float delayTime = 0, Vector3[] points = null, float[] changeSpeedTimes = null, float[] changeSpeeds = null) {
            this.bullet = bullet;
            this.points = points;
            this.pathIndex = 0;
            DurationTime = maxFlyTime;                                                     //设定飞行的最大时限
            this.maxFlyTime = maxFlyTime;
            IsConstant = true;
            this.isArrivedTarget = false;
            this.isHit = hit;
            this.bulletConfig = mBulletConfig;
            this.lockTarget = target;
            // With no waypoints and no target, the final goal defaults to the world origin.
            this.pointLast = (points != null && points.Length > 0) ? points[points.Length - 1] : Vector3.zero;
            this.DelayTime = delayTime;
            this.changeSpeeds = changeSpeeds;
            this.changeSpeedTimes = changeSpeedTimes;
            this.currentTime = 0;
            // The bullet passed in may be a reused pooled object, so its old trails are wiped
            // before flight.
            clear();
        }

        public override void OnInterrupt() {
            if (bullet != null) {
                clear();
                Summoner.AssetManager.DeleteAsset(bullet.gameObject);
            }
        }

        public void Reset() {
            DelayTime = 0;
        }

        public override void Exit() {
            if (bullet != null) {
                // Runs before the asset is handed back, only while bullet is still valid.
                BattleEffect.SpawnHitEffect(0, isHit, bullet.position, bulletConfig, null, bullet.rotation);
                clear();
                Summoner.AssetManager.DeleteAsset(bullet.gameObject);
            }
        }

        void RecycleObj() {
            if (bullet != null) {
                Summoner.AssetManager.DeleteAsset(bullet.gameObject);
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
