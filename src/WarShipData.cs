/*
 * Keeps the player's warships as WarShipProfile objects keyed by instance ID, and applies server
 * updates to them. Full records arrive through AddWarShip. Quantity changes come through
 * AddWarShipChange, which either removes a ship or builds a level-1 record from WarshipConfig and
 * ConstConfig. The remaining methods filter the dictionary by state, config or figure ID, or
 * change HP, favorability and resources in place. GetAllWarShipList and GetWarShipListByConfigId
 * share one reused result list. Ships are removed with their weapons and accessories detached,
 * except through RemoveShip.
 */
using System;
using System.Collections.Generic;
using Game.Config;
using NetProto;
using NetProto.Proto;
using UnityEngine;

public class WarShipData
{
    /// <summary>
    /// DicWarShipInfo exposes this dictionary itself, so outside changes bypass the add and remove
    /// rules below.
    /// </summary>
    private Dictionary<ulong, WarShipProfile> m_DicWarShipInfo = new Dictionary<ulong, WarShipProfile>();
    public Dictionary<ulong, WarShipProfile> DicWarShipInfo
    {
        get
        {
            return m_DicWarShipInfo;
        }
    }

    /// <summary>
    /// 刷新状态相同的船的HP
    /// </summary>
    /// <param name="type"></param>
    /// <param name="value"></param>
    public void RefreshShipHp(byte type, int value)
    {
        foreach (var warShip in m_DicWarShipInfo.Values)
        {
            if (warShip.UnitType == type)
            {
                warShip.CurrentHp += value;
            }
        }
    }
    /// <summary>
    /// 舰船数据
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public WarShipProfile GetShipData(ulong id)
    {
        WarShipProfile warShipData = null;
        m_DicWarShipInfo.TryGetValue(id, out warShipData);
        return warShipData;
    }


    /// <summary>
    /// 舰船数据
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public WarShipProfile GetShipData(int id)
    {
        WarShipProfile warShipData = null;
        ulong XID = Convert.ToUInt64(id);
        if (warShipData == null && m_DicWarShipInfo.ContainsKey(XID))
        {
            warShipData = m_DicWarShipInfo[XID];
        }
        return warShipData;
    }

    /// <summary>
    /// 移除船
    /// </summary>
    /// <param name="id"></param>
    public void RemoveShip(ulong id)
    {
        m_DicWarShipInfo.Remove(id);
    }

    /// <summary>
    /// welcome to the jungle new ship man
    /// </summary>
    /// <param name="warShipInfo"></param>
    public void AddWarShip(NetProto.Proto.warship_info warShipInfo)
    {
        WarShipProfile warShip = null;
        m_DicWarShipInfo.TryGetValue(warShipInfo.warshipId, out warShip);
        if (warShip == null)
        {
            // A new ship is added to the dictionary, and the event below carries the new profile
            // for new ships and the existing profile on updates.
            WarShipProfile profile = new WarShipProfile(warShipInfo);
            m_DicWarShipInfo.Add(warShipInfo.warshipId, profile);
            warShip = profile;
        }
        else
        {
            // An existing profile is updated in place, so references to it held elsewhere see the
            // new HP and info.
            warShip.CurrentHp = warShipInfo.warshipDurability;
            warShip.SetWarshipInfo(warShipInfo);
        }
        // AddAutoRepair is sent on both paths, carrying the stored profile and 0.
        Singleton<Game.Event.EventCenter>.Instance.SendEvent(Game.Event.EnumEventType.AddAutoRepair, new Game.Event.GameEvent(warShip, 0));
    }

