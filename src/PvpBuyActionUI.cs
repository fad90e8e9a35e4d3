/*
 * Shows a popup that lets the player spend an item to add arena actions for the current
 * difficulty. OnLoad wires the use, cancel and close buttons. InitData then picks the item id and
 * difficulty, and FreshUI draws the item's name, description, owned count, icon and quality
 * background. The use button asks the controller to send the request. ChangeActionData, once
 * called, adds the item's value to the stored executions for that difficulty, redraws, raises
 * ArenaAction and closes the popup.
 */
using Game.Config;
using Game.Event;
using Game.UI;
using NetProto.Proto;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PvpBuyActionUI : UIBase<PvpBuyActionUI>
{
    PvpBuyActionController controller;
    GameObject UseItemBtn;
    GameObject CancleBtn;
    GameObject CloseBtn;

    int CurHard;
    /// <summary>
    /// Item id read from the first Condition2List entry of MiscellaneousConfig 58; FreshUI,
    /// SendAddAction and ChangeActionData all look up their configs by it.
    /// </summary>
    int ActionItemId;

    public override string ComponentName
    {
        get
        {
            return "AddActionPanel";
        }
    }

    public override EnumUIType ComponentType
    {
        get
        {
            return EnumUIType.Camp;
        }
    }
    protected override string ComponentPath
    {
        get
        {
            return "AddActionPanel";
        }
    }

    public override void SetController(Controller c)
    {
        this.controller = c as PvpBuyActionController;
    }
    protected override void OnLoad()
    {
        UseItemBtn = GetUIObject("warn/useup/Button2");
        CancleBtn = GetUIObject("warn/useup/Button1");
        CloseBtn = GetUIObject("warn/close");
        EventTriggerListener.Get(UseItemBtn).onClick = SendAddAction;
        EventTriggerListener.Get(CancleBtn).onClick = CloseAddAction;
        EventTriggerListener.Get(CloseBtn).onClick = CloseAddAction;
        // InitData must come first, since FreshUI looks up the item config by ActionItemId.
        InitData();
        FreshUI();
    }
    public void InitData()
    {
        MiscellaneousConfig config = DataCenter.Instance.GetConfigData<MiscellaneousConfig>(58);
        ActionItemId = config.Condition2List[0];
        // The PvpUI state is cast to int here and later used as the index into executions and as
        // the difficulty sent with the request.
        CurHard = (int)PvpUI.Instance.state;
    }
    void FreshUI()
    {
        ItemConfig config = DataCenter.Instance.GetConfigData<ItemConfig>(ActionItemId);

        TranslationConfig title = DataCenter.Instance.GetConfigData<TranslationConfig>(78883);
        TranslationConfig attriDec = DataCenter.Instance.GetConfigData<TranslationConfig>(78884);
        TranslationConfig countDec= DataCenter.Instance.GetConfigData<TranslationConfig>(78885);


        title.SetText(GetUIObject("warn/name").GetComponent<Text>(), config.itemName);
        attriDec.SetText(GetUIObject("warn/property/txt1").GetComponent<Text>(), config.itemDes);
        countDec.SetText(GetUIObject("warn/Num/Text").GetComponent<Text>() , UserManager.Instance.GetResouceAmount(config.id));
        bool fullStart = false;
        GetUIObject("warn/weapon_item/icon").GetComponent<Image>().sprite = CommonFunction.GetItemBigIcon(ActionItemId, out fullStart);
        Image bgicon = GetUIObject("warn/weapon_item/BG").GetComponent<Image>();
        controller.Mediator.GetShipBGSpriteNameByStarts(bgicon, config.quality);
    }
    void CloseAddAction(PointerEventData eventData)
    {
        UIManager.Instance.Backward(true, null);
    }

    void SendAddAction(PointerEventData eventData)
    {
        ItemConfig config = DataCenter.Instance.GetConfigData<ItemConfig>(ActionItemId);
        // With none of the item owned, a tip is shown and no request is sent.
        if (UserManager.Instance.GetResouceAmount(config.id) <= 0)
        {
            TranslationConfig tips = DataCenter.Instance.GetConfigData<TranslationConfig>(51505);
            ShowTipsUI.Instance.ShowTips(tips.text, 1);
            return;
        }

        // Always requests one item for the difficulty captured in InitData.
        controller.SendBuyAction(CurHard, ActionItemId, 1);
    }
    public void ChangeActionData()
    {
        ExpItemConfig config = DataCenter.Instance.GetConfigData<ExpItemConfig>(ActionItemId);
        // The gain is the first attribute value of the item's ExpItemConfig; for example,
        // executions[CurHard] of 3 plus a value of 5 gives 8.
        int value = config.AttriList[0].value;
        UserManager.Instance.Arenadata.AremaInfo.executions[CurHard] += value;
        FreshUI();
        EventCenter.Instance.SendEvent(EnumEventType.ArenaAction);
        UIManager.Instance.Backward(true, null);
    }
}
