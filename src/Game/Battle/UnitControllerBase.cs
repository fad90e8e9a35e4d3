/*
 * Shared state and buff handling for battle units. InitCacheData copies the base stats from the
 * profile. Each stat property then adds the matching entry of addOnDic, truncates where it returns
 * an int and clamps at zero. AddBuff stores clones of incoming buffs in buffDic keyed by ID,
 * applies their effect and raises BuffAdd; CheckBuff ages timed buffs and removes expired ones
 * with a BuffRemove event. AddWeapon raises the unit's Horizon to the widest weapon horizon,
 * WeaponUpdate ticks the weapons, and End tears them down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Game.Config;
using Game.Event;
using Game.Shape;
using Summoner;
using UnityEngine;

namespace Game.Battle
{
    /// <summary>
    /// Subclasses supply hit points, speed, movement and death checks; the virtual lifecycle hooks
    /// here are empty defaults.
    /// </summary>
    public abstract class UnitControllerBase : IUnitController, IDisposable
    {
        /// <summary>
        /// Set by SetModel. Position, Position2D, the horizon indicator and buff effect lookups all
        /// go through it, and the two position getters fall back to zero while it is unset.
        /// </summary>
        protected Transform unitTransform;
        protected float angleSpeed = 0;
        protected IUnitProfile mProfile;

        public UnitControllerBase(IUnitProfile profile)
        {
            mProfile = profile;
        }

        public Transform UnitTransform
        {
            get { return unitTransform; }
        }

        /// <summary>
        /// One instance is reused for every BuffAdd and BuffRemove event, so later events overwrite
        /// the fields a listener received earlier.
        /// </summary>
        protected BuffInfo buffInfo;
        protected List<IWeaponController> weaponList = new List<IWeaponController>();
        /// <summary>
        /// Active buffs keyed by buff ID, so at most one entry exists per ID.
        /// </summary>
        protected Dictionary<int, IBuff> buffDic = new Dictionary<int, IBuff>();
        /// <summary>
        /// Additive modifiers per buff type that the stat properties read; a type with no entry
        /// counts as 0.
        /// </summary>
        protected Dictionary<EnumBuffType, float> addOnDic = new Dictionary<EnumBuffType, float>();
        /// <summary>
        /// Second modifier table, reached only through the Later accessors; nothing in this class
        /// reads it.
        /// </summary>
        protected Dictionary<EnumBuffType, float> addOnDicLater = new Dictionary<EnumBuffType, float>();
        /// <summary>
        /// Scratch list for CheckBuff, so removals happen only after the loop over buffDic has
        /// finished.
        /// </summary>
        private List<int> buffRemoveList = new List<int>();


        public ISkill ActiveSkill { get; set; }

        public Vector3 Position
        {
            get
            {
                if (unitTransform != null)
                    return unitTransform.position;
                else
                    return Vector3.zero;
            }
            // Unlike the getter, the setter has no null check, so SetModel must have run first.
            set { unitTransform.position = value; }
        }

        public Vector2 Position2D
        {
            get
            {
                if (unitTransform != null)
                {
                    Vector3 pos = unitTransform.position;
                    // Projects the XZ ground plane to 2D: world x stays x and world z becomes y.
                    return new Vector2(pos.x, unitTransform.position.z);
                }

                return Vector2.zero;
            }
        }

        public int ConfigID
        {
            get { return mProfile.ConfigId; }
        }

        public virtual int TeamID { get; set; }

        //base value

        protected Shape.Rect2D rect;
        /// <summary>
        /// Base values copied from the profile by InitCacheData. The public stat properties add
        /// buff modifiers to them, and GetOrigProperty returns them unmodified.
        /// </summary>
        protected int maxHp;
        protected int dodge;
        protected int armor;
        protected int torpedoArmor;
        protected int gunPower;
        protected int torpedoPower;
        protected int antiAirPower;
        protected int aircraftPower;
        protected int hit;
        protected int range;
        protected float reload;
        protected float ap;
        protected float tp;
        protected float gunEfficiency;
        protected float torpedoEfficiency;
        protected float aaEfficiency;
        protected float bomberEfficiency;
        protected float torpedoPlaneEfficiency;
        protected float fighterEfficiency;

        /// <summary>
        /// Per-type weapon counts cached by GetWeaponNum on first request.
        /// </summary>
        private Dictionary<EnumWeaponType, int> weaponNumDic = new Dictionary<EnumWeaponType, int>();

        /// <summary>
        /// Largest Horizon among added weapons; it stays 0 until AddWeapon is called.
        /// </summary>
        private float _horizon;

        private float _collectionRange = 0f;
        private float _pursuingrange = 0f;
        private float _avoidrange;
        private float _avoidAngle;
        private float _weaponattackAngle;

        #region 可以buff影响的基础值

        public abstract int CurrentHp { get; set; }

        public virtual int MaxHp
        {
            get { return maxHp; }
        }

        public virtual int Dodge
        {
            get
            {
                // Base plus modifier, truncated toward zero and clamped at 0, e.g. dodge 20 with
                // -25 gives 0, and with 2.7 gives 22.
                int v = (int) (dodge + GetPropertyAddOn(EnumBuffType.DodgeAddOn));
                return Mathf.Max(v, 0);
            }
        }

        public virtual int Armor
        {
            get
            {
                int v = (int) (armor + GetPropertyAddOn(EnumBuffType.ArmorAddOn));
                return Mathf.Max(v, 0);
            }
        }

        public int TorpedoArmor
        {
            get
            {
                int v = (int) (torpedoArmor + GetPropertyAddOn(EnumBuffType.TorpedoArmorAddOn));
                return Mathf.Max(v, 0);
            }
        }

        public int GunPower
        {
            get
            {
                int v = (int) (gunPower + GetPropertyAddOn(EnumBuffType.GunAddOn));
                return Mathf.Max(v, 0);
            }
        }

        public int TorpedoPower
        {
            get
            {
                int v = (int) (torpedoPower + GetPropertyAddOn(EnumBuffType.TorpedoAddOn));
                return Mathf.Max(v, 0);
            }
        }

        public int AntiAirPower
        {
            get
            {
                int v = (int) (antiAirPower + GetPropertyAddOn(EnumBuffType.AntiAA));
                return Mathf.Max(v, 0);
            }
        }

        public int AircraftPower
        {
            get
            {
                int v = (int) (aircraftPower + GetPropertyAddOn(EnumBuffType.AircraftAddOn));
                return Mathf.Max(v, 0);
            }
        }

        public virtual int Hit
        {
            get
            {
                int v = (int) (hit + GetPropertyAddOn(EnumBuffType.HitAddOn));
                return Mathf.Max(v, 0);
            }
        }

        public virtual int Range
        {
            get
            {
                int v = (int)(range + GetPropertyAddOn(EnumBuffType.RangeAddOn));
                return Mathf.Max(v, 0);
            }
        }

        public float Reload
        {
            get
            {
                // Reload keeps its fraction and only the zero floor applies, e.g. 3.5 with -1
                // gives 2.5.
                float v = reload + GetPropertyAddOn(EnumBuffType.ReloadAddOn);
                return Mathf.Max(v, 0);
            }
        }

        public abstract float MaxSpeed { get; }
        public abstract float CurrentSpeed { get; set; }

        public abstract void SetDestination(Vector3 pos);

        public List<byte> TargetList
        {
            get { return mProfile.TargetList; }
        }

        public virtual byte UnitType
        {
            get { return mProfile.UnitType; }
        }


        public float ArmorPiercing
        {
            get
            {
                float v = ap + GetPropertyAddOn(EnumBuffType.APAddOn);
                return Mathf.Max(v, 0);
            }
        }

        public float TorpedoArmorPiercing
        {
            get
            {
                float v = tp + GetPropertyAddOn(EnumBuffType.TorpedoAPAddOn);
                return Mathf.Max(v, 0);
            }
        }

        public IUnitController Target { get; set; }

        /// <summary>
        /// Starts at the widest weapon Horizon recorded by AddWeapon; Avoidrange and the horizon
        /// indicator scale with it.
        /// </summary>
        public virtual float Horizon
        {
            get { return _horizon; }
        }

        public virtual float CollectionRange
        {
            get { return _collectionRange; }
            set { _collectionRange = value; }
        }

        public virtual float Pursuingrange
        {
            get { return _pursuingrange; }
            set { _pursuingrange = value; }
        }

        public virtual float Avoidrange
        {
            // Stored as a factor of Horizon, e.g. a factor of 0.5 with a horizon of 40 yields 20;
            // the setter stores the raw factor.
            get { return _avoidrange * Horizon; }
            set { _avoidrange = value; }
        }

        public virtual float AvoidAngle
        {
            get { return _avoidAngle; }
            set { _avoidAngle = value; }
        }

        public virtual float WeaponattackAngle
        {
            get { return _weaponattackAngle; }
            set { _weaponattackAngle = value; }
        }

        #endregion

        #region 自身属性

        public int FigureID
        {
            get { return mProfile.FigureID; }
        }

        public string WarshipName
        {
            get { return mProfile.UnitName; }
        }

        public ulong InstanceID
        {
            get { return mProfile.InstanceId; }
            set { mProfile.InstanceId = value; }
        }

        public float GunNum
        {
            get { return mProfile.GunNum; }
        }

        public float TorpedoNum
        {
            get { return mProfile.TorpedoNum; }
        }

        public float AANum
        {
            get { return mProfile.AANum; }
        }

        public virtual float GunEfficiency
        {
            get { return gunEfficiency; }
        }

        public virtual float TorpedoEfficiency
        {
            get { return torpedoEfficiency; }
        }

        public virtual float AaEfficiency
        {
            get { return aaEfficiency; }
        }

        public virtual float BomberEfficiency
        {
            get { return bomberEfficiency; }
        }

        public virtual float TorpedoPlaneEfficiency
        {
            get { return torpedoPlaneEfficiency; }
        }

        public virtual float FighterEfficiency
        {
            get { return fighterEfficiency; }
        }

        public bool IsDisabled { get; set; }

        #endregion

        private GameObject _horizonObj;

        /// <summary>
        /// The base stat fields hold 0 until this runs, so the stat properties return only their
        /// clamped modifiers before then.
        /// </summary>
        protected virtual void InitCacheData()
        {
            maxHp = mProfile.MaxHp;
            dodge = mProfile.Dodge;
            armor = mProfile.Armor;
            torpedoArmor = mProfile.TorpedoArmor;
            gunPower = mProfile.GunPower;
            torpedoPower = mProfile.TorpedoPower;
            antiAirPower = mProfile.AntiAirPower;
            aircraftPower = mProfile.AircraftPower;
            hit = mProfile.Hit;
            range = mProfile.Range;
            reload = mProfile.Reload;
            ap = mProfile.ArmorPiercing;
            tp = mProfile.TorpedoArmorPiercing;
            gunEfficiency = mProfile.GunEfficiency;
            torpedoEfficiency = mProfile.TorpedoEfficiency;
            aaEfficiency = mProfile.AaEfficiency;
            bomberEfficiency = mProfile.BomberEfficiency;
            torpedoPlaneEfficiency = mProfile.TorpedoPlaneEfficiency;
            fighterEfficiency = mProfile.FighterEfficiency;
        }


        public virtual void SetModel(GameObject model)
        {
            // Only the transform is kept, not the GameObject.
            unitTransform = model.transform;
        }

        public virtual void PauseUnit(bool isPause)
        {
        }

        public virtual void Start()
        {
        }

        public virtual void Update()
        {
        }

        public abstract void CheckDeath();

        public Action<IUnitController> onDeath;

        public virtual void End()
        {
            // Each weapon is ended and then disposed before the list is cleared. Horizon keeps its
            // last value afterwards.
            for (int i = 0; i < weaponList.Count; i++)
            {
                weaponList[i].End();
                weaponList[i].Dispose();
            }

            weaponList.Clear();
        }

        public virtual void TriggerEvent(TriggerEvent ev)
        {
        }

        public void AddWeapon(IWeaponController tWeapon)
        {
            weaponList.Add(tWeapon);
            // Horizon only grows: adding a shorter-range weapon leaves it unchanged.
            if (tWeapon.Horizon > _horizon)
            {
                _horizon = tWeapon.Horizon;
            }
        }

        public IEnumerable<IBuff> BuffList
        {
            get { return buffDic.Values; }
        }

        /// <summary>
        /// ClearBuff buffs are never stored; they only strip non-permanent gain buffs. Reduction
        /// buffs are dropped while either immunity modifier is positive. Otherwise the clone either
        /// replaces a same-ID buff in place, which reapplies its effect without a BuffAdd event, or
        /// goes through the same-type comparison below.
        /// </summary>
        public void AddBuff(IBuff thisBuff, IUnitController user)
        {
            if (thisBuff.Type == EnumBuffType.ClearBuff)
            {
                CheckBuffClear(thisBuff);
                return;
            }

            if (thisBuff.Profit == EnumBuffProfit.Reduction)
            {
                if (GetPropertyAddOn(EnumBuffType.ImmuneDebuffAndClear) > 0)
                    return;
                if (GetPropertyAddOn(EnumBuffType.ImmuneDebuff) > 0)
                    return;
            }


            // The stored buff is the clone bound to the user, not the instance passed in.
            IBuff tBuff = thisBuff.Clone();
            tBuff.SetUser(user);

            if (buffDic.ContainsKey(tBuff.ID))
            {
                buffDic[tBuff.ID] = tBuff;
                tBuff.SetTarget(this);
                DoBuffEffect(tBuff);
            }
            else
            {
                bool downgrade = false;
                // Only the first same-type match matters. A weaker non-permanent buff is removed
                // and replaced, e.g. a timed value 5 gives way to a new 8. An equal or stronger
                // buff stops the scan, yet the new buff is still added beside it. A weaker
                // permanent buff is skipped and kept. Each change to buffDic is followed at once
                // by break, so enumeration never continues after it.
                foreach (var buff in buffDic.Values)
                {
                    if (buff.Type == tBuff.Type && buff.BuffValue < tBuff.BuffValue && !buff.IsPermanent)
                    {
                        RemoveBuff(buff.ID);
                        AddBuffToDic(ref tBuff);
                        downgrade = true;
                        break;
                    }
                    else if (buff.Type == tBuff.Type && buff.BuffValue >= tBuff.BuffValue)
                    {
                        break;
                    }
                }

                if (!downgrade)
                {
                    AddBuffToDic(ref tBuff);
                }
            }

            // Runs on the stored clone, so an arriving ImmuneDebuffAndClear buff also strips the
            // existing non-permanent reduction buffs.
            CheckBuffClear(tBuff);
        }

        private void CheckBuffClear(IBuff buff)
        {
            // Candidates are collected first because RemoveBuff changes buffDic, which cannot
            // happen while it is being enumerated; permanent buffs are never collected.
            List<IBuff> bs = null;
            //清除所有debuff
            if (buff.Type == EnumBuffType.ImmuneDebuffAndClear)
            {
                foreach (var b in buffDic.Values)
                {
                    if (b.Profit == EnumBuffProfit.Reduction && !b.IsPermanent)
                    {
                        if (bs == null)
                            bs = new List<IBuff>();
                        bs.Add(b);
                    }
                }
            }

            //清除所有buff
            else if (buff.Type == EnumBuffType.ClearBuff)
            {
                foreach (var b in buffDic.Values)
                {
                    if (b.Profit == EnumBuffProfit.Gain && !b.IsPermanent)
                    {
                        if (bs == null)
                            bs = new List<IBuff>();
                        bs.Add(b);
                    }
                }
            }


            if (bs != null && bs.Count > 0)
            {
                foreach (var b in bs)
                {
                    RemoveBuff(b.ID);
                }
            }
        }


        /// <summary>
        /// Coroutine: after the delay it sets the object's name to path before handing it to
        /// AssetManager.DeleteAsset, the same naming step ClearBuffEffect uses.
        /// </summary>
        protected IEnumerator DelayRecycleObj(GameObject obj, string path, float delay)
        {
            yield return StaticCoroutine.WaitForSecond(delay);
            obj.name = path;
            AssetManager.DeleteAsset(obj);
        }

        protected void AddBuffToDic(ref IBuff buff)
        {
            // Dictionary.Add throws on a duplicate ID, so AddBuff calls this only for IDs not
            // already present.
            buffDic.Add(buff.ID, buff);
            buff.SetTarget(this);

            DoBuffEffect(buff);

            if (buffInfo == null)
                buffInfo = new BuffInfo();
            buffInfo.target = this;
            buffInfo.buff = buff;
            EventCenter.Instance.SendEvent(EnumEventType.BuffAdd, buffInfo);
        }

        protected void DoBuffEffect(IBuff buff)
        {
            buff.AddEffect();
        }

        protected void RemoveBuffEffect(IBuff buff)
        {
            buff.RemoveEffect();
        }

        public void WeaponUpdate()
        {
            // While IsWeaponPause is set, no weapon updates at all.
            if (IsWeaponPause)
                return;
            for (int i = 0; i < weaponList.Count; i++)
            {
                weaponList[i].Update();
            }
        }
        
        /// <summary>
        /// An unknown ID is ignored. For a known one, the effect is undone and BuffRemove is raised
        /// while the buff is still in buffDic, and only then is it removed.
        /// </summary>
        public void RemoveBuff(int id)
        {
            IBuff buff = null;
            buffDic.TryGetValue(id, out buff);
            if (buff != null)
            {
                RemoveBuffEffect(buff);

                if (buffInfo == null)
                    buffInfo = new BuffInfo();
                buffInfo.target = this;
                buffInfo.buff = buff;
                EventCenter.Instance.SendEvent(EnumEventType.BuffRemove, buffInfo);

                buffDic.Remove(id);
            }
        }

        /// <summary>
        /// Undoes every buff's effect but leaves buffDic unchanged and sends no events, so the
        /// buffs stay listed.
        /// </summary>
        public void ClearAllBuff()
        {
            foreach (var VARIABLE in buffDic.Values)
            {
                IBuff b = VARIABLE;
                RemoveBuffEffect(b);
            }
        }


        /// <summary>
        /// The first lookup for a type asks the profile and caches the count; later calls return
        /// the cached number even if the profile changes.
        /// </summary>
        public virtual int GetWeaponNum(EnumWeaponType type)
        {
            int count = 0;
            bool has = weaponNumDic.TryGetValue(type, out count);

            if (has)
                return count;

            count = mProfile.GetWeaponNum(type);
            weaponNumDic.Add(type, count);
            return count;
        }

        /// <summary>
        /// A missing type yields 0, so a stat with no modifier equals its base value.
        /// </summary>
        public float GetPropertyAddOn(EnumBuffType type)
        {
            float addOn = 0;
            addOnDic.TryGetValue(type, out addOn);
            return addOn;
        }

        public float GetPropertyAddOnLater(EnumBuffType type)
        {
            float addOn = 0;
            addOnDicLater.TryGetValue(type, out addOn);
            return addOn;
        }

        /// <summary>
        /// Overwrites rather than accumulates: setting ArmorAddOn to 5 twice leaves 5, not 10.
        /// </summary>
        public void SetPropertyAddOn(EnumBuffType type, float value)
        {
            if (addOnDic.ContainsKey(type))
            {
                addOnDic[type] = value;
            }
            else
            {
                addOnDic.Add(type, value);
            }
        }

        public void SetPropertyAddOnLater(EnumBuffType type, float value)
        {
            if (addOnDicLater.ContainsKey(type))
            {
                addOnDicLater[type] = value;
            }
            else
            {
                addOnDicLater.Add(type, value);
            }
        }

        /// <summary>
        /// Maps a modifier type to its unbuffed base stat. Both constant HP types map to maxHp,
        /// SpeedAddOn reads MaxSpeed straight from the profile, and unlisted types give 0.
        /// </summary>
        public float GetOrigProperty(EnumBuffType type)
        {
            switch (type)
            {
                case EnumBuffType.ConstantDamage:
                case EnumBuffType.ConstantAddHP:
                    return maxHp;
                case EnumBuffType.ArmorAddOn:
                    return armor;
                case EnumBuffType.TorpedoArmorAddOn:
                    return torpedoArmor;
                case EnumBuffType.DodgeAddOn:
                    return dodge;
                case EnumBuffType.GunAddOn:
                    return gunPower;
                case EnumBuffType.TorpedoAddOn:
                    return torpedoPower;
                case EnumBuffType.AntAirAddOn:
                    return antiAirPower;
                case EnumBuffType.AircraftAddOn:
                    return aircraftPower;
                case EnumBuffType.HitAddOn:
                    return hit;
                case EnumBuffType.RangeAddOn:
                    return range;
                case EnumBuffType.ReloadAddOn:
                    return reload;
                case EnumBuffType.SpeedAddOn:
                    return mProfile.MaxSpeed;
                case EnumBuffType.APAddOn:
                    return ap;
                case EnumBuffType.TorpedoAPAddOn:
                    return tp;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Every buff's Update runs on each call, permanent ones included; only timed buffs lose
        /// TimeManager.DeltaTime. For example, 2.0 s left with 0.5 s steps expires on the fourth
        /// call. Removal is deferred to buffRemoveList so buffDic is not changed during
        /// enumeration.
        /// </summary>
        protected void CheckBuff()
        {
            if (buffDic.Count == 0)
                return;

            foreach (var b in buffDic.Values)
            {
                b.Update();
                if (b.IsPermanent)
                {
                    continue;
                }

                b.EffectTime -= TimeManager.DeltaTime;
                if (b.EffectTime <= 0)
                {
                    buffRemoveList.Add(b.ID);
                }
                else if (b.IsSpecialClear())
                {
                    buffRemoveList.Add(b.ID);
                }
            }

            if (buffRemoveList.Count > 0)
            {
                for (int i = 0; i < buffRemoveList.Count; i++)
                {
                    RemoveBuff(buffRemoveList[i]);
                }

                buffRemoveList.Clear();
            }
        }

        /// <summary>
        /// Looks up each buff's effect object as a child named by FxResource, renames it to that
        /// path and hands it to AssetManager; the buffs themselves stay in buffDic.
        /// </summary>
        protected void ClearBuffEffect()
        {
            foreach (var b in buffDic.Values)
            {
                Transform tf = UnitTransform.Find(b.FxResource);
                if (tf != null)
                {
                    tf.gameObject.name = b.FxResource;
                    AssetManager.DeleteAsset(tf.gameObject);
                }
            }
        }


        /// <summary>
        /// Loads the range indicator once, parents it at the unit's origin, and later calls only
        /// reactivate it. The fan runs from Horizon minus 10 to Horizon, e.g. 25 gives 15 to 25,
        /// and a Horizon of 10 or less starts at the centre. Enemies get a red tint and allies a
        /// blue one.
        /// </summary>
        internal void ShowHorizon(bool isEnemy = false)
        {
            if (_horizonObj == null)
            {
                _horizonObj = AssetManager.LoadGameObjectSync("FX_round_attack_jianzhu_03");
                _horizonObj.transform.SetParent(unitTransform);
                _horizonObj.transform.localPosition = Vector3.zero;
            }
            else if (!_horizonObj.activeSelf)
            {
                _horizonObj.SetActive(true);
            }

            if (_horizonObj != null)
            {
                FanShapeArea shape = _horizonObj.GetComponentInChildren<FanShapeArea>();
                if (shape != null)
                {
                    shape.InnerDistance = Horizon > 10 ? Horizon - 10 : 0;
                    shape.VisibleDistance = Horizon;
                    if (isEnemy)
                    {
                        shape.GetComponent<MeshRenderer>().material.SetColor("_TintColor", new Color(1, 0.043137256f, 0.043137256f, 0.7019608f));
                    }
                    else
                    {
                        shape.GetComponent<MeshRenderer>().material.SetColor("_TintColor", new Color(0.2f, 0.63529414f, 1, 0.5019608f));
                    }
                }
            }
        }

        internal void HideHorizon()
        {
            if (_horizonObj != null && _horizonObj.activeSelf)
            {
                _horizonObj.SetActive(false);
            }
        }

        /// <summary>
        /// Returns null unless a subclass overrides it.
        /// </summary>
        public virtual Game.Shape.Rect2D GetRect()
        {
            return null;
        }

        public bool IsBoss { get; set; }

        #region IDisposable Support

        /// <summary>
        /// Guards Dispose(bool), so every call after the first does nothing.
        /// </summary>
        private bool disposedValue = false;
        private bool skillPause;
        private bool weaponPause;


        /// <summary>
        /// Only stored here; nothing in this class reads IsSkillPause.
        /// </summary>
        public bool IsSkillPause
        {
            get { return skillPause; }

            set { skillPause = value; }
        }

        public bool IsWeaponPause
        {
            get { return weaponPause; }

            set { weaponPause = value; }
        }

        public virtual int GetSkillHuanNum()
        {
            return 0;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                }


                disposedValue = true;
            }
        }

        #endregion

        /// <summary>
        /// Suppresses finalization after disposal; weapons are released by End, not here.
        /// </summary>
        public virtual void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Returns the live list, so a caller's changes affect WeaponUpdate and End.
        /// </summary>
        public List<IWeaponController> GetAllWeapons()
        {
            return weaponList;
        }
    }
}
