/*
 * Shows a ship's accessory slots and lets the player raise the strengthen level of the selected
 * slot. OnLoad wraps each child of the list content in a FittingGridItem and wires the click
 * handlers. InitUI then stores the WarShipProfile, fills every slot cell, and shows the cost and
 * owned resource for the selected slot, which is tracked as the 1-based curStartIndex. The enhance
 * button asks the controller whether that slot can be strengthened, then either sends an evolution
 * request or shows a tip. OnReceiveRefreshCell redraws that one cell and plays two chained
 * effects; isClickStrBtn stays false from there until the second effect ends.
 */
using Game.Config;
using Game.Event;
using Game.SDK.Analyse;
using Game.UI;
using DG.Tweening;
using JetBrains.Annotations;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using Summoner;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Manager;

public class WarShipFittingSlotStrUI : UIBase<WarShipFittingSlotStrUI>
{
    /// <summary>
    /// Set through SetController with an `as` cast, so it is null for any other controller type.
    /// Supplies level limits, strengthen checks, effect values and mediator icon lookups.
    /// </summary>
    private WarShipFittingSlotStrController controller;

    private GameObject CloseBack;
    private GameObject strButton;
    private GameObject grayStrBtn;
    private GameObject costValue;
    private Spine.Unity.SkeletonAnimation spin_SkeletonRenderer;

    private GameObject Content;

    /// <summary>
    /// One wrapper per child of Content, in hierarchy order, built in OnLoad. Entry i stands for
    /// slot position i + 1, so there must be at least as many children as AccessoriesSlotList
    /// entries.
    /// </summary>
    private List<FittingGridItem> gridList = new List<FittingGridItem>();

    private WarShipProfile profile;
    /// <summary>
    /// While false, StrengthAccessoriesBtn sends nothing even when the slot can be strengthened.
    /// OnReceiveRefreshCell clears it; the end of the effect chain, complete and InitUI set it
    /// back.
    /// </summary>
    private bool isClickStrBtn = true;

    /// <summary>
    /// These three translation configs are read once, when the panel object is constructed, so
    /// DataCenter config data must already be loaded by then. _nameconfig formats levels and plain
    /// values, _nameconfig3 effect percentages, and _nameconfig4 values scaled by 100.
    /// </summary>
    private TranslationConfig _nameconfig = DataCenter.Instance.GetConfigData < TranslationConfig>(78223);
    private TranslationConfig _nameconfig3 = DataCenter.Instance.GetConfigData<TranslationConfig>(78228);
    private TranslationConfig _nameconfig4 = DataCenter.Instance.GetConfigData<TranslationConfig>(78229);
    /// <summary>
    /// Frame, BTN and Res are the three tweens that PlayUIAnimation drives together.
    /// </summary>
    private DOTweenAnimation Frame;
    private DOTweenAnimation BTN;
    private DOTweenAnimation Res;
    /// <summary>
    /// Cost icon in the button area. ShowResourceInfo declares a local of the same name for a
    /// different image under Res.
    /// </summary>
    private Image resourceIcon;

    public WarShipFittingSlotStrUI()
    {
    }

    public override string ComponentName => "WarShipFittingSlotStrUI";

    protected override string ComponentPath => "WarShipFittingSlotStrUI";

    public override EnumUIType ComponentType => EnumUIType.Camp;

    public override void SetController(Controller c)
    {
        controller = c as WarShipFittingSlotStrController;
    }

    protected override void OnVisible()
    {
    }

    protected override void OnDisVisible()
    {
    }

    /// <summary>
    /// Resolves the fixed UI paths once and resets the selection to slot 1. InitUI depends on
    /// everything cached here.
    /// </summary>
    protected override void OnLoad()
    {
        strButton = GetUIObject("BTN/BtnEnhance");
        grayStrBtn = GetUIObject("BTN/BtnGrey");
        costValue = GetUIObject("BTN/use/num");


        Content = GetUIObject("Frame/FittingList/Content");
        resourceIcon = GetUIObject("BTN/use/icon").GetComponent<Image>();
        Frame = GetUIObject("Frame").GetComponent<DOTweenAnimation>();
        BTN = GetUIObject("BTN").GetComponent<DOTweenAnimation>();
        Res = GetUIObject("Res").GetComponent<DOTweenAnimation>();
        // The selection index is 1-based, so gridList, AccessoriesSlotList and MaterialsList are
        // read at curStartIndex - 1.
        curStartIndex = 1;
        gridList.Clear();
        for (int i = 0; i < Content.transform.childCount; i++)
        {
            var item = Content.transform.GetChild(i).gameObject;
            var warAccessoryGrid = new FittingGridItem(item);
            // The cell root selects the slot. The empty-slot button and the equipped icon's parent
            // both open the equip flow, and every handler derives the slot from object names.
            PointerEventTrigger.Get(warAccessoryGrid.Obj).onClick = SelectFittingBtn;
            PointerEventTrigger.Get(warAccessoryGrid.noFitting).onClick = AddAcceBtnClick;
            PointerEventTrigger.Get(warAccessoryGrid.iconBg.transform.parent.gameObject).onClick = AddAcceBtnClick;
            gridList.Add(warAccessoryGrid);
        }
        PointerEventTrigger.Get(strButton).onClick = StrengthAccessoriesBtn;
        PointerEventTrigger.Get(GetUIObject("Res/HelpBtn")).onClick = HelpClick;
    }

