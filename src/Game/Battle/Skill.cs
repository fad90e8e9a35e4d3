/*
 * Runs one ship skill during battle. It reads its settings from a SkillProfile, counts a
 * pre-cooldown and then a cooldown on every Update, and decides when the skill fires and on whom.
 * Firing can start from a player order queued by Use for team 0, from direct confirmation for
 * other teams, from the auto-battle stack filled by CheckSkillUse, or from the event trigger built
 * in SetTrigger. HasTarget checks readiness, GetTargets fills targetList and GetTempTargets builds
 * the range preview. DoSkill turns targetList into delayed SkillCommands. SetProfile must run
 * first, since nearly every member reads mProfile.
 */
namespace Game.Battle
{
    using Game.Shape;
    using Game.Command;
    using Game.Config;
    using Game.Event;
    using Game.Pool;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// 战舰技能数据
    /// </summary>
    public class Skill : ISkill
    {
        /// <summary>
        /// Set only by SetProfile; every config getter below reads through it, so none of them may
        /// be used before SetProfile.
        /// </summary>
        protected SkillProfile mProfile;
        protected IUnitController mController;
        /// <summary>
        /// Time counted toward mProfile.PreCD, the wait before the skill can be used the first
        /// time.
        /// </summary>
        protected float preCd;
        /// <summary>
        /// Time counted toward mProfile.CD; ConfirmUseSkill resets it to 0 after each use.
        /// </summary>
        protected float cd;
        /// <summary>
        /// Stays false until CheckCD sees both timers full on an active skill; it selects which
        /// timer LoadingProgress, IsLoaded and CDTime read.
        /// </summary>
        protected bool isInitCd = false;

        protected BuffInfo buffInfo;

        /// <summary>
        /// Units the next DoSkill will hit. GetTargets fills it for area skills, and setting
        /// AimTarget fills it for Single skills.
        /// </summary>
        protected List<IUnitController> targetList = new List<IUnitController>();

        /// <summary>
        /// 按钮上的动态显示目标,可设置技能范围内的第一个敌人为显示目标
        /// </summary>
        protected IUnitController aimTarget;
        //自动检查技能施放时间
        protected float lastCheckTime;

        /// <summary>
        /// Minimum battle time between two HasTarget scans in CheckSkillUse, so the scan runs at
        /// most once per second.
        /// </summary>
        protected float autoCheckInterval = 1.0f;
        //子弹类型
        protected Game.Config.BulletConfig bulletConfig;

        /// <summary>
        /// 导弹的id集合
        /// </summary>
        protected Dictionary<int, GameObject> id2missile;

        //技能范围
        private float singleRange;


        //触发
        private ISkillTrigger mTrigger;

        public int ID
        {
            // The skill reports its bullet id as its own id; SetProfile uses the same id to load
            // bulletConfig.
            get { return mProfile.BulletId; }
        }

        /// <summary>
        /// 技能范围,单体技能用到
        /// </summary>
        public int RangeLimit
        {
            // Added to the shape size in HasTargetInShapes for FreeRect and FreeCircle skills.
            get { return mProfile.Range; }
        }

        /// <summary>
        /// 返回技能的加载进度,范围0,1
        /// </summary>
        public float LoadingProgress
        {
            get
            {
                // Before the first full load the bar tracks the pre-cooldown: PreCD 4 and preCd 1
                // give 0.25. After that it tracks cd against CD.
                if (!isInitCd)
                {
                    return preCd / mProfile.PreCD;
                }
                else
                {
                    return cd / mProfile.CD;
                }
            }
        }

        public virtual bool IsLoaded
        {
            get
            {
                // The timer chosen by isInitCd must be full first. After that, drag-ship battles
                // also require the team to afford the skill's Cost, but only for active skills.
                bool result = false;
                if (!isInitCd)
                {
                    result = preCd >= mProfile.PreCD;
                }
                else
                {
                    result = cd >= mProfile.CD;
                }
                if (!result)
                {
                    return false;
                }
                // Outside drag-ship battles a full timer is enough.
                if (!BattleTool.Controller.IsDragShipBattle)
                {
                    return true;
                }
                // Passive skills never wait on the team's cost check.
                if (!IsActive())
                {
                    return true;
                }
                return BattleTool.Controller.IsDragShipSkillLoaded(mController.TeamID, mProfile.Cost);
            }
        }

        public string Icon
        {
            get { return mProfile.Icon; }
        }

        /// <summary>
        /// 技能范围
        /// </summary>
        public EnumSkillRangeType RangeType
        {
            get { return mProfile.RangeType; }
        }

        /// <summary>
        /// 技能目标定位
        /// </summary>
        public EnumSkillTargetLocation TargetLocation
        {
            get { return mProfile.TargetLocation; }
        }

        public int TargetNum
        {
            get { return mProfile.TargetNum; }
        }

