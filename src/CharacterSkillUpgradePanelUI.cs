/*
 * Shows a panel for activating or upgrading one skill slot of a ship, picking one of three child
 * layouts ("active", "upgrade", "max") by comparing the slot's current level with the slot
 * config's maximum. ShowPanel stores the ship, slot and callback, loads the ship profile and slot
 * config, and picks a root transform. SetDetail, SetNextDetail and SetConsume all resolve their
 * widget paths under that root, so ShowPanel must run before them. SetConsume records the cost
 * item id, which the press-and-hold tip on the cost icon later reads. The affirm button asks the
 * controller whether the step may proceed, runs the callback and hides the panel on code 0, and
 * otherwise shows a tip for most codes.
 */
using Game.Config;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Game.UI;

public class CharacterSkillUpgradePanelUI : UIBase<CharacterSkillUpgradePanelUI>
{
    /// <summary>
    /// Assigned by SetController; supplies the description strings, the frame sprite for item
    /// quality and the upgrade check.
    /// </summary>
    private CharacterSkillUpgradePanelController controller;

    /// <summary>
    /// Optional; invoked only from OnClickAffirmButton when the controller's check returns 0, just
    /// before the panel hides.
    /// </summary>
    private Action callbackFun;

    /// <summary>
    /// One of the three layout containers, chosen in ShowPanel; the same relative paths such as
    /// "detail/..." and "consume/..." are looked up under whichever layout is active.
    /// </summary>
    private Transform rootTrans;

    private WarShipProfile warShipProfile;

    private SkillUpgradeConfig skillUpgradeConfig;

    /// <summary>
    /// Kept so the affirm button can re-run the controller check for the ship and slot shown.
    /// </summary>
    private ulong shipId;

    private int slotId;

    /// <summary>
    /// Item id of the cost currently displayed, read by ItemBtnDown; only refreshed when SetConsume
    /// runs, which the max layout does not call.
    /// </summary>
    private int Itemid;

    public override string ComponentName
    {
        get
        {
            return "CharacterSkillUpgradePanelUI";
        }
    }

    protected override string ComponentPath
    {
        get
        {
            return "CharacterSkillUpgradePanelUI";
        }
    }

    public override EnumUIType ComponentType
    {
        get
        {
            return EnumUIType.Camp;
        }
    }

    public override void SetController(Controller c)
    {
        // The "as" cast leaves the field null if the controller is of another type.
        this.controller = (c as CharacterSkillUpgradePanelController);
    }

    /// <summary>
    /// The active and upgrade layouts each get an affirm and a cancel button bound to the same two
    /// handlers; the max layout gets only a cancel button, so no affirm action exists at max level.
    /// </summary>
    protected override void OnLoad()
    {
        GameObject affirmButton = base.GetUIObject("active/affirmButton");
        EventTriggerListener.Get(affirmButton).onClick = new EventTriggerListener.VoidDelegate(this.OnClickAffirmButton);
        GameObject cancelButton = base.GetUIObject("active/cancelButton");
        EventTriggerListener.Get(cancelButton).onClick = new EventTriggerListener.VoidDelegate(this.OnClickCancelButton);
        affirmButton = base.GetUIObject("upgrade/affirmButton");
        EventTriggerListener.Get(affirmButton).onClick = new EventTriggerListener.VoidDelegate(this.OnClickAffirmButton);
        cancelButton = base.GetUIObject("upgrade/cancelButton");
        EventTriggerListener.Get(cancelButton).onClick = new EventTriggerListener.VoidDelegate(this.OnClickCancelButton);
        cancelButton = base.GetUIObject("max/cancelButton");
        EventTriggerListener.Get(cancelButton).onClick = new EventTriggerListener.VoidDelegate(this.OnClickCancelButton);
    }

    /// <summary>
    /// Hides all three layouts; ShowPanel calls SetVisible before activating exactly one of them
    /// for the current level.
    /// </summary>
    protected override void OnVisible()
    {
        base.GetUIObject("active").SetActive(false);
        base.GetUIObject("upgrade").SetActive(false);
        base.GetUIObject("max").SetActive(false);
    }

