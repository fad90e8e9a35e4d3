/*
 * Holds one construction record and the construction config found through its type id plus its
 * level. SetInfo and LevelUp reload that config, and most properties read combat stats, costs and
 * limits from it. HP, stored resources, timers and position read and write the record instead.
 * HurtRate, the current HP ratio floored at 0.2, scales StoredResource and feeds RepairMaxTime.
 * Once building is done, or after OnBuildDone or LevelUp, the config's attribute add-ons are
 * pushed to WarShipProfile through static calls.
 */
using UnityEngine;
using Game.Config;
using NetProto;
using System.Collections.Generic;
using Game.GridObject;
using Game;
using Game.Battle;

/// <summary>
/// Plain data holder for one build entry: who built it, when, resource cost, star result and its
/// probability.
/// </summary>
public class BuildRecordData {
	public ulong uid;
	public string builderName;
	public long buildTime;
	public int gold;
	public int oil;
	public int steel;
	public int playerIconID;
	public int buildStar;
	public float probability;//概率

}

public class BuildingProfile : IUnitProfile
{
	protected ConstructionConfig mConfig;
	protected Proto.construction_info mConstructionInfo;

    public BuildingProfile(Proto.construction_info info)
	{
		SetInfo(info);
	}

    public BuildingUnitController UnitController { get; set; }

    public ulong InstanceId
    {
        get
        {
            return mConstructionInfo.constructionId;
        }
        // Writes are discarded; the id always comes from the record.
        set
        { }
    }
	//构建物类型+等级
	public int ConfigId{
		get{
			// The level is added to the type id, not appended to it, so consecutive levels map to
			// consecutive config ids. UpgradeTime relies on this by looking up ConfigId + 1.
			return mConstructionInfo.constructionTid + mConstructionInfo.constructionLv;
		}
	}
	public uint BuildType
    {
        get
        {
            return mConfig.typeId;
        }
    }
    public uint ModelId
    {
        get
        {
            return mConfig.figureId;
        }
    }
    public uint StoredResource
    {
        get
        {
            // The stored amount is scaled by HurtRate, which never drops below 0.2. For example,
            // 1000 stored at half HP reads as 500, and at 10% HP it reads as 200.
            return (uint)(mConstructionInfo.constructionStoreRes * HurtRate);
        }
        set
        {
            // The setter clamps to HarvestLimit, so a larger value is stored as the limit.
            if (value > HarvestLimit)
            {
                value = this.HarvestLimit;
            }
            mConstructionInfo.constructionStoreRes = value;
        }
    }

	/*
		防止10100做成可以升级的建筑之类的，
		原来代码里面用的是判断Level == 5 && type==1，
		此处根据用户判断是否10100作判断
	*/
	public bool IsCentr()
	{
		return Type == 10100;
		
	}

	public ushort Type{
		get{
            return this.mConstructionInfo.constructionTid;
		}
	}

	/*
		构建物等级，配表问题：
			对于玩家初始等级是0级的10100中心，配表id应该是1000900，实际情况是1001000，
			因此 所有等级号相关的行为 都要通过 配置的id后两位计算（10100比较特殊除外）
	*/
    public byte Level
    {
        get
        {
			// A nonzero level in the record wins. Only level 0 falls back to the config id.
			if(mConstructionInfo.constructionLv != 0)
                return mConstructionInfo.constructionLv;
			
			byte ret = 0;

			if(mConfig == null)
				return ret;

			// Takes the last two decimal digits of the config id; for example, an id ending in 05
			// gives level 5. A failed parse logs a warning and returns 0.
			string strId = mConfig.id.ToString();
			strId = strId.Substring(strId.Length - 2, 2);
			if(byte.TryParse(strId, out ret) == false){
				UDebug.LogWarning(strId.Substring(strId.Length - 2, strId.Length));
			}

			return ret;
        }
    }
	public Pos GridPos{
		get{
            return new Pos(mConstructionInfo.constructionX, mConstructionInfo.constructionY);
		}
        set
        {
            mConstructionInfo.constructionX = value.X;
            mConstructionInfo.constructionY = value.Y;
        }
	}
    public uint UpgradeLeftTime
    {
        get { return this.mConstructionInfo.constructionUpgradeTime; }
        set
        {
            this.mConstructionInfo.constructionUpgradeTime = value;
        }
    }

