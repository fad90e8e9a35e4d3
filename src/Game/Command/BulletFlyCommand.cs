/*
 * Moves a fired bullet in one of two modes. In straight mode, Excute translates it forward at the
 * config speed each tick and, when locked, turns it toward a target. In curve mode, a DOTween
 * CatmullRom path does all the moving, and the tween's completion spawns the hit effect and
 * deletes the bullet. For that reason Excute, Exit and OnInterrupt leave curve bullets alone.
 * DurationTime is set to the fly time, so straight bullets end by timeout and not by contact.
 */
using UnityEngine;
using DG.Tweening;
using Game.Battle;
namespace Game.Command {
    public class BulletFlyCommand : CommandBase, Pool.IManagedObj {
        private Transform bullet;
        private Game.Config.BulletConfig bulletConfig;
        private bool isLockTarget;
        private Transform lockTarget;
        private BattleController battleController;
        private bool isHit;
        private bool isCurve = false;       //是否为曲线飞行
        private Vector3[] points;           //曲线飞行的点

        public BulletFlyCommand() {
            
        }

        public override void Excute() {
            if (isCurve) {
                return;
            }
            bullet.Translate(Vector3.forward * bulletConfig.bulletSpeed * TimeManager.DeltaTime);
            if (isLockTarget) {
                Vector3 lookat = lockTarget.position - bullet.position;

                Quaternion rotation = Quaternion.LookRotation(lookat);
                // Lerp with DeltaTime as the fraction closes that share of the remaining rotation
                // each tick. A 0.02 s tick turns the bullet 2% of the way toward the target.
                bullet.rotation = Quaternion.Lerp(bullet.rotation, rotation, TimeManager.DeltaTime);

            }
        }

        public void SetParam(bool curve, BattleController c, Transform mBullet, float flyTime, Game.Config.BulletConfig mBulletConfig, bool hit = false, bool isLock = false, Transform target = null, float delayTime = 0, Vector3[] points = null) {
            isCurve = curve;
            this.points = points;
            if (isCurve) {
                // Without caller points, the path is built as a shallow arc along the bullet's
                // forward. For example, speed 10 and flyTime 1.5 give dis 15, a midpoint 7.5 ahead
                // and 1 up, and an end 15 ahead. Only the parameter is replaced, so the points
                // field keeps the caller's null.
                if(points == null) { 
                    points = new Vector3[3];
                    float dis = mBulletConfig.bulletSpeed * flyTime;
                    var middlePoint = mBullet.position + mBullet.forward * dis / 2.0f;
                    middlePoint = new Vector3(middlePoint.x, middlePoint.y + dis / 15f, middlePoint.z);
                    var endPoint = mBullet.position + mBullet.forward * dis;
                    points[0] = mBullet.transform.position;
                    points[1] = middlePoint;
                    points[2] = endPoint;
                }
                // The tween runs on its own time for flyTime seconds, separately from this
                // command's ticks. Its callback captures the arguments, so it does not read fields
                // that a later SetParam may change.
                mBullet.transform.DOPath(points , flyTime , PathType.CatmullRom, PathMode.Full3D, 5).
                    SetLookAt(0f , Vector3.forward).
                    SetSpeedBased(false).
                    SetEase(Ease.Linear).
                    OnComplete(() => {
                        BattleEffect.SpawnHitEffect(0, hit, mBullet.position, mBulletConfig);
                        mBullet.gameObject.name = mBulletConfig.ResourcePathList[0];
                        Summoner.AssetManager.DeleteAsset(mBullet.gameObject);
                    });
            }
            this.battleController = c;
            DurationTime = flyTime;                                                     //设定飞行的最大时限
            IsConstant = true;
            this.isHit = hit;
            this.bullet = mBullet;
            this.bulletConfig = mBulletConfig;
            this.isLockTarget = isLock;
            this.lockTarget = target;
            this.DelayTime = delayTime;
        }

        public override void OnInterrupt() {
            if (!isCurve && bullet != null) {
                bullet.gameObject.name = bulletConfig.ResourcePathList[0];
                Summoner.AssetManager.DeleteAsset(bullet.gameObject);
            }
        }

        public void Reset() {
            DelayTime = 0;
        }

        public override void Exit() {
            // The impact effect is skipped for objects on the "Bullet" layer and for objects
            // already inactive, but the straight bullet is still deleted below.
            if(bullet.gameObject.layer != LayerMask.NameToLayer("Bullet") && bullet.gameObject.activeInHierarchy) {
                if (!isCurve) {
                    BattleEffect.SpawnHitEffect(0, isHit, bullet.position, bulletConfig, null, bullet.rotation);
                }
            }
            if (!isCurve) {
                bullet.gameObject.name = bulletConfig.ResourcePathList[0];
                Summoner.AssetManager.DeleteAsset(bullet.gameObject);
            }
        }

        public void Recycle() {
            Game.Pool.ObjectPool.Instance.Store(this);
        }
    }
}
