/*
 * Shows a filterable, sortable grid of the player's warships inside a dock panel, and lets the
 * player tap ships to select them, long-press a ship to open its details, confirm the choice, and
 * preview stat gains from enhancement. A caller supplies the ship list and callbacks through
 * SetRectView, then calls ShowUI to parent and show the panel. OnVisible applies the current type
 * and sort, and ShowShipUI filters, sorts and partitions the list into curShipDataList. It then
 * hands the count to a UIWarpContent scroller, whose per-cell callback OnInitShipItem fills each
 * cell through DockShipItemRepairUI and starts its entry animation. curShipDataList and the cell
 * dictionary are shared by the rebuild, the per-cell callbacks and the click handlers, so every
 * index the handlers read refers to the most recent rebuild.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Game.UI;
using Game.Config;
using Manager;
using Summoner;

/// <summary>
/// 船只的图片点击处理界面
/// </summary>
public class ShipItemData
{
    /// <summary>
    /// Bundles the widget references of one ship cell so that DockShipItemRepairUI can fill them
    /// and RecycleFormationInfo can reset them; the class itself holds no logic.
    /// </summary>
    public GameObject itemObj;
    public int dataIndex;
    public Image iconImg;
    public Image typeImg;
    public Text levetText;
    public GameObject mask;
    public List<GameObject> starList;
    public Animation anim;
    public GameObject hlObj;
    public Slider energySlider;
    public Image energyBG;
    public CanvasGroup canvasGroup;
    public GameObject resObj;
    public Text enchanceText;
    public Text nameText;
    public Image shadowImg;
    public Image bgImg;
    public GameObject downObj;
    public Text maxText;
    public Image gradient;
    public GameObject redFlagObj;
    public Text teamNum;
    public GameObject teamDui;
    public Vector3 teamNumPos;
    public GameObject Weituo;
    /// <summary>
    /// Copies every argument into the matching field; teamnumPos is a Vector3 struct and so is
    /// stored by value, while the star list and widgets are stored as references.
    /// </summary>
    public ShipItemData(GameObject mItem, int mIndex, Image mIcon, Image mType, Text mLevel, GameObject mMask, List<GameObject> mStars, Animation mAnim, GameObject mHLObj, Slider mEnergySlider, Image mEnergyBG, CanvasGroup mCanvas, GameObject mRes, Text mEnchange, Text mName, Image mShadow, Image mBG, GameObject mDown, Text mMax,Image mGradient,GameObject mRedFlag,Text mTeamNo,GameObject weituo,GameObject teamdui,Vector3 teamnumPos)
    {
        itemObj = mItem;
        dataIndex = mIndex;
        iconImg = mIcon;
        typeImg = mType;
        levetText = mLevel;
        mask = mMask;
        starList = mStars;
        anim = mAnim;
        hlObj = mHLObj;
        energySlider = mEnergySlider;
        energyBG = mEnergyBG;
        canvasGroup = mCanvas;
        resObj = mRes;
        enchanceText = mEnchange;
        nameText = mName;
        shadowImg = mShadow;
        bgImg = mBG;
        downObj = mDown;
        maxText = mMax;
        gradient = mGradient;
        redFlagObj = mRedFlag;
        teamNum = mTeamNo;
        teamNumPos = teamnumPos;
        teamDui = teamdui;
        Weituo = weituo;
    }
}
/// <summary>
/// Single-instance panel (reached through UIBase&lt;DockShipItemUI&gt;.Instance) that owns the
/// dock's ship grid, its type and sort dropdowns, the confirm and cancel buttons, and the
/// enhancement preview rows.
/// </summary>
public class DockShipItemUI : UIBase<DockShipItemUI>
{
    //船只数据
    List<WarShipProfile> shipDataList = new List<WarShipProfile>();

    //当前显示的船只数据
    List<WarShipProfile> curShipDataList = new List<WarShipProfile>();

    //动态生成船只图片点击结点
    Dictionary<int, ShipItemData> shipItemDataDic = new Dictionary<int, ShipItemData>();

    /// <summary>
    /// Cast from SetController with as, so it is null if a different controller type is passed;
    /// ShowShipUI and AddEnhanceInfoShow call it without a check.
    /// </summary>
    DockShipItemController controller;
    /// <summary>
    /// Invoked by HideUI to bring back the first panel; it stays null until ShowUI stores it.
    /// </summary>
    DockUI.ShowFristUIDele showFirstUICall;
    ClickItemDele clickCallFunc;
    ShowItemDele showCallFunc;
    SureClickDele sureClickCallFunc;

    GameObject panelTwoParent;
    GameObject panelOneParent;

    //船只容器
    UIWarpContent shipUIWrap;

    //船只分类按钮组
    Transform typeBtnGroup;

    //船只排序按钮组
    Transform sortBtnGoup;

    GameObject typeBtn;
    GameObject sortBtn;
    GameObject closeBtn;

    /// <summary>
    /// Full-screen blocker shown by ShowItem while the first screen of cells animates in; it is
    /// hidden by the last visible cell, by PlayAnimComplete, or by a tap on it.
    /// </summary>
    GameObject panelTwoMask;
    /// <summary>
    /// Set true in OnVisible so the first batch of cells animates, and cleared when the animation
    /// completes or the mask is tapped; it is passed to ShowItemInfo for each cell.
    /// </summary>
    bool bPlayAnimPanelTwo = false;

    /// <summary>
    /// Group entries (parents of the clicked "Btn") currently highlighted; they stay null until the
    /// first OnVisible picks entries "0" and "1".
    /// </summary>
    GameObject curTypeBtn;
    GameObject curSortBtn;

    ShipType curShipType;
    CardOrderType curOrderType;

    Text displayNameText;
    Text rankNameText;

    GameObject sureBtn;
    GameObject cancleBtn;
    Text selectNumText;
    string levelStr;

    /// <summary>
    /// 1-based data index of the last cell on the first screen; the coroutine for that cell hides
    /// panelTwoMask.
    /// </summary>
    int maxDataIndex;
    public override string ComponentName
    {
        get { return "DockShipItemUI"; }
    }

    protected override string ComponentPath
    {
        get { return "DockShipItemUI"; }
    }
    public override EnumUIType ComponentType
    {
        get { return EnumUIType.Camp; }
    }
    public override void SetController(Controller c)
    {
        // Controller that is not a DockShipItemController becomes null here.
        controller = c as DockShipItemController;
    }

    /// <summary>
    /// Row height given to the scroller's cellHeight in OnVisible; it starts at 450 and SetRectView
    /// can change it.
    /// </summary>
    int itemHeight = 450;

    int perLine;    //每行多少个船只
	/// <summary>
	/// Only stores state; nothing is redrawn until OnVisible runs, so call this before the panel
	/// becomes visible. itemType 2 keeps 450-pixel rows and any other value uses 400.
	/// </summary>
	public void SetRectView(int mPerLine, List<WarShipProfile> shipProfile, int itemType, ClickItemDele mClickCallFunc = null, ShowItemDele mShowCallFunc = null)
    {
        clickCallFunc = mClickCallFunc;
        showCallFunc = mShowCallFunc;

        perLine = mPerLine;
        shipDataList = shipProfile;
        if (itemType == 2)
        {
            itemHeight = 450;
        }
        else
        {
            itemHeight = 400;
        }
    }

    Color selectNormalColor;
    Color selectHLColor;
    Sprite normalSprite;
    Sprite hlSprite;
    Color typeNormalColor;
    Color typeHLColor;
    /// <summary>
    /// Must follow ShowUI, because ShowUI hides the confirm and cancel buttons again. The callback
    /// is stored after the counter is drawn, and SureBtnClick fires it.
    /// </summary>
    public void ShowSureBtn(SureClickDele mSureCallFunc, int selectNum, int maxNum = -1)
    {
        //修改显示船只提取界面
        sureBtn.SetActive(true);
        cancleBtn.SetActive(true);
        RefreshItemUI(false, selectNum, maxNum);
        sureClickCallFunc = mSureCallFunc;

    }

    /// <summary>
    /// Draws the selection counter. With a cap, the text is "selectNum/maxNum" and the colour is
    /// selectHLColor only while selectNum is at least two below the cap. Example: maxNum 5,
    /// selectNum 3 gives 4 &gt; 3, so highlight; selectNum 4 gives 4 &gt; 4, false, so normal
    /// colour. Without a cap (-1) only the count is shown, in the normal colour.
    /// </summary>
    public void RefreshItemUI(bool isRefresh, int selectNum, int maxNum = -1)
    {
        if (isRefresh)
        {
        }

        Color color;
        if (maxNum != -1)
        {
            if (maxNum - 1 > selectNum)
            {
                color = selectHLColor;
            }
            else
            {
                color = selectNormalColor;
            }
        }
        else
        {
            color = selectNormalColor;
        }

        // If the translation entry is missing, the text is left unchanged, but the colour below is
        // still applied.
        TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(78242);
        if (maxNum != -1)
        {
            if (config != null)
            {
                config.SetText(selectNumText, selectNum + "/" + maxNum);
            }
        }
        else
        {
            if (config != null)
            {
                config.SetText(selectNumText, selectNum.ToString());
            }
        }
        selectNumText.color = color;
    }

    int animNum = 0;

    DockShipItemRepairUI shipRepairUI;

    /// <summary>
    /// 显示船列表界面
    /// </summary>
    public void ShowUI(DockUI.ShowFristUIDele showFirstUIFunc, Transform parent, Transform mPanelOnePar, bool sortUp = false,bool tIsEnhance=false)
    {
        isSortUp = sortUp;

        showFirstUICall = showFirstUIFunc;
        SetVisible(true);
        // The panel is reparented under the second-panel container; both containers are kept so
        // HideUI can hand them back to the first-panel callback.
        thisTransform.SetParent(parent);
        panelTwoParent = parent.gameObject;
        panelOneParent = mPanelOnePar.gameObject;

        sureBtn.SetActive(false);
        cancleBtn.SetActive(false);

        enhanceInfoObj.SetActive(tIsEnhance);
    }

    public void HideUI()
    {
        // Does nothing if ShowUI was never called, since the callback is still null.
        if (showFirstUICall != null)
        {
            showFirstUICall(true, panelOneParent, panelTwoParent);
        }
    }

    protected override void OnLoad()
    {
        base.OnLoad();
        // Runs first so enhanceInfoObj exists before ShowUI toggles it.
        InitEnhanceInfo();
        shipRepairUI = UIBase<DockShipItemRepairUI>.Instance;

        shipUIWrap = GetUIObject("ScrollView").GetComponent<UIWarpContent>();
        shipUIWrap.goItemPrefab = "kapai_button_item2_common";
        // The scroller calls OnInitShipItem for each cell it lays out, with 0-based indices.
        shipUIWrap.onInitializeItem = OnInitShipItem;

        typeBtnGroup = GetUIObject("screen_group/XSZL_but_group/ShipTypeBtnGroup").transform;
        sortBtnGoup = GetUIObject("screen_group/PLFS_but_group/RankTypeBtnGroup").transform;

        typeBtn = GetUIObject("screen_group/XSZL_but_group/Btn");
        sortBtn = GetUIObject("screen_group/PLFS_but_group/Btn");

        displayNameText = GetUIObject("screen_group/XSZL_but_group/Text_name_jianzhong").GetComponent<Text>();
        rankNameText = GetUIObject("screen_group/PLFS_but_group/Text_xsqb").GetComponent<Text>();

        closeBtn = GetUIObject("screen_group/CloseTypeBtn");

        panelTwoMask = GetUIObject("Mask");
        EventTriggerListener.Get(panelTwoMask).onClick = PanelTwoMaskClick;

        EventTriggerListener.Get(typeBtn).onClick = ShipTypeBtnClick;
        EventTriggerListener.Get(sortBtn).onClick = SortBtnClick;
        EventTriggerListener.Get(closeBtn).onClick = CloseBtnClick;

        cancleBtn= GetUIObject("ButtonGroup/Button_cancel");
        EventTriggerListener.Get(cancleBtn).onClick = CancleBtnClick;

        // Type entries are children named "0" to "7" plus "99"; iteration 8 maps to "99".
        // TypeBtnGroupClick casts the entry name to ShipType, so these names must match the enum
        // values.
        for (int i = 0; i <= 8; i++)
        {
            if (i == 8)
            {
                EventTriggerListener.Get(GetUIObject(typeBtnGroup, 99 + "/Btn")).onClick = TypeBtnGroupClick;
            }
            else
            {
                EventTriggerListener.Get(GetUIObject(typeBtnGroup, i + "/Btn")).onClick = TypeBtnGroupClick;
            }
        }

        // Sort entries are named "1" to "3"; SortBtnGroupClick subtracts 1 to get the
        // CardOrderType value.
        for (int i = 1; i <= 3; i++)
        {
            EventTriggerListener.Get(GetUIObject(sortBtnGoup, i + "/Btn")).onClick = SortBtnGroupClick;
        }
        levelStr = DataCenter.Instance.GetConfigData<TextConfig>(1175).text;

        // Looked up after the loops above; RefreshItemUI and ShowSureBtn depend on sureBtn and
        // selectNumText being set here.
        sureBtn = GetUIObject("ButtonGroup/select_ok");
        EventTriggerListener.Get(GetUIObject(sureBtn.transform, "Button_ok")).onClick = SureBtnClick;
        selectNumText = GetUIObject(sureBtn.transform, "Text_number").GetComponent<Text>();

        // The same two sprites mark every dropdown entry as normal or selected, for both the type
        // and the sort groups.
        normalSprite = AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_yeiqna_5");
        hlSprite = AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_yeiqna_52");

        typeNormalColor = new Color32(220, 225, 230, 255);
        typeHLColor = new Color32(53, 56, 57, 255);
        selectNormalColor = new Color32(255, 250, 245, 255);
        selectHLColor = new Color32(210, 45, 10, 255);

        animNum = 0;
    }

    protected override void OnUnLoad()
    {
        // Clears the cell dictionary so a reload does not iterate cells of a destroyed scroller,
        // unloads the shared repair helper, and releases the atlas and the cell prefab loaded by
        // name.
        base.OnUnLoad();
        shipItemDataDic.Clear();
        curShipDataList.Clear();
        shipRepairUI.UnLoad();
        AssetManager.DeleteSpriteAtlas("OutCombat_all");
        AssetManager.Unload("OutCombat_all", false);
        AssetManager.Unload("kapai_button_item2_common", false);
    }

    protected override void OnVisible()
    {
        base.OnVisible();

        // Both dropdowns start closed each time the panel appears.
        typeBtnGroup.gameObject.SetActive(false);
        sortBtnGoup.gameObject.SetActive(false);

        // Defaults are chosen only the first time; later showings keep the type and sort the
        // player picked.
        if (curTypeBtn == null)
        {
            curTypeBtn = GetUIObject(typeBtnGroup, "0");
            GetUIObject(curTypeBtn.transform, "Btn").GetComponent<Image>().sprite = hlSprite;
            GetUIObject(curTypeBtn.transform, "Text").GetComponent<Text>().color = typeHLColor;
            curShipType = ShipType.Default;
        }

        if (curSortBtn == null)
        {
            curSortBtn = GetUIObject(sortBtnGoup, "1");
            GetUIObject(curSortBtn.transform, "Btn").GetComponent<Image>().sprite = hlSprite;
            GetUIObject(curSortBtn.transform, "Text").GetComponent<Text>().color = typeHLColor;
            curOrderType = CardOrderType.Star;
        }

        bPlayAnimPanelTwo = true;
        // Applies the height chosen in SetRectView before the cells are laid out.
        shipUIWrap.cellHeight = itemHeight;

        thisTransform.localScale = Vector3.one;

        ShowShipUI(curShipType, curOrderType);

        animNum = 0;

        // Rebuilds the four stat preview rows, replacing the list that OnLoad filled.
        InitEnhanceInfo();
    }

    #region 逻辑
    /// <summary>
    /// Dictionary keys are 1-based realIndex values written by OnInitShipItem, so looping 1..Count
    /// reaches every key only while the keys stay contiguous. Each cell loses its per-item Canvas
    /// and GraphicRaycaster, is hidden, and is made transparent before it is reused.
    /// </summary>
    void RecycleFormationInfo()
    {
        //开始 清空之前的缓存
        shipUIWrap.RecycleItemAnimation();
        for (int i = 1; i <= shipItemDataDic.Count; i++)
        {
            GraphicRaycaster graR = shipItemDataDic[i].itemObj.GetComponent<GraphicRaycaster>();
            Canvas can = shipItemDataDic[i].itemObj.GetComponent<Canvas>();
            if (graR != null)
            {
                UnityEngine.Object.Destroy(graR);
            }
            if (can != null)
            {
                UnityEngine.Object.Destroy(can);
            }
            shipItemDataDic[i].itemObj.SetActive(false);
            shipItemDataDic[i].canvasGroup.alpha = 0;
        }
    }

    /// <summary>
    /// Passed to the sort helper as the direction flag; ShowUI sets it.
    /// </summary>
    bool isSortUp = false;
    void ShowShipUI(ShipType shipType, CardOrderType sortType)
    {
        bool isMax = false;//战舰最大进阶
        bool isMaxLevel = false;//战舰等级最高
        // The partition rule below applies only while the enhancement panel is loaded and visible;
        // otherwise both flags stay false and all ships are listed.
        if ((UIBase<DockEnchanceUI>.Instance.IsLoad) && (UIBase<DockEnchanceUI>.Instance.IsVisible))
        {
            WarShipProfile curWarShipProfile = UIBase<DockEnchanceUI>.Instance.curWarShipProfile;
            if (curWarShipProfile != null)
            {
                // Example: a ship at level 60 with CurrentEvolutionLv 60 counts as fully evolved;
                // at level 100 or more it also counts as max level.
                if (curWarShipProfile.CurrentEvolutionLv >= curWarShipProfile.Level)
                {
                    isMax = true;//战舰最大进阶
                }
                if (curWarShipProfile.Level >= 100)
                {
                    isMaxLevel = true;//战舰等级最高
                }
            }
        }
        //开始 清空之前的缓存
        RecycleFormationInfo();
        //endregion

        //开始 当前选取的 title 
        controller.GetShipTypeText(shipType, displayNameText);
        // The null-conditional operator skips the label if no text config exists for this sort
        // type.
        controller.GetOrderTypeText(sortType)?.SetText(rankNameText);//排序设置
        //endregion

        //开始 检索符合条件的船只
        List<WarShipProfile> tmpShipDataList = CommonFunction.GetShipProfileByDisplayType(shipDataList, shipType);  //根据船的分类筛选
        CommonFunction.GetShipProfileByOrderType(tmpShipDataList, sortType, isSortUp);                              //根据船的排序过滤

        //提取逻辑 普通战舰，泳装战舰分开，最大进阶，最大等级
        List<WarShipProfile> tList = new List<WarShipProfile>();//普通战舰
        List<WarShipProfile> tList1 = new List<WarShipProfile>();//泳装战舰
        int tCount= tmpShipDataList.Count;
        // Splits the sorted list into DogShip and non-DogShip entries while keeping their sorted
        // order within each group.
        for (int i = 0; i < tCount; i++)
        {
            if (tmpShipDataList[i].Class != ShipType.DogShip)
            {
                tList.Add(tmpShipDataList[i]);
            }
            else
            {
                tList1.Add(tmpShipDataList[i]);
            }
        }
        List<WarShipProfile> tFenList = new List<WarShipProfile>();//分装后的战舰
        // Neither flag set: DogShip entries come first, then the rest. Example: sorted [A normal,
        // B DogShip, C normal] becomes [B, A, C]. Only max level: normal ships only. Only max
        // evolution: DogShip only. Both: no branch runs and the grid is empty.
        if ((!isMax) && (!isMaxLevel))
        {
            foreach (WarShipProfile curWarShipProfile in tList1)
            {
                tFenList.Add(curWarShipProfile);
            }
            foreach (WarShipProfile curWarShipProfile in tList)
            {
                tFenList.Add(curWarShipProfile);
            }
        }
        else if ((!isMax) && (isMaxLevel == true))
        {
            foreach (WarShipProfile curWarShipProfile in tList)
            {
                tFenList.Add(curWarShipProfile);
            }
        }
        else if ((isMax == true) && (!isMaxLevel))
        {
            foreach (WarShipProfile curWarShipProfile in tList1)
            {
                tFenList.Add(curWarShipProfile);
            }
        }

        //过滤界面不显示的船只
        curShipDataList.Clear();
        // Rebuilt in place rather than replaced, so the list object passed to earlier ShowItemInfo
        // calls and the click handlers stays current.
        for(int i = 0; i < tFenList.Count; i++)
        {
            curShipDataList.Add(tFenList[i]);
        }
        //endregion

        //开始 初始化船只显示到界面
        shipUIWrap.content.anchoredPosition = Vector2.zero;
        ShowItem(curShipDataList);
        //endregion
    }

    /// <summary>
    /// Example: maxPerLine 4 and viewCount 3 give perScreen 12. With 30 ships maxDataIndex is 12;
    /// with 5 ships it is 5. The mask blocks input until that cell's coroutine reaches the end.
    /// </summary>
    void ShowItem(List<WarShipProfile> shipDataList)
    {
        panelTwoMask.SetActive(true);
        //显示一屏幕显示的数量
        int perScreen = shipUIWrap.maxPerLine * shipUIWrap.viewCount;
        if (shipDataList.Count >= perScreen)
        {
            maxDataIndex = perScreen;
        }
        else
        {
            maxDataIndex = shipDataList.Count;
        }

        shipUIWrap.Recycle();
        // Recycle clears the previous layout before Init creates cells for the new count.
        shipUIWrap.Init(shipDataList.Count);
    }

    protected override void OnDisVisible()
    {
        base.OnDisVisible();
    }
    #endregion

    #region 界面处理
    /// <summary>
    /// wrap 容器初始化代理函数
    /// </summary>
    /// <param name="go"></param>
    /// <param name="dataIndex"></param>
    /// <param name="realIndex"></param>
    public void OnInitShipItem(GameObject go, int dataIndex, int realIndex)
    {
        // Both indices become 1-based: realIndex keys the cell dictionary, which
        // RecycleFormationInfo loops from 1, and dataIndex is compared with maxDataIndex.
        dataIndex += 1;
        realIndex += 1;

        //开始 初始化船只节点
        shipItemDataDic = shipRepairUI.InitShipItemData(go, dataIndex, realIndex, ShipItemClick, ShipItemLongPressClick, shipItemDataDic);
        ShipItemData shipItemData = shipItemDataDic[realIndex];
        //endregion

        //开始 显示信息
        shipRepairUI.ShowItemInfo(shipItemData, dataIndex, curShipDataList, showCallFunc, shipUIWrap, bPlayAnimPanelTwo, PlayAnimComplete, false);
        //endregion

        //开始 船只节点动画，一屏显示完成的关闭动画
        Singleton<CoroutineManager>.Instance.StartCoroutine(ShowItemAniInfo(dataIndex, shipItemData, curShipDataList));
        //endregion
    }

    IEnumerator ShowItemAniInfo(int dataIndex, ShipItemData itemData, List<WarShipProfile> shipDataList)
    {
        // animNum counts the entry animations started since the last OnVisible. While it is below
        // the list size, each cell waits 0.02 s and plays its entry clip. Any later cell is placed
        // at the clip's resting position, made fully opaque, and disabled then re-enabled, with no
        // animation.
        if (animNum < shipDataList.Count)
        {
            yield return StaticCoroutine.WaitForSecond(0.02f);
            itemData.anim.Play("RespairShipAnim");
            animNum++;
        }
        else
        {
            itemData.anim.transform.localPosition = new Vector3(132, -200, 0);
            itemData.itemObj.SetActive(false);
            itemData.canvasGroup.alpha = 1;
            itemData.itemObj.SetActive(true);
        }


        // Only the cell whose 1-based index equals maxDataIndex lifts the input mask, and only
        // after its wait has passed.
        if (dataIndex == maxDataIndex)
        {
            panelTwoMask.SetActive(false);
        }
    }

    /// <summary>
    /// 动画完成的回调
    /// </summary>
    void PlayAnimComplete(GameObject go)
    {
        // Later cell initialisations pass false to ShowItemInfo, so cells scrolled into view after
        // this no longer get the entry animation flag.
        bPlayAnimPanelTwo = false;
        panelTwoMask.SetActive(false);
    }
    #endregion

    #region 事件处理
    #region 按钮事件
    /// <summary>
    /// 选择船只类型按钮事件
    /// </summary>
    void ShipTypeBtnClick(PointerEventData data)
    {
        // The two dropdowns are mutually exclusive; closeBtn acts as the dismiss button for
        // whichever one is open.
        typeBtnGroup.gameObject.SetActive(true);
        sortBtnGoup.gameObject.SetActive(false);
        closeBtn.gameObject.SetActive(true);
    }

    /// <summary>
    /// 选择船只排序按钮
    /// </summary>
    void SortBtnClick(PointerEventData data)
    {
        typeBtnGroup.gameObject.SetActive(false);
        sortBtnGoup.gameObject.SetActive(true);

        closeBtn.gameObject.SetActive(true);
    }

    /// <summary>
    /// 关闭船只类型分类按钮点击事件
    /// </summary>
    void CloseBtnClick(PointerEventData data)
    {
        typeBtnGroup.gameObject.SetActive(false);
        sortBtnGoup.gameObject.SetActive(false);

        closeBtn.gameObject.SetActive(false);
    }

    //界面左下角确定船只选择
    public void SureBtnClick(PointerEventData data)
    {
        // A no-op until ShowSureBtn stores a callback.
        if (sureClickCallFunc != null)
        {
            sureClickCallFunc();
        }
    }

    //界面左下角取消船只选择
    void CancleBtnClick(PointerEventData data)
    {
        HideUI();
    }

    /// <summary>
    /// 船只类型的选择
    /// </summary>
    void TypeBtnGroupClick(PointerEventData data)
    {
        // The dropdown closes even when the same entry is tapped again; the early return then
        // skips the rebuild.
        typeBtnGroup.gameObject.SetActive(false);
        closeBtn.gameObject.SetActive(false);

        // pointerPress is the entry's "Btn" child, so its parent is the numbered group entry.
        if (curTypeBtn == data.pointerPress.transform.parent.gameObject) return;
        if (curTypeBtn)
        {
            GetUIObject(curTypeBtn.transform, "Btn").GetComponent<Image>().sprite = normalSprite;
            GetUIObject(curTypeBtn.transform, "Text").GetComponent<Text>().color = typeNormalColor;
        }

        curTypeBtn = data.pointerPress.transform.parent.gameObject;
        GetUIObject(curTypeBtn.transform, "Btn").GetComponent<Image>().sprite = hlSprite;
        GetUIObject(curTypeBtn.transform, "Text").GetComponent<Text>().color = typeHLColor;

        // The entry name is the ShipType value; a non-numeric name makes int.Parse throw.
        curShipType = (ShipType)(int.Parse(curTypeBtn.name));
        ShowShipUI(curShipType, curOrderType);
    }

    /// <summary>
    /// 船只排序方式的选择
    /// </summary>
    void SortBtnGroupClick(PointerEventData data)
    {
        sortBtnGoup.gameObject.SetActive(false);
        closeBtn.gameObject.SetActive(false);

        if (curSortBtn == data.pointerPress.transform.parent.gameObject) return;
        if (curSortBtn)
        {
            GetUIObject(curSortBtn.transform, "Btn").GetComponent<Image>().sprite = normalSprite;
            GetUIObject(curSortBtn.transform, "Text").GetComponent<Text>().color = typeNormalColor;
        }

        curSortBtn = data.pointerPress.transform.parent.gameObject;
        GetUIObject(curSortBtn.transform, "Btn").GetComponent<Image>().sprite = hlSprite;
        GetUIObject(curSortBtn.transform, "Text").GetComponent<Text>().color = typeHLColor;

        // Names "1" to "3" become CardOrderType values 0 to 2.
        curOrderType = (CardOrderType)(int.Parse(curSortBtn.name) - 1);
       
        ShowShipUI(curShipType, curOrderType);
    }
    #endregion

    #region panelTwo
    void PanelTwoMaskClick(PointerEventData data)
    {
        // A tap on the mask skips the rest of the blocking: input is released and further cells no
        // longer get the animation flag.
        bPlayAnimPanelTwo = false;
        panelTwoMask.SetActive(false);
    }
    #endregion

    #region 船只节点
    /// <summary>
    /// Assigned by InitEnhanceInfo; ShowUI shows or hides it according to tIsEnhance.
    /// </summary>
    public GameObject enhanceInfoObj;
    /// <summary>
    /// 单击
    /// </summary>
    void ShipItemClick(PointerEventData data)
    {
        // The parent of the pressed object must be named with the ship's 0-based position in
        // curShipDataList; a non-numeric name makes int.Parse throw.
        int pressIndex = int.Parse(data.pointerPress.transform.parent.name);

        if (clickCallFunc != null)
        {
            // Ships in the Expedition state cannot be picked, and the click callback is not
            // invoked for them.
            if (curShipDataList[pressIndex].CurrentSelfState == EnumOwnedShipState.Expedition)//出征舰船
            {
                return;
            }
            clickCallFunc(data.pointerPress, curShipDataList[pressIndex]);
        }
    }

    void ShipItemLongPressClick(GameObject go)
    {
        // Uses the same parent-name index as ShipItemClick.
        int pressIndex = int.Parse(go.transform.parent.name);

        // DockUI is hidden and passed as the parent to CharacterDetailsUI, so the details view
        // knows which panel it was opened from.
        UIBase<DockUI>.Instance.SetVisible(false);
        UIBase<CharacterDetailsUI>.Instance.SetParam(curShipDataList[pressIndex], UIBase<DockUI>.Instance);
        UIBase<CharacterDetailsUI>.Instance.SetVisible(true, 0);
    }
    #endregion

    #region  船只增强
    List<ShowInfo> showInfoList = new List<ShowInfo>();
    /// <summary>
    /// Builds one ShowInfo per child "info1" to "info4", so at most four properties can be
    /// previewed. In each row, num1 is the current value, num2 the arrow and num3 the projected
    /// value.
    /// </summary>
    private void InitEnhanceInfo()
    {
        enhanceInfoObj = GetUIObject("info");

        showInfoList.Clear();
        for (int i = 1; i <= 4; i++)
        {
            ShowInfo shopInfo = new ShowInfo();

            shopInfo.obj = GetUIObject(enhanceInfoObj.transform, "info" + i);
            shopInfo.arrow = GetUIObject(shopInfo.obj.transform, "num2");
            shopInfo.name = GetUIObject(shopInfo.obj.transform, "txt").GetComponent<Text>();
            shopInfo.curText = GetUIObject(shopInfo.obj.transform, "num1").GetComponent<Text>();
            shopInfo.nextText = GetUIObject(shopInfo.obj.transform, "num3").GetComponent<Text>();

            showInfoList.Add(shopInfo);
        }
    }
    /// <summary>
    /// 增强面板状态类
    /// </summary>
    public class ShowInfo
    {
        public GameObject obj;
        public GameObject arrow;
        public Text name;
        public Text curText;
        public Text nextText;
    }
    /// <summary>
    /// 展示增强数值
    /// </summary> 
    public void AddEnhanceInfoShow(WarShipProfile curWarShipProfile, List<WarShipProfile> selectList)
    {
        if (curWarShipProfile == null || selectList == null)
        {
            return;
        }
        TranslationConfig name = DataCenter.Instance.GetConfigData<TranslationConfig>(78246);
        TranslationConfig current = DataCenter.Instance.GetConfigData<TranslationConfig>(78247);
        TranslationConfig next = DataCenter.Instance.GetConfigData<TranslationConfig>(78248);
        TranslationConfig nextMax = DataCenter.Instance.GetConfigData<TranslationConfig>(74412);

        for (int index = 0; index < curWarShipProfile.SkillUpPropertyList.Count; index++)
        {
            int attrId = curWarShipProfile.SkillUpPropertyList[index];
            Game.Config.ShipAttrIdConfig ShipAttrConfig = DataCenter.Instance.GetConfigData<Game.Config.ShipAttrIdConfig>(attrId);
            ShowInfo info = showInfoList[index];
            info.obj.SetActive(true);

            if (name != null)
            {
                name.SetText(info.name, ShipAttrConfig.name);
            }

            // The current value is always shown, even when no material is selected.
            int curNum = controller.CurrentProfileValue(curWarShipProfile, attrId);
            if (current != null)
            {
                current.SetText(info.curText, curNum.ToString());
            }

            int maxValue = controller.GetMaxValueNew(curWarShipProfile, attrId, curWarShipProfile.Level,
                curWarShipProfile.CurrentEvolutionLv);

            // Rebuilt for each property with the same result; DogShip entries are left out of the
            // material passed to EnhancedValue.
            List<WarShipProfile> shipProfiles = new List<WarShipProfile>();
            if (selectList != null && selectList.Count > 0)
            {
                for (int i = 0; i < selectList.Count; i++)
                {
                    if (selectList[i].Class != ShipType.DogShip)
                    {
                        shipProfiles.Add(selectList[i]);
                    }
                }
            }

            if (shipProfiles.Count > 0)
            {
                showInfoList[index].arrow.SetActive(true);
                showInfoList[index].nextText.gameObject.SetActive(true);
                int nextNum = controller.EnhancedValue(curWarShipProfile, shipProfiles, attrId);
                // Example: max 80 with projected 90 shows the nextMax text, and so does exactly
                // 80; projected 70 shows "70". The capped text appears only if both translation
                // entries exist.
                if (nextNum >= maxValue)
                {
                    //超级最大显示超级最大值
                    if (next != null && nextMax != null)
                    {
                        next.SetText(info.nextText, nextMax.text);
                    }
                }
                else
                {
                    if (next != null)
                    {
                        next.SetText(info.nextText, nextNum.ToString());
                    }
                }
            }
            else
            {
                // With no non-DogShip material, the arrow and projected value are hidden, so only
                // the current value remains.
                showInfoList[index].arrow.SetActive(false);
                showInfoList[index].nextText.gameObject.SetActive(false);
            }
        }

        // Rows past the ship's property count are hidden. Rows below it are activated in the loop above.
        if (showInfoList.Count > curWarShipProfile.SkillUpPropertyList.Count)
        {
            for (int index = curWarShipProfile.SkillUpPropertyList.Count; index < showInfoList.Count; index++)
            {
                showInfoList[index].obj.SetActive(false);
            }
        }
    }

    #endregion
    #endregion

    /// <summary>
    /// Receives the pressed GameObject and the ship behind it; it is never called for ships on
    /// expedition.
    /// </summary>
    public delegate void ClickItemDele(GameObject go, WarShipProfile shipProfile);
    /// <summary>
    /// Stored by SetRectView and passed to ShowItemInfo for each cell that is filled.
    /// </summary>
    public delegate void ShowItemDele(ShipItemData shipItemData, WarShipProfile shipProfile);
    public delegate void SureClickDele();
}
