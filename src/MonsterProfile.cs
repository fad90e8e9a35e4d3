/*
 * Builds an enemy ship profile from its monster config instead of player data. The constructor
 * sets ammo and oil to 999, HP to the config maximum and level to 1. It then builds skills and
 * fills each weapon slot that has a configured weapon. The overridden hooks return 0 for building,
 * enhancement, favor, skill and crew bonuses and 1.0 for the overload factor, so none of those
 * bonuses apply. Armor, hit, speed and similar stats read the config directly. Gun, torpedo and
 * anti-air power add the config value to the base result.
 */
using UnityEngine;
using Game.Config;
using NetProto;

public class MonsterProfile : WarShipProfile {
    public MonsterProfile(Proto.warship_info warship_info)
        : base(warship_info)
    {
        // Runs after the base constructor has finished, then replaces the config with the monster
        // config looked up by ConfigId.
        this.warshipInfo = warship_info;
        this.CurAmmo = 999;
        this.CurOil = 999;

        this.warshipConfig = Singleton<DataCenter>.Instance.GetConfigData<MonsterInfoConfig>(this.ConfigId);
        if (this.warshipConfig == null)
        {
            UnityEngine.Debug.LogError("----------MonsterInfoConfig:缺怪:" + ConfigId);
        }
        // Durability starts at the config's maximum HP, so a monster always starts fully repaired.
        warshipInfo.warshipDurability = (int)this.warshipConfig.Attribute.maxHp;
        this.level = 1;
        this.formulaValue = GetGrowUpFormulaValue();
        if (this.warshipConfig.SkillList != null)
        {
            MonsterInfoConfig temp = this.warshipConfig as MonsterInfoConfig;
            for (int i = 0; i < this.warshipConfig.SkillList.Count; i++)
            {
                SkillProfile skill = new SkillProfile();
                skill.SetConfig(this.warshipConfig.SkillList[i]);
                // Skill levels come from SkillLvs by position, and entries without a level get 1.
                // For example, three skills with SkillLvs [4, 2] get levels 4, 2 and 1.
                if (temp.SkillLvs != null && i < temp.SkillLvs.Count)
                {
                    skill.Level = temp.SkillLvs[i];

                }
                else
                {
                    skill.Level = 1;
                }
                this.skillList.Add(skill);
            }
        }
        var ws = WeaponSlots;
        for (int i = 0; i < ws.Count; i++)
        {
            // A slot whose configured weapon id is 0 stays empty. Every other slot gets a new
            // weapon record filled to that slot's GarageMax.
            int config_id = this.warshipConfig.GetWeaponConfigIdAtSlot(i);
            if (config_id == 0)
                continue;

            Proto.newWeapon_info tmp_weapon_24 = new Proto.newWeapon_info();
            tmp_weapon_24.weapontid = (uint)config_id;
            tmp_weapon_24.weaponbullet = ws[i].GarageMax;
            WeaponProfile weapon = new WeaponProfile(tmp_weapon_24);
            EquipWeapon(i, weapon);
        }
    }

    protected override int GetBuildingAttrAddOn(EnumShipAttrType attr)
    {
        return 0;
    }

    protected override int GetEnchanceAttrAdd(EnumShipAttrType attrType, float enhanceLevel)
    {
        return 0;
    }

    protected override int GetFavorableAtttribute(EnumShipAttrType attrType)
    {
        return 0;
    }

    protected override float GetSkillAttrAdd(EnumShipAttrType attrType, float attrValue)
    {
        return 0;
    }

    protected override float GetOverloadPenalty(EnumShipAttrType attrType)
    {
        return 1.0f;
    }

    protected override int GetPeopleForAttri(EnumShipAttrType attr)
    {
        return 0;
    }
    public override int GunPower
    {
        // Gun, torpedo and anti-air power add the config value to the base result. Aircraft power
        // and the stats below use the config value alone.
        get { return (int)(warshipConfig.Attribute.gunPower + base.GunPower); }
    }
    public override int TorpedoPower
    {
        get { return (int)(warshipConfig.Attribute.torpedoPower + base.TorpedoPower); }
    }
    public override int AntiAirPower
    {
        get { return (int)(warshipConfig.Attribute.aaPower + base.AntiAirPower); }
    }
    public override int AircraftPower
    {
        get { return  (int)warshipConfig.Attribute.aircraftPower; }
    }

    public override bool EquipWeapon(int slotId, WeaponProfile weapon, bool judgeSize = true, int planeNum = -1)
    {
        // The weapon is placed without any size check; judgeSize and planeNum are ignored, and the
        // method always returns true.
        weapon.Slot = this.WeaponSlots[slotId];
        this.WeaponSlots[slotId].SetWeapon(weapon);
        return true;
    }

    public override int Armor
    {
        get { return (int)warshipConfig.Attribute.armor; }
    }
    public override int TorpedoArmor
    {
        get { return (int)warshipConfig.Attribute.torpedoArmor; }
    }
    public override float ArmorPiercing
    {
        // The int cast drops the fraction before the value goes back out as a float, so 1.7
        // becomes 1. Reload does the same.
        get { return (int)warshipConfig.Attribute.ap; }
    }
    public override float TorpedoArmorPiercing
    {
        get { return (int)warshipConfig.Attribute.torpedoAp; }
    }
    public override int Hit
    {
        get { return (int)warshipConfig.Attribute.hit; }
    }
    public override int Dodge
    {
        get { return (int)warshipConfig.Attribute.dodge; }
    }

    public override int Range
    {
        get { return warshipConfig.Attribute.range; }
    }
    public override float Reload
    {
        get { return (int)warshipConfig.Attribute.reload; }
    }
    public override byte Horizon
    {
        get { return warshipConfig.Attribute.sight; }
    }
    public override float MaxSpeed
    {
        get
        {
            return warshipConfig.Attribute.maxSpeed;
        }
    }
    public override float Acceleration
    {
        get
        {
            return warshipConfig.Attribute.acceleration;
        }
    }
    public override float MaxQueenSpeed
    {
        get
        {
            // For monsters this maximum reads the config's steer value.
            return warshipConfig.Attribute.steer;
        }
    }
    public override int MaxHp
    {
        get { return (int)warshipConfig.Attribute.maxHp; }
    }
}
