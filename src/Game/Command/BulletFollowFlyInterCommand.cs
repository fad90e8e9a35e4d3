/*
 * Flies a pooled bullet model from its parent toward a target, steering each frame through
 * optional waypoints and ending with an impact effect. SetParam loads all state and must run
 * before the first Excute. That first Excute only spawns the model. Later calls advance the shared
 * currentTime, steer and move the model with Move, and call End once it comes within nearDistance
 * of the final point. Exit and OnInterrupt clear the trails and hand the model back to the asset
 * manager, and Exit also spawns the impact effect at the model's last pose.
 */
using Game.Battle;
using Game.Config;
using Game.Event;
using Game.Pool;
using UnityEngine;


namespace Game.Command
{
	public class BulletFollowFlyInterCommand:CommandBase,IManagedObj
	{
        private Transform bullet;
        private Transform bulletParent;
        private BulletConfig bulletConfig;
        private Transform lockTarget;
        /// <summary>
        /// Turn rate in degrees per second; Move divides the remaining angle by it to get the time
        /// a turn should take.
        /// </summary>
        private float rotSpeed = 360f;
        /// <summary>
        /// Distance in world units within which a waypoint or the final point counts as reached.
        /// </summary>
        private float nearDistance = 2f;
        private bool isHit;
        private Vector3[] points;
        /// <summary>
        /// Final destination: the target's live position while it exists, else the last position
        /// seen, or Vector3.zero when SetParam got no target.
        /// </summary>
        private Vector3 pointLast;
        private int pathIndex;
        private float maxFlyTime;
        private bool isArrivedTarget;
        /// <summary>
        /// Parallel to changeSpeeds: changeSpeedTimes[i] is the elapsed flight time from which
        /// changeSpeeds[i] replaces the configured speed.
        /// </summary>
        private float[] changeSpeedTimes;
        private float[] changeSpeeds;
        private float currentTime=0;
        public BulletFollowFlyInterCommand()
        {
        }

		public override void Excute ()
		{
			// No model yet means this is the first call after SetParam, so the model is spawned
			// and this frame does no movement.
			if (bullet == null) {
                bullet = GenerateBullet().transform;
                clear();
                return;
            }
            currentTime += TimeManager.DeltaTime;
            Move();
            if (isArrivedTarget)
            {
                End();
            }
		}

		private GameObject GenerateBullet(){
            // Entry 0 of the resource list is the flying model; SpwanEffectCommand reads entries 1
            // and 2 for its effects.
            GameObject bul = Summoner.AssetManager.LoadGameObjectPooledSync(bulletConfig.ResourcePathList[0],false);
            bul.name = bulletConfig.ResourcePathList[0];
            bul.transform.SetParent(bulletParent);
            bul.transform.localScale = Vector3.one;
            // Starts one unit above the parent's origin, then faces the first waypoint if there is
            // one, else the locked target.
            bul.transform.localPosition = Vector3.up;
            CommonFunction.ClearTrail(bul.transform);
            if (points != null && points.Length > 0)
            {
                bul.transform.forward = (points[0] - bul.transform.position).normalized;
            }
            else
            {
                bul.transform.LookAt(lockTarget);
            }
            bul.SetActive(true);

            //声音播放
            BattleBulletVoiceInfo voiceInfo = BattleBulletVoiceInfo.Instance.GetBattleBulletVoiceInfo(bul, bulletConfig,false);
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.FireVoice, voiceInfo);
            return bul;
        }

        /// <summary>
        /// Arrival ends the flight by moving DurationTime, first set to maxFlyTime, to the current
        /// battle time.
        /// </summary>
        private void End(){
            this.DurationTime = TimeManager.Instance.BattleTime;
        }