    /// <summary>
    /// Level 0 or below picks "active", 1 up to slotMaxLevel-1 picks "upgrade" with a next-level
    /// preview, and slotMaxLevel or above picks "max" with details only. Example: with slotMaxLevel
    /// 5, level 3 opens "upgrade" and level 5 opens "max".
    /// </summary>
    public void ShowPanel(ulong shipId, int slotId, Action callbackFun = null)
    {
        base.SetVisible(true, 0);
        this.shipId = shipId;
        this.slotId = slotId;
        this.callbackFun = callbackFun;
        // The profile and the config keyed by slotId must be loaded before the level is read and
        // before any Set method runs, since those methods use both fields.
        this.warShipProfile = Singleton<UserManager>.Instance.GetShipData(shipId);
        this.skillUpgradeConfig = Singleton<DataCenter>.Instance.GetConfigData<SkillUpgradeConfig>(slotId);
        int skillSlotLevel = this.warShipProfile.GetSkillSlotLevel(slotId);
        if (skillSlotLevel <= 0)
        {
            this.rootTrans = base.GetUIObject("active").transform;
            this.rootTrans.gameObject.SetActive(true);
            this.SetDetail();
            this.SetConsume();
        }
        else
        {
            if (skillSlotLevel > 0 && skillSlotLevel < this.skillUpgradeConfig.slotMaxLevel)
            {
                this.rootTrans = base.GetUIObject("upgrade").transform;
                this.rootTrans.gameObject.SetActive(true);
                this.SetDetail();
                this.SetNextDetail();
                this.SetConsume();
                return;
            }
            if (skillSlotLevel >= this.skillUpgradeConfig.slotMaxLevel)
            {
                this.rootTrans = base.GetUIObject("max").transform;
                this.rootTrans.gameObject.SetActive(true);
                this.SetDetail();
            }
        }
    }

