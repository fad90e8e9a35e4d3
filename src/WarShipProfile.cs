/*
 * Wraps one server warship_info record and works out the ship's display, supply, skill, fitting
 * and combat figures from it, using config rows fetched through DataCenter. SetWarshipInfo is the
 * entry point. For an owned ship it loads the config, level and growth value, then builds skill
 * profiles, fitting slot levels and parameters, states, favour data and accessories, and last it
 * equips the reported weapons. Most getters expect it to have run with a non-zero config id. Each
 * combat attribute is recomputed on every read as a level-scaled base plus accessory, enhancement,
 * skill, favour, unit-type and advance parts, times a load penalty for the attributes the config
 * lists. Equipping weapons updates the shared raw load and a per-damage-type dictionary, which the
 * gun, torpedo and anti-air power getters rebuild on each read, while a static table keyed by unit
 * type carries add-ons shared by every profile.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game.Config;
using Game.Battle;
using NetProto.Proto;
using System.Linq;

public class WarShipProfile : IUnitProfile
{
    #region 静态方法
    /// <summary>
    /// Keyed first by the unit type byte and then by attribute, this static table holds bonuses
    /// shared by every profile in the process. SetAttrAddon is its only writer in this class and
    /// GetBuildingAttrAddOn is its reader, which truncates each stored float to an int, so a bonus
    /// of 12.9 reads as 12.
    /// </summary>
    private static Dictionary<byte, Dictionary<EnumShipAttrType, float>> attrAddonDic = new Dictionary<byte, Dictionary<EnumShipAttrType, float>>();
    #endregion

    private int acsSuitSkill = -1;
    /// <summary>
    /// Cached ship level, filled by CalculateShipLevel in SetWarshipInfo and in the CurrentExp
    /// setter. Ammo, Oil and CurrentMaxExp read this field, while the Level property and the
    /// attribute formulas read warshipInfo.shiplv directly, so the two agree only after one of
    /// those refreshes.
    /// </summary>
    protected uint level;
    /// <summary>
    /// Skill profiles built in SetWarshipInfo, one per config skill entry in config order, with
    /// levels taken from the server skill records. UpSkillLevel raises levels here, and
    /// GetFightingCapacity scores only the entries whose level is above 0.
    /// </summary>
    protected List<SkillProfile> skillList = new List<SkillProfile>();
    /// <summary>
    /// Advance level copied from upstagelv in SetWarshipInfo. GetPeopleForAttri appends it to the
    /// config id to build the WarshipAdvanceConfig key, so a change here changes the advance term
    /// of every attribute at once.
    /// </summary>
    protected uint peopleLevel;
    /// <summary>
    /// One material list per fitting slot, in slot order, taken from the numbered MaterialsList
    /// fields of the fitting config. CalculateFittingStrCost indexes it first by slot and then by
    /// material, so both indexes must be in range.
    /// </summary>
    protected List<List<Item>> fittingSlotMaterialsList = new List<List<Item>>();
    /// <summary>
    /// Per-level rate for each fitting slot, kept parallel to the material list and filled in the
    /// same loop. CalculateFittingAttri turns a slot's strengthen level into the factor that
    /// GetPosAttrValue applies to that slot's accessory bonuses.
    /// </summary>
    protected List<float> fittingSlotAttrList = new List<float>();

    /// <summary>
    /// Strengthen level for each of the five fitting positions, rebuilt by InitGridStrLvList and
    /// then overwritten by SetGridStrLv with the server values. The entries are new objects, so the
    /// server's slotlv_info array is not shared with this list.
    /// </summary>
    protected List<slotlv_info> gridStrLvList = new List<slotlv_info>();
    protected uint arenaShip;

    /// <summary>
    /// Server record for this ship. Many state properties read and write straight through to it, so
    /// assigning CurrentHp, CurAmmo, LockState or the timers changes the object passed to
    /// SetWarshipInfo rather than a private copy.
    /// </summary>
    public warship_info warshipInfo = null;
    /// <summary>
    /// Backing field for warshipConfig, set by SetWarshipInfo or lazily by the property. Ammo, Oil,
    /// AIList, ShipMaxPlane and GetFightingCapacity read this field directly and skip the lazy
    /// load, so they need the config loaded beforehand.
    /// </summary>
    private WarshipConfig config;
    /// <summary>
    /// When true, GetMaxHp returns npvpMaxHp instead of running the attribute formula, and
    /// npvpMaxHp starts at 0.
    /// </summary>
    public bool npvpUse = false;
    public int npvpMaxHp = 0;
    protected WarshipFittingConfig warshipFittingConfig;
    private EnumWarshipState currentState = EnumWarshipState.None;
    private EnumOwnedShipState curOwnShipState = EnumOwnedShipState.None;
    /// <summary>
    /// Reset to -1 on each owned-ship setup in SetWarshipInfo. After that only the property reads
    /// or changes it.
    /// </summary>
    private int currentEvolutionIndex = -1;
    /// <summary>
    /// Summed damage per damage type from the equipped weapons. AddToDamageDic creates the three
    /// keys on first write, and FreshAttri zeroes one key before it adds every equipped weapon in
    /// again.
    /// </summary>
    private Dictionary<EnumDamageType, int> weaponDamageDic = new Dictionary<EnumDamageType, int>();
    private uint nextExp = 0;
    /// <summary>
    /// Raw total weight of the equipped weapons. EquipWeapon adds each weapon's weight, SubWeight
    /// removes it, and SetWeaponData clears it only when the server sends no weapon array.
    /// CurrentLoad shows this value reduced by weapon control, while GetOverloadPenalty uses the
    /// raw value.
    /// </summary>
    private uint currentLoad = 0;
    /// <summary>
    /// Accessories copied from the server record. It stays null until SetWarshipInfo sees a
    /// non-null accessories array, and GetShipAccessoriesByPos and RemoveAllAccessary iterate it.
    /// </summary>
    private List<shipAccessories> shipAccess;
    private List<ShipAutoUseSkill> shipAutoUseList = new List<ShipAutoUseSkill>();

    private byte pitNum = 0;
    private byte pvppitNum = 0;

    private int curAmmo;
    private int curOil;

    /// <summary>
    /// maxAmmo and maxOil are rewritten on each read of Ammo and Oil. maxHp is a side cache that
    /// MaxHp keeps in step and RefreshMaxHp fills once, and maxEnergy is loaded from config by
    /// MaxEnergy.
    /// </summary>
    private int maxAmmo = 0, maxOil = 0, maxHp = 0, maxEnergy = 0;

    /// <summary>
    /// Raw favour value as assigned. The Favorable getter returns it truncated to a whole number,
    /// and favorableRate is the reward rate chosen from the favour bands that multiplies every
    /// favour attribute.
    /// </summary>
    private float favorableValue = 0;
    private int favorableRate = 0;
    /// <summary>
    /// Shared by all profiles. ConstMaxLevel fills it from config on the first read that gives a
    /// non-zero value.
    /// </summary>
    private static int constMaxLevel = 0;
    /// <summary>
    /// Growth curve value at the current level, recomputed whenever SetWarshipInfo or the
    /// CurrentExp setter refreshes the level.
    /// </summary>
    protected float formulaValue;
    private bool favStatus;
    /// <summary>
    /// Favour attribute amounts keyed by attribute id as int. The Favorable setter fills them from
    /// DormFavorConfig, and GetFavorableAtttribute reads them.
    /// </summary>
    private Dictionary<int, float> favorableAttributeMap = new Dictionary<int, float>();
    private bool[] conditionStatus = null;
    /// <summary>
    /// Created on the first read of WeaponSlots. FreshAttri reads this backing field, so it sees no
    /// slots until something has read the property.
    /// </summary>
    private List<WeaponSlot> weaponSlots;
    private ShipFigureConfig figureConfig;

    /// <summary>
    /// All setup goes through SetWarshipInfo, so a profile built here is in the same state as one
    /// refreshed later with the same record.
    /// </summary>
    public WarShipProfile(warship_info warship_info)
    {
        SetWarshipInfo(warship_info);
    }

    /// <summary>
    /// Loads the config for ConfigId on first read. A failed lookup leaves the field null, so the
    /// next read asks the table again. The setter lets SetWarshipInfo replace the cached row when a
    /// record with another config id arrives.
    /// </summary>
    public WarshipConfig warshipConfig
    {
        get
        {
            if (config == null)
            {
                config = Singleton<DataCenter>.Instance.GetConfigData<WarshipConfig>(ConfigId);
            }
            return config;
        }
        set
        {
            config = value;
        }
    }

    /// <summary>
    /// Looked up once by the config's figure id. It needs warshipConfig to be available, and it is
    /// not reset when SetWarshipInfo loads a different config.
    /// </summary>
    public ShipFigureConfig FigureConfig
    {
        get
        {
            if (figureConfig == null)
            {
                figureConfig = Singleton<DataCenter>.Instance.GetConfigData<ShipFigureConfig>(warshipConfig.figureId);
            }

            return figureConfig;
        }
    }

    /// <summary>
    /// Null until SetWarshipInfo runs for an owned ship. After that it is the server's own array,
    /// not a copy.
    /// </summary>
    public bool[] ConditionStatus
    {
        get
        {
            return conditionStatus;
        }
    }

    public int GirlSkinId
    {
        get
        {
            return warshipInfo.girlskin;
        }
    }

    public int ShipSkinId
    {
        get
        {
            return warshipInfo.shipskin;
        }
    }

    public int[] WeaponSkinIds
    {
        get
        {
            // An empty skin array is replaced with four zeros, so the skin indexes 0 and 3 used by
            // GetWeaponSkin always exist.
            if (warshipInfo.weaponskin.Length <= 0)
            {
                warshipInfo.weaponskin = new int[4];
            }
            return warshipInfo.weaponskin;
        }
    }

    /// <summary>
    /// With no girl skin the figure's default spine path is used. A skin id whose config is missing
    /// or has no spine resources gives an empty string, not the default.
    /// </summary>
    public string SpinePath
    {
        get
        {
            if (GirlSkinId == 0)
            {
                return DefaultSpineSkin;
            }
            else
            {
                GirlSkinConfig girlSkinConfig = Singleton<DataCenter>.Instance.GetConfigData<GirlSkinConfig>(GirlSkinId);
                if (girlSkinConfig != null && girlSkinConfig.SpineResList.Count > 0)
                {
                    return girlSkinConfig.SpineResList[0];
                }
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Skin id 0 falls back to the figure's large model. Any other id must exist in ShipSkinConfig,
    /// since the row is read without a null check.
    /// </summary>
    public string ShipSkinHModel
    {
        get
        {
            if (ShipSkinId == 0)
            {
                return FigureConfig.modelMax;
            }
            else
            {
                ShipSkinConfig skinConfig = Singleton<DataCenter>.Instance.GetConfigData<ShipSkinConfig>(ShipSkinId);
                return skinConfig.modelMax;
            }
        }
    }

    /// <summary>
    /// Same rule as ShipSkinHModel, returning the small model instead.
    /// </summary>
    public string ShipSkinLowModel
    {
        get
        {
            if (ShipSkinId == 0)
            {
                return FigureConfig.modelMin;
            }
            else
            {
                ShipSkinConfig skinConfig = Singleton<DataCenter>.Instance.GetConfigData<ShipSkinConfig>(ShipSkinId);
                return skinConfig.modelMin;
            }
        }
    }

    /// <summary>
    /// The icon and name getters from here to SkinQversionName share one rule: girl skin 0 reads
    /// the figure config, and any other id reads that GirlSkinConfig row, which must exist because
    /// it is used without a null check.
    /// </summary>
    public string SkinIconMax
    {
        get
        {
            if (GirlSkinId == 0)
            {
                return FigureConfig.iconMax;
            }
            else
            {
                GirlSkinConfig girlSkinConfig = Singleton<DataCenter>.Instance.GetConfigData<GirlSkinConfig>(GirlSkinId);
                return girlSkinConfig.iconMax;
            }
        }
    }

    public string SkinIconMin
    {
        get
        {
            if (GirlSkinId == 0)
            {
                return FigureConfig.iconMin;
            }
            else
            {
                GirlSkinConfig girlSkinConfig = Singleton<DataCenter>.Instance.GetConfigData<GirlSkinConfig>(GirlSkinId);
                return girlSkinConfig.iconMin;
            }
        }
    }

    public string SkinRoleName
    {
        get
        {
            if (GirlSkinId == 0)
            {
                return FigureConfig.roleName;
            }
            else
            {
                GirlSkinConfig girlSkinConfig = Singleton<DataCenter>.Instance.GetConfigData<GirlSkinConfig>(GirlSkinId);
                return girlSkinConfig.roleName;
            }
        }
    }

    public string SkinQversionName
    {
        get
        {
            if (GirlSkinId == 0)
            {
                return FigureConfig.qversionName;
            }
            else
            {
                GirlSkinConfig girlSkinConfig = Singleton<DataCenter>.Instance.GetConfigData<GirlSkinConfig>(GirlSkinId);
                return girlSkinConfig.qversionName;
            }
        }
    }

    /// <summary>
    /// Returns the first entry of the figure's SkillPathList, or an empty string when the list is
    /// empty. SpinePath returns this value for a ship with girl skin 0.
    /// </summary>
    public string DefaultSpineSkin
    {
        get
        {
            if (FigureConfig.SkillPathList.Count > 0)
            {
                return FigureConfig.SkillPathList[0];
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Read from the server record on each access, so it follows shiplv right away, unlike the
    /// cached level field.
    /// </summary>
    public uint Level
    {
        get
        {
            return (uint)warshipInfo.shiplv;
        }
    }

    /// <summary>
    /// Config type byte. GetBuildingAttrAddOn uses it to pick this ship's row in the shared add-on
    /// table.
    /// </summary>
    public byte UnitType
    {
        get
        {
            return warshipConfig.type;
        }
    }

    public uint PeopleLevel
    {
        get { return peopleLevel; }
    }

    public uint ArenaShip
    {
        get { return arenaShip; }
        set { arenaShip = value; }
    }

    public int PositionDes
    {
        get { return warshipConfig.position; }
    }

    /// <summary>
    /// 船只消费
    /// </summary>
    public ushort Cost
    {
        get { return warshipConfig.cost; }
    }

    public string UnitName
    {
        get { return warshipConfig.name; }
    }

    public int WarshipStar
    {
        get { return warshipConfig.star; }
    }

    /// <summary>
    /// Returns 0 and logs when no config is loaded. It keys the ShipStrengthenConfig and
    /// WarshipAttrConfig lookups, so those lookups ask for id 0 for a ship without config.
    /// </summary>
    public int WarshipConfigID
    {
        get
        {
            if (warshipConfig == null)
            {
                UnityEngine.Debug.Log("碘酒:::");
                return 0;
            }
            return warshipConfig.id;
        }

    }

    public int Ammo
    {
        get
        {
            // Uses the cached level field, so the result follows the last SetWarshipInfo or
            // CurrentExp assignment rather than the live shiplv.
            float levelFactor = Convert.ToSingle(level);        //等级系数
            float starFactor = Convert.ToSingle(config.star);   //星级系数
            // Supply capacity is (level / 20 + star / 2) * table capacity. Level 40, star 3 and
            // goods 100 give (2 + 1.5) * 100 = 350. This reads the config field directly, so
            // SetWarshipInfo must have loaded it first.
            maxAmmo = (int)(((levelFactor / 20) + (starFactor / 2)) * config.SupplyCapacityNum.goods);          //（舰船等级/20+ 舰船星级/2 ）* 补给容量
            return maxAmmo;
        }
    }

    public int Oil
    {
        get
        {
            float levelFactor = Convert.ToSingle(level);        //等级系数
            float starFactor = Convert.ToSingle(config.star);   //星级系数
            // Same formula as Ammo, using the oil capacity.
            maxOil = (int)(((levelFactor / 20) + (starFactor / 2)) * config.SupplyCapacityNum.oil);               //（舰船等级/20+ 舰船星级/2 ）* 补给容量
            return maxOil;
        }
    }

    /// <summary>
    /// Stored in the server record. The capacity getters Ammo and Oil are separate and are not used
    /// here to cap the value.
    /// </summary>
    public uint CurAmmo
    {
        get
        {
            return warshipInfo.goods;
        }
        set
        {
            warshipInfo.goods = value;
        }
    }

    public uint CurOil
    {
        get
        {
            return warshipInfo.fuel;
        }
        set
        {
            warshipInfo.fuel = value;
        }
    }

    /// <summary>
    /// 舰船配置表ID
    /// </summary>
    public int ConfigId
    {
        get
        {
            if (warshipInfo == null || warshipInfo.warshipTid == 0)
            {
                UnityEngine.Debug.Log("烤肉:::");
                return 0;
            }
            return warshipInfo.warshipTid;
        }
    }

    /// <summary>
    /// InstanceId and WarshUnId are both views of warshipId, so writing either changes the other.
    /// WarshId likewise reads and writes warshipTid, the same value ConfigId returns.
    /// </summary>
    public ulong InstanceId
    {
        get
        {
            return warshipInfo.warshipId;
        }
        set
        {
            warshipInfo.warshipId = value;
        }
    }

    public int MaxLevel
    {
        get
        {
            return warshipConfig.maxLevel;
        }
    }

    public int ConstMaxLevel
    {
        get
        {
            if (constMaxLevel == 0)
            {
                // Cached in a static field after the first read, so every ship shares the value
                // for the life of the process. A zero result is read again on each call.
                constMaxLevel = (int)Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstMaxLevel").value;
            }
            return constMaxLevel;
        }
    }

    /// <summary>
    /// Growth value at the live ship level from the server record.
    /// </summary>
    protected float GetGrowUpFormulaValue()
    {
        return GetGrowUpFormulaValue((int)Level);
    }

    /// <summary>
    /// GetSkillAttrAdd also calls this with a skill config's level, so the curve does not depend on
    /// this ship. The three constants are read from config on every call.
    /// </summary>
    protected float GetGrowUpFormulaValue(int level)
    {
        float curve = Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstCurveGrowUp").value;
        float maxG = Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstMaxGrowUp").value;
        float minG = Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstMinGrowUp").value;
        // Growth curve runs from ConstMinGrowUp at level 1 to ConstMaxGrowUp at ConstMaxLevel.
        // With curve 1, min 1, max 3 and max level 101, level 51 gives 50/100 * 2 + 1 = 2.
        float g = Mathf.Pow(level - 1, curve) / Mathf.Pow(this.ConstMaxLevel - 1, curve) * (maxG - minG) + minG;
        return g;
    }

    /// <summary>
    /// 当前船只状态
    /// </summary>
    public EnumWarshipState CurrentState
    {
        get
        {
            return currentState;
        }
        set
        {
            currentState = value;
        }
    }

    /// <summary>
    /// 建造结束时间
    /// </summary>
    public long BuildTime
    {
        get
        {
            return warshipInfo.warshipBuildTime;
        }
        set
        {
            warshipInfo.warshipBuildTime = value;
        }
    }

    /// <summary>
    /// 修理结束时间
    /// </summary>
    public long RepairTime
    {
        get
        {
            return warshipInfo.warshipRepairTime;
        }
        set
        {
            warshipInfo.warshipRepairTime = value;
        }
    }

    /// <summary>
    /// 总修理时间
    /// </summary>
    public long TotalRepairTime
    {
        // Index 1 of the config's EneryTimeList. AutoRepairTime reads index 0, so the list needs
        // at least two entries.
        get
        {
            return warshipConfig.EneryTimeList[1];
        }
    }

    /// <summary>
    /// 自动修理时间
    /// </summary>
    public long AutoRepairTime
    {
        get
        {
            return warshipConfig.EneryTimeList[0];
        }
    }

    /// <summary>
    /// 改造结束时间
    /// </summary>
    public long ReformTime
    {
        get
        {
            return warshipInfo.warshipAwakenTime;
        }
        set
        {
            warshipInfo.warshipAwakenTime = value;
        }
    }

    public float ExpeditionTime
    {
        get;
        set;
    }

    public int CurrentEvolutionIndex
    {
        get
        {
            return currentEvolutionIndex;
        }
        set
        {
            currentEvolutionIndex = value;
        }
    }

    /// <summary>
    /// 当前自身状态（修理中、改造中等）
    /// </summary>
    public EnumOwnedShipState CurrentSelfState
    {
        get
        {
            return curOwnShipState;
        }
        set
        {
            curOwnShipState = value;
        }
    }
    /// <summary>
    /// 最大补给
    /// </summary>
    public sbyte MaxSupply
    {
        // A fixed cap of 100 that depends neither on config nor on level.
        get
        {
            return 100;
        }
    }

    /// <summary>
    /// 当前HP
    /// </summary>
    public int CurrentHp
    {
        get
        {
            return warshipInfo.warshipDurability;
        }
        set
        {
            warshipInfo.warshipDurability = value;
        }
    }

    /// <summary>
    /// Stored as unsigned in the record, so only values of 0 or more should be assigned. A negative
    /// int would be cast to a large uint.
    /// </summary>
    public int CurrentEnergy
    {
        get
        {
            return (int)warshipInfo.shipEnergy;
        }
        set
        {
            warshipInfo.shipEnergy = (uint)value;
        }
    }

    public long EnergyRestoreTime
    {
        get
        {
            return warshipInfo.energyRestoreTime;
        }
        set
        {
            warshipInfo.energyRestoreTime = value;
        }
    }

    /// <summary>
    /// Reads the config backing field directly, so SetWarshipInfo must have loaded the config
    /// first.
    /// </summary>
    public List<AutoUseSkillConfig> AIList
    {
        get
        {
            return config.AIList;
        }
    }

    /// <summary>
    /// The list is created empty and handed out by reference, so callers add and remove entries on
    /// this same object.
    /// </summary>
    public List<ShipAutoUseSkill> ShipAutoUseList // none | once | Repeat 三种情况
    {
        get
        {
            return shipAutoUseList;
        }
    }

    /// <summary>
    /// 战舰配置表的ID
    /// </summary>
    public int WarshId
    {
        get
        {
            return warshipInfo.warshipTid;
        }
        set
        {
            warshipInfo.warshipTid = value;
        }
    }
    /// <summary>
    /// 战舰自己的独立ID
    /// </summary>
    public ulong WarshUnId
    {
        get
        {
            return warshipInfo.warshipId;
        }
        set
        {
            warshipInfo.warshipId = value;
        }
    }
    /// <summary>
    /// 战舰的主动技能
    /// </summary>
    public SkillProfile ActiveSkill
    {
        get;
        set;
    }
    /// <summary>
    /// 战舰HP上限,这部分属性还要和科技、主城互动建筑有关系
    /// </summary>
    public virtual int MaxHp
    {
        get
        {
            // Always recomputed. The cached maxHp is only a side copy used by RefreshMaxHp.
            int val = GetMaxHp();
            if (maxHp != val)
            {
                maxHp = val;
            }
            return val;
        }
    }

	/// <summary>
	/// 最大能量。
	/// </summary>
	public int MaxEnergy
    {
        get
        {
            // Read from config once. A config value of 0 means the config is read again on every
            // call.
            if(maxEnergy == 0 && warshipConfig != null)
            {
                maxEnergy = warshipConfig.MaxEnergy;
            }
            return maxEnergy;
        }
    }
    /// <summary>
    /// 战舰的进化等级
    /// </summary>
    public float CurrentEvolutionLv
    {
        get
        {
            float const_starnum = Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstStrNum").value;
            // Evolution level is exp divided by ConstStrNum, for example 250 / 100 = 2.5, and it
            // is fractional.
            return warshipInfo.warshipEvolutionExp / const_starnum;
        }
    }
    /// <summary>
    /// 进化经验
    /// </summary>
    public int CurrentEvolutionExp
    {
        get
        {
            return (int)warshipInfo.warshipEvolutionExp;
        }
    }

    /// <summary>
    /// When the ship level is at or below the current star level, the target stays at that level.
    /// Exp 250, const 100 and level 2 give min(3, 2) = 2 and a target of 200, which is below the
    /// current exp.
    /// </summary>
    public int NextEvolutionExp
    {
        get
        {
            int currentStarLv = (int)CurrentEvolutionLv;
            // The next star is capped at the ship level. At exp 250, const 100 and level 10, the
            // next target is 3 * 100 = 300.
            int nextStarLv = (int)Math.Min(currentStarLv + 1, Level);
            float const_starnum = Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstStrNum").value;

            return (int)(nextStarLv * const_starnum);
        }
    }

    public int FigureID
    {
        get
        {
            return warshipConfig.figureId;
        }
    }
    /// <summary>
    /// 当前等级下拥有的经验
    /// </summary>
    public uint CurrentMaxExp
    {
        get
        {
            return GetThisLevelMaxExp(level);
        }
    }
    /// <summary>
    /// 升级还需要的总经验数
    /// </summary>
    public uint NextExp
    {
        get
        {
            return nextExp;
        }
    }

    /// <summary>
    /// Setting exp stores it and refreshes the level and growth value. CalculateShipLevel reads
    /// shiplv, so the level moves only if the server level has changed too.
    /// </summary>
    public int CurrentExp
    {
        get
        {
            return warshipInfo.warshipExp;
        }
        set
        {
            warshipInfo.warshipExp = value;
            level = CalculateShipLevel(warshipConfig.expId, value);
            formulaValue = GetGrowUpFormulaValue();
        }
    }

    public int ExpId
    {
        get
        {
            return warshipConfig.expId;
        }
    }

    public int AccessorySuitSkill
    {
        get
        {
            return acsSuitSkill;
        }
    }

    public ShipType Class
    {
        get { return warshipConfig.Class; }
    }

    public List<byte> TargetList
    {
        get { return warshipConfig.TargetList; }
    }

    /// <summary>
    /// 装甲值
    /// </summary>
    public virtual int Armor
    {
        get
        {
            //Level影响
            int originArmor = (int)(warshipConfig.Attribute.armor * (1 + (Level - 1) * Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstLvDEF").value));
            //加成建筑
            int posAddition = (int)GetPosAttrValue(EnumShipAttrType.Armor, originArmor);
            //强化
            int adhesiveAddtion = GetEnchanceAttrAdd(EnumShipAttrType.Armor, CurrentEvolutionLv);
            //技能影响
            int skillAddtion = (int)GetSkillAttrAdd(EnumShipAttrType.Armor, warshipConfig.Attribute.armor);
            //好感度
            int favorAdd = GetFavorableAtttribute(EnumShipAttrType.Armor);
            //主城科技影响
            int buildingAttr = GetBuildingAttrAddOn(EnumShipAttrType.Armor);
            //人性化
            int peopleAtrri = GetPeopleForAttri(EnumShipAttrType.Armor);
            // Sum of all additive parts, then scaled by the load penalty, then truncated to an
            // int.
            return (int)((originArmor + favorAdd + buildingAttr + posAddition + adhesiveAddtion + skillAddtion + peopleAtrri) * GetOverloadPenalty(EnumShipAttrType.Armor));
        }
    }// (舰船战斗属性表.装甲值 × (1 + (战舰等级 - 1) × 战斗公式常量表.Lv装甲系数)
    /// <summary>
    /// 鱼雷装甲
    /// </summary>
    public virtual int TorpedoArmor
    {
        get
        {
            float originTorpedoArmor = warshipConfig.Attribute.torpedoArmor * (1 + (Level - 1) * Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstLvTorpedoDEF").value);//Level影响
            float posAddition = GetPosAttrValue(EnumShipAttrType.TorpedoArmor, originTorpedoArmor);
            float adhesiveAddtion = GetEnchanceAttrAdd(EnumShipAttrType.TorpedoArmor, CurrentEvolutionLv);//强化

            float skillAddtion = GetSkillAttrAdd(EnumShipAttrType.TorpedoArmor, warshipConfig.Attribute.torpedoArmor);//技能

            float favorAdd = GetFavorableAtttribute(EnumShipAttrType.TorpedoArmor);
            float buildingAttr = GetBuildingAttrAddOn(EnumShipAttrType.TorpedoArmor);
            int peopleAtrri = GetPeopleForAttri(EnumShipAttrType.TorpedoArmor);
            return (int)((originTorpedoArmor + favorAdd + buildingAttr + posAddition + adhesiveAddtion + skillAddtion + peopleAtrri) * GetOverloadPenalty(EnumShipAttrType.TorpedoArmor));
        }
    }// (舰船战斗属性表.鱼雷装甲 × (1 + (战舰等级 - 1) × 战斗公式常量表.Lv鱼雷防御)
    /// <summary>
    /// 躲闪
    /// </summary>
    public virtual int Dodge
    {
        get
        {
            float originDodge = warshipConfig.Attribute.dodge * (1 + (Level - 1) * Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstLvAR").value);//Level影响
            float posAddition = GetPosAttrValue(EnumShipAttrType.Dodge, originDodge);
            float adhesiveAddtion = GetEnchanceAttrAdd(EnumShipAttrType.Dodge, CurrentEvolutionLv);//强化
            float skillAddtion = GetSkillAttrAdd(EnumShipAttrType.Dodge, warshipConfig.Attribute.dodge);//技能

            float favorAdd = GetFavorableAtttribute(EnumShipAttrType.Dodge);
            float buildingAttr = GetBuildingAttrAddOn(EnumShipAttrType.Dodge);

            int peopleAtrri = GetPeopleForAttri(EnumShipAttrType.Dodge);

            return (int)((originDodge + favorAdd + buildingAttr + posAddition + adhesiveAddtion + skillAddtion + peopleAtrri) * GetOverloadPenalty(EnumShipAttrType.Dodge));
        }
    }// (舰船战斗属性表.躲闪值 × (1 + (战舰等级 - 1) × 战斗公式常量表.Lv回避系数)
    /// <summary>
    /// 炮击威力
    /// </summary>
    public virtual int GunPower
    {
        get
        {

            FreshAttri(EnumDamageType.Gun);
            int a = 0;
            weaponDamageDic.TryGetValue(EnumDamageType.Gun, out  a);
            return a;
        }
    }
    /// <summary>
    /// 鱼雷威力
    /// </summary>
    public virtual int TorpedoPower
    {
        get
        {
            FreshAttri(EnumDamageType.Torpedo);
            int a = 0;
            weaponDamageDic.TryGetValue(EnumDamageType.Torpedo, out  a);
            return a;
        }
    }
    /// <summary>
    /// 防空威力
    /// </summary>
    public virtual int AntiAirPower
    {
        get
        {
            FreshAttri(EnumDamageType.AA);
            int a = 0;
            weaponDamageDic.TryGetValue(EnumDamageType.AA, out  a);
            return a;
        }
    }
    /// <summary>
    /// 舰载机威力
    /// </summary>
    public virtual int AircraftPower
    {
        // Uses the averaged weapon aircraft power in place of a skill term, and ConstLvAIR for
        // level scaling.
        get
        {
            //Level影响
            float originAircraftPower = warshipConfig.Attribute.aircraftPower * (1 + (Level - 1) * Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstLvAIR").value);
            float posAddition = GetPosAttrValue(EnumShipAttrType.AircraftPower, originAircraftPower);
            float adhesiveAddtion = GetEnchanceAttrAdd(EnumShipAttrType.AircraftPower, CurrentEvolutionLv);//强化   
            float favorAdd = GetFavorableAtttribute(EnumShipAttrType.AircraftPower);
            float buildingAttr = GetBuildingAttrAddOn(EnumShipAttrType.AircraftPower);
            float weaponValue = GetWeaponAttrValue(EnumShipAttrType.AircraftPower);
            int peopleAtrri = GetPeopleForAttri(EnumShipAttrType.AircraftPower);
            return (int)((originAircraftPower + favorAdd + buildingAttr + posAddition + adhesiveAddtion + weaponValue + peopleAtrri) * GetOverloadPenalty(EnumShipAttrType.AircraftPower));
        }
    }
    /// <summary>
    /// 命中
    /// </summary>
    public virtual int Hit
    {
        get
        {
            float originHit = warshipConfig.Attribute.hit * (1 + (Level - 1) * Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstLvHIT").value);//Level影响
            float posAddition = GetPosAttrValue(EnumShipAttrType.Hit, originHit);
            float adhesiveAddtion = GetEnchanceAttrAdd(EnumShipAttrType.Hit, CurrentEvolutionLv);//强化     
            float skillAddtion = GetSkillAttrAdd(EnumShipAttrType.Hit, warshipConfig.Attribute.hit);//技能

            float favorAdd = GetFavorableAtttribute(EnumShipAttrType.Hit);
            float buildingAttr = GetBuildingAttrAddOn(EnumShipAttrType.Hit);
            float weaponValue = GetWeaponAttrValue(EnumShipAttrType.Hit);

            int peopleAtrri = GetPeopleForAttri(EnumShipAttrType.Hit);

            return (int)((originHit + favorAdd + buildingAttr + posAddition + adhesiveAddtion + skillAddtion + weaponValue + peopleAtrri) * GetOverloadPenalty(EnumShipAttrType.Hit));
        }
    }
    /// <summary>
    /// 射程
    /// </summary>
    public virtual int Range
    {
        get
        {
            int originRange = warshipConfig.Attribute.range;
            float posAddition = GetPosAttrValue(EnumShipAttrType.Range, originRange);

            float favorAdd = GetFavorableAtttribute(EnumShipAttrType.Range);
            float buildingAttr = GetBuildingAttrAddOn(EnumShipAttrType.Range);

            int peopleAtrri = GetPeopleForAttri(EnumShipAttrType.Range);

            // Range has no level, enhancement or skill term.
            return (int)((originRange + favorAdd + buildingAttr + posAddition + peopleAtrri) * GetOverloadPenalty(EnumShipAttrType.Range));
        }
    }
    /// <summary>
    /// 穿甲
    /// </summary>
    public virtual float ArmorPiercing
    {
        get
        {
            float originap = warshipConfig.Attribute.ap * (1 + (Level - 1) * Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstLvAP").value);//Level影响

            float posAddition = GetPosAttrValue(EnumShipAttrType.Ap, originap);

            float adhesiveAddtion = GetEnchanceAttrAdd(EnumShipAttrType.Ap, CurrentEvolutionLv);//强化     
            float skillAddtion = GetSkillAttrAdd(EnumShipAttrType.Ap, warshipConfig.Attribute.ap);//技能

            float favorAdd = GetFavorableAtttribute(EnumShipAttrType.Ap);
            float buildingAttr = GetBuildingAttrAddOn(EnumShipAttrType.Ap);
            float weaponValue = GetWeaponAttrValue(EnumShipAttrType.Ap);

            int peopleAtrri = GetPeopleForAttri(EnumShipAttrType.Ap);

            return (originap + favorAdd + buildingAttr + posAddition + adhesiveAddtion + skillAddtion + weaponValue + peopleAtrri) * GetOverloadPenalty(EnumShipAttrType.Ap);
        }
    }
    /// <summary>
    /// 鱼雷穿甲
    /// </summary>
    public virtual float TorpedoArmorPiercing
    {
        get
        {
            float originTorpedoap = warshipConfig.Attribute.torpedoAp * (1 + (Level - 1) * Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstLvTorpedoAP").value);//Level影响

            float posAddition = GetPosAttrValue(EnumShipAttrType.TorpedoAp, originTorpedoap);

            float adhesiveAddtion = GetEnchanceAttrAdd(EnumShipAttrType.TorpedoAp, CurrentEvolutionLv);//强化     
            float skillAddtion = GetSkillAttrAdd(EnumShipAttrType.TorpedoAp, warshipConfig.Attribute.torpedoAp);//技能

            float favorAdd = GetFavorableAtttribute(EnumShipAttrType.TorpedoAp);
            float buildingAttr = GetBuildingAttrAddOn(EnumShipAttrType.TorpedoAp);
            float weaponValue = GetWeaponAttrValue(EnumShipAttrType.TorpedoAp);

            int peopleAtrri = GetPeopleForAttri(EnumShipAttrType.TorpedoAp);

            return (originTorpedoap + favorAdd + buildingAttr + posAddition + adhesiveAddtion + skillAddtion + weaponValue + peopleAtrri) * GetOverloadPenalty(EnumShipAttrType.TorpedoAp); ;
        }
    }
    /// <summary>
    /// 装填
    /// </summary>
    public virtual float Reload
    {
        get
        {
            float originReload = warshipConfig.Attribute.reload;

            float posAddition = GetPosAttrValue(EnumShipAttrType.Reload, originReload);

            float adhesiveAddtion = GetEnchanceAttrAdd(EnumShipAttrType.Reload, CurrentEvolutionLv);//强化     

            float favorAdd = GetFavorableAtttribute(EnumShipAttrType.Reload);
            float buildingAttr = GetBuildingAttrAddOn(EnumShipAttrType.Reload);
            // This weapon sum is replaced by the per-weapon mean just below.
            float weaponValue = GetWeaponAttrValue(EnumShipAttrType.Reload);
            // The weapon reload bonus is the mean over all equipped weapons. With no weapons it is
            // 0, which avoids a division by zero.
            int weaponCount = GetWeaponNum(EnumWeaponType.None);
            if (weaponCount == 0)
            {
                weaponValue = 0;
            }
            else
            {
                weaponValue = weaponValue / weaponCount;
            }
            int peopleAtrri = GetPeopleForAttri(EnumShipAttrType.Reload);

            return (originReload + favorAdd + buildingAttr + posAddition + adhesiveAddtion + weaponValue + peopleAtrri) * GetOverloadPenalty(EnumShipAttrType.Reload);
        }
    }
    /// <summary>
    /// 侦察
    /// </summary>
    public virtual byte Horizon
    {
        get
        {
            float originSight = warshipConfig.Attribute.sight;
            float posAddition = GetPosAttrValue(EnumShipAttrType.Sight, originSight);
            float favorAdd = GetFavorableAtttribute(EnumShipAttrType.Sight);
            int peopleAtrri = GetPeopleForAttri(EnumShipAttrType.Sight);
            // Horizon has no load penalty and is cast straight to byte.
            return (byte)(originSight + favorAdd + posAddition + peopleAtrri);
        }
    }
    /// <summary>
    /// 最大速度
    /// </summary>
    public virtual float MaxSpeed
    {
        get
        {
            float originMaxSpeed = warshipConfig.Attribute.maxSpeed;

            float posAddition = GetPosAttrValue(EnumShipAttrType.MaxSpeed, originMaxSpeed);

            float favorAdd = GetFavorableAtttribute(EnumShipAttrType.MaxSpeed);
            float buildingAttr = GetBuildingAttrAddOn(EnumShipAttrType.MaxSpeed);

            int peopleAtrri = GetPeopleForAttri(EnumShipAttrType.MaxSpeed);

            return (originMaxSpeed + favorAdd + buildingAttr + posAddition + peopleAtrri) * GetOverloadPenalty(EnumShipAttrType.MaxSpeed);
        }
    }
    /// <summary>
    /// 加速
    /// </summary>
    public virtual float Acceleration
    {
        get
        {
            float originAcceleration = warshipConfig.Attribute.acceleration;
            float posAddition = GetPosAttrValue(EnumShipAttrType.Acceleration, originAcceleration);
            float favorAdd = GetFavorableAtttribute(EnumShipAttrType.Acceleration);

            int peopleAtrri = GetPeopleForAttri(EnumShipAttrType.Acceleration);

            return (originAcceleration + favorAdd + posAddition + peopleAtrri) * GetOverloadPenalty(EnumShipAttrType.Acceleration);
        }
    }
    /// <summary>
    /// 转向
    /// </summary>
    public virtual float MaxQueenSpeed
    {
        get
        {
            float originMaxSpeed = warshipConfig.Attribute.steer;

            float posAddition = GetPosAttrValue(EnumShipAttrType.Steer, originMaxSpeed);

            float favorAdd = GetFavorableAtttribute(EnumShipAttrType.Steer);
            float buildingAttr = GetBuildingAttrAddOn(EnumShipAttrType.Steer);

            int peopleAtrri = GetPeopleForAttri(EnumShipAttrType.Steer);

            // Steering has no load penalty.
            return originMaxSpeed + favorAdd + buildingAttr + posAddition + peopleAtrri;
        }
    }


    /// <summary>
    /// The variable adhesiveAddtion here holds the skill bonus from GetSkillAttrAdd, not the
    /// enhancement bonus that the combat stats use.
    /// </summary>
    public float GunEfficiency
    {
        get
        {
            float temp = warshipConfig.Attribute.gunEfficiency;

            float posAddition = GetPosAttrValue(EnumShipAttrType.GunEfficiency, temp);
            float adhesiveAddtion = GetSkillAttrAdd(EnumShipAttrType.GunEfficiency, temp);
            float favorAdd = GetFavorableAtttribute(EnumShipAttrType.GunEfficiency);
            float buildingAttr = GetBuildingAttrAddOn(EnumShipAttrType.GunEfficiency);

            int peopleAtrri = GetPeopleForAttri(EnumShipAttrType.GunEfficiency);

            float originGunEfficiency = (temp + favorAdd + buildingAttr + posAddition + adhesiveAddtion + peopleAtrri) * GetOverloadPenalty(EnumShipAttrType.GunEfficiency);
            // Rounded to two decimals through a string round trip. Parsing uses the current
            // culture, the same culture that formatted it.
            return float.Parse(originGunEfficiency.ToString("#0.00"));
        }
    }

    /// <summary>
    /// The efficiency getters from here to TorpedoPlaneEfficiency use GunEfficiency's formula and
    /// two-decimal rounding, each with its own config attribute and attribute type.
    /// </summary>
    public float TorpedoEfficiency
    {
        get
        {
            float temp = warshipConfig.Attribute.torpedoEfficiency;

            float posAddition = GetPosAttrValue(EnumShipAttrType.TorpedoEfficiency, temp);
            float adhesiveAddtion = GetSkillAttrAdd(EnumShipAttrType.TorpedoEfficiency, temp);
            float favorAdd = GetFavorableAtttribute(EnumShipAttrType.TorpedoEfficiency);
            float buildingAttr = GetBuildingAttrAddOn(EnumShipAttrType.TorpedoEfficiency);

            int peopleAtrri = GetPeopleForAttri(EnumShipAttrType.TorpedoEfficiency);
            float originTorpedoEfficiency = (temp + favorAdd + buildingAttr + posAddition + adhesiveAddtion + peopleAtrri) * GetOverloadPenalty(EnumShipAttrType.TorpedoEfficiency);
            return float.Parse(originTorpedoEfficiency.ToString("#0.00"));
        }
    }

    public float AaEfficiency
    {
        get
        {
            float temp = warshipConfig.Attribute.aaEfficiency;

            float posAddition = GetPosAttrValue(EnumShipAttrType.AaEfficiency, temp);
            float adhesiveAddtion = GetSkillAttrAdd(EnumShipAttrType.AaEfficiency, temp);
            float favorAdd = GetFavorableAtttribute(EnumShipAttrType.AaEfficiency);
            float buildingAttr = GetBuildingAttrAddOn(EnumShipAttrType.AaEfficiency);

            int peopleAtrri = GetPeopleForAttri(EnumShipAttrType.AaEfficiency);

            float originAaEfficiency = (temp + favorAdd + buildingAttr + posAddition + adhesiveAddtion + peopleAtrri) * GetOverloadPenalty(EnumShipAttrType.AaEfficiency);
            return float.Parse(originAaEfficiency.ToString("#0.00"));
        }
    }

    public float FighterEfficiency
    {
        get
        {
            float temp = warshipConfig.Attribute.fighterEfficiency;

            float posAddition = GetPosAttrValue(EnumShipAttrType.FighterEfficiency, temp);
            float adhesiveAddtion = GetSkillAttrAdd(EnumShipAttrType.FighterEfficiency, temp);
            float favorAdd = GetFavorableAtttribute(EnumShipAttrType.FighterEfficiency);
            float buildingAttr = GetBuildingAttrAddOn(EnumShipAttrType.FighterEfficiency);

            int peopleAtrri = GetPeopleForAttri(EnumShipAttrType.FighterEfficiency);

            float originFighterEfficiency = (temp + favorAdd + buildingAttr + posAddition + adhesiveAddtion + peopleAtrri) * GetOverloadPenalty(EnumShipAttrType.FighterEfficiency);
            return float.Parse(originFighterEfficiency.ToString("#0.00"));
        }
    }

    public float BomberEfficiency
    {
        get
        {
            float temp = warshipConfig.Attribute.bomberEfficiency;

            float posAddition = GetPosAttrValue(EnumShipAttrType.BomberEfficiency, temp);
            float adhesiveAddtion = GetSkillAttrAdd(EnumShipAttrType.BomberEfficiency, temp);
            float favorAdd = GetFavorableAtttribute(EnumShipAttrType.BomberEfficiency);
            float buildingAttr = GetBuildingAttrAddOn(EnumShipAttrType.BomberEfficiency);

            int peopleAtrri = GetPeopleForAttri(EnumShipAttrType.BomberEfficiency);

            float originBomberEfficiency = (temp + favorAdd + buildingAttr + posAddition + adhesiveAddtion + peopleAtrri) * GetOverloadPenalty(EnumShipAttrType.BomberEfficiency);
            return float.Parse(originBomberEfficiency.ToString("#0.00"));
        }
    }

    public float TorpedoPlaneEfficiency
    {
        get
        {
            float temp = warshipConfig.Attribute.torpedoPlaneEfficiency;

            float posAddition = GetPosAttrValue(EnumShipAttrType.TorpedoPlaneEfficiency, temp);
            float adhesiveAddtion = GetSkillAttrAdd(EnumShipAttrType.TorpedoPlaneEfficiency, temp);
            float favorAdd = GetFavorableAtttribute(EnumShipAttrType.TorpedoPlaneEfficiency);
            float buildingAttr = GetBuildingAttrAddOn(EnumShipAttrType.TorpedoPlaneEfficiency);

            int peopleAtrri = GetPeopleForAttri(EnumShipAttrType.TorpedoPlaneEfficiency);
            float originTorpedoBomberEfficiency = (temp + favorAdd + buildingAttr + posAddition + adhesiveAddtion + peopleAtrri) * GetOverloadPenalty(EnumShipAttrType.TorpedoPlaneEfficiency);
            return float.Parse(originTorpedoBomberEfficiency.ToString("#0.00"));
        }
    }

    /// <summary>
    /// Has no favour, building or penalty terms. GetOverloadPenalty reads this and ReasonableLoad,
    /// so these two must not apply the penalty themselves, or the getters would call each other
    /// without end.
    /// </summary>
    public uint LoadLimit
    {
        get
        {
            float temp = this.warshipConfig.Attribute.load;
            float posAddition = GetPosAttrValue(EnumShipAttrType.LoadLimit, temp);
            float adhesiveAddtion = GetSkillAttrAdd(EnumShipAttrType.LoadLimit, temp);

            int peopleAtrri = GetPeopleForAttri(EnumShipAttrType.LoadLimit);
            // The float sum is truncated to uint, so 120.8 becomes 120.
            uint result = (uint)(temp + posAddition + adhesiveAddtion + peopleAtrri);
            return result;
        }
    }

    /// <summary>
    /// Same parts as LoadLimit, using the reasonable load attribute. The gap between the two sets
    /// how fast the load penalty grows.
    /// </summary>
    public uint ReasonableLoad
    {
        get
        {
            float temp = warshipConfig.Attribute.reasonable;
            float posAddition = GetPosAttrValue(EnumShipAttrType.LoadReasonable, temp);
            float adhesiveAddtion = GetSkillAttrAdd(EnumShipAttrType.LoadReasonable, temp);

            int peopleAtrri = GetPeopleForAttri(EnumShipAttrType.LoadReasonable);
            return (uint)(temp + posAddition + adhesiveAddtion + peopleAtrri);
        }
    }

    /// <summary>
    /// The result feeds CurrentLoad as the share taken off the raw load, so 0.15 hides 15 percent
    /// of the weight from the equip check.
    /// </summary>
    public float WeaponControl
    {
        get
        {
            float originVal = warshipConfig.Attribute.weaponControl;
            float posAddition = GetPosAttrValue(EnumShipAttrType.WeaponControl, originVal);
            float skillAdd = GetSkillAttrAdd(EnumShipAttrType.WeaponControl, originVal);

            int peopleAtrri = GetPeopleForAttri(EnumShipAttrType.WeaponControl);
            // The base value itself is not added. Only the fitting, skill and advance parts make
            // up weapon control.
            return posAddition + skillAdd + peopleAtrri;
        }
    }


    /// <summary>
    /// GunNum, TorpedoNum and AANum use the same formula and two-decimal rounding as the efficiency
    /// getters.
    /// </summary>
    public float GunNum
    {
        get
        {
            float temp = warshipConfig.Attribute.gunNum;

            float posAddition = GetPosAttrValue(EnumShipAttrType.GunNum, temp);
            float adhesiveAddtion = GetSkillAttrAdd(EnumShipAttrType.GunNum, temp);
            float favorAdd = GetFavorableAtttribute(EnumShipAttrType.GunNum);
            float buildingAttr = GetBuildingAttrAddOn(EnumShipAttrType.GunNum);

            int peopleAtrri = GetPeopleForAttri(EnumShipAttrType.GunNum);

            float originGunNum = (temp + favorAdd + buildingAttr + posAddition + adhesiveAddtion + peopleAtrri) * GetOverloadPenalty(EnumShipAttrType.GunNum);
            return float.Parse(originGunNum.ToString("#0.00"));
        }
    }

    public float TorpedoNum
    {
        get
        {
            float temp = warshipConfig.Attribute.torpedoNum;

            float posAddition = GetPosAttrValue(EnumShipAttrType.TorpedoNum, temp);
            float adhesiveAddtion = GetSkillAttrAdd(EnumShipAttrType.TorpedoNum, temp);
            float favorAdd = GetFavorableAtttribute(EnumShipAttrType.TorpedoNum);
            float buildingAttr = GetBuildingAttrAddOn(EnumShipAttrType.TorpedoNum);

            int peopleAtrri = GetPeopleForAttri(EnumShipAttrType.TorpedoNum);
            float originTorpedoNum = (temp + favorAdd + buildingAttr + posAddition + adhesiveAddtion + peopleAtrri) * GetOverloadPenalty(EnumShipAttrType.TorpedoNum);
            return float.Parse(originTorpedoNum.ToString("#0.00"));
        }
    }

    public float AANum
    {
        get
        {
            float temp = warshipConfig.Attribute.aaNum;

            float posAddition = GetPosAttrValue(EnumShipAttrType.AANum, temp);
            float adhesiveAddtion = GetSkillAttrAdd(EnumShipAttrType.AANum, temp);
            float favorAdd = GetFavorableAtttribute(EnumShipAttrType.AANum);
            float buildingAttr = GetBuildingAttrAddOn(EnumShipAttrType.AANum);

            int peopleAtrri = GetPeopleForAttri(EnumShipAttrType.AANum);

            float originAANum = (temp + favorAdd + buildingAttr + posAddition + adhesiveAddtion + peopleAtrri) * GetOverloadPenalty(EnumShipAttrType.AANum);
            return float.Parse(originAANum.ToString("#0.00"));
        }
    }

    public List<shipAccessories> ShipAccessoriesList
    {
        get { return shipAccess; }
    }

    /// <summary>
    /// Null when no fitting config was found, and GetPosAttrValue then adds no accessory bonus.
    /// </summary>
    public List<AccessoriesSlot> AccessoriesSlotList
    {
        get
        {
            if (warshipFittingConfig != null)
            {
                return warshipFittingConfig.AccessoriesSlotList;
            }
            return null;
        }
    }

    public List<float> FittingSlotAddtion
    {
        get
        {
            return fittingSlotAttrList;
        }
    }

    public List<SkillProfile> SkillList
    {
        get
        {
            return skillList;
        }
    }

    public List<int> SkillSlotList
    {
        get
        {
            return warshipConfig.SlotList;
        }
    }

    /// <summary>
    /// 正在升级技能Id
    /// </summary>
    public int SkillSlotUpID
    {
        get
        {
            return (int)warshipInfo.warshipIdSkillUp;
        }
        set
        {
            warshipInfo.warshipIdSkillUp = (uint)value;
        }
    }

    /// <summary>
    /// 升级持续时间 0=无升级， -1=等研究确认，其他=升级持续时间
    /// </summary>
    public long SkillSlotUpTime
    {
        get
        {
            return warshipInfo.warshipSKillTime;
        }
        set
        {
            warshipInfo.warshipSKillTime = value;
        }
    }

    public long SkillSlotUpTimeMax
    {
        get
        {
            if (SkillSlotUpID > 0)
            {
                int slotLv = GetSkillSlotLevel(SkillSlotUpID);
                SkillUpgradeConfig skillCfg = Singleton<DataCenter>.Instance.GetConfigData<SkillUpgradeConfig>(SkillSlotUpID);
                // The upgrade time is indexed by the current slot level, so level 0 reads the
                // first entry.
                return skillCfg.UpgradeTimeList[slotLv];
            }
            return 0;
        }
    }

    /// <summary>
    /// Becomes true when SetWarshipInfo registers the upgrade timer event, which keeps later
    /// SetWarshipInfo calls from registering another while it stays true.
    /// </summary>
    public bool IsSkillSlotUpping
    {
        get;
        set;
    }

    public List<List<Item>> MaterialsList
    {
        get
        {
            return fittingSlotMaterialsList;
        }
    }

    public byte GetGridStrLv(int pos)
    {
        // pos is 1-based, from 1 to 5, matching InitGridStrLvList.
        return gridStrLvList[pos - 1].slotlv;
    }

    public bool LockState
    {
        get { return warshipInfo.warship_lock; }
        set
        {
            warshipInfo.warship_lock = value;
        }
    }


    public byte PitNum
    {
        get
        {
            return pitNum;
        }
        set
        {
            pitNum = value;
        }
    }

    public byte PvpPitNum
    {
        get
        {
            return pvppitNum;
        }
        set
        {
            pvppitNum = value;
        }
    }

    public uint AttrId
    {
        get
        {
            return warshipConfig.attrId;
        }
    }

    /// <summary>
    /// 属性加成配置表ID
    /// </summary>
    public List<int> SkillUpPropertyList
    {
        get
        {
            return warshipConfig.IntensifyPropertyList;
        }
    }

    public uint CurrentLoad
    {
        get
        {
            // The stored raw load is reduced by weapon control before it is used. Raw 200 with
            // control 0.15 gives weight 0.85 and a result of 170. The weight is rounded to two
            // places first so that float noise does not shift the truncated result.
            double weight = 1 - WeaponControl;
            weight = Math.Round(weight, 2);
            double value = this.currentLoad * weight;
            // The cast truncates toward zero, so 169.9 becomes 169.
            uint a = (uint)value;
            return a;
        }
    }

    /// <summary>
    /// The set of attributes that GetOverloadPenalty scales comes from config. Any attribute
    /// missing from it gets factor 1.
    /// </summary>
    public HashSet<EnumShipAttrType> LoadPenalty
    {
        get
        {
            return this.warshipConfig.Attribute.LoadPenalty;
        }
    }

    public WarshipAttrConfig AtttrConfig
    {
        get
        {
            return warshipConfig.Attribute;
        }
    }

    public bool FavorState
    {
        get { return favStatus; }
        set { favStatus = value; }
    }

    /// <summary>
    /// With limits [10, 50, 100], value 30 picks index 1 and value 100 hits the last-limit rule.
    /// Value 150 matches no band and keeps index 0. Only assignment through this property refreshes
    /// favorableRate.
    /// </summary>
    public float Favorable
    {
        // The getter returns the truncated value, so 42.7 reads as 42.
        get { return (int)favorableValue; }
        set
        {
            favorableValue = value;
            DormFavorConfig dormFavorConfig = Singleton<DataCenter>.Instance.GetConfigData<DormFavorConfig>(ConfigId);
            if (dormFavorConfig != null)
            {
                int rateIndex = 0;
                for (int i = 0; i < dormFavorConfig.HappinessLimitList.Count; i++)
                {
                    // The rate index is the first band whose upper limit is at or above the
                    // truncated favour value. If no band matches, index 0 is kept.
                    if ((int)favorableValue <= dormFavorConfig.HappinessLimitList[i])
                    {
                        rateIndex = i;
                        break;
                    }
                }
                // A value exactly on the last limit is mapped to the last reward rate, whatever
                // index the loop picked.
                if ((int)favorableValue == dormFavorConfig.HappinessLimitList[dormFavorConfig.HappinessLimitList.Count - 1])
                {
                    rateIndex = dormFavorConfig.RewardRateList.Count - 1;
                }

                // RewardRateList is indexed by the band index, so it needs an entry for every
                // index the loop can pick.
                favorableRate = dormFavorConfig.RewardRateList[rateIndex];
                // The attribute map is filled only on the first assignment, while it is still
                // empty. Later favour changes only change favorableRate.
                if (favorableAttributeMap.Count <= 0)
                {
                    for (int i = 0; i < dormFavorConfig.RewardAttrIdList.Count; i++)
                    {
                        int rewardAttrId = dormFavorConfig.RewardAttrIdList[i];
                        float rewardAttrValue = dormFavorConfig.RewardAttrValueList[i];
                        favorableAttributeMap[rewardAttrId] = rewardAttrValue;
                    }
                }
            }
        }
    }

    protected virtual int GetFavorableAtttribute(EnumShipAttrType attrType)
    {
        int value = 0;
        float tempValue = 0;
        favorableAttributeMap.TryGetValue((int)attrType, out tempValue);
        // The table value is truncated before it is multiplied, so 2.7 at rate 3 gives 6, not 8.1.
        value = (int)tempValue * favorableRate;
        return value;
    }
    /// <summary>
    /// Called by the constructor and again whenever a new record arrives. The config id picks the
    /// branch: owned ships get full setup, while the others only get a state from the build time.
    /// </summary>
    public void SetWarshipInfo(warship_info warship_Info)
    {
        // Stored by reference, so later writes through properties change this same record.
        warshipInfo = warship_Info;
        curAmmo = (int)warship_Info.goods;
        curOil = (int)warship_Info.fuel;
        arenaShip = warship_Info.arenaship;

        peopleLevel = warship_Info.upstagelv;
        // A non-zero config id means an owned ship. Otherwise only the build state is read from
        // the build time: positive means building, -1 means awaiting confirmation, 0 means owned.
        if (warship_Info.warshipTid != 0)
        {
            // Assigned through the property setter, which replaces any config cached for an
            // earlier record.
            warshipConfig = Singleton<DataCenter>.Instance.GetConfigData<WarshipConfig>(ConfigId);
            if (warshipConfig != null)
            {
                // Level must be set before the growth value, because GetGrowUpFormulaValue reads
                // Level.
                level = CalculateShipLevel(warshipConfig.expId, warshipInfo.warshipExp);
                formulaValue = GetGrowUpFormulaValue();
                //初始化技能配置。应该放在proto前面
                if (warshipConfig.SkillList != null)
                {
                    // Cleared first so a repeated call rebuilds the list instead of appending
                    // duplicates.
                    skillList.Clear();
                    for (int i = 0; i < warshipConfig.SkillList.Count; i++)
                    {
                        SkillProfile skillProfile = new SkillProfile();
                        skillProfile.SetConfig(warshipConfig.SkillList[i]);
                        // Skill levels are looked up by skill slot id in the server's skill_infos,
                        // and 0 means not learned. The last skill flagged active becomes
                        // ActiveSkill.
                        int skillLv = GetSkillSlotLevel(skillProfile.SkillSlot);
                        skillProfile.Level = skillLv;
                        skillList.Add(skillProfile);
                        if (warshipConfig.SkillList[i].isActive)
                        {
                            ActiveSkill = skillProfile; //目前只有一个主动技能，就先这么搞
                        }
                    }
                }

                // Reset all five slot levels to 0 before applying the server values, so slots the
                // server omits read as level 0.
                InitGridStrLvList();

                // Each server entry overwrites the level of the position with the same pos.
                // SetGridStrLv ignores positions outside 1 to 5.
                if (warship_Info.shipAcsSlotLv.Length > 0)
                {
                    slotlv_info[] gridStrLvInfoArray = warship_Info.shipAcsSlotLv;
                    foreach (slotlv_info gridStrLvInfo in gridStrLvInfoArray)
                    {
                        SetGridStrLv(gridStrLvInfo);
                    }
                }

                //船级配置档实例化
                warshipFittingConfig = Singleton<DataCenter>.Instance.GetConfigData<WarshipFittingConfig>(warshipConfig.materialsInfoId);
                if (warshipFittingConfig != null)
                {
                    // Both parallel lists are cleared together so that they restart in step.
                    fittingSlotMaterialsList.Clear();
                    fittingSlotAttrList.Clear();
                    // At most five fitting slots get materials and parameters. Slots past the
                    // fifth get no entry, so fitting lookups for them would be out of range.
                    for (int i = 0; i < warshipFittingConfig.AccessoriesSlotList.Count; i++)
                    {
                        if (i == 0)
                        {
                            fittingSlotMaterialsList.Add(warshipFittingConfig.MaterialsList1);
                            fittingSlotAttrList.Add(warshipFittingConfig.FittingParameter1);
                        }
                        else if (i == 1)
                        {
                            fittingSlotMaterialsList.Add(warshipFittingConfig.MaterialsList2);
                            fittingSlotAttrList.Add(warshipFittingConfig.FittingParameter2);
                        }
                        else if (i == 2)
                        {
                            fittingSlotMaterialsList.Add(warshipFittingConfig.MaterialsList3);
                            fittingSlotAttrList.Add(warshipFittingConfig.FittingParameter3);
                        }
                        else if (i == 3)
                        {
                            fittingSlotMaterialsList.Add(warshipFittingConfig.MaterialsList4);
                            fittingSlotAttrList.Add(warshipFittingConfig.FittingParameter4);
                        }
                        else if (i == 4)
                        {
                            fittingSlotMaterialsList.Add(warshipFittingConfig.MaterialsList5);
                            fittingSlotAttrList.Add(warshipFittingConfig.FittingParameter5);
                        }
                    }
                }
            }
            else
            {
                UDebug.Log("WarShipConfig is null:" + warship_Info.warshipTid);
                // Without a config the rest of the setup is skipped, and the state stays as it
                // was.
                return;
            }
            //技能升级
            if (!IsSkillSlotUpping && warshipInfo.warshipIdSkillUp > 0)
            {
                // The event gets this profile, a one-second delay and a one-second repeat
                // interval.
                IsSkillSlotUpping = true;
                CharacterSkillUpgradeEvent characterSkillUpgradeEvent = new CharacterSkillUpgradeEvent();
                characterSkillUpgradeEvent.SetParam(this);
                characterSkillUpgradeEvent.RepeatInterval = 1;
                characterSkillUpgradeEvent.DelayTime = 1;
                TimeManager.Instance.AddTimeEvent(characterSkillUpgradeEvent);
            }

            // The state fields are reset here, and the repair, reform and expedition checks below
            // then pick the final self state.
            conditionStatus = warship_Info.conditionStatus;
            CurrentState = EnumWarshipState.Own;
            curOwnShipState = EnumOwnedShipState.None;
            //进化
            currentEvolutionIndex = -1;
            if (RepairTime > 0)
            {
                CurrentSelfState = EnumOwnedShipState.Repairing;
            }
            // Reform is checked after repair, so a reforming ship shows Reforming even if its
            // repair time is also set. A reform time of -1 means waiting for confirmation.
            if (ReformTime > 0)
            {
                CurrentSelfState = EnumOwnedShipState.Reforming;
            }
            else if (ReformTime == -1)
            {
                CurrentSelfState = EnumOwnedShipState.ReformConfirm;
            }
            // Expedition is applied last and overrides the repair and reform states.
            if (warshipInfo.isExpedition)
            {
                curOwnShipState = EnumOwnedShipState.Expedition;
            }

            // Assigning through the property recomputes the favour rate and fills the favour
            // attribute map.
            Favorable = warshipInfo.shipFavorite;
            favStatus = warshipInfo.favStatus;

            // When the record has no accessories array, the previous list is kept as it was.
            if (warshipInfo.warshipAccessories != null)
            {
                if (shipAccess == null)
                {
                    // The list is copied from the server array, and later refreshes reuse the same
                    // list object.
                    shipAccess = new List<shipAccessories>(warshipInfo.warshipAccessories);
                }
                else
                {
                    shipAccess.Clear();
                    for (int i = 0; i < warshipInfo.warshipAccessories.Length; i++)
                    {
                        shipAccess.Add(warshipInfo.warshipAccessories[i]);
                    }
                }
            }

            //初始化武器
            SetWeaponData(warshipInfo);
        }
        else if (warship_Info.warshipBuildTime > 0)
        {
            currentState = EnumWarshipState.Building;
        }
        else if (warship_Info.warshipBuildTime == -1)
        {
            currentState = EnumWarshipState.Confirm;
        }
        else if (warship_Info.warshipBuildTime == 0)
        {
            currentState = EnumWarshipState.Own;
        }
    }

    /// <summary>
    /// Slots missing from the array are left as they are. This method only equips or refreshes the
    /// weapons the server reports.
    /// </summary>
    protected void SetWeaponData(warship_info warship_Info)
    {
        newWeapon_info[] weaponArray = warship_Info.warshipWeapons;
        if (weaponArray != null)
        {
            for (int i = 0; i < weaponArray.Length; i++)
            {
                newWeapon_info newWeaponInfo = weaponArray[i];
                // Null entries and weapon id 0 mark empty slots. The array index is used as the
                // slot index.
                if (newWeaponInfo == null) continue;
                if (newWeaponInfo.weaponid == 0) continue;
                // The profile UserManager returns for the weapon id is used when there is one,
                // otherwise a new one is built from the server entry.
                WeaponProfile weaponProfile = Singleton<UserManager>.Instance.GetWeaponProfileByID(newWeaponInfo.weaponid);
                if (weaponProfile == null)
                {
                    weaponProfile = new WeaponProfile(newWeaponInfo);
                }
                // Weapons without a slot are equipped without a size check, which adds their
                // weight and damage. Weapons that already have a slot only get their data and slot
                // refreshed.
                if (weaponProfile.Slot == null)
                {
                    // The server's bullet count is passed as the plane number. EquipWeapon can
                    // still reject the weapon if the slot index is past the last slot or the free
                    // load is too small.
                    EquipWeapon(i, weaponProfile, false, newWeaponInfo.weaponbullet);
                }
                else
                {
                    weaponProfile.SetInfo(newWeaponInfo);
                    weaponProfile.Slot.SetWeapon(weaponProfile);
                }
                weaponProfile.SkinId = GetWeaponSkin(weaponProfile.Type);
            }
        }
        else
        {
            // No weapon array means nothing is equipped, so the load is reset to 0.
            currentLoad = 0;
        }
    }

    private int GetWeaponSkin(EnumWeaponType type)
    {
        // Weapon types from TorpedoPlane up to, but not including, Bomber take skin slot 3. Types
        // below TorpedoPlane take slot 0. Every other type gets 0.
        if ((int)type >= (int)EnumWeaponType.TorpedoPlane && (int)type < (int)EnumWeaponType.Bomber)
        {
            return WeaponSkinIds[3];
        }
        else if ((int)type < (int)EnumWeaponType.TorpedoPlane)
        {
            return WeaponSkinIds[0];
        }
        return 0;
    }

    /// <summary>
    /// EnumWeaponType.None counts every equipped weapon, and any other type counts only weapons of
    /// that type.
    /// </summary>
    public int GetWeaponNum(EnumWeaponType type)
    {
        int count = 0;
        var lst = GetAllWeapon();
        if (lst == null || lst.Count == 0)
        {
            return count;
        }
        if (type == EnumWeaponType.None)
        {
            return lst.Count;
        }
        for (int i = 0; i < lst.Count; i++)
        {
            //判断类型是否相同
            if (lst[i].Type == type)
            {
                count++;
            }
        }
        return count;
    }

    public void RefreshMaxHp()
    {
        // Computes the cache only while it is still 0. A later change in attributes does not
        // refresh it.
        if (maxHp == 0)
        {
            maxHp = GetMaxHp();
        }
    }

    /// <summary>
    /// Level term example: level 10 with ConstLvHP 0.05 gives 1 + 9 * 0.05 = 1.45, so a base of
    /// 1000 becomes 1450 before the bonus parts are added.
    /// </summary>
    private int GetMaxHp()
    {
        if (warshipConfig == null)
        {
            return 0;
        }
        // In this mode the fixed npvpMaxHp replaces the whole formula.
        if (npvpUse)
        {
            return npvpMaxHp;
        }
        float tempLevel = 1 + (Level - 1) * Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstLvHP").value;

        float originMaxHp = warshipConfig.Attribute.maxHp * (tempLevel);   //Level影响

        int posAddition = (int)GetPosAttrValue(EnumShipAttrType.MaxHp, originMaxHp);  //根据技能加成计算出的 道具加成属性

        int favorAdd = GetFavorableAtttribute(EnumShipAttrType.MaxHp);     //根据属性类型 获取好感度对应的属性值	

        int adhesiveAddtion = GetEnchanceAttrAdd(EnumShipAttrType.MaxHp, CurrentEvolutionLv);  //强化    进化改造  计算出的 属性值

        int skillAddtion = (int)GetSkillAttrAdd(EnumShipAttrType.MaxHp, warshipConfig.Attribute.maxHp);          //技能    计算所有技能类型 对应的属性值
        int buildingAttr = GetBuildingAttrAddOn(EnumShipAttrType.MaxHp);

        int peopleAtrri = GetPeopleForAttri(EnumShipAttrType.MaxHp);
        int originHp = (int)((originMaxHp + favorAdd + buildingAttr + posAddition + adhesiveAddtion + skillAddtion + peopleAtrri) * GetOverloadPenalty(EnumShipAttrType.MaxHp));

        return originHp;
    }

    protected virtual float GetOverloadPenalty(EnumShipAttrType attrType)
    {
        // Only attributes in the config's LoadPenalty set are scaled. Every other attribute gets
        // factor 1.
        if (LoadPenalty.Contains(attrType))
        {
            // Load penalty factor is 1 - clamp(1 - (LoadLimit - load) / (LoadLimit -
            // ReasonableLoad), 0, 0.99). With limit 100, reasonable 60 and load 80, the ratio is
            // 20/40 = 0.5 and the factor is 0.5. Any load at or under the reasonable load gives 1,
            // so there is no penalty. A load equal to the limit hits the 0.99 cap and gives 0.01,
            // so a listed attribute never drops to zero.
            float value2 = 1 - Mathf.Max(Mathf.Min(1 - (LoadLimit - (float)currentLoad) / (LoadLimit - ReasonableLoad), 0.99f), 0);
            return value2;
        }
        return 1;
    }

    /// <summary>
    /// Only the six attribute types in the switch collect anything. Any other type, such as the
    /// efficiency types SetDamageValue asks for, returns 0.
    /// </summary>
    private float GetWeaponAttrValue(EnumShipAttrType attrType)
    {
        float value = 0;
        List<WeaponProfile> weaponList = GetAllWeapon();

        int aircraftCount = 0;
        for (int i = 0; i < weaponList.Count; i++)
        {
            if (weaponList[i] == null)
            {
                continue;
            }
            switch (attrType)
            {
                case EnumShipAttrType.GunPower:
                    value += weaponList[i].GunPower;
                    break;
                case EnumShipAttrType.TorpedoPower:
                    value += weaponList[i].TorpedoPower;
                    break;
                case EnumShipAttrType.AaPower:
                    value += weaponList[i].AAPower;
                    break;
                case EnumShipAttrType.AircraftPower:
                    value += weaponList[i].AircraftPower;
                    aircraftCount++;
                    break;
                case EnumShipAttrType.Hit:
                    value += weaponList[i].Hit;
                    break;
                case EnumShipAttrType.Reload:
                    value += weaponList[i].Reload;
                    break;
            }
        }
        // The sum is divided by the number of non-null weapons counted in the AircraftPower case.
        // That count covers every equipped weapon, not only aircraft.
        if (attrType == EnumShipAttrType.AircraftPower && aircraftCount > 0)       //进入航空设置，舰载机威力加成  计算公式是  武器列表的总值／武器数量
        {
            value = value / aircraftCount;
        }
        return value;
    }

    /// <summary>
    /// Returns only the accessory bonus for one attribute, summed over every fitting slot that
    /// holds an accessory. Slot strengthen levels scale each slot's part.
    /// </summary>
    private float GetPosAttrValue(EnumShipAttrType attrType, float baseValue)
    {
        int attrTypeId = (int)attrType;
        double val = 0;
        double meAdd = 0;
        double meRate = 0;

        if (AccessoriesSlotList != null)
        {
            for (int i = 0; i < AccessoriesSlotList.Count; i++)
            {
                // Slot positions are 1-based, while the loop index is 0-based.
                int curGridStrLv = GetGridStrLv(i + 1);
                // Fitting factor is slotLevel * slot parameter + 1. Slot level 2 with parameter
                // 0.1 gives 1.2, and level 0 gives 1.
                float fittingSlotPer = CalculateFittingAttri(i, curGridStrLv);
                AccessoriesProfile accessoriesProfile = GetShipAccessoriesByPos(i + 1);     //获取配件加成
                if (accessoriesProfile != null)
                {
                    double curAdd = 0;
                    double curRate = 0;
                    for (int g = 0; g < accessoriesProfile.AttriList.Count; g++)   //配件属性列表
                    {
                        AccessAttri accessAttri = accessoriesProfile.AttriList[g];
                        // Entries of type 1 are flat additions. Every other type is a rate applied
                        // to baseValue.
                        if (accessAttri.type == 1)
                        {
                            if (attrTypeId == accessoriesProfile.AttriList[g].suitId)
                            {
                                curAdd += accessoriesProfile.CalculateAttriByID(accessoriesProfile.AttriList[g].type, attrTypeId);
                            }
                        }
                        else
                        {
                            if (attrTypeId == accessoriesProfile.AttriList[g].suitId)
                            {
                                curRate += accessoriesProfile.CalculateAttriByID(accessoriesProfile.AttriList[g].type, attrTypeId);
                            }
                        }
                    }
                    meAdd += curAdd * fittingSlotPer;
                    meRate += curRate * fittingSlotPer;
                }
            }
        }
        // Flat parts and rate parts are each scaled by their slot factor. A flat 10 at factor 1.2
        // plus a rate 0.05 at 1.2 on a base of 400 gives 12 + 24 = 36. The base value itself is
        // not included in the result.
        val = meAdd + baseValue * meRate;
        return (float)val;
    }

    /// <summary>
    /// 获取强化三个主要属性的公式
    /// </summary>
    /// <param name="attrType">目标属性</param>
    /// <returns>属性增量</returns>
    protected virtual int GetEnchanceAttrAdd(EnumShipAttrType attrType, float enhanceLevel)
    {
        if (SkillUpPropertyList == null)
        {
            return 0;
        }
        if (!SkillUpPropertyList.Contains((int)attrType))
        {
            return 0;
        }
        // The strengthen row is looked up by config id, and its ratio scales the enhancement
        // bonus. It must exist, since ratio is read without a null check.
        ShipStrengthenConfig shipStrengthenConfig = Singleton<DataCenter>.Instance.GetConfigData<ShipStrengthenConfig>(WarshipConfigID);
        float k = Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstMaxGrowUp").value;
        float basic = GetAttrConfigProperty(attrType);
        // Enhancement bonus is A * evolution level * strengthen ratio / ConstMaxLevel, where A is
        // the base attribute scaled to max level. It reads CurrentEvolutionLv, not the
        // enhanceLevel argument. Attributes missing from SkillUpPropertyList return 0 before this
        // point.
        float g = GetA(this, (int)attrType) * CurrentEvolutionLv * shipStrengthenConfig.ratio / ConstMaxLevel;
        return (int)g;
    }

    /// <summary>
    /// Works on the profile passed in rather than on this one, reading its base attribute, max
    /// level and per-level coefficient.
    /// </summary>
    public float GetA(WarShipProfile shipProfile, int attrId)
    {
        float curve = shipProfile.GetAttrConfigProperty(shipProfile, attrId);
        float maxL = shipProfile.ConstMaxLevel;
        float k = shipProfile.GetArrtriValue(attrId);

        // A = base * (1 + (maxLevel - 1) * per-level coefficient). Base 100, max level 101 and
        // coefficient 0.02 give 100 * 3 = 300. Attributes with no coefficient in GetArrtriValue
        // keep k = 0, so A equals the base.
        float g = curve * (1 + (maxL - 1) * k);
        return g;
    }
    
    /// <summary>
    /// 获取技能附加值
    /// </summary>
    /// <param name="attrType">属性类型</param>
    /// <param name="attrValue">属性值</param>
    /// <returns>属性增量</returns>
    protected virtual float GetSkillAttrAdd(EnumShipAttrType attrType, float attrValue)
    {
        float value = 0;
        // Ships with no learned skills get no skill bonus.
        if (warshipInfo.skill_infos == null || warshipInfo.skill_infos.Length <= 0)
        {
            return value;
        }

        // The sum runs over the server's skill records, not over skillList, so a skill the server
        // reports counts even before skillList is rebuilt.
        for (int i = 0; i < warshipInfo.skill_infos.Length; i++)
        {
            skill_info tlSkillInfo = warshipInfo.skill_infos[i];

            SkillUpgradeConfig skillUpgradeConfig = Singleton<DataCenter>.Instance.GetConfigData<SkillUpgradeConfig>((int)tlSkillInfo.skillId);
            // Unknown skill ids are logged and skipped rather than stopping the whole sum.
            if (skillUpgradeConfig == null)
            {
                UDebug.LogWarning("SkillUpgradeConfig not found! skillId=" + tlSkillInfo.skillId + " warshipId=" + warshipInfo.warshipTid);
                continue;
            }
            if (skillUpgradeConfig.attrType == (int)attrType)
            {
                int skillLv = tlSkillInfo.skillLv;
                // Value type 0 scales the base attribute by the growth value at the config level
                // and the table entry. Value type 1 adds the table entry as a flat amount.
                if (skillUpgradeConfig.valueType == 0)
                {
                    float formulaValue = GetGrowUpFormulaValue(skillUpgradeConfig.level);   //获取比率 同GrowUpFormula 公式
                    // The table is indexed by skill level minus one, so the stored skill level is
                    // expected to be 1 or more.
                    float attrAdd = (float)skillUpgradeConfig.AttrValueList[skillLv - 1];          //technologyConsumeResultConfig.   AttrValueList  技能对应属性的加值
                    float value2 = attrValue * formulaValue * attrAdd;
                    value += value2;
                }
                else if (skillUpgradeConfig.valueType == 1)
                {
                    float attrAdd = (float)skillUpgradeConfig.AttrValueList[skillLv - 1];          //technologyConsumeResultConfig.   AttrValueList  技能对应属性的加值
                    value += attrAdd;
                }
            }
        }
        return value;
    }

    /// <summary>
    /// Returns the profile of the first accessory at the given position. ShipAccessoriesList must
    /// be set, since it is read without a null check.
    /// </summary>
    private AccessoriesProfile GetShipAccessoriesByPos(int pos)
    {
        for (int i = 0; i < ShipAccessoriesList.Count; i++)
        {
            if (ShipAccessoriesList[i].pos == pos)
            {
                return Singleton<UserManager>.Instance.GetAccesoriesProfile(ShipAccessoriesList[i].acs_id);
            }
        }
        return null;
    }

    /// <summary>
    /// Reads the base attribute from this ship's attribute config row, and gives 0 when the row is
    /// missing.
    /// </summary>
    private float GetAttrConfigProperty(EnumShipAttrType attrType)
    {
        WarshipAttrConfig warshipAttrConfig = Singleton<DataCenter>.Instance.GetConfigData<WarshipAttrConfig>(WarshipConfigID);
        float value = 0;
        if (warshipAttrConfig != null)
        {
            value = warshipAttrConfig.GetAttributeByType(attrType);
        }
        return value;
    }
    //初始化升阶道具方式
    private void InitGridStrLvList()
    {
        // Five positions, numbered 1 to 5, each starting at level 0.
        gridStrLvList.Clear();
        for (int i = 0; i < 5; i++)
        {
            slotlv_info levels = new slotlv_info();
            levels.pos = (ushort)(i + 1);
            levels.slotlv = 0;
            gridStrLvList.Add(levels);
        }
    }

    /// <summary>
    /// Changes only the first entry with the same pos, and a pos outside the list is ignored.
    /// </summary>
    private void SetGridStrLv(slotlv_info slot)
    {
        for (int i = 0; i < gridStrLvList.Count; i++)
        {
            if (gridStrLvList[i].pos == slot.pos)
            {
                gridStrLvList[i].slotlv = slot.slotlv;
                return;
            }
        }
    }

    /// <summary>
    /// 获取船级对应的科技属性值
    /// </summary>
    /// <param name="attr"></param>
    /// <returns></returns>
    protected virtual int GetBuildingAttrAddOn(EnumShipAttrType attr)
    {
        Dictionary<EnumShipAttrType, float> dic = null;
        // These bonuses are shared by every ship of the same unit type, through the static table
        // filled by SetAttrAddon.
        attrAddonDic.TryGetValue(UnitType, out dic);
        if (dic == null)
        {
            return 0;
        }
        float value = 0;
        dic.TryGetValue(attr, out value);
        return (int)value;
    }
    /// <summary>
    /// 更新船级对应的科技属性值
    /// </summary>
    /// <param name="unitType"></param>
    /// <param name="attr"></param>
    /// <param name="value"></param>
    public static void SetAttrAddon(byte unitType, EnumShipAttrType attr, float value)
    {
        Dictionary<EnumShipAttrType, float> dic = null;
        attrAddonDic.TryGetValue(unitType, out dic);
        if (dic == null)
        {
            dic = new Dictionary<EnumShipAttrType, float>();
            attrAddonDic.Add(unitType, dic);
        }
        if (!dic.ContainsKey(attr))
        {
            dic.Add(attr, value);
        }
        else
        {
            dic[attr] = value;
        }
    }

    /// <summary>
    /// HP is refilled to the formula value through MaxHp, which also refreshes the maxHp cache.
    /// With resetState false the self state is kept, for example Repairing.
    /// </summary>
    public void RechargeHp(bool resetState = true)
    {
        CurrentHp = MaxHp;
        CurrentSelfState = resetState ? EnumOwnedShipState.None : CurrentSelfState;
    }

    /// <summary>
    /// Sums planes over every slot, including slots with no weapon.
    /// </summary>
    public int CurrentPlaneNum
    {
        get
        {
            int currentPlaneNum = 0;
            for (int i = 0; i < WeaponSlots.Count; i++)
            {
                currentPlaneNum += WeaponSlots[i].CurrentPlaneNum;
            }
            return currentPlaneNum;
        }
    }

    /// <summary>
    /// Counts garage capacity only for slots that hold a weapon.
    /// </summary>
    public int CurrentShipMaxPlane
    {
        get
        {
            int currentMaxPlane = 0;
            for (int i = 0; i < WeaponSlots.Count; i++)
            {
                if (WeaponSlots[i].Weapon != null)
                {
                    currentMaxPlane += WeaponSlots[i].GarageMax;
                }
            }
            return currentMaxPlane;
        }
    }

    /// <summary>
    /// Config capacity read through the backing field directly.
    /// </summary>
    public int ShipMaxPlane
    {
        get
        {
            return this.config.Attribute.garage;
        }
    }

    /// <summary>
    /// 计算舰船等级
    /// </summary>
    private uint CalculateShipLevel(int expId, int curExp)
    {
        //优化：服务端发等级
        uint level = 0;
        level = (uint)warshipInfo.shiplv;
        return level;
    }

    /// <summary>
    /// Level 0 returns 0, and a level without a WarshipLevelConfig row also returns 0.
    /// </summary>
    public uint GetThisLevelMaxExp(uint level)
    {
        uint exp = 0;
        if (level < 1)
        {
            return 0;
        }

        WarshipLevelConfig warshipLevelConfig = Singleton<DataCenter>.Instance.GetConfigData<WarshipLevelConfig>((int)level);
        if (warshipLevelConfig != null)
        {
            exp = warshipLevelConfig.levelExp;
        }
        return exp;
    }

    /// <summary>
    /// 战力  改成新战力公式
    /// </summary>
    /// <returns></returns>
    public int GetFightingCapacity()
    {
        // Reads the config backing field, so SetWarshipInfo must have loaded it.
        UDebug.Log("船技能战力:" + this.config.name);
        float sum = 0;
        // Combat power is a weighted sum of the ship's figures, with each weight read from its own
        // ConstConfig key.
        sum += this.MaxHp * Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("Consta").value;
        logTest(sum, this.MaxHp, "MaxHp", "Consta");
        sum += this.ArmorPiercing * Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("Constb").value;
        logTest(sum, this.ArmorPiercing, "ArmorPiercing", "Constb");
        sum += this.Armor * Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("Constc").value;
        logTest(sum, this.Armor, "Armor", "Constc");
        sum += this.TorpedoArmorPiercing * Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("Constd").value;
        logTest(sum, this.TorpedoArmorPiercing, "TorpedoArmorPiercing", "Constd");
        sum += this.TorpedoArmor * Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("Conste").value;
        logTest(sum, this.TorpedoArmor, "TorpedoArmor", "Conste");
        sum += this.AircraftPower * Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("Constf").value;
        logTest(sum, this.AircraftPower, "AircraftPower", "Constf");
        sum += this.GunPower * Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("Constg").value;
        logTest(sum, this.GunPower, "GunPower", "Constg");
        sum += this.TorpedoPower * Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("Consth").value;
        logTest(sum, this.TorpedoPower, "TorpedoPower", "Consth");
        sum += this.AntiAirPower * Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("Consti").value;
        logTest(sum, this.AntiAirPower, "AntiAirPower", "Consti");
        sum += this.Hit * Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("Constj").value;
        logTest(sum, this.Hit, "Hit", "Constj");
        sum += this.Dodge * Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("Constk").value;
        logTest(sum, this.Dodge, "Dodge", "Constk");
        sum += this.Reload * Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("Constl").value;
        logTest(sum, this.Reload, "Reload", "Constl");

        sum += this.GunNum * Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("Constm").value;
        logTest(sum, this.GunNum, "GunNum", "Constm");
        sum += this.TorpedoNum * Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("Constn").value;
        logTest(sum, this.TorpedoNum, "TorpedoNum", "Constn");
        sum += this.AANum * Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("Consto").value;
        logTest(sum, this.AANum, "AANum", "Consto");
        sum += this.ReasonableLoad * Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstWeight1").value;
        logTest(sum, this.ReasonableLoad, "ReasonableLoad", "ConstWeight1");
        sum += this.LoadLimit * Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstWeight2").value;
        logTest(sum, this.LoadLimit, "LoadLimit", "ConstWeight2");
        sum += this.MaxSpeed * Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("Constp").value;
        logTest(sum, this.MaxSpeed, "MaxSpeed", "Constp");
        sum += this.Range * Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("Constq").value;
        logTest(sum, this.Range, "Range", "Constq");


        float skillScore = 0;
        foreach (var item in SkillList)
        {
            if (item != null)
            {
                // Only learned skills, level above 0, count, together with the Buff entries in
                // their buff lists.
                if (item.Level > 0)
                {
                    skillScore += item.GetSkillScore();
                    foreach (var per in item.BuffList)
                    {
                        if (per is Buff)
                        {
                            Buff item2 = per as Buff;
                            skillScore += item2.getConfig().GetScoreValue(item2.Level);
                        }
                    }
                }
            }
        }
        UDebug.Log("技能战力:" + skillScore);
        UDebug.Log("总战力:" + (sum + skillScore));
        return (int)(sum + skillScore);
    }
    private void logTest(float attrPower, float attr, string attrName, string constName)
    {
    }
    //算出在次插槽上的加成系数
    public float CalculateFittingAttri(int index, int curGridStrLv)
    {
        float shipFittingNumber = 0;
        int maxLevel = (int)Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstFittingMaxLevel").value;
        float attrInfo = fittingSlotAttrList[index];
        // The per-level rate is applied linearly. Level 3 with parameter 0.05 gives 1.15.
        shipFittingNumber = curGridStrLv * attrInfo + 1;// 每级加成的 比率
        return shipFittingNumber;
    }

    /// <summary>
    /// mIndex picks the material within the slot and defaults to the first. The cost depends only
    /// on the target level, not on the current one.
    /// </summary>
    public float CalculateFittingStrCost(int index, int nextGridNextStrLv, int mIndex = 0)
    {
        float cost = 0;
        int maxLevel = (int)Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstFittingMaxLevel").value;
        float curCost = fittingSlotMaterialsList[index][mIndex].itemcnt;
        // Each strengthen step costs the next level times the base count. Level 3 with base count
        // 5 costs 15.
        cost = nextGridNextStrLv * curCost;
        //宗旨是 每次消耗都是一样的
        return cost;
    }

    /// <summary>
    /// 脱掉所有舰船配件(仅测试用)
    /// </summary>
    public void RemoveAllAccessary()
    {
        for (int i = 0; i < ShipAccessoriesList.Count; i++)
        {
            AccessoriesProfile accPro = Singleton<UserManager>.Instance.GetAccesoriesProfile(ShipAccessoriesList[i].acs_id);
            accPro.FittedShipInstanceID = 0;
        }
    }

    /// <summary>
    /// Returns the level of the first server record with this id, or 0 when there is none.
    /// skill_infos must not be null.
    /// </summary>
    public int GetSkillSlotLevel(int skillSlotId)
    {
        int value = 0;
        skill_info[] skIfoses = warshipInfo.skill_infos;
        foreach (var item in skIfoses)
        {
            if (skillSlotId == item.skillId)
            {
                value = item.skillLv;
                break;
            }
        }
        return value;
    }
    /// <summary>
    /// 增加技能栏
    /// </summary>
    public void AddSkillUpID(int skillSlotId)
    {
        foreach (var item in warshipInfo.skill_infos)
        {
            if (item.skillId == skillSlotId)
            {
                //重复增加
                return;
            }
        }
        skill_info tempSkillInfo = new skill_info();
        // Only the skill currently being upgraded gets its id and level 1. Any other id appends an
        // entry with default values.
        if (SkillSlotUpID == skillSlotId)
        {
            tempSkillInfo.skillId = (uint)skillSlotId;
            tempSkillInfo.skillLv = 1;
        }
        List<skill_info> list = warshipInfo.skill_infos.ToList();
        list.Add(tempSkillInfo);
        warshipInfo.skill_infos = list.ToArray();
    }

    /// <summary>
    /// Only the first matching skill profile and the first matching server record are raised. An id
    /// with no server record raises only the profile.
    /// </summary>
    public void UpSkillLevel(int skillSlotId)
    {
        foreach (var item in skillList)
        {
            if (item.SkillSlot == skillSlotId)
            {
                item.Level += 1;
                break;
            }
        }
        // The level is raised both on the profile list and on the server info, so later level
        // lookups agree.
        foreach (var item in warshipInfo.skill_infos)
        {
            if (skillSlotId == item.skillId)
            {
                item.skillLv += 1;
                break;
            }
        }
    }

    public List<WeaponSlot> WeaponSlots
    {
        get
        {
            if (weaponSlots == null)
            {
                // Slots are created from config once, on first access. Each slot is given this
                // ship as owner and its list position as index.
                weaponSlots = warshipConfig.GetWeaponSlots();
                for (int i = 0; i < weaponSlots.Count; i++)
                {
                    weaponSlots[i].Owner = this;
                    weaponSlots[i].Index = (byte)i;
                }
            }
            return weaponSlots;
        }
    }

    /// <summary>
    /// 给当前最贴切(大小第一个匹配就有害戴)武器槽装备武器
    /// </summary>
    /// <param name="weapon">武器</param>
    /// <returns></returns>
    public virtual bool EquipWeapon(int slotId, WeaponProfile weapon, bool judgeSize = true, int planeNum = -1)
    {
        if (weapon == null)
        {
            return false;
        }
        // Slot ids past the last slot are rejected.
        if (slotId > WeaponSlots.Count - 1)
        {
            return false;
        }
        // The free load is judged against the control-reduced CurrentLoad, while the raw weight is
        // added to currentLoad below.
        if (weapon.Weight > LoadLimit - CurrentLoad)
        {
            return false;
        }
        bool rt = WeaponSlots[slotId].Equip(weapon, judgeSize, planeNum);      //计算大小
        if (rt)
        {
            weapon.Slot = WeaponSlots[slotId];
            // The raw weight is accumulated here. SubWeight takes it back out when a weapon leaves
            // its slot.
            currentLoad += weapon.Weight;
            //炮、鱼雷、防空
            SetDamageValue(weapon, true);
            // A successful equip also passes the weapon to UserManager.AddWeapon.
            Singleton<UserManager>.Instance.AddWeapon(weapon);
        }
        return rt;
    }

    private void FreshAttri(EnumDamageType attri)
    {
        // Only the requested key is zeroed before every equipped weapon is added in again. Callers
        // read only that key afterwards.
        if (weaponDamageDic.ContainsKey(attri))
        {
            weaponDamageDic[attri] = 0;
        }
        // The backing field is used, so slots are never created here. If WeaponSlots was never
        // read, nothing is added.
        if (weaponSlots != null)
        {
            for (int i = 0; i < weaponSlots.Count; i++)
            {
                if (weaponSlots[i].Weapon != null)
                {
                    SetDamageValue(weaponSlots[i].Weapon, true);
                }
            }
        }
    }

    /// <summary>
    /// Example: total efficiency 1.5 and a weapon GunPower of 40 add 60 to the gun key. A weapon
    /// type outside the three case groups leaves total efficiency at 0, so it adds nothing. The
    /// weapon terms call GetWeaponAttrValue with efficiency types, which return 0.
    /// </summary>
    public void SetDamageValue(WeaponProfile weapon, bool isAdd)
    {
        int isActive = 1;
        if (!isAdd)
        {
            isActive = -1;
        }
        float totalEfficiency = 0;
        switch (weapon.Type)
        {
            case EnumWeaponType.Gun:
            case EnumWeaponType.Bomber:
                float EffiACatuse = warshipConfig.Attribute.gunEfficiency;
                float GunPosAddition = GetPosAttrValue(EnumShipAttrType.GunEfficiency, EffiACatuse);
                float GunAdhesiveAddtion = GetEnchanceAttrAdd(EnumShipAttrType.GunEfficiency, CurrentEvolutionLv);
                float GunFavorAdd = GetFavorableAtttribute(EnumShipAttrType.GunEfficiency);
                float GunBuildingAttr = GetBuildingAttrAddOn(EnumShipAttrType.GunEfficiency);
                float GunWeaponValue = GetWeaponAttrValue(EnumShipAttrType.GunEfficiency);
                int GunPeopleAtrri = GetPeopleForAttri(EnumShipAttrType.GunEfficiency);

                float EffiBCatuse = warshipConfig.Attribute.bomberEfficiency;
                float BomberPosAddition = GetPosAttrValue(EnumShipAttrType.BomberEfficiency, EffiBCatuse);
                float BomberAdhesiveAddtion = GetEnchanceAttrAdd(EnumShipAttrType.BomberEfficiency, CurrentEvolutionLv);
                float BomberFavorAdd = GetFavorableAtttribute(EnumShipAttrType.BomberEfficiency);
                float BomberBuildingAttr = GetBuildingAttrAddOn(EnumShipAttrType.BomberEfficiency);
                float BomberWeaponValue = GetWeaponAttrValue(EnumShipAttrType.BomberEfficiency);
                int BomberPeopleAtrri = GetPeopleForAttri(EnumShipAttrType.BomberEfficiency);
                // Gun and bomber weapons both use the combined gun and bomber efficiency, each
                // with all of its bonus parts.
                totalEfficiency = EffiACatuse + GunFavorAdd + GunBuildingAttr+ GunPosAddition+ GunAdhesiveAddtion+ GunWeaponValue+ GunPeopleAtrri +EffiBCatuse + BomberFavorAdd + BomberBuildingAttr + BomberPosAddition + BomberAdhesiveAddtion + BomberWeaponValue + BomberPeopleAtrri; break;
            case EnumWeaponType.Torpedo:
            case EnumWeaponType.TorpedoPlane:
                float EffiECatuse = warshipConfig.Attribute.torpedoEfficiency;
                float TorpedoPosAddition = GetPosAttrValue(EnumShipAttrType.TorpedoEfficiency, EffiECatuse);
                float TorpedoAdhesiveAddtion = GetEnchanceAttrAdd(EnumShipAttrType.TorpedoEfficiency, CurrentEvolutionLv);
                float TorpedoFavorAdd = GetFavorableAtttribute(EnumShipAttrType.TorpedoEfficiency);
                float TorpedoBuildingAttr = GetBuildingAttrAddOn(EnumShipAttrType.TorpedoEfficiency);
                float TorpedoWeaponValue = GetWeaponAttrValue(EnumShipAttrType.TorpedoEfficiency);
                int TorpedoPeopleAtrri = GetPeopleForAttri(EnumShipAttrType.TorpedoEfficiency);

                float EffiFCatuse = warshipConfig.Attribute.torpedoPlaneEfficiency;
                float TorpedoPlanePosAddition = GetPosAttrValue(EnumShipAttrType.TorpedoPlaneEfficiency, EffiFCatuse);
                float TorpedoPlaneAdhesiveAddtion = GetEnchanceAttrAdd(EnumShipAttrType.TorpedoPlaneEfficiency, CurrentEvolutionLv);
                float TorpedoPlaneFavorAdd = GetFavorableAtttribute(EnumShipAttrType.TorpedoPlaneEfficiency);
                float TorpedoPlaneBuildingAttr = GetBuildingAttrAddOn(EnumShipAttrType.TorpedoPlaneEfficiency);
                float TorpedoPlaneWeaponValue = GetWeaponAttrValue(EnumShipAttrType.TorpedoPlaneEfficiency);
                int TorpedoPlanePeopleAtrri = GetPeopleForAttri(EnumShipAttrType.TorpedoPlaneEfficiency);
                totalEfficiency = EffiECatuse + TorpedoFavorAdd + TorpedoBuildingAttr + TorpedoPosAddition+ TorpedoAdhesiveAddtion+ TorpedoWeaponValue+ TorpedoPeopleAtrri+ EffiFCatuse + TorpedoPlaneFavorAdd + TorpedoPlaneBuildingAttr + TorpedoPlanePosAddition + TorpedoPlaneAdhesiveAddtion + TorpedoPlaneWeaponValue + TorpedoPlanePeopleAtrri; break;
            case EnumWeaponType.AA:
            case EnumWeaponType.Fighter:
                float EffiGCatuse = warshipConfig.Attribute.aaEfficiency;
                float AAPosAddition = GetPosAttrValue(EnumShipAttrType.AaEfficiency, EffiGCatuse);
                float AAAdhesiveAddtion = GetEnchanceAttrAdd(EnumShipAttrType.AaEfficiency, CurrentEvolutionLv);
                float AAFavorAdd = GetFavorableAtttribute(EnumShipAttrType.AaEfficiency);
                float AABuildingAttr = GetBuildingAttrAddOn(EnumShipAttrType.AaEfficiency);
                float AAWeaponValue = GetWeaponAttrValue(EnumShipAttrType.AaEfficiency);
                int AAPeopleAtrri = GetPeopleForAttri(EnumShipAttrType.AaEfficiency);

                float EffiHCatuse = warshipConfig.Attribute.fighterEfficiency;
                float FighterPosAddition = GetPosAttrValue(EnumShipAttrType.FighterEfficiency, EffiHCatuse);
                float FighterAdhesiveAddtion = GetEnchanceAttrAdd(EnumShipAttrType.FighterEfficiency, CurrentEvolutionLv);
                float FighterFavorAdd = GetFavorableAtttribute(EnumShipAttrType.FighterEfficiency);
                float FighterBuildingAttr = GetBuildingAttrAddOn(EnumShipAttrType.FighterEfficiency);
                float FighterWeaponValue = GetWeaponAttrValue(EnumShipAttrType.FighterEfficiency);
                int FighterPeopleAtrri = GetPeopleForAttri(EnumShipAttrType.FighterEfficiency);
                totalEfficiency = EffiGCatuse + AAFavorAdd + AABuildingAttr+AAPosAddition+ AAAdhesiveAddtion+ AAWeaponValue+ AAPeopleAtrri + EffiHCatuse + FighterFavorAdd + FighterBuildingAttr+FighterPosAddition+FighterAdhesiveAddtion+FighterWeaponValue+FighterPeopleAtrri; break;
            default:
                break;
        }

        // Each damage type gets total efficiency times the weapon's power of that type. isAdd
        // false passes -1, which subtracts the same amount the weapon added.
        AddToDamageDic(EnumDamageType.Gun, (int)((totalEfficiency) * weapon.GunPower*isActive));
        AddToDamageDic(EnumDamageType.Torpedo, (int)((totalEfficiency) * weapon.TorpedoPower * isActive));
        AddToDamageDic(EnumDamageType.AA, (int)((totalEfficiency) * weapon.AAPower * isActive));
    }

    private void AddToDamageDic(EnumDamageType type, int value)
    {
        // On first use all three keys are created at 0, so the += below never misses a key.
        if (weaponDamageDic.Count == 0)
        {
            weaponDamageDic.Add(EnumDamageType.Gun, 0);
            weaponDamageDic.Add(EnumDamageType.Torpedo, 0);
            weaponDamageDic.Add(EnumDamageType.AA, 0);
        }
        weaponDamageDic[type] += value;
    }

    /// <summary>
    /// Unsigned subtraction, so callers must pass only weight that EquipWeapon added.
    /// </summary>
    public void SubWeight(uint weight)
    {
        currentLoad -= weight;
    }

    /// <summary>
    /// Asks each slot to remove its weapon, creating the slots first if they were never read.
    /// </summary>
    public void RemoveAllWeapon()
    {
        if (this.WeaponSlots != null && this.WeaponSlots.Count > 0)
        {
            for (int i = 0; i < this.WeaponSlots.Count; i++)
            {
                this.WeaponSlots[i].RemoveWeapon();
            }
        }
    }

    /// <summary>
    /// 获取已经装备的武器
    /// </summary>
    /// <returns></returns>
    public List<WeaponProfile> GetAllWeapon()
    {
        List<WeaponProfile> allWeapons = new List<WeaponProfile>();
        for (int i = 0; i < WeaponSlots.Count; i++)
        {
            // The backing field is read after WeaponSlots has created the list in the loop
            // condition.
            if (weaponSlots[i].Weapon != null)
            {
                allWeapons.Add(WeaponSlots[i].Weapon);
            }
        }
        return allWeapons;
    }

    /// <summary>
    /// The first matching attribute entry wins.
    /// </summary>
    protected virtual int GetPeopleForAttri(EnumShipAttrType attr)
    {
        int ret = 0;
        // The advance config key is the config id followed by the advance level padded to two
        // digits. Id 1023 at level 5 gives 102305. Levels of 100 or more add a third digit.
        string strLevel = peopleLevel <= 9 ? "0" + peopleLevel.ToString() : peopleLevel.ToString();

        string keyTemp = warshipConfig.id.ToString() + strLevel;
        int skey = int.Parse(keyTemp);
        WarshipAdvanceConfig warshipAdvanceConfig = Singleton<DataCenter>.Instance.GetConfigData<WarshipAdvanceConfig>(skey);
        // A missing advance row, or no entry for the attribute, gives 0.
        if (warshipAdvanceConfig != null)
        {
            for (int i = 0; i < warshipAdvanceConfig.ArrtiList.Count; i++)
            {
                if (warshipAdvanceConfig.ArrtiList[i].AttriID == (int)attr)
                {
                    ret = warshipAdvanceConfig.ArrtiList[i].AttriValue;
                    break;
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// 获取舰船的属性
    /// </summary>
    /// <param name="attrType">属性类型</param>
    /// <returns>属性的值</returns>
    public float GetAttri(EnumShipAttrType attrType)
    {
        float value = 0f;
        switch (attrType)
        { 
            // This calls GetMaxHp directly, so the maxHp cache is not touched.
            case	EnumShipAttrType.MaxHp:
            value	=	GetMaxHp(); break;
            case	EnumShipAttrType.Armor:
            value	=	Armor;break;
            case	EnumShipAttrType.TorpedoArmor:
            value = TorpedoArmor; break;
            case	EnumShipAttrType.Dodge:
            value=Dodge;break;
            case	EnumShipAttrType.GunPower:
            value = GunPower; break;
            case	EnumShipAttrType.TorpedoPower:
            value = TorpedoPower; break;
            case	EnumShipAttrType.AaPower:
            value = AntiAirPower; break;
            case	EnumShipAttrType.AircraftPower:
            value = AircraftPower; break;
            case	EnumShipAttrType.Hit:
            value = Hit;break;
            case	EnumShipAttrType.Range:
            value = Range;break;
            case	EnumShipAttrType.Ap:
            value = ArmorPiercing; break;
            case	EnumShipAttrType.TorpedoAp:
            value = TorpedoArmorPiercing; break;
            case	EnumShipAttrType.Reload:
            value = Reload; break;
            case	EnumShipAttrType.GunEfficiency:
            value = GunEfficiency;break;
            case	EnumShipAttrType.TorpedoEfficiency:
            value = TorpedoEfficiency; break;
            case	EnumShipAttrType.AaEfficiency:
            value = AaEfficiency; break;
            case	EnumShipAttrType.FighterEfficiency:
            value = FighterEfficiency; break;
            case	EnumShipAttrType.BomberEfficiency:
            value = BomberEfficiency; break;
            case	EnumShipAttrType.TorpedoPlaneEfficiency:
            value = TorpedoPlaneEfficiency; break;
            case	EnumShipAttrType.LoadLimit:
            value = LoadLimit; break;
            case	EnumShipAttrType.LoadReasonable:
            value = ReasonableLoad; break;
            default:
            break;
        }

        return value;
    }

    /// <summary>
    /// 获取属性系数
    /// </summary>
    /// <param name="attrId"></param>
    /// <returns></returns>
    public float GetArrtriValue(int attrId)
    {
        // These are the same per-level constants the combat getters use. GetA uses them to project
        // a base attribute to the maximum level.
        switch ((EnumShipAttrType)attrId)
        {
            case EnumShipAttrType.MaxHp:
                return Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstLvHP").value;
            case EnumShipAttrType.Ap:
                return Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstLvAP").value;
            case EnumShipAttrType.Armor:
                return Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstLvDEF").value;
            case EnumShipAttrType.TorpedoAp:
                return Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstLvTorpedoAP").value;
            case EnumShipAttrType.TorpedoArmor:
                return Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstLvTorpedoDEF").value;
            case EnumShipAttrType.Hit:
                return Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstLvHIT").value;
            case EnumShipAttrType.Dodge:
                return Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstLvAR").value;
        }
        // Attributes without a per-level constant return 0.
        return 0f;
    }

    /// <summary>
    /// Same lookup as the private overload, but for any given profile, which is how GetA calls it.
    /// </summary>
    public float GetAttrConfigProperty(WarShipProfile shipProfile, int attrId)
    {
        WarshipAttrConfig warshipAttrConfig = Singleton<DataCenter>.Instance.GetConfigData<WarshipAttrConfig>(shipProfile.WarshipConfigID);
        float value = 0f;
        // A missing attribute row gives 0.
        if (warshipAttrConfig != null) value = warshipAttrConfig.GetAttributeByType((EnumShipAttrType)attrId);
        return value;
    }
}
