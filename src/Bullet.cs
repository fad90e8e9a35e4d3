/*
 * Pooled collision object for a straight projectile. SetParam binds it to a Transform and the
 * firing weapon, and the shape system reads a thin rectangle along the bullet's heading. The first
 * intersection resolves the hit, removes the bullet and returns it to ObjectPool.
 */
using UnityEngine;
using Game.Shape;
using Game.Pool;
using Game.Battle;

public class Bullet : IShape2DObj, IManagedObj
{
    private Rect2D rect = new Rect2D(0.12f, 0.8f);
    protected Transform trans;
    protected IWeaponController weapon;

    public Bullet()
    {

    }

    public void SetParam(IWeaponController unit, Transform bullet)
    {
        trans = bullet;
        weapon = unit;
    }

    public virtual IShape2D GetShape()
    {
        // The heading is flattened onto the XZ plane, and the rectangle is anchored half of
        // rect.length behind the transform along that heading.
        Vector2 dir = (new Vector2(trans.forward.x, trans.forward.z)).normalized;
        rect.SetParam(new Vector2(trans.position.x, trans.position.z) - dir * rect.length / 2, dir);
        return rect;
    }

    public virtual void OnIntersect(IShape2DObj obj)
    {
        trans.gameObject.SetActive(false);
        // The other object is cast directly, so only unit controllers may reach this bullet.
        IUnitController other = (IUnitController)obj;
        bool isHit = BattleTool.IsHit(other, weapon);
        BattleTool.Controller.UnitAttack(weapon.Controller, other, weapon, isHit);
        BattleTool.Controller.RemoveBullet(this);
        if (isHit)
        {
            // The explosion effect is spawned only when the hit roll succeeds.
            BattleEffect.SpawnHitEffect(0.01f, true, trans.position, weapon.GetBulletConfig(), "torpedo_explosion", default(Quaternion), null);
        }
        Recycle();
    }

    #region IShape2D
    public byte Layer
    {
        get { return 1; }
    }

    public int Group
    {
        get { return weapon.Controller.TeamID; }
    }

    #endregion

    #region IManagedObj
    public void Reset()
    {
        trans = null;
        weapon = null;
    }

    public void Recycle()
    {
        ObjectPool.Instance.Store(this);
    }
    #endregion
}