    public uint BuildTLeftime
    {
        get
        {
            return this.mConstructionInfo.constructionBuildTime;
        }
        set
        {
            if (value < 0)
            {
                value = 0;
            }
            this.mConstructionInfo.constructionBuildTime = value;
        }
    }
	public void SetInfo(Proto.construction_info info)
    {
        this.mConstructionInfo = info;
        // ConfigId reads mConstructionInfo, so the record must be assigned before this lookup.
        this.mConfig = Singleton<DataCenter>.Instance.GetConfigData<ConstructionConfig>(this.ConfigId);
        // Building add-ons are applied to ships as soon as the record carries no remaining build
        // time; this is skipped when no config is found, since SetShipAttrAddOn reads the
        // config without checking it.
        if (BuildTLeftime <= 0 && this.mConfig != null)
        {
            SetShipAttrAddOn();
        }
        // A missing config only logs. The record stays set and mConfig stays null, so
        // config-backed properties cannot be read afterwards.
        if (this.mConfig == null)
        {
            UDebug.LogWarning ("ConstructionConfig is not exist:"+this.ConfigId);
            return;
        }
    }

    public Proto.construction_info Getconstruction_info()
    {
        return this.mConstructionInfo;
    }

    public int GetWeaponNum(EnumWeaponType type)
    {
        // Returns 1 for every weapon type.
        return 1;
    }



    /// <summary>
    /// 升级完成 战舰添加加成
    /// </summary>
    public void OnBuildDone()
    {
        SetShipAttrAddOn();

    }

    /// <summary>
    /// 奖加成设置到战舰身上
    /// </summary>
    protected virtual void SetShipAttrAddOn()
    {
        // Config type 1 goes to target 1, type 2 to targets 2 and 3, type 3 to target 4, and type
        // 4 to targets 5 and 6. Other types are skipped. Each call is static on WarShipProfile, so
        // it is not tied to any ship instance.
        if (this.mConfig.AttrAddonList == null)
        {
            return;
        }
        for (int i = 0; i < this.mConfig.AttrAddonList.Count; i++)
        {
            AttrAddonData item = this.mConfig.AttrAddonList[i];

            switch (item.Type)
            {
                case 1:
                    WarShipProfile.SetAttrAddon(1, (EnumShipAttrType)item.AttrId, (float)item.Value);
                  break;
                case 2:
                    WarShipProfile.SetAttrAddon(2, (EnumShipAttrType)item.AttrId, (float)item.Value);
                    WarShipProfile.SetAttrAddon(3, (EnumShipAttrType)item.AttrId, (float)item.Value);
                  break;
                case 3:
                    WarShipProfile.SetAttrAddon(4, (EnumShipAttrType)item.AttrId, (float)item.Value);
                  break;
                case 4:
                    WarShipProfile.SetAttrAddon(5, (EnumShipAttrType)item.AttrId, (float)item.Value);
                    WarShipProfile.SetAttrAddon(6, (EnumShipAttrType)item.AttrId, (float)item.Value);
                  break;
            }

        }
    }

    public void LevelUp()
    {
        // MaxHp reads the current config, so the old maximum has to be captured before the level
        // and config change.
        int oldMaxHp = this.MaxHp;
        this.mConstructionInfo.constructionLv++;
        this.mConfig = Singleton<DataCenter>.Instance.GetConfigData<ConstructionConfig>(this.ConfigId);
        // When the next-level config is missing, the method logs and returns before HP or add-ons
        // are touched.
        if (this.mConfig == null)
        {
            UDebug.LogWarning ("ConstructionConfig is not exist");
            return;
        }
        int newMaxHp = this.MaxHp;
        // Current HP grows by the rise in max HP, which keeps the damage already taken. For
        // example, 80/100 moving to a max of 150 becomes 130/150.
        this.CurrentHp += newMaxHp - oldMaxHp;
        SetShipAttrAddOn();
    }

