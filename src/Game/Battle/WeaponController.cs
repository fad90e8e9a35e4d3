/*
 * Runs each battle weapon as a per-frame state machine. WeaponControllerBase.Update picks a target
 * only when no live prime target is set, then calls IsCanFire, which turns the turret and checks
 * ammo and aim. When IsCanFire passes, Fire opens a burst that KeepFire spends one round at a
 * time, and LoadWeapon refills the rounds once Reload seconds have passed. Each shot spawns a
 * pooled bullet model and queues a pooled AttackCommand on CommandCenter, delayed by the bullet's
 * flight time. Subclasses replace targeting, turning, arc limits or shot delivery. Controller and
 * then SetAxis must be set before Update, because range, aim and muzzle placement read mAxis,
 * firePos and Controller.
 */
namespace Game.Battle
{
    using Game.Command;
    using Game.Config;
    using Game.Event;
    using Game.Pool;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Side gun that ignores turret facing and picks targets by a fixed priority of unit types
    /// instead of by range.
    /// </summary>
    public class CenterGunController : SideGunController
    {
        public CenterGunController(WeaponProfile weapon) : base(weapon)
        {
        }

        /// <summary>
        /// Always passes, so whenever range and ammo allow, IsCanFire succeeds whatever way the
        /// turret faces.
        /// </summary>
        protected override bool IsInAngle()
        {
            return true;
        }