        /// <summary>
        /// 技能效果
        /// </summary>
        public EnumSkillEffect SkillEffect
        {
            get { return mProfile.SkillEffect; }
        }

        /// <summary>
        /// 特效类型
        /// </summary>
        public EnumSkillAnimType AnimationType
        {
            get
            {
                return mProfile.AnimationType;
            }
        }

        /// <summary>
        /// 伤害类型
        /// </summary>
        public EnumSkillDamageType DamageType
        {
            get { return mProfile.DamageType; }
        }

        public IUnitController Controller
        {
            get { return mController; }
            set { mController = value; }
        }

        public int CDTime
        {
            get
            {
                // Before the first load, CheckCD has already set cd to CD, so this leaves roughly
                // the pre-cooldown remaining. For PreCD 5, CD 8, preCd 2.7 and cd 8: 5 + 8 - 2 - 8
                // = 3. Each value is truncated to an int before subtracting.
                if (!isInitCd)
                {
                    return (int)mProfile.PreCD + (int)mProfile.CD - (int)preCd - (int)cd;
                }
                // After the first load only the cooldown remains: CD 8 and cd 3.4 give 8 - 3 = 5.
                return (int)mProfile.CD - (int)cd;
            }
        }

        public bool IsSkip
        {
            get
            {
                // A skill whose caster has no hp left is reported as skippable.
                return mController.CurrentHp <= 0;
            }
        }

        public bool IsUseOnEnemy
        {
            get { return mProfile.IsUseOnEnemy; }
        }

        public float Value
        {
            get { return mProfile.Value; }
        }

        public float BuffRate
        {
            get { return mProfile.BuffRate; }
        }

        public List<IBuff> BuffList
        {
            get { return mProfile.BuffList; }
        }

        public List<IShape2D> Shapes
        {
            get { return mProfile.Shapes; }
        }

        public List<IUnitController> TargetList
        {
            get { return targetList; }
        }

        public IUnitController AimTarget
        {
            get
            {
                return aimTarget;
            }
            set
            {
                aimTarget = value;
                // For Single skills the aim target is also the only entry of targetList. Assigning
                // null empties it, which HasTarget does before each search.
                if (RangeType == EnumSkillRangeType.Single)
                {
                    SetTarget(aimTarget);
                }
            }
        }

        public string SkillBindFx
        {
            get
            {
                return mProfile.SkillBindFx;
            }
        }

        public BulletConfig BulletConfig
        {
            get
            {
                return bulletConfig;
            }
        }

        public byte DamageStep
        {
            get
            {
                return mProfile.DamageStep;
            }
        }

        public float DamageFreq
        {
            get
            {
                return mProfile.DamageFreq;
            }
        }

        public float Speed
        {
            get
            {
                return mProfile.Speed;
            }
        }

        public virtual bool SpecialEffect
        {
            get
            {
                return false;
            }
        }


        public bool HasNoTarget()
        {
            // BossSkill instances are never treated as lacking targets, so Use does not close them
            // when targetList is empty.
            return !(this is BossSkill) && targetList.Count == 0;
        }

        /// <summary>
        /// 技能触发
        /// </summary>
        /// <param name="ev"></param>
        public void Trigger(TriggerEvent ev)
        {
            // Event firing needs a loaded timer and a trigger. SetTrigger leaves mTrigger null
            // when the profile has no trigger or its type is None, and such skills never fire
            // here.
            if (!IsLoaded)
            {
                return;
            }
            if (mTrigger == null)
            {
                return;
            }
            // Skills limited with All (config aerialWarfare 1) are suppressed while the air warning is on.
            if (mProfile.TriggerLimit == SkillTriggerLimit.All && BattleTool.Controller.IsAirWaring())
            {
                return;
            }
            // The trigger decides whether this event meets its condition. It is reset straight
            // away so that the next firing starts counting from zero.
            if (mTrigger.Trigger(ev))
            {
                mTrigger.Reset();
                if (IsUseOnEnemy)
                {
                    if (RangeType == EnumSkillRangeType.All)
                    {
                        // All-range enemy skills ignore the event's unit and hit every enemy
                        // returned for the caster's team. targetList is refilled so it reflects
                        // this firing.
                        List<IUnitController> enemies = BattleTool.Controller.GetEnemyList(Controller.TeamID, 1);
                        targetList.Clear();
                        targetList.AddRange(enemies);
                        for (int i = 0; i < targetList.Count; i++)
                        {
                            BattleTool.Controller.UnitDoSkill(Controller, targetList[i], this);
                        }
                    }
                    else
                    {
                        // Otherwise the unit carried by the event is the single target.
                        BattleTool.Controller.UnitDoSkill(Controller, ev.param, this);
                    }
                }
                else
                {
                    // Friendly triggered skills always apply their Self buffs to the caster first,
                    // then reach all allies or only the caster.
                    CastBuffToSelf();
                    if (RangeType == EnumSkillRangeType.All)
                    {
                        List<IUnitController> allies = BattleTool.Controller.GetAllyList(Controller.TeamID, 1);
                        targetList.Clear();
                        targetList.AddRange(allies);
                        for (int j = 0; j < targetList.Count; j++)
                        {
                            BattleTool.Controller.UnitDoSkill(Controller, targetList[j], this);
                        }
                    }
                    else
                    {
                        BattleTool.Controller.UnitDoSkill(Controller, Controller, this);
                    }
                }
            }
        }