    int GetHpAddon (out byte type)
    {
        int ret = 0;
        type = 0;

        if (mConfig.AttrAddonList != null) {
            for (int i = 0; i < mConfig.AttrAddonList.Count; i++) {
                AttrAddonData item = mConfig.AttrAddonList [i];
                // Takes the first add-on whose attribute id is 101, with its value truncated to
                // int. With no such entry, or no list, both outputs are 0.
                if (item.AttrId == 101) {
                    type = item.Type;
                    ret = (int)item.Value;
                    break;

                }
            }
        }


        return ret;
    }


    public string Description
    {
        get { return mConfig.Des; }
    }

    public List<BuildConsumptionData> BuildConsumption
    {
        get
        {
            return this.mConfig.BuildConsumption;
        }
    }


    public SizeData Size
    {
        get { return this.mConfig.BuildSize; }
    }
    /// <summary>
    /// 建设时间
    /// </summary>
    public uint BuildTime
    {
        get {return this.mConfig.buildTime;}
    }

    public uint UpgradeTime
    {
        get {
            // Returns the next level's build time from config ConfigId + 1, or 0 once Level
            // reaches MaxLevel.
            if(this.Level < MaxLevel)
            {
                ConstructionConfig nextConfig = Singleton<DataCenter>.Instance.GetConfigData<ConstructionConfig>(this.ConfigId + 1);
                return nextConfig.buildTime;
            }
            return 0;
        }
    }

    public BuildConsumptionData ResourceOutput
    {
        get { return mConfig.Resours; }
    }

    public int ResourceLimit
    {
        get { return mConfig.storeLimit; }
    }

    public List<string> Characteristic
    {
        get
        {
            return this.mConfig.BuildCharacteristic;
        }
    }

    public List<ConstructAttDes> ConstructionAttDes
    {
        get
        {
            return this.mConfig.ConstructionAttDes;
        }
    }

    public uint MaxLevel
    {
        get
        {
			return this.mConfig.maxLevel ;
        }
    }

    public uint HarvestLimit
    {
        get
        {
            return mConfig.harvestLimit;
        }
    }

    public float ResPassTime
    {
        get
        {
            // The record keeps milliseconds and this property speaks seconds: 1500 reads as 1.5,
            // and setting 2.25 stores 2250.
            return this.mConstructionInfo.supTime / 1000f;
        }
        set
        {
            this.mConstructionInfo.supTime = (long)(value *1000);
        }
    }

	public EnumBuildClassify Class
	{
		get{return this.mConfig.Class;}
	}

    public int CurrentHp
    {
        get { return this.mConstructionInfo.constructionHp; }
        set
        {
            this.mConstructionInfo.constructionHp = value;
        }
    }

    public int MaxHp
    {
        get
        {
            if (this.mConfig.Attribute == null)
            {
                UDebug.LogWarning ("Attr:"+ this.mConfig.id + " is not exist!");
            }
            return (int)this.mConfig.Attribute.maxHp;
        }
    }
    /// <summary>
    /// 维修最大时间
    /// </summary>
    public uint RepairMaxTime
    {
        get
        {
			float ratio_lv = Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstConstructionLv").value;
			float ratio_hurt = Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstConstructionHp").value;
            // The base repair time times Level raised to one constant, times (1 - HurtRate) raised
            // to another. Because HurtRate is at least 0.2, the damage factor is at most 0.8. For
            // example, repairTime 100, level 2, HP 50% and both exponents 1 give 100 * 2 * 0.5 =
            // 100. The result is truncated and floored at 0.
            float time = this.mConfig.repairTime * Mathf.Pow(this.Level, ratio_lv) * Mathf.Pow(1 - this.HurtRate, ratio_hurt);
            int t = Mathf.Max((int)time, 0);
            return (uint)t;
        }
    }
    // 维修进度
    public uint RepairLeftTime
    {
        get { return this.mConstructionInfo.constructionRequireTime; }
        set
        {
            this.mConstructionInfo.constructionRequireTime = value;
        }
    }
    public float HurtRate
    {
        get
        {
			
            // The HP ratio is floored at 0.2: 30/100 gives 0.3, and 10/100 gives 0.2.
            float ret = 1f * this.CurrentHp / this.MaxHp;
			if(ret > 0.2f)
				return ret;
			return 0.2f;
        }
    }

