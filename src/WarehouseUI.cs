/*
 * Shows the player's owned ships as a recycled grid of cards, filtered by ship type and sorted by
 * an order type picked from two drop-down panels. OnLoad finds the UI pieces and wires the
 * callbacks. UpdateCardPanel then filters ownShipList into showShipList and passes its count to
 * the warp content, which calls back OnFirstInitItem and RefreshCardInfo to fill pooled items.
 * Click handlers parse a grid item's object name as an index into showShipList. Card clicks stay
 * blocked behind bClick and a mask until the entrance coroutine calls PlayAnimationFinish. Locking
 * is two-step: LockBtnClick stores the target and sends the request, and GetLockSuccess applies
 * the result.
 */
using Game.Config;
using Game.Event;
using Game.UI;
using System.Collections;
using System.Collections.Generic;
using Manager;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class WarehouseUI : UIBase<WarehouseUI>
{
    /// <summary>
    /// Set by SetController through an "as" cast; OnLoad calls it immediately, so it must be set
    /// before the screen loads.
    /// </summary>
    private WarehouseController controller;
    private Text mCapacityText;
    private Text mShowTypeText;
    private Text mOrderTypeText;
    private GameObject cardParent;
    private GameObject showTypePanel;
    private GameObject orderTypePanel;
    private GameObject typeMask;
    private GameObject mMask;

    private Sprite lockSprite;
    private Sprite openSprite;
    private Sprite normalSprite;
    private Sprite hlSprite;
    private Color typeNormalColor;
    private Color typeHLColor;

    private UIWarpContent warpContent;

    /// <summary>
    /// Number of items the warp content shows at once; only these indices are touched by the
    /// entrance animation.
    /// </summary>
    private int maxNum;
    /// <summary>
    /// Owned count from the last OnVisible, compared with the new count to decide a rebuild and
    /// with storeShipMax for the full-storage prompt.
    /// </summary>
    private uint ownShipNum;
    private uint storeShipMax;
    private ShipType cardShowType;
    private CardOrderType cardOrderType;
    /// <summary>
    /// Chooses between the animated and the instant path in ShowItemInfoPlayAnim; OnVisible clears
    /// it while it rebuilds the grid.
    /// </summary>
    private bool bPlayShipAni;
    /// <summary>
    /// Gate for card clicks: false from OnFirstInitItem until PlayAnimationFinish.
    /// </summary>
    private bool bClick;
    /// <summary>
    /// Set after a filter or order change so that rebuild does not raise the full-storage prompt;
    /// reset in OnVisible.
    /// </summary>
    private bool isSelectType;
    /// <summary>
    /// Pending lock request: the profile and the icon clicked in LockBtnClick, read later by
    /// GetLockSuccess.
    /// </summary>
    private WarShipProfile lockShipProfile;
    private Image curLockImage;

    private List<WarShipProfile> ownShipList = new List<WarShipProfile>();
    private List<WarShipProfile> showShipList = new List<WarShipProfile>();
    /// <summary>
    /// Skill progress coroutines keyed by the pooled item's GameObject instance ID; created on
    /// first use.
    /// </summary>
    private Dictionary<int, Coroutine> skillUpCorDic;
    /// <summary>
    /// Local position of the team number text, captured once so the shift in the team 101 branch
    /// can be undone on reused items.
    /// </summary>
    private bool hasInitNumPos = false;
    private Vector3 formationNumPos;


    public override string ComponentName
    {
        get { return "WarehouseUI"; }
    }

    public override void SetController(Controller c)
    {
        controller = c as WarehouseController;
    }

    protected override string ComponentPath
    {
        get { return "WarehouseUI"; }
    }

    public override EnumUIType ComponentType
    {
        get { return EnumUIType.Camp; }
    }

    protected override void OnInit()
    {
        base.OnInit();
    }

    /// <summary>
    /// The warp content callbacks are assigned before UpdateCardPanel calls Init, so the items it
    /// creates are filled through RefreshCardInfo.
    /// </summary>
    protected override void OnLoad()
    {
        UDebug.Log("WarehouseUI:OnLoad");
        mCapacityText = GetUIObject("Capacity/TextNum").GetComponent<Text>();
        mShowTypeText = GetUIObject("RightButton/ShowType/Button/ShowText").GetComponent<Text>();
        mOrderTypeText = GetUIObject("RightButton/OrderType/Button/OrderText").GetComponent<Text>();
        cardParent = GetUIObject("ScrollView/ScrollRect/ItemParent");
        warpContent = GetUIObject("ScrollView").GetComponent<UIWarpContent>();
        showTypePanel = GetUIObject("RightButton/ShowType/ShowTypePanel");
        orderTypePanel = GetUIObject("RightButton/OrderType/OrderTypePanel");
        typeMask = GetUIObject("RightButton/TypeMask");
        mMask = GetUIObject("Mask");

        lockSprite = Summoner.AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_t_suo_close");
        openSprite = Summoner.AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_t_suo_open");
        normalSprite = Summoner.AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_yeiqna_5");
        hlSprite = Summoner.AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_yeiqna_52");
        typeNormalColor = new Color32(220, 225, 230, 255);
        typeHLColor = new Color32(53, 56, 57, 255);

        EventTriggerListener.Get(GetUIObject("Top/Close")).onClick = OnClose;
        EventTriggerListener.Get(GetUIObject("RightButton/ShowType/Button")).onClick = OnShowTypeClick;
        EventTriggerListener.Get(GetUIObject("RightButton/OrderType/Button")).onClick = OnOrderTypeClick;
        EventTriggerListener.Get(typeMask).onClick = OnClickTypeMask;
        AddTypeClickEvent();

        warpContent.goItemPrefab = "kapai_button_item";
        warpContent.onFirstInitializeItem = (OnFirstInitItem);
        warpContent.onInitializeItem = RefreshCardInfo;

        // For example, a viewCount of 4 and a maxPerLine of 3 give 12 visible items.
        maxNum = warpContent.viewCount * warpContent.maxPerLine;
        storeShipMax = controller.GetStoreShipNumMax();

        controller.GetShipTypeText(cardShowType, mShowTypeText);
        // If no text config exists for the order type, the label is left unchanged.
        controller.GetOrderTypeText(cardOrderType)?.SetText(mOrderTypeText);
        UpdateCardPanel(cardShowType, cardOrderType);
    }

    /// <summary>
    /// Hiding stops every skill progress coroutine, so none keeps writing to pooled items that are
    /// off screen.
    /// </summary>
    protected override void OnDisVisible()
    {
        base.OnDisVisible();
        Clear();
    }

    protected override void OnVisible()
    {
        base.OnVisible();
        // Count from the previous visit, or 0 on the first one, used below to detect changes made
        // while hidden.
        uint lastOwnNum = ownShipNum;
        ownShipList = controller.GetOwnShipList();
        ownShipNum = (uint)ownShipList.Count;
        TranslationConfig configData = DataCenter.Instance.GetConfigData<TranslationConfig>(11014112);
        // Fills the capacity label with the owned count and the storage maximum.
        configData.SetText(mCapacityText, ownShipNum, storeShipMax);
        MusicConfig configData2 = DataCenter.Instance.GetConfigData<MusicConfig>(1004);
        var musicInfo = MusicInfo.Instance.GetMusicInfo(configData2.name);
        EventCenter.Instance.SendEvent(EnumEventType.PlayBGM, musicInfo);
      

        // Camera movement stays off while the screen is shown; OnClose turns it back on.
        CameraController.Instance.IsAllowMove = false;
        bClick = true;
        bPlayShipAni = true;
        isSelectType = false;
        lockShipProfile = null;
        curLockImage = null;
        // A fresh filtered and ordered list, built only to compare its size with the current
        // showShipList.
        List<WarShipProfile> curOwnShipList = controller.GetOwnShipList();
        List<WarShipProfile> ships = new List<WarShipProfile>();
        ships = CommonFunction.GetShipProfileByDisplayType(curOwnShipList, cardShowType);
        ships = CommonFunction.GetShipProfileByOrderType(ships, cardOrderType);
        // Rebuild the grid only when the owned count or the filtered count changed while the
        // screen was hidden; otherwise the existing items are kept and refreshed in place.
        if (lastOwnNum != curOwnShipList.Count || showShipList.Count != ships.Count)
        {
            bPlayShipAni = false;
            ownShipList = controller.GetOwnShipList();
            showShipList = CommonFunction.GetShipProfileByDisplayType(ownShipList, cardShowType);
            showShipList = CommonFunction.GetShipProfileByOrderType(showShipList, cardOrderType);
            // Pooled items are returned before Init sets them up for the new count.
            warpContent.Recycle();
            warpContent.Init(showShipList.Count);
            bPlayShipAni = true;
        }
        else
        {
            warpContent.RefreshShowItemData();
        }
    }

    /// <summary>
    /// Stops each tracked coroutine and empties the dictionary; does nothing if no coroutine was
    /// ever started.
    /// </summary>
    private void Clear()
    {
        if (skillUpCorDic != null)
        {
            foreach (var pair in skillUpCorDic)
            {
                CoroutineManager.Instance.StopCoroutine(pair.Value);
            }
            skillUpCorDic.Clear();
        }
    }

    /// <summary>
    /// Runs when the grid is first filled: blocks card clicks behind the mask until the entrance
    /// animation calls PlayAnimationFinish.
    /// </summary>
    private void OnFirstInitItem()
    {
        bClick = false;
        mMask.SetActive(true);
        CoroutineManager.Instance.StartCoroutine(ShowItemInfoPlayAnim());
    }

    /// <summary>
    /// Fills one pooled item from showShipList[dataIndex] and ignores indices past the end.
    /// Handlers and visuals are reassigned on every call because an item can be reused for a
    /// different ship.
    /// </summary>
    private void RefreshCardInfo(GameObject go, int dataIndex, int realIndex)
    {
        if (dataIndex >= showShipList.Count)
            return;

        WarShipProfile profile = showShipList[dataIndex];
        PointerEventTrigger.Get(GetUIObject(go.transform, "kapai_button_item")).onClick = OnClickCardInfo;
        Sprite texture = controller.GetCardSprite(profile);
        Image pic = GetUIObject(go.transform, "kapai_button_item/shipImg").GetComponent<Image>();
        pic.sprite = texture;
        GetUIObject(go.transform, "kapai_button_item/ShadowImg").GetComponent<Image>().sprite = texture;
        // Expedition ships show the task marker, and OnClickCardInfo ignores clicks on them.
        if (profile.CurrentSelfState == EnumOwnedShipState.Expedition)
        {
            GetUIObject(go.transform, "kapai_button_item/task").gameObject.SetActive(true);
        }
        else
        {
            GetUIObject(go.transform, "kapai_button_item/task").gameObject.SetActive(false);
        }
        SetItemStar(go, profile.WarshipStar);

        CommonFunction.GetShipTypeIconNameByType(GetUIObject(go.transform, "kapai_button_item/TypeImg").GetComponent<Image>(), profile.Class);

        TranslationConfig nameLang = DataCenter.Instance.GetConfigData<TranslationConfig>(78141);
        nameLang.SetText(GetUIObject(go.transform, "kapai_button_item/Name_bg/NameText").GetComponent<Text>(), profile.UnitName);
        TranslationConfig levelLang = DataCenter.Instance.GetConfigData<TranslationConfig>(78142);
        levelLang.SetText(GetUIObject(go.transform, "kapai_button_item/LevelText/LevelText").GetComponent<Text>(), profile.Level);

        GameObject lockObj = GetUIObject(go.transform, "kapai_button_item/LockImg");
        if (!profile.LockState)
        {
            lockObj.GetComponent<Image>().sprite = openSprite;
        }
        else
        {
            lockObj.GetComponent<Image>().sprite = lockSprite;
        }
        PointerEventTrigger.Get(lockObj).onClick = LockBtnClick;


        GameObject formationObj = GetUIObject(go.transform, "kapai_button_item/Team");
        Text formationTxt = GetUIObject(go.transform, "kapai_button_item/Team/Num").GetComponent<Text>();
        // Taken from the first item refreshed, so every item is assumed to share the same layout
        // position for this text.
        if (!hasInitNumPos)
        {
            hasInitNumPos = true;
            formationNumPos = new Vector3(formationTxt.transform.localPosition.x, formationTxt.transform.localPosition.y, formationTxt.transform.localPosition.z);
        }
        Image formationImg = GetUIObject(go.transform, "kapai_button_item/Team/dui").GetComponent<Image>();
        int tempTeamNum = UserManager.Instance.GetTeamNumByShipID(profile.InstanceId);
        // A value of 0 or less hides the team marker. The value 101 hides the team image, shifts
        // the text 27.8 to the right of the saved position and shows translated text. Any other
        // positive value shows the image, restores the saved position and prints the number.
        if (tempTeamNum > 0)
        {
            formationObj.SetActive(true);
            if (tempTeamNum == 101)
            {
                formationImg.gameObject.SetActive(false);
                formationTxt.transform.localPosition = new Vector3(formationNumPos.x + 27.8f, formationNumPos.y, formationNumPos.z);
                var _lang1 = DataCenter.Instance.GetConfigData<TranslationConfig>(DataCenter.Instance.GetConfigData<TextConfig>(2055).textTransint);
                _lang1.SetText(formationTxt, _lang1.text);
            }
            else
            {
                formationImg.gameObject.SetActive(true);
                // The position is restored because this pooled item may have been shifted by an
                // earlier 101 refresh.
                formationTxt.transform.localPosition = formationNumPos;
                TranslationConfig lang = DataCenter.Instance.GetConfigData<TranslationConfig>(78143);
                lang.SetText(formationTxt, tempTeamNum);
            }
        }
        else
        {
            formationObj.SetActive(false);
        }


        GameObject btgObj = GetUIObject(go.transform, "kapai_button_item/BG");
        Image btgImg = btgObj.GetComponent<Image>();
        controller.GetShipBGSpriteNameByStarts(btgImg, profile.WarshipStar);


        GameObject skillUpObj = GetUIObject(go.transform, "kapai_button_item/skillUp");
        skillUpObj.SetActive(profile.IsSkillSlotUpping);
        // The key follows the pooled object, not the ship. When an item is reused, its old
        // coroutine is stopped so two coroutines never write to the same progress image.
        int itemKey = go.GetInstanceID();
        Coroutine oldCor;
        if (skillUpCorDic != null && skillUpCorDic.TryGetValue(itemKey, out oldCor))
        {
            CoroutineManager.Instance.StopCoroutine(oldCor);
            skillUpCorDic.Remove(itemKey);
        }
        if (profile.IsSkillSlotUpping)
        {
            PointerEventTrigger.Get(skillUpObj).onClick = SkillUpClick;
            if (skillUpCorDic == null)
            {
                skillUpCorDic = new Dictionary<int, Coroutine>();
            }
            // One progress coroutine runs per pooled item; the item's previous one is stopped above
            // before this starts. All entries are stopped and cleared in Clear when the screen hides.
            Image progress = GetUIObject(skillUpObj.transform, "jindu").GetComponent<Image>();
            Coroutine lastCor = CoroutineManager.Instance.StartCoroutine(SkillUpProgress(profile, progress));
            skillUpCorDic[itemKey] = lastCor;
        }
    }

    /// <summary>
    /// Walks showShipList but fills only indices below maxNum, using each index both as data index
    /// and as the child name under cardParent. The first item's background ignores raycasts until
    /// PlayAnimationFinish turns them back on.
    /// </summary>
    private IEnumerator ShowItemInfoPlayAnim()
    {
        for (int i = 0; i < showShipList.Count; i++)
        {
            if (i >= maxNum)
                continue;
            GameObject itemObj = GetUIObject(cardParent.transform, i.ToString());
            if (i == 0)
            {
                GetUIObject(itemObj.transform, "kapai_button_item/BG").GetComponent<Image>().raycastTarget = false;
            }
            RefreshCardInfo(itemObj, i, i);
            if (bPlayShipAni)
            {
                // Each item waits 0.01 seconds, is placed at its grid position, then plays the
                // entrance animation, which staggers the cards.
                yield return StaticCoroutine.WaitForSecond(0.01f);
                itemObj.transform.localPosition = warpContent.getLocalPositionByIndex(i);
                var anim = GetUIObject(itemObj.transform, "kapai_button_item").GetComponent<Animation>();
                anim.Play("kaipai_button_itemNew");
                itemObj.SetActive(true);

                // Detects the last visible item. With 5 ships and maxNum 12 this is i == 4; with
                // 30 ships it is i == 11, and indices 12 to 29 are skipped by the continue above.
                if (i == Mathf.Min(showShipList.Count - 1, maxNum - 1))
                {
                    yield return StaticCoroutine.WaitForSecond(0.01f);
                    PlayAnimationFinish(null);
                }
            }
            else
            {
                // Without animation the item is shown at full alpha right away, so it is not left
                // at an animation's start state.
                itemObj.SetActive(false);
                GetUIObject(itemObj.transform, "kapai_button_item").GetComponent<CanvasGroup>().alpha = 1f;
                itemObj.SetActive(true);              
            }
        }

        // Without animation, or with an empty list, the loop never reaches the finish call, so it
        // is made here and releases the mask and clicks.
        if (!bPlayShipAni || showShipList.Count == 0)
            PlayAnimationFinish(null);
        yield return null;
    }

    /// <summary>
    /// Updates the fill once per second as 1 minus remaining over maximum time; for example, 30
    /// left of 120 gives 0.75. When the time reaches zero it hides the skillUp object, the image's
    /// parent. If the time is already zero at the start, the loop never runs and nothing is hidden.
    /// </summary>
    private IEnumerator SkillUpProgress(WarShipProfile profile, Image image)
    {
        while (profile.SkillSlotUpTime > 0)
        {
            image.fillAmount = 1f - (float)profile.SkillSlotUpTime / profile.SkillSlotUpTimeMax;
            yield return StaticCoroutine.WaitForSecond(1);
            if (profile.SkillSlotUpTime <= 0)
            {
                image.transform.parent.gameObject.SetActive(false);
                break;
            }
        }
        yield return null;
    }

    /// <summary>
    /// Turns on stars 1 to 6 up to showIndex. For example, 4 shows star1 to star4 and hides star5
    /// and star6; 0 hides all and 7 or more shows all.
    /// </summary>
    private void SetItemStar(GameObject itemObj, int showIndex)
    {
        for (int i = 1; i < 7; ++i)
        {
            GameObject go = GetUIObject(itemObj.transform, "kapai_button_item/StarGroup/star" + i);
            if (i <= showIndex)
            {
                go.SetActive(true);
            }
            else
            {
                go.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Panel children are named 0 to 6 and 0 to 2; the item click handlers parse these names back
    /// into enum values.
    /// </summary>
    private void AddTypeClickEvent()
    {
        for (int i = 0; i < 7; i++)
        {
            PointerEventTrigger.Get(GetUIObject(showTypePanel.transform, i.ToString())).onClick = OnShowTypeItemClick;
        }
        for (int i = 0; i < 3; i++)
        {
            PointerEventTrigger.Get(GetUIObject(orderTypePanel.transform, i.ToString())).onClick = OnOrderTypeItemClick;
        }
    }

    /// <summary>
    /// Opening one panel closes the other; the mask catches clicks outside and highlights the
    /// current choice.
    /// </summary>
    private void OnShowTypeClick(PointerEventData eventData)
    {
        orderTypePanel.SetActive(false);
        showTypePanel.SetActive(true);
        typeMask.SetActive(true);

        SetSelectFrameColor(showTypePanel, 7, (int)cardShowType);
    }

    private void OnOrderTypeClick(PointerEventData eventData)
    {
        showTypePanel.SetActive(false);
        orderTypePanel.SetActive(true);
        typeMask.SetActive(true);

        SetSelectFrameColor(orderTypePanel, 3, (int)cardOrderType);
    }

    /// <summary>
    /// Picking the current type returns early, before the mask is hidden and without a rebuild.
    /// </summary>
    private void OnShowTypeItemClick(PointerEventData eventData)
    {
        showTypePanel.SetActive(false);
        string temp = eventData.pointerPress.transform.name;
        // The clicked child's name is the ShipType value.
        int type = int.Parse(temp);
        if (type == (int)cardShowType)
            return;
        cardShowType = (ShipType)type;
        controller.GetShipTypeText(cardShowType, mShowTypeText);
        typeMask.SetActive(false);
        isSelectType = true;

        UpdateCardPanel(cardShowType, cardOrderType);
    }

    private void OnOrderTypeItemClick(PointerEventData eventData)
    {
        orderTypePanel.SetActive(false);
        string temp = eventData.pointerPress.transform.name;
        // The clicked child's name is the CardOrderType value.
        int type = int.Parse(temp);
        if (type == (int)cardOrderType)
            return;
        cardOrderType = (CardOrderType)type;
        controller.GetOrderTypeText(cardOrderType)?.SetText(mOrderTypeText);
        typeMask.SetActive(false);
        isSelectType = true;

        UpdateCardPanel(cardShowType, cardOrderType);
    }

    /// <summary>
    /// Filters by type, then orders, starting from the ownShipList snapshot rather than asking the
    /// controller again. Recycle comes before Init so the grid is rebuilt for the new count.
    /// </summary>
    private void UpdateCardPanel(ShipType shipType, CardOrderType orderType)
    {
        warpContent.Recycle();
        showShipList = CommonFunction.GetShipProfileByDisplayType(ownShipList, shipType);       
        showShipList = CommonFunction.GetShipProfileByOrderType(showShipList, orderType);
        warpContent.Init(showShipList.Count);
    }

    /// <summary>
    /// Highlights child index and resets the rest; index is an enum value, so enum values must
    /// match child names 0 to max-1.
    /// </summary>
    private void SetSelectFrameColor(GameObject go, int max, int index)
    {
        for (int i = 0; i < max; ++i)
        {
            Image image = GetUIObject(go.transform, i + "/Btn").GetComponent<Image>();
            Text text = GetUIObject(go.transform, i + "/Text").GetComponent<Text>();
            if (i == index)
            {
                image.sprite = hlSprite;
                text.color = typeHLColor;
            }
            else
            {
                image.sprite = normalSprite;
                text.color = typeNormalColor;
            }
        }
    }

    private void OnClickTypeMask(PointerEventData eventData)
    {
        showTypePanel.SetActive(false);
        orderTypePanel.SetActive(false);
        typeMask.SetActive(false);
    }

    /// <summary>
    /// Ignored until the entrance animation finishes. The clicked object's parent is the grid item,
    /// whose name is parsed as the showShipList index.
    /// </summary>
    private void OnClickCardInfo(PointerEventData eventData)
    {
        if (bClick == false)
        {
            UDebug.Log("动画未播放完毕");
            return;
        }
        string temp = eventData.pointerPress.transform.parent.name;
        int index = int.Parse(temp);
        WarShipProfile profile = showShipList[index];
        if (profile.CurrentSelfState == EnumOwnedShipState.Expedition)
        {
            return;
        }
        // The profile is handed to the details screen before it is forwarded to.
        UIBase<CharacterDetailsUI>.Instance.CurShipProfile = profile;
        UIManager.Instance.Forward(UIBase<CharacterDetailsUI>.Instance);
        OldVersionVoiceInfo oldInfo = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Switch", "Ingame_Ship");
        EventCenter.Instance.SendEvent(EnumEventType.OldVersionVoice, oldInfo);
        EventCenter.Instance.SendEvent(EnumEventType.GuideMoveNext);
    }

    /// <summary>
    /// Re-enables clicks, hides the mask and restores raycasts on item 0's background if that item
    /// exists. After that it raises the full-storage prompt only on a plain entry, not after a
    /// filter change or when IsReturn is set.
    /// </summary>
    private void PlayAnimationFinish(GameObject go)
    {
        bClick = true;
        mMask.SetActive(false);

        GameObject btnObj = GetUIObject(thisTransform, "ScrollView/ScrollRect/ItemParent/0/kapai_button_item/BG");
        if (btnObj != null)
        {
            btnObj.GetComponent<Image>().raycastTarget = true;
        }

        if (isSelectType || IsReturn)
            return;
        // Full when the owned count reaches the maximum. Confirming the prompt opens DockUI with
        // CurBtnIndex 4.
        if (ownShipNum >= storeShipMax)
        {
            string tips = DataCenter.Instance.GetConfigData<TextConfig>(1204).text;
            string firstText = DataCenter.Instance.GetConfigData<TextConfig>(1205).text;
            string secondText = DataCenter.Instance.GetConfigData<TextConfig>(1206).text;
            string okText = DataCenter.Instance.GetConfigData<TextConfig>(1207).text;
            UIBase<ToolTipBoxUI>.Instance.Show(EnumContentTipsType.BigSmallChara, EnumBtnTipsType.TwoBtn, tips, firstText, secondText, okText, null, new Action(() =>
            {
                UIBase<DockUI>.Instance.CurBtnIndex = 4;
                UIManager.Instance.Forward(UIBase<DockUI>.Instance);
            }), false, false, string.Empty, 1);
        }
    }

    /// <summary>
    /// The lock icon sits two levels below the grid item, so parent.parent carries the index. The
    /// icon does not change here; GetLockSuccess applies the result.
    /// </summary>
    private void LockBtnClick(PointerEventData data)
    {
        string temp = data.pointerPress.transform.parent.parent.name;
        int index = int.Parse(temp);
        lockShipProfile = showShipList[index];
        curLockImage = data.pointerPress.transform.GetComponent<Image>();
        controller.SendLockReq(lockShipProfile);
    }

    /// <summary>
    /// Uses the same two-level path to find the index, hides this screen, then forwards to the
    /// skill upgrade screen with the ship's InstanceId.
    /// </summary>
    void SkillUpClick(PointerEventData data)
    {
        string temp = data.pointerPress.transform.parent.parent.name;
        int index = int.Parse(temp);
        WarShipProfile profile = showShipList[index];
        SetVisible(false);
        UIBase<CharacterSkillUpgradeUI>.Instance.ShowView(profile.InstanceId, this);
        UIManager.Instance.Forward(UIBase<CharacterSkillUpgradeUI>.Instance);
    }

    /// <summary>
    /// Returns if no lock was requested. Otherwise it flips the pending profile's lock state, swaps
    /// the stored icon to match and mirrors the new state into the controller's list.
    /// </summary>
    public void GetLockSuccess()
    {
		if(lockShipProfile == null)
		{
			return;
		}
        if (!lockShipProfile.LockState)
        {
            curLockImage.sprite = lockSprite;
            lockShipProfile.LockState = true;
            SetShipLockState(true);
        }
        else
        {
            curLockImage.sprite = openSprite;
            lockShipProfile.LockState = false;
            SetShipLockState(false);
        }
    }

    /// <summary>
    /// Matches by InstanceId and stops at the first match; the state changes only if the
    /// controller's list has that ship.
    /// </summary>
    private void SetShipLockState(bool isLock)
    {
        List<WarShipProfile> curOwnShipList = controller.GetOwnShipList();
        for (int i = 0; i < curOwnShipList.Count; i++)
        {
            WarShipProfile profile = curOwnShipList[i];
            if (profile.InstanceId == lockShipProfile.InstanceId)
            {
                profile.LockState = isLock;
                break;
            }
        }
    }

    /// <summary>
    /// Turns camera movement back on, since OnVisible turned it off, then steps back in the UI
    /// stack.
    /// </summary>
    private void OnClose(PointerEventData eventData)
    {
        OldVersionVoiceInfo oldInfo = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Switch", "Ingame_Ship");
        EventCenter.Instance.SendEvent(EnumEventType.OldVersionVoice, oldInfo);
        CameraController.Instance.IsAllowMove = true;
        UIManager.Instance.Backward();
    }
}