    /// <summary>
    /// Resets the selection so the next load starts at slot 1 again.
    /// </summary>
    protected override void OnUnLoad()
    {
        curStartIndex = 1;
    }
    /// <summary>
    /// Needs OnLoad and SetController to have run first. The profile is stored before any refresh
    /// because every refresh reads it; cells are drawn before the cost and button state of the
    /// selected slot.
    /// </summary>
    public void InitUI(WarShipProfile profiles, Transform parent)
    {
        profile = profiles;
        thisGameObject.transform.SetParent(parent);
        RefreshFittingInfo();
        RefreshCostNum(profiles.GetGridStrLv(curStartIndex));
        isClickStrBtn = true;
        // 初始化强化按钮状态
        UpdateEnhanceBtnState();
    }
    /// <summary>
    /// The number of entries in LimitLevelList serves as the maximum level. For example, with 10
    /// entries a slot at level 10 shows the grey button instead of the enhance button.
    /// </summary>
    private void UpdateEnhanceBtnState()
    {
        int level = profile.GetGridStrLv(curStartIndex);
        int maxLevel = controller.LimitLevelList.Count;
        if (level >= maxLevel)
        {
            strButton.SetActive(false);
            grayStrBtn.SetActive(true);
        }
        else
        {
            strButton.SetActive(true);
            grayStrBtn.SetActive(false);
        }
    }
    /// <summary>
    /// Curlevel picks the material entry for the selected slot. At or above the slot's maxStrLv the
    /// entry is Curlevel - 1; below it, the entry is Curlevel, the cost of the next level. Example:
    /// maxStrLv 5 and Curlevel 5 reads entry 4, while Curlevel 3 reads entry 3.
    /// </summary>
    public void RefreshCostNum(int Curlevel)
    {
        int levelTextType;
        // Slot requirement that is compared with the ship profile's Level below and in
        // SetCellItem.
        levelTextType = profile.AccessoriesSlotList[curStartIndex - 1].level;
        // Re-read from the profile rather than taken from Curlevel. Every caller in this class
        // passes the same value.
        int level = profile.GetGridStrLv(curStartIndex);
        int maxStlv;
        maxStlv = profile.AccessoriesSlotList[curStartIndex - 1].maxStrLv;

        var itemID = 0;
        if (Curlevel >= maxStlv)
        {
            var Item = profile.MaterialsList[curStartIndex - 1][Curlevel - 1];
            itemID = Item.itemid;

        }
        else
        {
            var Item = profile.MaterialsList[curStartIndex - 1][Curlevel];
            itemID = Item.itemid;
        }
        string IconId = DataCenter.Instance.GetConfigData<ItemConfig>(itemID).icon;
        // Owned amount of the chosen material, used for the red or normal cost colour.
        var restype = UserManager.Instance.GetResouceAmount((uint)itemID);
        resourceIcon.sprite = AssetManager.FetchSpriteSync("material", IconId);
        // The cost count is shown only when the slot is below its maxStrLv and the ship meets the
        // slot requirement; otherwise a fixed translation text replaces it. Example: a cost of 30
        // with 25 owned turns the number red.
        if (level < maxStlv && profile.Level >= levelTextType)
        {
            // Uses entry Curlevel, the same entry picked above for the below-max case.
            var cout = profile.MaterialsList[curStartIndex - 1][Curlevel].itemcnt;
            var text = DataCenter.Instance.GetConfigData<TranslationConfig>(78220);
            text.SetText(costValue.GetComponent<Text>(), cout);
            if (cout <= restype)
                costValue.GetComponent<Text>().color = new Color32(235, 235, 235, 235);
            else
                costValue.GetComponent<Text>().color = new Color32(255, 0, 0, 255);
        }
        else
        {
            var text = DataCenter.Instance.GetConfigData<TranslationConfig>(11014117);
            text.SetText(costValue.GetComponent<Text>());
            costValue.GetComponent<Text>().color = new Color32(235, 235, 235, 235);
        }
        // Keeps the resource bar on the same material as the cost line.
        ShowResourceInfo(Curlevel);



    }
    /// <summary>
    /// Uses the same material choice as RefreshCostNum and shows the owned amount of it under Res.
    /// The child objects are looked up again on every call, and the max text is always hidden.
    /// </summary>
    public void ShowResourceInfo(int Curlevel)
    {
        Text resourceText = GetUIObject(Res.transform, "Text_in").GetComponent<Text>();
        Text resourceMaxText = GetUIObject(Res.transform, "Text_max").GetComponent<Text>();
        // This local shadows the field and points at the icon under Res, not the cost icon.
        Image resourceIcon = GetUIObject(Res.transform, "icon_resource").GetComponent<Image>();
        resourceMaxText.gameObject.SetActive(false);

        int itemID = 0;
        int maxStlv = profile.AccessoriesSlotList[curStartIndex - 1].maxStrLv;
        if (Curlevel >= maxStlv)
        {
            var Item = profile.MaterialsList[curStartIndex - 1][Curlevel - 1];
            itemID = Item.itemid;

        }
        else
        {
            itemID = profile.MaterialsList[curStartIndex - 1][Curlevel].itemid;
        }

        var text = DataCenter.Instance.GetConfigData<TranslationConfig>(78221);

        text.SetText(resourceText, UserManager.Instance.GetResouceAmount((uint)itemID));
        string IconId = DataCenter.Instance.GetConfigData<ItemConfig>(itemID).icon;
        resourceIcon.sprite = AssetManager.FetchSpriteSync("material", IconId);
    }
    /// <summary>
    /// Clears BTN's onStart listeners before playing, so nothing added earlier fires on this run.
    /// Playing backwards also masks CharacterDetailsUI and, after a delay, hides its node.
    /// </summary>
    public void PlayUIAnimation(bool isForward)
    {
        if (BTN.onStart != null)
        {
            BTN.onStart.RemoveAllListeners();
        }
        if (isForward)
        {
            Frame.DOPlayForward();
            BTN.DOPlayForward();
            Res.DOPlayForward();
        }
        else
        {
            Frame.DOPlayBackwards();
            BTN.DOPlayBackwards();
            Res.DOPlayBackwards();
            UIBase<CharacterDetailsUI>.Instance.SetMaskAnimation(true);
            // The 1.1-second delay goes to complete, which runs on the CoroutineManager singleton
            // rather than on this panel.
            Singleton<CoroutineManager>.Instance.StartCoroutine(complete(1.1f));
        }


    }
    /// <summary>
    /// After the delay, hides the CharacterDetailsUI node and allows strengthen requests again.
    /// </summary>
    IEnumerator complete(float delay)
    {
        yield return StaticCoroutine.WaitForSecond(delay);
        UIBase<CharacterDetailsUI>.Instance.SetUINodeVisible(false);
        isClickStrBtn = true;
    }
    /// <summary>
    /// Draws one cell per profile slot, passing list index i and slot position i + 1. Grid children
    /// beyond the slot count are left as they were.
    /// </summary>
    public void RefreshFittingInfo()
    {
        for (int i = 0; i < profile.AccessoriesSlotList.Count; i++)
        {
            SetCellItem(gridList[i], i, i + 1);
        }
    }