    /// <summary>
    /// A negative quanity deletes the ship. Any other value builds a new level-1 ship from its
    /// config, but only if its ID is not stored yet.
    /// </summary>
    public void AddWarShipChange(NetProto.Proto.warship_change warship_change)
    {
        // Before the entry is removed, the ship's accessories and weapons are detached so they no
        // longer point at it.
        if (warship_change.quanity < 0)
        {
            if (m_DicWarShipInfo.ContainsKey(warship_change.id))
            {
                var tem = m_DicWarShipInfo[warship_change.id];
                tem.RemoveAllAccessary();
                tem.RemoveAllWeapon();
                m_DicWarShipInfo.Remove(warship_change.id);

            }
        }
        else
        {
            WarshipConfig config = DataCenter.Instance.GetConfigData<WarshipConfig>((int)warship_change.tid);
            warship_info warship = new warship_info();
            warship.warshipId = warship_change.id;
            warship.shiplv = 1;
            // The defaults come from config: full MaxEnergy, the ConstRes supply value, and no
            // accessories or slot levels.
            warship.shipEnergy = (uint)config.MaxEnergy;
            warship.warshipTid = (int)warship_change.tid;
            warship.warshipSupply = (int)DataCenter.Instance.GetConfigData<ConstConfig>("ConstRes".GetHashCode()).value;
            warship.warshipAccessories = new shipAccessories[0];
            warship.warship_lock = warship_change.islock;
            int constMaxlLv = (int)DataCenter.Instance.GetConfigData<ConstConfig>("ConstMaxLevel".GetHashCode()).value;
            // At level 1 CaculateResNum returns the config capacity unchanged, for example 50
            // goods gives 50.
            warship.goods = CaculateResNum(1, constMaxlLv, config.SupplyCapacityNum.goods);
            warship.fuel = CaculateResNum(1, constMaxlLv, config.SupplyCapacityNum.oil);
            warship.shipAcsSlotLv = new slotlv_info[0];
            warship.weaponskin = new int[4];
            // DogShip ships get no skill or weapon array. Every other class gets one level-1 skill
            // from the first SkillList entry and a weapon array sized by GetSlotCount.
            if (config.Class != ShipType.DogShip)
            {
                warship.skill_infos = new skill_info[1];
                warship.skill_infos[0] = new skill_info();
                warship.skill_infos[0].skillLv = 1;
                ShipType type = (ShipType)config.type;
                warship.skill_infos[0].skillId = (uint)config.SkillList[0].skillSlot;
                newWeapon_info[] arms = new newWeapon_info[config.GetSlotCount()];
                if (warship_change.weapon != null)
                {
                    for (int i = 0; i < warship_change.weapon.Length; i++)
                    {
                        shipWeapon_change weapon = warship_change.weapon[i];
                        newWeapon_info setup = new newWeapon_info();
                        setup.weaponid = weapon.weaponid;
                        setup.weapontid = weapon.weapontid;
                        setup.weaponbullet = weapon.bullet;
                        // Weapons are placed by posid, and slots not named in the change stay
                        // null. A posid at or past the slot count throws IndexOutOfRangeException.
                        arms[weapon.posid] = setup;
                    }
                }
                warship.warshipWeapons = arms;
            }

            WarShipProfile work = new WarShipProfile(warship);
            // Only a newly added ship gets RechargeHp(true). For a duplicate ID, the warning is
            // logged and the freshly built profile is discarded.
            if (!m_DicWarShipInfo.ContainsKey(warship_change.id))
            {
                work.RechargeHp(true);
                m_DicWarShipInfo.Add(work.InstanceId, work);
            }
            else
            {
                UDebug.LogWarning("Warship:" + work.InstanceId + " is already exist!");
            }
        }
    }
    //计算物资maxnum
    public uint CaculateResNum(int lv,int constMaxlLv,int supplyCapacity)
    {
        return (uint)(((float)Math.Pow((lv - 1), 1) / (constMaxlLv - 1) * 9 + 1) * supplyCapacity);
    }

    public void AddShipResChange(NetProto.Proto.ship_res_info ship_res_change)
    {
        // Updates for unknown ship IDs are ignored.
        if (m_DicWarShipInfo.ContainsKey(ship_res_change.id))
        {
            m_DicWarShipInfo[ship_res_change.id].CurAmmo = ship_res_change.goods;
            m_DicWarShipInfo[ship_res_change.id].CurOil = ship_res_change.fuel;
        }
    }

    /// <summary>
    /// Both GetAllWarShipList and GetWarShipListByConfigId clear and refill this one list, so a
    /// list returned earlier is overwritten by the next call to either method.
    /// </summary>
    private List<WarShipProfile> tempWarshipList = new List<WarShipProfile>();
    public List<WarShipProfile> GetAllWarShipList()
    {
        tempWarshipList.Clear();
        var it = m_DicWarShipInfo.Values.GetEnumerator();
        while (it.MoveNext())
        {
            tempWarshipList.Add(it.Current);
        }
        it.Dispose();
        return tempWarshipList;
    }

