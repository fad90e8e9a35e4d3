/*
 * Keeps an editable copy of a warship's weapon loadout with its ship model, so weapons can be
 * swapped and previewed without touching the profile until the changes are applied. The
 * constructor loads the ship model under the given parent and wraps each of the profile's weapon
 * slots in a CacheWeaponSlot, which then shows the weapon the profile currently has there. Change
 * writes the cached weapons back into the profile, Revoke resets the cache from the profile, and
 * ToChangeWarShip reports the differences. Destroy releases the weapons, the ship object and the
 * ship model.
 */
using Game.Config;
using System.Collections.Generic;
using UnityEngine;

public class CacheWarShip
{
    private WarShipProfile warShip;
    private GameObject warShipGO;
    /// <summary>
    /// One entry per profile weapon slot, in profile order, so an entry's index equals its slotId
    /// and is the index Change passes to EquipWeapon.
    /// </summary>
    public List<CacheWeaponSlot> cacheWeaponSlots = new List<CacheWeaponSlot>();
    public CacheWarShip(WarShipProfile warShip, GameObject parent)
    {
        this.warShip = warShip;
        warShipGO = Summoner.AssetManager.LoadGameObjectSync(warShip.ShipSkinHModel);
        warShipGO.transform.parent = parent.transform;
        warShipGO.transform.localPosition = Vector3.zero;
        warShipGO.transform.localEulerAngles = Vector3.zero;
        cacheWeaponSlots.Clear();
        List<WeaponSlot> weaponSlots = warShip.WeaponSlots;
        for (int i = 0; i < weaponSlots.Count; i++)
        {
            CacheWeaponSlot cws = new CacheWeaponSlot(i, weaponSlots[i], warShipGO, warShip);
            cacheWeaponSlots.Add(cws);
        }
        // Each slot is filled from the profile's equipped weapon, so the cache matches the profile
        // until a slot is edited.
        for (int i = 0; i < cacheWeaponSlots.Count; i++)
        {
            cacheWeaponSlots[i].CreateWeapoon(cacheWeaponSlots[i].WeaponSlot.Weapon);
        }
    }

    public WarShipProfile WarShip 
    {
        get 
        {
            return warShip;
        }
    }

    public GameObject WarShipGO 
    {
        get 
        {
            return warShipGO;
        }
    }

    /// <summary>
    /// Filters rather than sorts: it returns a new list of the main or the non-main slots in their
    /// original order.
    /// </summary>
    public List<CacheWeaponSlot> SortCacheWeaponSlots(bool isMain)
    {
        List<CacheWeaponSlot> cacheWeaponSlots = new List<CacheWeaponSlot>();
        for (int i = 0; i < this.cacheWeaponSlots.Count; i++)
        {
            var item = this.cacheWeaponSlots[i];
            if (item.WeaponSlot.IsMain == isMain)
            {
                cacheWeaponSlots.Add(item);
            }
        }
        return cacheWeaponSlots;
    }

    /// <summary>
    /// Compares each cached slot with its profile slot by reference. A different cached weapon is
    /// first detached from whatever slot it reports, then equipped here. A cached slot that is now
    /// empty clears the profile slot. Identical slots are left alone.
    /// </summary>
    public void Change()
    {
        for (int i = 0; i < cacheWeaponSlots.Count; i++)
        {
            var cws = cacheWeaponSlots[i];
            if (cws.WeaponSlot.Weapon != null)
            {
                if (cws.Weapon != null)
                {
                    if (cws.WeaponSlot.Weapon != cws.Weapon)
                    {
                        if (cws.Weapon.Slot != null)
                        {
                            cws.Weapon.Slot.RemoveWeapon();
                        }
                        cws.WeaponSlot.RemoveWeapon();
                        warShip.EquipWeapon(i, cws.Weapon);
                    }
                }
                else
                {
                    cws.WeaponSlot.RemoveWeapon();
                }
            }
            else
            {
                // The profile slot is empty but the cache holds a weapon, possibly one taken from
                // another slot, so it is detached from there before being equipped at index i.
                if(cws.Weapon!=null)
                {
                    if (cws.Weapon.Slot != null)
                    {
                        cws.Weapon.Slot.RemoveWeapon();
                    }
                    warShip.EquipWeapon(i, cws.Weapon);

                }
            }
        }
    }

