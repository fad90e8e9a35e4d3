/*
 * Skill that picks targets by intersecting unit rectangles with the profile's shapes, queues one
 * pooled SkillCommand per chosen target, and applies non-self buffs. SetProfile must come first:
 * it stores the SkillProfile that nearly every property reads, loads the bullet config and builds
 * the trigger. GetTargetsAt fills targetList, DoSkill turns that list into commands, and Clear
 * empties it; AimTarget and HasTargetInShapes pick a single aimed unit instead. Cooldown progress
 * compares the preCd and cd timers with the profile's PreCD and CD.
 */
using UnityEngine;
using Game.StateMachine;
using Game.Command;
using Game.Config;
using System.Collections.Generic;
using Game.Pool;
using Game.Shape;
using DG.Tweening;
using System;

namespace Game.Battle
{
    /// <summary>
    /// 碰撞类技能
    /// </summary>
    public class CollisionSkill:ISkill
    {
        /// <summary>
        /// Set by SetProfile; nearly every property reads it, so they throw NullReferenceException
        /// before the first SetProfile call.
        /// </summary>
        protected SkillProfile mProfile;
        protected IUnitController mController;
        /// <summary>
        /// Targets chosen by GetTargetsAt and consumed by DoSkill; the list is reused between casts
        /// and emptied by Clear or by the next GetTargetsAt.
        /// </summary>
        protected List<IUnitController> targetList = new List<IUnitController>();

        protected float autoCheckInterval = 1.0f;
        /// <summary>
        /// Elapsed warm-up and reload timers, compared with mProfile.PreCD and mProfile.CD;
        /// isInitCd decides whether the warm-up part still counts toward progress.
        /// </summary>
        protected float preCd;
        protected float cd;
        protected bool isInitCd;
        protected BuffInfo buffInfo;
        protected IUnitController aimTarget;
        protected float lastCheckTime;
        protected BulletConfig bulletConfig;

        protected Dictionary<int, GameObject> id2missile;


        /// <summary>
        /// Read from the ConstSkillRange config in SetProfile, and only for Single range skills;
        /// otherwise it stays 0.
        /// </summary>
        private float singleRange = 0.0f;
        /// <summary>
        /// Built by SetTrigger from the profile's trigger config; it stays null when that config is
        /// missing or its type is None.
        /// </summary>
        private ISkillTrigger mTrigger;
        /// <summary>
        /// Filled lazily by the SubSkills getter.
        /// </summary>
        private Skill[] subSkills;
        private Vector3 position;

        public int ID
        {
            get { return mProfile.BulletId; }
        }

        public int RangeLimit
        {
            get { return mProfile.Range; }
        }

        /// <summary>
        /// Fraction of the full wait that has passed. Before the first cooldown both timers count:
        /// PreCD 2, CD 8, preCd 2 and cd 3 give 5 / 10 = 0.5; afterwards only cd / CD counts.
        /// </summary>
        public float LoadingProgress
        {
            get
            {
                if (!isInitCd)
                {
                    return (preCd + cd) / (mProfile.PreCD + mProfile.CD);
                }
                else
                {
                    return cd / mProfile.CD;
                }
            }
        }

        /// <summary>
        /// Ready only when both timers have reached their profile values; in a drag-ship battle the
        /// skill must also be active, and the battle controller must report the team's skill as
        /// loaded for mProfile.Cost.
        /// </summary>
        public virtual bool IsLoaded
        {
            get
            {
                if (preCd < mProfile.PreCD)
                {
                    return false;
                }
                if (cd < mProfile.CD)
                {
                    return false;
                }

                if (BattleTool.Controller.IsDragShipBattle&&
                    (!mProfile.IsActive|| !BattleTool.Controller.IsDragShipSkillLoaded(mController.TeamID, mProfile.Cost)))
                {
                    //结算技能无法释放
                    return false;
                }
                return true;
            }
        }

        public string Icon
        {
            get { return mProfile.Icon; }
        }

        public EnumSkillRangeType RangeType
        {
            get { return mProfile.RangeType; }
        }

        public EnumSkillTargetLocation TargetLocation
        {
            get { return mProfile.TargetLocation; }
        }

        public int TargetNum
        {
            get { return mProfile.TargetNum; }
        }

        public EnumSkillEffect SkillEffect
        {
            get { return mProfile.SkillEffect; }
        }

        public EnumSkillAnimType AnimationType
        {
            get { return mProfile.AnimationType; }
        }

