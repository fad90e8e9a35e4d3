/*
 * Decides whether a ship's skill slots can be opened or upgraded, and sends the upgrade request to
 * the server. IsUsable, IsUnLockSlot and IsActiveSlot read the ship from UserManager and the
 * slot's SkillUpgradeConfig. OnClickSlot chains these checks; when they pass, it caches the ship
 * and slot and opens the upgrade panel. The panel's confirm callback then sends
 * ship_skill_upgrade_req for the cached ids, and replies arrive through the handlers registered in
 * OnRegisterNetHandler.
 */
using NetProto.Api;
using NetProto.Dispatcher;
using NetProto.Proto;
using UnityEngine;
using NetProto;
using Game.Config;
using Game.Battle;
using System;
using Game.UI;
using Game.Event;

public class CharacterSkillUpgradeController : Controller
{
    /// <summary>
    /// Mediator
    /// </summary>
    private CampMediator mediator = null;

    /// <summary>
    /// UI实例
    /// </summary>
    private CharacterSkillUpgradeUI uiInstance;

    /// <summary>
    /// These hold the ship and slot from the last click that passed OnClickSlot.
    /// SkillUpgradePanelCallback sends whatever is stored here, so a later click on another slot
    /// replaces the target before confirmation.
    /// </summary>
    private ulong cacheShipId;

    private int cacheSlotId;

    public CharacterSkillUpgradeController()
    {

    }

    public override void Enter(global::IMediator m)
    {
        base.Enter(m);
        mediator = m as CampMediator;

        uiInstance = CharacterSkillUpgradeUI.Instance;
        uiInstance.SetController(this);
    }

    public override void Exit()
    {
        base.Exit();
    }

    protected override void OnRegisterNetHandler()
    {
        NetCore.Instance.RegisterHandler(ENetMsgId.ship_skill_upgrade_success_ack, GetSkillUpgradeSuccess);
        NetCore.Instance.RegisterHandler(ENetMsgId.ship_skill_upgrade_failed_ack, GetSkillUpgradeFailed);
    }

    //判断技能槽位是否可用
    public bool IsUsable(ulong shipId, int slotId)
    {
        WarShipProfile profile = UserManager.Instance.GetShipData(shipId);
        SkillUpgradeConfig config = DataCenter.Instance.GetConfigData<SkillUpgradeConfig>(slotId);
        CharacterSkillUpgradeUI.EnumSlotType slotType = (CharacterSkillUpgradeUI.EnumSlotType)config.slotType;
        // Unopened slots are never usable. Big and Mid slots use attrType as an index into the
        // ship's SkillList, so a ship with 2 skills cannot use such a slot when attrType is 2 or
        // more. All other types are usable.
        if (slotType == CharacterSkillUpgradeUI.EnumSlotType.Unopened)
        {
            return false;
        }
        if (slotType == CharacterSkillUpgradeUI.EnumSlotType.Big || slotType == CharacterSkillUpgradeUI.EnumSlotType.Mid)
        {
            if (config.attrType >= profile.SkillList.Count)
            {
                return false;
            }
        }
        return true;
    }

    //该槽位是否解锁
    public int IsUnLockSlot(ulong shipId, int slotId)
    {
        WarShipProfile profile = UserManager.Instance.GetShipData(shipId);
        SkillUpgradeConfig config = DataCenter.Instance.GetConfigData<SkillUpgradeConfig>(slotId);
        // Returns 1 when the ship level is below the slot's required level. Returns 2 when the
        // slot has prerequisites and none of them is active. Otherwise returns 0. One active
        // prerequisite is enough: with PreSlotList [3, 4] and only slot 4 at level 1, the result
        // is 0.
        if (profile.Level < config.level)
        {
            return 1;
        }
        if (config.PreSlotList.Count > 0)
        {
            bool isLock = false;
            foreach (int preslotid in config.PreSlotList)
            {
                bool isActive = IsActiveSlot(shipId, preslotid);
                if (isActive)
                {
                    isLock = true;
                }
            }
            if (!isLock)
            {
                return 2;
            }
        }
        return 0;
    }