        protected virtual void OnUse()
        {
        }

        public void SetProfile(SkillProfile profile)
        {
            mProfile = profile;
            // bulletConfig is looked up once here by BulletId and then served by the BulletConfig
            // property.
            bulletConfig = DataCenter.Instance.GetConfigData<BulletConfig>(profile.BulletId);
            if (profile.RangeType == EnumSkillRangeType.Single)
            {
                // Only Single skills load the shared range constant. For every other range type
                // singleRange stays 0 and is never read.
                singleRange = DataCenter.Instance.GetConfigData<ConstConfig>("ConstSkillRange").value;
            }
            // The trigger depends on mProfile, so it is built only after the profile is stored.
            SetTrigger();
        }

        public void SetTrigger()
        {
            SkillTriggerConfig trigger = mProfile.Trigger;
            if (trigger != null)
            {
                // A None trigger, like a missing one, leaves mTrigger null.
                if (trigger.TriggerType == EnumSkillTrigger.None)
                {
                    return;
                }
                switch (trigger.TriggerType)
                {
                // Hit, Kill and HitNum conditions all use HitTrigger. SetParam below then passes
                // in the exact trigger type and the skill level.
                case EnumSkillTrigger.Hit:
                case EnumSkillTrigger.Kill:
                case EnumSkillTrigger.HitNum:
                    mTrigger = new HitTrigger();
                    break;
                case EnumSkillTrigger.Hp:
                    mTrigger = new HpTrigger();
                    break;
                case EnumSkillTrigger.SpecShip:
                    mTrigger = new ShipTrigger();
                    break;
                // Any other trigger type falls back to the base trigger class.
                default:
                    mTrigger = new SkillTriggerBase();
                    break;
                }
                mTrigger.SetParam(mProfile.Level, trigger);
            }
        }

        public void LaunchSkill(bool isImmediate)
        {
            // The direction is computed before the launch event and OnLaunch, so listeners and Use
            // see the updated SkillDir.
            GetSkillDir(isImmediate);
            EventCenter.Instance.SendEvent(EnumEventType.SkillLaunch, this, 0f);
            OnLaunch(isImmediate);
        }

        public void LaunchSkill()
        {
            // This overload skips Use's hp, lock and team checks. It picks targets and confirms
            // the skill straight away, which starts the cooldown and spends the cost.
            EventCenter.Instance.SendEvent(EnumEventType.SkillLaunch, this, 0f);
            GetTargets();
            ConfirmUseSkill();
        }

        protected void SetTarget(IUnitController target)
        {
            // Single skills keep at most one target, and a null target leaves the list empty.
            TargetList.Clear();
            if (target != null)
            {
                TargetList.Add(target);
            }
        }

        public void DelayUse(float delay)
        {
            // The pooled SkillUseCommand is handed to CommandCenter with the delay and this skill;
            // the actual use runs when that command executes.
            IManagedObj pooled = ObjectPool.Instance.Get(typeof(SkillUseCommand));
            SkillUseCommand data = pooled as SkillUseCommand;
            data.SetParam(delay, this);
            CommandCenter.Instance.AddCommand(data);
        }

        public void Use()
        {
            //目标死亡则不能使用技能
            if (Controller.CurrentHp <= 0)
            {
                return;
            }
            // Lock skills must find targets before use. With none found the skill sends SkillClose
            // and does not spend its cooldown or cost.
            if (IsLock())
            {
                GetTargets();
                if (HasNoTarget())
                {
                    EventCenter.Instance.SendEvent(EnumEventType.SkillClose, this, 0f);
                    return;
                }
            }
            int teamID = Controller.TeamID;

            //玩家点击释放技能
            if (teamID == 0)
            {
                // Team 0 uses are not applied here. They become a SkillOrder carrying the
                // direction, the caster's instance id and the aim target, queued on
                // FrameEventCenter.
                SkillOrder skillOrder = new SkillOrder();
                skillOrder.SetDir(SkillDir);
                skillOrder.TargetId = (long)Controller.InstanceID;
                skillOrder.SetAimTarget(AimTarget);
                FrameEventCenter.Instance.AddOrder(skillOrder);
            }
            else
            {
                // All other teams confirm at once.
                ConfirmUseSkill();
            }
        }

