/*
 * Builds the texts and checks for the skill upgrade panel. The description methods fill config
 * format strings with skill, sub-skill, buff and attribute values at a given level.
 * CanUpgradeActive runs ordered checks on the ship and slot: it returns 0 when the upgrade may
 * proceed, or a distinct non-zero code for the first failing check. Trigger text and background
 * sprites come from the CampMediator received in Enter.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Game.Config;
using Game.Battle;
using NetProto;
using Game.Event;
using Game.UI;

/// <summary>
/// 点击技能升级之后打开的面板的控制器
/// </summary>
public class CharacterSkillUpgradePanelController : Controller
{
    /// <summary>
    /// Mediator
    /// </summary>
    private CampMediator mediator = null;

    /// <summary>
    /// UI实例
    /// </summary>
    private CharacterSkillUpgradePanelUI uiInstance;

    public CharacterSkillUpgradePanelController()
    {

    }

    public override void Enter(global::IMediator m)
    {
        base.Enter(m);
        mediator = m as CampMediator;

        uiInstance = CharacterSkillUpgradePanelUI.Instance;
        uiInstance.SetController(this);
    }

    public override void Exit()
    {
        base.Exit();
    }

    /// <summary>
    /// 技能描述
    /// </summary>
    public string GetSkillDes(SkillConfig skillConfig, int level)
    {
        string des = string.Empty;
        // The value is made positive and passed both raw as {0} and times 100 as {1}, so -0.15
        // fills the template with 0.15 and 15.
        float swapValue = Mathf.Abs((float)skillConfig.GetSkillValue(level));
        des = string.Format(skillConfig.DesFormate, swapValue, swapValue * 100);
        return des;
    }

    /// <summary>
    /// 子技能描述
    /// </summary>
    public string GetSubSkillDes(SkillConfig config, int level)
    {
        string des = string.Empty;
        // Sub-skill texts are joined with no separator, and a null SubSkills array gives an empty
        // string.
        for (int i = 0; config.SubSkills != null && i < config.SubSkills.Length; i++)
        {
            if (config.SubSkills != null && config.SubSkills.Length > 0)
            {
                des += GetSkillDes(config.SubSkills[i], level);
            }
        }
        return des;
    }

    /// <summary>
    /// buff描述
    /// </summary>
    public string GetSkillBuffDes(SkillProfile skillProfile, int level)
    {
        string des = string.Empty;
        for (int i = 0; i < skillProfile.BuffList.Count; i++)
        {
            // Entries that are not Buff are skipped. Each template gets the absolute value as {0},
            // that value times 100 as {1}, and the duration at this level as {2}.
            Buff buff = skillProfile.BuffList[i] as Buff;
            if (buff == null)
            {
                continue;
            }
            float swapValue = Mathf.Abs(buff.GetBuffValue(level));
            string tempDes = string.Format(buff.Des, swapValue, swapValue * 100, buff.GetDuration(level));
            des += tempDes;
        }
        return des;
    }

    /// <summary>
    /// 触发描述
    /// </summary>
    public string GetTiggerDes(SkillConfig config, int level)
    {
        return mediator.GetSkillTriggerDes(config, level);
    }

    /// <summary>
    /// 属性描述
    /// </summary>
    public string GetPropertyDes(SkillUpgradeConfig config, int level)
    {
        string des = string.Empty;
        ShipAttrIdConfig pConfig = DataCenter.Instance.GetConfigData<ShipAttrIdConfig>(config.attrType);
        if (config.valueType == 0)
        {
            // level is 1-based, so level 1 reads AttrValueList[0]. Type 0 fills a translated
            // template, reached through TextConfig 1874 and its textTransint, with the slot's
            // required ship level, the attribute name and the value times 100. Type 1 gives the
            // name and the raw value, e.g. "name +50". Any other type returns an empty string.
            double swapValue = config.AttrValueList[level - 1];
            TextConfig getConfig = DataCenter.Instance.GetConfigData<TextConfig>(1874);
            TranslationConfig translationConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(getConfig.textTransint);
            des = translationConfig.text;
            des = string.Format(des, config.level, pConfig.name, swapValue * 100);
        }
        else if (config.valueType == 1)
        {
            double swapValue = config.AttrValueList[level - 1];
            des = string.Format("{0} +{1}", pConfig.name, swapValue);
        }
        return des;
    }

    public int CanUpgradeActive(ulong shipId, int slotId)
    {
        WarShipProfile profile = UserManager.Instance.GetShipData(shipId);
        SkillUpgradeConfig config = DataCenter.Instance.GetConfigData<SkillUpgradeConfig>(slotId);
        int slotLevel = profile.GetSkillSlotLevel(slotId);
        // The first failing check decides the code, in this order: ship level, ship star, slot
        // already at slotMaxLevel, missing materials, an upgrade already in progress, then
        // expedition.
        if (profile.Level < config.level)
        {
            return 1869;
        }
        else if (profile.WarshipStar < config.star)
        {
            return 1870;
        }
        else if (slotLevel >= config.slotMaxLevel)
        {
            return 1871;
        }
        else
        {
            CharacterSkillUpgradeUI.EnumSlotType slotType = (CharacterSkillUpgradeUI.EnumSlotType)config.slotType;
            if (slotType == CharacterSkillUpgradeUI.EnumSlotType.Big || slotType == CharacterSkillUpgradeUI.EnumSlotType.Mid)
            {
                // Costs are indexed by the current slot level, so a level-0 slot reads the first
                // entry, which is the activation cost. Big and Mid slots use their skill's
                // ConsumptionList, Little slots use the config's item lists, and other types skip
                // the cost check.
                SkillProfile skillProfile = profile.SkillList[config.attrType];
                SkillUpgradeConsumption consumption = skillProfile.ConsumptionList[slotLevel];
                int resource = UserManager.Instance.GetResouceAmount(consumption.itemid);
                if (resource < consumption.itemquantity)
                {
                    return 1872;
                }
            }
            else if (slotType == CharacterSkillUpgradeUI.EnumSlotType.Little)
            {
                uint itemID = config.ItemIdList[slotLevel];
                int itemQuantity = config.ItemQuantityList[slotLevel];
                int resource = UserManager.Instance.GetResouceAmount(itemID);
                if (resource < itemQuantity)
                {
                    return 1872;
                }
            }
        }
        // Any pending SkillSlotUpID or remaining SkillSlotUpTime blocks a new upgrade, so a ship
        // runs one slot upgrade at a time.
        if (profile.SkillSlotUpID > 0 || profile.SkillSlotUpTime > 0)
        {
            return 1873;
        }

        if (profile.CurrentSelfState == EnumOwnedShipState.Expedition)
        {
            // Only this check shows its own tip, and the same number serves as both the
            // translation id and the return code.
            TranslationConfig translationConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(67992);
            ShowTipsUI.Instance.ShowTips(translationConfig.text);
            return 67992;
        }

        foreach (int preslotid in config.PreSlotList)
        {
            int lv = profile.GetSkillSlotLevel(preslotid);
            if (lv >= 1)
            {
                return 0;
            }
        }
        return 0;
    }

    public void GetSmallBGSpriteNameByStarts(Image image, int starNum)
    {
        mediator.GetSmallBGSpriteNameByStarts(image, starNum);
    }

}
