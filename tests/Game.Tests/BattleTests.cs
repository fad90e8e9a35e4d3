/*
 * Unit tests of the battle rules, run directly against the game types. They cover shape geometry
 * and overlap through IntersectDetector, skill triggers, damage and aim maths, fighter steering,
 * buffs, monster stats and missile trackers. Small private subclasses stand in for units, shape
 * owners and planes, so each rule can be fed exact numbers. Tests that depend on frame time or the
 * shared player loop call PlayerLoop.Reset and advance time with PlayerLoop.RunFrame. Tests that
 * read game config load the named tables first with PlayerRun.ReadTables.
 */
using System.Collections.Generic;
using Game.Battle;
using Game.Config;
using Game.Shape;
using UnityEngine;
using Xunit;

public class BattleTests
{
    // The smallest unit the damage and trigger rules read: hit points and buff add-ons.
    private class Unit : UnitControllerBase
    {
        /// <summary>
        /// Gives MaxHp a fixed value, so a test can set current and maximum hit points separately,
        /// as the HpTrigger test does with 250 of 1000.
        /// </summary>
        private readonly int maxHpValue;

        /// <summary>
        /// Both values are stored as given and hp is not checked against max, so a unit may be
        /// built at 0 hp.
        /// </summary>
        public Unit(int hp, int max) : base(null)
        {
            CurrentHp = hp;
            maxHpValue = max;
        }

        public override int CurrentHp { get; set; }
        public override int MaxHp { get { return maxHpValue; } }
        public override float MaxSpeed { get { return 0f; } }
        public override float CurrentSpeed { get; set; }
        public override void SetDestination(Vector3 pos) { }
        public override void CheckDeath() { }

        /// <summary>
        /// The constructor leaves unitTransform unset; Place gives the unit a transform at pos, so
        /// the fighter test's target has a position to steer toward.
        /// </summary>
        public void Place(Vector3 pos)
        {
            unitTransform = new GameObject("unit").transform;
            unitTransform.position = pos;
        }
    }

    // A shape owner as the battle registers it with the detector.
    private class ShapeObj : IShape2DObj
    {
        private readonly IShape2D shape;
        /// <summary>
        /// Records each shape passed to OnIntersect in call order, so a test can check who was
        /// reported and how many times.
        /// </summary>
        public readonly List<IShape2DObj> Hits = new List<IShape2DObj>();

        public ShapeObj(IShape2D shape, byte layer, int group)
        {
            this.shape = shape;
            Layer = layer;
            Group = group;
        }

        /// <summary>
        /// Layer and Group are the values the detector filters pairs by; the detector test builds
        /// shapes that differ in only one of them.
        /// </summary>
        public byte Layer { get; private set; }
        public int Group { get; private set; }
        public IShape2D GetShape() { return shape; }
        public void OnIntersect(IShape2DObj obj) { Hits.Add(obj); }
    }

    // A plane whose gun does nothing, placed at pos facing +z.
    private class Plane : AircraftController
    {
        /// <summary>
        /// The profile is built from weapon tid 2001; the fighter test reads WeaponConfig and
        /// BulletConfig before constructing a Plane.
        /// </summary>
        public Plane(Vector3 pos) : base(new WeaponProfile(new NetProto.Proto.newWeapon_info { weapontid = 2001 }))
        {
            unitTransform = new GameObject("plane").transform;
            unitTransform.position = pos;
        }

        /// <summary>
        /// Bullet speed 1, damage 0, zero speed and an empty Fire leave the heading as the only
        /// thing FighterAttack.Run can visibly change.
        /// </summary>
        public override float BulletSpeed { get { return 1f; } }
        public override int Damage { get { return 0; } }
        public override float MaxSpeed { get { return 0f; } }
        public override float CurrentSpeed { get; set; }
        public override void SetDestination(Vector3 pos) { }
        public override void Fire(Vector3 pos = new Vector3()) { }
    }

    // A monster ship of the shipped tables (深海重巡, config 1719203) with the steering parts its
    // states use.
    private static ShipController NewMonsterShip()
    {
        // The tables are read before the profile is built from them.
        PlayerRun.ReadTables("ConstConfig", "MonsterInfoConfig", "MonsterAttrConfig", "WeaponConfig", "BulletConfig");
        ShipController ship = new ShipController(new MonsterProfile(new NetProto.Proto.warship_info { warshipTid = 1719203 }));
        GameObject model = new GameObject("ship");
        model.AddComponent<AISteering_Vehicle>();
        model.AddComponent<AISteering_TetherToPoint>();
        // SetModel and then Start run on a model that already carries both steering components.
        ship.SetModel(model);
        ship.Start();
        return ship;
    }

