/*
 * Runs a ship refit screen made of four stacked panels: a ship picker, the weapon editing panel, a
 * change summary and an overweight warning. Entering a ship builds a CacheWarShip on the
 * controller under ReformRoot. Pit clicks, weapon clicks, fit and unfit change only that cache,
 * and the weight bar, property tips and buttons are recomputed from it after each edit. Saving
 * opens the summary, whose confirm button calls controller.SendReformWarShip, and revoking calls
 * Revoke on the cache. ChangePanel(1) must run before any pit, weapon or weight refresh, because
 * those read controller.cacheWarShip and currentWarShip.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using NetProto.Api;
using NetProto;
using NetProto.Proto;

using DG.Tweening;

using Summoner;

using Game.Config;
using Game.UI;

// 配置修改面板

public class ReformUI : UIBase<ReformUI>
{
    #region UI组件

    /// <summary>
    /// Set by SetController through an "as" cast, so it is null when the controller is not a
    /// ReformController. Nearly every handler and refresh method dereferences it.
    /// </summary>
    private ReformController controller;

    // 组合：整体背景
    GameObject bgPanel;

    // 组合：修改面板
    GameObject[] panels;

    /// <summary>
    /// Index 0 is the text colour for the active sort button and index 1 for the others. Both the
    /// ship sort menus and the weapon type menu use this pair.
    /// </summary>
    Color32[] sortColors;
    /// <summary>
    /// Index 0 is the normal colour and index 1 is used once a weight is above the ship's
    /// reasonable load.
    /// </summary>
    Color32[] weightColors;
    /// <summary>
    /// Both change-colour pairs are read by GetValueChangeColor. Index 0 colours a positive or zero
    /// change and index 1 a negative one. The pit tip and the summary panel each use their own
    /// pair.
    /// </summary>
    Color32[] pitValueChangeColors;
    Color32[] reformValueChangeColors;

    /// <summary>
    /// Refilled from the controller on every OnVisible. ChangeWarShipItemList passes it through the
    /// controller's sort to produce sortWarShipList, which is what the ship scroll view reads.
    /// </summary>
    List<WarShipProfile> allWarShipList = new List<WarShipProfile>();

    /// <summary>
    /// The stored ship being edited, set by Show or by clicking a ship in the ship house. Weight,
    /// restock, close and share code read its saved values, while pending edits live only in
    /// controller.cacheWarShip.
    /// </summary>
    public WarShipProfile currentWarShip;

    // 组合：战舰库界面
    Text warShipCapacityText;
    GameObject[] warShipSortPanels;
    Text[] warShipSortTexts;
    /// <summary>
    /// Row 0 holds seven show-type buttons and row 1 three order buttons. Each button's position in
    /// its row is also the enum value it selects, because sortType is set to the loop index.
    /// </summary>
    WarShipSortButton[][] warShipSortButtonss = new WarShipSortButton[2][];
    /// <summary>
    /// Index 0 is the sprite for the active sort button and index 1 for inactive ones.
    /// </summary>
    Sprite[] warShipSortSprites;
    Sprite[] warShipLockSprites;
    GameObject warShipSortMask;
    /// <summary>
    /// These hold the active ship filter and order. They are fields of the screen, so they keep
    /// their values between visits to the ship house.
    /// </summary>
    ShipType showType;
    CardOrderType orderType;
    UIWarpContent warShipContent;
    /// <summary>
    /// The ship item whose lock request is awaiting a reply. OnLockWarShipResult flips it and
    /// clears this field. A second lock click before the reply replaces the item that will be
    /// flipped.
    /// </summary>
    WarShipItem currentLockWarShipItem;

    /// <summary>
    /// The list the ship scroll view indexes by dataIndex. It must stay unchanged between Init and
    /// scrolling, which ChangeWarShipItemList ensures by recycling and reinitialising whenever it
    /// reassigns the list.
    /// </summary>
    List<WarShipProfile> sortWarShipList = new List<WarShipProfile>();

    // 组合：手牌修理界面
    // 基础组件 战舰预览图
    RawImage warShipPreviewImage;
    Text warShipNameText;
    GameObject changeWarShipButton;

    // 组合 挂载点及飞机弹药状态
    // 基础组件 切换武器挂载点标签按钮组合
    ChangeWeaponPitsButton[] changeWeaponPitsButtons;
    /// <summary>
    /// These are the cached slots of the side being shown, in the order SortCacheWeaponSlots
    /// returns them. weaponPits[j] is bound to cacheWeaponSlots[j], and the list is empty while no
    /// side is chosen.
    /// </summary>
    List<CacheWeaponSlot> cacheWeaponSlots = new List<CacheWeaponSlot>();
    /// <summary>
    /// prevWeaponPitIndex keeps the last real side (0 or 1). currentWeaponPitIndex can be -1, and
    /// RefeshCurrentWarShip reopens exactly that index.
    /// </summary>
    int prevWeaponPitIndex;
    int currentWeaponPitIndex;

    // 基础组件 选中武器挂载点
    GameObject weaponPitContent;
    GameObject selectWeaponPitText;
    /// <summary>
    /// Eight fixed pit widgets. Each weaponSlotId equals its array index, which is how the
    /// selection highlight finds the chosen pit.
    /// </summary>
    WeaponPit[] weaponPits;
    //关于武器挂载点的属性变化动画
    Animation weaponPitPropertyAnimation;
    Text weaponPitNameText;
    GameObject weaponPitNameBG;
    RectTransform weaponPitPropertyTip;
    GameObject[] weaponPitPropertyTitles;
    /// <summary>
    /// Seven rows for the pit tip. Row 6 is handled as weight, matching the order of the weapon
    /// tip, where row 6 shows Weight.
    /// </summary>
    ChangePropertyItem[] weaponPitPropertyItems;
    GameObject overWeightPropertyTip;
    /// <summary>
    /// Three rows, one per LoadPenalty entry. Penalties past the third have no row and are not
    /// shown.
    /// </summary>
    OverWeightPropertyItem[] overWeightPropertyItems;


    // 基础组件 选中武器组合
    List<WeaponProfile> weapons = new List<WeaponProfile>();
    /// <summary>
    /// Wrappers created by the scroll view's initializer since the last rebuild.
    /// RefeshWeaponItemSelect walks this list to move the selection highlight.
    /// </summary>
    List<WeaponItem> weaponItems = new List<WeaponItem>();
    Text weaponItemNameText;
    RectTransform weaponItemPropertyTip;
    PropertyItem[] weaponItemPropertyItems;
    /// <summary>
    /// Index 0 is the scroll view and index 1 the empty placeholder. ChangeWeaponItemList keeps
    /// exactly one of them active.
    /// </summary>
    GameObject[] weaponContentGOs;
    UIWarpContent weaponContent;

    // 组合 武器组合排序及筛选
    GameObject weaponPitSelectMask;
    GameObject weaponPitEditorMask;
    GameObject weaponPitRevokeSelectMask;
    GameObject weaponHousePanel;
    // 基础组件 类型排序
    GameObject weaponSortMask;
    /// <summary>
    /// Five type buttons whose sortType values are assigned in OnLoad. The button whose sortType
    /// equals weaponShowType is drawn as active.
    /// </summary>
    WeaponSortButton[] weaponSortButtons;
    Sprite[] weaponSortSprites;
    GameObject weaponTypeSortPanel;
    Text weaponSortText;
    /// <summary>
    /// The active weapon type filter, passed to SortWeaponByShowType and GetWeaponTypeText.
    /// </summary>
    WeaponShowType weaponShowType;
    // 基础组件  品质排序
    WeaponSelectSortButton[] weaponQualitySortButtons;
    GameObject weaponQualitySortPanel;
    // 基础组件  当前舰船武器
    GameObject includeEquipedSelectGO;
    /// <summary>
    /// The initial true is overwritten with false each time a ship is entered through
    /// ChangePanel(1). After that, only the toggle button changes it.
    /// </summary>
    bool includeEquipedWeapon = true;
    /// <summary>
    /// Selected weapon qualities. The quality buttons only ever add values 1 to 5, so a count of 5
    /// means all are selected.
    /// </summary>
    List<int> weaponQualitys = new List<int>();
    // 基础组件 当前选中武器
    public WeaponProfile currentWeapon;
    /// <summary>
    /// The selected pit, or null. RefeshWeaponPitSelect sets it, and it is cleared each time a side
    /// is loaded.
    /// </summary>
    public WeaponPit currentWeaponPit;

    // 组合 功能按钮
    // 基础组件 保存修理，重置重置修理
    GameObject saveButton;
    GameObject revokeButton;

    GameObject fitButton;
    GameObject unFitButton;
    GameObject reformButton;

    GameObject supplyPlane;
    /// <summary>
    /// The weapon the reform button acts on. RefeshWeaponPitEditorButton sets it to the fitted
    /// weapon when nothing is picked, or to the picked weapon, or to null.
    /// </summary>
    WeaponProfile currentReformWeapon;

    // 组合 负重
    // 基础组件 当前负重
    Image fgWeightImage;
    Image bgWeightImage;
    RectTransform reasonableWeightTransform;
    Text maxWeightText;
    Text currentWeightText;
    Text addWeightText;
    GameObject addWeightBG;
    Image weightStateImage;
    RectTransform maxWeightTransform;


    // 基础组件 资源
    Text resourceInText;
    Image resourceIcon;
    Slider resourceSlider;
    GameObject resourceGreed;
    Text resourceAddText;
    Text resourceMaxText;
    /// <summary>
    /// The material item id read from the "RemouldConsumption" constant. It drives both the
    /// resource bar and the refit cost check.
    /// </summary>
    int resourceID;

    //物资icon
    Sprite resIcon;

    // 组合 界面切换按钮
    GameObject reformRoot;
    GameObject cameraGO;
    /// <summary>
    /// Taken from the "Camera" child of ReformRoot in ChangeWarShipPreview. cameraView drives
    /// focusing on slots when a pit is selected.
    /// </summary>
    Camera camera;
    CameraView cameraView;
    //背景
    GameObject bgGO;

    /// <summary>
    /// DOTween animations on the weapon panel parts. Entering a ship restarts the entrance ones,
    /// and the pit and weapon-house ones play forward or backward with selection changes.
    /// </summary>
    DOTweenAnimation weightAnimation;
    DOTweenAnimation resourceAnimation;
    DOTweenAnimation weaponPitsAnimation;
    DOTweenAnimation weaponItemsAnimation;
    DOTweenAnimation tipAnimation;

    // 组合 修改概要
    ChangePropertyItem[] reformPropertyItems;

    Text reformConsumeText;
    Image reformConsumeImage;

    Text notEnoughResourceText;
    GameObject reformBuyButton;
    GameObject reformCancelButton;
    GameObject reformSureButton;

    /// <summary>
    /// Labels for the summary buttons. SaveButtonFunction writes sureStr and cancelStr, and
    /// ClosePanel then overwrites them with saveStr and reSaveStr.
    /// </summary>
    TranslationConfig sureStr;
    TranslationConfig cancelStr;
    TranslationConfig saveStr;
    TranslationConfig reSaveStr;

    GameObject shareBtn;
    GameObject logoObj;
    GameObject qrcodeObj;
    GameObject titleObj;

    GameObject mainObj;
    GameObject subObj;
    GameObject resObj;
    GameObject helpObj;
    GameObject txtObj;
    /// <summary>
    /// The change button's active state saved before a screenshot and restored in the screenshot
    /// callback.
    /// </summary>
    bool changeBtnState;
    #endregion

    #region MonoBehavior Inteface


    public override string ComponentName
    {
        get { return "ReformUI"; }
    }

    public override EnumUIType ComponentType
    {
        get { return EnumUIType.Camp; }
    }
    protected override string ComponentPath
    {
        get
        {
            return "ReformUI";
        }
    }

    /// <summary>
    /// Every other method depends on this assignment having produced a ReformController.
    /// </summary>
    public override void SetController(Controller c)
    {
        controller = c as ReformController;
    }

    /// <summary>
    /// Resolves every widget by path and wires every click handler once. The handlers close over
    /// fields such as currentWeaponPit and currentWeapon, so they read the state at click time, not
    /// at load time.
    /// </summary>
    protected override void OnLoad()
    {
        bgPanel = GetUIObject("bgPanel");
        panels = new GameObject[]
        {
            GetUIObject("WarShipHousePanel"),
            GetUIObject("WeaponPanel"),
            GetUIObject("ReformListPanel"),
            GetUIObject("ReformSurePanel")
        };
        sortColors = new Color32[2]
        {
            new Color32(53, 56, 57, 255), new Color32(220, 225, 230, 255)
        };
        weightColors = new Color32[2]
        {
            new Color32(7,189,192,255), new Color32(130,44,45,255)
        };
        warShipSortSprites = new Sprite[2]
        {
            AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_yeiqna_52"),
            AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_yeiqna_5")
        };
        weaponSortSprites = new Sprite[2]
        {
            AssetManager.FetchSpriteSync("reformShip", "reform_yqain01"),
            AssetManager.FetchSpriteSync("reformShip", "reform_yqain02")
        };
        pitValueChangeColors = new Color32[]
        {
            new Color32(137, 187, 115, 255),
            new Color32(231, 79, 79, 255)
        };
        reformValueChangeColors = new Color32[]
        {
            new Color32(50, 192, 0, 255),
            new Color32(255, 102, 102, 255)
        };

        // Translation entries are fetched once here and reused by every refresh. The fields are
        // declared at the end of the class.
        cardShipName = DataCenter.Instance.GetConfigData<TranslationConfig>(11012068);
        cardLevel = DataCenter.Instance.GetConfigData<TranslationConfig>(11012069);
        cardFormation = DataCenter.Instance.GetConfigData<TranslationConfig>(11012071);
        weaponTip = DataCenter.Instance.GetConfigData<TranslationConfig>(11012025);
        weaponNameTip = DataCenter.Instance.GetConfigData<TranslationConfig>(11012015);
        planeNum = DataCenter.Instance.GetConfigData<TranslationConfig>(11012036);
        shipProperty = DataCenter.Instance.GetConfigData<TranslationConfig>(11012031);
        changeShipProperty = DataCenter.Instance.GetConfigData<TranslationConfig>(11012009);
        shipWeaponName = DataCenter.Instance.GetConfigData<TranslationConfig>(11012018);
        weightBuf = DataCenter.Instance.GetConfigData<TranslationConfig>(11012014);
        curWeightFormate = DataCenter.Instance.GetConfigData<TranslationConfig>(11012033);
        maxWeightFormate = DataCenter.Instance.GetConfigData<TranslationConfig>(11012034);
        addWeightFormate = DataCenter.Instance.GetConfigData<TranslationConfig>(11012024);
        curResources = DataCenter.Instance.GetConfigData<TranslationConfig>(11012000);
        maxResources = DataCenter.Instance.GetConfigData<TranslationConfig>(11012016);
        curShipName = DataCenter.Instance.GetConfigData<TranslationConfig>(11012052);
        curPropertyPanel = DataCenter.Instance.GetConfigData<TranslationConfig>(11012066);
        changePanel = DataCenter.Instance.GetConfigData<TranslationConfig>(11012002);
        resChangeNum = DataCenter.Instance.GetConfigData<TranslationConfig>(11012017);
        font_PlusNum = DataCenter.Instance.GetConfigData<TranslationConfig>(11013000);
        font_MinusNum = DataCenter.Instance.GetConfigData<TranslationConfig>(11013001);
        font_SlashNum = DataCenter.Instance.GetConfigData<TranslationConfig>(11013003);
        font_NumT = DataCenter.Instance.GetConfigData<TranslationConfig>(11012077);
        font_PerNum = DataCenter.Instance.GetConfigData<TranslationConfig>(11013002);
        font_Colon = DataCenter.Instance.GetConfigData<TranslationConfig>(11013007);
        font_Max = DataCenter.Instance.GetConfigData<TranslationConfig>(11013008);

        //----------------
        // WarShipHousePanel
        //----------------
        EventTriggerListener.Get(GetUIObject("WarShipHousePanel/Close")).onClick = delegate (PointerEventData eventData)
        {
            ChangePanel(1);
        };
        warShipContent = GetUIObject("WarShipHousePanel/Scroll View").GetComponent<UIWarpContent>();
        warShipContent.goItemPrefab = "kapai_button_item";
        // Called by the warp content for each row it binds or rebinds. dataIndex indexes
        // sortWarShipList, so the list must match the count passed to Init.
        warShipContent.onInitializeItem = delegate (GameObject go, int dataIndex, int realIndex)
        {
            WarShipItem item = new WarShipItem(go);
            WarShipProfile warShipProfile = sortWarShipList[dataIndex];
            // This stores the row's list position, not the ship's instance id.
            item.warShipId = dataIndex;
            item.warShip = warShipProfile;

            item.canvasGroup.alpha = 1;


            item.iconImage.sprite = controller.GetShipSprite(warShipProfile);
            item.shadowImage.sprite = controller.GetShipSprite(warShipProfile);
            CommonFunction.GetShipTypeIconNameByType(item.typeImage, warShipProfile.Class);
            cardShipName.SetText(item.nameText, warShipProfile.UnitName);
            cardLevel.SetText(item.levelText, warShipProfile.Level);
            item.lockImage.sprite = warShipProfile.LockState ? AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_t_suo_close") : AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_t_suo_open");

            // A result of 0 or less means the ship is in no team, and the badge is hidden.
            int teamId = Singleton<UserManager>.Instance.GetTeamNumByShipID(warShipProfile.InstanceId);
            if (teamId > 0)
            {
                item.teamGO.SetActive(true);
                // Team 101 has its own label and no team-number badge. The text is shifted to fill
                // the badge's space.
                if (teamId == 101)//机动编队
                {
                    item.teamDui.SetActive(false);
                    item.teamText.transform.localPosition = new Vector3(item.teamText.transform.localPosition.x + 27.8f, item.teamText.transform.localPosition.y, item.teamText.transform.localPosition.z);
                    DataCenter.Instance.GetConfigData<TranslationConfig>(74055).SetText(item.teamText);
                }
                else
                {
                    // The normal branch resets the text to WarShipItem.teamPos, undoing the
                    // team-101 shift when a row object is rebound.
                    item.teamDui.SetActive(true);
                    item.teamText.transform.localPosition = WarShipItem.teamPos;
                    cardFormation.SetText(item.teamText, teamId);
                }
            }
            else
            {
                item.teamGO.SetActive(false);
            }


            controller.GetShipBGSpriteNameByStarts(item.bgImage, warShipProfile.WarshipStar);
            // Six star objects. Stars at positions below WarshipStar are shown; for example, a
            // 4-star ship shows stars 0 to 3.
            for (int j = 0; j < 6; j++)
            {
                item.stars[j].SetActive(j < warShipProfile.WarshipStar);
            }

            // Picking a ship replaces currentWarShip, and ChangePanel(1) then builds a fresh cache
            // for it.
            PointerEventTrigger.Get(item.button).onClick = delegate (PointerEventData eventData)
            {
                currentWarShip = item.warShip;
                ChangePanel(1);
            };
            // The click only sends the request. The sprite and LockState change in
            // OnLockWarShipResult when the reply comes back.
            PointerEventTrigger.Get(item.lockImage.gameObject).onClick = delegate (PointerEventData eventData)
            {
                currentLockWarShipItem = item;
                controller.SendLockWarShip(item.warShip);
            };
        };
        warShipSortPanels = new GameObject[]
        {
            GetUIObject("WarShipHousePanel/RightButton/ShowType/ShowTypePanel"),
            GetUIObject("WarShipHousePanel/RightButton/OrderType/OrderTypePanel")
        };

        warShipSortTexts = new Text[2]
        {
            GetUIObject("WarShipHousePanel/RightButton/ShowType/Button/ShowText").GetComponent<Text>(),
            GetUIObject("WarShipHousePanel/RightButton/OrderType/Button/OrderText").GetComponent<Text>()
        };

        warShipSortButtonss = new WarShipSortButton[2][];
        warShipSortButtonss[0] = new WarShipSortButton[7];
        warShipSortButtonss[1] = new WarShipSortButton[3];

        // Header texts start from fixed defaults and are replaced when a menu entry is chosen.
        controller.GetShowTypeText(ShipType.Default, warShipSortTexts[0]);
        controller.GetOrderTypeText(CardOrderType.Star).SetText(warShipSortTexts[1]);

        for (int j = 0; j < 7; j++)
        {
            warShipSortButtonss[0][j] = new WarShipSortButton(GetUIObject("WarShipHousePanel/RightButton/ShowType/ShowTypePanel/" + j));
            warShipSortButtonss[0][j].sortType = j;
            // A per-iteration local is captured, because the for-loop variable j is a single
            // variable shared by all closures and would read 7 by click time.
            WarShipSortButton warShipSlotButton = warShipSortButtonss[0][j];
            PointerEventTrigger.Get(warShipSlotButton.root).onClick = delegate (PointerEventData eventdata)
            {
                warShipSortPanels[0].SetActive(false);
                warShipSortMask.SetActive(false);
                // Choosing the active entry just closes the menu without rebuilding the list.
                if (showType == (ShipType)warShipSlotButton.sortType)
                {
                    return;
                }
                showType = (ShipType)warShipSlotButton.sortType;
                controller.GetShowTypeText(showType, warShipSortTexts[0]);
                ChangeWarShipItemList();
            };
        }
        for (int j = 0; j < 3; j++)
        {
            warShipSortButtonss[1][j] = new WarShipSortButton(GetUIObject("WarShipHousePanel/RightButton/OrderType/OrderTypePanel/" + j));
            warShipSortButtonss[1][j].sortType = j;
            WarShipSortButton warShipSlotButton = warShipSortButtonss[1][j];
            PointerEventTrigger.Get(warShipSlotButton.root).onClick = delegate (PointerEventData eventdata)
            {
                warShipSortPanels[1].SetActive(false);
                warShipSortMask.SetActive(false);
                if (orderType == (CardOrderType)warShipSlotButton.sortType)
                {
                    return;
                }
                orderType = (CardOrderType)warShipSlotButton.sortType;
                // GetOrderTypeText can return null here; the header then keeps its old text.
                controller.GetOrderTypeText(orderType)?.SetText(warShipSortTexts[1]);
                ChangeWarShipItemList();
            };
        }
        EventTriggerListener.Get(GetUIObject("WarShipHousePanel/RightButton/ShowType/Button")).onClick = delegate (PointerEventData eventData)
        {
            ShowWarShipSortButtons(0);
        };
        EventTriggerListener.Get(GetUIObject("WarShipHousePanel/RightButton/OrderType/Button")).onClick = delegate (PointerEventData eventData)
        {
            ShowWarShipSortButtons(1);
        };
        warShipSortMask = GetUIObject("WarShipHousePanel/RightButton/TypeMask");
        // The shared mask catches clicks outside the open menu and closes both menus.
        EventTriggerListener.Get(GetUIObject("WarShipHousePanel/RightButton/TypeMask")).onClick = delegate (PointerEventData eventData)
        {
            for (int j = 0; j < warShipSortPanels.Length; j++)
            {
                warShipSortPanels[j].SetActive(false);
            }
            warShipSortMask.SetActive(false);
        };

        //----------------
        // WeaponPanel
        //----------------
        weightAnimation = GetUIObject("WeaponPanel/Frame/weight").GetComponent<DOTweenAnimation>();
        resourceAnimation = GetUIObject("WeaponPanel/Frame/resource").GetComponent<DOTweenAnimation>();
        weaponPitsAnimation = GetUIObject("WeaponPanel/WeaponPit").GetComponent<DOTweenAnimation>();
        weaponItemsAnimation = GetUIObject("WeaponPanel/WeaponHouse").GetComponent<DOTweenAnimation>();
        tipAnimation = GetUIObject("WeaponPanel/Frame/HelpBtn").GetComponent<DOTweenAnimation>();
        EventTriggerListener.Get(GetUIObject("WeaponPanel/Frame/HelpBtn")).onClick = delegate (PointerEventData eventData)
        {
            UIBase<GuideTipUI>.Instance.OpenUI(EnumTipPlane.ShipReform);
        };
        changeWarShipButton = GetUIObject("WeaponPanel/Frame/btn_change");
        EventTriggerListener.Get(changeWarShipButton).onClick = delegate (PointerEventData eventData)
         {
             // Pending slot edits trigger a two-button dialog. Its first callback does nothing and
             // its second opens the ship house. The edits are not sent, and the cache is replaced
             // when the next ship is entered.
             bool hasChangeWar = controller.cacheWarShip.ToChangeWarShip().ChangeWeaponSlots.Count > 0;

             if (hasChangeWar)
             {
                 string reformIfNoKeepStr = DataCenter.Instance.GetConfigData<TranslationConfig>(50701).text;
                 string saveText = DataCenter.Instance.GetConfigData<TranslationConfig>(50041).text;
                 string quitText = DataCenter.Instance.GetConfigData<TranslationConfig>(50042).text;
                 UIBase<ToolTipBoxUI>.Instance.Show(EnumContentTipsType.SmallChara, EnumBtnTipsType.TwoBtn, reformIfNoKeepStr, string.Empty, quitText, saveText, delegate
                 {
                 }, delegate
                 {
                     ChangePanel(0);
                 });
             }
             else
             {
                 ChangePanel(0);
             }


         };


        // Closing goes through ClosePanel, which refuses to leave while edits are pending.
        EventTriggerListener.Get(GetUIObject("WeaponPanel/Title_noclose/CloseBtn")).onClick = ClosePanel;


        //分享按钮
        shareBtn = GetUIObject("WeaponPanel/Frame/btnShare");
        //截图隐藏元素
        logoObj = GetUIObject("WeaponPanel/logo");
        // These objects are swapped in or out by ShareSetUIState around a screenshot.
        qrcodeObj = GetUIObject("WeaponPanel/QRcode");
        titleObj = GetUIObject("WeaponPanel/Title_noclose");

        mainObj = GetUIObject("WeaponPanel/Frame/Main");
        subObj = GetUIObject("WeaponPanel/Frame/Sub");
        resObj = GetUIObject("WeaponPanel/Frame/resource");
        helpObj = GetUIObject("WeaponPanel/Frame/HelpBtn");
        txtObj = GetUIObject("WeaponPanel/WeaponPit/txt");
        UIBase<ShareUI>.Instance.SetShareBtn(shareBtn, false);
        EventTriggerListener.Get(shareBtn).onClick = ShareBtnClick;



        warShipPreviewImage = GetUIObject("WeaponPanel/Frame/ShipPreview").GetComponent<RawImage>();
        warShipNameText = GetUIObject("WeaponPanel/Frame/ShipName").GetComponent<Text>();

        //--------
        // 负重
        //--------
        fgWeightImage = GetUIObject("WeaponPanel/Frame/weight/Slider/fgValue").GetComponent<Image>();
        bgWeightImage = GetUIObject("WeaponPanel/Frame/weight/Slider/bgValue").GetComponent<Image>();
        reasonableWeightTransform = GetUIObject("WeaponPanel/Frame/weight/Slider/Angele").GetComponent<RectTransform>();
        maxWeightTransform = GetUIObject("WeaponPanel/Frame/weight/Slider").GetComponent<RectTransform>();

        maxWeightText = GetUIObject("WeaponPanel/Frame/weight/MaxWeightText").GetComponent<Text>();
        currentWeightText = GetUIObject("WeaponPanel/Frame/weight/CurrentWeightText").GetComponent<Text>();
        addWeightText = GetUIObject("WeaponPanel/Frame/weight/add/add").GetComponent<Text>();
        addWeightBG = GetUIObject("WeaponPanel/Frame/weight/add");
        weightStateImage = GetUIObject("WeaponPanel/Frame/weight/icon").GetComponent<Image>();

        weaponItemPropertyTip = GetUIObject("WeaponPanel/WeaponItemPropertyTip").GetComponent<RectTransform>();
        weaponItemNameText = GetUIObject("WeaponPanel/WeaponItemPropertyTip/name").GetComponent<Text>();
        // The seven rows are filled by the weapon item's onDown handler, in the order gun,
        // torpedo, AA, aircraft, hit, reload and weight.
        weaponItemPropertyItems = new PropertyItem[7];
        for (int j = 0; j < 7; j++)
        {
            weaponItemPropertyItems[j] = new PropertyItem(GetUIObject("WeaponPanel/WeaponItemPropertyTip/Property/" + (j + 1)));
        }

        overWeightPropertyTip = GetUIObject("WeaponPanel/Frame/weight/OverWeightTip");
        overWeightPropertyItems = new OverWeightPropertyItem[3];
        for (int j = 0; j < 3; j++)
        {
            overWeightPropertyItems[j] = new OverWeightPropertyItem(GetUIObject("WeaponPanel/Frame/weight/OverWeightTip/" + (j + 1)));
        }

        weaponPitPropertyTitles = new GameObject[2];
        weaponPitPropertyTitles[0] = GetUIObject("WeaponPanel/WeaponPitPropertyTip/now");
        weaponPitPropertyTitles[1] = GetUIObject("WeaponPanel/WeaponPitPropertyTip/add");
        // This Animation is played by OnFocused once the camera has reached the selected slot.
        weaponPitPropertyAnimation = GetUIObject("WeaponPanel/WeaponPitPropertyTip").GetComponent<Animation>();
        weaponPitPropertyTip = GetUIObject("WeaponPanel/WeaponPitPropertyTip").GetComponent<RectTransform>();
        weaponPitNameText = GetUIObject("WeaponPanel/WeaponPitPropertyTip/name").GetComponent<Text>();
        weaponPitNameBG = GetUIObject("WeaponPanel/WeaponPitPropertyTip/namebg");
        weaponPitPropertyItems = new ChangePropertyItem[7];
        for (int j = 0; j < 7; j++)
        {
            weaponPitPropertyItems[j] = new ChangePropertyItem(GetUIObject("WeaponPanel/WeaponPitPropertyTip/Property/" + (j + 1)));
        }

        // 资源
        resourceInText = GetUIObject("WeaponPanel/Frame/resource/Text_in").GetComponent<Text>();
        resourceIcon = GetUIObject("WeaponPanel/Frame/resource/icon_resource").GetComponent<Image>();
        resourceSlider = GetUIObject("WeaponPanel/Frame/resource").GetComponent<Slider>();
        resourceGreed = GetUIObject("WeaponPanel/Frame/resource/green_load_group");
        resourceAddText = GetUIObject("WeaponPanel/Frame/resource/Text_out").GetComponent<Text>();
        resourceMaxText = GetUIObject("WeaponPanel/Frame/resource/Text_max").GetComponent<Text>();
        // The same id is used to read the held amount in RefeshResource and
        // ChangeReformPropertyList.
        resourceID = Convert.ToInt32(DataCenter.Instance.GetConfigData<ConstConfig>("RemouldConsumption").value);

        resIcon = AssetManager.FetchSpriteSync("material", DataCenter.Instance.GetConfigData<ItemConfig>(resourceID).icon);


        weaponPitEditorMask = GetUIObject("WeaponPanel/Frame/WeaponPitEditorMask");
        weaponPitSelectMask = GetUIObject("WeaponPanel/Frame/WeaponPitSelectMask");
        weaponPitRevokeSelectMask = GetUIObject("WeaponPanel/Frame/WeaponPitRevokeSelectMask");




        weaponContentGOs = new GameObject[2];
        weaponContentGOs[0] = GetUIObject("WeaponPanel/WeaponHouse/Scroll View");
        weaponContentGOs[1] = GetUIObject("WeaponPanel/WeaponHouse/empty");


        weaponHousePanel = GetUIObject("WeaponPanel/WeaponHouse");

        weaponContent = GetUIObject("WeaponPanel/WeaponHouse/Scroll View").GetComponent<UIWarpContent>();
        weaponContent.goItemPrefab = "Weaponitem";
        // Binds one weapon row. The dataIndex refers to the weapons list as it stood at the last
        // ChangeWeaponItemList call.
        weaponContent.onInitializeItem = delegate (GameObject go, int dataIndex, int realIndex)
        {
            WeaponProfile weapon = weapons[dataIndex];
            WeaponItem item = new WeaponItem(go);
            // Each bind adds a wrapper, so the selection highlight can be updated across all rows
            // bound since the rebuild.
            weaponItems.Add(item);
            item.weapon = weapon;
            item.weaponId = dataIndex;

            for (int j = 0; j < 6; j++)
            {
                // Six stars, shown up to the weapon's Quality. The same quality picks the
                // background sprite.
                item.stars[j].SetActive(j < item.weapon.Quality);
            }
            controller.GetShipBGSpriteNameByStarts(item.bgImage, item.weapon.Quality);
            item.iconImage.sprite = controller.GetWeaponSprite(item.weapon.ConfigId);
            item.sizeImage.sprite = controller.GetWeaponSizeSprite(item.weapon.Size);

            Sprite airTypeSprite = controller.GetAirTypeSprite((int)item.weapon.Type);
            Sprite tagSprite = controller.GetWeaponTagSprite(item.weapon.ClassTag);
            // Tag and air-type badges are hidden when the controller returns no sprite for the
            // weapon.
            item.typeGO.SetActive(tagSprite != null);
            item.typeImage.sprite = tagSprite;
            item.airTypeImage.transform.parent.gameObject.SetActive(airTypeSprite != null);
            item.airTypeImage.sprite = airTypeSprite;


            // Picking a weapon raises the editor mask and hides save and revoke. Clicking the mask
            // later clears the selection and restores them.
            PointerEventTrigger.Get(item.button).onClick = delegate (PointerEventData eventData)
            {
                RefeshWeaponItemSelect(item);
                weaponPitEditorMask.SetActive(true);

                saveButton.SetActive(false);
                revokeButton.SetActive(false);
            };
            // The tip shows only while the pointer is held down and is hidden again by onUp.
            PointerEventTrigger.Get(item.button).onDown = delegate (PointerEventData eventData)
            {
                weaponItemPropertyTip.gameObject.SetActive(true);
                // The tip is placed at an offset relative to the item, then reparented to the
                // panel. This keeps its on-screen position but puts it outside the scroll view.
                weaponItemPropertyTip.parent = item.root.transform;
                weaponItemPropertyTip.anchoredPosition = new Vector2(-407f, 0);
                weaponItemPropertyTip.parent = panels[1].transform;

                // Values are truncated to one decimal by GetRoundValue. Only the weight row gets
                // the unit format from font_NumT.
                weaponTip.SetText(weaponItemPropertyItems[0].valueText, GetRoundValue(item.weapon.GunPower));
                weaponTip.SetText(weaponItemPropertyItems[1].valueText, GetRoundValue(item.weapon.TorpedoPower));
                weaponTip.SetText(weaponItemPropertyItems[2].valueText, GetRoundValue(item.weapon.AAPower));
                weaponTip.SetText(weaponItemPropertyItems[3].valueText, GetRoundValue(item.weapon.AircraftPower));
                weaponTip.SetText(weaponItemPropertyItems[4].valueText, GetRoundValue(item.weapon.Hit));
                weaponTip.SetText(weaponItemPropertyItems[5].valueText, GetRoundValue(item.weapon.Reload));
                weaponTip.SetText(weaponItemPropertyItems[6].valueText, string.Format(font_NumT.text, GetRoundValue(item.weapon.Weight)));

                // The quality's translation text is a format template that wraps the weapon name,
                // for example in a colour tag.
                TranslationConfig builder = controller.GetQualityColor(item.weapon.Quality);
                string nameText = string.Format(builder.text, item.weapon.Name.text); 
                weaponNameTip.SetText(weaponItemNameText, nameText);
            };
            PointerEventTrigger.Get(item.button).onUp = delegate (PointerEventData eventData)
            {
                weaponItemPropertyTip.gameObject.SetActive(false);
                weaponItemPropertyTip.parent = panels[1].transform;
            };

            // A recycled item restores its highlight from currentWeapon, so the selection survives
            // scrolling.
            item.chooseImage.gameObject.SetActive(currentWeapon != null && currentWeapon.InstanceId == item.weapon.InstanceId);
            // Any weapon with a non-null Slot is marked as equipped, whether that slot is on this
            // ship or another.
            item.equipImage.gameObject.SetActive(item.weapon.Slot != null);
        };
        // Index 0 is the main side (SortCacheWeaponSlots(true)) and index 1 the sub side (false),
        // as ChangeWeaponPitList maps them.
        changeWeaponPitsButtons = new ChangeWeaponPitsButton[2];
        changeWeaponPitsButtons[0] = new ChangeWeaponPitsButton(GetUIObject("WeaponPanel/Frame/Main"));
        changeWeaponPitsButtons[0].index = 0;
        changeWeaponPitsButtons[1] = new ChangeWeaponPitsButton(GetUIObject("WeaponPanel/Frame/Sub"));
        changeWeaponPitsButtons[1].index = 1;
        for (int j = 0; j < changeWeaponPitsButtons.Length; j++)
        {
            ChangeWeaponPitsButton changeWeaponButton = changeWeaponPitsButtons[j];
            // Loading a side also raises the select mask, whose click handler returns to no side
            // when nothing is pending.
            EventTriggerListener.Get(changeWeaponButton.root).onClick = delegate (PointerEventData eventData)
            {
                ChangeWeaponPitList(changeWeaponButton.index);
                weaponPitSelectMask.SetActive(true);
            };
        }

        weaponPitContent = GetUIObject("WeaponPanel/WeaponPit");
        selectWeaponPitText = GetUIObject("WeaponPanel/WeaponPit/txt");
        weaponPits = new WeaponPit[8];
        for (int j = 0; j < 8; j++)
        {
            // Pit object names are numbered 1 to 8, while array indices and slot ids are 0 to 7.
            WeaponPit pit = new WeaponPit(GetUIObject("WeaponPanel/WeaponPit/Scroll View/Viewport/Content/" + (j + 1)));
            weaponPits[j] = pit;
            weaponPits[j].weaponSlotId = j;
            // Selecting a pit refilters the weapon list for that slot. ChangeWeaponItemList ends
            // by clearing the picked weapon, so a pick never carries over to another pit.
            PointerEventTrigger.Get(pit.button).onClick = delegate (PointerEventData eventData)
            {
                RefeshWeaponPitSelect(pit);
                ChangeWeaponItemList();
                weaponPitEditorMask.SetActive(true);

                saveButton.SetActive(false);
                revokeButton.SetActive(false);
            };
        }

        weaponSortMask = GetUIObject("WeaponPanel/WeaponHouse/SortMask");
        weaponTypeSortPanel = GetUIObject("WeaponPanel/WeaponHouse/TypeSort/Panel");
        weaponSortText = GetUIObject("WeaponPanel/WeaponHouse/TypeSort/Button/txt").GetComponent<Text>();

        weaponSortButtons = new WeaponSortButton[5];
        for (int j = 0; j < 5; j++)
        {
            weaponSortButtons[j] = new WeaponSortButton(GetUIObject("WeaponPanel/WeaponHouse/TypeSort/Panel/" + j));
            // Button 4 maps to show type 0; buttons 0 to 3 map to types 1 to 4.
            weaponSortButtons[j].sortType = j >= 4 ? 0 : j + 1 ;
            WeaponSortButton weaponSortButton = weaponSortButtons[j];
            EventTriggerListener.Get(weaponSortButton.root).onClick = delegate (PointerEventData eventData)
            {
                weaponSortMask.SetActive(false);
                weaponTypeSortPanel.SetActive(false);
                // Choosing the active type closes the menu without a rebuild.
                if (weaponShowType == (WeaponShowType)weaponSortButton.sortType)
                {
                    return;
                }
                weaponShowType = (WeaponShowType)weaponSortButton.sortType;
                ChangeWeaponItemList();
            };
        }
        // Type and quality menus share one mask, so opening one closes the other.
        EventTriggerListener.Get(GetUIObject("WeaponPanel/WeaponHouse/TypeSort/Button")).onClick = delegate (PointerEventData eventData)
        {
            weaponSortMask.SetActive(true);
            weaponQualitySortPanel.SetActive(false);
            weaponTypeSortPanel.SetActive(true);
        };

        includeEquipedSelectGO = GetUIObject("WeaponPanel/WeaponHouse/OtherWarShipWeaponButton/ok");
        // Each toggle rebuilds the list immediately, and the checkmark follows
        // includeEquipedWeapon in ChangeWeaponItemList.
        EventTriggerListener.Get(GetUIObject("WeaponPanel/WeaponHouse/OtherWarShipWeaponButton/Image")).onClick = delegate (PointerEventData eventData)
        {
            includeEquipedWeapon = !includeEquipedWeapon;
            ChangeWeaponItemList();
        };

        weaponQualitySortButtons = new WeaponSelectSortButton[7];
        for (int j = 0; j < 7; j++)
        {
            weaponQualitySortButtons[j] = new WeaponSelectSortButton(GetUIObject("WeaponPanel/WeaponHouse/QualitySort/Panel/" + j));
            weaponQualitySortButtons[j].sortType = j;
            WeaponSelectSortButton weaponSortButton = weaponQualitySortButtons[j];
            // Example: with {1, 3} selected, pressing all adds 2, 4 and 5, and pressing it again
            // clears the list. Pressing 3 with {1, 3} selected leaves {1}.
            EventTriggerListener.Get(weaponSortButton.root).onClick = delegate (PointerEventData eventData)
            {
                if (weaponSortButton.sortType == 0)
                {
                    // The "all" button toggles: clear if all five qualities are selected,
                    // otherwise add the missing ones without duplicates.
                    if (weaponQualitys.Count == 5)
                    {
                        weaponQualitys.Clear();
                    }
                    else
                    {
                        for (int k = 1; k <= 5; k++)
                        {
                            if (!weaponQualitys.Contains(k))
                            {
                                weaponQualitys.Add(k);
                            }
                        }
                    }
                }
                else
                {
                    if (weaponQualitys.Contains(weaponSortButton.sortType))
                    {
                        weaponQualitys.Remove(weaponSortButton.sortType);
                    }
                    else
                    {
                        weaponQualitys.Add(weaponSortButton.sortType);
                    }
                }
                // The menu stays open after each toggle, so several qualities can be changed in a
                // row.
                ChangeWeaponItemList();
            };
        }
        // The seventh quality button is hidden; only 0 to 5 are used.
        weaponQualitySortButtons[6].root.SetActive(false);
        weaponQualitySortPanel = GetUIObject("WeaponPanel/WeaponHouse/QualitySort/Panel");
        EventTriggerListener.Get(GetUIObject("WeaponPanel/WeaponHouse/QualitySort/Button")).onClick = delegate (PointerEventData eventData)
        {
            weaponSortMask.SetActive(true);
            weaponTypeSortPanel.SetActive(false);
            weaponQualitySortPanel.SetActive(true);
        };

        // Clicking the mask closes whichever weapon menu is open.
        EventTriggerListener.Get(weaponSortMask).onClick = delegate (PointerEventData eventData)
        {
            // 类型过滤菜单
            weaponSortMask.SetActive(false);
            weaponTypeSortPanel.SetActive(false);
            weaponQualitySortPanel.SetActive(false);
        };

        saveButton = GetUIObject("WeaponPanel/WeaponPit/btnKeep");
        revokeButton = GetUIObject("WeaponPanel/WeaponPit/btnRevent");
        fitButton = GetUIObject("WeaponPanel/WeaponPit/btnFit");
        unFitButton = GetUIObject("WeaponPanel/WeaponPit/btnUnlode");
        reformButton = GetUIObject("WeaponPanel/WeaponPit/btnReform");
        supplyPlane = GetUIObject("WeaponPanel/WeaponPit/Scroll View/Viewport/btn_buch");

        EventTriggerListener.Get(saveButton).onClick = SaveButtonFunction;

        // The second dialog callback discards all pending edits through RevokeShipWeapon; the
        // first does nothing.
        EventTriggerListener.Get(revokeButton).onClick = delegate (PointerEventData eventData)
        {
            string warshipDetermineRecoveryStr = DataCenter.Instance.GetConfigData<TranslationConfig>(50700).text;
            UIBase<ToolTipBoxUI>.Instance.Show(EnumContentTipsType.SmallChara, EnumBtnTipsType.TwoBtn, warshipDetermineRecoveryStr, string.Empty, cancelStr.text, sureStr.text, delegate
            {
            }, delegate
            {
                RevokeShipWeapon(null);
            });
        };

        EventTriggerListener.Get(fitButton).onClick = delegate (PointerEventData eventData)
        {


            // These are the same conditions that make fitButton visible, so the handler does
            // nothing if they have changed since.
            if (currentWeaponPit != null && currentWeaponPit.cacheWeaponSlot != null && currentWeapon != null)
            {
                // Weight check for a swap. The slot's current weapon is subtracted before the new
                // one is added. Example: ship 90, old 10, new 25 gives 105, which is refused when
                // the limit is 100.
                float prevWeight = currentWeaponPit.cacheWeaponSlot.Weapon == null ? 0 : currentWeaponPit.cacheWeaponSlot.Weapon.Weight;
                float hasWeight = (float)controller.cacheWarShip.CurrentWeight();
                float willWeight = currentWeapon.Weight - prevWeight + hasWeight;
                // The test is strictly greater, so a total equal to LoadLimit is allowed. Example:
                // limit 100, ship 90, old 10, new 20 gives exactly 100 and the fit proceeds.
                if (willWeight > currentWarShip.LoadLimit)
                {
                    TranslationConfig content = DataCenter.Instance.GetConfigData<TranslationConfig>(50709);
                    UIBase<ShowTipsUI>.Instance.ShowTips(content.text);

                }
                else if (currentWeapon.Slot != null && currentWeapon.Slot.Owner != currentWarShip)
                {
                    WarShipProfile warShipProfile = currentWeapon.Slot.Owner as WarShipProfile;
                    WarshipConfig warshipConfig = DataCenter.Instance.GetConfigData<WarshipConfig>(warShipProfile.ConfigId);

                    TranslationConfig findShipStr = DataCenter.Instance.GetConfigData<TranslationConfig>(50707);
                    TranslationConfig color = controller.GetQualityColor(warshipConfig.star);
                    string warshipUnitName = string.Format(color.text, warShipProfile.UnitName);
                    string warshipLevel = string.Format(color.text, warShipProfile.Level);
                    string toShowTip = string.Format(findShipStr.text, warshipUnitName, warshipLevel);

                    string sureText = DataCenter.Instance.GetConfigData<TranslationConfig>(50041).text;
                    string cancelText = DataCenter.Instance.GetConfigData<TranslationConfig>(50042).text;
                    UIBase<ToolTipBoxUI>.Instance.Show(EnumContentTipsType.SmallChara, EnumBtnTipsType.TwoBtn, toShowTip, string.Empty, cancelText, sureText, delegate
                    {
                    }, delegate
                    {
                        FitWarShip();
                    });
                }
                else
                {
                    FitWarShip();
                }
            }
        };

        EventTriggerListener.Get(unFitButton).onClick = delegate (PointerEventData eventData)
        {
            if (currentWeaponPit != null && currentWeaponPit.cacheWeaponSlot != null && currentWeaponPit.cacheWeaponSlot.Weapon != null)
            {
                // Fitting null clears the slot in the cached ship only. Nothing is sent until the
                // player saves.
                currentWeaponPit.cacheWeaponSlot.CreateWeapoon(null);
                // The list is rebuilt first because the fitted state changes which weapons pass
                // the filters. Then all pits redraw, the same pit is reselected to refresh its tip
                // and camera, and the weight bar updates.
                ChangeWeaponItemList();
                for (int j = 0; j < weaponPits.Length; j++)
                {
                    RefeshWeaponPit(weaponPits[j]);
                }
                RefeshWeaponPitSelect(currentWeaponPit);
                RefeshWeight();
            }
        };

        // Clicking outside while editing clears both selections. Save and revoke reappear only if
        // the cache now differs from the stored ship.
        EventTriggerListener.Get(weaponPitEditorMask).onClick = delegate (PointerEventData eventData)
        {
            RefeshWeaponItemSelect(null);
            RefeshWeaponPitSelect(null);
            weaponPitEditorMask.SetActive(false);

            bool hasChangeWar = controller.cacheWarShip.ToChangeWarShip().ChangeWeaponSlots.Count > 0;

            saveButton.SetActive(hasChangeWar);
            revokeButton.SetActive(hasChangeWar);
        };

        EventTriggerListener.Get(weaponPitSelectMask).onClick = delegate (PointerEventData eventData)
        {
            // While there are unsaved changes, clicking outside cannot leave the side selection,
            // so edits stay bound to the visible pits.
            bool hasChangeWar = controller.cacheWarShip.ToChangeWarShip().ChangeWeaponSlots.Count > 0;

            if (hasChangeWar)
            {
                return;
            }
            weaponPitSelectMask.SetActive(false);
            ChangeWeaponPitList(-1);
        };
        // This mask is active only while no side is shown. Its click returns to the last side and
        // raises the select mask again.
        EventTriggerListener.Get(weaponPitRevokeSelectMask).onClick = delegate (PointerEventData eventData)
        {
            // prevWeaponPitIndex defaults to 0, so the main side is restored the first time.
            if (prevWeaponPitIndex >= 0)
            {
                ChangeWeaponPitList(prevWeaponPitIndex);
            }
            weaponPitRevokeSelectMask.SetActive(false);
            weaponPitSelectMask.SetActive(true);
        };

        EventTriggerListener.Get(reformButton).onClick = delegate (PointerEventData eventData)
        {
            // The reform entry is gated by a function-unlock check. When it is locked, the tip is
            // shown and the dialogue never opens.
            bool isLocked = controller.mediator.ShowLockTipInfo(DataCenter.Instance.GetConfigList<FunctionOpenConfig>().ConvertAll(i =>
            {
                return i as FunctionOpenConfig;
            }), 1, true);

            if (isLocked)
                return;
            // The button is only visible when currentReformWeapon has a reform id greater than 0,
            // so both arguments come from a non-null weapon.
            UIBase<WeaponReformDetailUI>.Instance.OpenDialogue(GetWeaponReformId(currentReformWeapon), currentReformWeapon.InstanceId);
        };
        EventTriggerListener.Get(supplyPlane).onClick = SupplyShipPlane;

        // These shared strings are also used by the revoke dialog and by the summary buttons.
        sureStr = DataCenter.Instance.GetConfigData<TranslationConfig>(50041);
        cancelStr = DataCenter.Instance.GetConfigData<TranslationConfig>(50042);
        saveStr = DataCenter.Instance.GetConfigData<TranslationConfig>(50711);
        reSaveStr = DataCenter.Instance.GetConfigData<TranslationConfig>(50712);

        // ReformListPanel
        notEnoughResourceText = GetUIObject("ReformListPanel/Panel/btns/tip").GetComponent<Text>();
        reformBuyButton = GetUIObject("ReformListPanel/Panel/btns/btnBuy");
        reformSureButton = GetUIObject("ReformListPanel/Panel/btns/btnSure");
        reformCancelButton = GetUIObject("ReformListPanel/Panel/btns/btnCancle");

        reformConsumeText = GetUIObject("ReformListPanel/Panel/AccelerateInfo/ResNum").GetComponent<Text>();
        reformConsumeImage = GetUIObject("ReformListPanel/Panel/AccelerateInfo/icon").GetComponent<Image>();

        reformPropertyItems = new ChangePropertyItem[7];
        for (int j = 0; j < 7; j++)
        {
            reformPropertyItems[j] = new ChangePropertyItem(GetUIObject("ReformListPanel/Panel/Property/" + (j + 1)));
        }

        EventTriggerListener.Get(GetUIObject("ReformListPanel/Panel/close")).onClick = delegate (PointerEventData eventData)
        {
            EnablePanel(2, false);
        };
        EventTriggerListener.Get(GetUIObject("ReformListPanel/Panel/btns/btnCancle")).onClick = delegate (PointerEventData eventData)
        {
            EnablePanel(2, false);
        };
        // Confirm sends the cached changes through the controller and hides only the summary. The
        // weapon panel below stays open.
        EventTriggerListener.Get(GetUIObject("ReformListPanel/Panel/btns/btnSure")).onClick = delegate (PointerEventData eventData)
        {
            controller.SendReformWarShip();
            EnablePanel(2, false);
        };
        // The shop opens as an overlay on top of this screen rather than replacing it.
        EventTriggerListener.Get(GetUIObject("ReformListPanel/Panel/btns/btnBuy")).onClick = delegate (PointerEventData eventData)
        {
            Game.UI.UIManager.Instance.Overlay(ShopUI.Instance);
            ShopUI.Instance.EnterUI(1);
        };

        // ReformSurePanel
        EventTriggerListener.Get(GetUIObject("ReformSurePanel/Panel/btns/btnCancle")).onClick = delegate (PointerEventData eventData)
        {
            EnablePanel(3, false);
        };
        // Going on from the warning opens the same summary that a normal save opens.
        // ChangePanel(2) also hides this warning panel.
        EventTriggerListener.Get(GetUIObject("ReformSurePanel/Panel/btns/btnSure")).onClick = delegate (PointerEventData eventData)
        {
            ChangePanel(2);
        };
    }

    protected override void DoVisible(bool mVisible)
    {
        base.DoVisible(mVisible);
        // The restock ack handler is registered only while the screen is visible, so a reply that
        // arrives after closing does not refresh hidden widgets.
        if (mVisible)
            NetCore.Instance.RegisterHandler(ENetMsgId.manual_supply_weapon_bullet_success_ack, SupplyPlaneSuccess);
        else
            NetCore.Instance.UnRegisterHandler(ENetMsgId.manual_supply_weapon_bullet_success_ack, SupplyPlaneSuccess);
    }

    /// <summary>
    /// Refreshes the ship list and resource bar and hides the summary. The panel to show is chosen
    /// by Show or by the buttons, not here.
    /// </summary>
    protected override void OnVisible()
    {
        allWarShipList = controller.GetAllWarShip();


        RefeshResource();

        EnablePanel(2, false);
    }

    protected override void OnDisVisible()
    {
        // Leaving the screen drops the cached ship, so any edits not yet saved are discarded.
        if (controller.cacheWarShip != null)
        {
            controller.cacheWarShip.Destroy();
            controller.cacheWarShip = null;
        }
    }

    /// <summary>
    /// Unloading applies the same teardown as hiding, in case the cache still exists.
    /// </summary>
    protected override void OnUnLoad()
    {
        if (controller.cacheWarShip != null)
        {
            controller.cacheWarShip.Destroy();
            controller.cacheWarShip = null;
        }
    }

    #endregion

    /// <summary>
    /// Pushes this screen forward, then goes straight to the weapon panel for the given ship.
    /// </summary>
    public void Show(WarShipProfile warShip)
    {
        Game.UI.UIManager.Instance.Forward(this);

        currentWarShip = warShip;
        ChangePanel(1);
    }

    protected override void OnUpdate()
    {
    }

    // 切换主界面面板
    void ChangePanel(int index)
    {
        switch (index)
        {
            case 0:
                // Case 0 shows only the ship house and rebuilds it with the current filter and
                // order.
                panels[0].SetActive(true);
                panels[1].SetActive(false);
                panels[2].SetActive(false);
                panels[3].SetActive(false);
                ChangeWarShipItemList();
                break;
            case 1:
                // Case 1 enters the given ship. It rebuilds the cache, resets the filters, opens
                // side 0, rebuilds the weapon list and weight, and restarts the entrance
                // animations.
                panels[0].SetActive(false);
                panels[1].SetActive(true);
                panels[2].SetActive(false);
                panels[3].SetActive(false);
                if (controller.cacheWarShip != null)
                {
                    controller.cacheWarShip.Destroy();
                }

                // Each entry builds a fresh cached copy of the ship. Any previous copy is
                // destroyed first so its 3D objects do not pile up.
                controller.cacheWarShip = new CacheWarShip(currentWarShip, ReformRoot);
                weaponQualitys.Clear();
                for (int j = 1; j <= 5; j++)
                {
                    weaponQualitys.Add(j);
                }
                // Entering a ship resets the filters: all five qualities, equipped weapons
                // excluded.
                includeEquipedWeapon = false;
                // The main and sub slot lists are only used to hide a side button that has no
                // slots.
                List<CacheWeaponSlot> leftSlots = controller.cacheWarShip.SortCacheWeaponSlots(true);
                List<CacheWeaponSlot> rightSlots = controller.cacheWarShip.SortCacheWeaponSlots(false);

                changeWeaponPitsButtons[0].root.SetActive(leftSlots.Count > 0);
                changeWeaponPitsButtons[1].root.SetActive(rightSlots.Count > 0);

                saveButton.SetActive(false);
                revokeButton.SetActive(false);

                ChangeWarShipPreview();
                // Side 0 is opened by default, and the select mask is raised so an outside click
                // can step back to no side.
                ChangeWeaponPitList(0);

                weaponPitSelectMask.SetActive(true);

                // The weapon list and weight are built after the new cache and pits exist, since
                // both read them.
                ChangeWeaponItemList();
                RefeshWeight();
                RefeshResource();

                changeWeaponPitsButtons[0].dtAnimation.DORestart();
                changeWeaponPitsButtons[1].dtAnimation.DORestart();
                resourceAnimation.DORestart();
                weightAnimation.DORestart();

                tipAnimation.DORestart();

                // The guide opens on the first visit only. It is keyed by player nickname in
                // PlayerPrefs.
                if (!PlayerPrefs.HasKey("EnterReformUI"+Singleton<UserManager>.Instance.NickName))
                {
                    UIBase<GuideTipUI>.Instance.OpenUI(EnumTipPlane.ShipReform);
                    PlayerPrefs.SetInt("EnterReformUI" + Singleton<UserManager>.Instance.NickName, 1);
                }
                break;
            case 2:
                // Case 2 keeps the weapon panel active beneath the summary so it remains visible
                // behind it.
                panels[0].SetActive(false);
                panels[1].SetActive(true);
                panels[2].SetActive(true);
                panels[3].SetActive(false);
                // The summary values are recomputed from the cache each time it opens.
                ChangeReformPropertyList();
                break;
            case 3:
                // Case 3 shows the overweight warning over the weapon panel; the summary stays
                // hidden until it is confirmed.
                panels[0].SetActive(false);
                panels[1].SetActive(true);
                panels[2].SetActive(false);
                panels[3].SetActive(true);
                break;
        }
    }

    /// <summary>
    /// This toggles one panel without touching the others, which is how the summary and warning
    /// overlays are closed.
    /// </summary>
    void EnablePanel(int index, bool enable)
    {
        panels[index].SetActive(enable);
    }

    void ChangeWarShipItemList()
    {
        // This assigns the same reference, not a copy. Whether allWarShipList changes depends on
        // SortWarShip.
        sortWarShipList = allWarShipList;
        sortWarShipList = controller.SortWarShip(sortWarShipList, showType, orderType);

        // Recycle clears the bound rows before Init rebinds them against the new list and count.
        warShipContent.Recycle();
        warShipContent.Init(sortWarShipList.Count);

        for (int i = 0; i < warShipSortButtonss.Length; i++)
        {
            WarShipSortButton[] sortButtons = warShipSortButtonss[i];
            // orderType is cast through ShipType only to share the ternary type; the result is
            // used as a plain index.
            int currentSlotType = (int)(i == 0 ? showType : (ShipType)orderType);
            // The button whose position equals the active enum value gets the selected sprite and
            // dark text. Example: a showType of 2 highlights ShowTypePanel/2.
            for (int j = 0; j < sortButtons.Length; j++)
            {
                if (j == currentSlotType)
                {
                    sortButtons[j].image.sprite = warShipSortSprites[0];
                    sortButtons[j].text.color = sortColors[0];
                }
                else
                {
                    sortButtons[j].image.sprite = warShipSortSprites[1];
                    sortButtons[j].text.color = sortColors[1];
                }
            }
        }
    }

    /// <summary>
    /// Opens one sort menu and hides the other. The shared mask closes it again.
    /// </summary>
    private void ShowWarShipSortButtons(int index)
    {
        warShipSortMask.SetActive(true);
        for (int j = 0; j < warShipSortPanels.Length; j++)
        {
            warShipSortPanels[j].SetActive(j == index);
        }
    }

    public void OnLockWarShipResult()
    {
        if (currentLockWarShipItem != null)
        {
            if (currentLockWarShipItem.warShip.LockState)
            {
                // The toggle flips the local lock state only after the server replies, assuming
                // the lock request was a flip.
                currentLockWarShipItem.warShip.LockState = false;
                currentLockWarShipItem.lockImage.sprite = AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_t_suo_open");
            }
            else
            {
                currentLockWarShipItem.warShip.LockState = true;
                currentLockWarShipItem.lockImage.sprite = AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_t_suo_close");
            }
            currentLockWarShipItem = null;
        }
    }

    // 整体刷新
    public void RefeshCurrentWarShip()
    {

        ChangeWeaponPitList(currentWeaponPitIndex);
        ChangeWeaponItemList();
        RefeshWeight();
        saveButton.SetActive(false);
        revokeButton.SetActive(false);
    }

    // 挂载点列表

    public void ChangeWeaponPitList(int index)
    {
        // The old pit is deselected first, while it is still bound to its slot, so its pending 3D
        // preview is cleared before the pits are rebound.
        RefeshWeaponPitSelect(null);

        // An index of -1 means no side is chosen. The pits are emptied, the side buttons return to
        // unselected, and the ship name and change button show again.
        cacheWeaponSlots = index < 0 ? new List<CacheWeaponSlot>() : controller.cacheWarShip.SortCacheWeaponSlots(index == 0 ? true : false);

        for (int j = 0; j < weaponPits.Length; j++)
        {
            // There are eight pits, always. Pits past the end of the slot list get a null slot and
            // are hidden, so RefeshWeaponPit must tolerate a null cacheWeaponSlot.
            CacheWeaponSlot slot = j > cacheWeaponSlots.Count - 1 ? null : cacheWeaponSlots[j];
            WeaponPit pit = weaponPits[j];
            pit.cacheWeaponSlot = null;
            pit.root.SetActive(j <= cacheWeaponSlots.Count - 1);
            pit.cacheWeaponSlot = slot;
            pit.root.SetActive(j <= cacheWeaponSlots.Count - 1);

            RefeshWeaponPit(pit);
        }

        // Only buttons whose select flag changes play their animation: forward for the newly
        // chosen side, backward for the one leaving. A repeated choice replays nothing.
        for (int j = 0; j < changeWeaponPitsButtons.Length; j++)
        {
            if (changeWeaponPitsButtons[j].index == index)
            {
                if (!changeWeaponPitsButtons[j].select)
                {
                    Util.PlayStartOrBackAnimation(changeWeaponPitsButtons[j].animation, "shipReform_btn", false);
                    changeWeaponPitsButtons[j].select = true;
                }
            }
            else
            {
                if (changeWeaponPitsButtons[j].select)
                {
                    Util.PlayStartOrBackAnimation(changeWeaponPitsButtons[j].animation, "shipReform_btn", true);
                    changeWeaponPitsButtons[j].select = false;
                }
            }
        }
        // The pit strip slides in when a side is shown and back out when index is -1.
        if (index >= 0)
        {
            weaponPitsAnimation.DOPlayForward();
        }
        else
        {
            weaponPitsAnimation.DOPlayBackwards();
        }

        // The ship name and change button only show while no side is chosen.
        warShipNameText.gameObject.SetActive(index < 0);
        changeWarShipButton.SetActive(index < 0);

        // Save and revoke only appear while the cached ship differs from the stored ship in at
        // least one slot.
        bool hasChangeWar = controller.cacheWarShip.ToChangeWarShip().ChangeWeaponSlots.Count > 0;

        saveButton.SetActive(hasChangeWar);
        revokeButton.SetActive(hasChangeWar);
        if (index >= 0)
        {
            // Only real side indices are remembered, so the revoke-select mask can return to the
            // last side the player used.
            prevWeaponPitIndex = index;
        }
        currentWeaponPitIndex = index;
        weaponPitRevokeSelectMask.SetActive(index < 0);
    }

    private void RefeshWeaponPitSelect(WeaponPit weaponPit)
    {
        // The previous pit's slot is deselected before currentWeaponPit is replaced, so its 3D
        // preview does not keep showing a pending weapon. This assumes the previous pit still has
        // a cacheWeaponSlot.
        if (currentWeaponPit != null)
        {
            currentWeaponPit.cacheWeaponSlot.DeSelect();
        }

        currentWeaponPit = weaponPit;

        // Highlights the pit whose weaponSlotId matches the selection, or none when weaponPit is
        // null.
        for (int j = 0; j < weaponPits.Length; j++)
        {
            weaponPits[j].chooseImage.gameObject.SetActive(currentWeaponPit != null && currentWeaponPit.weaponSlotId == weaponPits[j].weaponSlotId);
        }
        // The tip contents and editor buttons are refreshed after currentWeaponPit is replaced,
        // because both read it.
        ChangeWeaponPitPropertyList();
        RefeshWeaponPitEditorButton();

        if (currentWeaponPit != null && currentWeaponPit.cacheWeaponSlot != null)
        {
            CacheWeaponSlot top = controller.cacheWarShip.GetTop();
            CacheWeaponSlot bottom = controller.cacheWarShip.GetBotton();

            // The camera's yaw swings around 45 degrees in proportion to how far the slot is along
            // z. The farthest of the top or bottom slot maps to the full _maxYDir offset, so ratio
            // stays within 0..1 for slots between them.
            float tmpZ = Mathf.Max(Mathf.Abs(top.InsverseTransformPoint().z), Mathf.Abs(bottom.InsverseTransformPoint().z));

            // Example: top z is 10 and bottom z is -6, so tmpZ is 10. A slot at z 5 gives ratio
            // 0.5 and a yaw of 45 + 0.5 × _maxYDir; a slot at z -5 gives 45 - 0.5 × _maxYDir.
            float ratio = Mathf.Abs(currentWeaponPit.cacheWeaponSlot.InsverseTransformPoint().z) / tmpZ;

            float yRotation = (currentWeaponPit.cacheWeaponSlot.InsverseTransformPoint().z > 0 ? 45f + (ratio * cameraView._maxYDir) : 45f - (ratio * cameraView._maxYDir));

            // The camera focuses on the slot's first GameObject and keeps its current _xDir pitch.
            cameraView.Focus(currentWeaponPit.cacheWeaponSlot.SlotGOs[0], cameraView._xDir, yRotation);

            weaponPitPropertyTip.gameObject.SetActive(false);

            // OnFocused removes itself after it fires, so each focus request shows the property
            // tip exactly once. The tip is hidden first so it appears only after the camera
            // arrives.
            cameraView.onFocused += OnFocused;
        }
        else
        {
            weaponPitPropertyTip.gameObject.SetActive(false);
            // With no slot selected the camera loses its target, so it stops following the
            // previous pit.
            cameraView.Target = null;
        }
    }

    // 右侧武器列表
    public void ChangeWeaponItemList()
    {
        // Each controller call takes the list from the previous one. The order is ship, type,
        // equipped and quality filters, then the slot filter only when a pit with a slot is
        // selected, then two sorts.
        weapons = Singleton<UserManager>.Instance.GetWeaponProfileList();

        weapons = controller.SortWeaponByWarShip(weapons);
        weapons = controller.SortWeaponByShowType(weapons, weaponShowType);
        weapons = controller.SortWeaponByIncludeEquiped(weapons, includeEquipedWeapon);
        weapons = controller.SortWeaponByQualitys(weapons, weaponQualitys);
        if (currentWeaponPit != null && currentWeaponPit.cacheWeaponSlot != null)
        {
            weapons = controller.SortWeaponBySlot(weapons, currentWeaponPit.cacheWeaponSlot.WeaponSlot);
        }
        weapons = controller.SortWeapon(weapons);
        weapons = controller.SortWeaponNormal(weapons);


        // The wrapper list is emptied before Recycle and Init so the initializer refills it with
        // rows for the new list only.
        weaponItems.Clear();
        weaponContent.Recycle();
        weaponContentGOs[0].SetActive(weapons.Count > 0);
        weaponContentGOs[1].SetActive(weapons.Count <= 0);
        // Init is skipped for an empty list, and the placeholder shows instead.
        if (weapons.Count > 0)
        {
            weaponContent.Init(weapons.Count);
        }
        // The header text can be missing for a type, in which case the old text stays.
        controller.GetWeaponTypeText(weaponShowType)?.SetText(weaponSortText);
        for (int j = 0; j < weaponSortButtons.Length; j++)
        {
            if (weaponSortButtons[j].sortType == (int)weaponShowType)
            {
                weaponSortButtons[j].text.color = sortColors[0];
                weaponSortButtons[j].image.sprite = weaponSortSprites[0];
            }
            else
            {
                weaponSortButtons[j].text.color = sortColors[1];
                weaponSortButtons[j].image.sprite = weaponSortSprites[1];
            }
        }

        // Buttons 1 onward show their own tick. Button 0, which stands for all, is ticked only
        // when every one of the five qualities is in the list.
        for (int j = 1; j < weaponQualitySortButtons.Length; j++)
        {
            weaponQualitySortButtons[j].selectImage.gameObject.SetActive(weaponQualitys.Contains(weaponQualitySortButtons[j].sortType));
        }

        weaponQualitySortButtons[0].selectImage.gameObject.SetActive(weaponQualitys.Count == 5);

        includeEquipedSelectGO.SetActive(includeEquipedWeapon);

        // Every rebuild clears the picked weapon, which also refreshes the pit tip and the editor
        // buttons.
        RefeshWeaponItemSelect(null);
    }

    private void RefeshWeaponItemSelect(WeaponItem weaponItem)
    {
        // A null item clears the pick, and the highlight loop then turns off every row.
        currentWeapon = weaponItem == null ? null : weaponItem.weapon;

        for (int j = 0; j < weaponItems.Count; j++)
        {
            weaponItems[j].chooseImage.gameObject.SetActive(currentWeapon != null && currentWeapon.InstanceId == weaponItems[j].weapon.InstanceId);
        }

        // The pit tip and buttons depend on both the picked weapon and the selected pit, so they
        // are refreshed here as well as on pit selection.
        ChangeWeaponPitPropertyList();
        RefeshWeaponPitEditorButton();
    }

    private void RefeshWeaponPitEditorButton()
    {
        bool hasChangeWar = controller.cacheWarShip.ToChangeWarShip().ChangeWeaponSlots.Count > 0;

        // Fit needs a picked weapon, while unfit needs a fitted weapon and no pick, so the two
        // buttons are never shown together.
        fitButton.SetActive(currentWeaponPit != null && currentWeaponPit.cacheWeaponSlot != null && currentWeapon != null);
        unFitButton.SetActive(currentWeaponPit != null && currentWeaponPit.cacheWeaponSlot != null && currentWeaponPit.cacheWeaponSlot.Weapon != null && currentWeapon == null);
        if (currentWeaponPit != null && currentWeaponPit.cacheWeaponSlot != null && currentWeaponPit.cacheWeaponSlot.Weapon != null && currentWeapon == null)
        {
            currentReformWeapon = currentWeaponPit.cacheWeaponSlot.Weapon;
        }
        else if (currentWeaponPit != null && currentWeaponPit.cacheWeaponSlot != null && currentWeapon != null)
        {
            currentReformWeapon = currentWeapon;
        }
        else
        {
            currentReformWeapon = null;
        }
        // Reform shows only for weapons listed as a source in some WeaponReformConfig entry. The
        // first match wins.
        reformButton.SetActive(currentReformWeapon != null && GetWeaponReformId(currentReformWeapon) > 0);


        // The weapon house slides in only while a slotted pit is selected.
        if (currentWeaponPit != null && currentWeaponPit.cacheWeaponSlot != null)
        {
            weaponItemsAnimation.DOPlayForward();
        }
        else
        {
            weaponItemsAnimation.DOPlayBackwards();
        }


        // The supply or select hint appears only with no slot chosen and no pending edits.
        // Restocking acts on the saved ship, so pending edits hide it.
        bool emptyWeaponSlot = (currentWeaponPit == null || currentWeaponPit.cacheWeaponSlot == null) && !hasChangeWar;
        if (emptyWeaponSlot)
        {
            // Only the three carrier classes can restock, and only when their planes are below
            // capacity.
            bool canSupply = (currentWarShip.Class == ShipType.Hangmu || currentWarShip.Class == ShipType.Qinghang || currentWarShip.Class == ShipType.Zhanghang) && currentWarShip.CurrentPlaneNum != currentWarShip.CurrentShipMaxPlane;
            supplyPlane.SetActive(canSupply);
            selectWeaponPitText.SetActive(!canSupply);
        }
        else
        {
            supplyPlane.SetActive(false);
            selectWeaponPitText.SetActive(false);
        }
    }

    private int GetWeaponReformId(WeaponProfile weapon)
    {
        // GetWeaponReformId returns the id of the first reform config that lists the weapon's
        // ConfigId as a Left entry, or -1. Example: a weapon in the second config's WeaponAndNum
        // returns that config's id.
        if (weapon == null)
        {
            return -1;
        }
        // The whole config list is scanned on each call, and RefeshWeaponPitEditorButton calls it
        // on every refresh.
        List<IConfig> reforms = DataCenter.Instance.GetConfigList<WeaponReformConfig>();
        for (int j = 0; j < reforms.Count; j++)
        {
            WeaponReformConfig reform = reforms[j] as WeaponReformConfig;
            for (int i = 0; i < reform.WeaponAndNum.Count; i++)
            {
                if (reform.WeaponAndNum[i].Left == weapon.ConfigId)
                {
                    return reform.id;
                }
            }
        }
        return -1;
    }

    private void RefeshWeaponPitEndEditorButton()
    {
        bool hasChangeWar = controller.cacheWarShip.ToChangeWarShip().ChangeWeaponSlots.Count > 0;

        saveButton.SetActive(hasChangeWar);
        revokeButton.SetActive(hasChangeWar);
    }

    // 刷新挂载点组合显示
    public void RefeshWeaponPit(WeaponPit weaponPit)
    {
        // The add marker shows for a hidden pit with no slot and for an empty slot; icon, stars
        // and planes show only with a fitted weapon.
        weaponPit.add.SetActive(weaponPit.cacheWeaponSlot == null || weaponPit.cacheWeaponSlot.Weapon == null);//判空
        weaponPit.planes.SetActive(weaponPit.cacheWeaponSlot != null && weaponPit.cacheWeaponSlot.Weapon != null);
        weaponPit.starContent.SetActive(weaponPit.cacheWeaponSlot != null && weaponPit.cacheWeaponSlot.Weapon != null);
        weaponPit.iconImage.gameObject.SetActive(weaponPit.cacheWeaponSlot != null && weaponPit.cacheWeaponSlot.Weapon != null);

        if (weaponPit.cacheWeaponSlot != null)
        {
            if (weaponPit.cacheWeaponSlot.Weapon != null)
            {
                for (int j = 0; j < 6; j++)
                {
                    weaponPit.stars[j].SetActive(j < weaponPit.cacheWeaponSlot.Weapon.Quality);
                }
                controller.GetShipBGSpriteNameByStarts(weaponPit.bgImage, weaponPit.cacheWeaponSlot.Weapon.Quality);
                weaponPit.iconImage.sprite = controller.GetWeaponSprite(weaponPit.cacheWeaponSlot.Weapon.ConfigId);
                weaponPit.sizeImage.sprite = controller.GetWeaponSizeSprite(weaponPit.cacheWeaponSlot.Weapon.Size);

                weaponPit.canEquipImage.gameObject.SetActive(false);

                Sprite airTypeSprite = controller.GetAirTypeSprite((int)weaponPit.cacheWeaponSlot.Weapon.Type);
                Sprite tagSprite = controller.GetWeaponTagSprite(weaponPit.cacheWeaponSlot.Weapon.ClassTag);


                // Overrides the earlier planes visibility so plane counts appear only for air
                // weapons.
                weaponPit.planes.SetActive(weaponPit.cacheWeaponSlot.Weapon.IsAir);
                if (weaponPit.cacheWeaponSlot.Weapon.IsAir)
                {
                    // The capacity comes from the real slot's GarageMax, not from the pending
                    // weapon.
                    string planeMax = weaponPit.cacheWeaponSlot.WeaponSlot.GarageMax.ToString();

                    planeNum.SetText(weaponPit.plane_MAX, string.Format(font_SlashNum.text, planeMax));

                    if (weaponPit.cacheWeaponSlot.WeaponSlot.Weapon != null)
                    {
                        // The live plane count only applies when the pending weapon is the one the
                        // real slot already holds. A newly fitted air weapon starts at 0 planes
                        // until it is saved and restocked.
                        if (weaponPit.cacheWeaponSlot.Weapon != null && weaponPit.cacheWeaponSlot.WeaponSlot.Weapon.InstanceId == weaponPit.cacheWeaponSlot.Weapon.InstanceId)
                        {
                            planeNum.SetText(weaponPit.plane_CUR, weaponPit.cacheWeaponSlot.WeaponSlot.CurrentPlaneNum);
                        }
                        else
                        {
                            planeNum.SetText(weaponPit.plane_CUR, 0);
                        }
                    }
                    else
                    {
                        planeNum.SetText(weaponPit.plane_CUR, 0);
                    }

                    // Matching text is used to decide whether the aircraft count is full. Current
                    // equal to max shows green, anything else shows red. The max string carries
                    // the slash format around the number.
                    if (weaponPit.plane_MAX.text.Contains(weaponPit.plane_CUR.text))
                    {
                        weaponPit.plane_CUR.color = new Color32(90, 226, 71, 255);
                    }
                    else
                    {
                        weaponPit.plane_CUR.color = new Color32(245, 107, 85, 255);
                    }

                }
                weaponPit.typeGO.SetActive(tagSprite != null);
                weaponPit.typeImage.sprite = tagSprite;
                weaponPit.airTypeImage.transform.parent.gameObject.SetActive(airTypeSprite != null);
                weaponPit.airTypeImage.sprite = airTypeSprite;
            }
            else if (weaponPit.cacheWeaponSlot.WeaponSlot != null)
            {
                controller.GetShipBGSpriteNameByStarts(weaponPit.bgImage, 1);
                weaponPit.sizeImage.sprite = controller.GetWeaponSizeSprite(weaponPit.cacheWeaponSlot.WeaponSlot.Size);

                weaponPit.typeGO.SetActive(false);
                weaponPit.airTypeImage.transform.parent.gameObject.SetActive(false);

                // This marks an empty slot as fillable when any weapon is left after the ship and
                // not-equipped filters. Slot size is not checked here.
                List<WeaponProfile> list = Singleton<UserManager>.Instance.GetWeaponProfileList();
                list = controller.SortWeaponByWarShip(list);
                list = controller.SortWeaponByIncludeEquiped(list, false);

                weaponPit.canEquipImage.gameObject.SetActive(list.Count > 0);
            }
        }
    }

    // 挂载点属性列表
    private void ChangeWeaponPitPropertyList()
    {
        // A throwaway ChangeWeaponSlot is filled with the slot id, the fitted weapon id and the
        // picked weapon id, using 0 for any missing one. Its two arrays supply the tip's current
        // values and deltas.
        ChangeWeaponSlot changeWeaponSlot = new ChangeWeaponSlot();

        changeWeaponSlot.SlotId = currentWeaponPit == null || currentWeaponPit.cacheWeaponSlot == null ? 0 : currentWeaponPit.cacheWeaponSlot.SlotId;

        bool hasWeapon = currentWeaponPit != null && currentWeaponPit.cacheWeaponSlot != null && currentWeaponPit.cacheWeaponSlot.Weapon != null;
        bool hasSelect = currentWeapon != null;

        changeWeaponSlot.CurrentWeaponId = !hasWeapon ? 0 : currentWeaponPit.cacheWeaponSlot.Weapon.InstanceId;
        changeWeaponSlot.TargetWeaponId = !hasSelect ? 0 : currentWeapon.InstanceId;

        float[] previousProperties = changeWeaponSlot.PreviousProperties();
        float[] changeProperties = changeWeaponSlot.ChangeProperties();

        Color32 fitColor = new Color32(136, 136, 136, 255);

        // One row per property, so both arrays are read at indices 0 to 6.
        for (int j = 0; j < weaponPitPropertyItems.Length; j++)
        {
            float value_0 = GetRoundValue(previousProperties[j]);
            // Row 6 is weight and gets the unit format; other rows show the bare number.
            shipProperty.SetText(weaponPitPropertyItems[j].valueText, j != 6 ? value_0.ToString() : string.Format(font_NumT.text, value_0));

            // Without a picked weapon every change column reads 0, so an empty string is shown and
            // no delta appears.
            float tmpValue_1 = currentWeapon == null ? 0 : changeProperties[j];
            float value_1 = GetRoundValue(tmpValue_1);
            string valueChange = GetValueChangeText(value_1);
            // Index 6 is weight, which gets a unit format and a neutral colour instead of good or
            // bad colours. A zero change stays empty rather than formatted.
            changeShipProperty.SetText(weaponPitPropertyItems[j].changeValueText, j != 6 || value_1 == 0 ? valueChange : string.Format(font_NumT.text, valueChange));

            weaponPitPropertyItems[j].changeValueText.color = j != 6 ? GetValueChangeColor(value_1, pitValueChangeColors) : fitColor;
        }

        // The tip title names the picked weapon first, then the fitted one, and is empty when
        // neither exists.
        WeaponProfile temp = currentWeapon == null ? (currentWeaponPit == null || currentWeaponPit.cacheWeaponSlot == null || currentWeaponPit.cacheWeaponSlot.Weapon == null ? null : currentWeaponPit.cacheWeaponSlot.Weapon) : currentWeapon;

        string nameText = temp == null ? string.Empty : string.Format(controller.GetQualityColor(temp.Quality).text, temp.Name.text);

        shipWeaponName.SetText(weaponPitNameText, nameText);
        weaponPitNameBG.SetActive(true);
        // With a pick the current column moves left to make room for the change column and its
        // title; without one the title is centred and the change title hidden.
        weaponPitPropertyTitles[0].GetComponent<RectTransform>().anchoredPosition = !hasSelect ? new Vector2(-148, 130.3f) : new Vector2(-184.4f, 130.3f);
        weaponPitPropertyTitles[1].SetActive(hasSelect);
        for (int j = 0; j < weaponPitPropertyItems.Length; j++)
        {
            weaponPitPropertyItems[j].valueText.GetComponent<RectTransform>().anchoredPosition = !hasSelect ? new Vector2(-114, 0) : new Vector2(-231.6f, 0);
        }


        if (currentWeaponPit != null)
        {
            // The 3D slot previews the picked weapon only when it differs in config from the
            // fitted one or the slot is empty. In every other case the preview is cleared.
            if ((currentWeaponPit.cacheWeaponSlot.Weapon != null && currentWeapon != null && currentWeaponPit.cacheWeaponSlot.Weapon.ConfigId != currentWeapon.ConfigId) || (currentWeaponPit.cacheWeaponSlot.Weapon == null && currentWeapon != null))
            {
                currentWeaponPit.cacheWeaponSlot.Select(currentWeapon);
            }
            else
            {
                currentWeaponPit.cacheWeaponSlot.DeSelect();
            }
        }
    }

    /// <summary>
    /// Runs once after the camera reaches the slot. It shows and animates the tip, then
    /// unsubscribes itself.
    /// </summary>
    void OnFocused(GameObject obj)
    {

        weaponPitPropertyTip.gameObject.SetActive(true);

        weaponPitPropertyAnimation.Play();
        cameraView.onFocused -= OnFocused;
    }

    // 重量列表
    public void RefeshWeight()
    {
        // currentWeight is the pending total from the cache, and previousWeight is the saved load
        // of the stored ship.
        float currentWeight = (float)controller.cacheWarShip.CurrentWeight();
        float previousWeight = currentWarShip.CurrentLoad;
        float maxWeight = currentWarShip.LoadLimit;
        float reasonableWeight = currentWarShip.ReasonableLoad;

        // Above the reasonable load, strictly greater, the number and icon switch to the warning
        // pair; at exactly the reasonable load they stay normal.
        currentWeightText.color = currentWeight > reasonableWeight ? weightColors[1] : weightColors[0];
        weightStateImage.sprite = currentWeight > reasonableWeight ? AssetManager.FetchSpriteSync("reformShip", "icon_zaizhong02") : AssetManager.FetchSpriteSync("reformShip", "icon_zaizhong");


        List<EnumShipAttrType> loadPanaltys = new List<EnumShipAttrType>(currentWarShip.LoadPenalty);

        // Overload penalty ratio. At or below the reasonable load the inner term is 0 or less and
        // is clamped to 0, so ratio is 1 and the penalty shown is 0%. At the load limit the term
        // would be 1 but is capped at 0.99, so the displayed penalty never exceeds 99%. Example:
        // max 100, reasonable 80, current 90 gives 1 - (10/20) = 0.5, so ratio is 0.5 and the
        // penalty shows -50%.
        float ratio = 1 - Mathf.Max(Mathf.Min(1 - (maxWeight - currentWeight) / (maxWeight - reasonableWeight), 0.99f), 0);
        for (int j = 0; j < overWeightPropertyItems.Length; j++)
        {
            // The second SetActive below overrides this one. Visibility therefore ends up
            // depending only on the overweight test, and only the guarded block further down
            // limits which rows get text.
            overWeightPropertyItems[j].root.SetActive(j <= currentWarShip.LoadPenalty.Count - 1);
            overWeightPropertyItems[j].root.SetActive(currentWeight > reasonableWeight);
            // The guard keeps j inside LoadPenalty, so loadPanaltys[j] cannot go out of range when
            // there are fewer penalties than the three rows.
            if (j <= currentWarShip.LoadPenalty.Count - 1 && currentWeight > reasonableWeight)
            {
                ShipAttrIdConfig config = DataCenter.Instance.GetConfigData<ShipAttrIdConfig>((int)loadPanaltys[j]);

                // Each row shows the attribute name and the floored penalty percent. Example:
                // ratio 0.334 gives (1 - 0.334) × 100 = 66.6, shown as -66%.
                weightBuf.SetText(overWeightPropertyItems[j].propertyText, config.name, string.Format(font_MinusNum.text, string.Format(font_PerNum.text, Mathf.Floor((1 - ratio) * 100))));
            }
        }
        // The whole tip hides once the pending weight is back at or under the reasonable load.
        overWeightPropertyTip.SetActive(currentWeight > reasonableWeight);
        curWeightFormate.SetText(currentWeightText, currentWeight);
        maxWeightFormate.SetText(maxWeightText, maxWeight);

        // The difference badge hides when pending and saved weights are equal. Otherwise
        // GetValueChangeText adds a plus to gains and keeps the minus on losses.
        addWeightBG.SetActive((currentWeight - previousWeight) != 0);
        float addWeight = (currentWeight - previousWeight);
        addWeightFormate.SetText(addWeightText, GetValueChangeText(addWeight));
        addWeightText.color = new Color32(186, 188, 200, 255);

        // The foreground colour follows the saved load, not the pending one. It only turns to the
        // warning colour when the ship was already over its reasonable load before this edit.
        bool fromNormal = previousWeight <= reasonableWeight;

        Color fgColor = fromNormal ? (Color)weightColors[0] : weightColors[1];

        // The fill with the larger value goes behind the other fill, so the difference between
        // saved and pending weight shows as a band. That band appears whether the pending weight
        // is lighter or heavier than the saved one.
        if (currentWeight < previousWeight)
        {
            // Example: saved 60, pending 50, max 100 gives a back fill of 0.6 and a front fill of
            // 0.5, leaving a 0.1 band that shows the drop.
            bgWeightImage.fillAmount = previousWeight / maxWeight;
            fgWeightImage.fillAmount = currentWeight / maxWeight;
        }
        else
        {
            bgWeightImage.fillAmount = currentWeight / maxWeight;
            fgWeightImage.fillAmount = previousWeight / maxWeight;
        }

        // The reasonable-load marker sits at the same fraction of the bar width. Example:
        // reasonable 80 of max 100 on a 500-wide bar puts it at x = 400.
        float raw = reasonableWeight / maxWeight;

        float offset = maxWeightTransform.sizeDelta.x * raw;

        reasonableWeightTransform.anchoredPosition = new Vector3(offset, 0);



        fgWeightImage.color = fgColor;
    }

    /// <summary>
    /// Handles the restock acknowledgement. It unpacks the reply, applies the item change and the
    /// updated ship to UserManager, then redraws the pits and the resource bar. It returns null.
    /// </summary>
    public object SupplyPlaneSuccess(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);
        warship_change_succeed proto = warship_change_succeed.UnPack(byteArray);

        Singleton<UserManager>.Instance.ChangeItemInfo(proto.itemchange);
        Singleton<UserManager>.Instance.AddWarShip(proto.warship, true, false);


        for (int j = 0; j < weaponPits.Length; j++)
        {
            RefeshWeaponPit(weaponPits[j]);
        }
        RefeshResource();
        return null;
    }

    public void RefeshResource()
    {
        // Reads the held amount of the refit material and the global material limit.
        float resAmount = Singleton<UserManager>.Instance.GetResouceAmount(Convert.ToUInt32(resourceID));
        float resAmountLimit = Singleton<UserManager>.Instance.GetMaterialNumLimit();
        curResources.SetText(resourceInText, resAmount);
        resourceIcon.sprite = resIcon;
        // If the material limit is 0, this division gives infinity or NaN in float rather than
        // throwing.
        resourceSlider.value = 1f * resAmount / resAmountLimit;
        // The max label and the overflow bar appear only once the amount reaches the limit.
        // Example: 80 of 100 sets the slider to 0.8 with both hidden.
        resourceMaxText.gameObject.SetActive(resAmount >= resAmountLimit);
        maxResources.SetText(resourceMaxText, string.Format(font_Colon.text, font_Max.text, resAmountLimit));
        resourceGreed.SetActive(resAmount >= resAmountLimit);

        Slider re = resourceGreed.GetComponent<Slider>();
        // The overflow bar fills by how far the amount is above the limit. Example: 150 against a
        // limit of 100 gives 0.5. Below the limit the value is negative, but the overflow object
        // is hidden then.
        re.value = 1f * (resAmount - resAmountLimit) / resAmountLimit;
    }

    // 改装预览

    private void ChangeWarShipPreview()
    {
        // The name text is refreshed on every ship entry, but the camera object is looked up only
        // once and then cached in cameraGO.
        curShipName.SetText(warShipNameText, currentWarShip.UnitName);
        if (cameraGO == null)
        {
            cameraGO = ReformRoot.transform.Find("Camera").gameObject;
        }
        // The preview camera renders into the RawImage's texture. This works only if that texture
        // is a RenderTexture; otherwise the cast gives null and the camera renders to the screen.
        camera = cameraGO.GetComponent<Camera>();
        cameraView = cameraGO.GetComponent<CameraView>();
        camera.targetTexture = warShipPreviewImage.texture as RenderTexture;


    }

    private void FitWarShip()
    {
        // The weight and ownership checks happen in the fit button handler before this is called.
        currentWeaponPit.cacheWeaponSlot.CreateWeapoon(currentWeapon);
        ChangeWeaponItemList();
        for (int j = 0; j < weaponPits.Length; j++)
        {
            RefeshWeaponPit(weaponPits[j]);
        }
        RefeshWeaponPitSelect(currentWeaponPit);
        RefeshWeight();
    }

    /// <summary>
    /// Every access repositions the root, so callers always get it at the same far-off point.
    /// </summary>
    GameObject ReformRoot
    {
        get
        {
            if (reformRoot == null)
            {
                // An existing ReformRoot in the scene is reused before a new one is loaded, so
                // only one instance is created.
                reformRoot = GameObject.Find("ReformRoot");
                if (reformRoot == null)
                {
                    reformRoot = AssetManager.LoadGameObjectSync("ReformRoot");
                }
            }
            // The preview scene is moved far from the origin on every access, presumably to keep
            // it out of the view of other cameras.
            reformRoot.transform.position = new Vector3(1000, 1000, 1000);
            return reformRoot;
        }
    }

    /// <summary>
    /// Finds the first cached slot holding the given weapon instance and destroys that weapon. The
    /// list, pits and weight are refreshed even when no slot matches, but the pit selection is left
    /// as is.
    /// </summary>
    public void UnFitWeaponRefeshWeaponPitList(ulong weaponId)
    {

        CacheWeaponSlot unFitSlot = null;
        for (int j = 0; j < controller.cacheWarShip.cacheWeaponSlots.Count; j++)
        {
            if (controller.cacheWarShip.cacheWeaponSlots[j].Weapon != null && controller.cacheWarShip.cacheWeaponSlots[j].Weapon.InstanceId == weaponId)
            {
                unFitSlot = controller.cacheWarShip.cacheWeaponSlots[j];
                break;
            }
        }
        if (unFitSlot != null)
        {
            unFitSlot.DestroyWeapon();
        }

        ChangeWeaponItemList();
        for (int j = 0; j < weaponPits.Length; j++)
        {
            RefeshWeaponPit(weaponPits[j]);
        }
        RefeshWeight();
    }

    #region 修改显示概要

    private void ChangeReformPropertyList()
    {
        // The summary is built from the cache's change description. Its two arrays give saved
        // totals and their deltas per row.
        ChangeWarShip changeWarShip = controller.cacheWarShip.ToChangeWarShip(true);

        // 武器数量
        int countNum = controller.cacheWarShip.WarShip.GetAllWeapon().Count;
        int weaponNum = 0;
        for (int j = 0; j < controller.cacheWarShip.cacheWeaponSlots.Count; j++)
        {
            if (controller.cacheWarShip.cacheWeaponSlots[j].Weapon != null)
            {
                weaponNum += 1;
            }
        }


        float[] previousProperties = changeWarShip.PreviousProperties();
        float[] changeProperties = changeWarShip.ChangeProperties();

        Color32 fitColor = new Color32(123, 130, 148, 255);

        for (int j = 0; j < reformPropertyItems.Length; j++)
        {
            float value_0 = GetRoundValue(previousProperties[j]);
            float value_1 = GetRoundValue(changeProperties[j]);


            // 如果已装备数量为0
            if (j == 5)
            {
                if (countNum == 0)
                {
                    value_0 = 0;
                }
                else
                {
                    value_0 = value_0 / countNum;
                }

                // With no weapons left fitted, the change simply cancels the old average so the
                // new value reads 0. This also avoids dividing by zero.
                if (weaponNum == 0)
                {
                    value_1 = -value_0;
                }
                else
                {
                    // Example: saved total 30 over 3 weapons gives an average of 10. With a change
                    // of 6 and 4 weapons pending, (6 + 30) / 4 - 10 gives -1.
                    value_1 = (value_1 + GetRoundValue(previousProperties[j])) / weaponNum - value_0;
                }

                // The averaged values are floored to whole numbers, unlike the other rows, which
                // are truncated to one decimal.
                value_0 = Mathf.FloorToInt(value_0);
                value_1 = Mathf.FloorToInt(value_1);
            }
            string valueChange = GetValueChangeText(value_1);

            string toShowValueStr = j != 6 ? value_0.ToString() : string.Format(font_NumT.text, value_0);
            curPropertyPanel.SetText(reformPropertyItems[j].valueText, toShowValueStr);


            // As in the pit tip, row 6 is weight. A zero change stays an empty string instead of a
            // formatted unit.
            string toShowChangeValueStr = j != 6 || value_1 == 0 ? valueChange : string.Format(font_NumT.text, valueChange);
            changePanel.SetText(reformPropertyItems[j].changeValueText, toShowChangeValueStr);
            reformPropertyItems[j].changeValueText.color = j != 6 ? GetValueChangeColor(value_1, reformValueChangeColors) : fitColor;
        }

        // The consume value is shown as the cost and compared against the held material just
        // below.
        resChangeNum.SetText(reformConsumeText, changeWarShip.Consume());
        reformConsumeImage.sprite = resIcon;

        float resAmount = Singleton<UserManager>.Instance.GetResouceAmount(Convert.ToUInt32(resourceID));
        float consume = changeWarShip.Consume();
        // Exactly one button pair is shown. Buy appears when resources fall short of the cost;
        // sure and cancel appear otherwise, with equal amounts counting as enough.
        notEnoughResourceText.gameObject.SetActive(resAmount < consume);
        reformBuyButton.SetActive(resAmount < consume);
        reformCancelButton.SetActive(resAmount >= consume);
        reformSureButton.SetActive(resAmount >= consume);
    }

    #endregion

    // 补充飞机
    public void SupplyShipPlane(PointerEventData data)
    {
        // 弹药无法补充了
        if (currentWarShip.CurrentPlaneNum == currentWarShip.CurrentShipMaxPlane)
        {
            TranslationConfig content = DataCenter.Instance.GetConfigData<TranslationConfig>(79008);
            UIBase<ShowTipsUI>.Instance.ShowTips(content.text);
            return;
        }

        // This checks item 18 and refuses to send the request while none is held.
        if (Singleton<UserManager>.Instance.GetResouceAmount(18) <= 0)
        {
            TranslationConfig content = DataCenter.Instance.GetConfigData<TranslationConfig>(79007);
            UIBase<ShowTipsUI>.Instance.ShowTips(content.text);
            return;
        }

        controller.SendSupplyPlane(currentWarShip);
    }

    private void SaveButtonFunction(PointerEventData eventData)
    {
        // An overweight ship goes to a warning panel first. Confirming there opens the same
        // summary panel.
        if (controller.cacheWarShip.IsOverWeight())
        {
            ChangePanel(3);
        }
        else
        {
            ChangePanel(2);
        }

        // The summary buttons get their normal labels back, undoing any relabelling by ClosePanel.
        sureStr.SetText(GetUIObject("ReformListPanel/Panel/btns/btnSure/Text").GetComponent<Text>());
        cancelStr.SetText(GetUIObject("ReformListPanel/Panel/btns/btnCancle/Text").GetComponent<Text>());

        // The cancel handler is reset here because ClosePanel may have replaced it with a
        // revoke-and-close action and relabelled the buttons.
        EventTriggerListener.Get(GetUIObject("ReformListPanel/Panel/btns/btnCancle")).onClick = delegate (PointerEventData Data)
        {
            EnablePanel(2, false);
        };
    }

    private void ClosePanel(PointerEventData eventData)
    {
        // This is the same pending-edit test used throughout: the cache's change description lists
        // at least one changed slot.
        bool hasChangeWar = controller.cacheWarShip.ToChangeWarShip().ChangeWeaponSlots.Count > 0;
        if (hasChangeWar)
        {
            // Unsaved changes block closing. The summary opens with its cancel button repurposed
            // to discard edits, and the screen stays open.
            SaveButtonFunction(null);
            // These labels are written after SaveButtonFunction has set its defaults, so the order
            // of these calls decides which text is shown.
            saveStr.SetText(GetUIObject("ReformListPanel/Panel/btns/btnSure/Text").GetComponent<Text>());
            reSaveStr.SetText(GetUIObject("ReformListPanel/Panel/btns/btnCancle/Text").GetComponent<Text>());
            EventTriggerListener.Get(GetUIObject("ReformListPanel/Panel/btns/btnCancle")).onClick = delegate (PointerEventData data)
            {
                RevokeShipWeapon(null);
                EnablePanel(2, false);
            };
            return;
        }
        // The detail screen is told the current ship before navigating back.
        UIBase<CharacterDetailsUI>.Instance.CurShipProfile = currentWarShip;
        Game.UI.UIManager.Instance.Backward();
    }
    private void ShareBtnClick(PointerEventData data)
    {
        // The change button's visibility depends on the side selection, so it is saved before the
        // screenshot and restored afterwards instead of forced on.
        changeBtnState = changeWarShipButton.activeSelf;
        // The interactive chrome is hidden and the logo and QR code shown before the capture. The
        // callback reverses this after the screenshot is taken.
        ShareSetUIState(false);
        changeWarShipButton.SetActive(false);

        InputManager.Instance.HideCurrentTouchEffect();
        ScreenShotUtil.TakeScreenShot((path, tex) =>
        {
            // The share message is empty, and the title fills the ship's name into a translated
            // template.
            string msg = string.Empty;
            TranslationConfig share_msg = DataCenter.Instance.GetConfigData<TranslationConfig>(79004);
            string title = string.Format(share_msg.text, currentWarShip.UnitName);
            UIBase<ShareUI>.Instance.ShowUI(path, tex, msg, title);
            ShareSetUIState(true);
            changeWarShipButton.SetActive(changeBtnState);
        });
    }
    private void ShareSetUIState(bool show)
    {
        shareBtn.SetActive(show);
        mainObj.SetActive(show);
        subObj.SetActive(show);
        resObj.SetActive(show);
        helpObj.SetActive(show);
        txtObj.SetActive(show);
        titleObj.SetActive(show);
        // Logo and QR code appear only in the screenshot and are swapped with the interactive
        // chrome.
        qrcodeObj.SetActive(!show);
        logoObj.SetActive(!show);
    }

    // 撤销武器和飞机
    public void RevokeShipWeapon(PointerEventData eventData)
    {
        // The cache is reverted to the stored ship and the whole panel is rebuilt. The parameter
        // is unused, so this doubles as a click handler and a plain call.
        controller.cacheWarShip.Revoke();
        RefeshCurrentWarShip();
    }
    #region tool

    /// <summary>
    /// GetValueChangeText examples: 2.5 goes through the plus format, -1.5 prints as "-1.5" and 0
    /// gives an empty string.
    /// </summary>
    string GetValueChangeText(float count)
    {
        if (count > 0)
        {
            return string.Format(font_PlusNum.text, count);
        }
        else if (count < 0)
        {
            // Negative numbers already carry their minus sign, so only positive ones need the plus
            // format.
            return count.ToString();
        }
        return string.Empty;
    }

    /// <summary>
    /// Callers pass a two-entry pair: index 0 for gains and index 1 for losses.
    /// </summary>
    Color GetValueChangeColor(float count, Color32[] colors)
    {
        if (count > 0)
        {
            return colors[0];
        }
        else if (count < 0)
        {
            return colors[1];
        }
        // Zero gets the positive colour. Callers show an empty string for zero, so the colour is
        // never seen.
        return colors[0];
    }

    // 截断到一位小数
    float GetRoundValue(float value)
    {
        // The cast to int truncates toward zero, so negatives move up. Example: 3.79 becomes 3.7
        // and -3.79 becomes -3.7.
        float temp = value * 10;
        float tempInt = (int)temp;
        float result = tempInt / 10;
        return result;
    }
    #endregion

    /// <summary>
    /// These translation entries are loaded in OnLoad and are used as format templates by the
    /// refresh methods above.
    /// </summary>
    TranslationConfig cardShipName;
    TranslationConfig cardLevel;
    TranslationConfig cardFormation;

    TranslationConfig weaponTip;
    TranslationConfig weaponNameTip;
    TranslationConfig planeNum;
    TranslationConfig shipProperty;
    TranslationConfig changeShipProperty;
    TranslationConfig shipWeaponName;
    TranslationConfig weightBuf;
    TranslationConfig curWeightFormate;
    TranslationConfig maxWeightFormate;
    TranslationConfig addWeightFormate;
    TranslationConfig curResources;
    TranslationConfig maxResources;
    TranslationConfig curShipName;
    TranslationConfig curPropertyPanel;
    TranslationConfig changePanel;
    TranslationConfig resChangeNum;
    TranslationConfig font_PlusNum;
    TranslationConfig font_MinusNum;
    TranslationConfig font_SlashNum;
    TranslationConfig font_PerNum;
    TranslationConfig font_NumT;
    TranslationConfig font_Colon;
    TranslationConfig font_Max;
}