        public EnumSkillDamageType DamageType
        {
            get { return mProfile.DamageType; }
        }

        public IUnitController Controller
        {
            get { return mController; }
            set { mController = value; }
        }

        /// <summary>
        /// Remaining whole units of wait, with each term cut to int before subtracting: PreCD 2.5,
        /// CD 8.5, preCd 1.9 and cd 0 give 2 + 8 - 1 - 0 = 9.
        /// </summary>
        public int CDTime
        {
            get
            {
                if (!isInitCd)
                {
                    return (int)mProfile.PreCD + (int)mProfile.CD - (int)preCd - (int)cd;
                }
                else
                {
                    return (int)mProfile.CD - (int)cd;
                }
            }
        }

        public bool IsSkip
        {
            get
            {
                return false;
            }
        }

        public bool IsUseOnEnemy
        {
            get
            {
                return mProfile.IsUseOnEnemy;
            }
        }

        public float Value
        {
            get
            {
                return mProfile.Value;
            }
        }

        public float BuffRate
        {
            get
            {
                return mProfile.BuffRate;
            }
        }

        public List<IBuff> BuffList
        {
            get
            {
                return mProfile.BuffList;
            }
        }

        public List<IShape2D> Shapes
        {
            get
            {
                return mProfile.Shapes;
            }
        }

        public List<IUnitController> TargetList
        {
            get
            {
                return targetList;
            }
        }

