/*
 * Acts as the hit-test shape of a skill projectile, with a pool-managed lifetime. SetParam reads
 * the skill's hit limit and schedules a pooled RecycleSBulletCommand with the given delay. The
 * shape system calls GetShape for a rectangle that follows the bullet, and calls OnIntersect on
 * contact. Each distinct object is hit once. When the hit limit is reached, the bullet is hidden,
 * its timer is told it has been recycled, it is taken out of the battle controller, and it returns
 * to the pool.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Shape;

public class SkillBullet : Game.Shape.IShape2DObj, Game.Pool.IManagedObj {

    protected Transform bullet;
    protected Game.Battle.ISkill skill;
    Game.Command.RecycleSBulletCommand timeCommand;
    int hitNum;
    int maxHitNum;
    Rect2D rect = new Rect2D(0.1f, 0.5f);

    List<Game.Shape.IShape2DObj> hitList = new List<Game.Shape.IShape2DObj>();

    public SkillBullet() {

    }

    public void SetParam(Game.Battle.ISkill skill, Transform bullet, float recycleDelay) {
        this.bullet = bullet;
        this.skill = skill;
        maxHitNum = skill.GetProfile().HitCount;
        hitNum = 0;
        var pooled = Game.Pool.ObjectPool.Instance.Get(typeof(Game.Command.RecycleSBulletCommand));
        timeCommand = pooled as Game.Command.RecycleSBulletCommand;
        timeCommand.SetParam(recycleDelay, this);
        Game.Command.CommandCenter.Instance.AddCommand(timeCommand);
    }

    /**
     *  此方法被Shape的形状体所调用
     */
    public virtual Game.Shape.IShape2D GetShape() {
        // The rectangle lies on the XZ plane, along the bullet's heading, and its origin is moved
        // back half its length, so the area ends around the bullet's position.
        Vector2 dir = new Vector2(bullet.forward.x, bullet.forward.z).normalized;
        rect.SetParam(new Vector2(bullet.position.x, bullet.position.z) - dir * rect.length/2, dir);
        return rect;
    }

    /**
     *  此方法被Shape的形状体所调用
     */
    public virtual void OnIntersect(Game.Shape.IShape2DObj obj) {
        // hitList blocks repeat hits on the same object for this bullet's life. Reset empties it
        // for reuse.
        if (!hitList.Contains(obj)) {
            hitList.Add(obj);
            // Every intersecting object is cast straight to IUnitController. The cast throws if
            // the object is of any other kind.
            Game.Battle.IUnitController target = (Game.Battle.IUnitController)obj;
            Game.Battle.BattleTool.Controller.UnitDoSkill(skill.Controller, target, skill);
            Game.Battle.BattleEffect.SpawnHitEffect(0.01f, true, bullet.position, skill.BulletConfig, null, default(Quaternion));
            hitNum++;
            // A HitCount of zero or less means no limit, so only the timer ends the bullet. With
            // HitCount 3, the third distinct target ends it.
            if (maxHitNum > 0 && hitNum >= maxHitNum) {
                bullet.gameObject.SetActive(false);
                // The timer is marked before this object goes back to the pool, so the timer
                // command does not act on it again.
                timeCommand.SetRecycled();
                Game.Battle.BattleTool.Controller.RemoveBullet(this);
                Recycle();
            }
        }
    }

    public byte Layer {
        get { return 1; }
    }

    public int Group {
        get { return skill.Controller.TeamID; }
    }

    public void Reset() {
        bullet = null;
        skill = null;

        timeCommand = null;

        hitList.Clear();
    }

    public void Recycle() {
        Game.Pool.ObjectPool.Instance.Store(this);
    }
}