    List<int> showList = new List<int>();
    /// <summary>
    /// index is the 0-based list position and pos the 1-based slot. The cell is drawn in one of
    /// three states: equipped, unlocked but empty, or locked. The state is stored in slotState, and
    /// SetItemSelectStatus reads it at the end so the highlight style matches.
    /// </summary>
    void SetCellItem(FittingGridItem item, int index, int pos)
    {
        // Makes sure the cell's outer container, the iconBg's grandparent, is visible.
        item.iconBg.transform.parent.parent.gameObject.SetActive(true);

        // A non-null result means an accessory is fitted at this slot position.
        var acc = controller.GetHaveAccessoriesPos(profile,(ushort)pos);

        var strLv = profile.GetGridStrLv(pos);
        var maxLevel = controller.LimitLevelList.Count;
        
        if (acc != null)
        {
            item.Normal.SetActive(true);
            item.Notadded.SetActive(false);
            item.Lock.SetActive(false);
            item.slotState = EnumFittingSlotState.unLockAndFit_status;
            item.info.SetActive(true);
            // The up marker shows only when the check returns exactly 1, the same value that lets
            // StrengthAccessoriesBtn send a request.
            item.up.gameObject.SetActive(IsCanStr(profile, (ushort)pos) == 1);

            AccessoriesProfile prof = UserManager.Instance.GetAccesoriesProfile(acc.acs_id);

            FittingConfig config = DataCenter.Instance.GetConfigData<FittingConfig>(prof.ConfigID);
            var star = prof.AccessorStar;
            // Always touches six stars, so starsList needs at least six entries. Example:
            // AccessorStar 3 turns stars 0 to 2 on and stars 3 to 5 off.
            for (int i = 0; i < 6; i++)
            {
                if (i < star)
                {
                    item.starsList[i].gameObject.SetActive(true);
                }
                else
                {
                    item.starsList[i].gameObject.SetActive(false);
                }
            }

            // Max is reached once strLv equals the LimitLevelList count. The next effect is
            // computed only below that and stays 0 otherwise.
            bool isMaxLev = maxLevel <= strLv;
            var curEffect = controller.GetStrEffect(profile, pos, strLv);

            float nextEffect=0;
            if (!isMaxLev)
            { 
                nextEffect = controller.GetStrEffect(profile, pos, strLv + 1);
            }

            item.fittingIcon.sprite = AssetManager.LoadSpriteSync(config.icon);
            controller.Mediator.GetSmallBGSpriteNameByStarts(item.iconBg, prof.AccessorStar);
            if (isMaxLev)
            {
               
                _nameconfig.SetText(item.strLv, strLv);
                // Rounds to two decimals before scaling by 100. Example: 0.1234 becomes 0.12 and
                // is shown as 12.
                _nameconfig3.SetText(item.effect, System.Math.Round((double)curEffect, 2) * 100d);
                item.strMax.gameObject.SetActive(true);
                item.effectMax.gameObject.SetActive(true);
                item.strLvArrow.gameObject.SetActive(false);
                item.effectArrow.gameObject.SetActive(false);
            }
            else
            {
                // Below max, both the current and the next level and effect are shown, with arrows
                // between them.
                var text = DataCenter.Instance.GetConfigData<TranslationConfig>(78222);
                text.SetText(item.strLv, strLv);
                _nameconfig3.SetText(item.effect, System.Math.Round((double)curEffect, 2) * 100d);
                item.strMax.gameObject.SetActive(false);
                item.effectMax.gameObject.SetActive(false);
                item.strLvArrow.gameObject.SetActive(true);
                item.effectArrow.gameObject.SetActive(true);
                var textNext = DataCenter.Instance.GetConfigData<TranslationConfig>(78222);
                textNext.SetText(item.nextStrLv, strLv + 1);
                _nameconfig3.SetText(item.nextEffect, System.Math.Round((double)nextEffect, 2) * 100d);
            }

            // Rows beyond the accessory's attribute count show the empty placeholder instead of
            // values.
            var attriCount = prof.AttriList.Count;
            for (var i = 0; i < item.attriList.Count; i++)
            {
                if (i < attriCount)
                {
                    var suitTranslation = DataCenter.Instance.GetConfigData<TranslationConfig>(78225);
                    int suitID;
                    var AttriCfg = prof.AttriList[i];
                    suitID = AttriCfg.suitId;
                    suitTranslation.SetText(item.attriList[i].attriName, controller.GetSuitName(suitID));
                    var AccessAttri = prof.AttriList[i];
                    // Type 1 values are the computed attribute times curEffect, rounded to two
                    // decimals. When isConst(suitID) holds, the text is rewritten in the
                    // scaled-by-100 form, and every other type always uses that form. Example: a
                    // base of 0.05 and an effect of 1.2 gives 0.06, shown as 6 in the scaled form.
                    if (AccessAttri.type == 1)
                    {
                        _nameconfig.SetText(item.attriList[i].value, System.Math.Round(prof.CalculateAttriByID(prof.AttriList[i].type, suitID) *curEffect, 2));
                        if(CommonFunction.isConst(suitID))
                        {
                            //生成百分比数值文本
                            TranslationConfig percentNumText = DataCenter.Instance.GetConfigData<TranslationConfig>(78814);
                            _nameconfig4.SetText(item.attriList[i].value, System.Math.Round(prof.CalculateAttriByID(prof.AttriList[i].type, suitID) * curEffect * 100f, 2));
                        }
                    }
                    else
                    {
                        _nameconfig4.SetText(item.attriList[i].value, System.Math.Round(prof.CalculateAttriByID(prof.AttriList[i].type, suitID) * curEffect * 100f, 2));
                    }
                    // The next value is written only below max; at max only the arrow is hidden.
                    if (isMaxLev)
                    {
                        item.attriList[i].arrow.gameObject.SetActive(false);
                    }
                    else
                    {
                        item.attriList[i].arrow.gameObject.SetActive(true);
                        var AccessAttri1 = prof.AttriList[i];
                        if (AccessAttri1.type == 1)
                        {
                            _nameconfig.SetText(item.attriList[i].nextValue,System.Math.Round(prof.CalculateAttriByID(prof.AttriList[i].type, suitID) * nextEffect, 2));
                            if (CommonFunction.isConst(suitID))
                            {
                                //生成百分比数值文本
                                TranslationConfig percentNumText = DataCenter.Instance.GetConfigData<TranslationConfig>(78814);
                                _nameconfig4.SetText(item.attriList[i].nextValue,System.Math.Round(prof.CalculateAttriByID(prof.AttriList[i].type, suitID) * nextEffect * 100f, 2));
                            }
                        }
                        else
                        {
                            _nameconfig4.SetText(item.attriList[i].nextValue, System.Math.Round(prof.CalculateAttriByID(prof.AttriList[i].type, suitID) * nextEffect * 100f, 2));
                        }
                    }

                    // The attribute icon comes from ShipAttrIdConfig, keyed by the same suitID as
                    // the name.
                    var icon = DataCenter.Instance.GetConfigData<ShipAttrIdConfig>(suitID).icon;
                    item.attriList[i].attrIcon.sprite = AssetManager.FetchSpriteSync("OutCombat_all", icon);
                    item.attriList[i].addBg.gameObject.SetActive(true);
                    item.attriList[i].attriName.gameObject.SetActive(true);
                    item.attriList[i].value.gameObject.SetActive(true);
                    item.attriList[i].attrIcon.gameObject.SetActive(true);
                    item.attriList[i].empty.gameObject.SetActive(false);
                }
                else
                {
                    item.attriList[i].addBg.gameObject.SetActive(false);
                    item.attriList[i].attriName.gameObject.SetActive(false);
                    item.attriList[i].value.gameObject.SetActive(false);
                    item.attriList[i].attrIcon.gameObject.SetActive(false);
                    item.attriList[i].empty.gameObject.SetActive(true);
                }

            }
        }
        else
        {
            // Without an accessory, the slot requirement decides between the empty view and the
            // locked view.
            var levelTextType = profile.AccessoriesSlotList[pos - 1].level;
            var maxStlv = profile.AccessoriesSlotList[pos - 1].maxStrLv;
            //符合开启条件
            if (profile.Level >= levelTextType)
            {
                // Requirement met: shows the empty-slot view. The slot keeps its own strengthen
                // level, so GetGridStrLv still gives a value with nothing fitted.
                item.Normal.SetActive(false);
                item.Notadded.SetActive(true);
                item.slotState = EnumFittingSlotState.unFitting_status;
                //获得图标类型
                string bg = controller.Mediator.AccessTypeIcon(pos);

                // The mediator gives a sprite name for this slot position, loaded from the "card"
                // atlas.
                item.iconType.sprite = AssetManager.FetchSpriteSync("card", bg);
                item.Lock.SetActive(false);

                var text = DataCenter.Instance.GetConfigData<TranslationConfig>(78223);
                text.SetText(item.noFittingStrText, profile.GetGridStrLv(pos));
             

            }
            else
            {
                // Requirement not met: shows the lock and the required level.
                item.Normal.SetActive(false);
                item.Notadded.SetActive(false);
                item.Lock.SetActive(true);
                item.slotState = EnumFittingSlotState.lock_status;
                var text = DataCenter.Instance.GetConfigData<TranslationConfig>(78227);
                text.SetText(item.unLockLvNumber, levelTextType);
            }
        }

        // Only the cell at curStartIndex is highlighted, so redrawing every cell also clears stale
        // highlights.
        if (index == curStartIndex - 1)
        {
            SetItemSelectStatus(item, true);
        }
        else
        {
            SetItemSelectStatus(item, false);
        }
    }
    /// <summary>
    /// Pass-through to the controller. Code 1 allows strengthening, and StrengthAccessoriesBtn maps
    /// 0 and -1 to -5 to tips.
    /// </summary>
    public int IsCanStr(WarShipProfile profile, ushort pos)
    {
        return controller.IsCanStrFittingSlot(profile, pos);
    }