        protected void ConfirmUseSkill()
        {
            // Restarts the cooldown. isInitCd is already true for an active skill at this point,
            // so CheckCD counts cd back up from zero.
            cd = 0f;
            SendLoadingEvent();
            OnUse();
            // The cost is passed as a negative amount, so using the skill takes Cost away from the
            // caster's side.
            BattleTool.Controller.ChangeApOnUserSkill(Controller, -mProfile.Cost);
            // SkillManager receives the skill after the cost is taken; the skill's later flow
            // continues from there.
            SkillManager.Instance.AddSkill(this);
        }

        public Vector3 SkillDir { get; set; }

        public Skill[] SubSkills
        {
            get
            {
                // Sub-skills are built lazily, once, on first access. Each one gets its own
                // SetProfile and so its own trigger. When the profile has no sub-skills the
                // property returns null and retries on every access.
                if (subSkills == null)
                {
                    SkillProfile[] subSkillPro = mProfile.SubSkills;
                    if (subSkillPro != null && subSkillPro.Length > 0)
                    {
                        subSkills = new Skill[subSkillPro.Length];
                        for (int i = 0; i < subSkillPro.Length; i++)
                        {
                            Skill skill = new Skill();
                            skill.SetProfile(subSkillPro[i]);
                            subSkills[i] = skill;
                        }
                    }
                }
                return subSkills;
            }
        }

        //主技能发出后下一个技能发射延迟
        public float TargetEffectTime { get; set; }
        //子技能集合
        private Skill[] subSkills;

        public void DoSkill()
        {
            // Only lock skills act here; others return without casting buffs or scheduling hits.
            if (!IsLock())
            {
                return;
            }
            CastBuffToSelf();
            // With no targets the skill is still applied once, with a null target.
            if (targetList.Count == 0)
            {
                BattleTool.Controller.UnitDoSkill(Controller, null, this);
            }
            else
            {
                for (int i = 0; i < targetList.Count; i++)
                {
                    float time = 0f;
                  
                    {
                        // Each target's hit delay depends on the animation. Missile2, AOEVertical,
                        // Missile3 and LaserSingle use fixed times in seconds.
                        if (AnimationType == EnumSkillAnimType.Missile2)
                        {
                            time = 2.6f;
                        }
                        else if (AnimationType == EnumSkillAnimType.AOEVertical)
                        {
                            time = 3.2f;
                        }
                        else if (AnimationType == EnumSkillAnimType.Missile3)
                        {
                            time = 5.2f;
                        }
                        else if (AnimationType == EnumSkillAnimType.LaserSingle)
                        {
                            time = 2f;
                        }
                        else if (AnimationType == EnumSkillAnimType.AOEShot2)
                        {
                            // AOEShot2 adds 9 to the distance and 0.5 s to the travel time. At
                            // distance 21 and speed 10: (21 + 9) / 10 + 0.5 = 3.5 s.
                            float distance = Vector3.Distance(targetList[i].Position, Controller.Position) + 9;
                            time = distance / mProfile.Speed+0.5f;
                        }
                        else
                        {
                            // Every other animation uses travel time, distance over Speed. Gun,
                            // Torpedo and LockSkill add 1 s: distance 20 at speed 10 gives 2 + 1 =
                            // 3 s.
                            float distance = Vector3.Distance(targetList[i].Position, Controller.Position);
                            time = distance / mProfile.Speed;
                            switch (AnimationType)
                            {
                                case EnumSkillAnimType.Gun:                                  
                                case EnumSkillAnimType.Torpedo:                              
                                case EnumSkillAnimType.LockSkill:
                                    time += 1f;
                                    break;
                            }
                        }
                    }

                    // One pooled SkillCommand per target applies the hit after the computed delay.
                    IManagedObj pooled = ObjectPool.Instance.Get(typeof(SkillCommand));
                    SkillCommand data = pooled as SkillCommand;
                    data.SetParam(time, Controller, targetList[i], this);
                    CommandCenter.Instance.AddCommand(data);

                    // Active enemy skills of team 0 with SlowDown set to 1 also queue a time-scale
                    // command 0.3 s before each hit: for a 3 s hit it starts at 2.7 s.
                    if (mProfile.SlowDown == 1 && IsActive() && IsUseOnEnemy && Controller.TeamID == 0)
                    {
                        IManagedObj slowDownObj = ObjectPool.Instance.Get(typeof(SkillTimeScaleCommand));
                        SkillTimeScaleCommand slowDownData = slowDownObj as SkillTimeScaleCommand;
                        slowDownData.SetParam(time - 0.3f, 0.1f, this);
                        CommandCenter.Instance.AddCommand(slowDownData);
                    }
                }
            }
            // The subclass hook runs after all commands are queued.
            OnDo();
        }

        public virtual Vector3 GetMissilePos()
        {
            // By default missiles start from the caster's own position.
            return Controller.Position;
        }

        protected virtual void OnDo()
        {
        }

        public void Update()
        {
            // The timers advance before the auto-use check, so a skill that becomes loaded this
            // frame can be queued in the same frame.
            CheckCD();
            CheckSkillUse();
        }