    /// <summary>
    /// Width runs across forward and length along it. With offSet left unchanged the rect starts at
    /// from, so width 2, length 4, from zero and forward +y give x in [-1,1] and y in [0,4].
    /// </summary>
    private static Rect2D NewRect(float width, float length, Vector2 from, Vector2 forward)
    {
        Rect2D rect = new Rect2D(width, length);
        rect.SetParam(from, forward);
        return rect;
    }

    /// <summary>
    /// Conditions and chances are bracketed lists, and the skill level picks the entry: level 1
    /// reads the first, level 2 the second.
    /// </summary>
    private static SkillTriggerConfig NewTriggerConfig(EnumSkillTrigger type, string conditions, string chances)
    {
        return new SkillTriggerConfig
        {
            triggerConditions = (int)type,
            conditionsValue = conditions,
            probabilityValue = chances,
        };
    }

    [Fact]
    public void RectStartsAtOffsetAheadOfOriginAndIsBuiltAroundForward()
    {
        // Traced: the center is (5,5) + (1 + 2) * (1,0) = (8,5). The half length 2 puts the front
        // edge at x = 10 and the back edge at x = 6. The half width 1 puts the sides at y = 4 and
        // y = 6, with y = 4 on the right when facing +x.
        Rect2D rect = new Rect2D(2f, 4f);
        rect.offSet = 1f;
        rect.SetParam(new Vector2(5f, 5f), new Vector2(1f, 0f));

        // Center 1 + 4/2 ahead of the origin; corners front-right, front-left, back-left, back-right.
        Assert.Equal(new Vector2(8f, 5f), rect.center);
        Assert.Equal(new Vector2(10f, 4f), rect.vertex[0]);
        Assert.Equal(new Vector2(10f, 6f), rect.vertex[1]);
        Assert.Equal(new Vector2(6f, 6f), rect.vertex[2]);
        Assert.Equal(new Vector2(6f, 4f), rect.vertex[3]);
    }

    [Fact]
    public void RectAgainstRectUsesTheAxesOfBothRects()
    {
        // x in [-1,1], y in [0,4].
        Rect2D rect = NewRect(2f, 4f, Vector2.zero, new Vector2(0f, 1f));

        // The other rect spans x in [0.5,2.5] and y in [1,3], which overlaps on both axes.
        Assert.True(IntersectDetector.IsIntersect(rect, NewRect(2f, 2f, new Vector2(1.5f, 1f), new Vector2(0f, 1f))));
        // Touching edges (x = 1) count as intersecting.
        Assert.True(IntersectDetector.IsIntersect(rect, NewRect(2f, 2f, new Vector2(2f, 1f), new Vector2(0f, 1f))));
        // Here x spans [1.5,3.5], a gap of 0.5 from x = 1.
        Assert.False(IntersectDetector.IsIntersect(rect, NewRect(2f, 2f, new Vector2(2.5f, 1f), new Vector2(0f, 1f))));

        // A square turned 45 degrees near the corner (1,4): its bounds overlap the rect on x and y,
        // but its own diagonal axis separates them (|x-2| + |y-5| > 1.414 at the corner).
        Vector2 diagonal = new Vector2(1f, 1f).normalized;
        // Subtracting diagonal from the start point makes the turned square's center land exactly
        // on (2,5), or on (1.5,4.5) in the next case.
        Assert.False(IntersectDetector.IsIntersect(rect, NewRect(2f, 2f, new Vector2(2f, 5f) - diagonal, diagonal)));
        // From center (1.5,4.5), the corner (1,4) gives |x-1.5| + |y-4.5| = 1, within 1.414, so
        // the shapes overlap.
        Assert.True(IntersectDetector.IsIntersect(rect, NewRect(2f, 2f, new Vector2(1.5f, 4.5f) - diagonal, diagonal)));
    }

