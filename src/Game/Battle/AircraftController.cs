/*
 * Shared behaviour for aircraft launched from a unit: most combat stats come from Controller, the
 * launching unit, scaled by the WeaponProfile, while the plane keeps its own HP, ammo and speed.
 * Start needs SetAxis, SetStateMachine and Controller in place first, because it parents to mAxis,
 * reads Controller for HP and heading, and enters the TakeOff state. Each Update picks the nearest
 * enemy while ammo remains, eases the speed, moves forward and runs the state machine. A plane
 * ends through CheckDeath and PlaneFallBreak or through Recycle, and both paths reach CallOnDeath.
 */
namespace Game.Battle
{
    using Config;
    using DG.Tweening;
    using Event;
    using Game.Command;
    using Pool;
    using Summoner;
    using StateMachine;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using Random = UnityEngine.Random;

    /// <summary>
    /// Subclasses supply BulletSpeed, Damage and Fire; everything else, including targeting,
    /// steering and teardown, is shared here.
    /// </summary>
    public abstract class AircraftController : UnitControllerBase, IWeaponController, IDisposable
    {
        /// <summary>
        /// Must be assigned through SetStateMachine before Start, which switches it to TakeOff, and
        /// before Update, which loops it every frame.
        /// </summary>
        protected AirCraftStateMachine stateMachine;
        /// <summary>
        /// Source of the bullet config, plane and bomb counts, stat multipliers, target filter and
        /// the slot whose plane counters are decremented on loss.
        /// </summary>
        protected WeaponProfile mWeapon;
        /// <summary>
        /// 当前速度
        /// </summary>
        protected float currentSpeed;
        /// <summary>
        /// 目标速度
        /// </summary>
        protected float targetSpeed;
        /// <summary>
        /// 钢铁鸟模型
        /// </summary>
        protected GameObject airplaneModel;

        /// <summary>
        /// Kept at zero or above by the CurrentHp setter; CheckDeath treats zero as shot down.
        /// </summary>
        protected int currentHp;
        /// <summary>
        /// 子弹类型
        /// </summary>
        protected BulletConfig bulletConfig;

        // 飞机挂载点
        protected Transform mAxis;

        /// <summary>
        /// Speed change per second used by AdjustSpeed, so one frame changes speed by at most
        /// acceleration times DeltaTime.
        /// </summary>
        protected float acceleration = 10;

        // 最大速度
        protected float maxSpeed = 0;

        private bool disposedValue;

        /// <summary>
        /// The weapon must not be null, since its bullet config is copied here and its other fields
        /// are read throughout.
        /// </summary>
        public AircraftController(WeaponProfile weapon, IUnitProfile profile = null) : base(profile)
        {
            mWeapon = weapon;
            bulletConfig = mWeapon.BulletConfig;
        }


        /// <summary>
        /// Maximum HP is the launching unit's aircraft power, so Controller must be set before
        /// Start copies it into CurrentHp.
        /// </summary>
        public override int MaxHp
        {
            get
            {
                return Controller.AircraftPower;
            }
        }

        /// <summary>
        /// 当前血量
        /// </summary>
        public override int CurrentHp { 
            get
            {
                return currentHp;
            }
            set
            {
                // Negative values are clamped, so overkill damage leaves HP at 0 rather than
                // below.
                if (value < 0)
                {
                    value = 0;
                }
                currentHp = value;
            }
        }

        public override void CheckDeath()
        {
            // When HP is zero, one plane is removed from the slot's counter, from
            // CurrentPlaneNumEx or CurrentPlaneNum depending on IsRealConsumeAir, clamped at 0.
            // The loss is then announced and the fall sequence starts.
            if (currentHp <= 0)
            {
                if (mWeapon.Slot != null)
                {
                    if (!BattleTool.Controller.IsRealConsumeAir)
                    {
                        mWeapon.Slot.CurrentPlaneNumEx--;
                        if (mWeapon.Slot.CurrentPlaneNumEx < 0)
                        {
                            mWeapon.Slot.CurrentPlaneNumEx = 0;
                        }
                    }
                    else
                    {
                        mWeapon.Slot.CurrentPlaneNum--;
                        if (mWeapon.Slot.CurrentPlaneNum < 0)
                        {
                            mWeapon.Slot.CurrentPlaneNum = 0;
                        }
                    }
                }
                EventCenter.Instance.SendEvent(EnumEventType.AircraftDown);
                PlaneFallBreak();
            }
        }

