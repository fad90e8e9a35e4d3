/*
 * Runs the dock repair screen, where each repair pit is a card in a recycled scroll view. A card
 * shows one of three states: an open pit ready for a repair, a ship under repair with a live
 * energy countdown, or a locked pit that can be bought. OnLoad caches config and UI references
 * once. OnVisible rebuilds the per-pit data with InitData, and ShowItem then asks UIWarpContent to
 * lay out the cards; UIWarpContent calls OnInitItem for each card it binds. OnInitItem pairs a
 * pooled ItemData with a RepairShipData and may start a countdown coroutine, which is tracked in
 * coroutineDic and stopped on rebinds, relayouts and unload. Server replies come back through
 * GetRepairSuccess, SpeedUpSuccess and BuyPitSuccess, each of which shows the screen again.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Game.Config;
using Game.Event;
using Game.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vector2 = UnityEngine.Vector2;
using DG.Tweening;
using Manager;

public class DockRepairUI : UIBase<DockRepairUI>
{
    private Color norlColor = new Color(255f, 250f, 245f, 255f);
    private Color hlColor = new Color(210f, 45f, 10f, 255f);
    private DockRepairController controller;
    private Transform panelOneParent;
    private Transform panelTwoParent;
    /// <summary>
    /// Pit model keyed by 1-based pit number from 1 to maxPitNum; InitData clears and refills it on
    /// every showing.
    /// </summary>
    private Dictionary<int, RepairShipData> repairShipDataDic = new Dictionary<int, RepairShipData>();
    /// <summary>
    /// Card views keyed by the 1-based realIndex of a pooled scroll object. Entries are created on
    /// first use and then reused whenever the scroll view rebinds that object to another pit.
    /// </summary>
    private Dictionary<int, ItemData> itemDataDic = new Dictionary<int, ItemData>();

    private GameObject dockRepairPopupUI;

    private GameObject maskObj;
    private Text speedRepText;

    private UIWarpContent uiWarpCont;
    private UIWarpContentItem selectItem;
    private float constFTMin; //体力耐久度比值
    private int curPitNum; //当前船坞开设数
    private int maxViewNum; //当前视窗显示上限

    /// <summary>
    /// StartRep is an open pit with no running repair, Repairing is a ship still counting down, and
    /// UnLock is a pit beyond the currently opened count.
    /// </summary>
    private enum EnumPitState
    {
        StartRep,
        Repairing,
        UnLock
    }
    /// <summary>
    /// Buffer reused by GetNeedRepairList, so every call returns this same list instance with new
    /// contents.
    /// </summary>
    private List<WarShipProfile> repairList = new List<WarShipProfile>();
    /// <summary>
    /// Snapshot of ships in the Repairing state, copied in controller order so the first ship lands
    /// in pit 1.
    /// </summary>
    private List<WarShipProfile> repairingShipList = new List<WarShipProfile>();
    /// <summary>
    /// Counts the cards that started the entrance animation during the current showing;
    /// ShowItemInfo stops animating once it reaches 4.
    /// </summary>
    private int animNum;
    private int quickRepairNum;//使用小卡牌的数量
    private int curQuickRepairNum;//当前使用的小卡牌的数量

    public int QuickRepairNum
    {
        get
        {
            return quickRepairNum;
        }

        set
        {
            quickRepairNum = value;
        }
    }

    public int CurQuickRepairNum
    {
        get
        {
            return curQuickRepairNum;
        }

        set
        {
            curQuickRepairNum = value;
        }
    }

    /// <summary>
    /// Total number of pit cards, read from the itemId of a miscellaneous config entry in OnLoad.
    /// </summary>
    private int maxPitNum;

    /// <summary>
    /// Its itemList is indexed by curPitNum - 2 to get the price of the next pit, both when showing
    /// the price and when sending the buy request.
    /// </summary>
    private MiscellaneousConfig pitDiamondConfig;
    /// <summary>
    /// Number of ships the pick panel may accept: opened pits minus ships already repairing.
    /// </summary>
    private int showItemMax;
    /// <summary>
    /// Running countdown per card view. Dictionary.Add throws on a duplicate key, so an existing
    /// entry must be stopped and removed before a new countdown starts for the same card.
    /// </summary>
    private Dictionary<ItemData, IEnumerator> coroutineDic = new Dictionary<ItemData, IEnumerator>();

    #region UI Common Text

    /// <summary>
    /// Format strings for the buy-pit confirmation box, loaded once in OnLoad.
    /// </summary>
    private string diamondFormate;
    private string sureFormate;
    public string canclaFormate;

    #endregion
    /// <summary>
    /// State of one pit: its number, the ship instance and profile in it, and which of the three
    /// card views it should show.
    /// </summary>
    private class RepairShipData
    {
        public int index;
        public ulong insId;
        //是否拥有该船
        public WarShipProfile shipProfile;
        public EnumPitState curPitState;

        public void UpdateData(int mIndex, ulong mInsId, WarShipProfile mProfile, EnumPitState mCurPitState)
        {
            index = mIndex;
            insId = mInsId;
            shipProfile = mProfile;
            curPitState = mCurPitState;
        }
    }

    /// <summary>
    /// Cached child references of one pooled card object, so rebinding a card needs no repeated
    /// hierarchy lookups; dataIndex records the pit the card currently shows.
    /// </summary>
    public class ItemData
    {
        public GameObject itemObj;
        public int dataIndex;
        public GameObject startRepTrans;
        public Transform repairingTrans;
        public GameObject lockObj;
        public Animation anim;
        public Animation batteryAnim;
        public Image typeImg;
        public RawImage iconImg;
        public Image bgImg;
        public Text energyText;
        public Image energyImg;
        public Image energyBg;
        public CanvasGroup canvasGroup;
        public Text timeText;
        public List<GameObject> starList = new List<GameObject>();
    }


    public override string ComponentName
    {
        get { return "DockRepairUI"; }
    }

    protected override string ComponentPath
    {
        get { return "DockRepairUI"; }
    }

    public override EnumUIType ComponentType
    {
        get { return EnumUIType.Camp; }
    }

    public override void SetController(Controller c)
    {
        // If the passed controller is not a DockRepairController, the cast leaves the field null.
        controller = c as DockRepairController;
    }

    /// <summary>
    /// Called after a repair request succeeds. It closes the popup and the ship-pick panel, zeroes
    /// both quick-repair counters on the singleton instance, and shows this screen again.
    /// </summary>
    public void GetRepairSuccess()
    {
        UIBase<DockRepairPopupUI>.Instance.HideUI();
        UIBase<DockShipItemRepairUI>.Instance.HideUI();
        UIBase<DockRepairUI>.Instance.curQuickRepairNum = 0;
        UIBase<DockRepairUI>.Instance.quickRepairNum = 0;
        SetVisible(true);
    }

    private Transform resParent;
    private TranslationConfig repairTextConfig;
    private TranslationConfig fontReplace_SpeedRepText;
    private TranslationConfig fontReplace_EnergyText;
    private TranslationConfig fontReplace_EnergyTimeText;

    /// <summary>
    /// Runs once per load, before any OnVisible. Every later step reads the configs, lists and UI
    /// references it caches.
    /// </summary>
    protected override void OnLoad()
    {
        animNum = 0;
        base.OnLoad();
        ShowSaiBan();

        pitDiamondConfig = Singleton<DataCenter>.Instance.GetConfigData<MiscellaneousConfig>(15);
        MiscellaneousConfig maxPitInfo = Singleton<DataCenter>.Instance.GetConfigData<MiscellaneousConfig>(17);
        // maxPitNum fixes how many pit cards InitData builds.
        maxPitNum = maxPitInfo.itemId;
        fontReplace_SpeedRepText = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11012291);
        fontReplace_EnergyText = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11012385);
        fontReplace_EnergyTimeText = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11012386);
        // enStage and colour are filled in parallel from the energy plan configs, so index i of
        // one matches index i of the other. OnUnLoad clears both so a reload does not append
        // duplicates.
        List<Game.Config.IConfig> mlist = Singleton<DataCenter>.Instance.GetConfigList<EnergyPlanConfig>();
        for (int i = 0; i < mlist.Count; i++)
        {
            EnergyPlanConfig mConfig = mlist[i] as EnergyPlanConfig;
            enStage.Add(mConfig.EnStage);
            colour.Add(mConfig.Color);
        }
        panelOneParent = GetUIObject("PanelOneParent").transform;
        panelTwoParent = GetUIObject("PanelTwoParent").transform;
        dockRepairPopupUI = GetUIObject("DockRepairPopupUI");
        ConstConfig constFTMinConfig = Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstFTMin");
        constFTMin = constFTMinConfig.value;
        uiWarpCont = GetUIObject(panelOneParent, "ScrollView").GetComponent<UIWarpContent>();
        // The same prefab name is passed to AssetManager.Unload in OnUnLoad.
        uiWarpCont.goItemPrefab = "Bigkapai_group2_touxiang";
        Transform informItem = GetUIObject(panelOneParent, "inform_item").transform;
        speedRepText = GetUIObject(informItem, "inform_ship_repair/Text_kuaisujianzhu/Text_number").GetComponent<Text>();

        // Wired before any ShowItem call, because uiWarpCont.Init invokes this callback for each
        // card it binds.
        uiWarpCont.onInitializeItem = OnInitItem;

        maskObj = GetUIObject(panelOneParent, "Mask");
        EventTriggerListener.Get(GetUIObject(panelOneParent, "HelpBtn")).onClick = HelpBtnClick;
        EventTriggerListener.Get(GetUIObject("Title_noclose/CloseBtn")).onClick = CloseBtnClick;
        EventTriggerListener.Get(maskObj).onClick = MaskBtnClick;
        resParent = GetUIObject(informItem, "Res").transform;
        repairTextConfig = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(73807);
        diamondFormate=Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(73801).text;
        sureFormate = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(73177).text;
        canclaFormate = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(73178).text;

        // Lets the popup screen pick up its child references under the popup object found above.
        UIBase<DockRepairPopupUI>.Instance.GetLoadObjInfo(dockRepairPopupUI.transform);
    }

    /// <summary>
    /// Unloads the child screens this one opened, then drops every cached model and card. It stops
    /// all countdowns so no coroutine keeps writing into card objects that are going away.
    /// </summary>
    protected override void OnUnLoad()
    {
        if (UIBase<ResourceItemUI>.Instance.IsLoad)
        {
            UIBase<ResourceItemUI>.Instance.SetVisible(false);
            UIBase<ResourceItemUI>.Instance.UnLoad();
        }

        if (UIBase<DockShipItemRepairUI>.Instance.IsLoad)
        {
            UIBase<DockShipItemRepairUI>.Instance.UnLoad();
        }
        base.OnUnLoad();
        enStage.Clear();
        colour.Clear();
        repairShipDataDic.Clear();
        itemDataDic.Clear();
        CheckCorotineStatus();

        repairingShipList.Clear();
        repairList.Clear();
        Summoner.AssetManager.Unload("Bigkapai_group2_touxiang");
        // _texName only holds the last skin texture loaded in OnInitItem, so only that one texture
        // is unloaded here.
        if (!string.IsNullOrEmpty(_texName))
        {
            Summoner.AssetManager.UnloadTexture(_texName);
            _texName = string.Empty;
        }
        repairingShipList.Clear();
        UIBase<DockRepairPopupUI>.Instance.UnLoadInfo();
    }

    /// <summary>
    /// Skips the whole rebuild when IsReturn is set.
    /// </summary>
    protected override void OnVisible()
    {
        if (IsReturn)
        {
            return;
        }

        Game.UI.UIBase<DockRepairPopupUI>.Instance.SetRootObject(dockRepairPopupUI);
        animNum = 0;
        // The mask blocks input while cards animate in. ShowItemInfo hides it when the last
        // visible card is shown, and tapping it hides it early.
        maskObj.SetActive(true);
        panelOneParent.gameObject.SetActive(true);
        panelTwoParent.gameObject.SetActive(false);
        dockRepairPopupUI.SetActive(false);
        // Shows the count of the resource with id 5005, the same resource QuickRepairBtnClick
        // checks before offering a quick repair.
        fontReplace_SpeedRepText.SetText(speedRepText, UserManager.Instance.GetResouceAmount(5005));
        InitData();
        uiWarpCont.RecycleItemAnimation();
        // Sets every pooled card to alpha 0 so the entrance animation, or the direct reveal in
        // ShowItemInfo, starts from invisible.
        for (int i = 1; i <= itemDataDic.Count; i++)
        {
            itemDataDic[i].canvasGroup.alpha = 0;
        }
        ResourceItemUI.Instance.ShowUI(resParent, false);
        ShowItem();
    }

    /// <summary>
    /// Opens the guide tip only the first time a player with this nickname enters; a PlayerPrefs
    /// key records that it has been shown.
    /// </summary>
    private void ShowSaiBan()
    {
        if (!PlayerPrefs.HasKey("EnterDockReUI" + UserManager.Instance.NickName))
        {
            GuideTipUI.Instance.OpenUI(EnumTipPlane.DockRepairUI,null);
            PlayerPrefs.SetInt("EnterDockReUI" + UserManager.Instance.NickName, 1);
        }
    }

    /// <summary>
    /// Stops old countdowns, then sets maxViewNum to the smaller of the pit count and the cards
    /// visible at once. For example, with maxPerLine 1, viewCount 4 and 6 pits, maxViewNum is 4, so
    /// the mask is lifted when card 4 is shown.
    /// </summary>
    private void ShowItem()
    {
        CheckCorotineStatus();
        int maxCurViewNum = uiWarpCont.maxPerLine * uiWarpCont.viewCount;
        if (repairShipDataDic.Count >= maxCurViewNum)
            maxViewNum = maxCurViewNum;
        else
            maxViewNum = repairShipDataDic.Count;
        uiWarpCont.Init(repairShipDataDic.Count);
    }

    private List<Vector2> enStage = new List<Vector2>();
    private List<EnergyPlanConfig.EnumEnergyColor> colour = new List<EnergyPlanConfig.EnumEnergyColor>();
    private string _texName = string.Empty;
    /// <summary>
    /// Per-card countdown that updates the energy bar, its colour, the text and the remaining time
    /// once a second until RepairTime is no longer positive.
    /// </summary>
    private IEnumerator UpdateCoroutine(RepairShipData repairData, ItemData itemData)
    {

        float lerpEnergy = repairData.shipProfile.MaxEnergy - repairData.shipProfile.CurrentEnergy;

        ConstConfig repairEnergy1Config = Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstRepairEnergy1");

        ConstConfig repairEnergy2Config = Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstRepairEnergy2");

        ConstConfig repairEnergy3Config = Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstRepairEnergy3");

        ConstConfig repairlvConfig = Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstRepairlv");

        // Tempo is the amount of repair time per point of energy. Example: with missing energy 40
        // and constants 10, 2 and 1, max(40/10, 2) + 1 = 5. At level 10 with a level factor of
        // 0.1, 5 × 2 = 10, and then 10 × repairExpend 1 × TotalRepairTime 1 = 10.
        float Tempo = (Mathf.Max(lerpEnergy / repairEnergy1Config.value, repairEnergy2Config.value) + repairEnergy3Config.value)
                      * (1 + repairData.shipProfile.Level * repairlvConfig.value) * repairData.shipProfile.warshipConfig.repairExpend
                      * (repairData.shipProfile.TotalRepairTime);
        while (repairData.shipProfile.RepairTime > 0)
        {
            // Energy still missing is the remaining time divided by Tempo, rounded up. With
            // MaxEnergy 100, RepairTime 250 and Tempo 10, ceil(25) = 25, so CurrentEnergy becomes
            // 75.
            repairData.shipProfile.CurrentEnergy = repairData.shipProfile.MaxEnergy - Mathf.CeilToInt(repairData.shipProfile.RepairTime / Tempo);
            if (!itemData.batteryAnim.isPlaying)
            {
               itemData.batteryAnim.Play("battery");
            }

            itemData.energyImg.fillAmount = (repairData.shipProfile.CurrentEnergy) / (float)repairData.shipProfile.MaxEnergy;

            // Picks the first stage whose x is at or above the energy and whose y is at or below
            // it. If no stage matches, the bar keeps its previous colours. GetEnergyColor's first
            // colour goes to the bar and its second to the bar background.
            for (int i = 0; i < enStage.Count; i++)
            {
                Vector2 stage = enStage[i];
                if (stage.x >= repairData.shipProfile.CurrentEnergy)
                {
                    if (repairData.shipProfile.CurrentEnergy >= enStage[i].y)
                    {
                        List<Color32> color = controller.GetEnergyColor(colour[i]);
                        itemData.energyImg.color = color[0];
                        itemData.energyBg.color = color[1];
                        break;
                    }
                }
            }
            fontReplace_EnergyText.SetText(itemData.energyText, repairData.shipProfile.CurrentEnergy);
            fontReplace_EnergyTimeText.SetText(itemData.timeText, CommonFunction.GetTimeByFormat(repairData.shipProfile.RepairTime));
            yield return StaticCoroutine.WaitForSecond(1f);
        }

        // Jumps the battery animation to its last frame and samples it before stopping, so it
        // rests on the end pose instead of mid-loop.
        if (itemData.batteryAnim.isPlaying)
        {
            itemData.batteryAnim["battery"].time = itemData.batteryAnim["battery"].length;
            itemData.batteryAnim.Sample();
            itemData.batteryAnim.Stop("battery");
        }
        itemData.energyImg.fillAmount = (repairData.shipProfile.CurrentEnergy)
                                        / (float)repairData.shipProfile.MaxEnergy;
        fontReplace_EnergyText.SetText(itemData.energyText, repairData.shipProfile.CurrentEnergy);
        fontReplace_EnergyTimeText.SetText(itemData.timeText,CommonFunction.GetTimeByFormat(0));
        // Marking the pit StartRep means a later rebind of this card shows the empty pit and does
        // not restart the countdown.
        repairData.curPitState = EnumPitState.StartRep;
        // Leaves the final bar and zero time on screen for one more second before switching to the
        // empty-pit view.
        yield return StaticCoroutine.WaitForSecond(1f);
        itemData.startRepTrans.gameObject.SetActive(true);
        itemData.repairingTrans.gameObject.SetActive(false);
        itemData.lockObj.SetActive(false);
        itemData.bgImg.gameObject.SetActive(false);

        //播放弹出效果
        string message = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(73140).text;  
        FinishPromptEffectUI.Instance.ShowUI(message,null);
        NewVersionVoiceInfo voiceInfo = NewVersionVoiceInfo.Instance.GetNewVersionVoiceInfo(EnumUIVoice.RepairFinishVoice);
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.NewVersionVoice, voiceInfo);
        // Removes its own entry so CheckCorotineStatus and StopCorotine do not act on a finished
        // countdown, and so a later OnInitItem can Add this card again.
        coroutineDic[itemData] = null;
        coroutineDic.Remove(itemData);
    }

    /// <summary>
    /// Stops every running countdown and empties the map; it does nothing when no countdown is
    /// tracked.
    /// </summary>
    private void CheckCorotineStatus()
    {
        if (coroutineDic.Count != 0)
        {
            var enumerator = coroutineDic.GetEnumerator();
            while (enumerator.MoveNext())
            {
                CoroutineManager.Instance.StopCoroutine(enumerator.Current.Value);
            }
            enumerator.Dispose();
            coroutineDic.Clear();
        }
    }

    /// <summary>
    /// Stops and forgets one card's countdown; a card with no entry is left alone.
    /// </summary>
    private void StopCorotine(ItemData id)
    {
        IEnumerator cor;
        if (coroutineDic.TryGetValue(id, out cor))
        {
            CoroutineManager.Instance.StopCoroutine(cor);
            coroutineDic.Remove(id);
        }
    }

    private void HelpBtnClick(PointerEventData data)
    {
        string str = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(73151).text;
        GuideTipUI.Instance.OpenUI(EnumTipPlane.DockRepairUI,null);
    }

    private void CloseBtnClick(PointerEventData data)
    {
        UIManager.Instance.Backward();
    }

    private void MaskBtnClick(PointerEventData data)
    {
        maskObj.SetActive(false);
    }

    /// <summary>
    /// Opens the ship-pick panel only if some ship needs repair, otherwise shows a tip. The panel's
    /// limit is opened pits minus repairing ships; for example, 4 pits with 1 ship repairing allows
    /// 3.
    /// </summary>
    private void StartRrepairBtnClick(PointerEventData data)
    {

        List<WarShipProfile> list = GetNeedRepairList();
        if (list.Count != 0)
        {
            RecycleAllItem();
            panelOneParent.gameObject.SetActive(false);
            panelTwoParent.gameObject.SetActive(true);
            showItemMax = curPitNum - controller.GetWarShipCurStateList(EnumOwnedShipState.Repairing).Count;
            DockShipItemRepairUI.Instance.ShowUI(panelTwoParent,panelOneParent, list, showItemMax);
            // Cards are hidden from here on, so their countdowns are stopped.
            CheckCorotineStatus();
        }
        else
        {
            ShowTipsUI.Instance.ShowTips(repairTextConfig.text, 1);
        }
    }

    /// <summary>
    /// Finds the clicked card two parents above the button and turns its 0-based Index into the
    /// 1-based pit key.
    /// </summary>
    private void QuickRepairBtnClick(PointerEventData data)
    {
        UIWarpContentItem warpItem = data.pointerPress.transform.parent.parent.GetComponent<UIWarpContentItem>();
        int index = warpItem.Index + 1;
        Transform parent = data.pointerPress.transform.parent.parent;
        selectItem = parent.GetComponent<UIWarpContentItem>();
        if (selectItem == null)
        {
            UDebug.LogWarning("select item is null");
            return;
        }
        int fastItemCount = UserManager.Instance.GetResouceAmount(5005);
        if (fastItemCount >= 1)
        {
            string str = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(73845).text;
            string sureFormate = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(73177).text;
            string cancelFormate = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(73178).text;
            // The translated text holds two comma-separated parts: the first goes in as the box's
            // main text and the second as its secondary text.
            ToolTipBoxUI.Instance.Show(EnumContentTipsType.BigCharaImg, EnumBtnTipsType.TwoBtn, str.Split(',')[0],
                str.Split(',')[1], cancelFormate, sureFormate, null, SureQuickBuildCall);
            ToolTipBoxUI.Instance.SetIconAndNum("comm_icon_ksxl", 1, "material");
            // The confirm callback takes no arguments, so the ship id is kept in a field until
            // SureQuickBuildCall reads it.
            repairShipId = repairShipDataDic[index].shipProfile.InstanceId;
        }
        else
        {
            string str = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(73013).text;
            ShowTipsUI.Instance.ShowTips(str, 1);

            OldVersionVoiceInfo voiceInfo = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Error", "Ingame_Ship");
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.OldVersionVoice, voiceInfo);
        }
    }

    private ulong repairShipId;

    private void SureQuickBuildCall()
    {
        DockUI.Instance.Controller.SendWarShipClearcdReq(repairShipId, 3, false);
    }

    /// <summary>
    /// Shows the price of the next pit. With curPitNum 3, the price comes from itemList[1], and
    /// SureBuyPitCall sends the same index 1.
    /// </summary>
    private void BuyPitBtnClick(PointerEventData data)
    {
        string message = string.Format(diamondFormate, pitDiamondConfig.itemList[curPitNum - 2].itemcnt);
        ToolTipBoxUI.Instance.Show(EnumContentTipsType.SmallChara, EnumBtnTipsType.TwoBtn, message, string.Empty,
              canclaFormate, sureFormate, null, SureBuyPitCall);
    }

    /// <summary>
    /// Relies on selectItem, which was set by the QuickRepairBtnClick that led to this success. It
    /// clears that pit ship's repair event and shows the screen again.
    /// </summary>
    public void SpeedUpSuccess()
    {
        int realIndex = selectItem.realIndex + 1;
        int mIndex = selectItem.Index + 1;
        WarShipProfile shipData = UserManager.Instance.GetShipData(repairShipDataDic[mIndex].insId);
        controller.RemoveRepairEvent(shipData);
        SetVisible(true);
    }

    private void SureBuyPitCall()
    {
        controller.SendBuyPitReq(curPitNum - 2);
    }

    public void BuyPitSuccess()
    {
        SetVisible(true);
    }

    /// <summary>
    /// Ends the entrance-animation phase by resetting the counter and lifting the input mask.
    /// </summary>
    private void PlayAnimFinish(GameObject go)
    {
        animNum = 0;
        maskObj.SetActive(false);
    }

    /// <summary>
    /// Hides every pooled card by setting its alpha to 0, without deactivating it.
    /// </summary>
    private void RecycleAllItem()
    {
        for (int i = 1; i <= itemDataDic.Count; i++)
        {
            itemDataDic[i].canvasGroup.alpha = 0;
        }
    }

    /// <summary>
    /// Hides the single card under the given scroll object by setting its alpha to 0.
    /// </summary>
    private void RecycleItem(GameObject go)
    {
        GetUIObject(go.transform, "Bigkapai_group2").GetComponent<CanvasGroup>().alpha = 0;
    }

    /// <summary>
    /// Fills pits 1 to maxPitNum. Opened pits take the repairing ships in list order, as Repairing
    /// while time remains and otherwise StartRep; other opened pits are StartRep, and pits past
    /// curPitNum are UnLock. Example: 6 pits, 4 opened and 2 ships repairing give pits 1–2
    /// Repairing, 3–4 StartRep and 5–6 UnLock.
    /// </summary>
    private void InitData()
    {
        curPitNum = UserManager.Instance.SlotInfo.repairslotnum;
        List<WarShipProfile> list = controller.GetWarShipCurStateList(EnumOwnedShipState.Repairing);
        repairingShipList.Clear();
        for (int i = 0; i < list.Count; i++)
        {
            repairingShipList.Add(list[i]);
        }
        WarShipProfile mWarShip = null;
        ulong instanceId = 0;
        repairShipDataDic.Clear();
        for (int i = 1; i <= maxPitNum; i++)
        {
            EnumPitState mCurPitState;
            if (i <= curPitNum)
            {
                if (i <= repairingShipList.Count)
                {
                    mWarShip = repairingShipList[i - 1];
                    instanceId = mWarShip.InstanceId;
                    if (mWarShip.RepairTime > 0)
                    {
                        mCurPitState = EnumPitState.Repairing;
                    }
                    else
                    {
                        mCurPitState = EnumPitState.StartRep;
                    }
                }
                else
                {
                    mCurPitState = EnumPitState.StartRep;
                }
            }
            else
            {
                mCurPitState = EnumPitState.UnLock;

            }
            RepairShipData data = new RepairShipData();
            data.UpdateData(i, instanceId, mWarShip, mCurPitState);
            repairShipDataDic.Add(i, data);
        }
    }

    /// <summary>
    /// If animNum is below 4 when this starts, the card waits 0.05 seconds and then plays its
    /// entrance animation. Otherwise the card is shown at full alpha at a fixed position, toggled
    /// off and on. The card whose number equals maxViewNum lifts the input mask.
    /// </summary>
    private IEnumerator ShowItemInfo(int dataIndex, ItemData itemData)
    {
        if (animNum < 4)
        {
            yield return StaticCoroutine.WaitForSecond(0.05f);
            itemData.anim.Play("RepairBigKaPaiAnim");
            animNum++;
        }
        else
        {
            itemData.itemObj.SetActive(false);
            itemData.canvasGroup.alpha = 1;
            itemData.itemObj.SetActive(true);
            itemData.itemObj.transform.localPosition = new Vector3(152, -386, 0);
        }

        if (dataIndex == maxViewNum)
        {
            maskObj.SetActive(false);
        }
    }

    /// <summary>
    /// UIWarpContent passes 0-based indexes, and they are shifted to match the 1-based keys of both
    /// dictionaries.
    /// </summary>
    private void OnInitItem(GameObject go, int dataIndex, int realIndex)
    {
        dataIndex = dataIndex + 1;
        realIndex = realIndex + 1;
        InitItemData(go, dataIndex, realIndex);
        RepairShipData repairData = repairShipDataDic[dataIndex];
        ItemData itemData = itemDataDic[realIndex];
        // A reused card may still be counting down for the pit it showed before, so that countdown
        // is stopped before the card is rebound.
        StopCorotine(itemData);
        if (repairData.curPitState == EnumPitState.StartRep)
        {
            itemData.startRepTrans.gameObject.SetActive(true);
            itemData.repairingTrans.gameObject.SetActive(false);
            itemData.lockObj.SetActive(false);
            itemData.bgImg.gameObject.SetActive(false);
        }
        else if (repairData.curPitState == EnumPitState.Repairing)
        {
            itemData.startRepTrans.gameObject.SetActive(false);
            itemData.repairingTrans.gameObject.SetActive(true);
            itemData.lockObj.SetActive(false);
            itemData.bgImg.gameObject.SetActive(true);
            ShipFigureConfig figureConfig = Singleton<DataCenter>.Instance.GetConfigData<ShipFigureConfig>(repairData.shipProfile.FigureID);
            // Records the texture name so OnUnLoad can unload it.
            _texName = repairData.shipProfile.SkinRoleName;
            itemData.iconImg.texture = Summoner.AssetManager.LoadTextureSync(repairData.shipProfile.SkinRoleName);
            // Restores the size measured before the type icon is set, so the icon keeps the card's
            // layout size.
            Vector2 typeMess = itemData.typeImg.gameObject.GetComponent<RectTransform>().sizeDelta;
            CommonFunction.GetShipTypeIconNameByType(itemData.typeImg, repairData.shipProfile.Class);
            itemData.typeImg.gameObject.GetComponent<RectTransform>().sizeDelta = typeMess;
            controller.GetShipBGSpriteNameByStarts(itemData.bgImg, repairData.shipProfile.WarshipStar);
            // The card has six star slots, and slots up to WarshipStar are turned on.
            for (int i = 1; i <= 6; i++)
            {
                if (i <= repairData.shipProfile.WarshipStar)
                {
                    itemData.starList[i - 1].SetActive(true);
                }
                else
                {
                    itemData.starList[i - 1].SetActive(false);
                }
            }
            // Ensures no entry remains before Add, which would throw on a duplicate card key.
            if (coroutineDic.ContainsKey(itemData))
            {
                StopCorotine(itemData);
            }
            IEnumerator Cor = UpdateCoroutine(repairData, itemData);
            CoroutineManager.Instance.StartCoroutine(Cor);
            coroutineDic.Add(itemData, Cor);
        }
        else if (repairData.curPitState == EnumPitState.UnLock)
        {
            itemData.startRepTrans.gameObject.SetActive(false);
            itemData.repairingTrans.gameObject.SetActive(false);
            itemData.lockObj.SetActive(true);
            itemData.bgImg.gameObject.SetActive(false);
        }
        // Runs for every state, so each bound card is revealed and counted toward lifting the
        // mask.
        CoroutineManager.Instance.StartCoroutine(ShowItemInfo(dataIndex, itemData));
    }

    /// <summary>
    /// Builds a card's references and click handlers only the first time its realIndex is seen;
    /// every call updates the pit number the card shows.
    /// </summary>
    private void InitItemData(GameObject obj, int dataIndex, int realIndex)
    {
        if (realIndex > itemDataDic.Count)
        {
            ItemData itemData = new ItemData();
            Transform trans = obj.transform;
            itemData.startRepTrans = GetUIObject(trans.transform, "Bigkapai_group2/new_item");
            itemData.repairingTrans = GetUIObject(trans.transform, "Bigkapai_group2/normal").transform;
            itemData.lockObj = GetUIObject(trans.transform, "Bigkapai_group2/lock_item");
            itemData.itemObj = GetUIObject(trans, "Bigkapai_group2");
            itemData.typeImg = GetUIObject(itemData.repairingTrans, "TypeImg").GetComponent<Image>();
            itemData.iconImg = GetUIObject(itemData.repairingTrans, "repair/shipImg").GetComponent<RawImage>();
            itemData.bgImg = GetUIObject(itemData.repairingTrans, "repair/BG").GetComponent<Image>();
            itemData.anim = itemData.itemObj.GetComponent<Animation>();
            itemData.canvasGroup = itemData.itemObj.GetComponent<CanvasGroup>();
            itemData.energyText = GetUIObject(itemData.repairingTrans, "NaiJiu/Text").GetComponent<Text>();
            itemData.energyImg = GetUIObject(itemData.repairingTrans, "NaiJiu/blood").GetComponent<Image>();
            itemData.energyBg = GetUIObject(itemData.repairingTrans, "NaiJiu/bg").GetComponent<Image>();
            itemData.batteryAnim = GetUIObject(itemData.repairingTrans, "But_group/buttery").GetComponent<Animation>();
            itemData.timeText = GetUIObject(itemData.repairingTrans, "repair/time").GetComponent<Text>();
            itemData.dataIndex = dataIndex;
            Transform starImg = GetUIObject(itemData.repairingTrans, "StarGroup").transform;
            for (int i = 1; i <= 6; i++)
            {
                itemData.starList.Add(GetUIObject(starImg, "star" + i));
            }
            PointerEventTrigger.Get(itemData.startRepTrans).onClick = StartRrepairBtnClick;
            PointerEventTrigger.Get(itemData.repairingTrans.gameObject).onClick = QuickRepairBtnClick;
            PointerEventTrigger.Get(itemData.lockObj).onClick = BuyPitBtnClick;
            itemDataDic.Add(realIndex, itemData);
        }
        itemDataDic[realIndex].dataIndex = dataIndex;
    }

    //获取需要维修的船只
    private List<WarShipProfile> GetNeedRepairList()
    {
        repairList.Clear();
        // Keeps owned ships below full energy that are neither repairing nor on expedition.
        List<WarShipProfile> list = UserManager.Instance.GetOwnedShipList();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].CurrentEnergy < list[i].MaxEnergy && list[i].CurrentSelfState != EnumOwnedShipState.Repairing
                && list[i].CurrentSelfState != EnumOwnedShipState.Expedition)
            {
                repairList.Add(list[i]);
            }
        }
        return repairList;
    }
}