    /// <summary>
    /// Fills the "detail" subtree of the chosen layout according to the slot type from the config;
    /// any type other than Big, Mid or Little leaves the widgets untouched.
    /// </summary>
    private void SetDetail()
    {
        Image icon = base.GetUIObject(this.rootTrans, "detail/skill/icon").GetComponent<Image>();
        Text nameText = base.GetUIObject(this.rootTrans, "detail/nameAndLevel").GetComponent<Text>();
        Text cdText = base.GetUIObject(this.rootTrans, "detail/cd").GetComponent<Text>();
        Text descText = base.GetUIObject(this.rootTrans, "detail/description").GetComponent<Text>();
        GameObject uIObject = base.GetUIObject(this.rootTrans, "detail/tag");
        // Clamped to at least 1 so an unactivated slot (level 0) shows its level 1 stats.
        int level = Mathf.Max(this.warShipProfile.GetSkillSlotLevel(this.slotId), 1);
        // The config's integer slotType is cast to the enum; for Big and Mid, attrType is used as
        // an index into the ship's SkillList, while for Little it is an attribute id.
        CharacterSkillUpgradeUI.EnumSlotType slotType = (CharacterSkillUpgradeUI.EnumSlotType)this.skillUpgradeConfig.slotType;
        if (slotType == CharacterSkillUpgradeUI.EnumSlotType.Big)
        {
            SkillProfile skillProfile = this.warShipProfile.SkillList[this.skillUpgradeConfig.attrType];
            SkillConfig configData = Singleton<DataCenter>.Instance.GetConfigData<SkillConfig>(skillProfile.SkillID);
            icon.sprite = Summoner.AssetManager.FetchSpriteSync("SkillIcon", skillProfile.Icon);
            icon.SetNativeSize();
            // The same translation template formats name and level for all three slot types.
            TranslationConfig configData2 = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(78178);
            configData2.SetText(nameText, new object[]
            {
                skillProfile.Name,
                level
            });
            // Big slots show a cooldown line built from a label text and the skill's CD value.
            TextConfig configData3 = Singleton<DataCenter>.Instance.GetConfigData<TextConfig>(1875);
            TranslationConfig configData4 = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11022040);
            configData4.SetText(cdText, new object[]
            {
                configData3.text,
                skillProfile.CD
            });
            TranslationConfig configData5 = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(78181);
            // The description joins four controller-built pieces, main effect, sub-skill, trigger
            // and buff, all evaluated at the same level.
            string description = this.controller.GetSkillDes(configData, level) + this.controller.GetSubSkillDes(configData, level) + this.controller.GetTiggerDes(configData, level) + this.controller.GetSkillBuffDes(skillProfile, level);
            configData5.SetText(descText, new object[]
            {
                description
            });
            cdText.gameObject.SetActive(true);
            // The tag object is shown only for Big slots; the Mid and Little branches hide it.
            uIObject.SetActive(true);
            return;
        }
        if (slotType != CharacterSkillUpgradeUI.EnumSlotType.Mid)
        {
            if (slotType != CharacterSkillUpgradeUI.EnumSlotType.Little)
            {
                return;
            }
            // Little slots take the icon from the config in the "characterDetial" atlas instead of
            // a skill icon.
            icon.sprite = Summoner.AssetManager.FetchSpriteSync("characterDetial", this.skillUpgradeConfig.icon);
            icon.SetNativeSize();
            ShipAttrIdConfig configData6 = Singleton<DataCenter>.Instance.GetConfigData<ShipAttrIdConfig>(this.skillUpgradeConfig.attrType);
            TranslationConfig configData7 = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(78178);
            configData7.SetText(nameText, new object[]
            {
                configData6.slotName,
                level
            });
            // Little slots hide the cooldown line and show a property description from the
            // controller.
            cdText.gameObject.SetActive(false);
            TranslationConfig configData8 = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(78183);
            configData8.SetText(descText, new object[]
            {
                this.controller.GetPropertyDes(this.skillUpgradeConfig, level)
            });
            uIObject.SetActive(false);
            return;
        }
        else
        {
            SkillProfile skillProfile2 = this.warShipProfile.SkillList[this.skillUpgradeConfig.attrType];
            SkillConfig configData9 = Singleton<DataCenter>.Instance.GetConfigData<SkillConfig>(skillProfile2.SkillID);
            icon.sprite = Summoner.AssetManager.FetchSpriteSync("SkillIcon", skillProfile2.Icon);
            icon.SetNativeSize();
            TranslationConfig configData10 = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(78178);
            configData10.SetText(nameText, new object[]
            {
                skillProfile2.Name,
                level
            });
            TextConfig configData11 = Singleton<DataCenter>.Instance.GetConfigData<TextConfig>(1875);
            // Mid slots show a cooldown line with only translated text, looked up through the
            // TextConfig's textTransint, and no CD number.
            TranslationConfig configData12 = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(configData11.textTransint);
            TranslationConfig configData13 = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(73888);
            configData13.SetText(cdText, new object[]
            {
                configData12.text
            });
            TranslationConfig configData14 = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(78181);
            string description = this.controller.GetSkillDes(configData9, level) + this.controller.GetSubSkillDes(configData9, level) + this.controller.GetTiggerDes(configData9, level) + this.controller.GetSkillBuffDes(skillProfile2, level);
            configData14.SetText(descText, new object[]
            {
                description
            });
            cdText.gameObject.SetActive(true);
            uIObject.SetActive(false);
            return;
        }
    }

    /// <summary>
    /// Shows the preview for level+1; only reached from the upgrade layout, so the level is between
    /// 1 and slotMaxLevel-1. Example: at level 2 the preview uses level 3 and UpgradeTimeList[2].
    /// </summary>
    private void SetNextDetail()
    {
        Text descText = base.GetUIObject(this.rootTrans, "nextDetail/description").GetComponent<Text>();
        Text timeText = base.GetUIObject(this.rootTrans, "time/text").GetComponent<Text>();
        int skillSlotLevel = this.warShipProfile.GetSkillSlotLevel(this.slotId);
        CharacterSkillUpgradeUI.EnumSlotType slotType = (CharacterSkillUpgradeUI.EnumSlotType)this.skillUpgradeConfig.slotType;
        // Big and Mid use the same four-part skill description as SetDetail, but at the next
        // level.
        if (slotType == CharacterSkillUpgradeUI.EnumSlotType.Big || slotType == CharacterSkillUpgradeUI.EnumSlotType.Mid)
        {
            SkillProfile skillProfile = this.warShipProfile.SkillList[this.skillUpgradeConfig.attrType];
            SkillConfig configData = Singleton<DataCenter>.Instance.GetConfigData<SkillConfig>(skillProfile.SkillID);
            TranslationConfig configData2 = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(78181);
            string description = this.controller.GetSkillDes(configData, skillSlotLevel + 1) + this.controller.GetSubSkillDes(configData, skillSlotLevel + 1) + this.controller.GetTiggerDes(configData, skillSlotLevel + 1) + this.controller.GetSkillBuffDes(skillProfile, skillSlotLevel + 1);
            configData2.SetText(descText, new object[]
            {
                description
            });
        }
        else if (slotType == CharacterSkillUpgradeUI.EnumSlotType.Little)
        {
            TranslationConfig configData3 = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(78183);
            configData3.SetText(descText, new object[]
            {
                this.controller.GetPropertyDes(this.skillUpgradeConfig, skillSlotLevel + 1)
            });
        }
        // Indexed by the current level, so the list needs at least level+1 entries; a time of 0 or
        // less hides the time row, otherwise it is formatted by CommonFunction.GetTimeByFormat.
        int upgradeTime = this.skillUpgradeConfig.UpgradeTimeList[skillSlotLevel];
        if (upgradeTime > 0)
        {
            base.GetUIObject(this.rootTrans, "time").SetActive(true);
            TranslationConfig configData4 = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(78184);
            configData4.SetText(timeText, new object[]
            {
                CommonFunction.GetTimeByFormat(upgradeTime)
            });
            return;
        }
        base.GetUIObject(this.rootTrans, "time").SetActive(false);
    }

    /// <summary>
    /// Shows the cost of the next step, indexed by the current level, so the active layout at level
    /// 0 reads entry 0. Big and Mid read the skill profile's ConsumptionList; Little reads the
    /// config's ItemIdList and ItemQuantityList at the same index.
    /// </summary>
    private void SetConsume()
    {
        Image itemFrame = base.GetUIObject(this.rootTrans, "consume/item").GetComponent<Image>();
        Image image = base.GetUIObject(this.rootTrans, "consume/item/icon").GetComponent<Image>();
        // Plain assignment replaces any earlier handler, so calling this again on later openings
        // does not stack duplicate callbacks.
        PointerEventTrigger.Get(image.gameObject).onDown = new PointerEventTrigger.VoidDelegate(this.ItemBtnDown);
        PointerEventTrigger.Get(image.gameObject).onUp = new PointerEventTrigger.VoidDelegate(this.ItemBtnUp);
        Text nameText = base.GetUIObject(this.rootTrans, "consume/name").GetComponent<Text>();
        Text countText = base.GetUIObject(this.rootTrans, "consume/count").GetComponent<Text>();
        CharacterSkillUpgradeUI.EnumSlotType slotType = (CharacterSkillUpgradeUI.EnumSlotType)this.skillUpgradeConfig.slotType;
        int skillSlotLevel = this.warShipProfile.GetSkillSlotLevel(this.slotId);
        if (slotType == CharacterSkillUpgradeUI.EnumSlotType.Big || slotType == CharacterSkillUpgradeUI.EnumSlotType.Mid)
        {
            SkillProfile skillProfile = this.warShipProfile.SkillList[this.skillUpgradeConfig.attrType];
            SkillUpgradeConsumption skillUpgradeConsumption = skillProfile.ConsumptionList[skillSlotLevel];
            uint itemid = skillUpgradeConsumption.itemid;
            this.Itemid = (int)itemid;
            ItemConfig configData = Singleton<DataCenter>.Instance.GetConfigData<ItemConfig>((int)itemid);
            // The controller sets the frame image from the item's quality.
            this.controller.GetSmallBGSpriteNameByStarts(itemFrame, configData.quality);
            image.sprite = Summoner.AssetManager.FetchSpriteSync("material", configData.icon);
            TranslationConfig configData2 = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(78185);
            configData2.SetText(nameText, new object[]
            {
                configData.itemName
            });
            int itemquantity = skillUpgradeConsumption.itemquantity;
            int resouceAmount = Singleton<UserManager>.Instance.GetResouceAmount(itemid);
            // The color name is the first template argument: owning 3 of a required 5 gives "red",
            // owning 5 or more gives "green".
            string text = (resouceAmount >= itemquantity) ? "green" : "red";
            TextConfig configData3 = Singleton<DataCenter>.Instance.GetConfigData<TextConfig>(1876);
            TranslationConfig configData4 = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(configData3.textTransint);
            TranslationConfig configData5 = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(78186);
            // Arguments are color, owned amount, required amount and a translated suffix text.
            configData5.SetText(countText, new object[]
            {
                text,
                resouceAmount,
                itemquantity,
                configData4.text
            });
            return;
        }
        // Slot types other than Big, Mid and Little leave the cost widgets and Itemid unchanged.
        if (slotType != CharacterSkillUpgradeUI.EnumSlotType.Little)
        {
            return;
        }
        uint costItemId = this.skillUpgradeConfig.ItemIdList[skillSlotLevel];
        this.Itemid = (int)costItemId;
        ItemConfig configData6 = Singleton<DataCenter>.Instance.GetConfigData<ItemConfig>((int)costItemId);
        this.controller.GetSmallBGSpriteNameByStarts(itemFrame, configData6.quality);
        image.sprite = Summoner.AssetManager.FetchSpriteSync("material", configData6.icon);
        TranslationConfig configData7 = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(78185);
        configData7.SetText(nameText, new object[]
        {
            configData6.itemName
        });
        int quantity = this.skillUpgradeConfig.ItemQuantityList[skillSlotLevel];
        int resouceAmount2 = Singleton<UserManager>.Instance.GetResouceAmount(costItemId);
        // Same green/red rule as the Big/Mid branch, applied to the config quantity.
        string color = (resouceAmount2 >= quantity) ? "green" : "red";
        TextConfig configData8 = Singleton<DataCenter>.Instance.GetConfigData<TextConfig>(1876);
        TranslationConfig configData9 = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(configData8.textTransint);
        TranslationConfig configData10 = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(78186);
        configData10.SetText(countText, new object[]
        {
            color,
            resouceAmount2,
            quantity,
            configData9.text
        });
    }

    /// <summary>
    /// Shows the tip for the stored Itemid at the pressed object's local x and y with z set to 0,
    /// placed under that object's grandparent.
    /// </summary>
    private void ItemBtnDown(PointerEventData data)
    {
        Transform transform = data.selectedObject.transform;
        Vector3 position = new Vector3(transform.localPosition.x, transform.localPosition.y, 0f);
        UIBase<AccessoriesTipsUI>.Instance.ShowTipsInfo(this.Itemid, transform.parent.parent, position, false);
    }

    /// <summary>
    /// Releasing the press hides the tip again, so the tip is visible only while held.
    /// </summary>
    private void ItemBtnUp(PointerEventData data)
    {
        UIBase<AccessoriesTipsUI>.Instance.HideTipsInfo();
    }

    /// <summary>
    /// A code of 0 means the step is allowed; 67992 returns silently and leaves the panel open; any
    /// other code is used as a TextConfig id whose text is shown as a tip.
    /// </summary>
    private void OnClickAffirmButton(PointerEventData eventData)
    {
        int code = this.controller.CanUpgradeActive(this.shipId, this.slotId);
        if (code == 0)
        {
            // The callback runs before SetVisible(false), while the panel is still visible.
            if (this.callbackFun != null)
            {
                this.callbackFun();
            }
            base.SetVisible(false, 0);
            return;
        }
        if (code == 67992)
        {
            return;
        }
        TextConfig configData = Singleton<DataCenter>.Instance.GetConfigData<TextConfig>(code);
        UIBase<ShowTipsUI>.Instance.ShowTips(configData.text, 1);
    }

    /// <summary>
    /// Runs the same controller check for any ship and slot without reading or changing the panel's
    /// stored state; needs the controller to be set.
    /// </summary>
    public int CheckIsCanUpLv(ulong shipId, int slotId)
    {
        return this.controller.CanUpgradeActive(shipId, slotId);
    }

    /// <summary>
    /// Closing by cancel never invokes the callback.
    /// </summary>
    private void OnClickCancelButton(PointerEventData eventData)
    {
        base.SetVisible(false, 0);
    }
}
