/*
 * Lists the player's stored resources on four pages (props, materials, weapons and accessories),
 * each fetched through the controller, filtered by category, sorted and shown in recycled scroll
 * lists. The page, filter and sort buttons all go through ListByFiltrate, which rebuilds
 * resourceDataList. They then call RefreshScrollView, which re-initialises one of two scroll
 * lists; the cell callbacks of those lists read rows from resourceDataList by index. Tapping a
 * cell normally opens a detail window, from which usable items are sent to WaitingUI.OpenBox. In
 * batch-dismantle mode (isDis), a tap instead toggles the row's instance id in selectIdList.
 * Confirming the selection shows a harvest preview and sends a weapon or accessory dismantle
 * request, and OnGetDismantleSucceed rebuilds the lists afterwards. The isClick flag gates most
 * handlers and is cleared while the staggered entrance animation plays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NetProto.Proto;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using System.Linq;
using Game;
using Game.UI;
using Game.SDK.Analyse;
using Game.Config;
using Game.SDK;
using Summoner;

/// <summary>
/// Panel built on the self-typed UIBase; ItemDataByPj reaches the live panel through
/// UIBase&lt;ResWareHouseUI&gt;.Instance to look up child objects.
/// </summary>
public class ResWareHouseUI : UIBase<ResWareHouseUI>
{
    #region Data relation
    /// <summary>
    /// Page shown now. Its integer value is compared with the parsed names of the page buttons in
    /// ClickPageBtn, and with child position plus one in ChangePageStatus.
    /// </summary>
    public EnumResourceType curPageType = EnumResourceType.Res_Prop;
    /// <summary>
    /// Per-page source lists. ReturnListByType refetches the prop list on every call, but keeps the
    /// other three until they are null or a forced refresh is asked for.
    /// </summary>
    private List<ResourceData> resPropList = null;
    private List<ResourceData> resMaterialsList = null;
    private List<ResourceData> resWeaponList = null;
    private List<ResourceData> resAccessoriesList = null;
    /// <summary>
    /// One row of the warehouse: an item config, a stack count, an instance id and a lock flag.
    /// fittingConfig is only read on the accessory page, where CalculateAttriByID and the accessory
    /// cells dereference it.
    /// </summary>
    public class ResourceData
    {
        public ItemConfig itemConfig;
        public ulong InstanceId;
        public int num;
        public bool isLock;
        public FittingConfig fittingConfig; //Accessory configuration
        public ResourceData(ItemConfig mConfig, int mNum, ulong id, bool islock = false,FittingConfig config = null)
        {
            this.itemConfig = mConfig;
            this.InstanceId = id;
            this.num = mNum;
            this.isLock = islock;
            this.fittingConfig = config;
        }
        
        /// <summary>
        /// Scans every attribute of the fitting and keeps the value of the last entry whose suitId
        /// and type both match, or 0 when none does. Example: entries (suit 5, type 1, 0.2) and
        /// (suit 5, type 2, 30) with type 2 and suit 5 give 30. fittingConfig must not be null.
        /// </summary>
        public double CalculateAttriByID(int type,int suitId)
        {
            double result = 0;

            for(int i = 0; i < fittingConfig.AttriList.Count; i++)
            {
                AccessAttri attriInfo1 = fittingConfig.AttriList[i];
                if (attriInfo1.suitId == suitId)
                {
                    AccessAttri attriInfo = fittingConfig.AttriList[i];

                    if(attriInfo.type == type)
                    {
                        result = fittingConfig.AttriList[i].value;
                    }
                }
            }
            return result;
        }
    }
    /// <summary>
    /// Assigned in SetController; supplies the resource lists and sends the lock and dismantle
    /// requests.
    /// </summary>
    ResWareHouseController controller = null;

    //Treat non-refresh data as a dictionary, and you only need to change the values ​​when changing the scrollview.
    private Dictionary<int, ItemData> itemDataDic = new Dictionary<int, ItemData>();
    /// <summary>
    /// Pooled cell views, keyed by the scroll list's realIndex plus one, so keys start at 1. An
    /// entry is built the first time its cell is bound and is reused on every later rebind.
    /// </summary>
    private Dictionary<int, ItemDataByPj> itemDataDicByPj = new Dictionary<int, ItemDataByPj>();
    /// <summary>
    /// Rows currently displayed, after filtering and sorting. Handlers parse a cell object's name
    /// as a 0-based index into this list, so it must not be rebuilt without refreshing the scroll
    /// view.
    /// </summary>
    List<ResourceData> resourceDataList = new List<ResourceData>();

    //Dismantling dialog box
    private Dictionary<int, ItemData> itemDisDataDic = new Dictionary<int, ItemData>();

    #endregion

    #region UI Obejcts
    private UIWarpContent uiWrapContent = null;
    private UIWarpContent PjWrapContent = null;
    private GameObject itemParent = null;
    private GameObject itemParentByPj = null;
    /// <summary>
    /// Set by RefreshScrollView and cleared when the reveal coroutine reaches its last cell. While
    /// it is true, rebound cells with alpha 0 stay hidden until the coroutine plays their
    /// animation.
    /// </summary>
    public bool isPlayAnim = false;     //Enter the camp and play the animation of the first screen
    /// <summary>
    /// Cleared by the reveal coroutines when more than one cell is revealed and set again on the
    /// last one. Nearly every handler returns at once while it is false.
    /// </summary>
    public bool isClick = false;        //Can you switch between the middle column and page display buttons?
    private Image CloseBtn = null;      //close button
    private GameObject CloseTypeBtn = null;     //Close the list of discharge methods button
    private GameObject typeSelectGroup = null;  //Filter list
    private GameObject OpenDisplayBtn = null;   //Expand the discharge method list button
    private GameObject typeBtnGroup = null;     //Drainer selection list
    private GameObject OrderType = null;        //sort
    private GameObject OrderButton = null;      //Expand the sorting list button, click again to close the list
    private GameObject OrderBtnGroup = null;    //Sorted list

    //---------------------Lower buttons and text [Batch Dismantling of States]----------
    private GameObject btnDisassemby = null;    //Batch dismantling button
    private GameObject selectObj = null;        //Selected number of nodes
    private Text selectNum = null;              //Selected number of texts
    private GameObject btnSure = null;          //confirm button
    private GameObject btnCancel = null;        //Cancel button
    private GameObject Capacity = null;         //capacity
    private Text TextNum = null;                //Capacity text
    private GameObject PageTable = null;        //Page display button
    private Text selectedTypeName = null;       //The first preferences
    private Text OrderText = null;              //Second preferences
    private GameObject typeMask = null;         //Upper left button covers in prop page
    private GameObject OrderMask = null;        //Upper left button covers in prop page
    private GameObject DialogMask = null;       //Popup background cover
    private GameObject disWindow = null;        //Dismantling pop-up box
    private UIWarpContent disUIWarpContrnt = null;  //Resources displayed in dismantling popups
    private GameObject disItemParent = null;    //Resources displayed in dismantling popups
    private GameObject disWarn = null;          //Prompt for dismantling popup box
    private GameObject disCancelBtn = null;     //Cancel button of dismantling popup
    private GameObject disBeSureBtn = null;     //Determine button of the dismantling popup
    private GameObject DisClose = null;         //Dismantling popup box closing button
    private GameObject btnQuickChoose = null;   //One-click selection button

    //-----------------Props are opened or synthesized with a pop-up window------
    private Transform useWindow = null; //Pop-up window
    private Transform useClose = null;  //Close button
    private Image useItem = null;       //Prop icon
    private Image boxImg = null;        //Box icon
    private Image boxBGImg = null;        //Box DI icon
    private Image useItemBg = null;     //Prop BG
    private Text useTitle = null;       //Props title
    private Text useDes = null;         //Props DES
    
    
    //    ----Weapon unsealing and dismantling-------
    private GameObject weaponProperty = null;//Weapon Properties
    
    private Transform useButtonL = null;//Open the button on the left side of the window, and click once
    private Text useButtonLStr = null; //Open the button text on the left side of the window, and click once
    private Text useButtonLNum = null; //Open the button on the left side of the window, and click once

    private Transform useButtonM = null;    // Open the button on the left side of the window, click 10 times
    private Text useButtonMStr = null;// Open the button text on left side of the window, click 10 times
    private Text useButtonMNum = null;//Open the button on left side of the window, click 10 times

    private Transform useButtonR = null;//Click the button to synthesize on the left side of the window
    private Text useButtonRStr = null; //Click the button text to synthesize on the left side of the window
    //------Weapon Attributes------
    private List<GameObject> weapon_property_attr_obj = new List<GameObject>();
    private List<Text> weapon_property_attr_value_texts = new List<Text>();
    /// <summary>
    /// Quantity that OpenTenBox sends. ShowDialogue sets it to the smaller of the stack count and
    /// the item's useNumLimit.
    /// </summary>
    private int UseNum = 0; //Open the number of props list
    /// <summary>
    /// Harvest preview that the controller returns for the current selection; the dismantle popup's
    /// scroll list reads its rows from here.
    /// </summary>
    private List<ResourceData> disShowResLis = null;    //Resource list displayed in the dismantling popup box

    /// <summary>
    /// Filled from the children of PageTable, the filter group and the order group in OnLoad, in
    /// child order; the highlight loops rely on that order.
    /// </summary>
    private List<PageBtnData> pageList = new List<PageBtnData>();   //Page display button
    private List<SelectTypeItem> selectTypeList = new List<SelectTypeItem>();//Drainer selection list
    private List<SelectTypeItem> sortTypeList = new List<SelectTypeItem>();//Sorting method list
    
    /// <summary>
    /// Sort used outside dismantle mode. Entering dismantle mode lists with DisMantle but leaves
    /// this value alone, so cancelling restores the previous order.
    /// </summary>
    private EnumResSortType curSortType = EnumResSortType.StarLevel;//Current Sorting Requirements
    private EnumFiltrate curFiltrateType = EnumFiltrate.Default;//Now filter the requirements
    /// <summary>
    /// Batch-dismantle mode. It turns cell taps from opening the detail window into toggling
    /// selection, and it blocks page switching in ClickPageBtn.
    /// </summary>
    private bool isDis = false; //Whether it is currently dismantling
    /// <summary>
    /// Translated button labels read once in OnLoad; cancelStr labels the single close button of
    /// items that have no use type.
    /// </summary>
    private string cancelStr = "";//weapon Cancel the adhesion string
    private string useStr = ""; //Props Usage string
    private string compoundStr = ""; //Props synthesized string

    /// <summary>
    /// Instance ids sent to the server. selectIdListByDis holds the matching rows, used for the
    /// quality check, and the two lists are always added to, removed from and cleared together.
    /// </summary>
    private List<ulong> selectIdList = new List<ulong>();//Dismantling list
    private List<ResourceData> selectIdListByDis = new List<ResourceData>();//Dismantling list of resources - dismantling list

    //Props are opened or synthesized with a pop-up window
    private GameObject box = null;//Open the box particles
    private AnimationCallUI callUI = null;
    /// <summary>
    /// Index into resourceDataList, written by ShowDialogue and read later by OpenOnceBox and
    /// OpenTenBox when the player presses a use button.
    /// </summary>
    private int OpenBoxUseIndex = 0;    //Opening prop label

    #endregion

    #region Initialization
    public override string ComponentName { get { return "ResWareHouseUI"; } }
    protected override string ComponentPath { get { return "ResWareHouseUI"; } }
    public override Game.UI.EnumUIType ComponentType => Game.UI.EnumUIType.Camp;
    public override void SetController(Controller c)
    {
        // The as cast leaves controller null if a controller of another type is passed.
        controller = c as ResWareHouseController;
    }
    /// <summary>
    /// Resolves every UI reference by its fixed path in the prefab and wires all button callbacks
    /// once. InitUI, which runs on each show, depends on these fields.
    /// </summary>
    protected override void OnLoad()
    {
        uiWrapContent = GetUIObject("diban_mian/ScrollView").GetComponent<UIWarpContent>();
        PjWrapContent = GetUIObject("diban_mian/ScrollViewAccessories").GetComponent<UIWarpContent>();
        itemParent = GetUIObject("diban_mian/ScrollView/ScrollRect/ItemParent");
        itemParentByPj = GetUIObject("diban_mian/ScrollViewAccessories/ScrollRect/ItemParent");
        uiWrapContent.goItemPrefab = "PersHouseItem";
        // The item callback fills one cell each time the scroll list binds it to a row; the
        // first-initialise callback starts the staggered reveal coroutine.
        uiWrapContent.onInitializeItem = InitItemInfo;
        uiWrapContent.onFirstInitializeItem = OnFirstInitializeItem;
        PjWrapContent.onInitializeItem = InitItemInfoByPj;
        PjWrapContent.onFirstInitializeItem = OnFirstInitializeItemByPj;

        CloseBtn = GetUIObject("Title_noclose/CloseBtn").GetComponent<Image>();
        // The close button is wired through EventTriggerListener, while all other buttons in this
        // panel use PointerEventTrigger.
        EventTriggerListener.Get(CloseBtn.gameObject).onClick = CloseBtnClick;

        CloseTypeBtn = GetUIObject("diban_mian/RightButton/CloseTypeBtn");
        typeSelectGroup = GetUIObject("diban_mian/RightButton/typeSelectGroup");
        OpenDisplayBtn = GetUIObject("diban_mian/RightButton/typeSelectGroup/OpenDisplayBtn");
        typeBtnGroup = GetUIObject("diban_mian/RightButton/typeSelectGroup/typeBtnGroup");
        OrderType = GetUIObject("diban_mian/RightButton/OrderType");
        OrderButton = GetUIObject("diban_mian/RightButton/OrderType/OrderButton");
        OrderBtnGroup = GetUIObject("diban_mian/RightButton/OrderType/OrderBtnGroup");

        btnDisassemby = GetUIObject("diban_mian/RightButton/btnDisassemby");
        selectObj = GetUIObject("diban_mian/RightButton/selectObj");
        selectNum = GetUIObject("diban_mian/RightButton/selectObj/selectNum").GetComponent<Text>();
        btnSure = GetUIObject("diban_mian/RightButton/btnSure");
        btnCancel = GetUIObject("diban_mian/RightButton/btnCancel");
        Capacity = GetUIObject("diban_mian/RightButton/Capacity");
        TextNum = GetUIObject("diban_mian/RightButton/Capacity/TextNum").GetComponent<Text>();
        PageTable = GetUIObject("PageTable");
        selectedTypeName = GetUIObject("diban_mian/RightButton/typeSelectGroup/OpenDisplayBtn/selectedTypeName").GetComponent<Text>();
        OrderText = GetUIObject("diban_mian/RightButton/OrderType/OrderButton/OrderText").GetComponent<Text>();
        typeMask = GetUIObject("diban_mian/RightButton/typeSelectGroup/typeMask");
        OrderMask = GetUIObject("diban_mian/RightButton/OrderType/OrderMask");
        btnQuickChoose = GetUIObject("diban_mian/RightButton/btnQuickChoose");

        //------------------Dismantling a dialog box-----
        DialogMask = GetUIObject("DismantleHarvestDialog");
        disWindow = GetUIObject("DismantleHarvestDialog/2");
        disUIWarpContrnt = GetUIObject("DismantleHarvestDialog/2/property/ScrollView").GetComponent<UIWarpContent>();
        disItemParent = GetUIObject("DismantleHarvestDialog/2/property/ScrollView/ScrollRect/ItemParent");
        disWarn = GetUIObject("DismantleHarvestDialog/2/property/warn");
        disCancelBtn = GetUIObject("DismantleHarvestDialog/2/useup/Button1");
        disBeSureBtn = GetUIObject("DismantleHarvestDialog/2/useup/Button2");
        DisClose = GetUIObject("DismantleHarvestDialog/2/close");

        //---------Props are unsealed or synthesized
        useWindow = GetUIObject("DismantleHarvestDialog/4").transform;
        useClose = GetUIObject("DismantleHarvestDialog/4/down").transform;
        useItem = GetUIObject("DismantleHarvestDialog/4/item/icon").GetComponent<Image>();
        boxImg = GetUIObject("DismantleHarvestDialog/4/item/ICONBag/img").GetComponent<Image>();
        boxBGImg = GetUIObject("DismantleHarvestDialog/4/item/ICONBag").GetComponent<Image>();
        useItemBg = GetUIObject("DismantleHarvestDialog/4/item/BG").GetComponent<Image>();
        useTitle = GetUIObject("DismantleHarvestDialog/4/MessageGroup/txt/name").GetComponent<Text>();
        useDes = GetUIObject("DismantleHarvestDialog/4/MessageGroup/txt/describe").GetComponent<Text>();
        weaponProperty = GetUIObject(useWindow, "MessageGroup/txt/property");

        weapon_property_attr_value_texts.Clear();
        weapon_property_attr_obj.Clear();
        // Collects the eight stat rows, named 1 to 8, under the property node. ShowDialogue's
        // switch cases 0 to 7 fill these rows in the same order.
        for (int i = 1; i <= 8; i++)
        {
            GameObject go = GetUIObject(weaponProperty.transform, (i).ToString());
            weapon_property_attr_obj.Add(go);
            Text attrValueTxt = GetUIObject(go.transform, "info").GetComponent<Text> ();
            weapon_property_attr_value_texts.Add(attrValueTxt);
        }


        useButtonL = GetUIObject("DismantleHarvestDialog/4/Bth/LetlBtn").transform;
        useButtonLStr = GetUIObject("DismantleHarvestDialog/4/Bth/LetlBtn/Text1").GetComponent<Text>();
        useButtonLNum = GetUIObject("DismantleHarvestDialog/4/Bth/LetlBtn/Text2").GetComponent<Text>();

        useButtonM = GetUIObject("DismantleHarvestDialog/4/Bth/middleBtn").transform;
        useButtonMStr = GetUIObject("DismantleHarvestDialog/4/Bth/middleBtn/Text1").GetComponent<Text>();
        useButtonMNum = GetUIObject("DismantleHarvestDialog/4/Bth/middleBtn/Text2").GetComponent<Text>();

        useButtonR = GetUIObject("DismantleHarvestDialog/4/Bth/RightBtn").transform;
        useButtonRStr = GetUIObject("DismantleHarvestDialog/4/Bth/RightBtn/Text1").GetComponent<Text>();

        // Button labels are looked up once here and reused by ShowDialogue for every item it
        // shows.
        cancelStr = Game.Config.DataCenter.Instance.GetConfigData<TranslationConfig>(50915).text;
        useStr = Game.Config.DataCenter.Instance.GetConfigData<TranslationConfig>(50914).text;
        compoundStr = Game.Config.DataCenter.Instance.GetConfigData<TranslationConfig>(50916).text;

        //----------------Dismantling Popups---
        disUIWarpContrnt.goItemPrefab = "PersHouseItem";
        // The preview list gets only a per-cell callback; InitDisItemInfo makes each cell visible
        // itself by setting its alpha to 1.
        disUIWarpContrnt.onInitializeItem = InitDisItemInfo;

        selectTypeList.Clear();
        sortTypeList.Clear();
        pageList.Clear();
        // Enables input up front; the reveal coroutines later clear and restore this flag.
        isClick = true;

        //Filter button
        for (int i = 0; i < typeBtnGroup.transform.childCount; i++)
        {
            SelectTypeItem item = new SelectTypeItem(typeBtnGroup.transform.GetChild(i));
            PointerEventTrigger.Get(item.Btn.gameObject).onClick = FiltrateBtn;
            selectTypeList.Add(item);
        }
        //Select the button
        for (int i = 0; i < OrderBtnGroup.transform.childCount; i++)
        {
            SelectTypeItem item = new SelectTypeItem(OrderBtnGroup.transform.GetChild(i));
            PointerEventTrigger.Get(item.Btn.gameObject).onClick = SortBtn;
            sortTypeList.Add(item);
        }
        //Page display button
        for (int i = 0; i < PageTable.transform.childCount; i++)
        {
            PageBtnData item = new PageBtnData(PageTable.transform.GetChild(i).gameObject);
            PointerEventTrigger.Get(item.obj).onClick = ClickPageBtn;
            pageList.Add(item);
        }

        // The close catcher shuts whichever of the filter and sort dropdowns is open.
        PointerEventTrigger.Get(CloseTypeBtn).onClick = CloseSelectGroup;
        PointerEventTrigger.Get(OpenDisplayBtn).onClick = OpenSelectGroup;
        PointerEventTrigger.Get(OrderButton).onClick = OpenSortGroup;

        PointerEventTrigger.Get(btnDisassemby).onClick = BatchDisMantleBtn;
        PointerEventTrigger.Get(btnCancel).onClick = CancelDismantleBtn;
        PointerEventTrigger.Get(btnSure).onClick = BeSureDismantleBtn;

        PointerEventTrigger.Get(disCancelBtn).onClick = DialogCanelDismantleBtn;
        PointerEventTrigger.Get(DisClose).onClick = DialogCanelDismantleBtn;
        PointerEventTrigger.Get(disBeSureBtn).onClick = DismantleBtn;

        PointerEventTrigger.Get(btnQuickChoose).onClick = OneKeySelect;

        PointerEventTrigger.Get(useClose.gameObject).onClick = UseWindowClose;
    }

    /// <summary>
    /// Runs on every show, so the panel resets to the prop page with default filter and sort each
    /// time it opens.
    /// </summary>
    protected override void OnVisible()
    {
        InitUI();
    }

    /// <summary>
    /// Drops the cached lists so the next show refetches them, and leaves dismantle mode. The
    /// pooled cell dictionaries are kept for reuse.
    /// </summary>
    protected override void OnDisVisible()
    {
        resPropList = null;
        resMaterialsList = null;
        resWeaponList = null;
        resAccessoriesList = null;
        isPlayAnim = false;
        selectIdList.Clear();
        selectIdListByDis.Clear();
        isDis = false;
    }
    /// <summary>
    /// Full teardown. It clears all pooled cell data and lists, unloads the tooltip panel, destroys
    /// the lazily created box effect and releases the PersHouseItem cell asset.
    /// </summary>
    protected override void OnUnLoad()
    {
        itemDataDic.Clear();
        itemDataDicByPj.Clear();
        itemDisDataDic.Clear();
        resourceDataList.Clear();
        selectIdList.Clear();
        selectIdListByDis.Clear();
        UIBase<ToolTipBoxUI>.Instance.UnLoad();
        if (box != null)
        {
            GameObject.Destroy(box);
        }
        box = null;
        callUI = null;
        resPropList = null;
        resMaterialsList = null;
        resWeaponList = null;
        resAccessoriesList = null;
        selectTypeList.Clear();
        sortTypeList.Clear();
        pageList.Clear();
        disShowResLis = null;
        Summoner.AssetManager.Unload("PersHouseItem", false);
    }
    #endregion

    /// <summary>
    /// Block the scroll list and play animation
    /// </summary>
    /// <param name="playAnim"></param>
    private void RefreshScrollView(bool playAnim = true)
    {
        // The accessory page uses its own scroll list with the ItemDataByPj layout, while the
        // other three pages share uiWrapContent. The other list is hidden so only one shows.
        // isPlayAnim is set before Init so the cell callbacks see the new value, and each list is
        // recycled before Init so its pooled cells are rebound from resourceDataList.
        if (this.curPageType == EnumResourceType.Res_Accessories)
        {
            uiWrapContent.gameObject.SetActive(false);
            PjWrapContent.gameObject.SetActive(true);
            isPlayAnim = playAnim;
            PjWrapContent.Recycle();
            PjWrapContent.Init(resourceDataList.Count);
        }
        else
        {
            uiWrapContent.gameObject.SetActive(true);
            PjWrapContent.gameObject.SetActive(false);
            isPlayAnim = playAnim;
            // Besides recycling, RecycleItem zeroes the alpha of every prop-layout cell so they
            // can fade back in; accessory cells are recycled without that.
            RecycleItem();
            uiWrapContent.Init(resourceDataList.Count);
        }
    }

    /// <summary>
    /// isClick is forced true first because ClickPageBtn returns while it is false. Passing null
    /// makes ClickPageBtn select page value 3 without the entrance animation, and it does nothing
    /// if that page is already current.
    /// </summary>
    public void OpenUI()
    {
        UIManager.Instance.Forward(this);
        isClick = true;
        ClickPageBtn(null);
    }

    /// <summary>
    /// Initialize the interface---only create once.
    /// </summary>
    private void InitUI()
    {
        curSortType = EnumResSortType.StarLevel;
        curPageType = EnumResourceType.Res_Prop;
        curFiltrateType = EnumFiltrate.Default;

        // Both dropdown labels start from the same translation entry until SetShowTypeName
        // replaces them.
        DataCenter.Instance.GetConfigData<TranslationConfig>(50026).SetText(selectedTypeName);
        DataCenter.Instance.GetConfigData<TranslationConfig>(50026).SetText(OrderText);

        ChangePageStatus();
        ChangeStatus(true);
        SetCapacityShow();
    }

    #region ScrollView Display
    //Request data and determine initial display

    /// <summary>
    /// Batch processing for weapons
    /// </summary>
    private void OnFirstInitializeItemByPj()
    {
        // The reveal runs on the shared CoroutineManager singleton and not on this panel.
        Singleton<Manager.CoroutineManager>.Instance.StartCoroutine(ShowItemInfoByPj());
    }
    /// <summary>
    /// Props are processed in batches
    /// </summary>
    private void OnFirstInitializeItem()
    {
        Singleton<Manager.CoroutineManager>.Instance.StartCoroutine(ShowItemInfo());
    }

    /// <summary>
    /// Processing data-accessories
    /// </summary>
    /// <param name="goParent"></param>
    /// <param name="dataIndex"></param>
    /// <param name="realIndex"></param>
    private void InitItemInfoByPj(GameObject goParent, int dataIndex, int realIndex)
    {
        dataIndex = dataIndex + 1;
        realIndex = realIndex + 1;

        if (realIndex > itemDataDicByPj.Count)
        {
            itemDataDicByPj.Add(realIndex, new ItemDataByPj(goParent, dataIndex, realIndex));
            // Both handlers are added once, when the cell is created, so each tap runs both. They
            // split by isDis: ShowDialogue acts only outside dismantle mode and OnClickSelect only
            // inside it.
            PointerEventTrigger.Get(itemDataDicByPj[realIndex].BtnFrame).onClick += ShowDialogue;
            PointerEventTrigger.Get(itemDataDicByPj[realIndex].BtnFrame).onClick += OnClickSelect;
        }
        itemDataDicByPj[realIndex].dataIndex = dataIndex;

        ItemDataByPj thisData = itemDataDicByPj[realIndex];
        ResourceData data = resourceDataList[dataIndex - 1];

        //Processing picture resources
        thisData.iconImg.sprite = GetItemSprite(data.itemConfig);
        // The icon frame takes its quality from the fitting config, while the stars and background
        // below use the item config's quality.
        controller.Mediator.GetShipBGSpriteNameByStarts(thisData.iconBg, data.fittingConfig.quality);
        //Processing of preferences
        thisData.noDes.text = data.fittingConfig.limit;
        // Only the first ship type of the fitting is shown, so ShipTypeList needs at least one
        // entry.
        thisData.useType.sprite = controller.GetTypeImage(data.fittingConfig.ShipTypeList[0]);

        //Process Star Level
        for (int i = 0; i < 6; i++)
            thisData.starList[i].gameObject.SetActive(i < data.itemConfig.quality);

        //Processing star background
        controller.GetShipBGSpriteNameByStarts(thisData.bgImg, data.itemConfig.quality);

        //Process prop name
        DataCenter.Instance.GetConfigData<TranslationConfig>(78817).SetText(thisData.nameText, data.itemConfig.itemName);
        //Process Quantity
        DataCenter.Instance.GetConfigData<TranslationConfig>(78818).SetText(thisData.numText, data.num);
        //Lock Record
        PointerEventTrigger.Get(thisData.lockImageBtn.gameObject).onClick = LockProfile;
        // The lock toggle exists only on the weapon and accessory pages and is hidden in dismantle
        // mode; its icon follows the row's lock state.
        if (curPageType == EnumResourceType.Res_Accessories || curPageType == EnumResourceType.Res_Weapon)
        {
            thisData.lockImageBtn.gameObject.SetActive(isDis == false);
            ChangeLockStatus(thisData.lockImageBtn, data.isLock);
        }
        else
        {
            thisData.lockImageBtn.gameObject.SetActive(false);
        }

        //Animation is over and canvasGroup is displayed
        if (thisData.canvas.alpha == 0 && isPlayAnim == false)
        {
            thisData.canvas.alpha = 1;
        }

        //Select whether to display
        thisData.choose.gameObject.SetActive(selectIdList.Contains(data.InstanceId));


        //Weapon type
        #region Deal with fleet types--accessories
        Sprite airImage = CommonFunction.GetAirTypeSprite((int)data.itemConfig.id);
        Sprite shipTypeImage = CommonFunction.GetWeaponTagSprite((int)data.itemConfig.id);

        //Ship AttriList
        int EquipLength = data.fittingConfig.AttriList.Count;
        UDebug.Log(EquipLength);
        for (int i = 0; i < thisData.attriList.Count; i++)
        {
            if (i < EquipLength)
            {
                AttriItem attriObj = thisData.attriList[i];
                attriObj.attriName.gameObject.SetActive(true);
                int suitID = 0;

                AccessAttri Attri = data.fittingConfig.AttriList[i];
                suitID = Attri.suitId;

                DataCenter.Instance.GetConfigData<TranslationConfig>(78819).SetText(thisData.attriList[i].attriName, controller.Mediator.GetShipAttriNameBySuitId(suitID));// Accessory attributes
                {
                    AccessAttri Attri1 = data.fittingConfig.AttriList[i];
                    // Type 1 values are written raw with entry 78820, unless
                    // CommonFunction.isConst accepts the suit, in which case the text is
                    // overwritten with the ×100 form of entry 78821. Every other type is always
                    // shown ×100, so 0.15 is passed as 15.
                    if (Attri1.type == 1)
                    {
                        DataCenter.Instance.GetConfigData<TranslationConfig>(78820).SetText(thisData.attriList[i].attriValue, data.CalculateAttriByID(data.fittingConfig.AttriList[i].type, suitID));// 属性值
                        if (CommonFunction.isConst(suitID))
                        {
                            DataCenter.Instance.GetConfigData<TranslationConfig>(78821).SetText(thisData.attriList[i].attriValue, data.CalculateAttriByID(data.fittingConfig.AttriList[i].type, suitID) * 100);
                        }
                    }
                    else
                    {
                        DataCenter.Instance.GetConfigData<TranslationConfig>(78821).SetText(thisData.attriList[i].attriValue, data.CalculateAttriByID(data.fittingConfig.AttriList[i].type, suitID) * 100);
                    }
                }
                
            }
            else
            {
                thisData.attriList[i].attriName.gameObject.SetActive(false);
            }
        }
        #endregion
    }

    /// <summary>
    /// Props are processed in batches
    /// </summary>
    /// <param name="goParent"></param>
    /// <param name="dataIndex"></param>
    /// <param name="realIndex"></param>
    private void InitItemInfo(GameObject goParent, int dataIndex, int realIndex)
    {
        dataIndex = dataIndex + 1;
        realIndex = realIndex + 1;

        if (realIndex > itemDataDic.Count)
        {
            itemDataDic.Add(realIndex, new ItemData(goParent, dataIndex, realIndex));
            PointerEventTrigger.Get(itemDataDic[realIndex].BtnFrame).onClick += ShowDialogue;
            PointerEventTrigger.Get(itemDataDic[realIndex].BtnFrame).onClick += OnClickSelect;
        }
        itemDataDic[realIndex].dataIndex = dataIndex;

        ItemData thisData = itemDataDic[realIndex];
        ResourceData data = resourceDataList[dataIndex - 1];

        //Processing picture resources
        thisData.iconImg.sprite = GetItemSprite(data.itemConfig);
        //Process Star Level
        for (int i = 0; i < 6; i++)
            thisData.starList[i].gameObject.SetActive(i < data.itemConfig.quality);

        //Processing star background
        controller.GetShipBGSpriteNameByStarts(thisData.bgImg, data.itemConfig.quality);

        //Process prop name
        DataCenter.Instance.GetConfigData<TranslationConfig>(78822).SetText(thisData.nameText, data.itemConfig.itemName);

        //Process Quantity
        DataCenter.Instance.GetConfigData<TranslationConfig>(78823).SetText(thisData.numText, data.num);

        //Lock Record
        PointerEventTrigger.Get(thisData.lockImageBtn.gameObject).onClick = LockProfile;   //Click Event
        if (curPageType == EnumResourceType.Res_Accessories || curPageType == EnumResourceType.Res_Weapon)
        {
            thisData.lockImageBtn.gameObject.SetActive(isDis == false);
            ChangeLockStatus(thisData.lockImageBtn, data.isLock);
        }
        else
        {
            thisData.lockImageBtn.gameObject.SetActive(false);
        }

        // Items with the Use use type are drawn as boxes: a background named by quality (quality 3
        // loads box_colour3_s) plus the icon from the ShopBox atlas. The plain icon is hidden,
        // since GetItemSprite returns null for them.
        if (data.itemConfig.UseType.Contains(EnumItemUseType.Use))
        {
            thisData.boxBgImg.sprite = Summoner.AssetManager.LoadSpriteSync("box_colour" + data.itemConfig.quality + "_s");
            thisData.boxImg.sprite = Summoner.AssetManager.FetchSpriteSync("ShopBox", data.itemConfig.icon);
            thisData.boxBgImg.gameObject.SetActive(true);
            thisData.iconImg.gameObject.SetActive(false);
        }
        else
        {
            thisData.boxBgImg.gameObject.SetActive(false);
            thisData.iconImg.gameObject.SetActive(true);
        }

        // Weapons show a size icon from their key in place of a count; all other items show the
        // count.
        thisData.numText.gameObject.SetActive(!data.itemConfig.itemType.Equals("Weapon"));
        thisData.chicun.gameObject.SetActive(data.itemConfig.itemType.Equals("Weapon"));
        if (data.itemConfig.itemType.Equals("Weapon")) {
            thisData.chicun.sprite = CommonFunction.GetWeaponSizeIcon(data.itemConfig.Key );
        }
        //Animation is over and canvasGroup is displayed
        if (thisData.canvas.alpha == 0 && isPlayAnim == false)
        {
            thisData.canvas.alpha = 1;
        }

        //Select whether to display
        thisData.choose.gameObject.SetActive(selectIdList.Contains(data.InstanceId));

        //Weapon type
        Sprite airImage = CommonFunction.GetAirTypeSprite((int)data.itemConfig.id);
        Sprite shipTypeImage = CommonFunction.GetWeaponTagSprite((int)data.itemConfig.id);
        thisData.typeGO.SetActive(shipTypeImage != null);
        thisData.typeImage.sprite = shipTypeImage;
        thisData.airTypeImage.transform.parent.gameObject.SetActive(airImage != null);
        thisData.airTypeImage.sprite = airImage;
    }
    #endregion

    //-------------------Props are unsealed or synthesized-----------
    GameObject Box
    {
        get
        {
            if (box == null)
            {
                box = Summoner.AssetManager.LoadGameObjectSync("FX_box01");
                box.gameObject.SetActive(false);
                box.transform.SetParent(DialogMask.transform.parent, false);
            }
            return box;
        }
    }
    /// <summary>
    /// AnimationCallUI on the first child of the box effect; reading it loads the box if needed.
    /// </summary>
    AnimationCallUI CallUI
    {
        get
        {
            if (callUI == null)
                callUI = Box.transform.GetChild(0).GetComponent<AnimationCallUI>();
            return callUI;
        }
    }
    /// <summary>
    /// Passed to WaitingUI.OpenBox as the start callback; it only turns the effect on.
    /// </summary>
    void PlayOpenBoxAnimation()
    {
        if (!Box.activeSelf)
            Box.SetActive(true);
    }
    /// <summary>
    /// Passed as the close callback after a box is opened. It hides the effect and mask, then
    /// rebuilds resourceDataList from a forced refetch of the prop list with default filter and
    /// sort, and refreshes without animation.
    /// </summary>
    void CloseGetItemCallBack()
    {
        Box.SetActive(false);
        DialogMask.SetActive(false);
        SetCapacityShow();
        ListByFiltrate(EnumResourceType.Res_Prop, EnumFiltrate.Default, EnumResSortType.StarLevel,true);
        RefreshScrollView(false);
    }
    private void UseWindowClose(PointerEventData data)//close popup box
    {
        useWindow.gameObject.SetActive(false);
        DialogMask.gameObject.SetActive(false);
    }
    /// <summary>
    /// Sends one use of the item at OpenBoxUseIndex, with specialExtend set to a single zero
    /// element. Each press adds another handler to onItemPlayAnimationMiddle, and each of those
    /// handlers hides DialogMask.
    /// </summary>
    void OpenOnceBox(PointerEventData data)//Open single synthesis
    {
        useWindow.gameObject.SetActive(false);
        NetProto.Proto.use_item kvp = new NetProto.Proto.use_item();
        kvp.itemid = resourceDataList[OpenBoxUseIndex].itemConfig.id;
        kvp.itemnum = 1;
        kvp.specialExtend = new uint[1];
        CallUI.onItemPlayAnimationMiddle += (obj) => {
            DialogMask.SetActive(false);
        };
        Game.UI.UIBase<WaitingUI>.Instance.OpenBox(kvp, PlayOpenBoxAnimation, CloseGetItemCallBack, CallUI);
    }
    /// <summary>
    /// Same request as OpenOnceBox, but with the quantity that ShowDialogue stored in UseNum.
    /// </summary>
    void OpenTenBox(PointerEventData data)//Open multiple synthezised
    {
        useWindow.gameObject.SetActive(false);
        NetProto.Proto.use_item kvp = new NetProto.Proto.use_item();
        kvp.itemid = resourceDataList[OpenBoxUseIndex].itemConfig.id;
        kvp.itemnum = UseNum;
        kvp.specialExtend = new uint[1];
        CallUI.onItemPlayAnimationMiddle += (obj) => {
            DialogMask.SetActive(false);
        };
        Game.UI.UIBase<WaitingUI>.Instance.OpenBox(kvp, PlayOpenBoxAnimation, CloseGetItemCallBack, CallUI);
    }
    /// <summary>
    /// Synthesizing Props
    /// </summary>
    /// <param name="data"></param>
    void CompoundItem(PointerEventData data)
    {
        useWindow.gameObject.SetActive(false);
        DialogMask.gameObject.SetActive(false);
    }

    #region Event on/off
    //Click to close to turn off the panel
    private void CloseBtnClick(PointerEventData data)
    {
        if (isClick == false)
            return;
        UIManager.Instance.Backward();
    }

    //Enlarge the props
    private void ShowDialogue(PointerEventData data)
    {
        if (isClick == false || isDis == true)
            return;
        OpenBoxUseIndex = int.Parse(data.selectedObject.transform.parent.parent.name);
        ResourceData Data = resourceDataList[OpenBoxUseIndex];



        // The null-conditional calls let a missing translation entry leave the text unchanged.
        DataCenter.Instance.GetConfigData<TranslationConfig>(11022508)?.SetText(useTitle, Data.itemConfig.itemName);

        if (Data.itemConfig.UseType.Contains(EnumItemUseType.Use))
        {
            useItem.gameObject.SetActive(false);
            boxBGImg.gameObject.SetActive(true);
            boxBGImg.sprite = Summoner.AssetManager.LoadSpriteSync("box_colour" + Data.itemConfig.quality + "_s");
            boxImg.sprite = Summoner.AssetManager.FetchSpriteSync("ShopBox", Data.itemConfig.icon);
        }
        else
        {
            useItem.gameObject.SetActive(true);
            boxBGImg.gameObject.SetActive(false);
            useItem.sprite = GetItemSprite(Data.itemConfig);
        }

        controller.GetShipBGSpriteNameByStarts(useItemBg, Data.itemConfig.quality);

        DialogMask.SetActive(true);
        useWindow.gameObject.SetActive(true);
        // Weapons list eight stats from WeaponConfig: size, load with its unit text, and six
        // values formatted with f0, so 12.6 shows as 13. All other items show their description
        // instead.
        switch (Data.itemConfig.itemType)
        {
            case "Weapon"://weapon
                WeaponConfig weaponConfig = DataCenter.Instance.GetConfigData<WeaponConfig>((int)Data.itemConfig.id);
                TranslationConfig weaponConfigText = DataCenter.Instance.GetConfigData<TranslationConfig>(75404);
                TranslationConfig loadUnitText = DataCenter.Instance.GetConfigData<TranslationConfig>(13080024);
                if (weaponConfig != null)
                {
                    for (int PropertyIndex = 0; PropertyIndex < weapon_property_attr_obj.Count; PropertyIndex++)
                    {
                        GameObject goAttr = weapon_property_attr_obj[PropertyIndex];
                        Text weaponPropAttr = weapon_property_attr_value_texts[PropertyIndex];
                        goAttr.SetActive(true);
                        string attr_value = string.Empty;
                        switch (PropertyIndex)
                        {
                            case 0:
                                attr_value = weaponConfig.size.ToString("");//Size
                                break;
                            case 1:
                                attr_value = weaponConfig.load.ToString() + loadUnitText.text;//Load
                                break;
                            case 2:
                                attr_value = weaponConfig.gunPower.ToString("f0");
                                break;
                            case 3:
                                attr_value = weaponConfig.torpedoPower.ToString("f0");
                                break;
                            case 4:
                                attr_value = weaponConfig.aaPower.ToString("f0");
                                break;
                            case 5:
                                attr_value = weaponConfig.aircraftPower.ToString("f0");
                                break;
                            case 6:
                                attr_value = weaponConfig.hit.ToString("f0");
                                break;
                            case 7:
                                attr_value = weaponConfig.reload.ToString("f0");
                                break;
                        }
                        weaponConfigText.SetText(weaponPropAttr, attr_value);
                    }
                }
                        
                useDes.gameObject.SetActive(false);
                weaponProperty.SetActive(true);
                break;
            default:
                DataCenter.Instance.GetConfigData<TranslationConfig>(11022039)?.SetText(useDes, Data.itemConfig.itemDes);
                useDes.gameObject.SetActive(true);
                weaponProperty.SetActive(false);
                break;
        }

        // Button layout: an item with no use types gets only the right button, labelled cancelStr,
        // which closes the window. Compound adds the right compound button. Use shows the left
        // button for one use, plus the middle button when both the stack and the limit exceed 1.
        TranslationConfig buttonUseText = DataCenter.Instance.GetConfigData<TranslationConfig>(11022057);
        if (Data.itemConfig.UseType.Count == 0)
        {
            useButtonL.gameObject.SetActive(false);
            useButtonM.gameObject.SetActive(false);
            useButtonR.gameObject.SetActive(true);
            buttonUseText?.SetText(useButtonRStr, cancelStr);
            PointerEventTrigger.Get(useButtonR.gameObject).onClick = UseWindowClose;
        }
        else
        {
            if (Data.itemConfig.UseType.Contains(EnumItemUseType.Compound))
            {
                useButtonR.gameObject.SetActive(true);
                buttonUseText?.SetText(useButtonRStr, compoundStr);
                PointerEventTrigger.Get(useButtonR.gameObject).onClick = CompoundItem;
            }
            else
            {
                useButtonR.gameObject.SetActive(false);
            }
            TranslationConfig useText = DataCenter.Instance.GetConfigData<TranslationConfig>(11014119);
            TranslationConfig usenumText = DataCenter.Instance.GetConfigData<TranslationConfig>(11014120);
            if (Data.itemConfig.UseType.Contains(EnumItemUseType.Use))
            {
                useButtonL.gameObject.SetActive(true);
                useText?.SetText(useButtonLStr, useStr);
                usenumText.SetText(useButtonLNum, 1);
                PointerEventTrigger.Get(useButtonL.gameObject).onClick = OpenOnceBox;
                int limitNum = Data.itemConfig.useNumLimit;
                if (Data.num > 1 && limitNum > 1)
                {
                    useButtonM.gameObject.SetActive(true);
                    useText?.SetText(useButtonMStr, useStr);
                    TranslationConfig multiNumText = DataCenter.Instance.GetConfigData<TranslationConfig>(11022037);
                    // The middle count is capped by the limit: a stack of 25 with a limit of 10
                    // shows and stores 10, and a stack of 3 with a limit of 10 uses 3.
                    multiNumText?.SetText(useButtonMNum, Data.num <= limitNum ? Data.num.ToString() : limitNum.ToString());
                    UseNum = Data.num <= limitNum ? Data.num : limitNum;
                    PointerEventTrigger.Get(useButtonM.gameObject).onClick = OpenTenBox;
                }
                else
                {
                    useButtonM.gameObject.SetActive(false);
                }
            }
            else
            {
                useButtonL.gameObject.SetActive(false);
                useButtonM.gameObject.SetActive(false);
            }
        }
    }
    //Press to show the tips
    private void ItemBtnDown(PointerEventData data)
    {
        if (isClick == false || isDis == true)
            return;
        GameObject btnObj = data.selectedObject;
        Transform trans = btnObj.transform;
        Vector3 objPos = new Vector3(trans.localPosition.x - 130, trans.localPosition.y + 299, 0);
        int index = int.Parse(trans.parent.parent.name);
        AccessoriesTipsUI.Instance.ShowTipsInfo(((int)resourceDataList[index].itemConfig.id), trans.parent.parent, objPos);
    }
    //Release to hide the tips
    private void ItemBtnUp(PointerEventData data)
    {
        if (isClick == false || isDis == true)
            return;
        AccessoriesTipsUI.Instance.HideTipsInfo();
    }

    /// <summary>
    /// Choose where the warehouse is---props materials weapons accessories
    /// </summary>
    /// <param name="data"></param>
    public void ClickPageBtn(PointerEventData data)
    {
        if (isClick == false || isDis == true)
            return;
        string name = (data != null) ? data.selectedObject.transform.name : "3";
        int isForce = (data != null) ? 1 : 0;
        bool playAnim = isForce == 1;

        int var = int.Parse(name);

        if ((int)curPageType == var)
            return;
        curPageType = (EnumResourceType)var;
        curFiltrateType = EnumFiltrate.Default;
        curSortType = EnumResSortType.StarLevel;
        ChangePageStatus();
        SetShowTypeName();
        ListByFiltrate(curPageType, curFiltrateType, curSortType);
        RefreshScrollView(playAnim);
        SetCapacityShow();
    }
    /// <summary>
    /// Start dismantling from the bottom of the right side of the warehouse interface---enter the batch dismantling state
    /// </summary>
    /// <param name="data"></param>
    private void BatchDisMantleBtn(PointerEventData data)
    {
        if (isClick == false)
            return;
        //Clear to avoid it being unrecognized
        selectIdList.Clear();
        selectIdListByDis.Clear();

        isDis = true;
        ChangeStatus(false);
    }
    /// <summary>
    /// Warehouse interface expands the filter list
    /// </summary>
    /// <param name="data"></param>
    void OpenSelectGroup(PointerEventData data)
    {
        if (isClick == false)
            return;

        CloseTypeBtn.gameObject.SetActive(true);
        typeBtnGroup.SetActive(true);
        OrderButton.GetComponent<EmptyRaycast>().raycastTarget = false;
        InitTypeName();
        InitSelectStatus();
    }
    /// <summary>
    /// Warehouse interface expands the sorting way list
    /// </summary>
    /// <param name="data"></param>
    void OpenSortGroup(PointerEventData data)
    {
        if (isClick == false)
            return;
        OpenDisplayBtn.GetComponent<Image>().raycastTarget = false;
        CloseTypeBtn.gameObject.SetActive(true);
        OrderBtnGroup.SetActive(true);
        InitSortStatus();
    }
    /// <summary>
    /// Filter to choose, and close the list
    /// </summary>
    /// <param name="data"></param>
    void FiltrateBtn(PointerEventData data)
    {
        if (isClick == false)
            return;
        GameObject go = data.pointerPress;
        int index = int.Parse(go.transform.parent.name);
        curFiltrateType = (EnumFiltrate)index;
        SetShowTypeName();
        CloseTypeBtn.gameObject.SetActive(false);
        typeBtnGroup.SetActive(false);
        OrderButton.GetComponent<EmptyRaycast>().raycastTarget = true;
        OpenDisplayBtn.GetComponent<Image>().raycastTarget = true;

        ListByFiltrate(curPageType, curFiltrateType, curSortType);
        RefreshScrollView(true);
    }
    /// <summary>
    /// Sorting methods to choose
    /// </summary>
    /// <param name="data"></param>
    void SortBtn(PointerEventData data)
    {
        if (isClick == false)
            return;
        GameObject go = data.pointerPress;
        int index = int.Parse(go.transform.parent.name);
        curSortType = (EnumResSortType)index;
        CloseTypeBtn.gameObject.SetActive(false);
        OrderBtnGroup.SetActive(false);
        OrderButton.GetComponent<EmptyRaycast>().raycastTarget = true;
        OpenDisplayBtn.GetComponent<Image>().raycastTarget = true;

        SetShowTypeName();
        ListByFiltrate(curPageType, curFiltrateType, curSortType);
        RefreshScrollView(true);
    }
    /// <summary>
    /// Filter button to close list
    /// </summary>
    /// <param name="data"></param>
    void CloseSelectGroup(PointerEventData data)
    {
        if (isClick == false)
            return;
        CloseTypeBtn.gameObject.SetActive(false);
        typeBtnGroup.SetActive(false);
        OrderBtnGroup.SetActive(false);
        OrderButton.GetComponent<EmptyRaycast>().raycastTarget = true;
        OpenDisplayBtn.GetComponent<Image>().raycastTarget = true;
    }
    /// <summary>
    /// Batch Dismantling - Confirm the Dismantling Button - Click to Pop up the Dismantling Warning Box
    /// </summary>
    /// <param name="data"></param>
    private void BeSureDismantleBtn(PointerEventData data)
    {
        if (isClick == false || isDis == false)
            return;
        if (selectIdList.Count <= 0)
        {
            string warn = DataCenter.Instance.GetConfigData<TranslationConfig>(50912).text;
            UIBase<ShowTipsUI>.Instance.ShowTips(warn);
            return;
        }
        disShowResLis = controller.GetDisHarvestList(selectIdList, curPageType);
        float quality = 0f;
        bool IsLowQuality = false;
        for (int i = 0; i < selectIdListByDis.Count; i++)
        {
            if (selectIdListByDis[i].itemConfig.pageType == 3)
            {
                quality = DataCenter.Instance.GetConfigData<ConstConfig>("ConstDestroyLimit4").value;
            }
            else if (selectIdListByDis[i].itemConfig.pageType == 4)
            {
                quality = DataCenter.Instance.GetConfigData<ConstConfig>("ConstDestroyLimit3").value;
            }
            if (selectIdListByDis[i].itemConfig.quality >= quality)
            {
                IsLowQuality = true;
                break;
            }
        }
        if (IsLowQuality)
        {
            if (selectIdListByDis[0].itemConfig.pageType == 3)
            {
                string message = DataCenter.Instance.GetConfigData<TranslationConfig>(50191).text;
                string rightLabel = DataCenter.Instance.GetConfigData<TranslationConfig>(50041).text;
                string leftLabel = DataCenter.Instance.GetConfigData<TranslationConfig>(50042).text;
                UIBase<ToolTipBoxUI>.Instance.Show(EnumContentTipsType.SmallChara
                    , EnumBtnTipsType.TwoBtn, message, string.Empty, leftLabel, rightLabel, null, () => {
                        if (disShowResLis != null && disShowResLis.Count > 0)
                            Dismantling();
                    });
            }
            else if (selectIdListByDis[0].itemConfig.pageType == 4)
            {
                string message = DataCenter.Instance.GetConfigData<TranslationConfig>(50190).text;
                string rightLabel = DataCenter.Instance.GetConfigData<TranslationConfig>(50041).text;
                string leftLabel = DataCenter.Instance.GetConfigData<TranslationConfig>(50042).text;
                UIBase<ToolTipBoxUI>.Instance.Show(EnumContentTipsType.SmallChara
                    , EnumBtnTipsType.TwoBtn, message, string.Empty, leftLabel, rightLabel, null, () => {
                        if (disShowResLis != null && disShowResLis.Count > 0)
                            Dismantling();
                    });
            }
        }
        else
        {
            if (disShowResLis != null && disShowResLis.Count > 0)
                Dismantling();
        }
    }

    /// <summary>
    /// Shows the mask and the dismantle popup, then rebuilds the preview list from disShowResLis.
    /// </summary>
    void Dismantling()
    {
        DialogMask.SetActive(true);
        disWindow.SetActive(true);
        RefreshDisScrollView();
    }
    /// <summary>
    /// Exit dismantling state and cancel dismantling (close dismantling)
    /// </summary>
    /// <param name="data"></param>
    private void CancelDismantleBtn(PointerEventData data)
    {
        if (isClick == false)
            return;
        isDis = false;
        selectIdList.Clear();
        selectIdListByDis.Clear();

        ChangeStatus(true);
        SetCapacityShow();
    }

    /// <summary>
    /// Determining the dismantling button
    /// </summary>
    /// <param name="data"></param>
    private void DismantleBtn(PointerEventData data)
    {
        if (isClick == false)
            return;
        if (selectIdList.Count > 0)
        {
            if (curPageType == EnumResourceType.Res_Accessories)
                controller.SendAccessoriesDismantleReq(selectIdList.ToArray());
            else if (curPageType == EnumResourceType.Res_Weapon)
                controller.SendWeaponDismantleReq(selectIdList.ToArray());
        }
        else
        {
            string warn = DataCenter.Instance.GetConfigData<TranslationConfig>(50912).text;
            UIBase<ShowTipsUI>.Instance.ShowTips(warn);
        }
    }
    private void DialogCanelDismantleBtn(PointerEventData data)
    {
        DialogMask.SetActive(false);
        disWindow.SetActive(false);
    }
    /// <summary>
    /// Resource locking
    /// </summary>
    /// <param name="data"></param>
    private void LockProfile(PointerEventData data)
    {
        if (isClick == false || isDis == true)
            return;
        GameObject btnObj = data.pointerPress;
        int index = int.Parse(btnObj.transform.parent.parent.name);
        string confirmDataStr = Game.Config.DataCenter.Instance.GetConfigData<TranslationConfig>(50909).text;
        string cancelDataStr = Game.Config.DataCenter.Instance.GetConfigData<TranslationConfig>(50910).text;
        if (curPageType == EnumResourceType.Res_Accessories)
        {
            controller.SendAccessoriesLockReq(resourceDataList[index].InstanceId);
            if (resourceDataList[index].isLock == false)
            {
                UIBase<ShowTipsUI>.Instance.ShowTips(confirmDataStr);
            }
            else
            {
                UIBase<ShowTipsUI>.Instance.ShowTips(cancelDataStr);
            }
            Singleton<UserManager>.Instance.GetAccesoriesProfile(resourceDataList[index].InstanceId).Islock = !resourceDataList[index].isLock;
            resourceDataList[index].isLock = !resourceDataList[index].isLock;
        }
        else if (curPageType == EnumResourceType.Res_Weapon)
        {
            controller.SendWeaponLockReq(resourceDataList[index].InstanceId);
            if (resourceDataList[index].isLock == false)
            {
                UIBase<ShowTipsUI>.Instance.ShowTips(confirmDataStr);
            }
            else
            {
                UIBase<ShowTipsUI>.Instance.ShowTips(cancelDataStr);
            }
            Singleton<UserManager>.Instance.GetWeaponProfileByID(resourceDataList[index].InstanceId).IsLock = !resourceDataList[index].isLock;
            resourceDataList[index].isLock = !resourceDataList[index].isLock;
        }

        ChangeLockStatus(btnObj.GetComponent<Image>(), resourceDataList[index].isLock);
    }
    /// <summary>
    /// Batch Dismantling - Selection
    /// </summary>
    /// <param name="data"></param>
    void OnClickSelect(PointerEventData data)
    {
        if (isClick == false || isDis == false)
            return;
        GameObject btnObj = data.pointerPress;
        if (btnObj.transform.IsChildOf(disItemParent.transform))
            return;
        int index = int.Parse(btnObj.transform.parent.parent.name);
        int realIndex = btnObj.transform.parent.parent.GetComponent<UIWarpContentItem>().realIndex;
        if (resourceDataList[index].isLock)
        {
            string warn = Game.Config.DataCenter.Instance.GetConfigData<TranslationConfig>(50911).text;
            UIBase<ShowTipsUI>.Instance.ShowTips(warn);
            return;
        }

        if (curPageType == EnumResourceType.Res_Accessories)
        {
            if (index >= 0 && index < resourceDataList.Count)
            {
                ItemDataByPj BUG = itemDataDicByPj[realIndex + 1];
                if (selectIdList.Contains(resourceDataList[index].InstanceId))
                {
                    selectIdList.Remove(resourceDataList[index].InstanceId);
                    selectIdListByDis.Remove(resourceDataList[index]);
                    BUG.choose.gameObject.SetActive(false);
                }
                else
                {
                    selectIdList.Add(resourceDataList[index].InstanceId);
                    selectIdListByDis.Add(resourceDataList[index]);
                    BUG.choose.gameObject.SetActive(true);
                }
            }
            RefreshSelectNum();
        }
        else
        {

            if (index >= 0 && index < resourceDataList.Count)
            {
                ItemData BUG = itemDataDic[realIndex + 1];
                if (selectIdList.Contains(resourceDataList[index].InstanceId))
                {
                    selectIdList.Remove(resourceDataList[index].InstanceId);
                    selectIdListByDis.Remove(resourceDataList[index]);
                    BUG.choose.gameObject.SetActive(false);
                }
                else
                {
                    selectIdList.Add(resourceDataList[index].InstanceId);
                    selectIdListByDis.Add(resourceDataList[index]);
                    BUG.choose.gameObject.SetActive(true);
                }
            }
            RefreshSelectNum();
        }
    }

    /// <summary>
    /// Batch Dismantling - Select a key before the status has been dismantled
    /// </summary>
    /// <param name="data"></param>
    void OneKeySelect(PointerEventData data)
    {
        if (isClick == false || isDis == false)
            return;
        SetOneKeySelectData();
        RefreshScrollView();
    }
    #endregion

    #region Logical Judgment

    //recycle
    void RecycleItem()
    {
        foreach (var i in itemDataDic)
        {
            i.Value.canvas.alpha = 0;
        }
        uiWrapContent.Recycle();
    }
    //Process display data
    IEnumerator ShowItemInfo()
    {
        int maxView = uiWrapContent.viewCount * uiWrapContent.maxPerLine;
        int maxIndex;

        if (maxView > resourceDataList.Count)
            maxIndex = resourceDataList.Count - 1;
        else
            maxIndex = maxView - 1;

        // Input is frozen for the staggered entrance, 0.02 s per cell, which is about 0.24 s for
        // 12 cells. It is released on the last cell, so an empty list, which has none, is not
        // frozen.
        SetFreezed(maxIndex >= 0);

        // With a single cell (maxIndex 0), input stays enabled while that cell is revealed.
        if (maxIndex > 0)
            isClick = false;
        for (int i = 0; i <= maxIndex; i++)
        {
            GameObject itemObj = GetUIObject(itemParent.transform, i.ToString());

            if (itemObj == null)
                continue;

            yield return StaticCoroutine.WaitForSecond(0.02f);

            if (isPlayAnim)
            {
                Animation anim = GetUIObject(itemObj.transform, "items").GetComponent<Animation>();
                anim.Play("warhouse_kapaiJinRu");
            }
            else
            {
                CanvasGroup canvasGroup = GetUIObject(itemObj.transform, "items").GetComponent<CanvasGroup>();
                canvasGroup.alpha = 1;
            }

            // The last cell restores input, ends the animation phase and unfreezes.
            if (i == maxIndex)
            {
                isClick = true;
                isPlayAnim = false;
                SetFreezed(false);
            }
        }
    }
    //Process display data
    IEnumerator ShowItemInfoByPj()
    {
        int maxView = PjWrapContent.viewCount * PjWrapContent.maxPerLine;
        int maxIndex;

        if (maxView > resourceDataList.Count)
            maxIndex = resourceDataList.Count - 1;
        else
            maxIndex = maxView - 1;

        SetFreezed(maxIndex >= 0);

        if (maxIndex > 0)
            isClick = false;
        for (int i = 0; i <= maxIndex; i++)
        {
            GameObject itemObj = GetUIObject(itemParentByPj.transform, i.ToString());

            if (itemObj == null)
                continue;

            yield return StaticCoroutine.WaitForSecond(0.02f);

            if (isPlayAnim)
            {
                Animation anim = GetUIObject(itemObj.transform, "items").GetComponent<Animation>();
                anim.Play("warhouse_kapaiJinRu");
            }
            else
            {
                CanvasGroup canvasGroup = GetUIObject(itemObj.transform, "items").GetComponent<CanvasGroup>();
                canvasGroup.alpha = 1;
            }

            if (i == maxIndex)
            {
                isClick = true;
                isPlayAnim = false;
                SetFreezed(false);
            }
        }
    }

    //Sort data ~first according to conditions, then according to rules
    void ListByFiltrate(EnumResourceType pageType, EnumFiltrate filtrateType, EnumResSortType sortType,bool isForce = false)
    {
        List<ResourceData> tempList = ReturnListByType(pageType, isForce);
        resourceDataList.Clear();

        for (int i = 0; i < tempList.Count; i++)
        {
            if ((int)filtrateType == tempList[i].itemConfig.sort || filtrateType == EnumFiltrate.Default)
            {
                if (sortType == EnumResSortType.DisMantle && tempList[i].isLock == true)
                {
                    continue;
                }
                resourceDataList.Add(tempList[i]);
            }
        }

        ListBySort(resourceDataList, sortType);
    }

    /// <summary>
    /// Maps each sort option to a comparison; any other value keeps the source order. Each
    /// comparison breaks ties by item id and instance id.
    /// </summary>
    private void ListBySort(List<ResourceData> list, EnumResSortType sortType)
    {
        if (sortType == EnumResSortType.HarvestTime)
        {
            list.Sort(CampareSortById);
        }
        else if (sortType == EnumResSortType.StarLevel)
        {
            list.Sort(CampareSortByStarDown);
        }
        else if (sortType == EnumResSortType.DisMantle)
        {
            list.Sort(CampareSortByStarUp);
        }
    }

    //Returns the current list of prop resources By type of props: num+instanceid  accessories ：instanceid  ResPros ：num
    private List<ResourceData> ReturnListByType(EnumResourceType pageType, bool isForce = false)
    {
        if (pageType == EnumResourceType.Res_Prop)
        {
            resPropList = controller.GetResPropList();
            return resPropList;
        }
        else if (pageType == EnumResourceType.Res_Materials)
        {
            if (resMaterialsList == null || isForce == true)
                resMaterialsList = controller.GetResMatList();
            return resMaterialsList;
        }
        else if (pageType == EnumResourceType.Res_Weapon)
        {
            if (resWeaponList == null || isForce == true)
                resWeaponList = controller.GetResWeaponList();
            return resWeaponList;
        }
        else
        {
            if (resAccessoriesList == null || isForce == true)
                resAccessoriesList = controller.GetResAccessorList();
            return resAccessoriesList;
        }
    }
    #endregion

    #region Sort method
    /// <summary>
    /// Ascending quality; equal quality puts the higher item id first, and equal ids order by
    /// ascending instance id. Example: (q2, id 10), (q2, id 12), (q1, id 5) sort to (q1, 5), (q2,
    /// 12), (q2, 10).
    /// </summary>
    int CampareSortByStarUp(ResourceData a, ResourceData b)//Batch Dismantling of Star Rating ~Low Star~High Star
    {
        if (a.itemConfig.quality == b.itemConfig.quality)
        {
            if (a.itemConfig.id == b.itemConfig.id)
            {
                if (a.InstanceId > b.InstanceId)
                    return 1;
                else
                    return a.InstanceId < b.InstanceId ? -1 : 0;
            }
            else
            {
                if (a.itemConfig.id > b.itemConfig.id)
                    return -1;
                else
                    return 1;
            }
        }
        if (a.itemConfig.quality > b.itemConfig.quality)
            return 1;
        else
            return -1;
    }
    /// <summary>
    /// Descending quality, with the same tie-breaks as CampareSortByStarUp: (q1, id 5), (q2, id
    /// 10), (q2, id 12) sort to (q2, 12), (q2, 10), (q1, 5).
    /// </summary>
    int CampareSortByStarDown(ResourceData a, ResourceData b)//Star Ranking ~High Star~Low Star
    {
        if (a.itemConfig.quality > b.itemConfig.quality)
            return -1;
        else if (a.itemConfig.quality == b.itemConfig.quality)
        {
            if (a.itemConfig.id == b.itemConfig.id)
            {
                if (a.InstanceId > b.InstanceId)
                    return 1;
                else
                    return a.InstanceId < b.InstanceId ? -1 : 0;
            }
            else
            {
                if (a.itemConfig.id > b.itemConfig.id)
                    return -1;
                else
                    return 1;
            }
        }
        return 1;
    }
    /// <summary>
    /// Ascending instance id, returning 0 only for the same instance.
    /// </summary>
    int CampareSortById(ResourceData a, ResourceData b)//Collection Chronology
    {
        if (a.InstanceId > b.InstanceId)
            return 1;
        else
            return a.InstanceId < b.InstanceId ? -1 : 0;
    }
    #endregion

    #region Display status settings

    //Initialize the status of the selected button and text
    private void InitSelectStatus()
    {
        for (int i = 0; i < selectTypeList.Count; i++)
        {
            if ((int)curFiltrateType == i)
            {
                selectTypeList[i].Btn.sprite = Summoner.AssetManager.FetchSpriteSync("OutCombat_all","comm_btn_yeiqna_52");
                selectTypeList[i].Texts.color = new Color32(53, 56, 57, 255);
            }
            else
            {
                selectTypeList[i].Btn.sprite = Summoner.AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_yeiqna_5");
                selectTypeList[i].Texts.color = new Color32(220, 225, 230, 255);
            }
        }
    }

    /// <summary>
    /// Shows a tip when there are no rows. Otherwise it replaces the selection with every row of
    /// the lowest quality present, so with qualities 3, 2, 2 and 4 both quality-2 rows are chosen.
    /// In dismantle mode the list was built with the DisMantle sort, so it has no locked rows.
    /// </summary>
    private void SetOneKeySelectData()
    {
        if (resourceDataList.Count <= 0)
        {
            string warn = DataCenter.Instance.GetConfigData<TranslationConfig>(50913).text;
            UIBase<ShowTipsUI>.Instance.ShowTips(warn);
            return;
        }
        selectIdList.Clear();
        selectIdListByDis.Clear();
        SelectQulityWeapon(1);
        RefreshSelectNum();
    }

    /// <summary>
    /// Selects all rows of the given quality, and moves up one quality at a time while nothing has
    /// been selected.
    /// </summary>
    void SelectQulityWeapon(int quality)
    {
        for (int i = 0; i < resourceDataList.Count; i++)
        {
            if (resourceDataList[i].itemConfig.quality == quality)
            {
                selectIdList.Add(resourceDataList[i].InstanceId);
                selectIdListByDis.Add(resourceDataList[i]);
            }
        }
        if (selectIdList.Count < 1)
        {
            SelectQulityWeapon(quality + 1);
        }
        else
            return;
    }

    //Display the name of the preferences and sort
    void SetShowTypeName()
    {
        if (curPageType == EnumResourceType.Res_Accessories)
        {
            controller.Mediator.GetFittingDesBySize((byte)curFiltrateType, this.selectedTypeName,EnumUIFittingTypeId.ResWareHouse);
        }
        else if (curPageType == EnumResourceType.Res_Materials)
        {
            DataCenter.Instance.GetConfigData<TranslationConfig>(78824).SetText(selectedTypeName, controller.Mediator.GetMaterialsTypeText((int)curFiltrateType));
        }
        else if (curPageType == EnumResourceType.Res_Weapon)
        {
            DataCenter.Instance.GetConfigData<TranslationConfig>(78824).SetText(selectedTypeName, controller.Mediator.GetWeaponTypeText((int)curFiltrateType));
        }

        controller.Mediator.GetOrderTypeText((CardOrderType)curSortType)?.SetText(OrderText);
    }

    //Initialize the sorting method
    private void InitSortStatus()
    {
        for (int i = 0; i < sortTypeList.Count; i++)
        {
            if (i == 1)
            {
                continue;
            }
            if ((int)curSortType == i)
            {
                sortTypeList[i].Btn.sprite = Summoner.AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_yeiqna_52");
                sortTypeList[i].Texts.color = new Color32(53, 56, 57, 255);
            }
            else
            {
                sortTypeList[i].Btn.sprite = Summoner.AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_yeiqna_5");
                sortTypeList[i].Texts.color = new Color32(220, 225, 230, 255);
            }
        }
    }
    //Display the name of the filter
    private void InitTypeName()
    {
        int shown;
        if (curPageType == EnumResourceType.Res_Materials)
            shown = 3;
        else if (curPageType == EnumResourceType.Res_Weapon)
            shown = 7;
        else if (curPageType == EnumResourceType.Res_Accessories)
            shown = 6;
        else
            shown = 0;

        for (int i = 0; i < selectTypeList.Count; i++)
        {
            if (i < shown)
            {
                selectTypeList[i].obj.SetActive(true);
                if (curPageType == EnumResourceType.Res_Accessories)
                {
                    controller.Mediator.GetFittingDesBySize((byte)i, selectTypeList[i].Texts, EnumUIFittingTypeId.ResWareHouse);
                }
                else if (curPageType == EnumResourceType.Res_Materials)
                {
                    DataCenter.Instance.GetConfigData<TranslationConfig>(78825).SetText(selectTypeList[i].Texts, controller.Mediator.GetMaterialsTypeText(i));
                }
                else if (curPageType == EnumResourceType.Res_Weapon)
                {
                    DataCenter.Instance.GetConfigData<TranslationConfig>(78825).SetText(selectTypeList[i].Texts, controller.Mediator.GetWeaponTypeText(i));
                }
            }
            else
            {
                selectTypeList[i].obj.SetActive(false);
            }
        }
    }

    //Display the status of the page button
    private void ChangePageStatus()
    {
        for (int i = 0; i < pageList.Count; i++)
        {
            if ((int)curPageType == (i + 1))
            {
                pageList[i].choose.SetActive(true);
                pageList[i].normal.SetActive(false);
            }
            else
            {
                pageList[i].choose.SetActive(false);
                pageList[i].normal.SetActive(true);
            }
        }
        typeMask.SetActive(curPageType == EnumResourceType.Res_Prop);
        OrderMask.SetActive(curPageType == EnumResourceType.Res_Prop);
        btnDisassemby.SetActive(curPageType == EnumResourceType.Res_Weapon || curPageType == EnumResourceType.Res_Accessories);
    }

    //Display the status of the lower button
    private void ChangeStatus(bool isBack)
    {
        btnDisassemby.SetActive(isBack && curPageType != EnumResourceType.Res_Prop && curPageType != EnumResourceType.Res_Materials);
        typeSelectGroup.SetActive(isBack);
        OrderType.SetActive(isBack);
        Capacity.gameObject.SetActive(isBack);

        btnQuickChoose.gameObject.SetActive(!isBack);
        selectObj.SetActive(!isBack);
        btnSure.SetActive(!isBack);
        btnCancel.SetActive(!isBack);

        if (isBack == false)
        {
            ListByFiltrate(curPageType, curFiltrateType, EnumResSortType.DisMantle);
            RefreshSelectNum();
        }
        else
        {
            ListByFiltrate(curPageType, curFiltrateType, curSortType);
        }

        for (int i = 0; i < pageList.Count; i++)
        {
            pageList[i].Raycast.raycastTarget = isBack;
        }

        RefreshScrollView();
    }

    //Display the number of props selected
    private void RefreshSelectNum()
    {
        DataCenter.Instance.GetConfigData<TranslationConfig>(78826).SetText(selectNum, selectIdList.Count);
    }

    //Display capacity
    private void SetCapacityShow()
    {
        var tempList = ReturnListByType(curPageType);

        int count = tempList.Count;
        if (curPageType == EnumResourceType.Res_Prop)
        {
            DataCenter.Instance.GetConfigData<TranslationConfig>(78827).SetText(TextNum, count);
        }
        else if (curPageType == EnumResourceType.Res_Materials)
        {
            DataCenter.Instance.GetConfigData<TranslationConfig>(78827).SetText(TextNum, count);
        }
        else if (curPageType == EnumResourceType.Res_Weapon)
        {
            DataCenter.Instance.GetConfigData<TranslationConfig>(78828).SetText(TextNum, count,
                DataCenter.Instance.GetConfigData<ConstConfig>("Constweaponbag").value);
        }
        else if (curPageType == EnumResourceType.Res_Accessories)
        {
            DataCenter.Instance.GetConfigData<TranslationConfig>(78827).SetText(TextNum, count);
        }
    }
    //Changing the lock status of resources
    private void ChangeLockStatus(Image img, bool isLock)
    {
        if (isLock == true)
        {
            img.sprite = Summoner.AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_t_suo_close");
        }
        else
        {
            img.sprite = Summoner.AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_t_suo_open");
        }
    }
    #endregion


    //-----------------------------Common Methods----------------------
    public string SetSubString(string msg, int index)
    {
        string retStr = msg;
        int len = msg.Length;
        if (len > index)
            retStr = msg.Substring(0, index - 1) + "...";
        return retStr;
    }

    /// <summary>
    /// Items with the Use use type return null because they are drawn as boxes. Weapon and
    /// Equipment icons load by their plain name, and other items add "_s", so an icon "gem" loads
    /// "gem_s".
    /// </summary>
    public Sprite GetItemSprite(ItemConfig config)
    {
        if (config.UseType.Contains(EnumItemUseType.Use))
        {
            return null;
        }

        Sprite sprite = null;
        string temp = string.Empty;
        if (config.itemType.Equals("Weapon") || config.itemType.Equals("Equipment"))
        {
            temp = config.icon;
        }
        else
        {
            temp = config.icon + "_s";
        }
        sprite = Summoner.AssetManager.LoadSpriteSync(temp);

        return sprite;
    }

    //-------------------Dismantling-----------------    

    public void OnGetDismantleSucceed(item_change_info itemChange)
    {
        //Show Rewarded Pop - Get Acquired Item Information-Call Show Rewarded UI
        List<PropData> itemList = PropIconHandle.Instance.GetItemDataList(itemChange, false);
        List<int> newResList = PropIconHandle.Instance.NewItemList;

        if (itemList.Count > 0)
        {
            UIBase<ShowRewardDialogUI>.Instance.ShowUI(itemList, newResList, null, EnumShowRewardTitle.GXHD);
        }

        for (int i = 0; i < selectIdList.Count; i++)
        {
            if (curPageType == EnumResourceType.Res_Accessories)
            {
                Singleton<UserManager>.Instance.RemoveAccessoriesProfile(selectIdList[i]);
            }
            else if (curPageType == EnumResourceType.Res_Weapon)
            {
                Singleton<UserManager>.Instance.RemoveWeapon(selectIdList[i]);
            }
        }
        if (curPageType == EnumResourceType.Res_Accessories)
        {
            AnalyseManager.OnEvent("AccessoryDismantle", null);
        }
        else
            AnalyseManager.OnEvent("WeaponDismantle", null);

        var newVersionVoiceInfo = NewVersionVoiceInfo.Instance.GetNewVersionVoiceInfo(EnumUIVoice.ResearchDismissClickBtnVoice);
        Game.Event.EventCenter.Instance.SendEvent(Game.Event.EnumEventType.NewVersionVoice, newVersionVoiceInfo);

        DialogMask.SetActive(false);
        disWindow.SetActive(false);
        selectIdList.Clear();
        selectIdListByDis.Clear();
        RefreshSelectNum();
        ListByFiltrate(curPageType, curFiltrateType, EnumResSortType.DisMantle,true);
        ReturnListByType(EnumResourceType.Res_Prop, true);
        ReturnListByType(EnumResourceType.Res_Materials, true);
        RefreshScrollView();
    }

    /// <summary>
    /// Only closes the popup; the selection and dismantle mode are kept.
    /// </summary>
    public void OnGetDismantleFailed()
    {
        DialogMask.SetActive(false);
        disWindow.SetActive(false);
    }


    #region Dismantling popup dialog box

    /// <summary>
    /// Respond to the first screen for display processing
    /// </summary>
    private void OnFirstItemInfo()
    {
        Singleton<Manager.CoroutineManager>.Instance.StartCoroutine(ShowDisItemInfo());
    }

    /// <summary>
    /// Same screen-sized window as ShowItemInfo, computed over disShowResLis; cells are only made
    /// visible, with no animation or input freeze.
    /// </summary>
    IEnumerator ShowDisItemInfo()
    {
        int maxView = disUIWarpContrnt.viewCount * disUIWarpContrnt.maxPerLine;
        int maxIndex;
        if (maxView > disShowResLis.Count)
            maxIndex = disShowResLis.Count - 1;
        else
            maxIndex = maxView - 1;
        for (int i = 0; i <= maxIndex; i++)
        {
            GameObject itemObj = GetUIObject(disItemParent.transform, i.ToString());

            yield return StaticCoroutine.WaitForSecond(0.02f);

            CanvasGroup canvasGroup = GetUIObject(itemObj.transform, "items").GetComponent<CanvasGroup>();
            canvasGroup.alpha = 1;
        }
    }


    /// <summary>
    /// Refresh the dismantling scroll list
    /// </summary>
    private void RefreshDisScrollView()
    {
        // Recycles the preview's pooled cells and rebinds them for the current preview rows.
        disUIWarpContrnt.Recycle();
        disUIWarpContrnt.Init(disShowResLis.Count);
    }
    /// <summary>
    /// Processing scrollview display
    /// </summary>
    /// <param name="goParent"></param>
    /// <param name="dataIndex"></param>
    /// <param name="realIndex"></param>
    private void InitDisItemInfo(GameObject goParent, int dataIndex, int realIndex)
    {
        dataIndex = dataIndex + 1;
        realIndex = realIndex + 1;

        if (realIndex > itemDisDataDic.Count)
        {
            itemDisDataDic.Add(realIndex, new ItemData(goParent, dataIndex, realIndex));
            PointerEventTrigger.Get(itemDisDataDic[realIndex].BtnFrame).onClick += ShowDialogue;
            PointerEventTrigger.Get(itemDisDataDic[realIndex].BtnFrame).onClick += OnClickSelect;
        }
        itemDisDataDic[realIndex].dataIndex = dataIndex;

        ItemData thisData = itemDisDataDic[realIndex];
        ResourceData data = disShowResLis[dataIndex - 1];

        //Bind basic display data
        thisData.iconImg.sprite = GetItemSprite(data.itemConfig);
        thisData.canvas.alpha = 1;

        //Process Star Level
        for (int i = 0; i < 6; i++)
            thisData.starList[i].gameObject.SetActive(i < data.itemConfig.quality);

        //Processing star background
        controller.GetShipBGSpriteNameByStarts(thisData.bgImg, data.itemConfig.quality);

        //Process prop name
        DataCenter.Instance.GetConfigData<TranslationConfig>(78817).SetText(thisData.nameText, data.itemConfig.itemName);
        //Process Quantity
        DataCenter.Instance.GetConfigData<TranslationConfig>(78818).SetText(thisData.numText, data.num);
        //Lock Record
        thisData.lockImageBtn.gameObject.SetActive(false);
    }
    #endregion


    //props item
    private class ItemData
    {
        public Image iconImg;
        public Image boxBgImg;
        public Image boxImg;
        public Text nameText;
        public Text numText;
        public Image chicun;
        public int dataIndex;
        public int realIndex;
        public Image bgImg;
        public CanvasGroup canvas;
        public Animation anim;
        public GameObject BtnFrame;
        public Image lockImageBtn;
        public Image choose;
        public GameObject typeGO;
        public Image typeImage;
        public Image airTypeImage;

        public List<Image> starList = new List<Image>();

        public ItemData(GameObject obj, int dataIndex, int realIndex)
        {
            GameObject childObj = obj.transform.Find("items").gameObject;
            bgImg = childObj.transform.Find("BG").GetComponent<Image>();
            boxBgImg = childObj.transform.Find("ICONBag").GetComponent<Image>();
            boxImg = childObj.transform.Find("ICONBag/img").GetComponent<Image>();
            iconImg = childObj.transform.Find("iconImg").GetComponent<Image>();
            nameText = childObj.transform.Find("NameText").GetComponent<Text>();
            numText = childObj.transform.Find("NumText").GetComponent<Text>();
            chicun = childObj.transform.Find("chicun").GetComponent<Image>();

            this.dataIndex = dataIndex;
            this.realIndex = realIndex;

            canvas = childObj.GetComponent<CanvasGroup>();
            anim = childObj.GetComponent<Animation>();

            BtnFrame = childObj.transform.Find("BtnFrame").gameObject;
            lockImageBtn = childObj.transform.Find("lock").GetComponent<Image>();
            choose = childObj.transform.Find("choose").GetComponent<Image>();

            // All children of StarGroup in order; the binding code lights up to six of them.
            starList.Clear();
            Transform starGroup = childObj.transform.Find("StarGroup").transform;
            for (int i = 0; i < starGroup.childCount; i++)
            {
                Image starImg = starGroup.GetChild(i).GetComponent<Image>();
                starList.Add(starImg);
            }

            typeGO = childObj.transform.Find("T").gameObject;
            typeImage = childObj.transform.Find("T/num").GetComponent<Image>();
            airTypeImage = childObj.transform.Find("airtypeBg/airtype").GetComponent<Image>();
        }
    }

    //accessories item
    private class ItemDataByPj
    {
        public Image iconBg;
        public Image iconImg;
        public Text nameText;
        public Text numText;
        public int dataIndex;
        public int realIndex;
        public Image bgImg;
        public CanvasGroup canvas;
        public Animation anim;
        public GameObject BtnFrame;
        public Image lockImageBtn;
        public Image choose;
        public GameObject typeGO;
        public Image typeImage;
        public Image airTypeImage;
        public Text noDes;
        public Image useType;

        public List<Image> starList = new List<Image>();
        public List<AttriItem> attriList = new List<AttriItem>();

        public ItemDataByPj(GameObject obj, int dataIndex, int realIndex)
        {
            GameObject childObj = UIBase<ResWareHouseUI>.Instance.GetUIObject(obj.transform, "items");
            bgImg = UIBase<ResWareHouseUI>.Instance.GetUIObject(childObj.transform, "iconBg/bg").GetComponent<Image>();
            iconBg = UIBase<ResWareHouseUI>.Instance.GetUIObject(childObj.transform, "iconBg").GetComponent<Image>();
            iconImg = UIBase<ResWareHouseUI>.Instance.GetUIObject(childObj.transform, "icon").GetComponent<Image>();
            nameText = UIBase<ResWareHouseUI>.Instance.GetUIObject(childObj.transform, "name/txt").GetComponent<Text>();
            numText = UIBase<ResWareHouseUI>.Instance.GetUIObject(childObj.transform, "NumText").GetComponent<Text>();
            noDes = obj.transform.Find("items/noDes/txt").GetComponent<Text>();
            useType = obj.transform.Find("items/use").GetComponent<Image>();

            this.dataIndex = dataIndex;
            this.realIndex = realIndex;

            canvas = childObj.GetComponent<CanvasGroup>();
            anim = childObj.GetComponent<Animation>();

            BtnFrame = UIBase<ResWareHouseUI>.Instance.GetUIObject(childObj.transform, "BtnFrame");
            lockImageBtn = UIBase<ResWareHouseUI>.Instance.GetUIObject(childObj.transform, "imageLock").GetComponent<Image>();
            choose = UIBase<ResWareHouseUI>.Instance.GetUIObject(childObj.transform, "HLImg").GetComponent<Image>();

            starList.Clear();
            Transform starGroup = UIBase<ResWareHouseUI>.Instance.GetUIObject(childObj.transform, "stars").transform;
            // Starts at 1, so child 0 of stars is left out and starList[0] is child 1.
            for (int i = 1; i < starGroup.childCount; i++)
            {
                Image starImg = starGroup.GetChild(i).GetComponent<Image>();
                starList.Add(starImg);
            }

            attriList.Clear();
            // Builds the four attribute rows named 01 to 04, each with a txt child for the value.
            for (int i = 1; i <= 4; i++)
            {
                AttriItem attriItem = new AttriItem
                {
                    attriName = obj.transform.Find("items/Info/0" + i).GetComponent<Text>(),
                    attriValue = obj.transform.Find("items/Info/0" + i+ "/txt").GetComponent<Text>()
                };
                attriList.Add(attriItem);
            }
        }
    }

    //Page display button
    public class PageBtnData
    {
        public GameObject normal;
        public GameObject choose;
        public GameObject obj;
        public EmptyRaycast Raycast;
        public PageBtnData(GameObject obj)
        {
            normal = obj.transform.Find("normal").gameObject;
            choose = obj.transform.Find("choose").gameObject;
            Raycast = obj.GetComponent<EmptyRaycast>();
            this.obj = obj;
        }
    }
    //Drainer selection list and sorting methods
    public class SelectTypeItem
    {
        public Image Btn;
        public Text Texts;
        public GameObject obj;
        public SelectTypeItem(Transform trans)
        {
            Btn = trans.Find("Btn").GetComponent<Image>();
            Texts = trans.Find("Text").GetComponent<Text>();
            this.obj = trans.gameObject;
        }
    }
    //Filter items
    private enum EnumFiltrate
    {
        Default = 0,
        FiltrateType1,
        FiltrateType2,
        FiltrateType3,
        FiltrateType4,
        FiltrateType5,
        FiltrateType6
    }
    //Sort options
    private enum EnumResSortType
    {
        StarLevel = 0,
        HarvestTime = 2,
        DisMantle = 3
    }
}