        /// <summary>
        /// 施放buff
        /// </summary>
        /// <param name="target"></param>
        public void CastBuff(IUnitController target)
        {
            // Only ship targets receive buffs, and Self buffs are skipped because CastBuffToSelf
            // handles them. The caster is passed as the buff's source.
            if (target is ShipController)
            {
                for (int i = 0; i < BuffList.Count; i++)
                {
                    if (BuffList[i].Target == EnumBuffTarget.Self)
                    {
                        continue;
                    }
                    IBuff buff = BuffList[i];
                    target.AddBuff(buff, Controller);
                }
            }
        }

        /// <summary>
        /// 判断是否可以释放技能
        /// 自动战斗
        /// </summary>
        /// <returns></returns>
        public bool HasTarget()
        {
            // In auto battle, an enemy skill on a converging ship first checks the ship's current
            // target, before scanning every enemy.
            if (BattleController.AutoBattle && IsUseOnEnemy && mController is ShipController)
            {
                ShipController ship = mController as ShipController;
                if (ship.IsConverge)
                {
                    if (ship.Target != null)
                    {
                        // All-range skills are ready whenever the ship has a target.
                        if (RangeType == EnumSkillRangeType.All)
                        {
                            return true;
                        }

                        if (RangeType == EnumSkillRangeType.Single)
                        {
                            // The ship's target is aimed only inside singleRange. Squared lengths
                            // avoid a square root: with range 10, a squared distance of 64 is
                            // inside 100. Out of range, the general scan below runs.
                            AimTarget = null;
                            float minRange = singleRange * singleRange;
                            float sqrMagnitude = Vector2.SqrMagnitude(ship.Target.Position2D - Controller.Position2D);
                            if (sqrMagnitude < minRange)
                            {
                                AimTarget = ship.Target;
                                minRange = sqrMagnitude;
                            }
                            if (AimTarget != null)
                            {
                                return true;
                            }
                        }
                        else if(TargetLocation!= EnumSkillTargetLocation.Self)
                        {
                            // Shape-based skills test only the ship's target and return that
                            // result. A miss does not fall through to the wider scan, while
                            // Self-located skills do fall through.
                            List<IUnitController> tempList = new List<IUnitController>();
                            tempList.Add(ship.Target);
                            bool result = HasTargetInShapes(tempList);
                            return result;
                        }
                    }
                }
              
            }
            List<IUnitController> list = null;

            if (IsUseOnEnemy)
            {
                // The candidate side depends on whether the skill is used on enemies or allies of
                // the caster's team.
                list = BattleTool.Controller.GetEnemyList(Controller.TeamID, 1);
            }
            else
            {
                list = BattleTool.Controller.GetAllyList(Controller.TeamID, 1);
            }
            if (list.Count == 0)
            {
                return false;
            }
            if (RangeType == EnumSkillRangeType.All)
            {
                return true;
            }
            // Single skills aim at the nearest unit, other than the caster, that lies inside
            // singleRange. With range 10 and units at squared distances 64 and 36, the one at 36
            // wins. Each assignment to AimTarget also resets targetList.
            if (RangeType == EnumSkillRangeType.Single)
            {
                AimTarget = null;
                float minDistance = singleRange * singleRange;
                for (int i = 0; i < list.Count; i++)
                {
                    var unit = list[i];
                    if (unit == Controller)
                    {
                        continue;
                    }
                    float sqrMagnitude = Vector2.SqrMagnitude(unit.Position2D - Controller.Position2D);
                    if (sqrMagnitude < minDistance)
                    {
                        AimTarget = unit;
                        minDistance = sqrMagnitude;
                    }
                }
                if (AimTarget != null)
                {
                    return true;
                }
            }
            else
            {
                // Self-located skills always have a target, the caster itself.
                if (TargetLocation == EnumSkillTargetLocation.Self)
                {
                    return true;
                }
                List<IUnitController> tempList = new List<IUnitController>();
                ShipType warshipClass = GetTargetWarshipClass();
                for (int i = 0; i < list.Count; i++)
                {
                    var unitController = list[i];
                    // When the location is not All, only ships whose UnitType matches the class
                    // from GetTargetWarshipClass are kept. Non-ship units are dropped.
                    if (TargetLocation == EnumSkillTargetLocation.All)
                    {
                        tempList.Add(unitController);
                    }
                    else if (unitController is ShipController)
                    {
                        ShipController shipController = unitController as ShipController;
                        if ((byte)warshipClass == shipController.UnitType)
                        {
                            tempList.Add(shipController);
                        }
                    }
                }
                bool result = HasTargetInShapes(tempList);
                return result;
            }
            return false;
        }

