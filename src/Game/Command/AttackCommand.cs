/*
 * Queues one attack as a pooled command. SetParam stores the attacker, the victim, the weapon
 * (which may come from a skill), the hit flag and the delay, and Excute passes all four to the
 * battle controller's UnitAttack. Recycle returns the instance to the object pool, and Reset
 * leaves the old references in place, so SetParam has to run again before each reuse.
 */
using UnityEngine;
using Game.Battle;
/// <summary>
/// 伤害指令
/// </summary>
namespace Game.Command {
    public class AttackCommand : CommandBase, Pool.IManagedObj {

        private IUnitController mAttacker;  //攻击者或者技能释放者
        private IUnitController mVictim;     //被击中的对象
        private IWeaponController mWeapon;  //伤害武器，此方法有可能是由技能来触发
        private bool mIsHit;    //是否命中

        public AttackCommand() {

        }

        public override void Excute() {
            BattleTool.Controller.UnitAttack(mAttacker, mVictim, mWeapon, mIsHit);
        }

        public void SetParam(float delayTime, IUnitController attacker, IUnitController victim, IWeaponController weapon, bool isHit) {
            this.DelayTime = delayTime;
            this.mAttacker = attacker;
            this.mVictim = victim;
            this.mWeapon = weapon;
            this.mIsHit = isHit;
        }

        public void Reset() {
            
        }

        public void Recycle() {
            Game.Pool.ObjectPool.Instance.Store(this);
        }
    }
}