    /// <summary>
    /// Swaps a pair of background objects and recolours texts according to slotState. Call it only
    /// after SetCellItem has set that state. Locked cells only swap bg05 and bg06.
    /// </summary>
    void SetItemSelectStatus(FittingGridItem item, bool isChoose)
    {
        if (item.slotState == EnumFittingSlotState.unFitting_status)
        {
            item.bg04.SetActive(isChoose);
            item.bg03.SetActive(!isChoose);

            if (isChoose)
            {
                item.noFittingEffect.color = new Color32(216, 216, 216, 255);
                item.noFittingEffectText.color = new Color32(216, 216, 216, 255);
                item.noFittingStr.color = new Color32(216, 216, 216, 255);
                item.noFittingStrText.color = new Color32(216, 216, 216, 255);
            }
            else
            {
                item.noFittingEffect.color = new Color32(167, 175, 184, 255);
                item.noFittingEffectText.color = new Color32(167, 175, 184, 255);
                item.noFittingStr.color = new Color32(167, 175, 184, 255);
                item.noFittingStrText.color = new Color32(167, 175, 184, 255);
            }
        }
        else if (item.slotState == EnumFittingSlotState.unLockAndFit_status)
        {
            item.bg02.SetActive(isChoose);
            item.bg01.SetActive(!isChoose);

            if (isChoose)
            {
                item.strLvName.color = new Color32(216, 216, 216, 255);
                item.strLv.color = new Color32(216, 216, 216, 255);
                item.strLvArrow.color = new Color32(170, 170, 170, 255);
                item.nextStrLv.color = new Color32(216, 216, 216, 255);
                item.effectName.color = new Color32(216, 216, 216, 255);
                item.effect.color = new Color32(216, 216, 216, 255);
                item.effectArrow.color = new Color32(170, 170, 170, 255);
                item.nextEffect.color = new Color32(216, 216, 216, 255);

                // In the selected equipped style every attribute row is recoloured, including the
                // hidden empty placeholder.
                for (int i = 0; i < item.attriList.Count; i++)
                {
                    item.attriList[i].addBg.color = new Color32(117, 134, 150, 255);
                    item.attriList[i].arrow.color = new Color32(118, 242, 234, 255);
                    item.attriList[i].nextValue.color = new Color32(118, 242, 234, 255);
                    item.attriList[i].attriName.color = new Color32(84, 92, 92, 255);
                    item.attriList[i].attrIcon.color = new Color32(84, 92, 92, 255);
                    item.attriList[i].value.color = new Color32(84, 92, 92, 255);
                    item.attriList[i].empty.color = new Color32(84, 92, 92, 255);
                }
            }
            else
            {
                item.strLvName.color = new Color32(166, 175, 182, 255);
                item.strLv.color = new Color32(166, 175, 182, 255);
                item.strLvArrow.color = new Color32(255, 255, 255, 255);
                item.nextStrLv.color = new Color32(166, 175, 182, 255);
                item.effectName.color = new Color32(166, 175, 182, 255);
                item.effect.color = new Color32(166, 175, 182, 255);
                item.effectArrow.color = new Color32(255, 255, 255, 255);
                item.nextEffect.color = new Color32(166, 175, 182, 255);

                for (int i = 0; i < item.attriList.Count; i++)
                {
                    item.attriList[i].addBg.color = new Color32(44, 64, 82, 255);
                    item.attriList[i].arrow.color = new Color32(167, 175, 184, 255);
                    item.attriList[i].nextValue.color = new Color32(167, 175, 184, 255);
                    item.attriList[i].attriName.color = new Color32(167, 175, 184, 255);
                    item.attriList[i].attrIcon.color = new Color32(167, 175, 184, 255);
                    item.attriList[i].value.color = new Color32(167, 175, 184, 255);
                    item.attriList[i].empty.color = new Color32(167, 175, 184, 255);
                }
            }
        }
        else
        {
            item.bg06.SetActive(isChoose);
            item.bg05.SetActive(!isChoose);
        }
    }