        public ShipType GetTargetWarshipClass()
        {
            // Locations with no listed class, including All and Self, map to ShipType.Default.
            ShipType result = ShipType.Default;
            switch (TargetLocation)
            {
                case EnumSkillTargetLocation.QingMu:
                    result = ShipType.Qinghang;
                    break;
                case EnumSkillTargetLocation.QingXun:
                    result = ShipType.Qingzhu;
                    break;
                case EnumSkillTargetLocation.ZhongXun:
                    result = ShipType.Zhongzhu;
                    break;
                case EnumSkillTargetLocation.QuZhu:
                    result = ShipType.Quzhu;
                    break;
                case EnumSkillTargetLocation.ZhanLie:
                    result = ShipType.Zhanlie;
                    break;
                case EnumSkillTargetLocation.ZhengHang:
                    result = ShipType.Zhanghang;
                    break;
            }
            return result;
        }

        public void Clear()
        {
            // Only the target list is emptied; the timers and AimTarget are kept.
            TargetList.Clear();
        }

        protected virtual bool HasTargetInShapes(List<IUnitController> list)
        {
            // The reach comes from the first shape only: the Sector radius, the Rect2D length or
            // the Circle radius. FreeRect and FreeCircle add RangeLimit, so a circle of radius 5
            // with RangeLimit 10 reaches 15. Without shapes the reach stays 0.
            float minDist = 0f;
            float maxDist = 0f;
            if (Shapes != null)
            {
                IShape2D mask = Shapes[0];
                if (mask is Sector)
                {
                    Sector sector = (Sector)mask;
                    maxDist = sector.radius;
                }
                else if (mask is Rect2D)
                {
                    Rect2D rect = (Rect2D)mask;
                    maxDist = rect.length;
                    if (RangeType == EnumSkillRangeType.FreeRect)
                    {
                        //自由矩形增加施放范围
                        maxDist += RangeLimit;
                    }
                }
                else if (mask is Circle)
                {
                    Circle circle = (Circle)mask;
                    maxDist = circle.radius;
                    if (RangeType == EnumSkillRangeType.FreeCircle)
                    {
                        maxDist += RangeLimit;
                    }
                }
            }
            // The first unit within reach, other than the caster, becomes AimTarget. Distance here
            // is full 3D, unlike the 2D checks in HasTarget.
            for (int i = 0; i < list.Count; i++)
            {
                var unitController = list[i];
                if (unitController == Controller)
                {
                    continue;
                }
                float distance = (Vector3.Distance(unitController.Position, Controller.Position));
                if (distance >= minDist && distance <= maxDist)
                {
                    AimTarget = unitController;
                    return true;
                }
            }
            return false;
        }

        protected virtual void OnLaunch(bool isImmediate)
        {
            // Launching without isImmediate only sets the direction and sends the event; the use
            // has to come later.
            if (isImmediate)
            {
                Use();
            }
        }

        public bool IsActive()
        {
            return mProfile.IsActive;
        }

        /// <summary>
        /// 返回技能是否自动锁定目标
        /// </summary>
        /// <returns></returns>
        public bool IsLock()
        {
            // Lock skills pick their own targets: Use gathers them, and DoSkill acts only for
            // them.
            return mProfile.IsLock();
        }


        protected void CheckSkillUse()
        {
            // The auto check runs only while logic runs and only for active skills. It also needs
            // auto battle, except for team 1, which is checked even without it.
            if (BattleTool.Controller.PauseLogic)
            {
                return;
            }
            if (!mProfile.IsActive)
            {
                return;
            }
            if (!BattleController.AutoBattle && this.Controller.TeamID != 1)
            {
                return;
            }
            if (!IsLoaded)
            {
                return;
            }
            // A skill already queued for auto use is not scanned again until InAutoStack is
            // cleared.
            if (InAutoStack)
            {
                return;
            }
            // lastCheckTime advances whether or not a target was found, so a failed scan waits
            // another full interval.
            if (TimeManager.Instance.BattleTime - lastCheckTime >= autoCheckInterval)
            {
                if (HasTarget())
                {
                    InAutoStack = true;
                    SkillManager.Instance.AddAutoSkill(this);
                }
                lastCheckTime = TimeManager.Instance.BattleTime;
            }
        }

        public bool AIDoSkill()
        {
            // Unlike DoAutoSkillLaunch, this path does not check IsLoaded or the auto-battle gate.
            if (HasTarget())
            {
                LaunchSkill(true);
                return true;
            }
            return false;
        }

        public bool DoAutoSkillLaunch()
        {
            // Uses the same gates as CheckSkillUse, then aims and uses the skill immediately
            // through LaunchSkill(true).
            if (!BattleController.AutoBattle && this.Controller.TeamID != 1)
            {
                return false;
            }
            if (!IsLoaded)
            {
                return false;
            }            
            if (HasTarget())
            {
                LaunchSkill(true);
                return true;
            }
            return false;
        }

