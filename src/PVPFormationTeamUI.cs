/*
 * Edits the PVP arena team for one of three tiers. The team has six slots, and the screen also
 * starts matchmaking for it. OnLoad finds the widgets, binds the handlers and calls InitData,
 * which reads the saved formations into PvpFormatinDic and the tier's team into CurTeamDic;
 * NewInitData picks the tier from outside. Clicking a slot switches to a unit pool, built by
 * ShowFormationInfoPool and ShowShipTypeInPool and drawn cell by cell through the uiWarpContent
 * callbacks. Picking, removing or dragging a unit edits CurTeamDic and sends the whole team
 * through the controller in SureFormationClick, and FormationSuccess or FormationFailed then sets
 * the view state again. Start checks the captain, the cost cap and the remaining joins before
 * SendPiPei asks the controller for a match.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Game.Config;
using Game.Event;
using Game.UI;
using Manager;
using NetProto.Proto;
using Spine.Unity;
using Summoner;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public partial class PVPFormationTeamUI : UIBase<PVPFormationTeamUI>
{
    /// <summary>
    /// SelectedFormationInfo is the six-slot view, FormationInfoPool is the unit picker and
    /// SendServer marks a pending save; CloseClick, ItemBtnClick and ShowCurrentFormationInfo each
    /// branch on the current value.
    /// </summary>
    public enum EnumFormationState
    {
        None,
        SelectedFormationInfo, //编队详情
        FormationInfoPool, //编队池子
        SendServer, //发送消息阶段
    }

    /// <summary>
    /// Set by SetController through an as-cast, so a controller of another type leaves it null;
    /// OnLoad already dereferences it through GetShipModelParent.
    /// </summary>
    private PVPFormationTeamController controller;
    /// <summary>
    /// Starts on the slot view; SendServer is set only while a team save request is outstanding,
    /// and FormationSuccess or FormationFailed moves it back.
    /// </summary>
    private EnumFormationState curFormationState = EnumFormationState.SelectedFormationInfo;
    /// <summary>
    /// Recycling grid that shows the unit pool; OnLoad configures its row width, visible rows,
    /// prefab and the two callbacks that fill cells.
    /// </summary>
    private UIWarpContent uiWarpContent;

    /// <summary>
    /// The highlighted filter button; its object name is parsed as an int and cast to ShipType
    /// whenever the pool is rebuilt.
    /// </summary>
    private Transform curDisplayTypeBtn;
    /// <summary>
    /// The highlighted sort button, whose numeric name is cast to CardOrderType in the same way.
    /// </summary>
    private Transform curSortTypeBtn;
    /// <summary>
    /// The slot the dragged card currently belongs to; ChangeItemPos moves it to the new slot after
    /// each swap so later swaps in the same drag start from there.
    /// </summary>
    private Transform curParentTrans;
    /// <summary>
    /// The card object being dragged; drag and end-drag events for any other card are ignored while
    /// it is set.
    /// </summary>
    private Transform curDragItemTrans;
    private Transform shipModelParent;
    /// <summary>
    /// The slot the dragged card snaps into when the drag ends; it starts as the original slot and
    /// changes only when a card swap happens.
    /// </summary>
    private Transform curDragParent;
    private Transform currentInfo;

    private Slider tonnageSlider;
    private RectTransform curItemRectTrans;
    
    private GameObject closeBtn;
    private GameObject itemParent;
    private GameObject bgGroup1;
    private GameObject bgGroup2;
    private GameObject displayTypeBtnGroup;
    private GameObject rankBtnGroup;
    private GameObject closeTypeBtn;
    private GameObject maskObj;
    private GameObject displayTypeArrowObj;
    private GameObject rankTypeArrowObj;
    private GameObject clickTips;

    private Text displayNameText;
    private Text rankNameText;
    private Text pitNumText;
    private Text fightCapacityText;

    /// <summary>
    /// Tween on the right-hand panel that PlayDoTweenAnim rewinds and replays each time the screen
    /// is shown.
    /// </summary>
    private DOTweenAnimation fightCapacityAnim;

    private SkeletonAnimation skeletonAnimation;

    /// <summary>
    /// normalSprite and hlSprite mark unselected and selected filter or sort buttons; lockSprite
    /// and openSprite show a unit's lock state on cards.
    /// </summary>
    private Sprite normalSprite;
    private Sprite hlSprite;
    private Sprite lockSprite;
    private Sprite openSprite;

    private Color typeNormalColor;
    private Color typeHLColor;

    private Vector3 itemLocalPos = Vector3.zero;
    private Vector3 globalMousePos;
    private Vector3 shipModelPos;
    private Color redColor = new Color32(218, 72, 72, 255);
    private Color greenColor = new Color32(98, 204, 120, 255);
    private Text Title1;
    private Text Title2;
    private GameObject MatchClick;
    private GameObject ItemRightBtn;
    private GameObject RightBtn;
    private Text ActionText;
    private Text ActionMax;
    private Text Suipian;
    private GameObject AddActionBtn;

    /// <summary>
    /// Cleared on unload together with the other per-screen collections.
    /// </summary>
    private Dictionary<int, Transform> loadShipModelDic = new Dictionary<int, Transform>();

    private WarShipProfile curSelectShip;
    private WarShipProfile lockShipProfile;
    /// <summary>
    /// Holds two different lists depending on the view: the team list built by
    /// ShowCurrentFormationInfo in the slot view, and the filtered, sorted pool in the picker,
    /// whose 1-based positions give the pool card names.
    /// </summary>
    private List<WarShipProfile> curWarshipGroupProfile = new List<WarShipProfile>();
    /// <summary>
    /// Snapshot taken by ShowFormationInfoPool of whatever curWarshipGroupProfile held when the
    /// pool opened; every filter or sort change starts again from this copy.
    /// </summary>
    private List<WarShipProfile> tempWarshipProfile = new List<WarShipProfile>();
    /// <summary>
    /// Scratch list of type-filtered units from tempWarshipProfile, sorted and then placed first in
    /// the pool.
    /// </summary>
    private List<WarShipProfile> selectOrderList = new List<WarShipProfile>();
    /// <summary>
    /// Scratch list of type-filtered units from the controller's no-formation list, sorted and
    /// appended after selectOrderList.
    /// </summary>
    private List<WarShipProfile> unSelectOrderList = new List<WarShipProfile>();

    /// <summary>
    /// Overwritten with 201, 202 or 203 by NewInitData, matching CurHardNo for the chosen arena
    /// tier.
    /// </summary>
    private byte curFormationIndex = 1; //当前的编队下标
    private List<RenderTexture> renderTetureList = new List<RenderTexture>();
    /// <summary>
    /// Every saved PVP formation keyed by FormationId; CheckOtherFormationChose scans the ones
    /// whose key is not CurHardNo to find units already used by another tier.
    /// </summary>
    private Dictionary<int, FormationTeamData> PvpFormatinDic = new Dictionary<int, FormationTeamData>();
    
    /// <summary>
    /// Keyed by slot number 1..6, and each value's PvpPitNum is kept equal to its key; slot 1 is
    /// the captain and must be filled before matching or closing.
    /// </summary>
    public Dictionary<int, WarShipProfile> CurTeamDic = new Dictionary<int, WarShipProfile>(); //当前队伍 
    
    /// <summary>
    /// Widget bundles for the six slot cards keyed 1..6; ChangeItemPos swaps entries when cards
    /// swap, so each key names the bundle now sitting under that slot.
    /// </summary>
    private Dictionary<int, ItemObjData> panelOneItemObjDataDic = new Dictionary<int, ItemObjData>();
    /// <summary>
    /// When OnVisible finds it set, it plays the "Label_item" animation on it before clearing it.
    /// </summary>
    private BtnChildObjData curFormationBtnData;
    private ArenaData arenaDta;
    /// <summary>
    /// Coroutines tied to slot cards; ClearCoroutine stops and empties it before the slots are
    /// redrawn and on unload.
    /// </summary>
    private List<IEnumerator> timeDownList = new List<IEnumerator>();
    /// <summary>
    /// Tier index 0, 1 or 2, used to index the arena executions array and passed to FreshTitle;
    /// CurHardNo holds the matching 201..203 id.
    /// </summary>
    public int CurHard = 0;
    /// <summary>
    /// Shown as the second number beside CurJionNum in the Suipian text, read per tier from
    /// ConstArenaCostquantity1..3.
    /// </summary>
    public int CurAlllAction = 0;
    /// <summary>
    /// Arena and formation id for the current tier, 201..203; it is 0 until NewInitData runs, so
    /// InitData then asks for formation 0.
    /// </summary>
    private int CurHardNo = 0;
    private Color captainColor = new Color32(253, 209, 35, 128);
    private Color normalColor = new Color32(205, 205, 205, 128);
    private Color captainNumColor = new Color32(253, 209, 35, 255);
    private Color normalNumColor = new Color32(205, 205, 205, 255);

    private int curLockItemIndex;
    private int formationCount;

    private bool bPlayShipAni;
    /// <summary>
    /// True when the pending save came from a drag, which tells FormationSuccess and
    /// FormationFailed which view to go back to.
    /// </summary>
    private bool isDragSendReq;
    /// <summary>
    /// Set while a slot card is dragged; clicks on slots, long presses and closing the screen are
    /// ignored while it is true.
    /// </summary>
    private bool isDraging;
    private bool canClick;
    /// <summary>
    /// When true, drag starts and long presses are ignored.
    /// </summary>
    private bool isFreezeBtn;
    private GameEvent gameEvent = new GameEvent();
    /// <summary>
    /// Total Cost of the units in CurTeamDic, recomputed by ChangeAction and compared in Start
    /// against MaxAction and CurJionNum.
    /// </summary>
    private int CurAction;
    /// <summary>
    /// Per-tier cost cap read from ConstArenaCostLimt1..3 in NewInitData.
    /// </summary>
    private int MaxAction;
    private int MaxJionNum;
    /// <summary>
    /// Remaining joins for the tier, taken from the arena info executions array at index CurHard.
    /// </summary>
    private int CurJionNum;
    /// <summary>
    /// Team fight value computed by ShowCurrentFormationInfo and sent with the match request.
    /// </summary>
    public float CurFightValue;
    public int victoryNum;
    /// <summary>
    /// Sum produced by UpdatePeoplNum; peopleid and peopleNumList are parallel lists matched by
    /// index.
    /// </summary>
    public float peopleNum;
    private List<int> peopleid;
    private List<float> peopleNumList;
    /// <summary>
    /// CurArena and CurAreanInfo both come straight from NewInitData arguments.
    /// </summary>
    private arena_basic_type_info CurArena;
    public arena_basic_type_info CurAreanInfo;

    public override string ComponentName
    {
        get { return "PVPFormationTeam"; }
    }

    protected override string ComponentPath
    {
        get { return "PVPFormationTeam"; }
    }

    /// <summary>
    /// These three texts are resolved in OnLoad by looking up a TextConfig id, then using its
    /// textTransint to fetch the TranslationConfig text.
    /// </summary>
    private string cancleFormate;
    private string captainTipFormate;
    private string sureFormate;
    /// <summary>
    /// Name of the pool cell whose card animation ends the entry animation, computed in
    /// OnFirstInitItemFormation.
    /// </summary>
    private string maxName;
    /// <summary>
    /// Read in OnLoad from the itemId of MiscellaneousConfig entry 16.
    /// </summary>
    private int maxFormationCount;
    private int curPitNum;

    //存储被点击的格子的格子序号值
    public byte curSelectIndex = 0;

    //储存着怪船的类型
    private ShipType shipType;

    //储存怪船展示排列的类型
    private CardOrderType orderType;

    /// <summary>
    /// Life-line threshold loaded by InitFormationInfo and read later by RepairTimeDown.
    /// </summary>
    private ConstConfig bloodConfig;

    /// <summary>
    /// Reset to 1 by OnVisible; ChangeItemPos declares a local with the same name instead of using
    /// it.
    /// </summary>
    private byte tempIndex = 1;

    public override Game.UI.EnumUIType ComponentType
    {
        get { return EnumUIType.Camp; }
    }

    /// <summary>
    /// Called before OnLoad uses controller, since OnLoad needs it for the ship model parent.
    /// </summary>
    public override void SetController(Controller c)
    {
        controller = c as PVPFormationTeamController;
    }

    protected override void OnInit()
    {
        base.OnInit();
    }

    /// <summary>
    /// Any assignment sets the flag, even one of false; InitHLData reads it once and clears it.
    /// </summary>
    public bool RestartLogin
    {
        set { restartLogin = true; }
    }

    private bool restartLogin;

    /// <summary>
    /// The steps run in order: widget lookups first, then handler binding that uses those widgets,
    /// then the data load that fills the views.
    /// </summary>
    protected override void OnLoad()
    {
        base.OnLoad();

        // The formation cap comes from the itemId field of MiscellaneousConfig entry 16.
        var formationConfig = DataCenter.Instance.GetConfigData<MiscellaneousConfig>(16);
        maxFormationCount = formationConfig.itemId;

        //对页面的各个按钮/控件进行初始化操作
        Title1 = GetUIObject("Title_noclose/Text01").GetComponent<Text>();
        Title2 = GetUIObject("Title_noclose/Text 02").GetComponent<Text>();
        //左侧界面部分
        bgGroup2 = GetUIObject("BGGroup2");
        // The pool scroll view and its item parent sit under BGGroup2, which is visible only while
        // picking a unit.
        uiWarpContent = GetUIObject(bgGroup2.transform, "ScrollView").GetComponent<UIWarpContent>();
        itemParent = GetUIObject(bgGroup2.transform, "ScrollView/ScrollRect/ItemParent");
        fightCapacityText = GetUIObject("rightBtns/jianduidunwei/FightCapacityBG/FigthtCapacityText")
            .GetComponent<Text>();
        // The fight-value tween lives on the rightBtns root, not on the text itself.
        fightCapacityAnim = GetUIObject("rightBtns").GetComponent<DOTweenAnimation>();
        displayTypeBtnGroup = GetUIObject("rightBtn/BG/DisplayTypeGroup/ShipTypeBtnGroup");
        rankBtnGroup = GetUIObject("rightBtn/BG/RankTypeGroup/RankTypeBtnGroup");
        closeBtn = GetUIObject("Title_noclose/CloseBtn");
        displayTypeArrowObj = GetUIObject("rightBtn/BG/DisplayTypeGroup/ArrowImg");
        rankTypeArrowObj = GetUIObject("rightBtn/BG/RankTypeGroup/ArrowImg");

        displayNameText = GetUIObject("rightBtn/BG/DisplayTypeGroup/DisplayName").GetComponent<Text>();
        rankNameText = GetUIObject("rightBtn/BG/RankTypeGroup/DisplayName").GetComponent<Text>();
        pitNumText = GetUIObject("rightBtn/BG/number/DisplayName").GetComponent<Text>();
        closeTypeBtn = GetUIObject("BGGroup2/CloseTypeBtn");
        MatchClick = GetUIObject("rightBtns/btnMatch");

        ItemRightBtn = GetUIObject("rightBtn");
        RightBtn = GetUIObject("rightBtns");
        ActionText = GetUIObject("xingdongli/shengyuxingdongli").GetComponent<Text>();
        ActionMax = GetUIObject("xingdongli/zongxingdongli").GetComponent<Text>();
        Suipian = GetUIObject("xingdongdian/clip/clipmain/bg1/num").GetComponent<Text>();
        AddActionBtn = GetUIObject("xingdongdian/clip/clipmain/add");
        clickTips = GetUIObject("wing_tip");
        //OnClick
        EventTriggerListener.Get(closeBtn).onClick = CloseClick;

        // The two open buttons show one dropdown and hide the other, so only one list is open at a
        // time.
        EventTriggerListener.Get(GetUIObject("rightBtn/BG/DisplayTypeGroup/OpenDisplayBtn")).onClick =
            OpenDisplayTypeBtnClick;
        EventTriggerListener.Get(GetUIObject("rightBtn/BG/RankTypeGroup/OpenDisplayBtn")).onClick = OpenRankBtnClick;
        EventTriggerListener.Get(closeTypeBtn).onClick = CloseTypeBtnClick;
        // The local Start handler checks the team before any match request goes out.
        EventTriggerListener.Get(MatchClick).onClick = Start;
        // Opens the action purchase screen on top of this one; the ArenaAction listener registered
        // later updates the join count after a purchase.
        EventTriggerListener.Get(AddActionBtn).onClick = AddAction;

        // Buttons of the unbound-unit warning: the left one only closes it, the right one closes
        // it and starts matching.
        EventTriggerListener.Get(GetUIObject("wing_tip/UPBg/BgUp/2/LeftBtn")).onClick = ColosTips;
        EventTriggerListener.Get(GetUIObject("wing_tip/UPBg/BgUp/2/RightBtn")).onClick = StartTips;
        // Seven ship type filter buttons named 0..6; the child name is parsed back into ShipType,
        // so names must stay numeric.
        for (int i = 0; i <= 6; i++)
        {
            EventTriggerListener.Get(GetUIObject(displayTypeBtnGroup.transform, i + "/Btn")).onClick =
                ShipTypeBtnGroupClick;
        }

        // Three sort buttons named 0..2, parsed into CardOrderType the same way.
        for (int i = 0; i <= 2; i++)
        {
            EventTriggerListener.Get(GetUIObject(rankBtnGroup.transform, i + "/Btn")).onClick = RankTypeBtnGroupClick;
        }

        // Six cards per row and three visible rows give an 18-card window, which
        // OnFirstInitItemFormation and ShowItemInfoPlayAnim use to find the last animated card.
        uiWarpContent.maxPerLine = 6;
        uiWarpContent.viewCount = 3;
        // The prefab is loaded by name and unloaded by the same name in OnUnLoad.
        uiWarpContent.goItemPrefab = "kapai_button_item";
        // OnInitItemFormation fills each cell as it scrolls into use; OnFirstInitItemFormation
        // binds clicks and starts the entry animation after the first fill.
        uiWarpContent.onInitializeItem = OnInitItemFormation;
        uiWarpContent.onFirstInitializeItem = OnFirstInitItemFormation;
        // CurHard is still its initial value here; FreshTitle is called again only by callers
        // outside this method.
        FreshTitle(CurHard);
        //继续初始化
        maskObj = GetUIObject("Mask");
        // The mask covers the pool while cards animate in; tapping it or the end of the last
        // card's animation hides it.
        EventTriggerListener.Get(maskObj).onClick = ResetShipAnimState;
        shipModelPos = new Vector3(-495.5f, -442, -2946.44f);
        // Needs controller to be set already, which SetController does.
        shipModelParent = controller.GetShipModelParent().transform;

        // All four sprites come from the OutCombat_all atlas and are loaded synchronously once per
        // load.
        normalSprite = AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_yeiqna_5");
        hlSprite = AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_yeiqna_52");
        lockSprite = AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_t_suo_close");
        openSprite = AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_t_suo_open");

        typeNormalColor = new Color32(220, 225, 230, 255);
        typeHLColor = new Color32(53, 56, 57, 255);

        bgGroup1 = GetUIObject("BGGroup1");
        // Builds the six slot bundles before AddEventTrigger, which indexes keys 1..6 directly and
        // would fail if any were missing.
        panelOneItemObjDataDic = AddItemTopanelOneItemObjDataDic(panelOneItemObjDataDic, bgGroup1.transform);
        AddEventTrigger(panelOneItemObjDataDic);

        // Removed again in OnUnLoad and also in CloseClick, so the action count text follows
        // purchases made on the overlay.
        EventCenter.Instance.RegisterListener(EnumEventType.ArenaAction, FreshAction);

        //初始化语音语言文配置
        captainTipFormate = DataCenter.Instance.GetConfigData<TranslationConfig>(DataCenter.Instance
            .GetConfigData<Game.Config.TextConfig>(1803).textTransint).text;
        sureFormate = DataCenter.Instance
            .GetConfigData<Game.Config.TranslationConfig>(
                DataCenter.Instance.GetConfigData<Game.Config.TextConfig>(1177).textTransint).text;
        cancleFormate = DataCenter.Instance
            .GetConfigData<Game.Config.TranslationConfig>(
                DataCenter.Instance.GetConfigData<Game.Config.TextConfig>(1178).textTransint).text;

        // Loads the saved formations and the current team before InitHLData, which only needs the
        // filter and sort buttons found above.
        InitData();
        InitHLData();
    }

    /// <summary>
    /// Opens PvpBuyActionUI as an overlay; the join count is refreshed by FreshAction when the
    /// ArenaAction event fires.
    /// </summary>
    private void AddAction(PointerEventData data)
    {
        UIManager.Instance.Overlay(UIBase<PvpBuyActionUI>.Instance);
    }

    /// <summary>
    /// Rebuilds the saved-formation lookup and the current team from UserManager, replacing all
    /// earlier local edits to CurTeamDic.
    /// </summary>
    private void InitData()
    {
        // Cleared first so calling InitData again does not hit duplicate keys in Add.
        PvpFormatinDic.Clear();

        //初始化编队池子数据
        var formationPVPProfileList = UserManager.Instance.GetPvpFormationList();


        for (int i = 0; i < formationPVPProfileList.Count; i++)
        {
            // Formation ids are used as both the dictionary key and the byte id, so a duplicate id
            // from the user data throws on Add.
            var data = new FormationTeamData(formationPVPProfileList[i].FormationId,
                formationPVPProfileList[i]);

            PvpFormatinDic.Add(formationPVPProfileList[i].FormationId,
                data);
        }

        // CurHardNo selects which of the three tier formations (201..203) is edited here; it stays
        // 0 until NewInitData runs.
        var tempProfile = UserManager.Instance.GetPvpFormationProfile((byte) CurHardNo);

        CurTeamDic.Clear();

        for (int i = 0; i < tempProfile.WarshipGroup.Count; i++)
        {
            // Throws if two units in the saved group report the same PvpPitNum.
            CurTeamDic.Add(tempProfile.WarshipGroup[i].PvpPitNum, tempProfile.WarshipGroup[i]);
        }

        // Wraps the latest arena info in a new ArenaData every time the data is reloaded.
        arenaDta = new ArenaData();
        arenaDta.AremaInfo = UserManager.Instance.GetArenaInfo();
    }

    /// <summary>
    /// ArenaAction listener; it rereads the remaining joins for the current tier and rewrites the
    /// Suipian text.
    /// </summary>
    void FreshAction(GameEvent e)
    {
        // Indexed by CurHard, so the executions array needs at least three entries for tier 2.
        CurJionNum = UserManager.Instance.GetArenaInfo().executions[CurHard] ;
        // Translation 78842 formats the remaining joins and CurAlllAction, the same text
        // ShowCurrentFormationInfo writes.
        var pitConfig2 = DataCenter.Instance.GetConfigData<TranslationConfig>(78842);
        pitConfig2.SetText(Suipian, CurJionNum, CurAlllAction);
    }

    /// <summary>
    /// Sets the tier from the page state; a state other than the three handled ones leaves the
    /// previous tier values in place.
    /// </summary>
    public void NewInitData(arena_basic_type_info curArena, PvpUI.PageState state, int _victoryNum, List<int> _peopleid,
        List<float> _peopleNum, arena_basic_type_info info)
    {
        // Each case sets the tier's cost cap, remaining joins and quantity together, so all three
        // always come from the same tier.
        switch (state)
        {
            case PvpUI.PageState.None: //新一期
                CurHard = 0;
                // Each tier pairs an index (0..2) with a formation and arena id (201..203); the
                // two must stay in step, because CheckAreanType compares a unit's ArenaShip
                // against CurHardNo.
                CurHardNo = 201;
                curFormationIndex = 201;
                // The cast truncates the config value, so a limit of 12.9 becomes 12.
                MaxAction = (int) DataCenter.Instance.GetConfigData<ConstConfig>("ConstArenaCostLimt1").value;
                CurJionNum = UserManager.Instance.GetArenaInfo().executions[0];
                CurAlllAction = (int) DataCenter.Instance.GetConfigData<ConstConfig>("ConstArenaCostquantity1").value;
                break;
            case PvpUI.PageState.Middle: //值端
                CurHard = 1;
                CurHardNo = 202;
                curFormationIndex = 202;
                MaxAction = (int) DataCenter.Instance.GetConfigData<ConstConfig>("ConstArenaCostLimt2").value;
                CurJionNum = UserManager.Instance.GetArenaInfo().executions[1];
                CurAlllAction = (int) DataCenter.Instance.GetConfigData<ConstConfig>("ConstArenaCostquantity2").value;
                break;
            case PvpUI.PageState.Right: //超物质 
                CurHard = 2;
                CurHardNo = 203;
                curFormationIndex = 203;
                MaxAction = (int) DataCenter.Instance.GetConfigData<ConstConfig>("ConstArenaCostLimt3").value;
                CurJionNum = UserManager.Instance.GetArenaInfo().executions[2];
                CurAlllAction = (int) DataCenter.Instance.GetConfigData<ConstConfig>("ConstArenaCostquantity3").value;
                break;
        }

        // Stored as given; peopleid and peopleNumList are kept as references, not copied.
        CurArena = curArena;
        victoryNum = _victoryNum;
        peopleid = _peopleid;
        peopleNumList = _peopleNum;
        CurAreanInfo = info;
        // Computed from CurTeamDic as it is now; SetInitState recomputes it after reloading the
        // team.
        UpdatePeoplNum();
    }

    /// <summary>
    /// Sums the weight of every team member whose WarshId appears in peopleid. For example, ids [5,
    /// 9] with weights [0.5, 1.5] and a team holding unit 9 gives 1.5. peopleNumList must be at
    /// least as long as peopleid.
    /// </summary>
    public void UpdatePeoplNum()
    {
        // Starts from zero each call, so repeated calls never accumulate; an id listed twice in
        // peopleid adds its weight twice.
        peopleNum = 0;
        // peopleid is null until NewInitData runs, and SetInitState calls this method.
        for (int i = 0; i < peopleid.Count; i++)
        {
            foreach (var item in CurTeamDic)
            {
                if (item.Value.WarshId == peopleid[i])
                {
                    peopleNum += peopleNumList[i];
                }
            }
        }
    }

    /// <summary>
    /// Tier 0 uses translations 78847 and 78848, tier 1 uses 78849 and 78850, and tier 2 uses 78851
    /// and 78852; any other value leaves both titles unchanged.
    /// </summary>
    public void FreshTitle(int curhard)
    {
        Game.Config.TranslationConfig text1 = DataCenter.Instance.GetConfigData<TranslationConfig>(78847);
        Game.Config.TranslationConfig text2 = DataCenter.Instance.GetConfigData<TranslationConfig>(78848);
        Game.Config.TranslationConfig text3 = DataCenter.Instance.GetConfigData<TranslationConfig>(78849);
        Game.Config.TranslationConfig text4 = DataCenter.Instance.GetConfigData<TranslationConfig>(78850);
        Game.Config.TranslationConfig text5 = DataCenter.Instance.GetConfigData<TranslationConfig>(78851);
        Game.Config.TranslationConfig text6 = DataCenter.Instance.GetConfigData<TranslationConfig>(78852);
        switch (curhard)
        {
            case 0:
                text1.SetText(Title1);
                text2.SetText(Title2);
                break;
            case 1:
                text3.SetText(Title1);
                text4.SetText(Title2);
                break;
            case 2:
                text5.SetText(Title1);
                text6.SetText(Title2);
                break;
        }
    }

    /// <summary>
    /// Highlights the current filter and sort buttons. On the first load shipType and orderType
    /// hold their default value 0, so both branches select button "0".
    /// </summary>
    private void InitHLData()
    {
        string shipTypeString, rankTypeString;
        // After a restart the filters reset to button 0; otherwise the last chosen type and order
        // are highlighted again.
        if (restartLogin)
        {
            curDisplayTypeBtn = GetUIObject(displayTypeBtnGroup.transform, "0").transform; //默认是按类型展示
            curSortTypeBtn = GetUIObject(rankBtnGroup.transform, "0").transform; //默认是综合排序
            shipTypeString = "0";
            rankTypeString = "0";
            restartLogin = false;
        }
        else
        {
            int tempType = (int) shipType;
            int tempRank = (int) orderType;
            curDisplayTypeBtn = GetUIObject(displayTypeBtnGroup.transform, tempType.ToString()).transform; //默认是按类型展示
            curSortTypeBtn = GetUIObject(rankBtnGroup.transform, tempRank.ToString()).transform; //默认是综合排序
            shipTypeString = tempType.ToString();
            rankTypeString = tempRank.ToString();
        }

        // Each button group child holds a "Btn" image and a "Text" label; the highlight swaps the
        // sprite and the text colour.
        var displayTypeBtnImage = GetUIObject(displayTypeBtnGroup.transform, shipTypeString + "/Btn").GetComponent<Image>();
        var displayText = GetUIObject(displayTypeBtnGroup.transform, shipTypeString + "/Text").GetComponent<Text>();
        displayTypeBtnImage.sprite = hlSprite;
        displayText.color = typeHLColor;

        var rankBtnImage = GetUIObject(rankBtnGroup.transform, rankTypeString + "/Btn").GetComponent<Image>();
        var rankText = GetUIObject(rankBtnGroup.transform, rankTypeString + "/Text").GetComponent<Text>();
        rankBtnImage.sprite = hlSprite;
        rankText.color = typeHLColor;
    }

    /// <summary>
    /// Each slot card button gets click, begin-drag, drag and end-drag handlers, so one press opens
    /// the pool while a drag reorders slots.
    /// </summary>
    private void AddEventTrigger(Dictionary<int, ItemObjData> panelOneItemObjDataDic)
    {
        // Slots are keyed 1..6, matching the child names under BGGroup1 that drag and click
        // handlers parse back into slot numbers.
        for (int i = 1; i <= 6; i++)
        {
            var itemObjData = panelOneItemObjDataDic[i];
            EventTriggerListener.Get(itemObjData.Button).onClick = ItemBtnGoFormationClick;
            EventTriggerListener.Get(itemObjData.Button).onBeginDrag = ItemBeginDrag;
            EventTriggerListener.Get(itemObjData.Button).onDrag = ItemDrayClick;
            EventTriggerListener.Get(itemObjData.Button).onEndDrag = ItemEndDrag;
        }
    }

    /// <summary>
    /// Fills slots 1..6 with state 0 and curPitNum equal to the key, and returns the same
    /// dictionary that was passed in after clearing it.
    /// </summary>
    public Dictionary<int, FormationPitData> AddPitItemData(Dictionary<int, FormationPitData> formationPitDataDic)
    {
        formationPitDataDic.Clear();
        for (int i = 1; i <= 6; i++)
        {
            FormationPitData pitData = new FormationPitData();
            pitData.curPitState = 0;
            pitData.curPitNum = i;
            formationPitDataDic.Add(i, pitData);
        }

        return formationPitDataDic;
    }

    /// <summary>
    /// Runs every time the screen is shown; the selection is reset and the camera is frozen before
    /// the early return for returning screens.
    /// </summary>
    protected override void OnVisible()
    {
        base.OnVisible();
        lockShipProfile = null;
        curSelectShip = null;
        canClick = true;
        // Stops camera movement while the screen is open.
        CameraController.Instance.IsAllowMove = false;
        PlayDoTweenAnim();
        // Returning from a screen opened on top keeps the current state; only a fresh open
        // rebuilds the slots.
        if (IsReturn) return;
        isDraging = false;
        tempIndex = 1;
        if (curFormationBtnData != null)
        {
            Util.PlayStartOrBackAnimation(curFormationBtnData.Anim, "Label_item", true);
        }

        curFormationBtnData = null;
        SetInitState();
    }

    /// <summary>
    /// Stops 2D story audio when the screen hides, guarded by slot 1's bundle.
    /// </summary>
    protected override void OnDisVisible()
    {
        base.OnDisVisible();
        if (panelOneItemObjDataDic[1] != null)
        {
            Singleton<AudioManager>.Instance.Stop2DStory();
        }
    }

    /// <summary>
    /// Clears the cached lists, the slot bundles and the controller's pool cell data, removes the
    /// ArenaAction listener and unloads the three prefabs by name.
    /// </summary>
    protected override void OnUnLoad()
    {
        base.OnUnLoad();

        curWarshipGroupProfile.Clear();
        tempWarshipProfile.Clear();
        selectOrderList.Clear();
        unSelectOrderList.Clear();
        panelOneItemObjDataDic.Clear();
        controller.formationItemDataDic.Clear();
        loadShipModelDic.Clear();
        EventCenter.Instance.UnRegisterListener(EnumEventType.ArenaAction, FreshAction);
        AssetManager.Unload("kapai_button_item");
        AssetManager.Unload("FormationLeftBtn");
        AssetManager.Unload("teamUI");

        // Stops any card coroutines still running so they no longer touch widgets after unload.
        ClearCoroutine(timeDownList);
    }

    /// <summary>
    /// Stops each coroutine in the given list through CoroutineManager and then empties that list;
    /// the parameter shadows the field of the same name.
    /// </summary>
    private void ClearCoroutine(List<IEnumerator> timeDownList)
    {
        for (int i = 0; i < timeDownList.Count; i++)
        {
            CoroutineManager.Instance.StopCoroutine(timeDownList[i]);
        }

        timeDownList.Clear();
    }

    /// <summary>
    /// With six slots and a 0.005 second wait, the cards appear one after another over six waits;
    /// the same WaitForSeconds object is reused for each step.
    /// </summary>
    public IEnumerator PlayPanelOneItemAnim(Dictionary<int, ItemObjData> itemObjDic, WaitForSeconds wait)
    {
        // The dictionary is keyed 1..Count, so every slot is hidden first and then revealed one by
        // one with a short delay.
        for (int i = 1; i <= itemObjDic.Count; i++)
        {
            itemObjDic[i].itemObj.GetComponent<CanvasGroup>().alpha = 0;
        }

        for (int i = 1; i <= itemObjDic.Count; i++)
        {
            yield return wait;
            itemObjDic[i].itemObj.SetActive(true);
            itemObjDic[i].itemObj.transform.GetComponent<Animation>().Play("kapai_button_itemBig");
        }
    }

    /// <summary>
    /// Returns to the six-slot view with the right-hand buttons shown, then reloads the team and
    /// redraws it.
    /// </summary>
    public void SetInitState()
    {
        closeBtn.SetActive(true);
        bgGroup1.SetActive(true);
        bgGroup2.SetActive(false);
        ItemRightBtn.SetActive(false);
        RightBtn.SetActive(true);
        //初始化右边部分
        InitData();
        // InitData runs first so the slot animation and ShowCurrentFormationInfo read the fresh
        // server team.
        CoroutineManager.Instance.StartCoroutine(PlayPanelOneItemAnim(panelOneItemObjDataDic,
            StaticCoroutine.WaitForSecond(0.005f)));
        // ShowCurrentFormationInfo returns early unless the state is SelectedFormationInfo, so
        // this assignment must come before it.
        curFormationState = EnumFormationState.SelectedFormationInfo;
        ShowCurrentFormationInfo();
        // Recomputes the cost text from the reloaded team.
        ChangeAction(CurTeamDic);
        // Plays a voice line only when curSelectShip is set.
        PlayAddShipVoice();
        UpdatePeoplNum();
    }

    /// <summary>
    /// Resets both highlighted buttons to the normal look and points both fields back at button "0"
    /// without highlighting it.
    /// </summary>
    private void ResetTypeBtnHLColor()
    {
        if (curDisplayTypeBtn)
        {
            GetUIObject(curDisplayTypeBtn, "Btn").GetComponent<Image>().sprite = normalSprite;
            GetUIObject(curDisplayTypeBtn, "Text").GetComponent<Text>().color = typeNormalColor;
        }

        if (curSortTypeBtn)
        {
            GetUIObject(curSortTypeBtn, "Btn").GetComponent<Image>().sprite = normalSprite;
            GetUIObject(curSortTypeBtn, "Text").GetComponent<Text>().color = typeNormalColor;
        }

        curDisplayTypeBtn = GetUIObject(displayTypeBtnGroup.transform, "0").transform; //默认是按类型展示
        curSortTypeBtn = GetUIObject(rankBtnGroup.transform, "0").transform; //默认是综合排序
    }

    /// <summary>
    /// Opens the pool for the clicked slot; clicks that arrive while a drag is running are ignored.
    /// </summary>
    public void ItemBtnGoFormationClick(PointerEventData data)
    {
        if (isDraging)
        {
            return;
        }

        curSelectShip = null;
        // The button sits two levels under the slot object named "1".."6", so the parsed name
        // becomes the target slot.
        curSelectIndex = byte.Parse(data.pointerPress.transform.parent.parent.name);
        // The state must be FormationInfoPool before ShowFormationInfoPool runs, since
        // ItemBtnClick accepts picks only in this state.
        curFormationState = EnumFormationState.FormationInfoPool;
        bgGroup1.SetActive(false);
        bgGroup2.SetActive(true);
        ItemRightBtn.SetActive(true);
        RightBtn.SetActive(false);
        // Recycles the old pool cells before the pool is rebuilt and Init is called again.
        RecycleFormationInfo();
        ShowFormationInfoPool();
    }

    /// <summary>
    /// Captures the card and its slot, then lifts the card above the others; a second begin-drag
    /// while one drag is already running is ignored.
    /// </summary>
    private void ItemBeginDrag(PointerEventData data)
    {
        if (isDraging || isFreezeBtn)
        {
            return;
        }

        isDraging = true;
        // The dragged card's parent is the slot; it is remembered so the card can return there or
        // be swapped into it.
        curParentTrans = data.pointerDrag.transform.parent.parent;
        curDragParent = curParentTrans;
        curDragItemTrans = data.pointerDrag.transform.parent;
        curItemRectTrans = curDragItemTrans as RectTransform;
        // The GraphicRaycaster is added alongside the Canvas, because in Unity a nested Canvas
        // needs its own raycaster for its children to keep receiving pointer events.
        var graphicRacaster = curDragItemTrans.gameObject.GetComponent<GraphicRaycaster>();
        if (graphicRacaster == null)
        {
            graphicRacaster = curDragItemTrans.gameObject.AddComponent<GraphicRaycaster>();
        }

        var canvasComponent = curDragItemTrans.gameObject.GetComponent<Canvas>();
        if (canvasComponent == null)
        {
            canvasComponent = curDragItemTrans.gameObject.AddComponent<Canvas>();
        }

        // An overriding Canvas with sorting order 3 draws the dragged card above the other slots;
        // ItemEndDrag lowers it to 2.
        canvasComponent.overrideSorting = true;
        canvasComponent.sortingLayerName = "UI";
        canvasComponent.sortingOrder = 3;

        // Raycasts stop hitting the dragged card so the pointer can find the slot or card beneath
        // it.
        curDragItemTrans.GetComponent<CanvasGroup>().blocksRaycasts = false;
    }

    /// <summary>
    /// Moves the card with the pointer and swaps it with a card or slot it passes over.
    /// </summary>
    private void ItemDrayClick(PointerEventData eventData)
    {
        if (curDragItemTrans != eventData.pointerDrag.transform.parent)
        {
            return;
        }

        // When the pointer can't be projected onto the card's plane the card stays still, but the
        // swap check below still runs.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(curItemRectTrans,
            eventData.position, eventData.pressEventCamera, out globalMousePos))
        {
            // The card moves only horizontally, clamped between the screen positions of slot 1 and
            // slot 6.
            globalMousePos.y = eventData.pointerDrag.transform.parent.position.y;
            // The end slots are looked up on every drag event and give the horizontal range the
            // card can move in.
            var LeftTrans = GetUIObject("BGGroup1/1").transform;
            var RightTrans = GetUIObject("BGGroup1/6").transform;
            globalMousePos.x = Mathf.Clamp(globalMousePos.x, LeftTrans.position.x, RightTrans.position.x);

            curDragItemTrans.position = globalMousePos;
        }

        var target = eventData.pointerCurrentRaycast.gameObject;

        if (target == null)
        {
            return;
        }

        // Only the x distance matters, since the card's y is pinned to its slot row.
        float distance = curDragItemTrans.transform.position.x - target.transform.position.x;

        // A swap fires when the card's x is within 2.5 world units of the hovered object; isOpen
        // blocks further swaps until the reparent tween calls FinishCall.
        if (Mathf.Abs(distance) < 2.5 && curDragItemTrans != target.transform && !isOpen)
        {
            ChangeItemPos(eventData);
            isOpen = true;
        }
    }

    private bool isOpen = false;

    /// <summary>
    /// The raycast hit is a child of a card or slot, so its parent decides the case: a "Grid" slot,
    /// a card tagged "Item", or anything else, which sends the card back to its slot.
    /// </summary>
    private void ChangeItemPos(PointerEventData data)
    {
        var target = data.pointerCurrentRaycast.gameObject.transform.parent.gameObject;
        Debug.Log(target.name);
        if (target != null)
        {
            //位置进行交换

            if (target.tag == "Grid")
            {
                // These locals shadow the fields curFormationIndex and tempIndex; only the slot
                // numbers parsed from object names are used here.
                int curFormationIndex = int.Parse(curParentTrans.name); //更换之前的组名
                int tempIndex = int.Parse(target.transform.name); //更换之后更换之后的组名
                // In the "Grid" case the card is reparented under the hovered slot and the captain
                // styling is refreshed; neither CurTeamDic nor panelOneItemObjDataDic changes
                // here.
                SetParentAndPos(curDragItemTrans, target.transform);

                SetLader();
            }
            else if (target.tag == "Item")
            {
                int curFormationIndex = int.Parse(curParentTrans.name); //更换之前的组名
                // Only the card root named kapai_button_item counts; other Item-tagged objects end
                // the swap check.
                if (target.transform.name != "kapai_button_item")
                {
                    return;
                }

                int tempIndex = int.Parse(target.transform.parent.name); //更换之后更换之后的组名
                //先考虑交换位置是否拥有队伍
                if (CurTeamDic.ContainsKey(curFormationIndex))
                {
                    // The bundle swap keeps each key pointing at the widgets now under that slot,
                    // so later redraws fill the right card.
                    var temp = panelOneItemObjDataDic[curFormationIndex];
                    panelOneItemObjDataDic[curFormationIndex] = panelOneItemObjDataDic[tempIndex];
                    panelOneItemObjDataDic[tempIndex] = temp;
                    if (CurTeamDic.ContainsKey(tempIndex))
                    {
                        //交换前的数据
                        var curFormationWarshipProfile = CurTeamDic[curFormationIndex];
                        CurTeamDic[curFormationIndex] = CurTeamDic[tempIndex];
                        CurTeamDic[curFormationIndex].PvpPitNum = (byte) curFormationIndex;
                        CurTeamDic[tempIndex] = curFormationWarshipProfile;
                        CurTeamDic[tempIndex].PvpPitNum = (byte) tempIndex;
                    }
                    else
                    {
                        // Moving into an empty slot leaves the source slot empty.
                        CurTeamDic[tempIndex] = CurTeamDic[curFormationIndex];
                        CurTeamDic[tempIndex].PvpPitNum = (byte) tempIndex;
                        CurTeamDic.Remove(curFormationIndex);
                    }

                    // Marks the save as drag-driven so FormationSuccess keeps the slot view
                    // instead of rebuilding it.
                    isDragSendReq = true;
                }
                else
                {
                    // The dragged slot is empty here; if the target holds a unit it moves into the
                    // source slot, and if both are empty only the bundles swap, though a save is
                    // still flagged.
                    var temp = panelOneItemObjDataDic[curFormationIndex];
                    panelOneItemObjDataDic[curFormationIndex] = panelOneItemObjDataDic[tempIndex];
                    panelOneItemObjDataDic[tempIndex] = temp;
                    if (CurTeamDic.ContainsKey(tempIndex))
                    {
                        CurTeamDic[curFormationIndex] = CurTeamDic[tempIndex];
                        CurTeamDic[curFormationIndex].PvpPitNum = (byte) curFormationIndex;
                        CurTeamDic.Remove(tempIndex);
                    }
                    isDragSendReq = true;
                }

                // The hovered card moves into the dragged card's old slot, and that card's own
                // slot becomes the new home for the dragged one.
                curDragParent = target.transform.parent;

                // The hovered card is moved into the old slot, so the two cards trade places while
                // the dragged one is still held.
                SetParentAndPos(target.transform, curParentTrans);

                curParentTrans = curDragParent;
                SetLader();
            }
            else
            {
                // Any other hovered object returns the dragged card to the slot it currently
                // belongs to.
                SetParentAndPos(curDragItemTrans, curParentTrans);
            }
        }
        else
        {
            SetParentAndPos(curDragItemTrans, curParentTrans);
        }
    }

    /// <summary>
    /// Finishes the drag; the card's override Canvas stays in place at sorting order 2.
    /// </summary>
    private void ItemEndDrag(PointerEventData data)
    {
        if (curDragItemTrans != data.pointerDrag.transform.parent)
        {
            return;
        }

        isDraging = false;
        // Snaps the card into whichever slot it ended over, or its original slot if no swap
        // happened.
        SetParentAndPos(curDragItemTrans, curDragParent);
        // Raycasts hit the card again so it can be clicked or dragged next time.
        curDragItemTrans.GetComponent<CanvasGroup>().blocksRaycasts = true;
        var canvasComponent = curDragItemTrans.GetComponent<Canvas>();
        canvasComponent.sortingOrder = 2;
        if (isDragSendReq)
        {
            // The rebuilt list goes unused; curWarshipGroupProfile is sent instead.
            var warshipGroupProfile = GetCurTeam(CurTeamDic);
            SureFormationClick(curWarshipGroupProfile);
        }

        // Clearing the field frees the drag and end-drag guards for the next card.
        curDragItemTrans = null;
    }

    /// <summary>
    /// Bound to the remove card in each pool cell; removing a slot that is already empty still
    /// sends the unchanged team.
    /// </summary>
    private void RemoveBtnClick(PointerEventData data)
    {
        // curSelectIndex is the slot opened from the slot view; the remaining team is saved
        // straight away.
        CurTeamDic.Remove(curSelectIndex);
        var warshipGroupProfile = GetCurTeam(CurTeamDic);

        SureFormationClick(warshipGroupProfile);
    }

    /// <summary>
    /// Handles a unit pick in the pool; the first check that fails shows its tip and ends the pick
    /// without changing the team.
    /// </summary>
    public void ItemBtnClick(PointerEventData data)
    {
        if (curFormationState == EnumFormationState.FormationInfoPool)
        {
            var prefab = data.pointerPress;
            // The card's parent is the pool cell, named by its position in the list.
            int index = int.Parse(prefab.transform.parent.name);
            // Pool cards are named by their 1-based position in curWarshipGroupProfile.
            var shipProfile = curWarshipGroupProfile[index - 1];
            curSelectShip = null;
            bool isChoseOtherFormation =
                CheckOtherFormationChose(shipProfile.InstanceId, shipProfile.WarshipConfigID);
            bool inCurformation = CheckInCurFormation(shipProfile.InstanceId);
            bool isHaveSameType =
                CheckIsHaveSameTypeInCurFormation(curSelectIndex - 1, shipProfile.InstanceId,
                    shipProfile.WarshipConfigID);
            // Flags a unit bound to an arena other than the current tier.
            bool isArenaType = CheckAreanType(shipProfile.ArenaShip, CurHardNo);
            // Checked in order: same unit type in this team, unit used in another tier's team,
            // unit bound to a different arena. Only when none applies is the unit placed.
            if (isHaveSameType)
            {
                ShowSameTypeTip();
            }
            else if (isChoseOtherFormation)
            {
                ShowInOtherTip();
            }
            else if (isArenaType)
            {
                ShowInArenaOtherTip(shipProfile.ArenaShip);
            }
            else
            {
                // A unit already in the team is taken out of its old slot first, so placing it
                // moves it instead of duplicating it.
                if (inCurformation)
                {
                    RemoveSameWarship(shipProfile);
                }

                // The indexer replaces whatever unit already held the target slot.
                CurTeamDic[curSelectIndex] = shipProfile;
                CurTeamDic[curSelectIndex].PvpPitNum = curSelectIndex;
                var warshipGroupProfile = GetCurTeam(CurTeamDic);

                // The cost text is updated before the save is sent, so it shows the local team
                // even if the save then fails.
                ChangeAction(CurTeamDic);
                SureFormationClick(warshipGroupProfile);
            }
        }
    }

    /// <summary>
    /// Copies the team's values into a new list in dictionary enumeration order, which is not
    /// guaranteed to follow slot numbers; each profile's PvpPitNum carries its slot instead.
    /// </summary>
    public List<WarShipProfile> GetCurTeam(Dictionary<int, WarShipProfile> team)
    {
        var data = new List<WarShipProfile>();

        foreach (var item in team)
        {
            data.Add(item.Value);
        }

        return data;
    }

    /// <summary>
    /// Compares by reference and removes every slot that holds this exact profile object.
    /// </summary>
    private void RemoveSameWarship(WarShipProfile shipid)
    {
        for (int i = 1; i <= 6; i++)
        {
            if (CurTeamDic.ContainsKey(i))
            {
                if (CurTeamDic[i] == shipid)
                {
                    CurTeamDic.Remove(i);
                }
            }
        }
    }

    /// <summary>
    /// CurAction is the summed Cost of the team; the remaining MaxAction - CurAction turns red once
    /// it goes negative.
    /// </summary>
    private void ChangeAction(Dictionary<int, WarShipProfile> team)
    {
        int temp = 0;
        foreach (var item in team)
        {
            temp += item.Value.Cost;
        }

        CurAction = temp;
        var pitConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11014129);
        pitConfig.SetText(ActionText, MaxAction - CurAction);
        var pitConfig2 = DataCenter.Instance.GetConfigData<TranslationConfig>(11014130);
        pitConfig2.SetText(ActionMax, MaxAction);
        if (MaxAction - CurAction < 0)
        {
            ActionText.color = Color.red;
        }
        else
        {
            // Colour used for a remaining cost of zero or more.
            ActionText.color = new Color(1, 0.75f, 0.14f);
        }
    }

    /// <summary>
    /// Each rejection tip plays the same UI_Error voice event and then shows its own TextConfig
    /// text: 1040 for a duplicate type, 1810 for a unit used by another tier and 2060 for another
    /// arena.
    /// </summary>
    private void ShowSameTypeTip()
    {
        var textConfig = DataCenter.Instance.GetConfigData<TextConfig>(1040);
        string content = textConfig.text;
        var c = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Error", "Ingame_Ship", null);
        EventCenter.Instance.SendEvent(EnumEventType.OldVersionVoice, c, 0f);
        UIBase<ShowTipsUI>.Instance.ShowTips(content);
    }

    private void ShowInOtherTip()
    {
        var textConfig = DataCenter.Instance.GetConfigData<TextConfig>(1810);
        string content = textConfig.text;
        var c = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Error", "Ingame_Ship", null);
        EventCenter.Instance.SendEvent(EnumEventType.OldVersionVoice, c, 0f);
        UIBase<ShowTipsUI>.Instance.ShowTips(content);
    }


    /// <summary>
    /// The tip text is treated as a format string whose {0} receives the tier name of the unit's
    /// arena.
    /// </summary>
    private void ShowInArenaOtherTip(uint arenatype)
    {
        var textConfig = DataCenter.Instance.GetConfigData<TextConfig>(2060);
        string content = textConfig.text;
        var c = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Error", "Ingame_Ship", null);
        EventCenter.Instance.SendEvent(EnumEventType.OldVersionVoice, c, 0f);
        string str = string.Empty;
        // Fills the tier name into the tip text; an unknown arena id leaves the placeholder empty.
        switch (arenatype)
        {
            case 201:
                var pit = DataCenter.Instance.GetConfigData<TranslationConfig>(75175);
                if (pit != null)
                {
                    str = pit.text;
                }

                break;
            case 202:
                var novice = DataCenter.Instance.GetConfigData<TranslationConfig>(75184);
                if (novice != null)
                {
                    str = novice.text;
                }

                break;
            case 203:
                var boss = DataCenter.Instance.GetConfigData<TranslationConfig>(75193);
                if (boss != null)
                {
                    str = boss.text;
                }

                break;
        }

        // An unknown arena id formats {0} with an empty string.
        content = string.Format(content, str);
        UIBase<ShowTipsUI>.Instance.ShowTips(content);
    }


    /// <summary>
    /// Only re-enables clicks; the passed object is not used.
    /// </summary>
    private void PlayLeftBtnAnim(GameObject obj)
    {
        canClick = true;
    }

    /// <summary>
    /// Gates matchmaking: captain slot 1 filled, total cost within the tier cap, and cost within
    /// the joins the player has left.
    /// </summary>
    private void Start(PointerEventData data)
    {
        // The captain slot is checked first, then the cost cap, then remaining joins; the first
        // failing check shows its tip and stops.
        if (!CurTeamDic.ContainsKey(1))
        {
            UIBase<ShowTipsUI>.Instance.ShowTips(DataCenter.Instance.GetConfigData<TextConfig>(2057).text);
            return;
        }

        if (CurAction > MaxAction)
        {
            UIBase<ShowTipsUI>.Instance.ShowTips(DataCenter.Instance.GetConfigData<TextConfig>(2058).text);
            return;
        }

        // Example: with MaxAction 10, CurJionNum 6 and a team cost of 8, the cap check passes but
        // this one stops the match.
        if(CurAction>CurJionNum)
        {
            UIBase<ShowTipsUI>.Instance.ShowTips(DataCenter.Instance.GetConfigData<TranslationConfig>(51500).text);
            return;
        }

        var warship = GetCurTeam(CurTeamDic);

        // A unit with ArenaShip 0 is not bound to an arena, so a confirmation tip appears; its
        // right button goes on to matchmaking anyway.
        for (int i = 0; i < warship.Count; i++)
        {
            if (warship[i].ArenaShip == 0)
            {
                clickTips.SetActive(true);
                return;
            }
        }

        SendPiPei();
    }

    /// <summary>
    /// Closes the unbound-unit warning without matching.
    /// </summary>
    private void ColosTips(PointerEventData data)
    {
        clickTips.SetActive(false);
    }

    private void StartTips(PointerEventData data)
    {
        clickTips.SetActive(false);
        SendPiPei();
    }

    /// <summary>
    /// Sends the tier index, the last computed fight value, the arena id and the current team list;
    /// the 201..203 id fits in a byte.
    /// </summary>
    private void SendPiPei()
    {
        var warshipGroupProfile = GetCurTeam(CurTeamDic);
        controller.SendMatchReq((byte) CurHard, CurFightValue, (byte) CurHardNo, warshipGroupProfile);
    }

    /// <summary>
    /// In the SendServer state a close click does nothing, so the screen can't be left while a save
    /// is pending.
    /// </summary>
    private void CloseClick(PointerEventData data)
    {
        if (curFormationState == EnumFormationState.SelectedFormationInfo)
        {
            if (isDraging)
            {
                return;
            }

            // An empty team may close, but a team without a captain in slot 1 may not.
            if (CurTeamDic.Count > 0 && !CurTeamDic.ContainsKey(1))
            {
                UIBase<ShowTipsUI>.Instance.ShowTips(DataCenter.Instance.GetConfigData<TextConfig>(2057).text);
                return;
            }

            UIManager.Instance.Backward();
            // Also removed in OnUnLoad.
            EventCenter.Instance.UnRegisterListener(EnumEventType.ArenaAction, FreshAction);
        }
        else if (curFormationState == EnumFormationState.FormationInfoPool)
        {
            // Closing from the pool goes back to the slot view instead of leaving the screen.
            CancleFormationClick(data);
            ItemRightBtn.SetActive(false);
            RightBtn.SetActive(true);
        }
    }

    private void PlayDoTweenAnim()
    {
        // Rewinds and replays the tween so the fight value panel animates on every show.
        fightCapacityAnim.DOPlayBackwards();
        fightCapacityAnim.DOPlayForward();
    }

    /// <summary>
    /// Opens CharacterDetailsUI. Slot cards sit two levels below their slot and pool cards one
    /// level below their cell, so each view parses a different parent name.
    /// </summary>
    private void LongPressItemBtnClick(GameObject go)
    {
        if (isFreezeBtn || isDraging)
        {
            return;
        }

        int index = 0;
        WarShipProfile shipProfile = null;

        if (curFormationState == EnumFormationState.SelectedFormationInfo)
        {
            if (!int.TryParse(go.transform.parent.parent.name, out index))
            {
                UDebug.LogWarning("not a number~");
            }
        }
        else
        {
            if (!int.TryParse(go.transform.parent.name, out index))
            {
                UDebug.LogWarning("not a number~");
            }

            // Pool cards are 1-based positions in curWarshipGroupProfile; a name that doesn't
            // parse leaves index 0 and reads element -1.
            shipProfile = curWarshipGroupProfile[index - 1];
        }

        // In the slot view shipProfile is never assigned, so the details screen receives null.
        UIBase<CharacterDetailsUI>.Instance.CurShipProfile = shipProfile;
        UIManager.Instance.Forward(UIBase<CharacterDetailsUI>.Instance);
    }

    /// <summary>
    /// Opens the type dropdown; the arrow is flipped by a y scale of -1 and reset to one when the
    /// list closes.
    /// </summary>
    private void OpenDisplayTypeBtnClick(PointerEventData data)
    {
        displayTypeBtnGroup.SetActive(true);
        rankBtnGroup.SetActive(false);
        closeTypeBtn.SetActive(true);
        displayTypeArrowObj.transform.localScale = new Vector3(1, -1, 1);
    }

    private void OpenRankBtnClick(PointerEventData data)
    {
        displayTypeBtnGroup.SetActive(false);
        rankBtnGroup.SetActive(true);
        closeTypeBtn.SetActive(true);
        rankTypeArrowObj.transform.localScale = new Vector3(1, -1, 1);
    }

    /// <summary>
    /// Closes both dropdowns and unflips both arrows, whichever one was open.
    /// </summary>
    private void CloseTypeBtnClick(PointerEventData data)
    {
        displayTypeBtnGroup.SetActive(false);
        rankBtnGroup.SetActive(false);
        closeTypeBtn.SetActive(false);
        rankTypeArrowObj.transform.localScale = Vector3.one;
        displayTypeArrowObj.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Clicking the button that is already selected only closes the list; otherwise the highlight
    /// moves and the pool is rebuilt.
    /// </summary>
    private void ShipTypeBtnGroupClick(PointerEventData data)
    {
        displayTypeBtnGroup.SetActive(false);
        closeTypeBtn.SetActive(false);
        if (curDisplayTypeBtn == data.pointerPress.transform.parent)
        {
            return;
        }

        GetUIObject(curDisplayTypeBtn, "Btn").GetComponent<Image>().sprite = normalSprite;
        GetUIObject(curDisplayTypeBtn, "Text").GetComponent<Text>().color = typeNormalColor;
        curDisplayTypeBtn = data.pointerPress.transform.parent;
        GetUIObject(curDisplayTypeBtn, "Btn").GetComponent<Image>().sprite = hlSprite;
        GetUIObject(curDisplayTypeBtn, "Text").GetComponent<Text>().color = typeHLColor;

        // Both names are parsed again, so the pool always uses the current pair of filter and
        // sort.
        shipType = (ShipType) int.Parse(curDisplayTypeBtn.name);
        orderType = (CardOrderType) int.Parse(curSortTypeBtn.name);
        ShowShipTypeInPool(shipType, orderType);
    }

    /// <summary>
    /// Same flow as the type buttons, but it changes the sort order.
    /// </summary>
    private void RankTypeBtnGroupClick(PointerEventData data)
    {
        rankBtnGroup.SetActive(false);
        closeTypeBtn.SetActive(false);
        if (curSortTypeBtn == data.pointerPress.transform.parent)
        {
            return;
        }

        GetUIObject(curSortTypeBtn, "Btn").GetComponent<Image>().sprite = normalSprite;
        GetUIObject(curSortTypeBtn, "Text").GetComponent<Text>().color = typeNormalColor;
        curSortTypeBtn = data.pointerPress.transform.parent;
        GetUIObject(curSortTypeBtn, "Btn").GetComponent<Image>().sprite = hlSprite;
        GetUIObject(curSortTypeBtn, "Text").GetComponent<Text>().color = typeHLColor;

        shipType = (ShipType) int.Parse(curDisplayTypeBtn.name);
        orderType = (CardOrderType) int.Parse(curSortTypeBtn.name);
        ShowShipTypeInPool(shipType, orderType);
    }

    /// <summary>
    /// 确认编队
    /// </summary>
    /// <param name="selecedWarShipList"></param>
    public void SureFormationClick(List<WarShipProfile> selecedWarShipList)
    {
        //发送请求
        bool isSame = controller.CheckSamePit(selecedWarShipList);
        // The controller rejects a list that reuses a slot, and no request is sent then.
        if (isSame)
        {
            return;
        }

        // Set only after the slot check passes, so a rejected list leaves the state unchanged.
        curFormationState = EnumFormationState.SendServer;
        controller.SendWarShipTeamReq((byte) CurHardNo, selecedWarShipList);
    }

    /// <summary>
    /// Discards the pool view and reloads the saved team into the slot view.
    /// </summary>
    private void CancleFormationClick(PointerEventData data)
    {
        SetInitState();
    }

    /// <summary>
    /// A pool pick returns to the slot view with fresh data; a drag save only clears the drag flag,
    /// since the slots are already shown.
    /// </summary>
    public void FormationSuccess()
    {
        if (!isDragSendReq)
        {
            curFormationState = EnumFormationState.FormationInfoPool;
            SetInitState();
        }
        else
        {
            curFormationState = EnumFormationState.SelectedFormationInfo;
            isDragSendReq = false;
        }
    }

    /// <summary>
    /// After a failed pool pick the picker stays open and CurTeamDic keeps the local change until
    /// InitData next reloads it.
    /// </summary>
    public void FormationFailed()
    {
        if (isDragSendReq)
        {
            curFormationState = EnumFormationState.SelectedFormationInfo;
            isDragSendReq = false;
        }
        else
        {
            curFormationState = EnumFormationState.FormationInfoPool;
        }
    }

    /// <summary>
    /// Bound to the input mask; a tap hides it early even if the card animation is still running.
    /// </summary>
    private void ResetShipAnimState(PointerEventData data)
    {
        maskObj.SetActive(false);
    }

    /// <summary>
    /// 更新战力
    /// </summary>
    /// <param name="fightCapacityText"></param>
    /// <param name="curFightCapacity"></param>
    public void UpdateTonnageFightCampacity(Text fightCapacityText, float curFightCapacity)
    {
        var pitConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(78853);
        pitConfig.SetText(fightCapacityText, (int) curFightCapacity);
    }

    /// <summary>
    /// 编队池子初始化
    /// </summary>
    /// <param name="go"></param>
    /// <param name="dataIndex"></param>
    /// <param name="realIndex"></param>
    private void OnInitItemFormation(GameObject go, int dataIndex, int realIndex)
    {
        // The scroll view gives 0-based indices; the controller and the pool use 1-based ones.
        dataIndex++;
        realIndex++;
        controller.OnInitItemFormation(go, dataIndex, realIndex);
        PVPFormationTeamController.FormationItemData formationItem = controller.GetFormationItemData(realIndex);

        InitFormationInfoInPool(formationItem, dataIndex, realIndex);
    }

    /// <summary>
    /// Binds the remove and pick handlers on every cell the controller has created, then sets up
    /// and starts the entry animation.
    /// </summary>
    private void OnFirstInitItemFormation()
    {
        maskObj.SetActive(true);
        //编队池子
        for (int i = 1, dataCount = controller.FormationItemNum; i <= dataCount; i++)
        {
            var itemObj = controller.formationItemDataDic[i].itemObj;
            var lockObj = controller.formationItemDataDic[i].lockObj;

            PointerEventTrigger.Get(controller.formationItemDataDic[i].removeObj).onClick = RemoveBtnClick;
            PointerEventTrigger.Get(itemObj).onClick = ItemBtnClick;
        }

        // 18 cards fill the view; the last visible card's animation end removes the input mask,
        // and card 0 is the remove button.
        int line = uiWarpContent.maxPerLine * uiWarpContent.viewCount;

        if (curWarshipGroupProfile.Count >= line)
        {
            // Example: with 25 units the 18 visible cells are named 0..17, so the last card's
            // animation is on cell "17".
            maxName = (line - 1).ToString();
        }
        else
        {
            // With an empty pool this becomes "-1"; the Count >= 1 check below keeps it from being
            // looked up.
            maxName = (curWarshipGroupProfile.Count - 1).ToString();
        }

        if (curWarshipGroupProfile.Count >= 1)
        {
            var ani = GetUIObject(itemParent.transform, maxName + "/kapai_button_item")
                .GetComponent<AnimationCallUI>();
            // Cell 0 gets a different callback, which hides its card and shows the remove button
            // beside it.
            var aniTow = GetUIObject(itemParent.transform, 0 + "/kapai_button_item")
                .GetComponent<AnimationCallUI>();
            ani.onItemPlayAnimationComplete = PlayAnimationFinish;
            aniTow.onItemPlayAnimationComplete = PlayFirstItemAnimationFinish;
        }
        else
        {
            maskObj.SetActive(false);
        }

        // Started through CoroutineManager, so it keeps running independently of this UI object.
        CoroutineManager.Instance.StartCoroutine(ShowItemInfoPlayAnim());
    }


    private bool isPlayEnd = false;

    /// <summary>
    /// Example: with 5 units childCount is 5 and cells "0" to "5" animate 0.02 seconds apart; with
    /// 30 units childCount is 17 and cells "0" to "17" animate.
    /// </summary>
    private IEnumerator ShowItemInfoPlayAnim()
    {
        bPlayShipAni = true;
        int maxView = uiWarpContent.maxPerLine * uiWarpContent.viewCount;
        int childCount;

        if (maxView > curWarshipGroupProfile.Count)
        {
            childCount = curWarshipGroupProfile.Count;
        }
        else
        {
            // With a full view, the loop below covers indices 0..maxView-1; otherwise it also
            // covers the removal card at index 0, reaching Count+1 cells.
            childCount = maxView - 1;
        }

        for (int i = 1; i <= childCount + 1; i++)
        {
            var itemObj = GetUIObject(itemParent.transform, (i - 1).ToString());

            if (bPlayShipAni)
            {
                yield return StaticCoroutine.WaitForSecond(.02f);

                // Each cell is placed at its grid position before its card becomes visible.
                itemObj.transform.localPosition = uiWarpContent.getLocalPositionByIndex(i - 1);
                GetUIObject(itemObj.transform, "kapai_button_item").SetActive(true);
                GetUIObject(itemObj.transform, "kapai_button_item").GetComponent<Animation>()
                    .Play("kaipai_button_itemNew");
                GetUIObject(itemObj.transform, "remove").GetComponent<Animation>().Play("kaipai_button_itemNew");
            }
            else
            {
                //hide animation
                if (i == 1)
                {
                    GetUIObject(itemObj.transform, "remove").SetActive(true);
                    GetUIObject(itemObj.transform, "remove").GetComponent<CanvasGroup>().alpha = 1;
                }
                else
                {
                    GetUIObject(itemObj.transform, "kapai_button_item").SetActive(true);
                    GetUIObject(itemObj.transform, "kapai_button_item").GetComponent<CanvasGroup>().alpha = 1;
                }
            }
        }

        // When the animation is skipped, the mask is cleared and isPlayEnd set straight away.
        if (!bPlayShipAni)
        {
            PlayAnimationFinish(null);
        }
    }

    /// <summary>
    /// Fills one pool cell. Once isPlayEnd is set after the entry animation, cells filled while
    /// scrolling are made fully opaque at once.
    /// </summary>
    private void InitFormationInfoInPool(PVPFormationTeamController.FormationItemData data, int dataIndex,
        int realIndex)
    {
        if (isPlayEnd)
        {
            data.removeObj.GetComponent<CanvasGroup>().alpha = 1;
            data.canvasGroup.alpha = 1;
        }

        // Data index 1 is the remove card; units start at index 2, so dataIndex is lowered twice
        // to reach the 0-based list position.
        if (dataIndex == 1)
        {
            data.removeObj.SetActive(true);
            data.itemObj.SetActive(false);
            data.itemObj.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            return;
        }

        data.removeObj.SetActive(false);
        data.itemObj.SetActive(true);
        data.itemObj.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
        dataIndex--;

        //锁定状态
        var shipProfile = curWarshipGroupProfile[dataIndex - 1];

        var instanceId = shipProfile.InstanceId;
        // A config id of 0 stops here, leaving the cell's other widgets as they were.
        if (shipProfile.ConfigId == 0)
        {
            UDebug.LogWarning("init 存在提的==0");
            return;
        }

        //載具隱藏
        data.Nuji.SetActive(false);
        data.Qiangnuji.SetActive(false);
        data.Chaonuji.SetActive(false);
        // Arena ids 201..203 each show their own badge; 0 or other values show none.
        if (shipProfile.ArenaShip == 201)
        {
            data.Nuji.SetActive(true);
        }
        else if (shipProfile.ArenaShip == 202)
        {
            data.Qiangnuji.SetActive(true);
        }
        else if (shipProfile.ArenaShip == 203)
        {
            data.Chaonuji.SetActive(true);
        }

        // shipId is passed but the other-tier check compares only InstanceId.
        int shipId = shipProfile.WarshipConfigID;
        bool isChoseOtherFormation =
            CheckOtherFormationChose(instanceId, shipId);
        bool inCurformation = CheckInCurFormation(instanceId);

        // Units used by another tier's team are masked, and units already in this team are
        // highlighted.
        data.maskObj.SetActive(isChoseOtherFormation);
        data.hlObj.gameObject.SetActive(inCurformation);

        data.laderObj.SetActive(false);
        var curProfile = curWarshipGroupProfile[dataIndex - 1];

        var shipFigureConfig = DataCenter.Instance.GetConfigData<ShipFigureConfig>(curProfile.FigureID);
        data.shipIconImg.gameObject.SetActive(true);
        data.shadowImg.gameObject.SetActive(true);
        data.iconTypeImg.gameObject.SetActive(true);
        data.shipBGImg.gameObject.SetActive(true);
        data.lockObj.SetActive(true);
        // The lock icon is always shown, with openSprite for unlocked units and lockSprite for
        // locked ones.
        if (curProfile.LockState == false)
        {
            data.lockObj.GetComponent<Image>().sprite = openSprite;
        }
        else
        {
            data.lockObj.GetComponent<Image>().sprite = lockSprite;
        }

        Sprite shipIconSprite = AssetManager.LoadSpriteSync(curProfile.SkinIconMax);
        data.shipIconImg.sprite = shipIconSprite;
        data.shadowImg.sprite = shipIconSprite;
        CommonFunction.GetShipTypeIconNameByType(data.iconTypeImg, curProfile.Class);
        controller.GetShipBGSpriteNameByStarts(data.graientScript, curProfile.WarshipStar);
        data.shipBGImg.gameObject.SetActive(true);

        var nameconfig = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(78856);
        nameconfig.SetText(data.nameText, curProfile.UnitName);
        var levelconfig = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(78857);
        levelconfig.SetText(data.levelText, curProfile.Level);
        int teamNumID = UserManager.Instance.GetTeamNumByShipID(curProfile.InstanceId);
        data.formationNumParent.SetActive(false);

        // Six star objects per card; example: WarshipStar 4 turns on stars 0..3 and turns off 4
        // and 5.
        for (int i = 0; i < 6; i++)
        {
            if (i < curProfile.WarshipStar)
            {
                data.starsList[i].SetActive(true);
            }
            else
            {
                data.starsList[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Restyles all slots by position and writes each slot's number into chooseIndex through
    /// translation 78854.
    /// </summary>
    private void SetLader()
    {
        for (int i = 1; i <= panelOneItemObjDataDic.Count; i++)
        {
            // Slot 1 is always the captain slot, whatever unit it holds.
            if (i == 1)
            {
                panelOneItemObjDataDic[i].laderObj.SetActive(true);
                panelOneItemObjDataDic[i].chooseBg1.color = captainColor;
                panelOneItemObjDataDic[i].chooseBg2.color = captainColor;
                panelOneItemObjDataDic[i].chooseIndex.color = captainNumColor;
            }
            else
            {
                panelOneItemObjDataDic[i].laderObj.SetActive(false);
                panelOneItemObjDataDic[i].chooseBg1.color = normalColor;
                panelOneItemObjDataDic[i].chooseBg2.color = normalColor;
                panelOneItemObjDataDic[i].chooseIndex.color = normalNumColor;
            }

            var pitConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(78854);
            pitConfig.SetText(panelOneItemObjDataDic[i].chooseIndex, i);
        }
    }

    /// <summary>
    /// Unity's SetParent keeps the world position by default, so the tween is what slides the item
    /// to the slot's centre.
    /// </summary>
    private void SetParentAndPos(Transform item, Transform parent)
    {
        item.SetParent(parent);
        // A near-instant tween; its completion clears isOpen, which re-enables drag swaps.
        item.DOLocalMove(Vector3.zero, 0.01f).OnComplete(FinishCall);
    }

    private void FinishCall()
    {
        isOpen = false;
    }

    /// <summary>
    /// Completion callback of the last visible card; it lifts the input mask and lets later cells
    /// appear fully opaque.
    /// </summary>
    private void PlayAnimationFinish(GameObject go)
    {
        maskObj.SetActive(false);
        isPlayEnd = true;
    }

    /// <summary>
    /// Runs when cell 0's card animation ends: the card is hidden and the remove button beside it
    /// is shown.
    /// </summary>
    private void PlayFirstItemAnimationFinish(GameObject go)
    {
        go.SetActive(false);
        GetUIObject(go.transform.parent, "remove").SetActive(true);
    }

    /// <summary>
    /// The break leaves only the inner loop; the result is already true, so scanning the remaining
    /// formations cannot change it.
    /// </summary>
    private bool CheckOtherFormationChose(ulong instanceId, int shipId)
    {
        bool isChose = false;
        foreach (var item in PvpFormatinDic)
        {
            // Skips the current tier so its own members don't count as taken.
            if (item.Value.formationProfile != null &&
                item.Key != CurHardNo)
            {
                var warShipList = item.Value.formationProfile.WarshipGroup;
                for (int i = 0; i < warShipList.Count; i++)
                {
                    if (warShipList[i].InstanceId == instanceId)
                    {
                        isChose = true;
                        break;
                    }
                }
            }
        }

        return isChose;
    }

    /// <summary>
    /// 同一编队相同类型
    /// </summary>
    /// <param name="instanceId"></param>
    /// <param name="shipId"></param>
    /// <returns></returns>
    public bool CheckIsHaveSameTypeInCurFormation(int index, ulong instanceId, int shipId)
    {
        bool isChose = false;
        FormationProfile profile = UserManager.Instance.GetPvpFormationProfile((byte) CurHardNo);

        for (int i = 0; i < profile.WarshipGroup.Count; i++)
        {
            if (index < profile.WarshipGroup.Count)
            {
                if (profile.WarshipGroup[index].WarshId != shipId)
                {
                    if (tempWarshipProfile[i].WarshipConfigID == shipId)
                    {
                        isChose = true;
                        break;
                    }
                }
            }
            else
            {
                if (tempWarshipProfile[i].WarshipConfigID == shipId)
                {
                    isChose = true;
                    break;
                }
            }
        }

        return isChose;
    }

    /// <summary>
    /// Example: two different instances with the same WarshipConfigID return true; the same
    /// instance compared with itself returns false.
    /// </summary>
    private bool SamePitSameTypeInCurFormation(WarShipProfile curSelectProfile, WarShipProfile clickProfile)
    {
        bool isHaveSameType = false;
        if (curSelectProfile.InstanceId != clickProfile.InstanceId)
        {
            if (curSelectProfile.WarshipConfigID == clickProfile.WarshipConfigID)
            {
                isHaveSameType = true;
            }
        }

        return isHaveSameType;
    }

    /// <summary>
    /// 是否在该编队
    /// </summary>
    /// <param name="instanceId"></param>
    /// <returns></returns>
    public bool CheckInCurFormation(ulong instanceId)
    {
        bool isIn = false;
        var curProfile = UserManager.Instance.GetPvpFormationProfile((byte) CurHardNo);
        if (curProfile.WarshipGroup != null)
        {
            for (int i = 0; i < curProfile.WarshipGroup.Count; i++)
            {
                if (curProfile.WarshipGroup[i].InstanceId == instanceId)
                {
                    isIn = true;
                    break;
                }
            }
        }

        return isIn;
    }

    /// <summary>
    /// True when the unit is bound to an arena (non-zero) other than curhard; unbound units always
    /// pass.
    /// </summary>
    public bool CheckAreanType(uint arenaType, int curhard)
    {
        if (arenaType != curhard)
        {
            if (arenaType > 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 加载编队展示的数据
    /// </summary>
    private void ShowFormationInfoPool()
    {
        displayTypeBtnGroup.SetActive(false);
        rankBtnGroup.SetActive(false);

        displayTypeArrowObj.transform.localScale = Vector3.one;
        rankTypeArrowObj.transform.localScale = Vector3.one;

        // tempWarshipProfile keeps the unfiltered pool, so changing filters always starts from the
        // full list rather than the last filtered result.
        tempWarshipProfile.Clear();
        for (int i = 0; i < curWarshipGroupProfile.Count; i++)
        {
            tempWarshipProfile.Add(curWarshipGroupProfile[i]);
        }

        shipType = (ShipType) int.Parse(curDisplayTypeBtn.name);
        orderType = (CardOrderType) int.Parse(curSortTypeBtn.name);
        ShowShipTypeInPool(shipType, orderType);
    }

    /// <summary>
    /// 根据选中的类型比如按类型还是综合 ，这里是按类型班型展示，然后再选择综合排序
    /// </summary>
    /// <param name="shipType"></param>
    /// <param name="sortType"></param>
    private void ShowShipTypeInPool(ShipType shipType, CardOrderType sortType)
    {
        controller.GetShipTypeText(shipType, displayNameText);
        controller.GetOrderTypeText(sortType)?.SetText(rankNameText);

        // The controller's no-formation list is built from the same snapshot and supplies the
        // units placed after the selected ones.
        var noFormation = controller.GetNoFormationList(tempWarshipProfile);

        var noFormationByDisplay = CommonFunction.GetShipProfileByDisplayType(tempWarshipProfile, shipType);
        selectOrderList.Clear();

        for (int i = 0; i < noFormationByDisplay.Count; i++)
        {
            selectOrderList.Add(noFormationByDisplay[i]);
        }

        var curFormation = CommonFunction.GetShipProfileByDisplayType(noFormation, shipType);
        unSelectOrderList.Clear();
        for (int i = 0; i < curFormation.Count; i++)
        {
            unSelectOrderList.Add(curFormation[i]);
        }

        // Units in the team are sorted first, then the rest; config id 0 entries and DogShip units
        // are left out.
        CommonFunction.GetShipProfileByOrderType(selectOrderList, sortType, false);
        CommonFunction.GetShipProfileByOrderType(unSelectOrderList, sortType, false);

        curWarshipGroupProfile.Clear();

        for (int i = 0; i < selectOrderList.Count; i++)
        {
            if (selectOrderList[i].ConfigId != 0)
            {
                curWarshipGroupProfile.Add(selectOrderList[i]);
            }
        }

        for (int i = 0; i < unSelectOrderList.Count; i++)
        {
            if (unSelectOrderList[i].ConfigId != 0)
            {
                curWarshipGroupProfile.Add(unSelectOrderList[i]);
            }
        }

        // A final pass drops DogShip units and builds a new list, so curWarshipGroupProfile now
        // refers to a list separate from the one cleared above.
        var returnData = new List<WarShipProfile>();
        for (int i = 0; i < curWarshipGroupProfile.Count; i++)
        {
            if (curWarshipGroupProfile[i].ConfigId != 0)
            {
                if (curWarshipGroupProfile[i].Class != ShipType.DogShip)
                {
                    returnData.Add(curWarshipGroupProfile[i]);
                }
            }
        }

        curWarshipGroupProfile = returnData;
        DelayShowItem();
    }

    /// <summary>
    /// Shows the pool count against the slot cap from SlotInfo.shipCap and resets isPlayEnd so new
    /// cells wait for the entry animation.
    /// </summary>
    private void DelayShowItem()
    {
        var pitConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(78855);
        pitConfig.SetText(pitNumText, curWarshipGroupProfile.Count, UserManager.Instance.SlotInfo.shipCap);
        isPlayEnd = false;
        RecycleFormationInfo();
        // One extra cell for the remove card at data index 1.
        uiWarpContent.Init(curWarshipGroupProfile.Count + 1);
    }

    /// <summary>
    /// Redraws the six slots from CurTeamDic and recomputes the fight value and join count; outside
    /// the slot view it does nothing.
    /// </summary>
    public void ShowCurrentFormationInfo()
    {
        if (curFormationState != EnumFormationState.SelectedFormationInfo)
        {
            return;
        }

        curWarshipGroupProfile = GetCurTeam(CurTeamDic);
        // Also stored in CurFightValue, which is sent with the match request.
        float tempCurFightCapacity = GetFightCapacity(curWarshipGroupProfile);
        CurFightValue = tempCurFightCapacity;
        UpdateTonnageFightCampacity(fightCapacityText, tempCurFightCapacity);
        var pitConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(78842);
        pitConfig.SetText(Suipian, CurJionNum, CurAlllAction);
        // Old card coroutines are stopped before the slots are filled again, so none keeps writing
        // to a reused card.
        ClearCoroutine(timeDownList);
        InitPanelItemObjData(panelOneItemObjDataDic, CurTeamDic, false, openSprite, lockSprite, timeDownList);
    }


    protected override void OnUpdate()
    {
        base.OnUpdate();
    }

    /// <summary>
    /// Sums GetFightingCapacity as an int; an empty list gives 0, and the parameter shadows the
    /// field of the same name.
    /// </summary>
    public int GetFightCapacity(List<WarShipProfile> curWarshipGroupProfile)
    {
        var fightCapacity = 0;
        for (int i = 0; i < curWarshipGroupProfile.Count; ++i)
        {
            fightCapacity += curWarshipGroupProfile[i].GetFightingCapacity();
        }

        return fightCapacity;
    }

    private void RecycleFormationInfo()
    {
        uiWarpContent.Recycle();
    }

    #region 编队队伍

    /// <summary>
    /// Collects each slot card's widgets by fixed child paths into an ItemObjData; a missing path
    /// fails during the lookup.
    /// </summary>
    public Dictionary<int, ItemObjData> AddItemTopanelOneItemObjDataDic(Dictionary<int, ItemObjData> panelOneItemObjDataDic, Transform parent)
    {
        panelOneItemObjDataDic.Clear();

        for (int i = 1; i <= 6; i++)
        {
            var tempParent = GetUIObject(parent, i.ToString()).transform;
            // The slot object is found by this name and then given the same name again.
            tempParent.name = i.ToString();
            ItemObjData itemObjData = new ItemObjData();
            itemObjData.itemObj = GetUIObject(tempParent, "kapai_button_item");
            itemObjData.starParent = GetUIObject(tempParent, "kapai_button_item/StarGroup");
            itemObjData.shipIconImg = GetUIObject(tempParent, "kapai_button_item/shipImg").GetComponent<Image>();
            itemObjData.iconTypeImg = GetUIObject(tempParent, "kapai_button_item/TypeImg").GetComponent<Image>();
            itemObjData.normalShip = GetUIObject(tempParent, "kapai_button_item/yuan/ship_normal");
            itemObjData.emptyShip = GetUIObject(tempParent, "kapai_button_item/yuan/empty");
            itemObjData.emptyAdd = GetUIObject(tempParent, "kapai_button_item/empty_add");
            itemObjData.fightText = GetUIObject(tempParent, "kapai_button_item/zhanli_bg/Text").GetComponent<Text>();
            itemObjData.nameText = GetUIObject(tempParent, "kapai_button_item/Name_bg/NameText").GetComponent<Text>();
            itemObjData.expeObj = GetUIObject(tempParent, "kapai_button_item/Expe");
            itemObjData.levelParent = GetUIObject(tempParent, "kapai_button_item/LevelText/");
            itemObjData.levelText =
                GetUIObject(itemObjData.levelParent.transform, "LevelText").GetComponent<Text>();
            itemObjData.lockObj = GetUIObject(tempParent, "kapai_button_item/LockImg");
            itemObjData.maskObj = GetUIObject(tempParent, "kapai_button_item/MaskImg");
            itemObjData.shadowImg =
                GetUIObject(tempParent, "kapai_button_item/ShadowImg").GetComponent<Image>();
            itemObjData.shipBGImg = GetUIObject(tempParent, "kapai_button_item/BG").GetComponent<Image>();
            itemObjData.Button = GetUIObject(tempParent, "kapai_button_item/Button");
            itemObjData.laderObj = GetUIObject(tempParent, "kapai_button_item/LeaderImg");
            itemObjData.chooseBg1 =
                GetUIObject(tempParent, "kapai_button_item/zhenxing/01").GetComponent<Image>();
            itemObjData.chooseBg2 =
                GetUIObject(tempParent, "kapai_button_item/zhenxing/02").GetComponent<Image>();
            itemObjData.chooseIndex = GetUIObject(tempParent, "kapai_button_item/zhenxing/Text")
                .GetComponent<Text>();
            itemObjData.graientScript = GetUIObject(tempParent, "kapai_button_item/BG").GetComponent<Image>();
            itemObjData.canvasGroup = itemObjData.itemObj.GetComponent<CanvasGroup>();
            itemObjData.repairIngObj = GetUIObject(tempParent, "kapai_button_item/repair");
            itemObjData.repairIngText =
                GetUIObject(tempParent, "kapai_button_item/repair/info/Txt").GetComponent<Text>();
            itemObjData.repairTimeText =
                GetUIObject(tempParent, "kapai_button_item/repair/Time").GetComponent<Text>();
            itemObjData.iconRepairImg =
                GetUIObject(tempParent, "kapai_button_item/repair/icon").GetComponent<Image>();

            itemObjData.repairAnim = GetUIObject(tempParent, "kapai_button_item/repair/iconRepair");
            itemObjData.repairAnim.SetActive(false);

            itemObjData.taskAnim = GetUIObject(tempParent, "kapai_button_item/repair/iconTask");
            itemObjData.taskAnim.SetActive(false);


            itemObjData.cantFight = GetUIObject(tempParent, "kapai_button_item/CantFight");
            itemObjData.enduranceObj = GetUIObject(tempParent, "kapai_button_item/NaiJiu");
            itemObjData.enduranceText1 =
                GetUIObject(itemObjData.enduranceObj.transform, "Text").GetComponent<Text>();
            itemObjData.enduranceMaskImg =
                GetUIObject(itemObjData.enduranceObj.transform, "blood").GetComponent<Image>();
            itemObjData.enduranceText2 =
                GetUIObject(itemObjData.enduranceObj.transform, "Text (1)").GetComponent<Text>();
            itemObjData.frameBG = GetUIObject(tempParent, "kapai_button_item/FrameBG");
            itemObjData.energy =
                GetUIObject(tempParent, "kapai_button_item/yuan/energy/strip").GetComponent<Image>();
            itemObjData.pt = GetUIObject(tempParent, "kapai_button_item/ptbg/pt").GetComponent<Text>();
            itemObjData.action = GetUIObject(tempParent, "kapai_button_item/action");
            itemObjData.actionText =
                GetUIObject(tempParent, "kapai_button_item/action/num").GetComponent<Text>();
            itemObjData.buffInfo = GetUIObject(tempParent, "kapai_button_item/yuan/info");
            itemObjData.repairText =
                GetUIObject(tempParent, "kapai_button_item/yuan/info/txt").GetComponent<Text>();
            itemObjData.repairTime =
                GetUIObject(tempParent, "kapai_button_item/yuan/info/time").GetComponent<Text>();
            itemObjData.txtEnergy =
                GetUIObject(tempParent, "kapai_button_item/yuan/info/txtEnergy").GetComponent<Text>();
            // Info text rows are named txt1 to txt4, each with a "num" child.
            for (int j = 1; j < 5; j++)
            {
                itemObjData.txt.Add(GetUIObject(tempParent, "kapai_button_item/yuan/info/txt" + j)
                    .GetComponent<Text>());
                itemObjData.txtNum.Add(GetUIObject(tempParent, "kapai_button_item/yuan/info/txt" + j + "/num")
                    .GetComponent<Text>());
            }

            for (int j = 1; j <= 6; j++)
            {
                itemObjData.starsList.Add(GetUIObject(itemObjData.starParent.transform, "star" + j));
            }

            // Ammo and oil widgets are collected only when the parent's parent is named
            // BattleFormationUI; ResetItemObjData touches them only when isBattleFormationUI is
            // true.
            if (parent.parent.name == "BattleFormationUI")
            {
                itemObjData.ammoImg =
                    GetUIObject(itemObjData.itemObj.transform, "DanYao/blood").GetComponent<Image>();
                itemObjData.ammoText =
                    GetUIObject(itemObjData.itemObj.transform, "DanYao/Text").GetComponent<Text>();
                itemObjData.ammoText2 =
                    GetUIObject(itemObjData.itemObj.transform, "DanYao/Text (1)").GetComponent<Text>();
                itemObjData.oilImg =
                    GetUIObject(itemObjData.itemObj.transform, "Ranyou/blood").GetComponent<Image>();
                itemObjData.oilText =
                    GetUIObject(itemObjData.itemObj.transform, "Ranyou/Text").GetComponent<Text>();
                itemObjData.oilText2 =
                    GetUIObject(itemObjData.itemObj.transform, "Ranyou/Text (1)").GetComponent<Text>();
            }

            itemObjData.normalImg = GetUIObject(itemObjData.normalShip.transform, "sea/ship")
                .GetComponent<RawImage>();
            itemObjData.add = GetUIObject(itemObjData.emptyAdd.transform, "add");
            itemObjData.lianjie = GetUIObject(itemObjData.emptyAdd.transform, "lianjie");
            panelOneItemObjDataDic.Add(i, itemObjData);
        }

        return panelOneItemObjDataDic;
    }

    /// <summary>
    /// Sends a voice line attached to slot 1's card when the selected unit's figure has a non-zero
    /// arrayText.
    /// </summary>
    private void PlayAddShipVoice()
    {
        if (curSelectShip != null)
        {
            var profile = curSelectShip;
            var shipConfig = DataCenter.Instance.GetConfigData<ShipFigureConfig>(profile.FigureID);
            if (panelOneItemObjDataDic[1] != null)
            {
                if (shipConfig.arrayText != 0)
                {
                    var b = LineVoiceInfo.Instance.GetLineVoiceInfo(shipConfig.arrayText,
                        panelOneItemObjDataDic[1].itemObj, false, false);
                    EventCenter.Instance.SendEvent(EnumEventType.PlayVoiceLines, b, 0f);
                }
            }
        }
    }

    /// <summary>
    /// 编队
    /// </summary>
    /// <param name="warshipLsit"></param>
    public void InitPanelItemObjData(Dictionary<int, ItemObjData> panelOneItemObjDataDic,
        Dictionary<int, WarShipProfile> warshipLsit, bool isBattleFormationUI, Sprite openSprite, Sprite lockSprite,
        List<IEnumerator> timeDownList)
    {
        for (int i = 1; i <= panelOneItemObjDataDic.Count; i++)
        {
            if (warshipLsit.ContainsKey(i))
            {
                InitFormationInfo(panelOneItemObjDataDic[i], warshipLsit[i], isBattleFormationUI, openSprite,
                    lockSprite, timeDownList);
            }
            else
            {
                ResetItemObjData(panelOneItemObjDataDic[i], isBattleFormationUI);
            }
        }

        SetLader();
    }

    /// <summary>
    /// Clears texts and hides every unit widget, showing the empty and add markers instead.
    /// </summary>
    private void ResetItemObjData(ItemObjData data, bool isBattleFormationUI)
    {
        data.nameText.text = string.Empty;
        data.levelText.text = string.Empty;
        data.fightText.text = string.Empty;
        data.emptyAdd.SetActive(true);
        data.emptyShip.SetActive(true);
        data.repairIngObj.SetActive(false);
        data.cantFight.SetActive(false);
        data.buffInfo.SetActive(false);
        data.frameBG.SetActive(false);
        data.shipIconImg.gameObject.SetActive(false);
        data.shadowImg.gameObject.SetActive(false);
        data.iconTypeImg.gameObject.SetActive(false);
        data.starParent.SetActive(false);
        data.levelParent.SetActive(false);
        data.enduranceObj.SetActive(false);
        data.lockObj.SetActive(false);
        data.shipBGImg.gameObject.SetActive(false);
        data.expeObj.gameObject.SetActive(false);
        data.normalImg.gameObject.SetActive(false);
        data.pt.gameObject.SetActive(false);
        data.action.SetActive(false);

        if (isBattleFormationUI)
        {
            data.oilImg.transform.parent.gameObject.SetActive(false);
            data.ammoImg.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows or hides the unit widgets of a card together.
    /// </summary>
    private void SetItemObjState(ItemObjData data, bool isActive)
    {
        data.shipIconImg.gameObject.SetActive(isActive);
        data.shadowImg.gameObject.SetActive(isActive);
        data.iconTypeImg.gameObject.SetActive(isActive);
        data.shipBGImg.gameObject.SetActive(isActive);
        data.normalShip.SetActive(isActive);
        data.lockObj.SetActive(isActive);
        data.starParent.SetActive(isActive);
        data.levelParent.SetActive(isActive);
        data.normalImg.gameObject.SetActive(isActive);
        data.action.SetActive(isActive);
        data.pt.gameObject.SetActive(isActive);
        data.enduranceObj.SetActive(isActive);
        data.frameBG.SetActive(isActive);
    }

    /// <summary>
    /// Fills a slot card. SetItemObjState turns every unit widget on first, and the lock icon is
    /// hidden again straight after.
    /// </summary>
    private void InitFormationInfo(ItemObjData data, WarShipProfile shipProfile, bool isBattleFormationUI,
        Sprite openSprite, Sprite lockSprite, List<IEnumerator> timeDownList)
    {
        var shipFigureConfig = DataCenter.Instance.GetConfigData<ShipFigureConfig>(shipProfile.FigureID);

        SetItemObjState(data, true);
        data.emptyAdd.SetActive(false);
        data.emptyShip.SetActive(false);

        Sprite shipIconSprite = AssetManager.LoadSpriteSync(shipProfile.SkinIconMax);
        data.normalImg.texture = AssetManager.LoadTextureSync(shipFigureConfig.modelMinIcon);
        data.shipIconImg.sprite = shipIconSprite;
        data.shadowImg.sprite = shipIconSprite;
        CommonFunction.GetShipTypeIconNameByType(data.iconTypeImg, shipProfile.Class);
        data.lockObj.SetActive(false);
        // The background is hidden while its sprite is chosen by star count and shown again
        // afterwards.
        data.shipBGImg.gameObject.SetActive(false);
        controller.GetShipBGSpriteNameByStarts(data.graientScript, shipProfile.WarshipStar);
        data.shipBGImg.gameObject.SetActive(true);

        var nameconfig = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(78858);
        nameconfig.SetText(data.nameText, shipProfile.UnitName);
        var levelconfig = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(78859);
        levelconfig.SetText(data.levelText, shipProfile.Level);

        // The leader icon follows PvpPitNum; SetLader runs afterwards and sets it by slot position
        // anyway.
        if (shipProfile.PvpPitNum == 1)
        {
            data.laderObj.SetActive(true);
        }
        else
        {
            data.laderObj.SetActive(false);
        }

        for (int i = 0; i < 6; i++)
        {
            if (i < shipProfile.WarshipStar)
            {
                data.starsList[i].SetActive(true);
            }
            else
            {
                data.starsList[i].SetActive(false);
            }
        }

        var actionconfig = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(78860);
        // The cost badge reads the WarshipConfig cost for WarshId, not the profile's Cost field
        // used by ChangeAction.
        actionconfig.SetText(data.actionText,
            DataCenter.Instance.GetConfigData<Game.Config.WarshipConfig>(shipProfile.WarshId).cost);
        // Units on the season's bonus list show a badge; example: a bonus of 0.15 is shown as 15.
        if (controller.GetAddRoleShipId(UserManager.Instance.Arenadata.AremaInfo.seasonid).Contains(shipProfile.WarshId))
        {
            data.pt.transform.parent.gameObject.SetActive(true);
            var nameconfig1 = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(78861);
            nameconfig1.SetText(data.pt, controller.GetAddRoleShipId(UserManager.Instance.Arenadata.AremaInfo.seasonid, shipProfile.WarshId) * 100f);
        }
        else
        {
            data.pt.transform.parent.gameObject.SetActive(false);
        }

        data.pt.GetComponent<DOTweenAnimation>().enabled = false;
        data.pt.GetComponent<DOTweenAnimation>().enabled = true;

        var infoconfig = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(78862);
        infoconfig.SetText(data.fightText, shipProfile.GetFightingCapacity());
        // Gives NaN or infinity when MaxHp is 0.
        float bloodValue = 1.0f * shipProfile.CurrentHp / shipProfile.MaxHp;

        var bloodconfig = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(78863);
        bloodconfig.SetText(data.enduranceText1, shipProfile.CurrentHp);
        var bloodconfig1 = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(78864);
        bloodconfig1.SetText(data.enduranceText2, shipProfile.MaxHp);
        data.enduranceMaskImg.fillAmount = bloodValue;

        // Loaded here so RepairTimeDown can compare the health ratio later.
        bloodConfig = DataCenter.Instance.GetConfigData<ConstConfig>("ConstHumanLifeLine");
    }
    
    /// <summary>
    /// Rereads RepairTime each second and updates the time text, so it ends only once something
    /// else lowers RepairTime; it then waits 1.5 seconds, shows zero and sets the card state from
    /// the health ratio.
    /// </summary>
    private IEnumerator RepairTimeDown(WarShipProfile shipProfile, ItemObjData data)
    {
        var nameconfig = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(78865);
        if (shipProfile.RepairTime > 0)
        {
            while (shipProfile.RepairTime > 0)
            {
                nameconfig.SetText(data.repairTimeText, CommonFunction.GetTimeByFormat(shipProfile.RepairTime));
                yield return StaticCoroutine.WaitForSecond(1.0f);
            }
        }

        yield return StaticCoroutine.WaitForSecond(1.5f);
        nameconfig.SetText(data.repairTimeText, CommonFunction.GetTimeByFormat(0L));
        float bloodValue = 1.0f * shipProfile.CurrentHp / shipProfile.MaxHp;
        // Low health is the ratio below ConstHumanLifeLine read as a percent; for example, 30
        // means below 0.30. bloodConfig is set only by InitFormationInfo.
        data.SetState(shipProfile.CurrentSelfState, (bloodValue < bloodConfig.value * 0.01f), bloodValue == 0);
    }

    /// <summary>
    /// Waits while ExpeditionTime stays positive, then after 1.5 seconds shows a zero time.
    /// </summary>
    private IEnumerator ExpeditionTimeDown(WarShipProfile shipProfile, ItemObjData data)
    {
        var nameconfig = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(78865);
        if (shipProfile.ExpeditionTime > 0)
        {
            while (shipProfile.ExpeditionTime > 0)
            {
                // Loops while ExpeditionTime is positive but shows RepairTime, so the shown text
                // and the loop use different counters.
                nameconfig.SetText(data.repairTimeText, CommonFunction.GetTimeByFormat(shipProfile.RepairTime));
                yield return StaticCoroutine.WaitForSecond(1.0f);
            }
        }

        yield return StaticCoroutine.WaitForSecond(1.5f);
        nameconfig.SetText(data.repairTimeText, CommonFunction.GetTimeByFormat(0L));
        data.repairTimeText.text = CommonFunction.GetTimeByFormat(0L);
    }

    /// <summary>
    /// Waits one second at a time while energy is below its maximum and EnergyRestoreTime is
    /// positive; it updates no widget.
    /// </summary>
    private IEnumerator AutoTimeDown(WarShipProfile shipProfile, ItemObjData data)
    {
        if (shipProfile.CurrentEnergy < shipProfile.MaxEnergy)
        {
            while (shipProfile.EnergyRestoreTime > 0)
            {
                yield return StaticCoroutine.WaitForSecond(1.0f);
            }
        }
    }
    #endregion
}