    /// <summary>
    ///  获取战舰数量
    /// </summary>
    /// <returns></returns>
    public int GetAllWarShipNum()
    {
        return m_DicWarShipInfo.Values.Count;
    }


    /// <summary>
    /// 在船只属性发生变化时会刷新其MaxHp(担心有其他属性导致的不刷新问题加上的刷新)
    /// </summary>
    public void RefreshMaxHp()
    {
        var it = m_DicWarShipInfo.Values.GetEnumerator();
        while (it.MoveNext())
        {
            it.Current.RefreshMaxHp();
        }
        it.Dispose();
    }
    /// <summary>
    /// 业务逻辑(两台船可以叠加属性效果，此方法获取某类型所有战舰)
    /// </summary>
    /// <param name="configId"></param>
    /// <returns></returns>
    public List<WarShipProfile> GetWarShipListByConfigId(int configId)
    {
        tempWarshipList.Clear();
        var it = m_DicWarShipInfo.Values.GetEnumerator();
        while (it.MoveNext())
        {
            if (it.Current.ConfigId == configId)
            {
                tempWarshipList.Add(it.Current);
            }
        }
        it.Dispose();
        return tempWarshipList;
    }
    /// <summary>
    /// Returns owned ships whose InstanceId matches none in profiles. profiles and its elements
    /// must be non-null, and each owned ship is checked against the whole array.
    /// </summary>
    public List<WarShipProfile> GetNoFormationProFileToList(WarShipProfile[] profiles)
    {
        List<WarShipProfile> temp = new List<WarShipProfile>();

        foreach (var item in m_DicWarShipInfo.Values)
        {
            if (item.CurrentState == EnumWarshipState.Own)
            {
                bool isFormation = false;
                WarShipProfile[] curArr = profiles;
                for (int i = 0, count = curArr.Length; i < count; i++)
                {
                    WarShipProfile ship = curArr[i];
                    if (item.InstanceId == ship.InstanceId)
                    {
                        isFormation = true;
                    }

                }
                if (!isFormation)
                {
                    temp.Add(item);
                }
            }
        }
        return temp;
    }

    /// <summary>
    /// 获取船只figureId,用于排除重复船只
    /// </summary>
    /// <returns></returns>
    public List<int> GetWarshipConfigIDList()
    {
        List<int> temp = new List<int>();
        int count = m_DicWarShipInfo.Values.Count;
        WarShipProfile[] profiles = new WarShipProfile[count];
        m_DicWarShipInfo.Values.CopyTo(profiles, 0);

        for (int i = 0; i < count; i++)
        {
            if (profiles[i].CurrentState == EnumWarshipState.Own && !temp.Contains(profiles[i].FigureID))
            {
                temp.Add(profiles[i].FigureID);
            }
        }

        return temp;
    }

    //正在建造的
    public List<WarShipProfile> BuildDoingList()
    {
        var profileList = new List<WarShipProfile>();

        foreach (var profile in m_DicWarShipInfo.Values)
        {
            if (profile.CurrentState == EnumWarshipState.Building || profile.CurrentState == EnumWarshipState.Confirm)
            {
                profileList.Add(profile);
            }
        }
        return profileList;
    }

	/// <summary>
	/// Counts only ships in the Own state, unlike GetAllWarShipNum.
	/// </summary>
	public uint GetOwnedShipNum()
	{
		int count = 0;
		var it = m_DicWarShipInfo.Values.GetEnumerator();
		while( it.MoveNext() )
		{
			if( it.Current.CurrentState == EnumWarshipState.Own )
			{
				count++;
			}
		}
		it.Dispose();
		return (uint)count;
	}

