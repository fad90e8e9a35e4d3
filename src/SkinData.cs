/*
 * Keeps the owned girl, ship and weapon skins in three dictionaries keyed by skin ID. The Get
 * properties expose the dictionaries themselves, so callers see later additions and can change
 * them.
 */
using System.Collections.Generic;
using NetProto.Proto;
using UnityEngine;

public class SkinData
{
    private Dictionary<uint, skin_info> girlSkinDic = new Dictionary<uint, skin_info>();
    private Dictionary<uint, skin_info> shipSkinDic = new Dictionary<uint, skin_info>();
    private Dictionary<uint, skin_info> weaponSkinDic = new Dictionary<uint, skin_info>();
    public Dictionary<uint, skin_info> GetGirlSkinDic
    {
        get
        {
            return girlSkinDic;
        }
    }
    public Dictionary<uint, skin_info> GetShipSkinDic
    {
        get
        {
            return shipSkinDic;
        }
    }
    public Dictionary<uint, skin_info> GetWeaponSkinDic
    {
        get
        {
            return weaponSkinDic;
        }
    }

    public SkinData()
    {
    }

    /// <summary>
    /// A repeat ID increases the stored entry's num by one and ignores the num carried by info. A
    /// new ID stores the info object that was passed in, so later changes the caller makes to it
    /// show up here.
    /// </summary>
    public void AddGirlSkin(skin_info info)
    {
        if (girlSkinDic.ContainsKey(info.id))
        {
            girlSkinDic[info.id].num++;
        }
        else
        {
            skin_info skin_Info = new skin_info();
            skin_Info = info;
            girlSkinDic.Add(info.id, skin_Info);
        }
    }
    /// <summary>
    /// Follows the same add-or-increment rule as AddGirlSkin, applied to ship skins.
    /// </summary>
    public void AddShipSkin(skin_info info)
    {
        if (shipSkinDic.ContainsKey(info.id))
        {
            shipSkinDic[info.id].num++;
        }
        else
        {
            skin_info skin_Info = new skin_info();
            skin_Info = info;
            shipSkinDic.Add(info.id, skin_Info);
        }
    }
    /// <summary>
    /// Follows the same add-or-increment rule as AddGirlSkin, applied to weapon skins.
    /// </summary>
    public void AddWeaponSkin(skin_info info)
    {
        if (weaponSkinDic.ContainsKey(info.id))
        {
            weaponSkinDic[info.id].num++;
        }
        else
        {
            skin_info skin_Info = new skin_info();
            skin_Info = info;
            weaponSkinDic.Add(info.id, skin_Info);
        }
    }
}
