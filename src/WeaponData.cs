/*
 * Stores weapon profiles keyed by instance ID, built from server newWeapon_info records or added
 * as existing profiles. Queries return new lists filtered by ship slot or config ID.
 * IsWeaponOverLimit compares the unequipped count with the Constweaponbag config value.
 */
using System.Collections.Generic;
using Game.Config;
using NetProto;


public class WeaponData
{
    private Dictionary<ulong, WeaponProfile> mDicWeaponInfo = new Dictionary<ulong, WeaponProfile>();

    public void AddWeapons(NetProto.Proto.newWeapon_info[] weaponInfos)
    {
        // weaponInfos must be non-null; each entry goes through the single-record add-or-update
        // path.
        for (int i = 0; i < weaponInfos.Length; i++)
        {
            AddWeapon(weaponInfos[i]);
        }
    }

    public void AddWeapon(NetProto.Proto.newWeapon_info weaponInfo)
    {
        // A known weaponid updates the stored profile in place with SetInfo. Otherwise a new
        // profile is stored under its own InstanceId.
        if (mDicWeaponInfo.ContainsKey(weaponInfo.weaponid))
        {
            mDicWeaponInfo[weaponInfo.weaponid].SetInfo(weaponInfo);
        }
        else
        {
            WeaponProfile profile = new WeaponProfile(weaponInfo);
            mDicWeaponInfo.Add(profile.InstanceId, profile);
        }
    }

    public void AddWeapon(WeaponProfile weapon)
    {
        // Unlike the info overload, this replaces the stored object with the given profile.
        if (!mDicWeaponInfo.ContainsKey(weapon.InstanceId))
        {
            mDicWeaponInfo.Add(weapon.InstanceId, weapon);
        }
        else
        {
            mDicWeaponInfo[weapon.InstanceId] = weapon;
        }
    }

    /// <summary>
    /// A missing ID does nothing.
    /// </summary>
    public void RemoveWeapon(ulong id)
    {
        mDicWeaponInfo.Remove(id);
    }

    public WeaponProfile GetWeaponProfileByID(ulong id)
    {
        WeaponProfile profile = null;
        mDicWeaponInfo.TryGetValue(id, out profile);
        return profile;
    }

    public List<WeaponProfile> GetWeaponProfileList()
    {
        List<WeaponProfile> weaponProfileList = new List<WeaponProfile>();
        var it = mDicWeaponInfo.Values.GetEnumerator();

        while (it.MoveNext())
        {
            weaponProfileList.Add(it.Current);
        }

        it.Dispose();
        return weaponProfileList;
    }

    /// <summary>
    /// 获取背包中不在舰船上的装备列表
    /// </summary>
    /// <returns></returns>
    public List<WeaponProfile> GetWeaponProfileListNotOnShip()
    {
        List<WeaponProfile> weaponProfileList = new List<WeaponProfile>();
        var it = mDicWeaponInfo.Values.GetEnumerator();

        while (it.MoveNext())
        {
            // A null Slot marks a weapon that is not fitted to any ship.
            if (it.Current.Slot == null)
            {
                weaponProfileList.Add(it.Current);
            }
        }
        it.Dispose();
        return weaponProfileList;
    }

	public bool IsWeaponOverLimit()
	{
		var weapons = this.GetWeaponProfileListNotOnShip();
		var config = DataCenter.Instance.GetConfigData<ConstConfig>("Constweaponbag");
		// Reaching the limit counts as over: with a limit of 200, exactly 200 unequipped weapons
		// returns true.
		return weapons.Count >= config.value;
	}

    /// <summary>
    /// Matches on ConfigId and returns a new list each call.
    /// </summary>
    public List<WeaponProfile> GetWeaponProfileListByID(int id)
    {
        List<WeaponProfile> weaponProfileList = new List<WeaponProfile>();
        var it = mDicWeaponInfo.Values.GetEnumerator();
        while (it.MoveNext())
        {
            if (it.Current.ConfigId == id)
            {
                weaponProfileList.Add(it.Current);
            }
        }
        return weaponProfileList;
    }

    public void Clear()
    {
        mDicWeaponInfo.Clear();
    }
}
