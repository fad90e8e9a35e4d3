/*
 * Spreads the inherited six-strike missile barrage over a rectangle instead of a circle:
 * GetRandomPos anchors Shapes[0], which must be a Rect2D, at the unit and picks a uniform point
 * inside it, aligned with the unit's facing and at the unit's height.
 */
using UnityEngine;

namespace Game.Battle
{
    //混合攻击 猛炸！！
    public class BossSkill01 : BossSkill04
    {
        protected override Vector3 GetRandomPos(Game.Shape.IShape2D shape)
        {
            Transform transform = Controller.UnitTransform;
            shape.SetParam(new Vector2(transform.position.x, transform.position.z), new Vector2(transform.forward.x, transform.forward.z).normalized);
            Game.Shape.Rect2D rect = (Game.Shape.Rect2D)shape;
            Vector3 pos = Controller.UnitTransform.forward * UnityEngine.Random.Range((-rect.length / 2), (rect.length / 2))
                + Controller.UnitTransform.right * UnityEngine.Random.Range((-rect.width / 2), (rect.width / 2))
                + new Vector3(rect.center.x, Controller.Position.y, rect.center.y);
            return pos;
        }
    }
}