    /// <summary>
    /// On code 1, builds a payload with the ship instance id and the selected slot. Any other
    /// listed code selects a tip text, and a code not listed leaves the text empty, so nothing is
    /// shown.
    /// </summary>
    private void StrengthAccessoriesBtn(PointerEventData data)
    {
        int isCanStr = IsCanStr(profile, (ushort)curStartIndex);
        var text = string.Empty;
        var maxStrLv = string.Empty;
        if (isCanStr == 1)
        {
                 var payload = new acs_fit_payload();
                 payload.ship_id = profile.InstanceId;
                 payload.pos = (ushort)curStartIndex;
            // Only the Send line is guarded, so a click while isClickStrBtn is false does nothing
            // at all.
            if(isClickStrBtn) 
            NetCore.Instance.Send(ENetMsgId.accessories_evolution_req, payload);


           
        }
        else if (isCanStr == 0)
        {
            text = DataCenter.Instance.GetConfigData<TranslationConfig>(73865).text;
        }
        else if (isCanStr == -1)
        {
            text = DataCenter.Instance.GetConfigData<TranslationConfig>(73866).text;
        }
        else if (isCanStr == -2)
        {
            text = DataCenter.Instance.GetConfigData<TranslationConfig>(73024).text;
        }
        else if (isCanStr == -3)
        {
            text = DataCenter.Instance.GetConfigData<TranslationConfig>(73867).text;
        }
        else if (isCanStr == -4)
        {
            // Inserts the LimitLevelList entry at the slot's current level into the tip format.
            // Example: level 3 reads LimitLevelList[3], so the level must be below the list count.
            var value = profile.GetGridStrLv(curStartIndex);
            maxStrLv = controller.LimitLevelList[value].ToString();
            text = DataCenter.Instance.GetConfigData<TranslationConfig>(50143).text;
            text = string.Format(text, maxStrLv);
        }
        else if (isCanStr == -5)
        {
            text = DataCenter.Instance.GetConfigData<TranslationConfig>(67992).text;
        }
        
        // Text stays empty after a sent request or an unmapped code.
        if (text != string.Empty)
        {
            ShowTipsUI.Instance.ShowTips(text,1);
        }


    }
    private void HelpClick(PointerEventData eventData)
    {
        GuideTipUI.Instance.OpenUI(EnumTipPlane.PartEnhance);
    }