        public IUnitController AimTarget
        {
            get
            {
                return aimTarget;
            }
            // For Single range skills the new value is also passed to SetTarget, so
            // HasTargetInShapes, which assigns this property, does the same.
            set
            {
                aimTarget = value;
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
            get { return bulletConfig; }
        }

        public byte DamageStep
        {
            get { return mProfile.DamageStep; }
        }

        public float DamageFreq
        {
            get { return mProfile.DamageFreq; }
        }

        public float Speed
        {
            get { return mProfile.Speed; }
        }

        public virtual bool SpecialEffect
        {
            get { return false; }
        }

        #region 公式接口 0D
        /// <summary>
        /// 没有可使用技能的目标
        /// </summary>
        /// <returns></returns>
        public bool HasNoTarget()
        {
            return false;
        }
        #endregion


        #region 公式接口 1D 2A 3C
        public void Trigger(TriggerEvent ev)
        {
            
        }
        #endregion

        #region 公式接口 4B
        protected virtual void OnUse()
        {

        }
        #endregion

        #region 公式接口 5A 6B 8C

        /// <summary>
        /// The profile is stored before SetTrigger runs because SetTrigger reads mProfile.Trigger;
        /// the bullet config is looked up by profile.BulletId, the same value that ID returns.
        /// </summary>
        public void SetProfile(SkillProfile profile)
        {
            mProfile = profile;
            bulletConfig = DataCenter.Instance.GetConfigData<BulletConfig>(profile.BulletId);
            if (profile.RangeType == EnumSkillRangeType.Single)
            {
                singleRange = DataCenter.Instance.GetConfigData<ConstConfig>("ConstSkillRange").value;
            }
            SetTrigger();
        }

      
        /// <summary>
        /// Hit, Kill and HitNum share HitTrigger, and any type without its own case gets
        /// SkillTriggerBase, which passes on every event of the configured type. A null config or
        /// type None leaves mTrigger as it was. SetParam stores the level and config so the trigger
        /// can later check the event type and thresholds.
        /// </summary>
        public void SetTrigger()
        {
            SkillTriggerConfig config = mProfile.Trigger;
            if (config != null)
            {
                if (config.TriggerType == EnumSkillTrigger.None)
                {
                    return;
                }
                switch (config.TriggerType)
                {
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
                    default:
                        mTrigger = new SkillTriggerBase();
                        break;//HpMax
                }
                mTrigger.SetParam(mProfile.Level, config);
            }
        }

        public void LaunchSkill(bool isImmediate)
        {
           
        }

        public void LaunchSkill()
        {

        }

        protected void SetTarget(IUnitController target)
        {
           
        }

        #endregion
        public void DelayUse(float delay)
        {
            
        }

        public void Use()
        {
            
        }

        protected void ConfirmUseSkill()
        {
           

        }

        public Vector3 SkillDir
        {
            set;
            get;
        }

        /// <summary>
        /// Built once on first read, with one new Skill per sub-profile and that profile applied to
        /// it. When the profile has no sub-skills the array stays null, this getter returns null,
        /// and the check runs again on every read.
        /// </summary>
        public Skill[] SubSkills
        {
            get
            {
                if (subSkills == null)
                {
                    SkillProfile[] sps = mProfile.SubSkills;
                    if (sps!=null && sps.Length>0)
                    {
                        subSkills = new Skill[sps.Length];
                        for (int i = 0; i < sps.Length; i++)
                        {
                            Skill skill = new Skill();
                            skill.SetProfile(sps[i]);
                            subSkills[i] = skill;
                        }
                    }
                    
                }
                return subSkills;
              
            }
        }

        #region 公式接口 8A  8B
        public float TargetEffectTime
        {
            set;
            get;
        }

        #endregion
        /// <summary>
        /// Queues one pooled SkillCommand per entry in targetList, each with time 0, this skill's
        /// owner as the source and the target, then calls the OnDo hook. An empty list queues
        /// nothing but still runs OnDo, so call GetTargetsAt first to fill the list.
        /// </summary>
        public void DoSkill()
        {
            //遍历目标列表
            for (int i = 0; i < targetList.Count; i++)
            {
                float time = 0;
                //伤害指令 延迟结算
                IManagedObj cmd_obj = ObjectPool.Instance.Get(typeof(SkillCommand));
                SkillCommand cmd = cmd_obj as SkillCommand;
                cmd.SetParam(time, Controller,targetList[i], this);
                CommandCenter.Instance.AddCommand(cmd);
            }

            OnDo();
        }

        /// <summary>
        /// The default launch point is the owner's current position; subclasses can override it.
        /// </summary>
        public virtual Vector3 GetMissilePos()
        {
            return Controller.Position;
        }

        protected virtual void OnDo()
        {

        }

        public void Update()
        { 

        }

        #region 公式接口 10retn
        /// <summary>
        /// Building units receive nothing. Every buff in the profile list whose Target is not Self
        /// is added to the given unit, with this skill's owner as the source.
        /// </summary>
        public void CastBuff(IUnitController target)
        {
            if (target is BuildingUnitController)
                return;
            for (int i = 0; i < BuffList.Count; i++)
            {
                if (BuffList[i].Target == EnumBuffTarget.Self) continue;

                IBuff buff = BuffList[i];
                target.AddBuff(buff, Controller);
            }
        }

        #endregion

        #region 公式接口 11C 12B 13A

        public bool HasTarget()
        {
            return false;
        }

        /// <summary>
        /// Maps the target location to a ship class; any location without a case here, such as All
        /// or Self, gives ShipType.Default. GetTargetsAt compares the byte value of the result with
        /// each unit's UnitType.
        /// </summary>
        public ShipType GetTargetWarshipClass()
        {
            ShipType shipType = ShipType.Default;
            switch (TargetLocation)
            {
                case EnumSkillTargetLocation.QingMu:
                    shipType = ShipType.Qinghang;
                    break;
                case EnumSkillTargetLocation.QingXun:
                    shipType = ShipType.Qingzhu;
                    break;
                case EnumSkillTargetLocation.ZhongXun:
                    shipType = ShipType.Zhongzhu;
                    break;
                case EnumSkillTargetLocation.QuZhu:
                    shipType = ShipType.Quzhu;
                    break;
                case EnumSkillTargetLocation.ZhanLie:
                    shipType = ShipType.Zhanlie;
                    break;
                case EnumSkillTargetLocation.ZhengHang:
                    shipType = ShipType.Zhanghang;
                    break;
            }
            return shipType;
        }


        #endregion

        public void Clear()
        {
            targetList.Clear();
        }

        #region 公式接口 14 
        /// <summary>
        /// 给定的列表中存在目标在技能范围内
        /// </summary>
        /// <returns></returns>
        protected virtual bool HasTargetInShapes(List<IUnitController> list)
        {
            // Only the first shape sets the reach, and the minimum stays 0. A FreeCircle circle of
            // radius 10 with Range 20 reaches 30; FreeRect likewise adds Range to the rect length,
            // while a sector uses its radius alone. If Shapes is null the reach stays 0; if it is
            // an empty list, Shapes[0] throws.
            float minDis = 0;
            float maxDis = 0;

            if (Shapes != null)
            {
                IShape2D shape = Shapes[0];
                if (shape is Sector)
                {
                    Sector sector = (Sector)shape;
                    maxDis = sector.radius;
                }
                else if (shape is Rect2D)
                {
                    Rect2D rect = (Rect2D)shape;
                    maxDis = rect.length;
                    if (RangeType == EnumSkillRangeType.FreeRect)
                    {
                        maxDis += RangeLimit;
                    }
                }
                else if (shape is Circle)
                {
                    Circle circle = (Circle)shape;
                    maxDis = circle.radius;
                    if (RangeType == EnumSkillRangeType.FreeCircle)
                    {
                        maxDis += RangeLimit;
                    }
                }
                
            }

            // The first unit in list order within reach, other than the owner, becomes AimTarget,
            // with distance measured in 3D. With no match AimTarget is set to null, which for
            // Single range skills also passes null to SetTarget.
            for (int i = 0; i < list.Count; i++)
            {
                IUnitController target = list[i];
                if (target == Controller) continue;
                float dis = Vector3.Distance(target.Position, Controller.Position);
                if (dis >= minDis && dis <= maxDis)
                {
                    AimTarget = target;
                    return true;
                }
            }
            AimTarget = null;

            return false;
        }

        protected virtual void OnLaunch(bool isImmediate)
        {

        }
        #endregion

        public bool IsActive()
        {
            return mProfile.IsActive;
        }

        protected void CheckSkillUse()
        {
        }

        public bool DoAutoSkillLaunch()
        {
            return false;
        }

        public bool AIDoSkill()
        {
            return false;
        }

        protected void CheckCD()
        {
        }

        public virtual void GetSkillDir(bool isAutoAim)
        {

        }

        public List<IUnitController> GetTempTargets()
        {
            return null;
        }

        private List<IUnitController> tempTargetList = new List<IUnitController>();
        private List<IUnitController> tempTargetList0 = new List<IUnitController>();

        public void GetTargetsAt(Vector2 position2D)
        {
            // Rebuilds targetList around position2D. A Self location targets only the owner;
            // otherwise candidates come from the ally lists for team IDs 1 and 0, both with second
            // argument 1.
            targetList.Clear();
            if (TargetLocation == EnumSkillTargetLocation.Self)
            {
                targetList.Add(Controller);
                return;
            }
            List<IUnitController> sourceList = new List<IUnitController>();
            sourceList.AddRange(BattleTool.Controller.GetAllyList(1, 1));
            sourceList.AddRange(BattleTool.Controller.GetAllyList(0, 1));
            if (sourceList.Count == 0)
            {
                return;
            }
            List<IUnitController> tempList = new List<IUnitController>();

            ShipType shipType = GetTargetWarshipClass();

            for (int i = 0; i < sourceList.Count; i++)
            {
                var el = sourceList[i];
                // The All location accepts every unit type. Every other location only accepts
                // units whose type byte matches the mapped ship class.
                if (TargetLocation != EnumSkillTargetLocation.All && (byte)shipType != el.UnitType)
                {
                    //没有对应的目标
                    continue;
                }
                Rect2D rect0 = el.GetRect();

                // Each shape is positioned before the test: FreeCircle centres it on the x and z
                // of SkillDir with no direction, so position2D is ignored; other range types
                // centre it on position2D, facing the normalised x–z part of SkillDir. A unit that
                // intersects two shapes is added once per shape.
                for (int k = 0; k < Shapes.Count; k++)
                {
                    var shape = Shapes[k];
                    if (RangeType == EnumSkillRangeType.FreeCircle)//自由圆形射击
                    {
                        shape.SetParam(new Vector2(SkillDir.x, SkillDir.z), Vector2.zero);
                    }
                    else
                    {
                        shape.SetParam(position2D, new Vector2(SkillDir.x, SkillDir.z).normalized);
                    }

                    if (IntersectDetector.IsIntersect(rect0, shape))
                    {
                        tempList.Add(el);
                    }
                }
            }

            // TargetNum 0 means no cap. With 5 candidates and TargetNum 3, the list goes through
            // Shuffle and its first 3 entries are kept; with TargetNum 8, all 5 are kept.
            int pickCount = 0;
            if (TargetNum == 0)
                pickCount = tempList.Count;
            else
                pickCount = Mathf.Min(tempList.Count, TargetNum);

            tempList.Shuffle();
            for (int i = 0; i < pickCount; i++)
            {
                targetList.Add(tempList[i]);
            }
        }

        public void GetTargets()
        {
        }

        protected void SendLoadingEvent()
        {

        }

        protected void CastBuffToSelf()
        {

        }

        public bool IsLock()
        {
            return false;
        }

        public SkillProfile GetProfile()
        {
            return mProfile;
        }

        public bool InAutoStack { get; set; }
       
    }
}