        protected void CheckCD()
        {
            // Until isInitCd is set, a cd of zero is filled to the full CD at once, so only the
            // pre-cooldown is waited on. isInitCd is set only for active skills.
            if (!isInitCd && cd == 0f)
            {
                cd = mProfile.CD;
            }
            if (preCd < mProfile.PreCD)
            {
                // A loading event is sent only when a whole second is crossed: preCd 2.9 plus 0.2
                // becomes 3.1, and the integer part goes from 2 to 3.
                if ((int)(preCd + TimeManager.DeltaTime) > (int)preCd)
                {
                    preCd += TimeManager.DeltaTime;
                    SendLoadingEvent();
                }
                else
                {
                    preCd += TimeManager.DeltaTime;
                }
            }
            // The cooldown counts only once the pre-cooldown is full, and it uses the same
            // once-per-second event rule.
            if (preCd >= mProfile.PreCD && cd < mProfile.CD)
            {
                if ((int)(cd + TimeManager.DeltaTime) > (int)cd)
                {
                    cd += TimeManager.DeltaTime;
                    SendLoadingEvent();
                }
                else
                {
                    cd += TimeManager.DeltaTime;
                }
            }
            // SkillReady fires once, on the first full load of an active skill. Setting isInitCd
            // then switches the progress and CDTime logic to the cooldown alone.
            if (isInitCd == false && (preCd >= mProfile.PreCD) && cd >= mProfile.CD && mProfile.IsActive)
            {
                EventCenter.Instance.SendEvent(EnumEventType.SkillReady, this.Controller, 0f);
                this.isInitCd = true;
            }
        }

        /// <summary>
        /// 获取释放技能的目标方向
        /// </summary>
        /// <param name="isAutoAim"></param>
        /// <returns></returns>
        public virtual void GetSkillDir(bool isAutoAim)
        {
            // Auto-aim changes the direction only when an aim target exists; otherwise the
            // SkillDir set elsewhere is kept.
            if (isAutoAim && AimTarget != null)
            {
                // Free-placed skills store the target's world position as a point, while the other
                // types store the vector from the caster to the target. GetTargets reads SkillDir
                // with the same split.
                if (RangeType == EnumSkillRangeType.FreeCircle || RangeType == EnumSkillRangeType.FreeRect)
                {
                    SkillDir = AimTarget.Position;
                }
                else
                {
                    SkillDir = AimTarget.Position - Controller.Position;
                }
            }
        }
        /// <summary>
        /// 获取指示器中显示的范围
        /// </summary>
        /// <returns></returns>
        public List<IUnitController> GetTempTargets()
        {
            // The two lists are reused for every preview, so the returned list is overwritten by
            // the next call. Single skills have no area preview and get null.
            tempTargetList.Clear();
            tempTargetList0.Clear();
            if (RangeType == EnumSkillRangeType.Single)
            {
                return null;
            }
            tempTargetList.Clear();
            if (TargetLocation == EnumSkillTargetLocation.Self)
            {
                tempTargetList.Add(Controller);
                return tempTargetList;
            }

            List<IUnitController> list = null;
            if (IsUseOnEnemy)
            {
                list = BattleTool.Controller.GetEnemyList(Controller.TeamID, 1);
            }
            else
            {
                list = BattleTool.Controller.GetAllyList(Controller.TeamID, 1);
            }
            if (list.Count == 0)
            {
                return tempTargetList;
            }
            ShipType warshipClass = GetTargetWarshipClass();
            for (int i = 0; i < list.Count; i++)
            {
                var unitController = list[i];
                if (TargetLocation != EnumSkillTargetLocation.All && warshipClass != (ShipType)unitController.UnitType)
                {
                    continue;
                }
                if (RangeType == EnumSkillRangeType.All)
                {
                    tempTargetList0.Add(unitController);
                    continue;
                }
                // Each shape is placed before testing against the unit's rect. Free circles sit at
                // SkillDir with no direction, free rects sit at SkillDir facing SkillDir, and
                // other shapes sit at the caster facing SkillDir.
                Rect2D rect = unitController.GetRect();
                for(int j=0;j<Shapes.Count;j++)
                {
                    IShape2D mask = Shapes[j];
                    if (RangeType == EnumSkillRangeType.FreeCircle)
                    {
                        mask.SetParam(new Vector2(SkillDir.x, SkillDir.z), Vector2.zero);
                    } else if (RangeType == EnumSkillRangeType.FreeRect) {
                        mask.SetParam(new Vector2(SkillDir.x, SkillDir.z), new Vector2(SkillDir.x, SkillDir.z).normalized);
                    } else
                    {
                        mask.SetParam(Controller.Position2D, new Vector2(SkillDir.x, SkillDir.z).normalized);
                    }
                    
                    if (IntersectDetector.IsIntersect(rect, mask))
                    {
                        tempTargetList0.Add(unitController);
                    }
                }
            }
            int count = 0;
            // A TargetNum of 0 means no cap. With a cap, the list is shuffled only when candidates
            // exceed it, so 5 candidates and TargetNum 3 give a random 3.
            if (TargetNum == 0)
            {
                count = tempTargetList0.Count;
            }
            else
            {
                count = Mathf.Min(tempTargetList0.Count, TargetNum);
                if (tempTargetList0.Count != count)
                {
                    this.tempTargetList0.Shuffle();
                }
            }
            for (int i = 0; i < count; i++)
            {
                tempTargetList.Add(tempTargetList0[i]);
            }
            return tempTargetList;
        }

