/*
 * Makes a single-use trap that takes the bullet's place in collision checks, as a circle around
 * where it stands. The first unit to touch it takes a guaranteed hit from the trap's weapon. The
 * trap then shows its effects, has its HP set to zero, and is removed both as a bullet and as a
 * building.
 */
using UnityEngine;
using Game.Shape;
using Game.Battle;
using Object = UnityEngine.Object;

public class Trap : Bullet {

    private Circle circle;
    public Trap() {

    }

    public override IShape2D GetShape() {
        // The circle is built once and cached. Its centre is the trap's position at the first
        // call, and its radius is the weapon owner's Range.
        if (circle == null) {
            circle = new Circle();
            circle.center = new Vector2(trans.position.x, trans.position.z);
            circle.radius = weapon.Controller.Range;
        }
        return circle;
    }

    public override void OnIntersect(IShape2DObj obj) {
        if (obj is IUnitController) {
            IUnitController target = obj as IUnitController;
            BattleTool.Controller.UnitAttack(weapon.Controller, target, weapon, true);
            var list = weapon.GetBulletConfig().ResourcePathList;
            // Slot 3 of the resource list holds the trap's own effect. Any entry containing "null"
            // skips it, and the effect is recycled after 2 seconds.
            if (!list[3].Contains("null")) {
                GameObject effectObj = Summoner.AssetManager.LoadGameObjectPooledSync(list[3], true);
                effectObj.name = list[3];
                effectObj.transform.position = weapon.Controller.Position;
                effectObj.transform.localScale = Vector3.one;
                effectObj.transform.eulerAngles = Vector3.zero;
                BattleTool.DelayRecycleObj(effectObj, effectObj.name, 2f, false);
            }
            BattleEffect.SpawnHitEffect(0, true, target.Position, weapon.GetBulletConfig());

            // HP is zeroed and the trap is removed before CheckDeath runs, so the check sees a
            // dead building.
            weapon.Controller.CurrentHp = 0;
            BattleTool.Controller.RemoveBullet(this);
            BattleTool.Controller.RemoveBuilding(weapon.Controller);
            weapon.Controller.CheckDeath();
        }
    }
}