    //是否已激活该槽位（激活情况下可以升级）
    public bool IsActiveSlot(ulong shipId, int slotId)
    {
        WarShipProfile profile = UserManager.Instance.GetShipData(shipId);
        // A slot counts as active once its level is 1 or more.
        int level = profile.GetSkillSlotLevel(slotId);
        if (level >= 1)
        {
            return true;
        }
        return false;
    }

    //点击事件
    public void OnClickSlot(ulong shipId, int slotId)
    {
        // Clicks on unusable slots are ignored and show no tip.
        if (IsUsable(shipId, slotId))
        {
            int result = IsUnLockSlot(shipId, slotId);
            if (result == 0)
            {
                cacheShipId = shipId;
                cacheSlotId = slotId;
                //打开升级面板
                CharacterSkillUpgradePanelUI.Instance.ShowPanel(shipId, slotId, SkillUpgradePanelCallback);
            }
            else
            {
                string tips = string.Empty;
                SkillUpgradeConfig config = DataCenter.Instance.GetConfigData<SkillUpgradeConfig>(slotId);
                if (result == 1)
                {
                    // The result code picks the tip: 1 uses SlotDesList[0] with the required ship
                    // level filled in, and 2 uses SlotDesList[1] unchanged.
                    tips = string.Format(config.SlotDesList[result - 1], config.level);
                }
                else if (result == 2)
                {
                    tips = config.SlotDesList[result - 1];
                }
                ShowTipsUI.Instance.ShowTips(tips);
            }
        }
    }

    /// <summary>
    /// 判断船只是否可以升级技能或激活技能
    /// </summary>
    /// <param name="profile">舰船属性</param>
    public bool IsCanUpgradeAndActive(WarShipProfile profile)
    {
        // Stops at the first slot that is usable and unlocked and for which CheckIsCanUpLv reports
        // 0. Returns false when there is no such slot, including a ship with no slots.
        for (int i = 0; i < profile.SkillSlotList.Count; i++)
        {
            if (IsUsable(profile.InstanceId, profile.SkillSlotList[i]) &&
                IsUnLockSlot(profile.InstanceId, profile.SkillSlotList[i]) == 0)
            {
                if (CharacterSkillUpgradePanelUI.Instance.CheckIsCanUpLv(profile.InstanceId, profile.SkillSlotList[i]) == 0)
                {
                    return true;
                }
            }
        }
        return false;
    }

    private void SkillUpgradePanelCallback()
    {
        ship_skill_info req = new ship_skill_info();
        req.shipId = cacheShipId;
        // The slot id is sent as the skill id.
        req.skillId = (uint)cacheSlotId;
        NetCore.Instance.Send(ENetMsgId.ship_skill_upgrade_req, req);
    }

    private object GetSkillUpgradeSuccess(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);
        warship_change_succeed msg = warship_change_succeed.UnPack(byteArray);
        Game.SDK.Analyse.AnalyseManager.OnEvent("ChipEnchance");
        UserManager.Instance.ChangeItemInfo(msg.itemchange);
        UserManager.Instance.AddWarShip(msg.warship);
        return null;
    }

    private object GetSkillUpgradeFailed(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);
        error_info msg = error_info.UnPack(byteArray);
        return null;
    }

    public bool ItemEnoughForActive(ulong shipId, int slotId)
    {
        WarShipProfile profile = UserManager.Instance.GetShipData(shipId);
        int result = profile.GetSkillSlotLevel(slotId);
        SkillUpgradeConfig config = DataCenter.Instance.GetConfigData<SkillUpgradeConfig>(slotId);
        // Only the first entry of each list is checked, which is the cost of activating a level-0
        // slot. A slot with no item list returns true. Example: ItemIdList [501], ItemQuantityList
        // [3] and 2 owned gives false.
        if (config.ItemIdList == null || config.ItemIdList.Count == 0)
        {
            return true;
        }
        uint itemID = config.ItemIdList[0];
        int itemQuantity = config.ItemQuantityList[0];
        int resource = UserManager.Instance.GetResouceAmount(itemID);
        return resource >= itemQuantity;
    }

}