        protected void GetTargets()
        {
            // Single skills keep the target set through AimTarget; this method does not touch
            // them.
            if (RangeType == EnumSkillRangeType.Single)
            {
                return;
            }
            // Cleared first, so an empty candidate side leaves no stale targets.
            TargetList.Clear();
            if (TargetLocation == EnumSkillTargetLocation.Self)
            {
                TargetList.Add(Controller);
                return;
            }

            List<IUnitController> list = null;
            if (IsUseOnEnemy)
            {
                list = BattleTool.Controller.GetEnemyList(Controller.TeamID, 1);
            }
            else
            {
                list = BattleTool.Controller.GetAllyList(Controller.TeamID, 1);
            }
            if (list.Count == 0)
            {
                return;
            }
            // Same filtering and shape placement as GetTempTargets, but candidates go into a fresh
            // list and the result goes into targetList for DoSkill.
            List<IUnitController> tempList = new List<IUnitController>();
            ShipType warshipClass = GetTargetWarshipClass();
            for (int i = 0; i < list.Count; i++)
            {
                var unitController = list[i];
                if (TargetLocation != EnumSkillTargetLocation.All && warshipClass != (ShipType)unitController.UnitType)
                {
                    continue;
                }
                if (RangeType == EnumSkillRangeType.All)
                {
                    tempList.Add(unitController);
                    continue;
                }
                Rect2D rect = unitController.GetRect();
                List<IShape2D> listM = Shapes;
                for (int j = 0; j < listM.Count; j++)
                {
                    IShape2D mask = listM[j];

                    if (RangeType == EnumSkillRangeType.FreeCircle)
                    {
                        mask.SetParam(new Vector2(SkillDir.x, SkillDir.z), Vector2.zero);
                    }
                    else if (RangeType == EnumSkillRangeType.FreeRect)
                    {
                        mask.SetParam(new Vector2(SkillDir.x, SkillDir.z), new Vector2(SkillDir.x, SkillDir.z).normalized);
                    }
                    else
                    {
                        mask.SetParam(Controller.Position2D, new Vector2(SkillDir.x, SkillDir.z).normalized);
                    }

                   

                    if (IntersectDetector.IsIntersect(rect, mask))
                    {
                        tempList.Add(unitController);
                    }
                }
            }
            int count = 0;
            if (TargetNum == 0)
            {
                count = tempList.Count;
            }
            else
            {
                // The cap and the shuffle work as in GetTempTargets.
                count = Mathf.Min(tempList.Count, TargetNum);
                if (tempList.Count != count)
                {
                    tempList.Shuffle();
                }
            }
            for (int i = 0; i < count; i++)
            {
                targetList.Add(tempList[i]);
            }
        }

        #region 自动战斗

        /// <summary>
        /// 是否加入自动技能栈
        /// </summary>
        public bool InAutoStack { get; set; }

        /// <summary>
        /// Buffers reused by GetTempTargets: the first holds the returned preview, the second holds
        /// all matches before the cap.
        /// </summary>
        private List<IUnitController> tempTargetList = new List<IUnitController>();
        private List<IUnitController> tempTargetList0 = new List<IUnitController>();

        #endregion

  
        /// <summary>
        /// 发送加载技能事件
        /// </summary>
        protected void SendLoadingEvent()
        {
            // Team 1 and passive skills send no cooldown progress events.
            if (Controller.TeamID == 1 || !mProfile.IsActive)
            {
                return;
            }
            EventCenter.Instance.SendEvent(EnumEventType.SkillCD, this);
        }
        
        /// <summary>
        /// Buff给自己
        /// </summary>
        protected void CastBuffToSelf()
        {
            // Building casters receive no Self buffs.
            if (Controller is BuildingUnitController)
            {
                return;
            }
            for (int i = 0; i < BuffList.Count; i++)
            {
                IBuff buff = BuffList[i];
                if (buff.Target == EnumBuffTarget.Self)
                {
                    // Only Self buffs are applied here, with the caster as both target and source;
                    // CastBuff covers the rest.
                    Controller.AddBuff(buff, Controller);
                }
            }
        }

        public SkillProfile GetProfile()
        {
            // Returns the stored profile object itself.
            return mProfile;
        }
    }

    /// <summary>
    /// Pairs a buff with the unit it targets.
    /// </summary>
    public class BuffInfo
    {
        public IUnitController target;
        public IBuff buff;
    }
}