    [Fact]
    public void RectAgainstCircleMeasuresFromTheNearestPointOfTheTurnedRect()
    {
        // Facing +x: length 4 along x in [0,4], width 2 along y in [-1,1].
        Rect2D rect = NewRect(2f, 4f, Vector2.zero, new Vector2(1f, 0f));

        // Beside the long side, 0.5 away.
        Assert.True(IntersectDetector.IsIntersect(rect, new Circle { center = new Vector2(2f, 1.5f), radius = 0.6f }));
        // The nearest point of the rect is (2,1), which is 1.5 away, more than the radius 1.
        Assert.False(IntersectDetector.IsIntersect(rect, new Circle { center = new Vector2(2f, 2.5f), radius = 1f }));
        // Past the corner (4,1) by (1,1): distance 1.414.
        Assert.True(IntersectDetector.IsIntersect(rect, new Circle { center = new Vector2(5f, 2f), radius = 1.5f }));
        // 1.414 is just over 1.4 and just under 1.5, so these two cases fix the corner distance
        // tightly.
        Assert.False(IntersectDetector.IsIntersect(rect, new Circle { center = new Vector2(5f, 2f), radius = 1.4f }));
        // A shape of no known type never intersects.
        Assert.False(IntersectDetector.IsIntersect(rect, null));
    }

    [Fact]
    public void RectAgainstSectorNeedsACornerWithinRadiusAndHalfAngle()
    {
        Sector sector = new Sector { radius = 5f, angle = 60f };
        sector.SetParam(Vector2.zero, new Vector2(0f, 1f));

        // Corners (+-0.5, 3..4): inside the radius and about 9.5 degrees off forward.
        Assert.True(IntersectDetector.IsIntersect(NewRect(1f, 1f, new Vector2(0f, 3f), new Vector2(0f, 1f)), sector));
        // Corners at 70-90 degrees off forward are outside the 30-degree half angle.
        Assert.False(IntersectDetector.IsIntersect(NewRect(1f, 1f, new Vector2(3f, 0f), new Vector2(0f, 1f)), sector));
        // Straight ahead but beyond the radius.
        Assert.False(IntersectDetector.IsIntersect(NewRect(1f, 1f, new Vector2(0f, 6f), new Vector2(0f, 1f)), sector));
    }

    [Fact]
    public void DetectorTestsLayerZeroAgainstLayerOneOfOtherGroupsOnceFixedTimeIsReached()
    {
        // The loop is reset first so that frame time starts from zero, and the fixed step is set
        // before any frame runs.
        PlayerLoop.Reset();
        Time.fixedDeltaTime = 0.05f;
        IntersectDetector detector = new IntersectDetector();
        // The rect covers x in [-1,1] and y in [0,2], and each circle at (0,1) with radius 1 lies
        // inside it, so every pair overlaps geometrically. Only the layer and group rules separate
        // them.
        ShapeObj ship = new ShapeObj(NewRect(2f, 2f, Vector2.zero, new Vector2(0f, 1f)), 0, 1);
        ShapeObj enemy = new ShapeObj(new Circle { center = new Vector2(0f, 1f), radius = 1f }, 1, 2);
        ShapeObj friend = new ShapeObj(new Circle { center = new Vector2(0f, 1f), radius = 1f }, 1, 1);
        ShapeObj other = new ShapeObj(NewRect(2f, 2f, Vector2.zero, new Vector2(0f, 1f)), 2, 3);
        detector.AddObj(ship);
        detector.AddObj(enemy);
        detector.AddObj(friend);
        detector.AddObj(other);

        // 1/30 s has not reached the fixed step of 0.05 s yet.
        PlayerLoop.RunFrame();
        detector.Update();
        Assert.Empty(ship.Hits);

        // Two frames make about 0.067 s, past 0.05. The detector reports ship and enemy to each
        // other: layer 0 meets layer 1 of another group. Friend shares group 1 and other sits on
        // layer 2, so neither is reported.
        PlayerLoop.RunFrame();
        detector.Update();
        Assert.Equal(new IShape2DObj[] { enemy }, ship.Hits);
        Assert.Equal(new IShape2DObj[] { ship }, enemy.Hits);
        Assert.Empty(friend.Hits);
        Assert.Empty(other.Hits);

        // A removed shape is no longer tested.
        detector.RemoveObj(enemy);
        PlayerLoop.RunFrame();
        detector.Update();
        PlayerLoop.RunFrame();
        detector.Update();
        // Two more frames pass the step again, yet the ship still holds only the one earlier hit.
        Assert.Single(ship.Hits);
        // Resetting again keeps this test's loop time out of later tests.
        PlayerLoop.Reset();
    }

