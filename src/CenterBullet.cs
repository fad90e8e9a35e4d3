/*
 * Area bullet whose shape is a circle of radius 5 around its transform on the XZ plane. Unlike
 * Bullet, its intersection leaves the GameObject active and spawns the explosion with no bullet
 * config.
 */
using Game.Shape;
using UnityEngine;
using Game.Battle;

/// <summary>
/// 中心点生成炸弹
/// </summary>
public class CenterBullet : Bullet
{
    private Circle circle;

    public CenterBullet() : base()
    {

    }

    public override IShape2D GetShape()
    {
        if (circle == null)
        {
            circle = new Circle();
            circle.center = new Vector2(trans.position.x, trans.position.z);
            circle.radius = 5;
        }
        // The circle is recentred on every call so that it follows the moving transform.
        circle.center = new Vector2(trans.position.x, trans.position.z);
        return circle;
    }

    public override void OnIntersect(IShape2DObj obj)
    {
        IUnitController other = (IUnitController)obj;
        bool isHit = BattleTool.IsHit(other, weapon);
        BattleTool.Controller.UnitAttack(weapon.Controller, other, weapon, isHit);
        BattleTool.Controller.RemoveBullet(this);
        if (isHit)
        {
            BattleEffect.SpawnHitEffect(0.01f, true, trans.position, null, "torpedo_explosion", default(Quaternion), null);
        }
        Recycle();
    }
}
