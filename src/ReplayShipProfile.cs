/*
 * Builds a ship profile for replay from a recorded warship record. Ammo and oil are set to 999 and
 * level to 1, and the warship config is found by ConfigId. Skills are rebuilt with levels taken
 * from their slots, and weapons come from the record. Four bonus hooks return 0, so building,
 * enhancement, favor and skill bonuses do not apply.
 */
using UnityEngine;
using NetProto;
using Game.Config;
using Game;

public class ReplayShipProfile : WarShipProfile
{
    public ReplayShipProfile(Proto.warship_info warship_info) : base(warship_info)
    {
        warshipInfo = warship_info;
		this.CurAmmo = 999;
		this.CurOil = 999;


        warshipConfig = Singleton<DataCenter>.Instance.GetConfigData<WarshipConfig>(this.ConfigId);

        this.level = 1;

        if (warshipConfig.SkillList != null)
        {
            // Cleared first so the list holds only the skills rebuilt here.
            skillList.Clear();
            for (int i = 0; i < warshipConfig.SkillList.Count; i++)
            {
                SkillProfile skill = new SkillProfile();
                skill.SetConfig(warshipConfig.SkillList[i]);
				// Each skill's level comes from GetSkillSlotLevel for that skill's slot.
				int lv = GetSkillSlotLevel(skill.SkillSlot);
				skill.Level = lv;

                skillList.Add(skill);
            }
        }
        SetWeaponData(warshipInfo);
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
		

}
