/*
 * Runs the second-level panel where the player picks ships for repair. ShowUI takes a ship list
 * and a selection cap, OnVisible restores the type and sort button highlights, and ShowShipUI
 * filters and sorts the ships into curShipDataList before asking the UIWarpContent scroller to
 * build items. For each visible slot the scroller calls OnInitShipItem, which caches the item's
 * widgets in shipItemDataDic, fills them through ShowItemInfo and starts an entrance-animation
 * coroutine. Tapping an item adds it to or removes it from tempSelectShipList, up to maxSelectNum.
 * The confirm button hands that list to DockRepairPopupUI, cancel restores the first panel, and a
 * mask blocks input while items animate in.
 */
using Game.Config;
using Game.Event;
using Game.UI;
using Manager;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DockShipItemRepairUI : UIBase<DockShipItemRepairUI>
{
    /// <summary>
    /// Set by SetController through an "as" cast, so it stays null if a controller of another type
    /// is passed.
    /// </summary>
    private DockShipItemRepairController controller;
    private GameObject panelTwoParent;         //面板二的父
    private GameObject panelOneParent;         //面板一放船的父
    /// <summary>
    /// Holds the same list instance the caller passed to ShowUI, not a copy; it is the unfiltered
    /// source for every rebuild.
    /// </summary>
    private List<WarShipProfile> shipDataList = new List<WarShipProfile>();
    /// <summary>
    /// Filtered and sorted view of shipDataList. Item taps use it as a 0-based lookup, and
    /// ShowItemInfo reads it with a 1-based dataIndex.
    /// </summary>
    private List<WarShipProfile> curShipDataList = new List<WarShipProfile>();
    /// <summary>
    /// Caches item widgets under the scroller's 1-based real index. ShowShipUI walks keys 1..Count,
    /// so the keys must stay contiguous.
    /// </summary>
    private Dictionary<int, ShipItemData> shipItemDataDic = new Dictionary<int, ShipItemData>();
    private UIWarpContent shipUIWrap;
    private Transform typeBtnGroup;            //类型分类的总父物体
    private Transform sortBtnGoup;             //排序总父物体
    private GameObject typeBtn;                //出主菜单的按钮
    private GameObject sortBtn;                //出主菜单的按钮
    private GameObject closeBtn;               //关闭按钮
    private GameObject panelTwoMask;           //遮罩
    /// <summary>
    /// Set true in OnVisible and cleared by PlayAnimComplete or a tap on the mask; the current
    /// value goes to ShowItemInfo.
    /// </summary>
    private bool bPlayAnimPanelTwo = false;
    private List<WarShipProfile> tempSelectShipList = new List<WarShipProfile>();     //传给二级界面的数据
    private GameObject curTypeBtn;             //暂存上一次类型分类的按钮，用于动态更换按钮的图片和颜色
    private GameObject curSortBtn;             //暂存上一次排序的按钮，用于动态更换按钮的图片和颜色
    private ShipType curShipType;              //暂存上一次的船只类型
    private CardOrderType curOrderType;        //暂存上一次的排序方式  
    private Text displayNameText;
    private Text rankNameText;
    public override string ComponentName
    {
        get
        {
            return "DockShipItemRepairUI";
        }
    }

    protected override string ComponentPath
    {
        get
        {
            return "DockShipItemRepairUI";
        }
    }

    public override EnumUIType ComponentType
    {
        get
        {
            return EnumUIType.Camp;
        }
    }


    GameObject sureBtn;
    Text selectNumText;
    /// <summary>
    /// Number of items that fit on the first screen, capped at the list size. For example, 5 per
    /// line and 3 lines give 15, and an 8-ship list lowers it to 8. The coroutine for that 1-based
    /// index hides the mask.
    /// </summary>
    int maxDataIndex;
    Color selectNormalColor;
    Color selectHLColor;
    Sprite normalSprite;
    Sprite hlSprite;
    Color typeNormalColor;
    Color typeHLColor;
    /// <summary>
    /// Selection cap from ShowUI; ClickItemCallFunc refuses new picks once tempSelectShipList
    /// reaches it.
    /// </summary>
    int maxSelectNum;

    /// <summary>
    /// Counts the entrance animations started since the last OnVisible. Once it reaches the list
    /// size, later items appear without animating.
    /// </summary>
    int animNum = 0;


    /// <summary>
    /// enStage and colour are parallel lists filled in config order, so the same index gives a
    /// stage's energy bounds and its colour.
    /// </summary>
    List<Vector2> enStage = new List<Vector2>();
    List<EnergyPlanConfig.EnumEnergyColor> colour = new List<EnergyPlanConfig.EnumEnergyColor>();

    #region 注册

    /// <summary>
    /// Called during registration; later calls to GetShipTypeText, GetEnergyColor and others depend
    /// on the cast succeeding.
    /// </summary>
    public override void SetController(Controller c)
    {
        this.controller = c as DockShipItemRepairController;
    }
    #endregion
    #region 装载

    private TranslationConfig font_SelectNumText = null;
    private TranslationConfig font_CurAndMax = null;
    protected override void OnLoad()
    {
        base.OnLoad();
        this.shipUIWrap = GetUIObject("ScrollView").GetComponent<UIWarpContent>();
        this.shipUIWrap.goItemPrefab = "kapai_button_item2_common";
        this.shipUIWrap.onInitializeItem = OnInitShipItem;
        this.typeBtnGroup = GetUIObject("screen_group/XSZL_but_group/ShipTypeBtnGroup").transform;
        this.sortBtnGoup = GetUIObject("screen_group/PLFS_but_group/RankTypeBtnGroup").transform;
        this.typeBtn = GetUIObject("screen_group/XSZL_but_group/Btn");
        this.sortBtn = GetUIObject("screen_group/PLFS_but_group/Btn");
        this.displayNameText = GetUIObject("screen_group/XSZL_but_group/Text_name_jianzhong").GetComponent<Text>();
        this.rankNameText = GetUIObject("screen_group/PLFS_but_group/Text_xsqb").GetComponent<Text>();
        this.closeBtn = GetUIObject("screen_group/CloseTypeBtn");
        this.panelTwoMask = GetUIObject("Mask");
        // Both translations are fetched once here. RefreshItemUI formats the selection counter
        // with them, so it must not run before OnLoad.
        font_SelectNumText = DataCenter.Instance.GetConfigData<TranslationConfig>(11012383);
        font_CurAndMax = DataCenter.Instance.GetConfigData<TranslationConfig>(11013004);
        EventTriggerListener.Get(this.panelTwoMask).onClick = PanelTwoMaskClick;
        EventTriggerListener.Get(this.typeBtn).onClick = ShipTypeBtnClick;
        EventTriggerListener.Get(this.sortBtn).onClick = SortBtnClick;
        EventTriggerListener.Get(this.closeBtn).onClick = CloseBtnClick;
        EventTriggerListener.Get(GetUIObject("ButtonGroup/Button_cancel")).onClick = CancleBtnClick;
        //遍历类型分类里的按钮，配按钮统一回调
        for (int i = 0; i <= 6; i++)
        {
            EventTriggerListener.Get(GetUIObject(this.typeBtnGroup, i + "/Btn")).onClick = TypeBtnGroupClick;
        }
        //遍历排序方式里的按钮，配按钮统一回调
        for (int i = 1; i <= 3; i++)
        {
            EventTriggerListener.Get(GetUIObject(this.sortBtnGoup, i + "/Btn")).onClick = SortBtnGroupClick;
        }
        this.sureBtn = GetUIObject("ButtonGroup/select_ok");
        EventTriggerListener.Get(GetUIObject(this.sureBtn.transform, "Button_ok")).onClick = SureBtnClick;
        this.selectNumText = GetUIObject(this.sureBtn.transform, "Text_number").GetComponent<Text>();
        this.normalSprite = Summoner.AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_yeiqna_5");
        this.hlSprite = Summoner.AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_yeiqna_52");
        this.typeNormalColor = new Color32(220, 225, 230, 255);
        this.typeHLColor = new Color32(53, 56, 57, 255);
        this.selectNormalColor = new Color32(255, 250, 245, 255);
        this.selectHLColor = new Color32(210, 45, 10, 255);
        animNum = 0;

        // Energy stages are appended on every load and cleared in OnUnLoad, so a reload does not
        // duplicate entries.
        var list = DataCenter.Instance.GetConfigList<EnergyPlanConfig>();
        for (int i = 0; i < list.Count; i++)
        {
            EnergyPlanConfig info = (EnergyPlanConfig)list[i];
            enStage.Add(info.EnStage);
            colour.Add(info.Color);
        }
        // Paired with the UnRegisterListener call in OnUnLoad, so the handler never outlives the
        // loaded panel.
        EventCenter.Instance.RegisterListener(EnumEventType.GuideFreezeButton, SetFreezeState);
    }

    protected override void OnUnLoad()
    {
        base.OnUnLoad();
        enStage.Clear();
        colour.Clear();
        shipItemDataDic.Clear();
        this.shipDataList.Clear();
        this.tempSelectShipList.Clear();
        this.curShipDataList.Clear();
        EventCenter.Instance.UnRegisterListener(EnumEventType.GuideFreezeButton, SetFreezeState);
    }

    bool isFreezeBtn;

    /// <summary>
    /// Expects the event parameter to be a boxed bool; any other value makes the cast throw. While
    /// true, long presses on items are ignored.
    /// </summary>
    void SetFreezeState(GameEvent gameEvent)
    {
        isFreezeBtn = (bool)gameEvent.Param;
    }

    #endregion
    #region 逻辑部分

    /// <summary>
    /// 刷新item目前点击的数量
    /// </summary>
    /// <param name="isRefresh"></param>
    /// <param name="selectNum"></param>
    /// <param name="maxNum"></param>
    public void RefreshItemUI(bool isRefresh, int selectNum, int maxNum)
    {
        if (isRefresh)
        {
            ShowShipUI(this.curShipType, this.curOrderType);
        }
        Color selectColor;
        if (maxNum - 1 > selectNum)
        {
            selectColor = this.selectNormalColor;
        }
        else
        {
            selectColor = selectNormalColor;
        }

        this.font_SelectNumText.SetText(this.selectNumText, string.Format(font_CurAndMax.text, selectNum, maxNum));
        this.selectNumText.color = selectColor;

    }
    /// <summary>
    /// 对外方法
    /// 打开二级界面
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="shipProfile"></param>
    /// <param name="maxNum"></param>
    public void ShowUI(Transform parent, Transform mPanelOnePar, List<WarShipProfile> shipProfile, int maxNum)
    {
        tempSelectShipList.Clear();
        shipDataList = shipProfile;
        SetVisible(true);
        thisTransform.SetParent(parent);
        thisTransform.localScale = Vector3.one;
        panelTwoParent = parent.gameObject;
        panelOneParent = mPanelOnePar.gameObject;
        this.sureBtn.gameObject.SetActive(false);
        this.maxSelectNum = maxNum;
        this.sureBtn.gameObject.SetActive(true);
        RefreshItemUI(false, 0, maxNum);
    }

    /// <summary>
    /// Both drop-down menus start closed. Default buttons are chosen only while curTypeBtn or
    /// curSortBtn is null, so later openings keep the last type and sort.
    /// </summary>
    protected override void OnVisible()
    {
        base.OnVisible();
        this.typeBtnGroup.gameObject.SetActive(false);
        this.sortBtnGoup.gameObject.SetActive(false);
        //初始化默认选择按钮
        //1.类型分类的按钮

        if (curTypeBtn == null)
        {
            // First opening defaults to type button "0" with ShipType.Default, and sort button "1"
            // with CardOrderType.Star.
            curTypeBtn = GetUIObject(typeBtnGroup, "0");
            GetUIObject(curTypeBtn.transform, "Btn").GetComponent<Image>().sprite = this.hlSprite;
            GetUIObject(curTypeBtn.transform, "Text").GetComponent<Text>().color = this.typeHLColor;
            curShipType = ShipType.Default;
        }

        //2.排序方式按钮
        if (curSortBtn == null)
        {
            curSortBtn = GetUIObject(this.sortBtnGoup, "1");
            GetUIObject(curSortBtn.transform, "Btn").GetComponent<Image>().sprite = this.hlSprite;
            GetUIObject(curSortBtn.transform, "Text").GetComponent<Text>().color = this.typeHLColor;
            curOrderType = CardOrderType.Star;
        }
        this.bPlayAnimPanelTwo = true;

        // Resetting animNum makes the entrance animations play again each time the panel becomes
        // visible.
        animNum = 0;
        this.thisTransform.localScale = Vector3.one;
        ShowShipUI(curShipType, curOrderType);
    }


    /// <summary>
    /// 展示船舶数据
    /// </summary>
    /// <param name="shipType"></param>
    /// <param name="sortType"></param>
    private void ShowShipUI(ShipType shipType, CardOrderType sortType)
    {
        //回收item
        this.shipUIWrap.RecycleItemAnimation();
        // Hides every cached item and zeroes its alpha before the rebuild, so stale items don't
        // flash before ShowItemAniInfo reveals them.
        for (int i = 1; i <= this.shipItemDataDic.Count; i++)
        {
            this.shipItemDataDic[i].itemObj.SetActive(false);
            this.shipItemDataDic[i].canvasGroup.alpha = 0;
        }
        //显示当前舰船分类和排序
        this.controller.GetShipTypeText(shipType, this.displayNameText);
        this.controller.GetOrderTypeText(sortType)?.SetText(this.rankNameText);
        //重新根据选中条件生成item
        List<WarShipProfile> shipProfileList = CommonFunction.GetShipProfileByDisplayType(this.shipDataList, shipType);
        CommonFunction.GetShipProfileByOrderType(shipProfileList, sortType, false);
        // The results are copied into the existing curShipDataList instead of replacing it, so the
        // list instance stays the same.
        this.curShipDataList.Clear();
        for (int i = 0; i < shipProfileList.Count; i++)
        {
            this.curShipDataList.Add(shipProfileList[i]);
        }

        // Scrolls back to the top so a new filter or sort starts from the first item.
        this.shipUIWrap.content.anchoredPosition = Vector2.zero;
        ShowItem(curShipDataList);
    }

    /// <summary>
    /// 左边船则刷新
    /// </summary>
    /// <param name="shipDataList"></param>
    private void ShowItem(List<WarShipProfile> shipDataList)
    {
        this.panelTwoMask.SetActive(true);
        int i = this.shipUIWrap.maxPerLine * this.shipUIWrap.viewCount;
        if (shipDataList.Count >= i)
        {
            this.maxDataIndex = i;

        }
        else
        {
            this.maxDataIndex = shipDataList.Count;
        }
        this.shipUIWrap.Init(shipDataList.Count);
    }

    protected override void OnDisVisible()
    {
        base.OnDisVisible();
    }
    /// <summary>
    /// New items play the animation after a 0.02-second wait until animNum reaches the list size.
    /// After that, an item is snapped to its rest position and shown at full alpha. The mask drops
    /// when the item with index maxDataIndex is processed.
    /// </summary>
    IEnumerator ShowItemAniInfo(int dataIndex, ShipItemData itemData, List<WarShipProfile> shipDataList)
    {
        if (animNum < shipDataList.Count)
        {
            yield return StaticCoroutine.WaitForSecond(0.02f);
            itemData.anim.Play("RespairShipAnim");
            animNum++;
        }
        else
        {
            itemData.anim.transform.localPosition = new Vector3(132.0f, -200, 0);
            itemData.itemObj.SetActive(false);
            itemData.canvasGroup.alpha = 1;
            itemData.itemObj.SetActive(true);
        }

        if (dataIndex == maxDataIndex)
        {
            this.panelTwoMask.SetActive(false);
        }
    }




    #region item

    /// <summary>
    /// The scroller's indices are 0-based; both are raised to 1-based to match the dictionary keys
    /// and the dataIndex - 1 lookups in ShowItemInfo.
    /// </summary>
    public void OnInitShipItem(GameObject go, int dataIndex, int realIndex)
    {

        dataIndex++;
        realIndex++;

        this.shipItemDataDic = InitShipItemData(go, dataIndex, realIndex, ShipItemClick, ShipItemLongPressClick, this.shipItemDataDic);
        ShipItemData itemData = this.shipItemDataDic[realIndex];

        ShowItemInfo(itemData, dataIndex, this.curShipDataList, ShowItemCallFunc,
            this.shipUIWrap, this.bPlayAnimPanelTwo, PlayAnimComplete, true);

        // Runs on CoroutineManager rather than this component, so the coroutine keeps going even
        // if this object is deactivated.
        Manager.CoroutineManager.Instance.StartCoroutine(ShowItemAniInfo(dataIndex, itemData, this.curShipDataList));
    }

    /// <summary>
    /// With nothing selected it changes nothing, since ShowItemInfo has already cleared the
    /// highlight and mask. Otherwise selected ships get the highlight, and unselected ones are
    /// masked only when the selection is full. For example, with a cap of 3 and 3 picked, every
    /// other item is masked.
    /// </summary>
    private void ShowItemCallFunc(ShipItemData itemData, WarShipProfile shipProfile)
    {

        bool isExist = false;
        for (int j = 0; j < this.tempSelectShipList.Count; j++)
        {
            if (this.tempSelectShipList[j].InstanceId == shipProfile.InstanceId)
            {
                isExist = true;
                break;
            }
        }

        if (this.tempSelectShipList.Count > 0)
        {
            if (!isExist)
            {
                itemData.hlObj.SetActive(false);
                if (this.tempSelectShipList.Count >= this.maxSelectNum)
                {
                    itemData.mask.SetActive(true);
                }
                else
                {
                    itemData.mask.SetActive(false);
                }

            }
            else
            {
                itemData.hlObj.SetActive(true);
            }

        }
    }

    /// <summary>
    /// 显示seaGround item内容数据
    /// </summary>
    /// <param name="shipItemData">item数据类</param>
    /// <param name="dataIndex">从1开始index数据</param>
    /// <param name="shipDataList">舰船信息列表</param>
    /// <param name="showCallBack">回调</param>
    public void ShowItemInfo(ShipItemData shipItemData, int dataIndex, List<WarShipProfile> shipDataList,
DockShipItemUI.ShowItemDele showCallBack, UIWarpContent shipUIWrap, bool bPlayAnimPanelTwo, AnimationCallUI.OnItemPlayAnimationComplete PlayAnimComplete,
        bool isRepair = false)
    {

        shipItemData.energySlider.gameObject.SetActive(false);
        shipItemData.resObj.SetActive(false);
        shipItemData.mask.SetActive(false);
        shipItemData.hlObj.SetActive(false);
        shipItemData.redFlagObj.SetActive(false);
        ShipFigureConfig shipConfigData = DataCenter.Instance.GetConfigData<ShipFigureConfig>(shipDataList[dataIndex - 1].FigureID);

        //隐藏多余的星星
        for (int i = 0; i < 6; i++)
        {
            if (i < shipDataList[dataIndex - 1].WarshipStar)
            {
                //显示
                shipItemData.starList[i].SetActive(true);
            }
            else
            {
                //不显示
                shipItemData.starList[i].SetActive(false);
            }
        }

        //对一条船进行数据刷新
        WarShipProfile shipProfile = shipDataList[dataIndex - 1];

        //是否远征中
        if (shipProfile.CurrentSelfState == EnumOwnedShipState.Expedition)
        {
            shipItemData.Weituo.SetActive(true);
        }
        else
        {
            shipItemData.Weituo.SetActive(false);

        }
        //根据星级刷新底图
        this.controller.GetShipBGSpriteNameByStarts(shipItemData.gradient, shipProfile.WarshipStar);
        Sprite sprite = Summoner.AssetManager.LoadSpriteSync(shipProfile.SkinIconMax);
        shipItemData.iconImg.sprite = sprite;
        shipItemData.shadowImg.sprite = sprite;

        //根据船只类型刷新船只类型显示
        CommonFunction.GetShipTypeIconNameByType(shipItemData.typeImg, shipProfile.Class);
        //根据船只等级刷新船只等级显示
        TranslationConfig shipLevel = DataCenter.Instance.GetConfigData<TranslationConfig>(78250);
        // Level and name are written only when their translation entries exist; otherwise the old
        // text stays.
        if (shipLevel != null)
        {
            shipLevel.SetText(shipItemData.levetText, shipProfile.Level);
        }
        shipItemData.dataIndex = dataIndex;
        //刷新船只名称
        TranslationConfig shipNameConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(78249);
        if (shipNameConfig != null)
        {
            shipNameConfig.SetText(shipItemData.nameText, shipProfile.UnitName);
        }
        //刷新编队编号
        if (!Singleton<UserManager>.Instance.IsInFormation(shipProfile.WarshUnId))
        {
            shipItemData.teamNum.transform.parent.gameObject.SetActive(false);
        }
        else
        {

            int teamNum = Singleton<UserManager>.Instance.GetTeamNumByShipID(shipProfile.WarshUnId);
            TranslationConfig teamText = DataCenter.Instance.GetConfigData<TranslationConfig>(78251);
            // Team number 101 is handled separately: the label moves 27.8 units right of its
            // stored position, shows text from config 74055, and the "dui" object is hidden.
            if (teamNum == 101)
            {
                shipItemData.teamNum.transform.localPosition = new Vector3(shipItemData.teamNumPos.x + 27.8f, shipItemData.teamNumPos.y, shipItemData.teamNumPos.z);
                DataCenter.Instance.GetConfigData<TranslationConfig>(74055).SetText(shipItemData.teamNum);
            }
            else
            {
                shipItemData.teamNum.transform.localPosition = shipItemData.teamNumPos;
                teamText.SetText(shipItemData.teamNum, teamNum);
            }
            shipItemData.teamDui.SetActive(teamNum != 101);

            shipItemData.teamNum.transform.parent.gameObject.SetActive(true);
        }
        // The lower part of the item is shown only when a callback is given, and the callback then
        // applies the selection state.
        if (showCallBack != null)
        {
            shipItemData.downObj.SetActive(true);
            showCallBack.Invoke(shipItemData, shipProfile);
        }
        else
        {
            shipItemData.downObj.SetActive(false);
        }

        shipItemData.energySlider.gameObject.SetActive(true);
        // Fill is current energy over max energy as a float. For example, 30 of 120 gives 0.25. A
        // MaxEnergy of 0 would give Infinity or NaN.
        float sliderValue = shipProfile.CurrentEnergy / (float)shipProfile.MaxEnergy;
        shipItemData.energySlider.value = sliderValue;
        // Picks the first stage whose x is at least the current energy and whose y is at most it.
        // For example, stage (100, 50) matches energy 70. If no stage matches, the background
        // keeps its previous colour.
        for (int i = 0; i < enStage.Count; i++)
        {
            Vector2 plan = enStage[i];
            if (plan.x >= shipProfile.CurrentEnergy)
            {
                if (shipProfile.CurrentEnergy >= enStage[i].y)
                {
                    shipItemData.energyBG.color = controller.GetEnergyColor(colour[i])[0];
                    break;
                }
            }
        }
    }


    /// <summary>
    /// Passed to ShowItemInfo as the animation-complete callback; it ends the animation state and
    /// lets input through.
    /// </summary>
    private void PlayAnimComplete(GameObject go)
    {
        bPlayAnimPanelTwo = false;
        this.panelTwoMask.SetActive(false);
    }

    /// <summary>
    /// Builds the widget bundle only for a real index beyond the cached count, so reused scroller
    /// objects keep their first lookup. It always updates dataIndex and returns the same dictionary
    /// it was given.
    /// </summary>
    public Dictionary<int, ShipItemData> InitShipItemData(GameObject obj, int dataIndex, int realIndex, PointerEventTrigger.VoidDelegate ShipItemClick
                                                , CampMediator.OnButtonListener ShipItemLongPressClick, Dictionary<int, ShipItemData> shipItemDataDic)
    {
        //初始化动态批发Item队列里的数据
        if (realIndex > shipItemDataDic.Count)
        {
            //获取item的资源
            Transform itemTransform = GetUIObject(obj.transform, "kapai_button_item").transform;
            //获取item里的UI元素
            Transform qualityObj = GetUIObject(itemTransform, "DB_group1/kapaiview1_diban").transform;
            Image iconImg = GetUIObject(itemTransform, "DB_group1/icon").GetComponent<Image>();
            Image typeImg = GetUIObject(itemTransform, "icon_jianzhong").GetComponent<Image>();
            // The level text is read from the same Name/NameTxt object held in teamNum.
            GameObject teamNum = GetUIObject(itemTransform, "Name/NameTxt");
            Text levetText = teamNum.GetComponent<Text>();
            Text nameText = GetUIObject(itemTransform, "text").GetComponent<Text>();
            GameObject teamObj = GetUIObject(itemTransform, "kapaidi_black");
            GameObject hlObj = GetUIObject(itemTransform, "select");
            Slider energySlider = GetUIObject(itemTransform, "DOCK_item").GetComponent<Slider>();
            Image energyBG = GetUIObject(itemTransform, "DOCK_item/load_blue").GetComponent<Image>();
            GameObject worksPanel = GetUIObject(itemTransform, "Research_qh_item");
            Text worksMaxtext = GetUIObject(worksPanel.transform, "Text_max").GetComponent<Text>();
            Text worksCurreText = GetUIObject(itemTransform, "Research_qh_item/Text_number").GetComponent<Text>();
            Image shadowImg = GetUIObject(itemTransform, "DB_group1/icon_shadow").GetComponent<Image>();
            Image bottonImg = GetUIObject(itemTransform, "DB_group1/small_diban1").GetComponent<Image>();
            GameObject teamtyp = GetUIObject(itemTransform, "FUJIA_diban");
            CanvasGroup canvasGroup = itemTransform.GetComponent<CanvasGroup>();
            Image teamtype = GetUIObject(itemTransform, "DB_group1/small_diban1").GetComponent<Image>();
            GameObject Weituo = GetUIObject(itemTransform, "biaoji");

            Text teamNumber = GetUIObject(itemTransform, "Team/Num").GetComponent<Text>();
            // Keeps the team label's original position so ShowItemInfo can restore it after the
            // 101 offset.
            Vector3 teamNumPos = new Vector3(teamNumber.transform.localPosition.x, teamNumber.transform.localPosition.y, teamNumber.transform.localPosition.z);
            GameObject teamDui = GetUIObject(itemTransform, "Team/dui");
            Animation anim = itemTransform.GetComponent<Animation>();
            GameObject taskObj = GetUIObject(itemTransform, "task").gameObject;
            //装配星级图片数组
            List<GameObject> starList = new List<GameObject>();
            // starList[0] is "star1", which matches the zero-based star loop in ShowItemInfo.
            for (int i = 1; i <= 6; i++)
            {
                starList.Add(GetUIObject(qualityObj, "star" + i));
            }
            //将item里的所有UI元素和其InstanceID和数据index，realindex，包装成一个类
            ShipItemData newItemData = new ShipItemData(obj, dataIndex, iconImg, typeImg, nameText,
                teamObj, starList, anim, hlObj, energySlider, energyBG, canvasGroup, worksPanel, worksCurreText, levetText,
                shadowImg, bottonImg, teamtyp, worksMaxtext, teamtype, Weituo, teamNumber, taskObj, teamDui, teamNumPos);
            //将这个类，包装成字典，里边存放当前的所有item，主要是使用批发方式
            shipItemDataDic.Add(realIndex, newItemData);

            //设置触发方法，点击和长按触发方法
            PointerEventTrigger.Get(itemTransform.gameObject).onClick = ShipItemClick;

            controller.ButtonClickAndLongPress(itemTransform.gameObject, ShipItemLongPressClick);
        }
        shipItemDataDic[realIndex].dataIndex = dataIndex;
        return shipItemDataDic;
    }
    #endregion

    /// <summary>
    /// 类型分类总菜单按钮回调
    /// </summary>
    /// <param name="data"></param>
    private void ShipTypeBtnClick(PointerEventData data)
    {
        this.typeBtnGroup.gameObject.SetActive(true);
        this.sortBtnGoup.gameObject.SetActive(false);
        this.closeBtn.gameObject.SetActive(true);
    }
    /// <summary>
    /// 排序方式总菜单按钮回调
    /// </summary>
    /// <param name="data"></param>
    private void SortBtnClick(PointerEventData data)
    {
        this.typeBtnGroup.gameObject.SetActive(false);
        this.sortBtnGoup.gameObject.SetActive(true);
        this.closeBtn.gameObject.SetActive(true);
    }
    /// <summary>
    /// 关闭当前菜单
    /// </summary>
    /// <param name="data"></param>
    private void CloseBtnClick(PointerEventData data)
    {
        this.typeBtnGroup.gameObject.SetActive(false);
        this.sortBtnGoup.gameObject.SetActive(false);
        this.closeBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// 确定按钮回调
    /// </summary>
    /// <param name="data"></param>
    public void SureBtnClick(PointerEventData data)
    {
        if (this.tempSelectShipList.Count == 0)
        {
            return;
        }
        DockRepairPopupUI.Instance.ShowUI(tempSelectShipList, false);
    }

    /// <summary>
    /// Uses the panel roots stored by ShowUI, so it throws if ShowUI has never run.
    /// </summary>
    public void HideUI()
    {
        this.panelTwoParent.SetActive(false);
        this.panelOneParent.SetActive(true);
    }

    /// <summary>
    /// 取消按钮回调
    /// </summary>
    /// <param name="data"></param>
    private void CancleBtnClick(PointerEventData data)
    {
        HideUI();
        DockRepairUI.Instance.SetVisible(true);
    }
    /// <summary>
    /// 类型分类菜单选择按钮回调
    /// </summary>
    /// <param name="data"></param>
    private void TypeBtnGroupClick(PointerEventData data)
    {
        this.typeBtnGroup.gameObject.SetActive(false);
        this.closeBtn.gameObject.SetActive(false);
        //判断是否和之前按钮是同一个
        if (this.curTypeBtn == data.pointerPress.transform.parent.gameObject)
        {
            return;
        }
        //设置之前一次按钮为正常态
        if (this.curTypeBtn)
        {
            GetUIObject(curTypeBtn.transform, "Btn").GetComponent<Image>().sprite = this.normalSprite;
            GetUIObject(curTypeBtn.transform, "Text").GetComponent<Text>().color = this.typeNormalColor;
        }
        this.curTypeBtn = data.pointerPress.transform.parent.gameObject;
        //设置当前按钮为选中态
        GetUIObject(curTypeBtn.transform, "Btn").GetComponent<Image>().sprite = this.hlSprite;
        GetUIObject(curTypeBtn.transform, "Text").GetComponent<Text>().color = this.typeHLColor;
        //刷新item
        this.curShipType = (ShipType)int.Parse(this.curTypeBtn.name);
        ShowShipUI(this.curShipType, this.curOrderType);
    }
    /// <summary>
    /// 排序方式菜单选择按钮回调
    /// </summary>
    /// <param name="data"></param>
    private void SortBtnGroupClick(PointerEventData data)
    {
        this.sortBtnGoup.gameObject.SetActive(false);
        this.closeBtn.gameObject.SetActive(false);
        //判断是否和之前按钮是同一个
        if (this.curSortBtn == data.pointerPress.transform.parent.gameObject)
        {
            return;
        }
        //设置之前一次按钮为正常态
        if (this.curSortBtn)
        {
            GetUIObject(curSortBtn.transform, "Btn").GetComponent<Image>().sprite = this.normalSprite;
            GetUIObject(curSortBtn.transform, "Text").GetComponent<Text>().color = this.typeNormalColor;
        }
        this.curSortBtn = data.pointerPress.transform.parent.gameObject;
        //设置当前按钮为选中态
        GetUIObject(curSortBtn.transform, "Btn").GetComponent<Image>().sprite = this.hlSprite;
        GetUIObject(curSortBtn.transform, "Text").GetComponent<Text>().color = this.typeHLColor;
        //刷新item
        this.curOrderType = (CardOrderType)(int.Parse(this.curSortBtn.name) - 1);
        ShowShipUI(this.curShipType, this.curOrderType);
    }
    /// <summary>
    /// 遮罩以下部分的点击
    /// </summary>
    /// <param name="data"></param>
    private void PanelTwoMaskClick(PointerEventData data)
    {
        this.bPlayAnimPanelTwo = false;
        this.panelTwoMask.SetActive(false);
    }

    /// <summary>
    /// 舰船item点击回调
    /// </summary>
    /// <param name="data"></param>
    private void ShipItemClick(PointerEventData data)
    {
        int dataIndex = int.Parse(data.pointerPress.transform.parent.name);
        if (curShipDataList[dataIndex].CurrentSelfState == EnumOwnedShipState.Expedition)
        {
            return;
        }
        ClickItemCallFunc(data.pointerPress, this.curShipDataList[dataIndex]);
    }
    /// <summary>
    /// 舰船item长按回调
    /// </summary>
    /// <param name="data"></param>
    private void ShipItemLongPressClick(GameObject go)
    {
        if (isFreezeBtn)
        {
            return;
        }
        int dataIndex = int.Parse(go.transform.parent.name);
        //打开舰船详情界面
        CharacterDetailsUI.Instance.SetParam(this.curShipDataList[dataIndex], DockRepairUI.Instance);
        DockRepairUI.Instance.SetVisible(false);
        CharacterDetailsUI.Instance.SetVisible(true);

    }

    /// <summary>
    /// 点击item回调
    /// </summary>
    /// <param name="go">item物体</param>
    /// <param name="shipProfile">当前点击item的船只数据</param>
    private void ClickItemCallFunc(GameObject go, WarShipProfile shipProfile)
    {
        if (go == null && shipProfile == null)
        {
            return;
        }
        bool isRefresh = false;

        int index;
        bool isHaveShip = IsInSelectList(this.tempSelectShipList, shipProfile, out index);

        if (isHaveShip)
        {
            if (this.tempSelectShipList.Count >= this.maxSelectNum)
            {
                isRefresh = true;
            }

            GameObject hlObj = GetUIObject(go.transform, "select");
            hlObj.SetActive(false);
            this.tempSelectShipList.RemoveAt(index);
            RefreshItemUI(isRefresh, this.tempSelectShipList.Count, this.maxSelectNum);
        }
        else
        {
            // A new pick is ignored once the cap is reached, and the masks already show the other
            // items as unavailable.
            if (this.tempSelectShipList.Count >= this.maxSelectNum)
            {
                //又超出容量了
                return;
            }
            GameObject hlObj = GetUIObject(go.transform, "select");
            hlObj.SetActive(true);
            this.tempSelectShipList.Add(shipProfile);

            if (this.tempSelectShipList.Count == this.maxSelectNum)
            {
                isRefresh = true;
            }
            RefreshItemUI(isRefresh, this.tempSelectShipList.Count, this.maxSelectNum);
        }
    }

    /// <summary>
    /// 检测当前点击的item数据是否在选择表内
    /// </summary>
    /// <param name="selectList"></param>
    /// <param name="curSelect"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    private bool IsInSelectList(List<WarShipProfile> selectList, WarShipProfile curSelect, out int index)
    {
        bool isExist = false;
        index = 0;
        for (int i = 0; i < selectList.Count; i++)
        {
            if (selectList[i].InstanceId == curSelect.InstanceId)
            {
                isExist = true;
                index = i;
                break;
            }
        }
        return isExist;
    }
    #endregion
}