    [Fact]
    public void HitTriggerFiresFromTheConfiguredCountOfItsOwnEventTypeUntilReset()
    {
        HitTrigger trigger = new HitTrigger();
        trigger.SetParam(2, NewTriggerConfig(EnumSkillTrigger.HitNum, "[3,5]", "[0,100]"));
        TriggerEvent hitNum = new TriggerEvent { triggerType = EnumSkillTrigger.HitNum };
        TriggerEvent hit = new TriggerEvent { triggerType = EnumSkillTrigger.Hit };

        // Level 2 reads the second entries: 5 events at chance 100. Other event types are not counted.
        Assert.False(trigger.Trigger(hit));
        // Four counted events stay below the count of 5.
        for (int i = 0; i < 4; i++)
        {
            Assert.False(trigger.Trigger(hitNum));
        }
        Assert.True(trigger.Trigger(hitNum));
        // Past the count, every further event fires until Reset clears the count; after that, a
        // single event is again too few.
        Assert.True(trigger.Trigger(hitNum));
        trigger.Reset();
        Assert.False(trigger.Trigger(hitNum));

        // Level 1: count 3 at chance 0 never fires.
        HitTrigger never = new HitTrigger();
        never.SetParam(1, NewTriggerConfig(EnumSkillTrigger.HitNum, "[3,5]", "[0,100]"));
        // Five events pass the count of 3, but chance 0 still blocks each one.
        for (int i = 0; i < 5; i++)
        {
            Assert.False(never.Trigger(hitNum));
        }
    }

    [Fact]
    public void HpTriggerFiresAtOrBelowThePercentOfMaxHp()
    {
        HpTrigger trigger = new HpTrigger();
        trigger.SetParam(1, NewTriggerConfig(EnumSkillTrigger.Hp, "[25]", "[100]"));

        // 25 percent of 1000 is 250. A unit at exactly 250 fires, as does one at 0, while 251 does
        // not.
        Assert.True(trigger.Trigger(new TriggerEvent { triggerType = EnumSkillTrigger.Hp, param = new Unit(250, 1000) }));
        Assert.True(trigger.Trigger(new TriggerEvent { triggerType = EnumSkillTrigger.Hp, param = new Unit(0, 1000) }));
        Assert.False(trigger.Trigger(new TriggerEvent { triggerType = EnumSkillTrigger.Hp, param = new Unit(251, 1000) }));
        // An event of another type is ignored even at 1 percent hp.
        Assert.False(trigger.Trigger(new TriggerEvent { triggerType = EnumSkillTrigger.Hit, param = new Unit(10, 1000) }));
    }

    [Fact]
    public void DamageAddsBothPercentBonusesFirstThenFlatBonuses()
    {
        Unit attacker = new Unit(100, 100);
        Unit victim = new Unit(100, 100);
        // The two 0.25 values are the percent parts and sum to 0.5; 5 and -3 are the flat parts.
        attacker.SetPropertyAddOnLater(EnumBuffType.CauseDamage, 0.25f);
        victim.SetPropertyAddOnLater(EnumBuffType.GetDamage, 0.25f);
        attacker.SetPropertyAddOn(EnumBuffType.CauseDamage, 5f);
        victim.SetPropertyAddOn(EnumBuffType.GetDamage, -3f);

        // 100 + 100 * 0.5 = 150, + 5 - 3 = 152.
        Assert.Equal(152, BattleTool.CauseOrGetDamage(attacker, victim, 100));
        // 7 * 0.5 = 3.5 truncates to 3: 7 + 3 + 5 - 3 = 12.
        Assert.Equal(12, BattleTool.CauseOrGetDamage(attacker, victim, 7));
        // Without an attacker nothing is added.
        Assert.Equal(100, BattleTool.CauseOrGetDamage(null, victim, 100));
    }

