/*
 * Wraps one owned weapon by pairing the server record, which supplies the instance id, bullet
 * count and lock flag, with the static WeaponConfig row found by the record's template id, which
 * supplies nearly every other stat. SetInfo is run by the constructor and can be called again to
 * replace both together. BulletConfig prefers a bullet from the equipped skin and falls back to
 * the weapon's own bullet. If no config row matches, an error is logged and mConfig stays null, so
 * the config-backed getters need a found row.
 */
using Game.Config;
using UnityEngine;

public class WeaponProfile
{
    private NetProto.Proto.newWeapon_info mInfo;
    private WeaponConfig mConfig;

    public WeaponProfile(NetProto.Proto.newWeapon_info weapon)
    {
        SetInfo(weapon);
    }

    //装配插槽
    public WeaponSlot Slot { get; set; }
    /// <summary>
    /// Zero means no skin; BulletConfig uses this to decide whether to search skin bullets.
    /// </summary>
    public int SkinId { get; set; }
    public int ConfigId
    {
        get 
        {
            return mConfig.id;
        }
    }
    public ulong InstanceId
    {
        get 
        {
            return mInfo.weaponid;
        }
    }
    public TranslationConfig Name
    {
        get 
        {
            return mConfig.Name;
        }
    }
    public byte Size
    {
        get 
        {
            return mConfig.size;
        }
    }
    public uint Weight
    {
        get 
        {
            return mConfig.load;
        }
    }
    public byte AtkTarget
    {
        get 
        {
            return mConfig.atkTarget;
        }
    }
    public byte PlaneNum
    {
        get 
        {
            // Fixed at 1 for every weapon, with no config or server value read.
            return 1;
        }
    }
    public int BulletNum
    {
        get
        {
            // Comes from the server record, not the config, so SetInfo refreshes it.
            return mInfo.weaponbullet;
        }
    }
    public byte BombNum
    {
        get 
        {
            return mConfig.bombNum;
        }
    }
    public ushort FigureId
    {
        get {
            return mConfig.figureId;
        }
    }
    public float WeaponEffect
    {
        get { return mConfig.weaponEff; }
    }
    public float RangeEffect 
    {
        get { return mConfig.rangeEff; }
    }
    public float FillEffect
    {
        get { return mConfig.fillEff; }
    }
    public float HitEffect
    {
        get { return mConfig.hitEff; }
    }
    /// <summary>
    /// 射速，值越大，射击速度越快
    /// </summary>
    public float FireRate
    {
        get 
        {
            return mConfig.firing;
        }
    }
    /// <summary>
    /// 获取子弹数据配置
    /// </summary>
    public BulletConfig BulletConfig 
    {
        get
        {
            BulletConfig config = null;

            if (SkinId != 0)
            {
                WeaponSkinConfig wsConfig = DataCenter.Instance.GetConfigData<WeaponSkinConfig>(SkinId);
                var items = wsConfig.BulletItemList;
                // Strength is the last decimal digit of the config id, so ConfigId 10234 gives
                // strength 4.
                int strength = ConfigId % 10;
                for (int j = 0; j < items.Count; j++)
                {
                    // An item matches only if type, size and strength all agree; the break keeps
                    // the first match in list order.
                    if ((int)Type == items[j].Type && Size == items[j].Size && strength == items[j].Strength)
                    {
                        config =DataCenter.Instance.GetConfigData<BulletConfig>(items[j].id);
                        break;
                    }
                }
            }

            // Falls back to the weapon's own bullet when there is no skin or no skin item matched.
            if (SkinId == 0 ||  config == null)
            {
                config = DataCenter.Instance.GetConfigData<BulletConfig>(mConfig.bulletId);
            }
            return config;
        }
    }
    /// <summary>
    /// 获取武器类型
    /// </summary>
    public EnumWeaponType Type 
    {
        get
        {
            return mConfig.Type;
        }
    }
    /// <summary>
    /// 获取武器装备分类标签
    /// </summary>
    public int ClassTag
    {
        get
        {
            return mConfig.classTag;
        }
    }
    public bool IsLock {
        get {
            // Read from and written to the server record, so a later SetInfo with a new record
            // replaces the value set here.
            return mInfo.weaponlock;
        }
        set
        {
            mInfo.weaponlock = value;
        }
    }
    /// <summary>
    /// 是否飞机类型(A类武器)
    /// </summary>
    public bool IsAir 
    {
        get 
        {
            // Uses the config's enum Size, which is separate from the byte size returned by the
            // Size property.
            return mConfig.Size == EnumWeaponSize.A;
        }
    }
    /// <summary>
    /// 是否可以分解
    /// </summary>
    public bool DisassemblyAble {
        get {
            // True only while the weapon is not in a slot; IsLock is not checked here.
            return Slot == null;
        }
    } 
    /// <summary>
    /// 获取武器品质
    /// </summary>
    public ushort Quality
    {
        get
        {
            return (ushort)mConfig.quality;
        }
    }
    /// <summary>
    /// 获取装备武器所消耗的道具
    /// </summary>
    public Item[] EquipConsumption
    {
        get
        {
            return mConfig.EquipConsumption;
        }
    }
    /// <summary>
    /// 获取分解武器所返还的道具
    /// </summary>
    public Item[] DismantleItem
    {
        get
        {
            return mConfig.DismantleItem;
        }
    }
    /// <summary>
    /// 炮火攻击力
    /// </summary>
    public float GunPower
    {
        get
        {
            return mConfig.gunPower; 
        }
    }
    /// <summary>
    /// 雷击攻击力
    /// </summary>
    public float TorpedoPower
    {
        get
        {
            return mConfig.torpedoPower;
        }
    }
    /// <summary>
    /// 防空火力
    /// </summary>
    public float AAPower
    {
        get
        {
            return mConfig.aaPower;
        }
    }
    /// <summary>
    /// 航空攻击力
    /// </summary>
    public float AircraftPower
    {
        get
        {
            return mConfig.aircraftPower;
        }
    }
    /// <summary>
    /// 命中
    /// </summary>
    public float Hit 
    {
        get
        {
            return mConfig.hit;
        }
    }
    /// <summary>
    /// 装填 
    /// </summary>
    public float Reload 
    {
        get
        {
            return mConfig.reload;
        }
    }

    //--------------------------method---------------------

    /// <summary>
    /// 服务器WeaponInfo更新
    /// </summary>
    public void SetInfo(NetProto.Proto.newWeapon_info weapon)
    {
        mInfo = weapon;
        // The server template id is cast to int to key the WeaponConfig lookup.
        mConfig =DataCenter.Instance.GetConfigData<WeaponConfig>((int)weapon.weapontid);

        if (mConfig == null)
        {
            Debug.LogError("WeaponConfig表中未找到武器信息：" + weapon.weapontid);
        }
    }

    /// <summary>
    /// 分解武器
    /// </summary>
    public void Disassembly()
    {
        // Only asks UserManager to drop the weapon by instance id; Slot is left as it is.
        UserManager.Instance.RemoveWeapon(InstanceId);
    }
}
