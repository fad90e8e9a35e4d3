/*
 * Models one mounting point on a unit, holding at most one WeaponProfile plus plane counters.
 * Equip runs CanEquip, then Remove, which clears the old weapon's Slot link before the new one is
 * stored; Equip never sets the new weapon's Slot, so callers must do that. RemoveWeapon also takes
 * the weapon's weight and damage off a WarShipProfile owner before clearing. Air slots take only
 * fighter, bomber and torpedo-plane types, and other slots reject exactly those three.
 */
using System;
using Game.Config;
using UnityEngine;

public class WeaponSlot
{
    private WeaponProfile weapon;
    //是否飞机
    private bool isAir;
    //是否主炮
    private bool isMain;
    //尺寸
    private byte size;
    //位置
    private byte pos;

    private int defaultWeaponTId;

    // 可携带的飞机上限
    private int garageMaxNum;

    // 已经装配进去的飞机数
    private int currentPlaneNum;
    private int currentPlaneNumEx;
    private int takeoffPlaneNum;
    private byte index;

    public WeaponSlot(byte p, bool t,bool main, byte s,WeaponProfile w = null, int garageMax = 0)
    {
        isAir = t;
        isMain = main;
        size = s;
        weapon = w;
        pos = p;

        garageMaxNum = garageMax;
    }
    public IUnitProfile Owner
    {
        get;
        set;
    }

    /// <summary>
    /// 配装
    /// </summary>
    /// <returns>是否配装成功</returns>
    public bool Equip(WeaponProfile w, bool judgeSize = true, int planeNum = -1)
    {
        if (!CanEquip(w, judgeSize))
        {
            return false;
        }

        // Clears the previous occupant and its Slot link so it is not left pointing at this slot.
        Remove();

        weapon = w;
        // The default of -1 is stored unchanged when the caller passes no plane count.
        currentPlaneNum = planeNum;
        currentPlaneNumEx = garageMaxNum;

        return true;
    }

    public bool CanEquip(WeaponProfile w, bool judgeSize = true)
    {
        if (w == null)
        {
            return false;
        }
        // A weapon of size 3 is refused by a slot of size 2 unless judgeSize is false; equal sizes
        // pass.
        if (judgeSize && w.Size > size)
        {
            return false;
        }

        if (isAir && 
            (
            w.Type != EnumWeaponType.Fighter &&
            w.Type != EnumWeaponType.Bomber &&
            w.Type != EnumWeaponType.TorpedoPlane))
        {
            return false;
        }

        if (!isAir && 
            (
            w.Type == EnumWeaponType.Fighter ||
            w.Type == EnumWeaponType.Bomber ||
            w.Type == EnumWeaponType.TorpedoPlane))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 在某些强行改变插槽的情况下会用到
    /// </summary>
    public void SetWeapon(WeaponProfile w)
    {
        weapon = w;
        // Skips CanEquip and does not clear the old weapon's Slot link; w.Slot must already be
        // non-null, because its garage maximum is copied from there.
        currentPlaneNum = w.BulletNum;
        currentPlaneNumEx = w.Slot.garageMaxNum;
    }

    /// <summary>
    /// Clear武器，并重置重量和伤害
    /// </summary>
    public void RemoveWeapon()
    {
        if (weapon != null)
        {
            // Only a WarShipProfile owner gets its weight and damage changed; other owners just
            // have the slot cleared.
            if (Owner is WarShipProfile)
            {
                var ship = Owner as WarShipProfile;
                ship.SubWeight(weapon.Weight);
                // This runs before Remove because it needs the weapon, which Remove sets to null.
                ship.SetDamageValue(weapon,false);
            }
            Remove();
        }
    }

    //--------private method------
    private void Remove()
    {
        if (weapon != null)
        {
            weapon.Slot = null;
        }
        weapon = null;
        currentPlaneNum = 0;
        currentPlaneNumEx = 0;
    }

    /// <summary>
    /// 获取当前插槽上的武器
    /// </summary>
    public WeaponProfile Weapon
    {
        get 
        {
            return weapon;
        }
    }
    /// <summary>
    /// 是否飞机插槽
    /// </summary>
    public bool IsAirType
    {
        get
        {
            return isAir;
        }
    }
    /// <summary>
    /// 是否主炮插槽
    /// </summary>
    public bool IsMain
    {
        get
        {
            return isMain;
        }
    }
    /// <summary>
    /// 插槽位置
    /// </summary>
    public byte Pos {
        get {
            return pos;
        }
    }
    /// <summary>
    /// 插槽尺寸
    /// </summary>
    public byte Size
    {
        get
        {
            return size;
        }
    }
    //用于多个相同插槽主炮的子弹发射顺序
    public byte Index
    {
        get { return index; }
        set { index = value; }
    }

    /// <summary>
    /// 插槽上限数目
    /// </summary>
    public int GarageMax
    {
        get { return garageMaxNum; }
        set { garageMaxNum = value; }
    }

    public int CurrentPlaneNum
    {
        get { return currentPlaneNum; }
        set { currentPlaneNum = value; }
    }

    public int CurrentPlaneNumEx
    {
        get { return currentPlaneNumEx; }
        set { currentPlaneNumEx = value; }
    }


    public void ResetPlaneNum()
    {
        // Refills the extra plane counter to the garage maximum without touching CurrentPlaneNum.
        currentPlaneNumEx = garageMaxNum;
    }

    public int TakeOffPlaneNum
    {
        get { return takeoffPlaneNum; }
        set { takeoffPlaneNum = value; }
    }


    public int DefaultWeaponTId
    {
        get { return defaultWeaponTId; }
        set { defaultWeaponTId = value; }
    }
}