    [Fact]
    public void HitPositionLeadsAMovingTargetSoBulletAndTargetArriveTogether()
    {
        PlayerLoop.Reset();
        Transform target = new GameObject("target").transform;
        // The target faces +x from (10,0,0), and the shooter sits 3 away along z.
        target.position = new Vector3(10f, 0f, 0f);
        target.forward = new Vector3(1f, 0f, 0f);
        Vector3 shooter = new Vector3(10f, 0f, 3f);

        // Target at speed 4 goes 4 in 1 s; the bullet at speed 5 covers the 3-4-5 triangle in 1 s.
        Vector3 aim = BattleTool.GetHitPosition(shooter, target, 5f, 4f);
        // The aim comes from a computed solution, so it is compared within 1e-3 rather than
        // exactly.
        Assert.True((aim - new Vector3(14f, 0f, 0f)).magnitude < 1e-3f, aim.ToString());
        // A still target is aimed at directly; a bullet too slow to catch up gives zero.
        Assert.Equal(target.position, BattleTool.GetHitPosition(shooter, target, 5f, 0f));
        Assert.Equal(Vector3.zero, BattleTool.GetHitPosition(shooter, target, 1f, 2f));
        Assert.Equal(Vector3.zero, BattleTool.GetHitPosition(shooter, null, 5f, 4f));
    }

    [Fact]
    public void FighterInAttackTurnsTowardItsTarget()
    {
        PlayerLoop.Reset();
        PlayerRun.ReadTables("WeaponConfig", "BulletConfig");
        PlayerLoop.RunFrame();
        Plane plane = new Plane(new Vector3(10f, 0f, 0f));
        plane.Target = new Unit(100, 100);
        ((Unit)plane.Target).Place(new Vector3(20f, 0f, 0f));
        // One round of ammunition is given before the attack state runs.
        plane.AmmoNum = 1;
        FighterAttack attack = new FighterAttack();
        attack.SetUnit(plane);

        attack.Run();

        // The target lies to the right (+x), so the heading turns from 0 toward 90, not toward the
        // origin on the left.
        float yaw = plane.UnitTransform.eulerAngles.y;
        Assert.True(yaw > 0f && yaw < 90f, yaw.ToString());
        PlayerLoop.Reset();
    }

    [Fact]
    public void PauseBuffEndsOnAShipThatLeftItsFormationForGood()
    {
        PlayerLoop.Reset();
        ShipController ship = NewMonsterShip();
        // The flag is set before the buff is applied, so RemoveEffect sees a ship that left its
        // formation for good.
        ship.IsLeaveFormationPerpetual = true;
        SkillBuffConfig config = new SkillBuffConfig { buffType = (byte)EnumBuffType.PasuTarget, buffTime = "[5]" };
        Buff buff = new Buff();
        buff.SetConfig(config);
        buff.SetTarget(ship);

        buff.AddEffect();
        Assert.True(ship.Pause);
        // The effect is removed at once, without waiting out the buff time.
        buff.RemoveEffect();

        Assert.False(ship.Pause);
        Assert.False(ship.IsSkillPause);
        PlayerLoop.Reset();
    }

    [Fact]
    public void MonsterShipInBattleHasTheAircraftPowerOfItsConfig()
    {
        PlayerLoop.Reset();
        ShipController ship = NewMonsterShip();

        // MonsterAttrConfig 1719203: aircraftPower 0, torpedoArmor 35.
        Assert.Equal(0, ship.AircraftPower);
        Assert.Equal(35, ship.TorpedoArmor);
        PlayerLoop.Reset();
    }

    [Fact]
    public void MissileTrackerStartedAgainUnderItsIdFromItsCompletionRunsToItsOwnCompletion()
    {
        PlayerLoop.Reset();
        Transform target = new GameObject("target").transform;
        target.position = new Vector3(0f, 0f, 10f);
        // Two key points, from the origin to (0,0,10), so the curve ends where the target stands.
        string curve = "{\"KeyPoints\":[{\"Position\":{\"x\":0,\"y\":0,\"z\":0}},{\"Position\":{\"x\":0,\"y\":0,\"z\":10}}]}";
        List<string> done = new List<string>();
        // The completion callback receives the tracker's id and starts a new tracker under that
        // same id while the first one is completing.
        Summoner.MissileTrackerMgr.CreateMisslieTracker(7, Vector3.zero, target, curve, 0f, null, id =>
        {
            done.Add("first");
            Summoner.MissileTrackerMgr.CreateMisslieTracker(id, Vector3.zero, target, curve, 0f, null, again => done.Add("second"));
        });

        // Two frames are enough here for both trackers to finish, and the list order shows the
        // second finished after the first.
        PlayerLoop.RunFrame();
        PlayerLoop.RunFrame();

        Assert.Equal(new[] { "first", "second" }, done);
    }
}
