/*
 * Fires a straight skill projectile that travels for a fixed time. After the delay, the first
 * Excute spawns the bullet at the caster's position facing along the skill direction. It can also
 * attach a detector through BattleTool for the same duration. Later ticks add DeltaTime to a local
 * clock and move the bullet at the config speed until the clock reaches duration, then End closes
 * the command. Exit and OnInterrupt both just delete the bullet, so no impact effect is spawned
 * here.
 */
using UnityEngine;
using Game.Battle;
namespace Game.Command {
    public class BulletFlyInterCommand : CommandBase, Pool.IManagedObj {
        private GameObject bullet;
        private Game.Config.BulletConfig bulletConfig;
        private Vector3 forward;
        private float pointSpeed;
        private float duration;
        private float currentTime;
        private ISkill skill;
        private bool isHasBoxClider;

        public BulletFlyInterCommand() {
            
        }

        public override void Excute() {

            // Spawning uses a whole tick. The local clock starts on the next tick, so the first
            // movement comes one tick after the bullet appears.
            if (bullet == null) {
                bullet = GenerateBullet();
                if (isHasBoxClider) {
                    BattleTool.GenerateDetectorSkillBullet(skill, bullet.transform, duration);
                }
                return;
            }

            currentTime += TimeManager.DeltaTime;

            Move();

            if (isFinish()) {
                End();
            }
        }

        bool isFinish() {
            return currentTime >= duration;
        }

        GameObject GenerateBullet() {
            GameObject item = Summoner.AssetManager.LoadGameObjectPooledSync(bulletConfig.ResourcePathList[0], false);
            item.name = bulletConfig.ResourcePathList[0];
            item.transform.parent = null;
            item.transform.localScale = Vector3.one;
            item.transform.position = skill.Controller.Position;
            // For the free range types, SkillDir is used as a point to look at. For the others, it
            // is used as the direction itself.
            if(skill.RangeType == EnumSkillRangeType.FreeCircle || skill.RangeType == EnumSkillRangeType.FreeRect) {
                item.transform.LookAt(skill.SkillDir);
            } else {
                item.transform.forward = skill.SkillDir;
            }
            item.SetActive(true);
            BattleBulletVoiceInfo info = BattleBulletVoiceInfo.Instance.GetBattleBulletVoiceInfo(item, bulletConfig);
            Game.Event.EventCenter.Instance.SendEvent(Game.Event.EnumEventType.FireVoice, info);
            return item;
        }

        void End() {
            DurationTime = TimeManager.Instance.BattleTime;
        }

        void Move() {

            if (bullet == null) {
                return;
            }

            // The bullet covers about pointSpeed times duration units in total. For example, speed
            // 8 over the default 3 s gives about 24 units.
            if(currentTime < duration) {
                bullet.transform.position += bullet.transform.forward * pointSpeed * TimeManager.DeltaTime;
            }
        }

        /// <summary>
        /// The bullet config and speed come from the skill at call time. The local clock restarts
        /// at zero so a pooled instance starts fresh.
        /// </summary>
        public void SetParam(ISkill skill, float delay = 0, float duration = 3f, bool isHasBoxClider = true) {
            this.skill = skill;
            this.forward = skill.SkillDir.normalized;
            this.bulletConfig = skill.BulletConfig;
            this.pointSpeed = bulletConfig.bulletSpeed;
            this.duration = duration;
            this.currentTime = 0;
            this.isHasBoxClider = isHasBoxClider;
            bullet = null;
            IsConstant = true;
            DelayTime = delay;
            DurationTime = this.duration;
        }

        public override void OnInterrupt() {
            RecycleObj();
        }

        public void Reset() {
            DelayTime = 0;
        }

        public override void Exit() {
            RecycleObj();
        }

        void RecycleObj() {
            if (bullet != null) {
                Summoner.AssetManager.DeleteAsset(bullet);
                bullet = null;
            }
        }

        public void Recycle() {
            Game.Pool.ObjectPool.Instance.Store(this);
        }
    }
}