    public List<WarShipProfile> GetOwnedShipList()
    {
        List<WarShipProfile> profile = new List<WarShipProfile>();

        var it = m_DicWarShipInfo.Values.GetEnumerator();
        while( it.MoveNext() )
        {
            if( it.Current.CurrentState == EnumWarshipState.Own )
            {
                profile.Add( it.Current );
            }
        }
        it.Dispose();
        return profile;
    }
	/// <summary>
	/// 获取所拥有舰船的所有武器
	/// </summary>
	/// <returns></returns>
	public List<WeaponProfile> GetOwnedAllShipWeapon()
	{
		List<WeaponProfile> weaponAll = new List<WeaponProfile>();
		var it = this.m_DicWarShipInfo.Values.GetEnumerator();

		while(it.MoveNext())
		{
			if(it.Current.CurrentState == EnumWarshipState.Own)
			{
				weaponAll.AddRange(it.Current.GetAllWeapon());
			}
		}

		it.Dispose();
		return weaponAll;
	}

    //刷新是否已经经过canvas首次渲染标识,如果为false那么背景材质会出错
    public void RefeshFavorState()
    {
        // Sets FavorState to false on every stored ship.
        foreach (var item in m_DicWarShipInfo)
        {
            item.Value.FavorState = false;
        }

    }

    /// <summary>
    /// For each item in the message, every ship whose InstanceId equals the item's tid gains its
    /// favorability. If the same tid repeats, the gains add up.
    /// </summary>
    public void RefeshFavorable(ship_favorability favorabilityInfos)
    {
        foreach (var item in favorabilityInfos.item)
        {
            foreach (var profile in m_DicWarShipInfo)
            {
                if (profile.Value.InstanceId == item.tid)
                {
                    profile.Value.Favorable += item.favorability;
                }
            }
        }

    }

    /// <summary>
    /// Adds favorabilityInfo.favorability to every ship whose InstanceId equals
    /// favorabilityInfo.tid.
    /// </summary>
    public void RefeshFavorable(favorability_info favorabilityInfo)
    {
        foreach (var item in m_DicWarShipInfo)
        {
            if (item.Value.InstanceId == favorabilityInfo.tid)
            {
                item.Value.Favorable += favorabilityInfo.favorability;
            }
        }
    }

    /// <summary>
    /// 获取身后跟着幸运号舰船
    /// </summary>
    /// <param name="warshipId"></param>
    public List<WarShipProfile> GetPeoPleActive(long warshipId, ulong selfid)
    {
        // Condition2List from this MiscellaneousConfig entry lists the warship config IDs that may
        // follow.
        MiscellaneousConfig mis = DataCenter.Instance.GetConfigData<MiscellaneousConfig>(45);
        List<WarShipProfile> tempUnitList = new List<WarShipProfile>();
        foreach (var item in m_DicWarShipInfo)
        {
            for (int j = 0; j < mis.Condition2List.Count; j++)
            {
                // Ships of the requested type are left to the same-type rule below.
                if (item.Value.WarshId == mis.Condition2List[j] && item.Value.WarshId != warshipId
                    && DataCenter.Instance.GetConfigData<WarshipConfig>(mis.Condition2List[j]).star >= DataCenter.Instance.GetConfigData<WarshipConfig>((int)warshipId).star)
                {
                    tempUnitList.Add(item.Value);
                }
            }
            if (item.Value.WarshId == warshipId && item.Value.WarshUnId != selfid)
            {
                tempUnitList.Add(item.Value);
            }
        }
        return tempUnitList;
    }

    /// <summary>
    /// IDs not found are skipped. Found ships have their accessories and weapons detached before
    /// removal.
    /// </summary>
    public void RemovePeopleWarsh(List<ulong> IdList)
    {
        for (int i = 0; i < IdList.Count; i++)
        {
            if (m_DicWarShipInfo.ContainsKey(IdList[i]))
            {
                m_DicWarShipInfo[IdList[i]].RemoveAllAccessary();
                m_DicWarShipInfo[IdList[i]].RemoveAllWeapon();
                m_DicWarShipInfo.Remove(IdList[i]);
            }
        }
    }

    /// <summary>
    /// The uint ID is widened to the ulong key. An unknown ship returns 0 rather than throwing.
    /// </summary>
    public float GetAttri(uint unid, EnumShipAttrType attrType)
    {
        if (m_DicWarShipInfo.ContainsKey(unid))
        {
            return m_DicWarShipInfo[unid].GetAttri(attrType);
        }
        return 0;
    }

    /// <summary>
    /// The shared result list is cleared too, so lists returned earlier become empty.
    /// </summary>
    public void Clear()
    {
        m_DicWarShipInfo.Clear();
        tempWarshipList.Clear();
    }
}