        /// <summary>
        /// 队伍ID
        /// </summary>
        public override int TeamID
        {
            get
            {
                return Controller.TeamID;
            }
            set
            {

            }
        }

        /// <summary>
        /// 当前弹药数
        /// </summary>
        public ushort AmmoNum { get; set; }

        /// <summary>
        /// 设置挂载点
        /// </summary>
        /// <param name="axis"></param>
        public void SetAxis(Transform axis)
        {
            mAxis = axis;
        }

        /// <summary>
        /// Bombers and torpedo planes share the "ConstBomber" value; FighterController overrides
        /// this with its own key.
        /// </summary>
        public override float MaxSpeed { 
            get
            {
                // If the configured value is itself 0, the lookup repeats on every access.
                if (maxSpeed == 0)
                {
                    maxSpeed = DataCenter.Instance.GetConfigData<ConstConfig>("ConstBomber").value;
                }
                return maxSpeed;
            }
        }

        /// <summary>
        /// 速度
        /// </summary>
        public override float CurrentSpeed
        {
            // Writing sets only the target; the actual speed moves toward it in AdjustSpeed, so a
            // read right after a write can still return the old speed.
            set
            {
                targetSpeed = value;
            }
            get
            {
                return currentSpeed;
            }
        }

        /// <summary>
        /// 控制器
        /// </summary>
        public IUnitController Controller { get; set; }

        /// <summary>
        /// 武器类型
        /// </summary>
        public EnumWeaponType WeaponType
        {
            get
            {
                return mWeapon.Type;
            }
        }

        public override byte UnitType
        {
            get
            {
                return (byte)mWeapon.Type;
            }
        }

        public abstract float BulletSpeed { get; }
        /// <summary>
        /// 伤害值
        /// </summary>
        public abstract int Damage { get; }

        /// <summary>
        /// 装甲值
        /// </summary>
        public override int Armor
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// 射程
        /// </summary>
        public override int Range
        {
            get
            {
                // Truncated to int, e.g. a launching range of 100 with RangeEffect 1.25 gives 125.
                return (int)(Controller.Range * mWeapon.RangeEffect);
            }
        }

        /// <summary>
        /// 雷达限制
        /// </summary>
        public float Horizon
        {
            get
            {
                // The same value as Range, exposed as a float for radar checks.
                return Range;
            }
        }

        /// <summary>
        /// 命中值
        /// </summary>
        public override int Hit {
            get
            {
                // Launching unit's hit scaled by the weapon's HitEffect and truncated, e.g. 80 *
                // 0.9 = 72.
                return (int)(Controller.Hit * mWeapon.HitEffect);
            }
        }

        /// <summary>
        /// 回避值
        /// </summary>
        public override int Dodge
        {
            get
            {
                return Controller.Dodge;
            }
        }

        /// <summary>
        /// 火炮攻击效率
        /// </summary>
        public override float GunEfficiency { 
            get
            {
                return Controller.GunEfficiency;
            }
        }

        /// <summary>
        /// 鱼雷攻击的效率
        /// </summary>
        public override float TorpedoEfficiency { 
            get
            {
                return Controller.TorpedoEfficiency;
            }
        }

        /// <summary>
        /// 防空攻击的效率
        /// </summary>
        public override float AaEfficiency { 
            get
            {
                return Controller.AaEfficiency;
            }
        }

        /// <summary>
        /// 对空炸击的效率
        /// </summary>
        public override float BomberEfficiency { 
            get
            {
                return Controller.BomberEfficiency;
            }
        }

        /// <summary>
        /// 对空战击的效率
        /// </summary>
        public override float TorpedoPlaneEfficiency { 
            get
            {
                return Controller.TorpedoPlaneEfficiency;
            }
        }

        /// <summary>
        /// 对空战斗机的效率
        /// </summary>
        public override float FighterEfficiency { 
            get
            {
                return Controller.FighterEfficiency;
            }
        }

