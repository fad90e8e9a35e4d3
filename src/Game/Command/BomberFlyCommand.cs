/*
 * Flies a bomber straight along its facing for flyTime at a fixed speed. When the command exits,
 * it plays the bomber's animation and hands the object to BattleTool for recycling after 6
 * seconds.
 */
using UnityEngine;
using Game.Battle;
namespace Game.Command {
    public class BomberFlyCommand : CommandBase, Pool.IManagedObj {
        private Transform bullet;
        private float mSpeed;
        private Vector3 targetPos;

        public BomberFlyCommand() {

        }

        public override void Excute() {
            // Translate without a space argument moves in the bomber's local space, so
            // Vector3.forward follows its facing. For example, speed 20 and a 0.02 s tick move it
            // 0.4 units.
            bullet.Translate(Vector3.forward * mSpeed * TimeManager.DeltaTime);
        }

        public void SetParam(Transform mBullet, float speed, float flyTime, Vector3 target, float delayTime = 0) {
            DurationTime = flyTime;
            IsConstant = true;
            bullet = mBullet;
            mSpeed = speed;
            targetPos = target;
            this.DelayTime = delayTime;
        }

        public void Reset() {
            DelayTime = 0;
        }

        public override void Exit() {
            bullet.GetComponent<BomberBehaviour>().PlayAnim();
            BattleTool.DelayRecycleObj(bullet.gameObject, bullet.name, 6f);
        }

        public void Recycle() {
            Game.Pool.ObjectPool.Instance.Store(this);
        }
    }
}