    public List<BuildConsumptionData> RepairConsumption
    {
        get
        {
            return this.mConfig.RepairConsumption;
        }
    }

	public int FrontId  
	{
		// int.Parse throws a FormatException when the config's frontId string is not a number.
		get{ return int.Parse(this.mConfig.frontId);}
	}

	/// <summary>
	/// The combat stats below come straight from the config's attribute block, and most are
	/// truncated to int. Record HP and level play no part in them.
	/// </summary>
	public int Dodge
	{
		get{ return (int)this.mConfig.Attribute.dodge; }
	}
	public int Armor
	{
		get{ return (int)this.mConfig.Attribute.armor; }
	}
	public int TorpedoArmor
	{
		get{ return (int)this.mConfig.Attribute.torpedoArmor; }
	}
	public int GunPower
	{
		get{ return (int)this.mConfig.Attribute.gunPower; }
	}
	public int TorpedoPower
	{
		get{ return (int)this.mConfig.Attribute.torpedoPower; }
	}
	public int AntiAirPower
	{
		get{ return (int)this.mConfig.Attribute.aaPower; }
	}
	public int  AircraftPower
	{
		get{ return (int)this.mConfig.Attribute.aircraftPower; }
	}
	public int Hit
	{
		get{ return (int)this.mConfig.Attribute.hit; }
	}
	public int Range
	{
		get{ return this.mConfig.Attribute.range; }
	}
	public float Reload
	{
		get{ return this.mConfig.Attribute.reload; }
	}
	
	public List<byte> TargetList
	{
		get{ return this.mConfig.CombatConfig.TargetList; }
	}
	public byte UnitType
	{
		get{ return this.mConfig.CombatConfig.shipType; }
	}
	public float ArmorPiercing
	{
		get{ return this.mConfig.Attribute.ap; }
	}
	public float TorpedoArmorPiercing
	{
		get{ return this.mConfig.Attribute.torpedoAp; }
	}
	public byte Horizon
	{
		get{ return this.mConfig.Attribute.sight; }
	}
	public int FigureID
	{
		get{ return (int)this.mConfig.figureId; }
	}
	public string UnitName
	{
		get{ return this.mConfig.Name; }
	}
	public float GunNum
	{
		get{ return this.mConfig.Attribute.gunNum; }
	}
	public float TorpedoNum
	{
		get{ return this.mConfig.Attribute.torpedoNum; }
	}
	public float AANum
	{
		get{ return this.mConfig.Attribute.aaNum; }
	}
	public float MaxSpeed
	{
		get{ return this.mConfig.Attribute.maxSpeed; }
	}

	public float GunEfficiency
	{
		get{ return this.mConfig.Attribute.gunEfficiency; }
	}

	public float TorpedoEfficiency
	{
		get{ return this.mConfig.Attribute.torpedoEfficiency; }
	}

	public float AaEfficiency
	{
		get{ return this.mConfig.Attribute.aaEfficiency; }
	}

	public float BomberEfficiency
	{
		get{ return this.mConfig.Attribute.bomberEfficiency; }
	}

	public float TorpedoPlaneEfficiency
	{
		get{ return this.mConfig.Attribute.torpedoPlaneEfficiency; }
	}

	public float FighterEfficiency
	{
		get{ return this.mConfig.Attribute.fighterEfficiency; }
	}

	public float Acceleration
	{
		get{ return this.mConfig.Attribute.acceleration; }
	}
	public float MaxQueenSpeed
	{
		// Always 0 for buildings.
		get{ return 0; }
	}
    public WeaponBindData[] WeaponBinds
    {
        get { return this.mConfig.CombatConfig.WeaponBinds; }
    }
}