        /// <summary>
        /// 转换速度
        /// </summary>
        protected virtual float RotateSpeed
        {
            // Multiplier on DeltaTime for the rotation lerp in AdjustHorizonDirection; larger
            // turns faster.
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// 生成机翼家伙
        /// </summary>
        protected void GenerateAirplaneModel()
        {
            airplaneModel = null;
            // One pooled model is loaded per plane in the weapon, each parented to unitTransform,
            // but airplaneModel holds only the last one; with PlaneNum 0 it stays null, which
            // PlaneFallBreak checks for.
            int planeCount = mWeapon.PlaneNum;
            for (int i = 0; i < planeCount; i++)
            {
                string modelName = Singleton<DataCenter>.Instance.GetConfigData<WeaponFigureConfig>(mWeapon.FigureId).weaponLowModel;
                airplaneModel = AssetManager.LoadGameObjectPooledSync(modelName, false);
                // The child named like the model carries the Animation that PlaneFallBreak plays;
                // stopping it and zeroing its pose makes an instance taken from the pool start
                // level.
                Transform tran = airplaneModel.transform.Find(modelName);
                tran.GetComponent<Animation>().Stop();
                tran.localPosition = Vector3.zero;
                tran.localEulerAngles = Vector3.zero;
                airplaneModel.transform.SetParent(unitTransform);
                airplaneModel.transform.localPosition = Vector3.zero;
                airplaneModel.transform.localEulerAngles = Vector3.zero;
                airplaneModel.transform.localScale = Vector3.one;
                airplaneModel.name = modelName;
                CommonFunction.ClearTrail(airplaneModel.transform);
                airplaneModel.SetActive(true);
            }
        }

        public override void SetDestination(Vector3 pos)
        {

        }

        public BulletConfig GetBulletConfig()
        {
            return null;
        }

        /// <summary>
        /// 生成子弹模型
        /// </summary>
        protected GameObject GenerateBulletModel(Vector3 pos)
        {
            List<string> models = bulletConfig.ResourcePathList;
            // Only the first resource path is used for the projectile; FighterController takes its
            // muzzle effect from index 3 of the same list.
            GameObject bullet = AssetManager.LoadGameObjectPooledSync(models[0], true);
            bullet.transform.localScale = Vector3.one;
            bullet.transform.position = pos;
            // A shot sound is attached to the new bullet and raised through the event center.
            OldVersionVoiceInfo info = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("BattlePlane_Shot", "Ingame_Ship", null, null, bullet, false, true, 1);
            EventCenter.Instance.SendEvent(EnumEventType.OldVersionVoice, info, 0);
            return bullet;
        }

        /// <summary>
        /// 获取当前目标在右侧还是左侧
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        protected int IsOnRightSide(Vector3 pos)
        {
            // Returns 1 when the dot product of the direction to pos with unitTransform.right is
            // below zero, otherwise -1, which includes targets straight ahead or behind.
            Vector3 dis = pos - unitTransform.position;
            float temp = Vector3.Dot(dis.normalized, unitTransform.right);
            if (temp < 0)
            {
                return 1;
            }
            return -1;
        }

        /// <summary>
        /// 调整速度
        /// </summary>
        private void AdjustSpeed()
        {
            // Moves toward targetSpeed by at most acceleration * DeltaTime without overshooting,
            // e.g. current 5, target 5.1, step 0.2: min(0.1, 0.2) adds 0.1 and lands exactly on
            // 5.1.
            if (currentSpeed < targetSpeed)
            {
                currentSpeed += Mathf.Min(targetSpeed - currentSpeed, acceleration * TimeManager.DeltaTime);
            }
            else if (currentSpeed > targetSpeed)
            {
                currentSpeed -= Mathf.Min(currentSpeed - targetSpeed, acceleration * TimeManager.DeltaTime);
            }
        }

        /// <summary>
        /// 调整方向
        /// </summary>
        public void AdjustHorizonDirection(Vector3 targetPos)
        {
            // The target is flattened to the plane's own height, so only yaw is steered.
            Vector3 target = new Vector3(targetPos.x, Position.y, targetPos.z);
            Vector3 dir = target - Position;
            float atEnemySide = Vector3.Dot(unitTransform.right, dir.normalized);
            Quaternion targetRot = Quaternion.LookRotation(dir);
            // Lerp covers the fraction DeltaTime * RotateSpeed of the remaining turn each frame,
            // giving a turn that slows as it closes on the heading.
            Quaternion newRot = Quaternion.Lerp(unitTransform.rotation, targetRot, TimeManager.DeltaTime * RotateSpeed);
            Vector3 newRotation = newRot.eulerAngles;
            // Pitch is kept, yaw comes from the lerp, and roll banks up to 40 degrees by how far
            // the target lies to the side: a target fully along right (dot 1) gives -40, one fully
            // opposite gives +40.
            unitTransform.eulerAngles = new Vector3(unitTransform.eulerAngles.x, newRotation.y, -atEnemySide * 40);
        }

        public void Recycle()
        {
            Vector3 pos = unitTransform.position;
            // With a launching unit present, the plane flies over 0.5 s to its child
            // "aircraft_down_Fj", or to the unit itself if that child is absent, and only then is
            // recycled; without one it is recycled at once.
            if (Controller.UnitTransform != null)
            {
                Transform landingMarker = Controller.UnitTransform.Find("aircraft_down_Fj");
                if (landingMarker != null)
                {
                    pos = landingMarker.position;
                }
                else
                {
                    pos = Controller.UnitTransform.position;
                }
                unitTransform.DOMove(pos, 0.5f).OnComplete(RecycleModel);
            }
            else
            {
                RecycleModel();
            }
        }

        private void RecycleModel()
        {
            string modelName = Singleton<DataCenter>.Instance.GetConfigData<WeaponFigureConfig>(mWeapon.FigureId).weaponLowModel;
            // Resets the animated child before the model returns to the pool, then reports the
            // death and releases the model and unit object.
            Transform tran = airplaneModel.transform.Find(modelName);
            tran.GetComponent<Animation>().Stop();
            tran.localPosition = Vector3.zero;
            tran.localEulerAngles = Vector3.zero;
            CallOnDeath();
            RemovePlaneModel();
        }
        /// <summary>
        /// 开始
        /// </summary>
        public override void Start()
        {
            // Order matters: ammo and HP are set first, the model needs unitTransform, parenting
            // needs mAxis from SetAxis, and the heading copies the launching unit's forward so the
            // plane leaves along it.
            AmmoNum = mWeapon.BombNum;
            CurrentHp = MaxHp;
            GenerateAirplaneModel();
            unitTransform.SetParent(mAxis);
            unitTransform.localPosition = Vector3.zero;
            unitTransform.rotation = Quaternion.LookRotation(Controller.UnitTransform.forward);
            // Needs SetStateMachine beforehand; afterwards the plane is registered with the battle
            // controller.
            stateMachine.ChangeState(EnumStateType.TakeOff);
            BattleTool.Controller.AddAirPlane(this);
        }

        /// <summary>
        /// 更新
        /// </summary>
        public override void Update()
        {
            // With no ammo left the target is dropped, so nothing aims at a stale enemy.
            if (AmmoNum > 0)
            {
                FindTarget();
            }
            else
            {
                Target = null;
            }
            AdjustSpeed();
            // Translate uses local space, so the plane always moves along its own forward at the
            // eased speed.
            unitTransform.Translate(Vector3.forward * currentSpeed * TimeManager.DeltaTime);
            stateMachine.LoopState();
        }

        public override void End()
        {

        }

        /// <summary>
        /// 寻找一个目标
        /// </summary>
        protected void FindTarget()
        {
            // While IsAirWaring is true the search is skipped and the previous Target is kept.
            if (BattleTool.Controller.IsAirWaring())
            {
                return;
            }
            // Picks the nearest enemy by squared 2D distance, which ranks the same as true
            // distance without a square root. An empty list leaves Target unchanged.
            float disPow = float.PositiveInfinity;
            List<IUnitController> enemys = BattleTool.Controller.GetEnemyList(TeamID, this.mWeapon.AtkTarget);
            for (int i = 0; i < enemys.Count; i++)
            {
                IUnitController control = enemys[i];
                Vector2 targetPos = control.Position2D;
                float dis = Vector2.SqrMagnitude(targetPos - Position2D);
                if (dis < disPow)
                {
                    Target = control;
                    disPow = dis;
                }
            }
        }

        public abstract void Fire(Vector3 pos = new Vector3());

        public void SetPrimeTarget(IUnitController target)
        {

        }

        public void SetConvergeTarget(IUnitController target)
        {

        }
        public void SetTauntTarget(IUnitController target)
        {

        }

        public void CancelTauntTarget(IUnitController target)
        {

        }


        public void SetStateMachine(AirCraftStateMachine machine)
        {
            stateMachine = machine;
        }

        /// <summary>
        /// 获取子弹碰撞的位置
        /// </summary>
        /// <returns></returns>
        protected virtual Vector3 GetHitPos(bool isHit)
        {
            // On a hit, the point lies along the target's forward between 1 unit behind and 5
            // ahead of its position; on a miss, 5 units away in a random integer yaw of 0 to 359
            // degrees, e.g. 90 turns the offset a quarter turn about Y.
            if (isHit)
            {
                float randomX1 = UnityEngine.Random.Range(-1f, 5f);
                return Target.Position + Target.UnitTransform.forward * randomX1;
            }
            int randomX = Random.Range(0, 360);
            return Target.Position + Quaternion.Euler(0, randomX, 0) * Target.UnitTransform.forward * 5;
        }

        /// <summary>
        /// 范围攻击
        /// </summary>
        /// <param name="deleyTime"></param>
        /// <param name="victim"></param>
        /// <param name="isHit"></param>
        protected void AttackTarget(float deleyTime, IUnitController victim, bool isHit)
        {
            // A pooled AttackCommand carries the launching unit, victim and this weapon.
            // CommandCenter applies it after deleyTime, so damage can be timed to the projectile's
            // arrival.
            IManagedObj pooled = ObjectPool.Instance.Get(typeof(AttackCommand));
            AttackCommand command = pooled as AttackCommand;
            command.SetParam(deleyTime, Controller, victim, this, isHit);
            CommandCenter.Instance.AddCommand(command);
        }

        /// <summary>
        /// 飞机落下
        /// </summary>
        private void PlaneFallBreak()
        {
            // Reported first so the slot count and callbacks update even when there is no model to
            // animate.
            CallOnDeath();
            if (airplaneModel == null)
            {
                return;
            }
            // Trails are cleared so the falling model does not drag a streak from its flight path.
            TrailRenderer[] trails = airplaneModel.GetComponentsInChildren<TrailRenderer>();
            foreach (TrailRenderer trail in trails)
            {
                trail.Clear();
            }
            string modelName = Singleton<DataCenter>.Instance.GetConfigData<WeaponFigureConfig>(mWeapon.FigureId).weaponLowModel;
            Transform tran = airplaneModel.transform.Find(modelName);
            Animation anim = tran.GetComponent<Animation>();
            anim.Play();
            // The death behaviour is reused if already on a pooled model, otherwise added, then
            // linked to this controller and enabled.
            AircraftDeadBehaviour deadBehaviour = airplaneModel.GetComponent<AircraftDeadBehaviour>();
            if (deadBehaviour == null)
            {
                deadBehaviour = airplaneModel.AddComponent<AircraftDeadBehaviour>();
            }
            deadBehaviour.Controller = this;
            deadBehaviour.enabled = true;
        }

        private void CallOnDeath()
        {
            // One fewer plane is counted as airborne in the weapon's slot before onDeath listeners
            // run.
            mWeapon.Slot.TakeOffPlaneNum--;
            if (onDeath != null)
            {
                onDeath.Invoke(this);
            }
        }

        public void RemovePlaneModel()
        {
            // The model goes back to the asset manager while the unit's own GameObject is
            // destroyed; both references are nulled afterwards.
            AssetManager.DeleteAsset(airplaneModel);
            airplaneModel = null;
            UnityEngine.Object.Destroy(unitTransform.gameObject);
            unitTransform = null;
        }
    }
}