    /// <summary>
    /// Rebuilds every slot's displayed weapon from the profile, which discards unapplied cache
    /// edits.
    /// </summary>
    public void Revoke()
    {
        for (int i = 0; i < cacheWeaponSlots.Count; i++)
        {
            var s = cacheWeaponSlots[i];
            if(s.WeaponSlot!=null)
            {
                s.CreateWeapoon(s.WeaponSlot.Weapon);
            }
        }
    }

    public bool IsOverWeight()
    {
        float currentWeight = CurrentWeight();
        float loadWeight = warShip.ReasonableLoad;
        // The comparison is strict, so a weight exactly equal to ReasonableLoad is not over the
        // limit.
        if(currentWeight > loadWeight)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Slots for which ToChangeWeaponSlot returns null are left out, so with includeNoChange false
    /// only the changed slots are listed.
    /// </summary>
    public ChangeWarShip ToChangeWarShip(bool includeNoChange = false)
    {
        ChangeWarShip changeWarShip = new ChangeWarShip();
        changeWarShip.warShipId = warShip.InstanceId;
        for (int i = 0; i < cacheWeaponSlots.Count; i++)
        {
            ChangeWeaponSlot changeWeaponSlot = cacheWeaponSlots[i].ToChangeWeaponSlot(includeNoChange);
            if (changeWeaponSlot != null)
            {
                changeWarShip.ChangeWeaponSlots.Add(changeWeaponSlot);
            }
        }
        return changeWarShip;
    }

    public float CurrentWeight()
    {
        // Sums the cached weapons' weights and reduces them by WeaponControl. For example, weights
        // 30 and 45 with WeaponControl 0.25 give 75 × 0.75 = 56.25, which the uint cast truncates
        // to 56.
        float currentWeight = 0.0f;
        for (int i = 0; i < cacheWeaponSlots.Count; i++)
        {
            if(cacheWeaponSlots[i].Weapon!=null)
            {
                currentWeight = currentWeight + cacheWeaponSlots[i].Weapon.Weight;
            }
        }
        float weaponControl =1 - warShip.WeaponControl;
        // The factor is rounded to two decimals before it multiplies the sum.
        double ww = System.Math.Round(weaponControl, 2);
        double reault = currentWeight * ww;
        uint weight = (uint)reault;
        return weight;
    }

    /// <summary>
    /// Slot weapons are torn down first, which unloads their assets, then the ship object is
    /// destroyed and its model unloaded. Because warShip is set to null, methods that read it
    /// cannot be called afterward.
    /// </summary>
    public void Destroy()
    {
        for (int i = 0; i < cacheWeaponSlots.Count; i++)
        {
            cacheWeaponSlots[i].DestroyWeapon();
        }
        cacheWeaponSlots.Clear();
        if (warShipGO!=null)
        {
            GameObject.Destroy(warShipGO);
            warShipGO = null;
        }
        if (warShip!=null)
        {
            Summoner.AssetManager.Unload(warShip.ShipSkinHModel);
            warShip = null;
        }
    }

    /// <summary>
    /// Returns the slot whose first mount has the largest z in the ship's local space, so the first
    /// of any tied slots wins. Index 0 is read up front, so an empty slot list throws.
    /// </summary>
    public CacheWeaponSlot GetTop()
    {
        CacheWeaponSlot top = cacheWeaponSlots[0];
        for (int i = 0; i < cacheWeaponSlots.Count; i++)
        {
            Vector3 v1 = cacheWeaponSlots[i].InsverseTransformPoint();
            if (v1.z > (top.InsverseTransformPoint().z))
            {
                top = cacheWeaponSlots[i];
            }
        }
        return top;
    }

    /// <summary>
    /// Mirror of GetTop that picks the smallest local z instead, with the same tie and empty-list
    /// behavior.
    /// </summary>
    public CacheWeaponSlot GetBotton()
    {
        CacheWeaponSlot botton = cacheWeaponSlots[0];
        for (int i = 0; i < cacheWeaponSlots.Count; i++)
        {
            Vector3 v1 = cacheWeaponSlots[i].InsverseTransformPoint();
            if (v1.z < (botton.InsverseTransformPoint().z))
            {
                botton = cacheWeaponSlots[i];
            }
        }
        return botton;
    }
}