    /// <summary>
    /// 选中栏位
    /// </summary>
    /// <param name="data"></param>
    /// 
    int curStartIndex;

    /// <summary>
    /// Removes the highlight from the previously selected cell, then reads the character at index
    /// 15 of the pressed object's name as a 0-based digit. Example: '2' gives curStartIndex 3 and
    /// highlights gridList[2]. A non-digit there makes int.Parse throw.
    /// </summary>
    void SelectFittingBtn(PointerEventData data)
    {

        var preClick = gridList[curStartIndex - 1];
        SetItemSelectStatus(preClick, false);
        var go = data.pointerPress;
        var index = go.name.Substring(15, 1);

        curStartIndex = int.Parse(index) + 1;

        SetItemSelectStatus(gridList[curStartIndex - 1], true);

        // Only the cost and button state follow the new selection; cell contents are not redrawn.
        RefreshCostNum(profile.GetGridStrLv(curStartIndex));
        UpdateEnhanceBtnState();
    }
    /// <summary>
    /// 点击装备附件
    /// </summary>
    /// <param name="data"></param>
   
    void AddAcceBtnClick(PointerEventData data)
    {
        // Reads the same name position on the pressed object's grandparent. Both registered
        // targets, Notadded/noFitting and Normal/IconBgInfo, sit two levels below the cell root,
        // so the grandparent is always the cell.
        var go = data.pointerPress;
        var index = go.transform.parent.parent.name.Substring(15, 1);
        UDebug.Log("index"+ index);

        var slot = ushort.Parse(index) + 1;
        // The 1-based slot goes to CharacterDetailsUI together with the profile.
        UIBase<CharacterDetailsUI>.Instance.SetAccessoriesCallBack((ushort)slot, profile,true);
    }
    /// <summary>
    /// Blocks further requests, then redraws only the selected cell before its cost, so both show
    /// the new level. The flash chain it starts sets isClickStrBtn back to true when it finishes.
    /// </summary>
    public void OnReceiveRefreshCell()
    {
        isClickStrBtn = false;
        SetCellItem(gridList[curStartIndex - 1], curStartIndex - 1, curStartIndex);

        RefreshCostNum(profile.GetGridStrLv(curStartIndex));
        AddPlayFlash();
        AnalyseManager.OnEvent("FittingStrSuccess");
        UpdateEnhanceBtnState();
    }
    /// <summary>
    /// Second effect of the chain, parented to this panel's parent, and it also sends a voice
    /// event. When its TextGroup animation completes, the pooled object is deleted and
    /// strengthening is allowed again.
    /// </summary>
    public void AddAndPlayFx()
    {
        GameObject FX_UI_Frame_Flash01 = Summoner.AssetManager.LoadGameObjectPooledSync("FX_UI_Frame_Flash01", true);
        FX_UI_Frame_Flash01.transform.SetParent(thisGameObject.transform.parent);
        FX_UI_Frame_Flash01.name = "FX_UI_Frame_Flash01";
        FX_UI_Frame_Flash01.transform.localScale = Vector3.one;
        AnimationCallUI animationCallUI = FX_UI_Frame_Flash01.transform.Find("TextGroup").GetComponent<AnimationCallUI>();

        NewVersionVoiceInfo voiceInfo = NewVersionVoiceInfo.Instance.GetNewVersionVoiceInfo(EnumUIVoice.ResearchStrengthsVoice);
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.NewVersionVoice, voiceInfo);