        /// <summary>
        /// Tries each type code in targetList in order and takes the nearest ship or building of
        /// the first type that has one. Later types are skipped once a target is found. There is no
        /// Horizon check here, so the target may be out of range; IsCanFire then blocks firing
        /// through IsInRange. A type whose enemy list is null is skipped.
        /// </summary>
        protected override void FindTarget()
        {
            base.target = null;
            for (int i = 0; i < this.targetList.Count; i++)
            {
                byte utype = this.targetList[i];
                List<IUnitController> typeEnemyList = BattleTool.Controller.GetTypeEnemyList(base.Controller.TeamID, utype);
                if (typeEnemyList == null)
                {
                    continue;
                }
                // Reset for each type, so distances are only compared within one type and never
                // across types.
                float nearestDistSqr = float.PositiveInfinity;
                for (int j = 0; j < typeEnemyList.Count; j++)
                {
                    IUnitController controller = typeEnemyList[j];
                    // Only ships and buildings count; other controllers in the list are passed
                    // over.
                    if (!((controller is ShipController) || (controller is BuildingUnitController)))
                    {
                        continue;
                    }
                    float distSqr = Vector2.SqrMagnitude(controller.Position2D - base.Controller.Position2D);
                    if (distSqr < nearestDistSqr)
                    {
                        base.target = controller;
                        nearestDistSqr = distSqr;
                    }
                }
                if (base.target != null)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Unit-type codes in the order they are tried; earlier entries win over nearer targets of
        /// later types.
        /// </summary>
        private List<byte> targetList = new List<byte> { 6, 5, 1, 2, 3, 4, 8 };
    }

    /// <summary>
    /// Laser weapon with a charge phase: it shows a charge effect, waits, fires one beam with a
    /// delayed hit, and then holds until the beam time has passed.
    /// </summary>
    public class CenterLaserGunController : WeaponControllerBase
    {
        public CenterLaserGunController(WeaponProfile weapon) : base(weapon)
        {
        }

        /// <summary>
        /// Takes the effect objects from children named after the unit's own transform. Those
        /// children must exist, or Find returns null and the .gameObject access throws. Both
        /// effects start hidden.
        /// </summary>
        public override void Start()
        {
            base.Start();
            this.effect1 = base.Controller.UnitTransform.Find(base.Controller.UnitTransform.name + "/all").gameObject;
            this.effect2 = base.Controller.UnitTransform.Find(base.Controller.UnitTransform.name + "/all/jiguang").gameObject;
            this.effect3 = this.effect2.GetComponent<Animation>();
            // Lets the charge animation play by itself each time its object is switched on.
            this.effect3.playAutomatically = true;
            this.effect1.SetActive(false);
            this.effect2.SetActive(false);
        }

        protected override bool IsInAngle()
        {
            return true;
        }

        /// <summary>
        /// Switching the objects off and then on again restarts them even if they are already
        /// shown, and Stop then Play rewinds the animation, so every charge starts from its first
        /// frame.
        /// </summary>
        protected override void SpawnFireEffect()
        {
            this.effect1.SetActive(false);
            this.effect2.SetActive(false);
            this.effect1.SetActive(true);
            this.effect2.SetActive(true);
            this.effect3.Stop();
            this.effect3.Play();
        }

        /// <summary>
        /// Steps through StepNone, StepJiguang, StepShoot and back to StepNone, with cmdTime as the
        /// timer. While the burst is off or the target is dead or has no transform, the method
        /// returns early, so both the step and the timer freeze. For example, at 0.02 s frames the
        /// StepNone frame adds 0.02, the beam fires once cmdTime reaches 2.7 (about 135 frames),
        /// and startFire clears 1.45 s later.
        /// </summary>
        protected override void KeepFire()
        {
            if (!base.startFire)
            {
                return;
            }
            if ((base.target == null) || (base.target.CurrentHp <= 0) || (base.target.UnitTransform == null))
            {
                return;
            }
            switch (this._fireStep)
            {
                case EStep.StepNone:
                    // Spends one round when the charge starts, not when the beam fires. With no
                    // rounds the state stays at StepNone.
                    if (base.mFireNum > 0)
                    {
                        this.SpawnFireEffect();
                        this._fireStep = EStep.StepJiguang;
                        base.mFireNum = (byte) (base.mFireNum - 1);
                    }
                    break;

                case EStep.StepJiguang:
                    // This wait uses the literal 2.7, the same value held in jiguangTime; keep
                    // them equal if either changes.
                    if (this.cmdTime >= 2.7f)
                    {
                        this.Shoot();
                        this._fireStep = EStep.StepShoot;
                        this.cmdTime = 0f;
                    }
                    break;

                case EStep.StepShoot:
                    // This hold matches bulletTime, the delay given to CenterAttackCommand, so the
                    // weapon stays busy until that hit is due.
                    if (this.cmdTime >= 1.45f)
                    {
                        this._fireStep = EStep.StepNone;
                        // Ends the burst. Only a later Fire call can start a new charge.
                        base.startFire = false;
                        this.cmdTime = 0f;
                    }
                    break;
            }
            // Runs after the switch in every frame that gets this far, so the frame that moves
            // into StepJiguang is already counted toward the 2.7 s.
            this.cmdTime += TimeManager.DeltaTime;
        }

        /// <summary>
        /// Takes the first enemy, in list order, that is strictly inside Horizon. The loop breaks
        /// on that first match, so a nearer enemy later in the list is never chosen. nearestDistSqr
        /// only rules out no candidate here.
        /// </summary>
        protected override void FindTarget()
        {
            base.target = null;
            float nearestDistSqr = float.PositiveInfinity;
            List<IUnitController> enemyList = BattleTool.Controller.GetEnemyList(base.Controller.TeamID, base.mProfile.AtkTarget);
            for (int i = 0; i < enemyList.Count; i++)
            {
                IUnitController controller = enemyList[i];
                float distSqr = Vector2.SqrMagnitude(controller.Position2D - base.Controller.Position2D);
                if ((distSqr < (base.Horizon * base.Horizon)) && (distSqr < nearestDistSqr))
                {
                    base.target = controller;
                    nearestDistSqr = distSqr;
                    break;
                }
            }
        }

        /// <summary>
        /// Queues the damage as a CenterAttackCommand due after bulletTime, then adds a
        /// CenterBullet drawn from the unit's D_1 child. D_1 must exist under the unit's own-named
        /// child, or .gameObject throws.
        /// </summary>
        protected override void Shoot()
        {
            if ((base.target != null) && (base.target.CurrentHp > 0))
            {
                IManagedObj pooled = ObjectPool.Instance.Get(typeof(CenterAttackCommand));
                CenterAttackCommand command = pooled as CenterAttackCommand;
                command.SetParam(this.bulletTime, base.Controller, base.target);
                CommandCenter.Instance.AddCommand(command);
                GameObject laserPoint = base.Controller.UnitTransform.Find(base.Controller.UnitTransform.name + "/D_1").gameObject;
                IManagedObj pooledBullet = ObjectPool.Instance.Get(typeof(CenterBullet));
                CenterBullet bullet = (CenterBullet) pooledBullet;
                bullet.SetParam(this, laserPoint.transform);
                BattleTool.Controller.AddBullet(bullet);
            }
        }

        /// <summary>
        /// Scales with the unit's TorpedoPower rather than GunPower. The int cast truncates, so 99
        /// × 1.5 = 148.5 gives 148.
        /// </summary>
        public override int Damage
        {
            get
            {
                return (int)(base.Controller.TorpedoPower * base.mProfile.WeaponEffect);
            }
        }

        /// <summary>
        /// Current charge phase; the default StepNone means idle.
        /// </summary>
        private EStep _fireStep;
        private readonly float bulletTime = 1.45f;
        /// <summary>
        /// Seconds spent in the current phase. It is set back to 0 only when a phase advances past
        /// StepJiguang or StepShoot.
        /// </summary>
        private float cmdTime;
        private GameObject effect1;
        private GameObject effect2;
        private Animation effect3;
        private readonly float jiguangTime = 2.7f;

        private enum EStep
        {
            StepNone,
            StepJiguang,
            StepShoot
        }
    }

    /// <summary>
    /// Forward turret that may not face the stern. When it must cross from one side of the hull to
    /// the other, it swings through the bow.
    /// </summary>
    public class FrontGunController : GunController
    {
        public FrontGunController(WeaponProfile weapon) : base(weapon)
        {
        }

        /// <summary>
        /// Local yaw from 120° to 240° inclusive is the rear arc this turret may not point into.
        /// For example, a yaw of 200° counts as out of limit.
        /// </summary>
        protected override bool IsOutOfRotateLimit
        {
            get
            {
                return (((this.mAxis.localEulerAngles.y >= 120f) && (this.mAxis.localEulerAngles.y <= 180f)) || ((this.mAxis.localEulerAngles.y >= 180f) && (this.mAxis.localEulerAngles.y <= 240f)));
            }
        }

        /// <summary>
        /// True when the target lies 120° or more from the hull's forward direction, that is, in a
        /// 60° cone behind the ship.
        /// </summary>
        protected override bool IsOutOfCheckRange
        {
            get
            {
                float angle = Vector3.Angle(base.TargetDir, base.Controller.UnitTransform.forward);
                return (angle >= 120f);
            }
        }

        protected override bool IsNeedRotate
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Stops only when both the target is behind the ship and the turret is already in the rear
        /// arc. Otherwise it checks which side of the hull the turret and the target are on. If
        /// they are on the same side, it uses the base shortest turn. If they are on opposite
        /// sides, it turns at ConstAngleSpeed in the direction that passes the bow. Rotating about
        /// Vector3.up moves a left-pointing forward through the bow toward the right, and
        /// Vector3.down does the reverse.
        /// </summary>
        protected override void RotateAngle()
        {
            if (this.IsOutOfCheckRange && this.IsOutOfRotateLimit)
            {
                return;
            }
            // A negative dot product with the hull's right axis means the turret currently points
            // to the ship's left.
            if (Vector3.Dot(this.mAxis.forward.normalized, base.Controller.UnitTransform.right.normalized) < 0f)
            {
                if (Vector3.Dot(base.TargetDir, base.Controller.UnitTransform.right.normalized) < 0f)
                {
                    base.RotateAngle();
                }
                else
                {
                    Vector3 nextForward = Quaternion.AngleAxis(base.ConstAngleSpeed * TimeManager.DeltaTime, Vector3.up) * this.mAxis.forward;
                    this.mAxis.rotation = Quaternion.LookRotation(nextForward);
                }
            }
            else if (Vector3.Dot(base.TargetDir, base.Controller.UnitTransform.right.normalized) < 0f)
            {
                Vector3 nextForward = Quaternion.AngleAxis(base.ConstAngleSpeed * TimeManager.DeltaTime, Vector3.down) * this.mAxis.forward;
                this.mAxis.rotation = Quaternion.LookRotation(nextForward);
            }
            else
            {
                base.RotateAngle();
            }
        }
    }

    /// <summary>
    /// Base for hull-mounted turrets whose turning is limited by the hull. Subclasses define the
    /// forbidden turret yaw and the forbidden target cone that their RotateAngle overrides read.
    /// </summary>
    public abstract class GunController : WeaponControllerBase
    {
        public GunController(WeaponProfile weapon) : base(weapon)
        {
        }

        /// <summary>
        /// True when the turret's local yaw lies in the arc this mount must not point into.
        /// </summary>
        protected abstract bool IsOutOfRotateLimit { get; }

        /// <summary>
        /// True when the target direction lies in the cone this mount cannot reach.
        /// </summary>
        protected abstract bool IsOutOfCheckRange { get; }

        /// <summary>
        /// GunPower times the profile's WeaponEffect, truncated; for example, 120 × 1.25 = 150.
        /// </summary>
        public override int Damage
        {
            get
            {
                return (int)(base.Controller.GunPower * base.mProfile.WeaponEffect);
            }
        }

        /// <summary>
        /// Unit vector from the turret pivot to the target in full 3D, height included. With no
        /// target it returns the turret's own forward, so the dot-product and angle tests stay
        /// defined.
        /// </summary>
        protected Vector3 TargetDir
        {
            get
            {
                if (base.target == null)
                {
                    return this.mAxis.transform.forward;
                }
                return (target.Position - mAxis.position).normalized;
            }
        }
    }

    /// <summary>
    /// Gun whose shells home on the target's transform instead of flying to a fixed point.
    /// </summary>
    public class LineGunController : WeaponControllerBase
    {
        public LineGunController(WeaponProfile weapon) : base(weapon)
        {
        }

        public override int Damage
        {
            get
            {
                return (int)(base.Controller.GunPower * base.mProfile.WeaponEffect);
            }
        }

        /// <summary>
        /// On ships, only a main-slot weapon turns; on any other unit it always turns.
        /// </summary>
        protected override bool IsNeedRotate
        {
            get
            {
                if (base.Controller is ShipController)
                {
                    if (base.mProfile.Slot.IsMain)
                    {
                        return true;
                    }
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Flight time is distance over bullet speed; for example, 30 units at speed 60 gives 0.5
        /// s. The same time is used for the follow-fly command and for the AttackCommand delay, so
        /// the damage lands when the shell arrives. base.target.UnitTransform must be non-null,
        /// which Shoot checks before calling this.
        /// </summary>
        protected override void ShootBullet(Vector3 hitPos, bool isHit = false)
        {
            float distance = Vector3.Distance(this.mAxis.position, hitPos);
            float seconds = distance / base.bulletConfig.bulletSpeed;
            GameObject shell = base.GenerateBulletModel();
            IManagedObj pooled = ObjectPool.Instance.Get(typeof(BulletFollowFlyCommand));
            BulletFollowFlyCommand command = pooled as BulletFollowFlyCommand;
            command.SetParam(base.bulletConfig, shell.transform, base.target.UnitTransform, seconds, isHit, 0f, null, null, null);
            CommandCenter.Instance.AddCommand(command);
            base.AttackTarget(seconds, base.target, isHit);
        }
    }

    /// <summary>
    /// Turret amidships facing forward, which may not point astern or at targets close behind the
    /// ship.
    /// </summary>
    public class MiddleFrontGunController : GunController
    {
        public MiddleFrontGunController(WeaponProfile weapon) : base(weapon)
        {
        }

        protected override bool IsOutOfRotateLimit
        {
            get
            {
                // Forbidden local yaw is 140° to 220°; exactly 180° does not match either
                // comparison.
                return (((this.mAxis.localEulerAngles.y >= 140f) && (this.mAxis.localEulerAngles.y < 180f)) || ((this.mAxis.localEulerAngles.y > 180f) && (this.mAxis.localEulerAngles.y <= 220f)));
            }
        }

        protected override bool IsOutOfCheckRange
        {
            get
            {
                // True when the target is within 40° of the hull's backward direction.
                float angle = Vector3.Angle(base.TargetDir, -base.Controller.UnitTransform.forward);
                return (angle <= 40f);
            }
        }
    }

    /// <summary>
    /// Turret amidships facing aft, which may not point ahead or at targets close in front of the
    /// ship.
    /// </summary>
    public class MiddleRearGunController : GunController
    {
        public MiddleRearGunController(WeaponProfile weapon) : base(weapon)
        {
        }

        protected override bool IsOutOfRotateLimit
        {
            get
            {
                // Forbidden local yaw is 40° or less, or 320° or more, an 80° arc around the bow
                // that wraps through 0°.
                return ((this.mAxis.localEulerAngles.y <= 40f) || (this.mAxis.localEulerAngles.y >= 320f));
            }
        }

        protected override bool IsOutOfCheckRange
        {
            get
            {
                // True when the target is within 40° of the hull's forward direction.
                float angle = Vector3.Angle(base.TargetDir, base.Controller.UnitTransform.forward);
                return (angle <= 40f);
            }
        }
    }

    /// <summary>
    /// Stern turret, the mirror of FrontGunController: it may not face the bow, and when it must
    /// cross sides it swings through the stern.
    /// </summary>
    public class RearGunController : GunController
    {
        public RearGunController(WeaponProfile weapon) : base(weapon)
        {
        }

        protected override bool IsOutOfRotateLimit
        {
            get
            {
                // Forbidden local yaw is 60° or less, or 300° or more, the 120° arc around the
                // bow.
                return ((this.mAxis.localEulerAngles.y <= 60f) || (this.mAxis.localEulerAngles.y >= 300f));
            }
        }

        protected override bool IsOutOfCheckRange
        {
            get
            {
                // Measured from the hull's backward direction, so 120° or more means the target is
                // within 60° of straight ahead.
                float angle = Vector3.Angle(base.TargetDir, -base.Controller.UnitTransform.forward);
                return (angle >= 120f);
            }
        }

        protected override bool IsNeedRotate
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Same structure as FrontGunController.RotateAngle, but the turn directions for a side
        /// change are swapped, so the turret passes through the stern. A left-pointing turret that
        /// turns about Vector3.down heads backward before it reaches the right side.
        /// </summary>
        protected override void RotateAngle()
        {
            if (this.IsOutOfCheckRange && this.IsOutOfRotateLimit)
            {
                return;
            }
            if (Vector3.Dot(this.mAxis.forward.normalized, base.Controller.UnitTransform.right.normalized) < 0f)
            {
                if (Vector3.Dot(base.TargetDir, base.Controller.UnitTransform.right.normalized) < 0f)
                {
                    base.RotateAngle();
                }
                else
                {
                    Vector3 nextForward = Quaternion.AngleAxis(base.ConstAngleSpeed * TimeManager.DeltaTime, Vector3.down) * this.mAxis.forward;
                    this.mAxis.rotation = Quaternion.LookRotation(nextForward);
                }
            }
            else if (Vector3.Dot(base.TargetDir, base.Controller.UnitTransform.right.normalized) < 0f)
            {
                Vector3 nextForward = Quaternion.AngleAxis(base.ConstAngleSpeed * TimeManager.DeltaTime, Vector3.up) * this.mAxis.forward;
                this.mAxis.rotation = Quaternion.LookRotation(nextForward);
            }
            else
            {
                base.RotateAngle();
            }
        }
    }

    /// <summary>
    /// Shared state and the per-frame firing cycle of every weapon. mFireNum holds the rounds left
    /// in the current load, target is the unit being engaged, and the prime, converge and taunt
    /// fields hold targets set from outside that take priority.
    /// </summary>
    public abstract class WeaponControllerBase : IWeaponController, IDisposable
    {
        public WeaponControllerBase()
        {
        }

        /// <summary>
        /// Starts loaded with a full set of rounds and reads its tuning constants from config.
        /// Controller is not set here, so nothing that reads it (Horizon, Reload, Hit, Damage) may
        /// be used until the owner assigns it.
        /// </summary>
        public WeaponControllerBase(WeaponProfile weapon)
        {
            this.isLoaded = true;
            this.mProfile = weapon;
            this.mFireNum = this.GetMaxBoomNum;
            this.bulletConfig = this.mProfile.BulletConfig;
            this.ConstReloadSpeed = Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstReloadSpeed").value;
            this.ConstAngleLimit = Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("WeaponattackAngle").value;
            this.ConstAngleSpeed = Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstBuildingSteer").value;
            this.ConstReload = Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstReload").value;
            this.ConstMixReload = Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstMixReload").value;
        }

        /// <summary>
        /// Passing null only clears mAxis and returns before firePos and fireAnimation are touched,
        /// so their earlier values stay. The axis's first child is used as the muzzle. If it has no
        /// children, a FirePos child is made one unit ahead on the axis's local z. Controller must
        /// already be set, because it is read here.
        /// </summary>
        public void SetAxis(Transform axis)
        {
            this.mAxis = axis;
            if (axis == null)
            {
                return;
            }
            if (this.mAxis.childCount > 0)
            {
                this.firePos = this.mAxis.GetChild(0);
            }
            else
            {
                GameObject target = new GameObject("FirePos");
                target.transform.SetParent(this.mAxis);
                target.transform.localPosition = new Vector3(0f, 0f, 1f);
                target.transform.localScale = Vector3.one;
                this.firePos = target.transform;
            }
            if (this.Controller.UnitTransform != null)
            {
                // The fire animation sits on a child that has the same name as the unit's
                // transform; if that child is missing, shots play no animation.
                Transform transform = this.Controller.UnitTransform.Find(this.Controller.UnitTransform.name);
                if (transform != null)
                {
                    this.fireAnimation = transform.GetComponent<Animation>();
                }
            }
        }

        public BulletConfig GetBulletConfig()
        {
            return this.mProfile.BulletConfig;
        }

        /// <summary>
        /// Fighter and AA weapons ignore all outside targeting orders. For other weapons the prime
        /// target also becomes the current target at once. While it stays alive and enabled, Update
        /// stops calling FindTarget.
        /// </summary>
        public void SetPrimeTarget(IUnitController thisTarget)
        {
            if ((this.mProfile.Type != EnumWeaponType.Fighter) && (this.mProfile.Type != EnumWeaponType.AA))
            {
                this.primeTarget = thisTarget;
                this.target = thisTarget;
            }
        }

        public void SetConvergeTarget(IUnitController thisTarget)
        {
            if ((this.mProfile.Type != EnumWeaponType.Fighter) && (this.mProfile.Type != EnumWeaponType.AA))
            {
                this.convergeTarget = thisTarget;
            }
        }

        public void SetTauntTarget(IUnitController thisTarget)
        {
            if ((this.mProfile.Type != EnumWeaponType.Fighter) && (this.mProfile.Type != EnumWeaponType.AA))
            {
                this.tauntTarget = thisTarget;
            }
        }

        /// <summary>
        /// Clears the taunt only when it is the same unit that was set, so an old cancel cannot
        /// remove a newer taunt.
        /// </summary>
        public void CancelTauntTarget(IUnitController thisTarget)
        {
            if ((this.mProfile.Type != EnumWeaponType.Fighter) && (this.mProfile.Type != EnumWeaponType.AA))
            {
                if (this.tauntTarget == thisTarget)
                {
                    this.tauntTarget = null;
                }
            }
        }

        public virtual void Start()
        {
        }

        /// <summary>
        /// The order is fixed. Target selection comes first so that IsCanFire sees this frame's
        /// target. Fire runs before KeepFire, so the first round can leave in the same frame the
        /// checks pass.
        /// </summary>
        public virtual void Update()
        {
            if (((this.primeTarget == null) || this.primeTarget.IsDisabled) || (this.primeTarget.CurrentHp <= 0))
            {
                this.FindTarget();
            }
            if (this.IsCanFire())
            {
                this.Fire();
            }
            this.LoadWeapon();
            this.KeepFire();
        }

        public virtual void End()
        {
        }

        /// <summary>
        /// Range is checked before the turret turns, and the turret turns before the ammo check.
        /// The turret therefore keeps tracking an in-range target while the weapon reloads, and
        /// firing needs both rounds and a facing within the angle limit.
        /// </summary>
        protected virtual bool IsCanFire()
        {
            if (this.target == null)
            {
                return false;
            }
            if (this.target.CurrentHp <= 0)
            {
                return false;
            }
            if (!this.IsInRange())
            {
                return false;
            }
            if (this.IsNeedRotate)
            {
                this.RotateAngle();
            }
            if (this.mFireNum <= 0)
            {
                return false;
            }
            return this.IsInAngle();
        }

        protected virtual bool IsNeedRotate
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Number of rounds per load; used by the constructor and by each reload.
        /// </summary>
        protected virtual byte GetMaxBoomNum
        {
            get
            {
                return this.mProfile.BombNum;
            }
        }

        /// <summary>
        /// Turns the axis at most ConstAngleSpeed × DeltaTime degrees this frame, on the horizontal
        /// plane only. The sign of the cross product's y picks the way to turn: negative means the
        /// target is to the left, so it turns about Vector3.down. When the remaining angle is
        /// within one frame's step, it does not move, so a small gap can remain. For example, 90°/s
        /// at 0.02 s is 1.8° per frame. This method ignores arc limits.
        /// </summary>
        protected virtual void RotateAngle()
        {
            Vector3 right;
            right = new Vector3(this.target.Position.x, 0f, this.target.Position.z) - new Vector3(this.mAxis.position.x, 0f, this.mAxis.position.z);
            right = right.normalized;
            Vector3 forward;
            forward = this.mAxis.forward;
            forward = forward.normalized;
            float angle = Vector3.Angle(forward, right);
            if (angle <= (this.ConstAngleSpeed * TimeManager.DeltaTime))
            {
                return;
            }
            if (Vector3.Cross(forward, right).y < 0f)
            {
                forward = Quaternion.AngleAxis(this.ConstAngleSpeed * TimeManager.DeltaTime, Vector3.down) * this.mAxis.forward;
            }
            else
            {
                forward = Quaternion.AngleAxis(this.ConstAngleSpeed * TimeManager.DeltaTime, Vector3.up) * this.mAxis.forward;
            }
            this.mAxis.rotation = Quaternion.LookRotation(forward);
        }

        /// <summary>
        /// Clearing isLoaded starts the reload timer in LoadWeapon. Setting fireProgress to 0 makes
        /// the next KeepFire emit a round.
        /// </summary>
        protected virtual void Fire()
        {
            this.isLoaded = false;
            this.startFire = true;
            this.fireProgress = 0f;
        }

        /// <summary>
        /// Order of choice: the taunt target, then the converge target, each only if alive and
        /// strictly inside Horizon, and then a scan. The scan ranks enemies by where their type
        /// sits in the unit's TargetList, with buildings counted as type 10, and breaks ties by
        /// nearest distance. A chosen focus target does not change primeTarget. If nothing
        /// qualifies, target becomes null.
        /// </summary>
        protected virtual void FindTarget()
        {
            IUnitController controller;
            controller = this.findFocusTarget(this.tauntTarget);
            if (controller != null)
            {
                this.target = controller;
                return;
            }
            controller = this.findFocusTarget(this.convergeTarget);
            if (controller != null)
            {
                this.target = controller;
                return;
            }
            this.target = null;
            float nearestDistSqr = float.PositiveInfinity;
            float bestRank = float.PositiveInfinity;
            List<IUnitController> enemyList = BattleTool.Controller.GetEnemyList(this.Controller.TeamID, this.mProfile.AtkTarget);
            for (int i = 0; i < enemyList.Count; i++)
            {
                IUnitController controller2 = enemyList[i];
                float distSqr = Vector2.SqrMagnitude(controller2.Position2D - this.Controller.Position2D);
                if (distSqr <= (this.Horizon * this.Horizon))
                {
                    byte utype = !(controller2 is BuildingUnitController) ? controller2.UnitType : ((byte) 10);
                    int rank = -1;
                    // With an empty TargetList every enemy gets rank -1, so the choice is just the
                    // nearest enemy in range. With a non-empty list, types that are not in it are
                    // skipped. For example, with [3,10], a type 3 ship 50 away beats a building 10
                    // away.
                    if (this.Controller.TargetList.Count > 0)
                    {
                        rank = this.Controller.TargetList.IndexOf(utype);
                        if (rank == -1)
                        {
                            continue;
                        }
                    }
                    if (rank < bestRank)
                    {
                        this.target = controller2;
                        bestRank = rank;
                        nearestDistSqr = distSqr;
                        continue;
                    }
                    if ((rank == bestRank) && (distSqr < nearestDistSqr))
                    {
                        this.target = controller2;
                        nearestDistSqr = distSqr;
                    }
                }
            }
        }

        private IUnitController findFocusTarget(IUnitController focusTarget)
        {
            if ((focusTarget != null) && (focusTarget.CurrentHp > 0))
            {
                float distSqr = Vector2.SqrMagnitude(focusTarget.Position2D - this.Controller.Position2D);
                if (distSqr < (this.Horizon * this.Horizon))
                {
                    return focusTarget;
                }
            }
            return null;
        }

        /// <summary>
        /// Emits a round whenever fireProgress is 0. fireProgress then grows by DeltaTime and
        /// returns to 0 once it reaches FireRate, which opens the next round. The burst ends when
        /// mFireNum reaches 0. A dead or missing target pauses the burst without ending it.
        /// </summary>
        protected virtual void KeepFire()
        {
            if (!this.startFire || (this.target == null || this.target.CurrentHp <= 0 || this.target.UnitTransform == null))
            {
                return;
            }

            if (this.mFireNum > 0)
            {
                if (this.fireProgress == 0f)
                {
                    this.SpawnFireEffect();
                    this.SpawnFireAnimation();
                    this.Shoot();
                    this.mFireNum = (byte) (this.mFireNum - 1);
                }
                this.fireProgress += TimeManager.DeltaTime;
                if (this.fireProgress >= this.FireRate)
                {
                    this.fireProgress = 0f;
                }
            }
            if (this.mFireNum == 0)
            {
                this.startFire = false;
            }
        }

        protected virtual void Shoot()
        {
            if ((this.target != null) && !(this.target.UnitTransform == null))
            {
                this.SpawnFireEffect();
                this.SpawnFireAnimation();
                bool isHit = BattleTool.IsHit(this.target, this);
                Vector3 hitPos = this.GetHitPos(isHit);
                this.ShootBullet(hitPos, isHit);
            }
        }

        /// <summary>
        /// A hit lands on the target's forward line, between 1 unit behind and speed/7 + 1 ahead;
        /// at speed 14 the offset is drawn from -1 to 3. A miss lands 5 units from the target's
        /// centre in a random whole-degree direction from 0 to 359, since the int Range excludes
        /// its upper bound.
        /// </summary>
        protected virtual Vector3 GetHitPos(bool isHit)
        {
            if (isHit)
            {
                float offset = UnityEngine.Random.Range(-1f, (this.target.CurrentSpeed / 7f) + 1f);
                return this.target.Position + (this.target.UnitTransform.forward * offset);
            }
            int angle = UnityEngine.Random.Range(0, 360);
            return this.target.Position + Quaternion.Euler(0f, angle, 0f) * this.target.UnitTransform.forward * 5f;
        }

        protected virtual void SpawnFireEffect()
        {
            // The muzzle effect is handed back for recycling after 2 s; config entries without one
            // produce nothing.
            GameObject go = this.GenerateFx();
            if (go != null)
            {
                BattleTool.DelayRecycleObj(go, go.name, 2f, false);
            }
        }

        /// <summary>
        /// Recycles whatever object is firePos's first child after 0.1 s; with no children it does
        /// nothing.
        /// </summary>
        protected virtual void StopFireEffect()
        {
            if (this.firePos.childCount != 0)
            {
                GameObject go = this.firePos.GetChild(0).gameObject;
                BattleTool.DelayRecycleObj(go, go.name, 0.1f, false);
            }
        }

        /// <summary>
        /// Entry 3 of ResourcePathList is the muzzle effect. Any path that contains "null" means
        /// there is none. The effect is attached at the muzzle with no offset, so it follows the
        /// turret, and a NoHitEffect event is raised for it.
        /// </summary>
        protected GameObject GenerateFx()
        {
            List<string> resourcePathList = this.bulletConfig.ResourcePathList;
            if (resourcePathList[3].Contains("null"))
            {
                return null;
            }
            GameObject effect = Summoner.AssetManager.LoadGameObjectPooledSync(resourcePathList[3], true);
            effect.name = resourcePathList[3];
            effect.transform.SetParent(this.firePos);
            effect.transform.localScale = Vector3.one;
            effect.transform.localPosition = Vector3.zero;
            effect.transform.localEulerAngles = Vector3.zero;
            BattleBulletVoiceInfo battleBulletVoiceInfo = BattleBulletVoiceInfo.Instance.GetBattleBulletVoiceInfo(effect, this.bulletConfig, false);
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.NoHitEffect, battleBulletVoiceInfo, 0f);
            return effect;
        }

        protected virtual void SpawnFireAnimation()
        {
            if (this.fireAnimation != null)
            {
                this.fireAnimation.Play();
            }
        }

        /// <summary>
        /// Aims the model at the hit point. With a non-zero speed, the flight time sets both the
        /// fly duration and the damage delay. A speed of exactly 0 is treated as instant: damage
        /// comes after 0.1 s and the model is recycled after 2 s.
        /// </summary>
        protected virtual void ShootBullet(Vector3 hitPos, bool isHit = false)
        {
            GameObject shell = this.GenerateBulletModel();
            shell.transform.LookAt(hitPos);
            if (this.bulletConfig.bulletSpeed != 0f)
            {
                float dist = Vector3.Distance(this.mAxis.position, hitPos);
                float seconds = dist / this.bulletConfig.bulletSpeed;
                BattleTool.BulletFly(true, shell.transform, seconds, this.bulletConfig, isHit, false, null, 0f);
                this.AttackTarget(seconds, this.target, isHit);
            }
            else
            {
                this.AttackTarget(0.1f, this.target, isHit);
                BattleTool.DelayRecycleObj(shell, this.bulletConfig.ResourcePathList[0], 2f, false);
            }
        }

        /// <summary>
        /// Entry 0 of ResourcePathList is the bullet model. It is placed at the muzzle pose and
        /// then detached with its world pose kept, so it flies freely instead of moving with the
        /// turret. A FireVoice event is raised for it.
        /// </summary>
        protected GameObject GenerateBulletModel()
        {
            List<string> resourcePathList = this.bulletConfig.ResourcePathList;
            GameObject shell = Summoner.AssetManager.LoadGameObjectPooledSync(resourcePathList[0], true);
            shell.name = resourcePathList[0];
            shell.transform.SetParent(this.firePos);
            shell.transform.localEulerAngles = Vector3.zero;
            shell.transform.localScale = Vector3.one;
            shell.transform.localPosition = Vector3.zero;
            shell.transform.SetParent(null);
            CommonFunction.ClearTrail(shell.transform);
            BattleBulletVoiceInfo battleBulletVoiceInfo = BattleBulletVoiceInfo.Instance.GetBattleBulletVoiceInfo(shell, this.bulletConfig, false);
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.FireVoice, battleBulletVoiceInfo, 0f);
            return shell;
        }

        /// <summary>
        /// Damage is never applied directly; it is queued as a pooled AttackCommand that
        /// CommandCenter runs after deleyTime.
        /// </summary>
        protected void AttackTarget(float deleyTime, IUnitController victim, bool isHit = true)
        {
            IManagedObj pooled = ObjectPool.Instance.Get(typeof(AttackCommand));
            AttackCommand command = pooled as AttackCommand;
            command.SetParam(deleyTime, this.Controller, victim, this, isHit);
            CommandCenter.Instance.AddCommand(command);
        }

        /// <summary>
        /// Counts only while unloaded, that is, after a Fire. Once Reload seconds have passed, it
        /// refills to the full round count no matter how many rounds were used.
        /// </summary>
        protected void LoadWeapon()
        {
            if (!this.isLoaded)
            {
                this.loadProgress += TimeManager.DeltaTime;
                if (this.loadProgress >= this.Reload)
                {
                    this.isLoaded = true;
                    this.loadProgress = 0f;
                    this.mFireNum = this.GetMaxBoomNum;
                }
            }
        }

        public IUnitController Controller { get; set; }

        /// <summary>
        /// Compares the turret's forward with the 3D direction to the target, so height differences
        /// widen the angle. Vector3.Angle never returns below 0, so only the ConstAngleLimit bound
        /// matters.
        /// </summary>
        protected virtual bool IsInAngle()
        {
            if (this.target == null)
            {
                return false;
            }
            float angle = Vector3.Angle(this.mAxis.forward, this.target.Position - this.mAxis.position);
            if ((angle >= 0f) && (angle <= this.ConstAngleLimit))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Measured on the XZ plane from the turret pivot, not the unit centre, and inclusive at
        /// Horizon.
        /// </summary>
        protected virtual bool IsInRange()
        {
            if (this.target == null)
            {
                return false;
            }
            if (Vector2.SqrMagnitude(this.target.Position2D - new Vector2(this.mAxis.position.x, this.mAxis.position.z)) <= (this.Horizon * this.Horizon))
            {
                return true;
            }
            return false;
        }

        public abstract int Damage { get; }

        public int Hit
        {
            get
            {
                return (int)(this.Controller.Hit * this.mProfile.HitEffect);
            }
        }

        /// <summary>
        /// Unit range scaled by the weapon's RangeEffect; for example, 100 × 1.2 = 120, which range
        /// checks compare as 14400 squared.
        /// </summary>
        public float Horizon
        {
            get
            {
                return (this.Controller.Range * this.mProfile.RangeEffect);
            }
        }

        protected float Reload
        {
            get
            {
                // ConstReload divided by the unit's reload stat, but never below ConstMixReload.
                // For example, 10 / 4 = 2.5 becomes 3 when the minimum is 3. A unit reload of 0
                // gives infinity, so the weapon never reloads.
                return Mathf.Max(this.ConstMixReload, (this.ConstReload / this.Controller.Reload));
            }
        }

        protected float FireRate
        {
            get
            {
                return this.mProfile.FireRate;
            }
        }

        public WeaponProfile WeaponProfile
        {
            get
            {
                return this.mProfile;
            }
        }

        public EnumWeaponType WeaponType
        {
            get
            {
                return this.mProfile.Type;
            }
        }

        protected List<byte> MissileTrackList
        {
            get
            {
                return this.bulletConfig.MissileTrackList;
            }
        }

        protected Transform mAxis;

        protected WeaponProfile mProfile;

        protected float loadProgress;

        /// <summary>
        /// True from construction until the first Fire and again after each reload; it gates only
        /// the reload timer.
        /// </summary>
        protected bool isLoaded;

        /// <summary>
        /// True while a burst is in progress; KeepFire does nothing while it is false.
        /// </summary>
        protected bool startFire;

        protected Transform firePos;

        protected IUnitController target;

        protected IUnitController primeTarget;

        protected IUnitController convergeTarget;

        protected IUnitController tauntTarget;

        protected BulletConfig bulletConfig;

        /// <summary>
        /// Rounds left in the current load; a byte, so every decrement in the code is guarded by a
        /// &gt; 0 check.
        /// </summary>
        protected byte mFireNum;

        protected float fireProgress;

        protected float ConstReloadSpeed;

        protected float ConstAngleLimit;

        protected float ConstAngleSpeed;

        protected float ConstReload;

        protected float ConstMixReload;

        protected Animation fireAnimation;

        private bool disposedValue;

        /// <summary>
        /// Only marks the object as disposed the first time; later calls change nothing, and no
        /// resources are released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                this.disposedValue = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Gun used on ship side slots. Non-main slots never turn and skip the angle test, so they fire
    /// at any target in range. Main slots and non-ship units turn and use the base angle test.
    /// </summary>
    public class SideGunController : WeaponControllerBase
    {
        public SideGunController(WeaponProfile weapon) : base(weapon)
        {
        }

        public override int Damage
        {
            get
            {
                return (int)(base.Controller.GunPower * base.mProfile.WeaponEffect);
            }
        }

        protected override bool IsNeedRotate
        {
            get
            {
                if (base.Controller is ShipController)
                {
                    if (base.mProfile.Slot.IsMain)
                    {
                        return true;
                    }
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// For a ship's non-main slot, facing is ignored completely. Otherwise the base compares
        /// the turret forward against ConstAngleLimit.
        /// </summary>
        protected override bool IsInAngle()
        {
            if ((base.Controller is ShipController) && !base.mProfile.Slot.IsMain)
            {
                return true;
            }
            return base.IsInAngle();
        }

        protected override void Shoot()
        {
            if ((this.target != null) && !(this.target.UnitTransform == null))
            {
                this.SpawnFireEffect();
                this.SpawnFireAnimation();
                bool isHit = BattleTool.IsHit(this.target, this);
                Vector3 hitPos = this.GetHitPos(isHit);
                this.ShootBullet(hitPos, isHit);
            }
        }
    }
}