        void Move()
        {
            if (isArrivedTarget)
            {
                return;
            }
            if (bullet == null)
            {
                return;
            }

            if (lockTarget != null) {
                pointLast = lockTarget.position;
            }
            // Waypoints are visited in order; once pathIndex passes the last one, the destination
            // is pointLast.
            Vector3 to = points == null || pathIndex >= points.Length ? pointLast : points[pathIndex];
            float disTo = UnityEngine.Vector3.Magnitude(to - bullet.transform.position);
            // Reaching a point only advances pathIndex or flags arrival; the bullet does not move
            // in that frame.
            if (disTo <= nearDistance)
            {
                if (points == null || pathIndex >= points.Length)
                {
                    isArrivedTarget = true;
                }
                else
                {
                    pathIndex++;
                }
                return;
            }
            Vector3 targetDir =( to - bullet.transform.position).normalized;

            // Time the turn should take. For example, a 90 degree gap at 360 degrees per second
            // gives 0.25 s, so with a 0.02 s frame the forward vector slerps 0.08 of the way. Gaps
            // of 36 degrees or less give 0.1 s or less and snap straight to the target direction.
            float time = Vector3.Angle(bullet.transform.forward, targetDir) / rotSpeed;
            if (time > 0.1f || time < -0.1f)
            {
                bullet.transform.forward = UnityEngine.Vector3.Slerp(bullet.transform.forward, targetDir, TimeManager.DeltaTime / time).normalized;
            }
            else
            {
                bullet.transform.forward = UnityEngine.Vector3.Slerp(bullet.transform.forward, targetDir, 1).normalized;
            }
            float speed = bulletConfig.bulletSpeed;
            if (changeSpeeds != null && changeSpeeds.Length > 0)
            {
                // Scans from the last entry back and takes the first whose time has passed. For
                // example, times {0.5, 1} and speeds {10, 20} at 0.7 s give 10; before 0.5 s,
                // bulletSpeed stays.
                for (int i = changeSpeedTimes.Length - 1; i >= 0; i--)
                {
                    if (currentTime >= changeSpeedTimes[i])
                    {
                        speed = changeSpeeds[i];
                        break;
                    }
                }
            }

            bullet.transform.position += bullet.transform.forward * speed * TimeManager.DeltaTime;
        }

		public void SetParam(BulletConfig mBulletConfig,Transform bulletParent,Transform target=null,float maxFlyTime=2f,bool hit=false,float delayTime=0,Vector3[] points =null,float[] changeSpeedTimes=null,float[] changeSpeeds=null)
		{
			bullet = null;
            this.points = points;
            this.bulletParent = bulletParent;
            pathIndex=0;
            DurationTime = maxFlyTime;
            this.maxFlyTime = maxFlyTime;
            IsConstant = true;
            isArrivedTarget = false;
            isHit = hit;
            bulletConfig = mBulletConfig;
            lockTarget = target;
            // With no target, pointLast is Vector3.zero, so a flight without a target ends at the
            // world origin after its waypoints.
            pointLast = target != null ? target.position : Vector3.zero;
            DelayTime = delayTime;
            this.changeSpeeds = changeSpeeds;
            this.changeSpeedTimes = changeSpeedTimes;
            currentTime = 0;
		}

		public override void OnInterrupt ()
		{
			if (bullet != null)
            {
                clear();
                Summoner.AssetManager.DeleteAsset(bullet.gameObject);
			}
		}

		public void Reset ()
		{
            DelayTime = 0;
		}

		public override void Exit ()
		{
            // Trails are cleared before the model goes back to the asset manager.
            if (bullet != null)
            {
                clear();
                Summoner.AssetManager.DeleteAsset(bullet.gameObject);
			}
            //生成爆炸特效
            if (bullet != null)
            {
                BattleEffect.SpawnHitEffect(
				0,
                isHit,
                bullet.position,
				bulletConfig,
                null,
                bullet.rotation);
            }
		}

        private void RecycleObj()
        {
            if (bullet != null)
            {
                Summoner.AssetManager.DeleteAsset(bullet.gameObject);
            }
        }

        void clear(){
            if (bullet == null)
            {
                return;
            }
            // 清除尾迹
            TrailRenderer[] trails = bullet.transform.GetComponentsInChildren<TrailRenderer>();
            if (trails != null && trails.Length > 0)
            {
                foreach (TrailRenderer trail in trails)
                {
                    trail.Clear();
                }
            }
        }

        public void Recycle ()
		{
			ObjectPool.Instance.Store(this);
		}
	}
}