        animationCallUI.onItemPlayAnimationComplete = (GameObject go) =>
        {
            FX_UI_Frame_Flash01.name = "FX_UI_Frame_Flash01";
            Summoner.AssetManager.DeleteAsset(FX_UI_Frame_Flash01);
            isClickStrBtn = true;
        };
    }
    /// <summary>
    /// First effect of the chain, placed at the selected cell's origin. Its completion deletes it
    /// and starts AddAndPlayFx, so the two effects play one after the other.
    /// </summary>
    public void AddPlayFlash()
    {
        GameObject FX_shaoguang_UI_01 = Summoner.AssetManager.LoadGameObjectPooledSync("FX_shaoguang_UI_01", true);
        FX_shaoguang_UI_01.transform.SetParent(gridList[curStartIndex - 1].Obj.transform);
        FX_shaoguang_UI_01.name = "FX_shaoguang_UI_01";
        FX_shaoguang_UI_01.transform.localScale = Vector3.one;
        FX_shaoguang_UI_01.transform.localPosition = Vector3.zero;
        AnimationCallUI animationCallUI = FX_shaoguang_UI_01.GetComponent<AnimationCallUI>();
        animationCallUI.onItemPlayAnimationComplete = (GameObject go) =>
        {
            FX_shaoguang_UI_01.name = "FX_shaoguang_UI_01";
            Summoner.AssetManager.DeleteAsset(FX_shaoguang_UI_01);
            AddAndPlayFx();
        };

    }

    /// <summary>
    /// Caches a cell's children by fixed paths. Transform.Find returns null for a missing path, so
    /// a prefab without one of these children fails here.
    /// </summary>
    [Serializable]
    public class FittingGridItem
    {
        public GameObject Obj;
        public GameObject Normal;

        public GameObject Notadded;

        public GameObject Lock;

        public GameObject noFitting;

        public Image iconBg;
        public Image iconType;
        public Image fittingIcon;
        public Text num;

        public List<Image> starsList;

        public GameObject bg01;
        public GameObject bg02;
        public GameObject bg03;
        public GameObject bg04;
        public GameObject bg05;
        public GameObject bg06;
        public Text strLvName;
        public Text strLv;
        public Text strMax;
        public Image strLvArrow;
        public Text nextStrLv;
        public Text effectName;
        public Text effect;
        public Text effectMax;
        public Image effectArrow;
        public Text nextEffect;
        public GameObject info;
        public List<attriInfo> attriList;
        public Text noFittingStrText;
        public Text noFittingEffectText;
        public Text noFittingStr;
        public Text noFittingEffect;
        public Text unLockLvNumber;
        public Image up;

        public EnumFittingSlotState slotState;
        public FittingGridItem(GameObject obj)
        {
            Obj = obj;
            Normal = obj.transform.Find("Normal").gameObject;
            Notadded = obj.transform.Find("Notadded").gameObject;
            Lock = obj.transform.Find("lock").gameObject;
            bg01 = obj.transform.Find("Normal/bg01").gameObject;
            bg02 = obj.transform.Find("Normal/bg02").gameObject;
            // bg03 and bg04 are the Notadded pair and bg05 and bg06 the lock pair, matching their
            // use in SetItemSelectStatus.
            bg03 = obj.transform.Find("Notadded/bg01").gameObject;
            bg04 = obj.transform.Find("Notadded/bg02").gameObject;
            bg05 = obj.transform.Find("lock/bg01").gameObject;
            bg06 = obj.transform.Find("lock/bg02").gameObject;
            iconBg = obj.transform.Find("Normal/IconBgInfo/iconBg").GetComponent<Image>();
            iconType = obj.transform.Find("Notadded/noFitting/iconType").GetComponent<Image>();
            noFitting = obj.transform.Find("Notadded/noFitting").gameObject;
            fittingIcon = obj.transform.Find("Normal/IconBgInfo/fittingIcon").GetComponent<Image>();
            num = obj.transform.Find("Normal/IconBgInfo/num").GetComponent<Text>();
            Transform starTs = obj.transform.Find("Normal/IconBgInfo/stars");
            starsList = new List<Image>();
            starsList.Clear();
            // Star names are built from a counter over the child count. Example: three children
            // give star01, star02 and star03.
            for (int i = 1; i <= starTs.transform.childCount; i++)
            {
                Image star = obj.transform.Find("Normal/IconBgInfo/stars/star0" + i).GetComponent<Image>();
                starsList.Add(star);
            }
            strLvName = obj.transform.Find("Normal/strLvName").GetComponent<Text>();
            strLv = obj.transform.Find("Normal/strLvName/strLv").GetComponent<Text>();
            strMax = obj.transform.Find("Normal/strLvName/strMax").GetComponent<Text>();
            strLvArrow = obj.transform.Find("Normal/strLvName/strLvArrow").GetComponent<Image>();
            nextStrLv = obj.transform.Find("Normal/strLvName/strLvArrow/nextStrLv").GetComponent<Text>();
            effectName = obj.transform.Find("Normal/effectName").GetComponent<Text>();
            effect = obj.transform.Find("Normal/effectName/effect").GetComponent<Text>();
            effectMax = obj.transform.Find("Normal/effectName/effectMax").GetComponent<Text>();
            effectArrow = obj.transform.Find("Normal/effectName/effectArrow").GetComponent<Image>();
            nextEffect = obj.transform.Find("Normal/effectName/effectArrow/nextEffect").GetComponent<Text>();
            info = obj.transform.Find("Normal/info").gameObject;
            up = obj.transform.Find("Normal/up").GetComponent<Image>();
            attriList = new List<attriInfo>();
            attriList.Clear();
            // One attribute row per child of info, in order, so the child count limits how many
            // attributes a cell can show.
            for (int i = 0; i < info.transform.childCount; i++)
            {
                attriInfo attri = new attriInfo(info.transform.GetChild(i).gameObject);
                attriList.Add(attri);
            }
            noFittingStrText = obj.transform.Find("Notadded/strLvName/strLv").GetComponent<Text>();
            noFittingEffectText = obj.transform.Find("Notadded/effectName/effect").GetComponent<Text>();
            noFittingStr = obj.transform.Find("Notadded/strLvName").GetComponent<Text>();
            noFittingEffect = obj.transform.Find("Notadded/effectName").GetComponent<Text>();
            unLockLvNumber = obj.transform.Find("lock/item/Number").GetComponent<Text>();
            // Stays locked until SetCellItem assigns the real state.
            slotState = EnumFittingSlotState.lock_status;
        }
    }
    /// <summary>
    /// References for one attribute row inside a cell's info group, found by fixed child names.
    /// </summary>
    public class attriInfo
    {
        public Text attriName;
        public Text value;
        public Text arrow;
        public Text nextValue;
        public Image attrIcon;
        public Image addBg;
        public Text empty;
        public attriInfo(GameObject obj)
        {
            attriName = obj.transform.Find("01").GetComponent<Text>();
            value = obj.transform.Find("value").GetComponent<Text>();
            arrow = obj.transform.Find("addBg/arrow").GetComponent<Text>();
            addBg = obj.transform.Find("addBg").GetComponent<Image>();
            nextValue = obj.transform.Find("addBg/nextValue").GetComponent<Text>();
            attrIcon = obj.transform.Find("icon").GetComponent<Image>();
            empty = obj.transform.Find("empty").GetComponent<Text>();
        }
    }

    /// <summary>
    /// Set by SetCellItem; selects the background pair and colour scheme used in
    /// SetItemSelectStatus.
    /// </summary>
    public enum EnumFittingSlotState
    {
        lock_status,
        unFitting_status,
        unLockAndFit_status,
    }
}
