/*
 * Runs the formation editing screen: a column of formation buttons, six slot cards for the chosen
 * formation, and a scrolling ship pool for filling one slot. OnLoad resolves UI objects and wires
 * callbacks once. OnVisible calls SetInitState, which reloads formations from UserManager into
 * formationDataDic and fills the six pits of formationPitDataDic through ShowCurrentFormationInfo.
 * Clicking a card opens the pool, and a pool click edits the pits and the index-parallel lists
 * tempWarshipProfile and selecedWarShipList before SureFormationClick sends them through the
 * controller. Dragging cards swaps entries in panelOneItemObjDataDic and formationPitDataDic
 * together and sends once when the drag ends. curFormationState gates input between these paths
 * until FormationSuccess or FormationFailed resets it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Game.Config;
using Game.UI;
using System;
using DG.Tweening;
using Game.Event;
using Manager;
using Spine.Unity;
using System.Linq;



public class FormationTeamUI : UIBase<FormationTeamUI>
{
    #region Property
    /// <summary>
    /// Guide flag. While it is true, card clicks and long presses return early, and ItemEndDrag
    /// reports the drop through FormationGuideEnd. OnVisible clears it unless the screen is shown
    /// as a return.
    /// </summary>
    public bool IsGuiding
    {
        set
        {
            isGuiding = value;
        }
        get
        {
            return isGuiding;
        }
    }

    /// <summary>
    /// Any assignment sets the flag to true, whatever value is given. InitHLData clears it.
    /// </summary>
    public bool RestartLogin { set
        {
            restartLogin = true;
        }
    }

    /// <summary>
    /// ComponentName and ComponentPath both return the class name string; ComponentType reports the
    /// Camp UI type.
    /// </summary>
    public override string ComponentName
    {
        get
        {
            return "FormationTeamUI";
        }
    }

    protected override string ComponentPath
    {
        get
        {
            return "FormationTeamUI";
        }
    }

    public override EnumUIType ComponentType
    {
        get
        {
            return EnumUIType.Camp;
        }
    }

    /// <summary>
    /// Each Font_ property fetches its TranslationConfig by id on first read and caches it in the
    /// matching font_ field until OnUnLoad nulls it. This one formats the current and max plane
    /// counts on slot cards.
    /// </summary>
    public TranslationConfig Font_PlaneNum
    {
        get
        {
            if (font_PlaneNum == null)
            {
                font_PlaneNum = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11012104);
            }
            return font_PlaneNum;
        }
    }

    /// <summary>
    /// 舰队数量的字体
    /// </summary>
    public TranslationConfig Font_ShipNum
    {
        // Used by DelayShowItem to write the pool count next to the ship cap into pitNumText.
        get
        {
            if (font_ShipNum == null)
            {
                font_ShipNum = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11012175);
            }
            return font_ShipNum;
        }
    }
    /// <summary>
    /// 舰队战斗力字体
    /// </summary>
    public TranslationConfig Font_FightCapacityNum
    {
        // UpdateTonnageFightCampacity passes the fleet fight capacity through this config after
        // truncating it to an int.
        get
        {
            if (font_FightCapacityNum == null)
            {
                font_FightCapacityNum = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11012151);
            }
            return font_FightCapacityNum;
        }
    }
    /// <summary>
    /// 等级的字体
    /// </summary>
    public TranslationConfig Font_LevelText
    {
        // Writes each slot card's level; ResetItemObjData writes an empty string through it for
        // empty slots.
        get
        {
            if (font_LevelText == null)
            {
                font_LevelText = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11012112);
            }
            return font_LevelText;
        }
    }
    /// <summary>
    /// 船的名字
    /// </summary>
    public TranslationConfig Font_ShipNameText
    {
        // Writes the ship name on slot cards, or an empty string when the slot is empty.
        get
        {
            if (font_ShipNameText == null)
            {
                font_ShipNameText = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11012144);
            }
            return font_ShipNameText;
        }
    }
    /// <summary>
    /// SetLader writes the slot number 1..6 into each card's chooseIndex text through this config.
    /// </summary>
    public TranslationConfig Font_FormationZhengxinNum
    {
        get
        {
            if (font_FormationZhengxinNum == null)
            {
                font_FormationZhengxinNum = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11012145);
            }
            return font_FormationZhengxinNum;
        }
    }
    /// <summary>
    ///耐久
    /// </summary>
    public TranslationConfig Font_NaiJiuNum
    {
        // Formats durability on slot cards, and on the battle screen also the ammo and oil values.
        get
        {
            if (font_NaiJiuNum == null)
            {
                font_NaiJiuNum = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11012111);
            }
            return font_NaiJiuNum;
        }
    }

    /// <summary>
    /// Writes the per-card fight value from GetFightingCapacity, or empty for an empty slot.
    /// </summary>
    public TranslationConfig Font_ShipBattleNum
    {
        get
        {
            if (font_ShipBattleNum == null)
            {
                font_ShipBattleNum = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11012148);
            }
            return font_ShipBattleNum;
        }
    }

    /// <summary>
    /// 剩余时间的字体
    /// </summary>
    public TranslationConfig Font_Timetext
    {
        // RepairTimeDown and ExpeditionTimeDown write their countdown text through this config
        // once per second.
        get
        {
            if (font_Timetext == null)
            {
                font_Timetext = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11012140);
            }
            return font_Timetext;
        }
    }
    /// <summary>
    /// 心情
    /// EnergyNum
    /// </summary>
    public TranslationConfig Font_EnergyNum
    {
        // Writes CurrentEnergy on a card, and MaxEnergy after a repair countdown ends.
        get
        {
            if (font_EnergyNum == null)
            {
                font_EnergyNum = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11012108);
            }
            return font_EnergyNum;
        }
    }

    /// <summary>
    /// 心情恢复的时间
    /// </summary>
    public TranslationConfig Font_InfoTime
    {
        // RefreshInfo writes the formatted EnergyRestoreTime through this config when energy is
        // below max and the time is not negative.
        get
        {
            if (font_InfoTime == null)
            {
                font_InfoTime = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11012131);
            }
            return font_InfoTime;
        }
    }

    /// <summary>
    ///心情buff的百分比
    /// </summary>
    public TranslationConfig Font_InfoBufPer
    {
        // Receives the finished percent string for each buff row, or an empty string for rows with
        // no buff.
        get
        {
            if (font_InfoBufPer == null)
            {
                font_InfoBufPer = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11012176);
            }
            return font_InfoBufPer;
        }
    }

    /// <summary>
    ///buff的名字
    /// </summary>
    public TranslationConfig Font_InfoBufName
    {
        // Writes the ShipAttrIdConfig name of each buff in the energy info popup.
        get
        {
            if (font_InfoBufName == null)
            {
                font_InfoBufName = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11012116);
            }
            return font_InfoBufName;
        }
    }

    /// <summary>
    ///无Buff
    /// </summary>
    public TranslationConfig Font_NoneBuf
    {
        // Shown in a buff row when the current energy band has fewer buffs than rows.
        get
        {
            if (font_NoneBuf == null)
            {
                font_NoneBuf = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11013006);
            }
            return font_NoneBuf;
        }
    }

    /// <summary>
    ///无Time
    /// </summary>
    public TranslationConfig Font_NoneTime
    {
        // Shown in place of a restore time when energy is full or EnergyRestoreTime is negative.
        get
        {
            if (font_NoneTime == null)
            {
                font_NoneTime = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11013005);
            }
            return font_NoneTime;
        }
    }

    /// <summary>
    ///卡牌中心的船名
    /// </summary>
    public TranslationConfig Font_KapaiShipName
    {
        // Writes UnitName on pool cards in InitFormationInfoInPool.
        get
        {
            if (font_KapaiShipName == null)
            {
                font_KapaiShipName = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11012068);
            }
            return font_KapaiShipName;
        }
    }
    /// <summary>
    ///卡牌中心的编队数量
    /// </summary>
    public TranslationConfig Font_KapaiFormation
    {
        // Writes the formation number on pool cards for ships that belong to a formation other
        // than the 101 case.
        get
        {
            if (font_KapaiFormation == null)
            {
                font_KapaiFormation = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11012071);
            }
            return font_KapaiFormation;
        }
    }

    /// <summary>
    ///卡牌中心的等级
    /// </summary>
    public TranslationConfig Font_KapaiLevel
    {
        // Writes the ship level on pool cards.
        get
        {
            if (font_KapaiLevel == null)
            {
                font_KapaiLevel = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11012069);
            }
            return font_KapaiLevel;
        }
    }

    /// <summary>
    /// GetLeftFormationBtnGroup writes the button number 1..8 into each left button label through
    /// this config.
    /// </summary>
    public TranslationConfig Font_LeftBtnName
    {
        get
        {
            if (font_LeftBtnName == null)
            {
                font_LeftBtnName = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11012387);
            }
            return font_LeftBtnName;
        }
    }

    /// <summary>
    ///最大
    /// </summary>
    public TranslationConfig Font_MaxNum
    {
        // Its text is used as a string.Format pattern with the max value, for HP, planes, ammo and
        // oil.
        get
        {
            if (font_MaxNum == null)
            {
                font_MaxNum = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11013003);
            }
            return font_MaxNum;
        }
    }

    /// <summary>
    ///加
    /// </summary>
    public TranslationConfig Font_PlusNum
    {
        // Its text is the sign placed into Font_PerNum's pattern for Plus and None buffs.
        get
        {
            if (font_PlusNum == null)
            {
                font_PlusNum = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11013000);
            }
            return font_PlusNum;
        }
    }

    /// <summary>
    ///减
    /// </summary>
    public TranslationConfig Font_MinusNum
    {
        // Its text is the sign placed into Font_PerNum's pattern for Minus buffs.
        get
        {
            if (font_MinusNum == null)
            {
                font_MinusNum = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11013001);
            }
            return font_MinusNum;
        }
    }

    /// <summary>
    ///%
    /// </summary>
    public TranslationConfig Font_PerNum
    {
        // Its text is a format whose result is itself used as a format for the buff value, so it
        // must leave a placeholder after the first substitution.
        get
        {
            if (font_PerNum == null)
            {
                font_PerNum = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11013002);
            }
            return font_PerNum;
        }
    }

    /// <summary>
    ///数量/数量
    /// </summary>
    public TranslationConfig Font_NumSlashNum
    {
        // Its text is a two-argument pattern filled with the pool count and SlotInfo.shipCap.
        get
        {
            if (font_NumSlashNum == null)
            {
                font_NumSlashNum = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11013004);
            }
            return font_NumSlashNum;
        }
    }
    #endregion


    /// <summary>
    /// Handle of PollGuideSlot, started in OnVisible and stopped in OnDisVisible; it is overwritten
    /// on each non-return show.
    /// </summary>
    UnityEngine.Coroutine pollGuideSlotCoroutine;

    /// <summary>
    /// Set by SetController with an as-cast, so it is null if the controller passed is of another
    /// type; OnLoad already needs it in AddEventTrigger.
    /// </summary>
    FormationTeamController controller;
    /// <summary>
    /// 1-based formation shown and edited; it keys formationDataDic and is assigned through
    /// SetLeftBtnState's return value.
    /// </summary>
    public byte curFormationIndex = 1;
#pragma warning disable 414
    /// <summary>
    /// Left formation buttons keyed 1..8, filled by GetLeftFormationBtnGroup.
    /// </summary>
    private Dictionary<int, BtnChildObjData> formationBtnDataDic = new Dictionary<int, BtnChildObjData>();
#pragma warning restore 414


    /// <summary>
    /// Input gate: FormationBtnClick works only in SelectedFormationInfo, ItemBtnClick only in
    /// FormationInfoPool, and SendServer blocks both until a server reply.
    /// </summary>
    private EnumFormationState curFormationState = EnumFormationState.SelectedFormationInfo;
    /// <summary>
    /// Recycling scroll list for the ship pool, configured in OnLoad with 5 items per line and 3
    /// visible lines.
    /// </summary>
    private UIWarpContent uiWarpContent;
    /// <summary>
    /// Number of unlocked formations read from UserManager in SetInitState; buttons above it are
    /// locked and unlock costs are indexed by formationCount - 1.
    /// </summary>
    private int formationCount = 0;
    /// <summary>
    /// Name of the last pool item that gets the reveal-finished callback in
    /// OnFirstInitItemFormation.
    /// </summary>
    private string maxName = null;
    /// <summary>
    /// Selects the animated branch of ShowItemInfoPlayAnim; it is set to true at the start of that
    /// coroutine.
    /// </summary>
    private bool bPlayShipAni = false;

    /// <summary>
    /// Left button currently raised; SetLeftBtnState plays it backwards when another is chosen, and
    /// OnVisible lowers it before clearing it.
    /// </summary>
    private BtnChildObjData curFormationBtnData = null;
    /// <summary>
    /// Ship picked in the latest pool action, used by PlayAddShipVoice after the screen is rebuilt;
    /// cleared on show and at the start of each pool action.
    /// </summary>
    private WarShipProfile curSelectShip = null;
    /// <summary>
    /// Highlighted filter and sort entries; their names parse to ShipType and CardOrderType when
    /// the pool is shown.
    /// </summary>
    private Transform curDisplayTypeBtn;
    private Transform curSortTypeBtn;
    /// <summary>
    /// Normal or Sciamachy, chosen by the open method used; OnDisVisible returns it to Normal.
    /// </summary>
    private EnumFormationTeamState formationState;

    #region private member

    private GameObject closeBtn;
    private GameObject itemParent;
    private Text fightCapacityText;
    /// <summary>
    /// Tween on the fight capacity panel, replayed by PlayDoTweenAnim.
    /// </summary>
    private  DOTweenAnimation fightCapacityAnim;

    private Slider tonnageSlider;
    private SkeletonAnimation skeletonAnimation;
    

    private GameObject bgGroup1;
    private GameObject bgGroup2;
    private GameObject rightBtn;

    /// <summary>
    /// Filter list whose children are named "0".."6"; rankBtnGroup holds sort entries "0".."2".
    /// </summary>
    private GameObject displayTypeBtnGroup;
    private GameObject rankBtnGroup;
    private GameObject closeTypeBtn;
    /// <summary>
    /// Overlay shown while card reveal animations run and hidden when they finish.
    /// </summary>
    private GameObject maskObj;
    private GameObject displayTypeArrowObj;
    private GameObject rankTypeArrowObj;
    private Text displayNameText;
    private Text rankNameText;
    private Text pitNumText;
    /// <summary>
    /// Background sprites for filter and sort entries in normal and highlighted state.
    /// </summary>
    private Sprite normalSprite;
    private Sprite hlSprite;

    private Color typeNormalColor;
    private Color typeHLColor;
    /// <summary>
    /// Durability text colours: red below the life line threshold, green at full HP.
    /// </summary>
    private Color redColor = new Color32(218, 72, 72, 255);
    private Color greenColor = new Color32(98, 204, 120, 255);

    /// <summary>
    /// Lock icons shown on pool cards and flipped by GetLockSuccess.
    /// </summary>
    private Sprite lockSprite;
    private Sprite openSprite;

    /// <summary>
    /// Count of left buttons instantiated, read from a MiscellaneousConfig itemId in OnLoad;
    /// GetLeftFormationBtnGroup still wires exactly 8.
    /// </summary>
    private int maxFormationCount;
    private int curPitNum = 0;

    /// <summary>
    /// Slot the dragged card counts as home; it moves to the target slot after each card swap.
    /// </summary>
    private Transform curParentTrans;
    /// <summary>
    /// Card being dragged; null outside a drag, which makes stray drag callbacks return early.
    /// </summary>
    private Transform curDragItemTrans;
    /// <summary>
    /// Slot the dragged card snaps into at the end of the drag.
    /// </summary>
    private Transform curDragParent;
    /// <summary>
    /// World position of the pointer on the dragged card's plane, reused each drag frame.
    /// </summary>
    private Vector3 globalMousePos;
    private RectTransform curItemRectTrans;

    /// <summary>
    /// Holds the current formation's ships in the formation view and the filtered, sorted pool in
    /// the pool view; ShowShipTypeInPool replaces the reference with a new list.
    /// </summary>
    private List<WarShipProfile> curWarshipGroupProfile = new List<WarShipProfile>();
    /// <summary>
    /// Working copy of the formation's ships while the pool is open; it is kept index-parallel with
    /// selecedWarShipList so one index removes the same ship from both.
    /// </summary>
    private List<WarShipProfile> tempWarshipProfile = new List<WarShipProfile>();
    /// <summary>
    /// Scratch lists for ships in and not in the formation, filtered by type and sorted before
    /// being merged into curWarshipGroupProfile.
    /// </summary>
    private List<WarShipProfile> selectOrderList = new List<WarShipProfile>();
    private List<WarShipProfile> unSelectOrderList = new List<WarShipProfile>();


    /// <summary>
    /// Slot 1..6 whose card opened the pool; pool edits write into formationPitDataDic at this key.
    /// </summary>
    public byte curSelectIndex = 0;
    private Vector3 itemLocalPos = Vector3.zero;
    /// <summary>
    /// Unlock cost configs whose itemList is indexed by formationCount - 1 for the next locked
    /// formation.
    /// </summary>
    private MiscellaneousConfig diamondUnlockConfig;
    private MiscellaneousConfig levelUnlockConfig;

    /// <summary>
    /// Cleared in OnUnLoad; UnLoadShipModel destroys the object of each transform in it.
    /// </summary>
    private Dictionary<int, Transform> loadShipModelDic = new Dictionary<int, Transform>();

    /// <summary>
    /// True from a drag swap until the server reply; FormationSuccess and FormationFailed use it to
    /// tell a drag send from a pool send.
    /// </summary>
    private bool isDragSendReq = false;

    private Vector3 shipModelPos;
    private Camera shipModelCame;
    private Transform shipModelParent;
    private GameObject formationBtnPrefab;
    /// <summary>
    /// Formation data keyed 1..formationCount, copied from GetFormationData in SetInitState.
    /// </summary>
    private Dictionary<int, FormationTeamData> formationDataDic = new Dictionary<int, FormationTeamData>();
    /// <summary>
    /// Shared result of GetFormationData; it is cleared on each call, so callers copy it.
    /// </summary>
    private Dictionary<int, FormationTeamData> tempFormationDataDic = new Dictionary<int, FormationTeamData>();
    /// <summary>
    /// List sent to the server from pool actions; same order and length as tempWarshipProfile.
    /// </summary>
    private List<WarShipProfile> selecedWarShipList = new List<WarShipProfile>();
    /// <summary>
    /// Visual slot cards keyed 1..6; drag swaps exchange entries so key N always names the card now
    /// in slot N.
    /// </summary>
    private Dictionary<int, ItemObjData> panelOneItemObjDataDic = new Dictionary<int, ItemObjData>();
    /// <summary>
    /// Per formation list of pit states, rewritten by SetCurFormationPitStateInfo before switching
    /// or closing.
    /// </summary>
    private Dictionary<int, FormationPitProfileData> formationPitProfileDataDic = new Dictionary<int, FormationPitProfileData>();
    private Dictionary<int, FormationPitProfileData> tempFormationPitProfileDataDic = new Dictionary<int, FormationPitProfileData>();
    /// <summary>
    /// Pits keyed 1..6 with curPitState 0 for empty and 1 for occupied; shipProfile is meaningful
    /// only when the state is 1.
    /// </summary>
    private Dictionary<int, FormationPitData> formationPitDataDic = new Dictionary<int, FormationPitData>();
    /// <summary>
    /// Instances loaded per asset path; OnUnLoad deletes each instance, then unloads each path.
    /// </summary>
    private Dictionary<string, List<GameObject>> _loadObjDict = new Dictionary<string, List<GameObject>>();
    /// <summary>
    /// Texture names recorded once each by InitFormationInfo.
    /// </summary>
    private List<string> _textureList = new List<string>();
    /// <summary>
    /// Countdown coroutines started for slot cards; ClearCoroutine stops and empties them before
    /// cards are rebuilt and on unload.
    /// </summary>
    private List<IEnumerator> timeDownList = new List<IEnumerator>();
    /// <summary>
    /// Reused event object whose Param carries the guide result.
    /// </summary>
    private GameEvent gameEvent = new GameEvent();

    /// <summary>
    /// Format strings read from TranslationConfig in OnLoad for the unlock dialog.
    /// </summary>
    private string unlockFormate;
    private string diamondFormate;
    private string cancleFormate;
    private string sureFormate;

    /// <summary>
    /// Info popup opened by ShowBuffInfo; HideBuffInfo closes it and clears this.
    /// </summary>
    private Transform currentInfo = null;
    /// <summary>
    /// Requested formation index passed to SetLeftBtnState; OnVisible resets it to 1 and
    /// FormationBtnClick sets it from the button name.
    /// </summary>
    private byte tempIndex = 1;

    #endregion
    /// <summary>
    /// Controller item key of the pool card whose lock was clicked, used by GetLockSuccess to find
    /// its lock icon.
    /// </summary>
    private int curLockItemIndex;
    /// <summary>
    /// Ship whose lock request is pending; GetLockSuccess returns early when it is null, and
    /// OnVisible clears it.
    /// </summary>
    private WarShipProfile lockShipProfile;
    private string captainTipFormate;
    private ScrollRect leftBtnScroll;
    /// <summary>
    /// Pair from GetEnergyColor: entry 0 colours the energy strip and number, entry 1 the strip
    /// background.
    /// </summary>
    private List<Color32> color = new List<Color32>() { };
    /// <summary>
    /// Band colour for the energy label and empty buff rows, chosen from the band's colour enum.
    /// </summary>
    private Color32 col = new Color32();
    /// <summary>
    /// True from ItemBeginDrag until ItemEndDrag; clicks, long presses and closing are refused
    /// meanwhile.
    /// </summary>
    private bool isDraging = false;
    /// <summary>
    /// Filter and sort kept across pool opens; InitHLData re-highlights them unless restartLogin is
    /// set.
    /// </summary>
    private ShipType shipType;
    private CardOrderType orderType;
    private string iconName = string.Empty;
    /// <summary>
    /// Captain styling for slot 1 and normal styling for slots 2..6, applied by SetLader.
    /// </summary>
    private Color captainColor = new Color32(253, 209, 35, 128);
    private Color normalColor = new Color32(205, 205, 205, 128);
    private Color captainNumColor = new Color32(253, 209, 35, 255);
    private Color normalNumColor = new Color32(205, 205, 205, 255);
    private bool isGuiding = false;
    /// <summary>
    /// False while a formation switch animation runs; PlayLeftBtnAnim sets it back to true.
    /// </summary>
    private bool canClick = true;
    private Image SpeedImage;
    /// <summary>
    /// Life line config fetched in InitFormationInfo and reused by RepairTimeDown when its
    /// countdown ends.
    /// </summary>
    private ConstConfig bloodConfig;
    /// <summary>
    /// Set by OpenUI and cleared in OnUnLoad; when true, CloseClick replaces this screen with
    /// BattleFormationUI.
    /// </summary>
    private bool backBattle;
    private bool restartLogin;
    /// <summary>
    /// Mirrors the GuideFreezeButton event; drags and long presses are refused while it is set and
    /// the guide UI is visible.
    /// </summary>
    private bool isFreezeBtn = false;
    /// <summary>
    /// Drag swap lock: set after a swap and cleared by FinishCall when the move tween completes.
    /// </summary>
    private bool isOpen;
    /// <summary>
    /// Set when the pool reveal finishes, so items initialised later are made fully visible at
    /// once.
    /// </summary>
    private bool isPlayEnd;
    /// <summary>
    /// Translation id chosen in RefreshInfo for the energy band label.
    /// </summary>
    private int energyTxtID;

    #region config

    /// <summary>
    /// Backing caches for the Font_ properties; null means not fetched yet, and OnUnLoad resets
    /// them.
    /// </summary>
    private TranslationConfig font_PlaneNum = null;


    /// <summary>
    /// 舰队数量的字体
    /// </summary>
    private TranslationConfig font_ShipNum = null;
    /// <summary>
    /// 舰队战斗力字体
    /// </summary>
    private TranslationConfig font_FightCapacityNum = null;

    /// <summary>
    /// 等级的字体
    /// </summary>
    private TranslationConfig font_LevelText = null;

    /// <summary>
    /// 船的名字
    /// </summary>
    private TranslationConfig font_ShipNameText = null;


    private TranslationConfig font_FormationZhengxinNum = null;

    /// <summary>
    ///耐久
    /// </summary>
    private TranslationConfig font_NaiJiuNum = null;

    private TranslationConfig font_ShipBattleNum = null;

    /// <summary>
    /// 剩余时间的字体
    /// </summary>
    private TranslationConfig font_Timetext = null;

    /// <summary>
    /// 心情
    /// EnergyNum
    /// </summary>
    private TranslationConfig font_EnergyNum = null;

    /// <summary>
    /// 心情恢复的时间
    /// </summary>
    private TranslationConfig font_InfoTime = null;

    /// <summary>
    ///心情buff的百分比
    /// </summary>
    private TranslationConfig font_InfoBufPer = null;

    /// <summary>
    ///buff的名字
    /// </summary>
    private TranslationConfig font_InfoBufName = null;


    /// <summary>
    ///无Buff
    /// </summary>
    private TranslationConfig font_NoneBuf = null;

    

    /// <summary>
    ///无Time
    /// </summary>
    private TranslationConfig font_NoneTime = null;

    /// <summary>
    ///卡牌中心的船名
    /// </summary>
    private TranslationConfig font_KapaiShipName = null;

    /// <summary>
    ///卡牌中心的编队数量
    /// </summary>
    private TranslationConfig font_KapaiFormation = null;

    /// <summary>
    ///卡牌中心的等级
    /// </summary>
    private TranslationConfig font_KapaiLevel = null;


    private TranslationConfig font_LeftBtnName = null;

    /// <summary>
    ///最大
    /// </summary>
    private TranslationConfig font_MaxNum = null;

    /// <summary>
    ///加
    /// </summary>
    private TranslationConfig font_PlusNum = null;
    /// <summary>
    ///减
    /// </summary>
    private TranslationConfig font_MinusNum = null;

    /// <summary>
    ///%
    /// </summary>
    private TranslationConfig font_PerNum = null;

    /// <summary>
    ///数量/数量
    /// </summary>
    private TranslationConfig font_NumSlashNum = null;
    #endregion
    /// <summary>
    /// Input state of the screen, read by click handlers to accept or ignore input.
    /// </summary>
    public enum EnumFormationState
    {
        None,
        SelectedFormationInfo,
        FormationInfoPool,//展示舰队池子
        /// <summary>
        /// A formation request is in flight; set by SureFormationClick and left by FormationSuccess
        /// or FormationFailed.
        /// </summary>
        SendServer,
    }

    /// <summary>
    /// Handler for GuideFreezeButton; Param must be a boxed bool or the cast throws.
    /// </summary>
    private void SetFreezeState(GameEvent gameEvent)
    {
        isFreezeBtn = (bool)gameEvent.Param;
    }

    /// <summary>
    /// Stores the controller; a non-FormationTeamController leaves controller null.
    /// </summary>
    public override void SetController(Controller c)
    {
        controller = c as FormationTeamController;
    }

    protected override void OnInit()
    {
        base.OnInit();
    }

    /// <summary>
    /// Called once from OnLoad with the button asset name; each loaded instance is reparented under
    /// btnParent in creation order.
    /// </summary>
    public GameObject InstanceFormationBtnGroup(int maxCount, string path, Transform btnParent)
    {
        // One button is loaded per formation and named 1..maxCount so that
        // GetLeftFormationBtnGroup can find it. The return value is the field's current value, not
        // a new object.
        for (int i = 1; i <= maxCount; i++)
        {
            // A new instance comes from each load, and recording it under the path lets OnUnLoad
            // delete every instance and unload the path once.
            GameObject btnObj = Summoner.AssetManager.LoadGameObjectSync(path);

            if (!_loadObjDict.ContainsKey(path))
            {
                _loadObjDict[path] = new List<GameObject>();
            }
            if(!_loadObjDict[path].Contains(btnObj))
            {
                _loadObjDict[path].Add(btnObj);
            }
            // The local transform is reset after reparenting so the button sits at the layout's
            // origin with unit scale.
            btnObj.transform.SetParent(btnParent);
            btnObj.transform.localScale = Vector3.one;
            btnObj.transform.localPosition = Vector3.zero;
            btnObj.transform.localRotation = Quaternion.identity;
            btnObj.name = i.ToString();
        }
        return formationBtnPrefab;
    }
    /// <summary>
    /// Runs once per load: resolves UI objects by path, wires callbacks, builds the six slot card
    /// records and six empty pits, reads configs, and registers the freeze listener that OnUnLoad
    /// removes. AddEventTrigger calls into controller, so SetController must run first.
    /// </summary>
    protected override void OnLoad()
    {
        base.OnLoad();

        //链接编队按钮 组
        MiscellaneousConfig cfg = Singleton<DataCenter>.Instance.GetConfigData<MiscellaneousConfig>(16);
        // The count of left buttons comes from the config's itemId field.
        maxFormationCount = cfg.itemId;
        string componentPath = "FormationBtnGroup/Scroll View/Viewport/Content";
        string componentName = "FormationLeftBtn";
        leftBtnScroll = GetUIObject("FormationBtnGroup/Scroll View").GetComponent<ScrollRect>();
        Transform btnParent = GetUIObject(componentPath).transform;
        // The button objects are created here; the method returns the formationBtnPrefab field, so
        // the assignment keeps that field's current value.
        formationBtnPrefab= InstanceFormationBtnGroup(maxFormationCount, componentName, btnParent);
        // The lookup finds buttons by the names 1..8 given just above, so it must run after
        // InstanceFormationBtnGroup.
        formationBtnDataDic = GetLeftFormationBtnGroup(formationBtnDataDic, btnParent, new PointerEventTrigger .VoidDelegate(FormationBtnClick));


        //链接右侧SCrollView 下滑的列表
        bgGroup2 = GetUIObject("BGGroup2");
        rightBtn = GetUIObject("rightBtn");
        // The pool scroll list and its item parent live under BGGroup2, which is hidden in the
        // formation view.
        uiWarpContent = GetUIObject(bgGroup2.transform, "ScrollView").GetComponent<UIWarpContent>();
        itemParent = GetUIObject(bgGroup2.transform, "ScrollView/ScrollRect/ItemParent");

        //战力
        fightCapacityText = GetUIObject("jianduidunwei/FightCapacityBG/FigthtCapacityText").GetComponent<Text>();
        fightCapacityAnim = GetUIObject("jianduidunwei/FightCapacityBG").GetComponent<DOTweenAnimation>();

        displayTypeBtnGroup = GetUIObject("rightBtn/BG/DisplayTypeGroup/ShipTypeBtnGroup");
        rankBtnGroup = GetUIObject("rightBtn/BG/RankTypeGroup/RankTypeBtnGroup");

        closeBtn = GetUIObject("Title_noclose/CloseBtn");
        displayTypeArrowObj = GetUIObject("rightBtn/BG/DisplayTypeGroup/ArrowImg");
        rankTypeArrowObj = GetUIObject("rightBtn/BG/RankTypeGroup/ArrowImg");
        displayNameText = GetUIObject("rightBtn/BG/DisplayTypeGroup/DisplayName").GetComponent<Text>();
        rankNameText = GetUIObject("rightBtn/BG/RankTypeGroup/DisplayName").GetComponent<Text>();
        pitNumText= GetUIObject("rightBtn/BG/number/DisplayName").GetComponent<Text>();
        closeTypeBtn = GetUIObject("BGGroup2/CloseTypeBtn");
        //事件
        SpeedImage = GetUIObject("jianduidunwei/FightCapacityBG/gaosu").GetComponent<Image>();
        // Close also cancels the pool when the pool is open; see CloseClick.
        EventTriggerListener.Get(closeBtn).onClick = CloseClick;
        EventTriggerListener.Get(GetUIObject("rightBtn/BG/DisplayTypeGroup/OpenDisplayBtn")).onClick = OpenDisplayTypeBtnClick;
        EventTriggerListener.Get(GetUIObject("rightBtn/BG/RankTypeGroup/OpenDisplayBtn")).onClick = OpenRankBtnClick;
        EventTriggerListener.Get(closeTypeBtn).onClick = CloseTypeBtnClick;

        // Button names 0..6 are cast to ShipType and 0..2 to CardOrderType.
        for (int i = 0; i <= 6; i++)
        {
            EventTriggerListener.Get(GetUIObject(displayTypeBtnGroup.transform, i + "/Btn")).onClick = ShipTypeBtnGroupClick;
        }
        for (int i = 0; i <= 2; i++)
        {
            EventTriggerListener.Get(GetUIObject(rankBtnGroup.transform, i + "/Btn")).onClick = RankTypeBtnGroupClick;
        }
        // 5 per line times 3 visible lines gives the 15 items that ShowItemInfoPlayAnim reveals at
        // most.
        uiWarpContent.maxPerLine = 5;
        uiWarpContent.viewCount = 3;
        uiWarpContent.goItemPrefab = "kapai_button_item";
        // The warp list passes 0-based indices; OnInitItemFormation converts them to the 1-based
        // indices used by the controller.
        uiWarpContent.onInitializeItem = OnInitItemFormation;
        uiWarpContent.onFirstInitializeItem = OnFirstInitItemFormation;
        maskObj = GetUIObject("Mask");
        shipModelPos = new Vector3(-495.5f, -442f, -2946.44f);
        // Sprites are fetched from the OutCombat_all atlas once and reused for highlights and lock
        // icons.
        normalSprite = Summoner.AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_yeiqna_5");
        hlSprite = Summoner.AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_yeiqna_52");
        lockSprite = Summoner.AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_t_suo_close");
        openSprite = Summoner.AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_t_suo_open");
        typeNormalColor = new Color32(220, 225, 230, 255);
        typeHLColor = new Color32(53, 56, 57, 255);


        //链接左侧 首页所有的
        bgGroup1 = GetUIObject("BGGroup1");
        // Builds the six card records and renames their slots to "1".."6", which drag and click
        // handlers parse.
        panelOneItemObjDataDic= AddItemTopanelOneItemObjDataDic(panelOneItemObjDataDic, bgGroup1.transform);
        // Triggers are attached after the records exist because they are read from the dictionary
        // by key 1..6.
        AddEventTrigger(panelOneItemObjDataDic);


        // Six empty pits are created here; ShowCurrentFormationInfo fills them from each ship's
        // PitNum.
        formationPitDataDic=AddPitItemData(formationPitDataDic);


        diamondUnlockConfig = Singleton<DataCenter>.Instance.GetConfigData<MiscellaneousConfig>(2);
        levelUnlockConfig = Singleton<DataCenter>.Instance.GetConfigData<MiscellaneousConfig>(3);

        // Dialog and tip format strings are read once per load.
        unlockFormate = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(73301).text;
        diamondFormate = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(73302).text;
        captainTipFormate = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(73803).text;
        sureFormate = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(73177).text;
        cancleFormate = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(73178).text;

        // Listener for the guide freeze event; OnUnLoad unregisters it.
        Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.GuideFreezeButton, SetFreezeState);

        // Restores the filter and sort highlight, or resets it to entry 0 after a re-login.
        InitHLData();
        GameObject chooseObj = GetUIObject("ChooseFormation");
        // ChooseFormationUI is opened inside the ChooseFormation child of this screen; OnVisible
        // opens it again.
        UIBase<ChooseFormationUI>.Instance.OnOpen(chooseObj.transform);
    }

    /// <summary>
    /// Opens through UIManager.Replace and sets backBattle, so a valid close replaces this screen
    /// with BattleFormationUI.
    /// </summary>
    public void OpenUI()
    {
        formationState = EnumFormationTeamState.Normal;
        UIManager.Instance.Replace(this);
        backBattle = true;
    }
    /// <summary>
    /// Sciamachy mode: if the screen is already held by UIManager it goes back to it, otherwise
    /// forward; in this mode long press details are refused and close goes back to SciamachyUI.
    /// </summary>
    public void SciamachyOpenUI()
    {
        formationState = EnumFormationTeamState.Sciamachy;
        
        if (UIManager.Instance.HasUI(this))
        {
            UIManager.Instance.Backward(true, this);

        }
        else
        {
            UIManager.Instance.Forward(this);
        }
        // The arena entrance is overlaid on this screen. Opening the ship pool hides it and
        // closing the pool shows it again.
        UIManager.Instance.Overlay(UIBase<Sciamachy_entranceUI>.Instance);
    }

    /// <summary>
    /// Opens in Normal mode through Forward; backBattle is left as it is.
    /// </summary>
    public void CampOpenUI()
    {
        formationState = EnumFormationTeamState.Normal;
        UIManager.Instance.Forward(this);
    }

    /// <summary>
    /// Highlights the filter and sort entries named after the stored shipType and orderType, or
    /// entry 0 for both once after a re-login, which also clears restartLogin.
    /// </summary>
    private void InitHLData()
    {
        string displayName;
        string sortName;
        // After a re-login, filter and sort reset to 0. Otherwise the previous choice is
        // highlighted again.
        if (restartLogin)
        {
            curDisplayTypeBtn = GetUIObject(displayTypeBtnGroup.transform, "0").transform;
            curSortTypeBtn = GetUIObject(rankBtnGroup.transform, "0").transform;
            displayName = "0";
            sortName = "0";
            restartLogin = false;
        }
        else
        {
            // The enum values are used as child names, so ShipType values 0..6 and CardOrderType
            // values 0..2 must match the entry names.
            int dis = (int)shipType;
            int sort = (int) orderType;
            curDisplayTypeBtn = GetUIObject(displayTypeBtnGroup.transform, dis.ToString()).transform;
            curSortTypeBtn = GetUIObject(rankBtnGroup.transform, sort.ToString()).transform;
            displayName = dis.ToString();
            sortName = sort.ToString();
        }

        // Only the highlight is applied here; other entries keep whatever sprite and colour they
        // have.
        Image displayImage = GetUIObject(displayTypeBtnGroup.transform, displayName + "/Btn").GetComponent<Image>();
        Text displayText = GetUIObject(displayTypeBtnGroup.transform, displayName + "/Text").GetComponent<Text>();
        displayImage.sprite = hlSprite;
        displayText.color = typeHLColor;

        Image sortImage = GetUIObject(rankBtnGroup.transform, sortName + "/Btn").GetComponent<Image>();
        Text sortText = GetUIObject(rankBtnGroup.transform, sortName + "/Text").GetComponent<Text>();
        sortImage.sprite = hlSprite;
        sortText.color = typeHLColor;
    }

    /// <summary>
    /// Loads through Resources.Load and logs a warning naming the path when the result is null,
    /// then returns null.
    /// </summary>
    private UnityEngine.Object LoadAsset(string assetPath)
    {
        UnityEngine.Object res = null;

        res = Resources.Load(assetPath + "");

        if (res == null)
        {
            UDebug.LogWarning("res is null" + assetPath);
        }
        return res;
    }
    
    /// <summary>
    /// Wires each of the six slot cards: click opens the pool, drag moves the card, long press
    /// shows details, and the energy strip shows buff info while held.
    /// </summary>
    private void AddEventTrigger(Dictionary<int, ItemObjData> panelOneItemObjDataDic)
    {
        for (int i = 1; i <= 6; i++)
        {
            ItemObjData data = panelOneItemObjDataDic[i];
            EventTriggerListener.Get(data.Button).onClick = ItemBtnGoFormationClick;
            EventTriggerListener.Get(data.Button).onBeginDrag = ItemBeginDrag;
            EventTriggerListener.Get(data.Button).onDrag = ItemDrayClick;
            EventTriggerListener.Get(data.Button).onEndDrag = ItemEndDrag;
            // Click and long press on the same button are routed through the controller so both
            // can coexist.
            controller.ButtonClickAndLongPress(data.Button, LongPressItemBtnClick);
            // Holding the energy strip shows the buff popup and releasing hides it.
            EventTriggerListener.Get(data.energyBGLight.gameObject).onUp = HideBuffInfo;
            EventTriggerListener.Get(data.energyBGLight.gameObject).onDown =ShowBuffInfo;
        }
    }

    /// <summary>
    /// The popup is the "info" child of the hit object's parent, and the slot number is read from
    /// the name three levels above the popup.
    /// </summary>
    public void ShowBuffInfo(PointerEventData data)
    {
        currentInfo = data.pointerCurrentRaycast.gameObject.transform.parent.Find("info");
        currentInfo.gameObject.SetActive(true);
        RectTransform rectTransform = currentInfo.GetComponent<RectTransform>();
        // Info popups for slots 1–3 shift right and those for 4–6 shift left, by a third of the
        // popup's width, to stay on screen.
        if (int.Parse(currentInfo.parent.parent.parent.name) <= 3)
        {
            rectTransform.anchoredPosition3D = new Vector3(rectTransform.sizeDelta.x / 3, rectTransform.anchoredPosition3D.y, rectTransform.anchoredPosition3D.z);
        }
        else 
        {
            rectTransform.anchoredPosition3D = new Vector3(-rectTransform.sizeDelta.x / 3, rectTransform.anchoredPosition3D.y, rectTransform.anchoredPosition3D.z);
        }
       
    }
    /// <summary>
    /// Safe to call without a popup open; it returns when currentInfo is null.
    /// </summary>
    public void HideBuffInfo(PointerEventData data)
    {
        if (currentInfo == null)
        {
            return;
        }
        currentInfo.gameObject.SetActive(false);
        currentInfo = null;
    }

    /// <summary>
    /// Clears the dictionary it is given and refills keys 1..6 with empty pits numbered by key,
    /// then returns the same dictionary.
    /// </summary>
    public Dictionary<int, FormationPitData> AddPitItemData(Dictionary<int, FormationPitData> formationPitDataDic)
    {
        formationPitDataDic.Clear();
        for (int pitStateIndex = 1; pitStateIndex <= 6; pitStateIndex++)
        {
            FormationPitData data = new FormationPitData();
            data.curPitState = 0;
            data.curPitNum = pitStateIndex;
            formationPitDataDic.Add(pitStateIndex, data);
        }
        return formationPitDataDic;
    }
    /// <summary>
    /// Runs on every show: clears the pending lock and selection, re-enables clicks, stops camera
    /// movement and replays the capacity tween; the full rebuild below is skipped on a return.
    /// </summary>
    protected override void OnVisible()
    {
        base.OnVisible();
        lockShipProfile = null;
        curSelectShip = null;

        canClick = true;
        // Camera movement stays off while the screen is open; CloseClick turns it back on when it
        // closes.
        CameraController.Instance.IsAllowMove = false;

        PlayDoTweenAnim();
        // When returning from a child screen, the current formation view is kept and not rebuilt.
        if (IsReturn) return;
        isDraging = false;
        isGuiding = false;
        tempIndex = 1;
        if (curFormationBtnData != null)
        {
            // The previously raised left button is lowered before curFormationBtnData is cleared,
            // so the next SetLeftBtnState raises one button from a clean state.
            Util.PlayStartOrBackAnimation(curFormationBtnData.Anim, "Label_item", true);
        }
        
        // A vertical normalized position of 1 scrolls the left buttons to the top.
        leftBtnScroll.verticalNormalizedPosition = 1;
        curFormationBtnData = null;
        // Reloads formations and shows formation tempIndex, which was just set to 1.
        SetInitState();
        SetChooseFormation();
        GameObject chooseObj = GetUIObject("ChooseFormation");
        UIBase<ChooseFormationUI>.Instance.OnOpen(chooseObj.transform);
        // The handle is stored so OnDisVisible can stop the polling.
        pollGuideSlotCoroutine=Singleton<Manager.CoroutineManager>.Instance.StartCoroutine(PollGuideSlot());
    }

    /// <summary>
    /// Cached lookups for the guide slot 4 card and its overlay, filled on first poll.
    /// </summary>
    private GameObject jiance;
    private GameObject linshiGB;

    /// <summary>
    /// Called every 0.1 s by PollGuideSlot; it adds or reuses a Canvas on the overlay and sets its
    /// sorting each time the check passes.
    /// </summary>
    private void RaiseGuideSlotOverlay()
    {
        if (jiance == null) {
            jiance = GetUIObject("BGGroup1/4/kapai_button_item/Button");
        }
        // The guide slot 4 card is checked every 0.1s. Once its button has children, the empty_add
        // overlay is forced to sorting order 200 so it draws above them.
        if (jiance.transform.childCount > 0) {
            linshiGB = GetUIObject("BGGroup1/4/kapai_button_item/empty_add");

            Canvas linshiC = linshiGB.GetComponent<Canvas>();
            // A Canvas is added once and reused on later polls.
            if (null == linshiC) {
                linshiC = linshiGB.AddComponent<Canvas>();
            }
            linshiC.overrideSorting = true;
            linshiC.sortingLayerName = "UI";
            linshiC.sortingOrder = 200;
        }
    }
#pragma warning disable 162,429
    /// <summary>
    /// Runs until OnDisVisible stops it. The handle is replaced each time the screen is shown.
    /// </summary>
    private IEnumerator PollGuideSlot()
    {
        // The loop yields every 0.1 s and has no exit of its own.
        while (true)
        {
            RaiseGuideSlotOverlay();
            yield return new WaitForSeconds(0.1f);
        }
    }
  
    /// <summary>
    /// Resets the mode to Normal, stops 2D story audio and stops the guide polling coroutine.
    /// </summary>
    protected override void OnDisVisible()
    {
        base.OnDisVisible();
        formationState = EnumFormationTeamState.Normal;
        // Story audio is stopped only when slot 1's card record exists.
        if(panelOneItemObjDataDic[1]!=null)
            Singleton<AudioManager>.Instance.Stop2DStory();
        if (pollGuideSlotCoroutine != null)
                        Singleton<Manager.CoroutineManager>.Instance.StopCoroutine(pollGuideSlotCoroutine);
    }
#pragma warning restore 162,429
    /// <summary>
    /// Releases everything OnLoad built: clears the lists and dictionaries, controller item data
    /// and font caches, deletes loaded instances, unregisters the freeze listener and stops
    /// countdowns.
    /// </summary>
    protected override void OnUnLoad()
    {
        // Cleared so a later open through CampOpenUI does not close into BattleFormationUI.
        backBattle = false;
        base.OnUnLoad();
        curWarshipGroupProfile.Clear();
        tempWarshipProfile.Clear();
        selectOrderList.Clear();
        unSelectOrderList.Clear();
        panelOneItemObjDataDic.Clear();
        formationBtnDataDic.Clear();
        formationDataDic.Clear();
        tempFormationDataDic.Clear();
        selecedWarShipList.Clear();
        formationPitProfileDataDic.Clear();
        tempFormationPitProfileDataDic.Clear();
        formationPitDataDic.Clear();
        controller.formationItemDataDic.Clear();

    
        #region config

        font_PlaneNum = null;

        font_ShipNum= null;
        font_FightCapacityNum= null;
        font_LevelText= null;
        font_ShipNameText= null;
        font_FormationZhengxinNum= null;
        font_NaiJiuNum= null;
        font_ShipBattleNum= null;
        font_Timetext= null;
        font_EnergyNum= null;
        font_InfoTime= null;
        font_InfoBufPer= null;
        font_InfoBufName= null;
        font_NoneBuf= null;
        font_NoneTime= null;
        font_KapaiShipName= null;
        font_KapaiFormation= null;
        font_KapaiLevel= null;
        font_LeftBtnName= null;
        font_MaxNum= null;
        font_PlusNum= null;
        font_MinusNum= null;
        font_PerNum= null;
        #endregion
        loadShipModelDic.Clear();

        // Each recorded instance is deleted before its asset path is unloaded once.
        foreach(KeyValuePair<string, List<GameObject>> keyPair in _loadObjDict)
        {
            for (int i = 0; i < keyPair.Value.Count; ++i)
            {
                if (keyPair.Value[i] != null)
                {
                    Summoner.AssetManager.DeleteAsset(keyPair.Value[i]);
                }
            }
            keyPair.Value.Clear();
            Summoner.AssetManager.Unload(keyPair.Key, false);
        }
        _loadObjDict.Clear();

        Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.GuideFreezeButton, SetFreezeState);

        // Countdown coroutines hold card records, so they are stopped with the rest.
        ClearCoroutine(timeDownList);
    }

    /// <summary>
    /// Stops each stored iterator through CoroutineManager, then empties the list; it works on the
    /// list passed in.
    /// </summary>
    private void ClearCoroutine(List<IEnumerator> timeDownList)
    {
        for (int i = 0; i < timeDownList.Count; i++)
        {
            Singleton<Manager.CoroutineManager>.Instance.StopCoroutine(timeDownList[i]);
        }
        timeDownList.Clear();
    }

    /// <summary>
    /// Reveals the six slot cards one at a time behind the mask; wait sets the gap between cards.
    /// </summary>
    public IEnumerator PlayPanelOneItemAnim(Dictionary<int, ItemObjData> itemObjDic, WaitForSeconds wait)
    {
        // The mask blocks input while the cards appear and is hidden after the final wait.
        if (maskObj != null)
        {
            maskObj.SetActive(true);
        }
        for (int i = 1; i <= itemObjDic.Count; i++)
        {
            // All six cards are hidden first, then revealed one per wait, which gives the
            // staggered entry.
            itemObjDic[i].itemObj.GetComponent<CanvasGroup>().alpha = 0;
        }
        for (int i = 1; i <= itemObjDic.Count; i++)
        {
            yield return wait;
            // The dictionary can be cleared by OnUnLoad while this coroutine is waiting.
            if(!itemObjDic.ContainsKey(i) || itemObjDic[i]==null)
            {
                continue;
            }
            itemObjDic[i].itemObj.SetActive(true);
            itemObjDic[i].itemObj.transform.GetComponent<Animation>().Play("kapai_button_itemBig");
        }
        // The 0.6 s wait lets the last card's animation finish before input is allowed again.
        yield return StaticCoroutine.WaitForSecond(0.6f);
        if (maskObj != null)
        {
            maskObj.SetActive(false);
        }
        
    }
    /// <summary>
    /// Returns to the formation view: shows the six cards, hides the pool, reloads every formation
    /// and its pits from UserManager, refreshes the button locks and shows the current formation.
    /// </summary>
    private void SetInitState()
    {
        closeBtn.SetActive(true);
        bgGroup1.SetActive(true);
        bgGroup2.SetActive(false);
        rightBtn.SetActive(false);
        // Cards reveal 0.005 s apart through the shared coroutine manager.
        Singleton<Manager.CoroutineManager>.Instance.StartCoroutine(PlayPanelOneItemAnim(panelOneItemObjDataDic, StaticCoroutine.WaitForSecond(0.005f)));

        // Formation data is reloaded from UserManager. Any unsent local pit edits are discarded.
        formationCount = Singleton<UserManager>.Instance.GetFormationNum();
        // GetFormationData returns the shared temp dictionary, so its entries are copied into
        // formationDataDic.
        Dictionary<int, FormationTeamData> tempFormaDataDic = GetFormationData(formationCount);
        formationDataDic.Clear();
        for (int formationIndex = 1; formationIndex <= tempFormaDataDic.Count; formationIndex++)
        {
            formationDataDic.Add(formationIndex, tempFormaDataDic[formationIndex]);
        }
        // Pit states start as one entry per ship and are rewritten as six per formation when
        // leaving it.
        Dictionary<int, FormationPitProfileData> tempPitData = GetFormationPitInfo(formationDataDic, formationCount);
        formationPitProfileDataDic.Clear();
        for (int formationIndex = 1; formationIndex <= tempPitData.Count; formationIndex++)
        {
            formationPitProfileDataDic.Add(formationIndex, tempPitData[formationIndex]);
        }
        // formationCount may have grown after an unlock, so lock masks are refreshed here.
        SetLeftBtnGroupState(formationBtnDataDic, formationCount, maxFormationCount);
        // The state is set first because ShowCurrentFormationInfo returns early in any other
        // state.
        curFormationState = EnumFormationState.SelectedFormationInfo;
        ShowCurrentFormationInfo();

        // Plays the line of curSelectShip, the ship picked in the pool, if any.
        PlayAddShipVoice();
    }


    /// <summary>
    /// 设置左侧按钮组 图标状态 锁定状态
    /// </summary>
    /// <param name="formationBtnDataDic"></param>
    /// <param name="formationCount"></param>
    /// <param name="childCount"></param>
    public void SetLeftBtnGroupState(Dictionary<int, BtnChildObjData> formationBtnDataDic,int formationCount,int childCount)
    {

        // childCount is maxFormationCount, so every instantiated button is either locked or
        // unlocked here.
        for (int formationIdIndex = 1; formationIdIndex <= childCount; formationIdIndex++)
        {
            // Buttons past the unlocked count show the mask and lock.
            if (formationIdIndex > formationCount)
            {
                formationBtnDataDic[formationIdIndex].Mask.SetActive(true);
                formationBtnDataDic[formationIdIndex].LockObj.SetActive(true);
            }
            else
            {
                formationBtnDataDic[formationIdIndex].Mask.SetActive(false);
                formationBtnDataDic[formationIdIndex].LockObj.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Un-highlights the current filter and sort entries and points both at entry 0.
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
        // Only the highlight is reset. shipType and orderType keep their values until the next
        // pool open.
        curDisplayTypeBtn = GetUIObject(displayTypeBtnGroup.transform, "0").transform;
        curSortTypeBtn = GetUIObject(rankBtnGroup.transform, "0").transform;
    }

    /// <summary>
    /// 打开舰船池，选择当前位置的舰船
    /// </summary>
    public void ItemBtnGoFormationClick(PointerEventData data)
    {
        // Card clicks are ignored during the guide and while a drag is in progress.
        if (isGuiding || isDraging)
        {
            return;
        }
        curSelectShip = null;

        // The slot number comes from the card's grandparent name, which
        // AddItemTopanelOneItemObjDataDic renames to "1".."6".
        curSelectIndex =byte.Parse(data.pointerPress.transform.parent.parent.name);
        // Switching state here makes ItemBtnClick accept pool clicks and FormationBtnClick ignore
        // the left buttons.
        curFormationState = EnumFormationState.FormationInfoPool;
        // The Sciamachy_entranceUI overlay is hidden while the pool is open.
        if(UIManager.Instance.HasUI(UIBase<Sciamachy_entranceUI>.Instance))
        {
            UIBase<Sciamachy_entranceUI>.Instance.SetVisible(false,0);
        }
        // Swaps the six-card panel for the pool panel and its filter buttons.
        bgGroup1.SetActive(false);
        bgGroup2.SetActive(true);
        rightBtn.SetActive(true);
        // Every unlocked formation button except the current one is masked, so the formation
        // cannot be switched while the pool is open.
        for (int i = 1; i <= formationCount; i++)
        {
            if (i != curFormationIndex)
                formationBtnDataDic[i].Mask.SetActive(true);
        }
        // Recycles the pool items before the list is rebuilt with the new ships.
        RecycleFormationInfo();
        // At this point curWarshipGroupProfile still holds the current formation's ships, which
        // ShowFormationInfoPool copies into the working lists.
        ShowFormationInfoPool();
    }

    /// <summary>
    /// Returns true and shows a tip when the current formation's profile is flagged Expedition;
    /// callers then abandon the edit.
    /// </summary>
    private bool CheckExpedition()
    {
        if(formationDataDic[curFormationIndex].formationProfile.Expedition)
        {
            string str=Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(67992).text;
            UIBase<ShowTipsUI>.Instance.ShowTips(str,1);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Starts a card drag: records the card and its slot, raises the card above its siblings and
    /// lets raycasts pass through it.
    /// </summary>
    private void ItemBeginDrag(PointerEventData data)
    {
        // Evaluated before the other checks, so the tip also shows when another condition refuses
        // the drag.
        bool isCanCarry = CheckExpedition();
        // Drags are refused while a drag is in progress, while the guide freezes buttons, or when
        // the formation is on expedition. CheckExpedition also shows the tip.
        if (isDraging || (isFreezeBtn && UIBase<GuideUI>.Instance.IsVisible) || isCanCarry)
        {
            return;
        }

        // Set before any later step so clicks and long presses are blocked for the rest of the
        // drag.
        isDraging = true;
        
        // The drag starts on the card's Button child; its parent is the card and the card's parent
        // is the slot named "1".."6".
        curParentTrans = data.pointerDrag.transform.parent.parent;
        curDragParent = curParentTrans;
        curDragItemTrans = data.pointerDrag.transform.parent;
        curItemRectTrans = curDragItemTrans as RectTransform;
        // The dragged card gets its own overriding Canvas so it draws above sibling cards. It also
        // needs a GraphicRaycaster so its children stay clickable once the Canvas exists.
        GraphicRaycaster graphic = curDragItemTrans.gameObject.GetComponent<GraphicRaycaster>();
        if (graphic == null)
        {
            graphic = curDragItemTrans.gameObject.AddComponent<GraphicRaycaster>();
        }
        Canvas canvas = curDragItemTrans.gameObject.GetComponent<Canvas>();
        if (canvas == null)
        {
            canvas = curDragItemTrans.gameObject.AddComponent<Canvas>();
        }
        canvas.overrideSorting = true;
        canvas.sortingLayerName = "UI";
        // Order 2 keeps the dragged card above the resting cards at order 1.
        canvas.sortingOrder = 2;
        // Raycasts pass through the dragged card so pointerCurrentRaycast reports the slot or card
        // underneath it.
        curDragItemTrans.GetComponent<CanvasGroup>().blocksRaycasts = false;
    }

    /// <summary>
    /// Moves the dragged card horizontally under the pointer and triggers a swap when it reaches
    /// another card.
    /// </summary>
    private void ItemDrayClick(PointerEventData eventData)
    {
        // Drag callbacks from any card other than the one that began the drag are ignored.
        if (curDragItemTrans != eventData.pointerDrag.transform.parent)
        {
            return;
        }
        // Converts the pointer to a world point on the dragged card's plane; nothing moves when
        // the conversion fails.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(curItemRectTrans, eventData.position, eventData.pressEventCamera, out globalMousePos))
        {
            // The y is kept at the card's own y so the card moves only along the row.
            globalMousePos.y = eventData.pointerDrag.transform.parent.position.y;
            Transform startTrans= GetUIObject("BGGroup1/1").transform;
            Transform endTrans = GetUIObject("BGGroup1/6").transform;
            // The x is kept between slot 1 and slot 6, so the card cannot leave the row.
            globalMousePos.x = Mathf.Clamp(globalMousePos.x, startTrans.position.x, endTrans.position.x);
            curDragItemTrans.position = globalMousePos;
        }

        // Nothing is under the pointer when it is outside all graphics; no swap is attempted then.
        GameObject curRayCheckGameObj = eventData.pointerCurrentRaycast.gameObject;
        if (curRayCheckGameObj == null) 
        {
            return;
        }
         
        // Positive when the dragged card is to the right of the hit object.
        float distanceDragUp = curDragItemTrans.transform.position.x - curRayCheckGameObj.transform.position.x;
        // A swap fires once the dragged card's x comes within 2.5 world units of the card under
        // the pointer. isOpen then blocks further swaps until the 0.01s move tween in
        // SetParentAndPos finishes; without it, every drag frame over the same card would swap
        // back and forth.
        if (Mathf.Abs(distanceDragUp) < 2.5f &&
            curDragItemTrans != curRayCheckGameObj.transform &&
            !isOpen)
        {
            // ChangeItemPos uses the same event to find the target under the pointer.
            ChangeItemPos(eventData);
            isOpen = true;
        }
    }
    /// <summary>
    /// 拖拽临结结束，如果是grid，恢复item到grid位置，设置当前位置的舰船聚焦信息，如果是item，就相互切换位置
    /// </summary>
    /// <param name="data"></param>
    private void ChangeItemPos(PointerEventData data)
    {
        // The raycast hits a child of the slot or card, so the parent decides whether this is an
        // empty "Grid" slot or an "Item" card.
        GameObject curRayCheckGameObj = data.pointerCurrentRaycast.gameObject.transform.parent.gameObject;

        // Handles the object under the pointer by its tag: Grid moves into an empty slot, Item
        // swaps cards, and anything else sends the card home.
        if (curRayCheckGameObj != null)
        {
            // For an empty slot the data swap uses the dragged card's home slot name and the
            // target slot's name.
            if (curRayCheckGameObj.tag == "Grid")
            {
                //恢复item位置
                int baseIndex = int.Parse(curParentTrans.name);
                // The Grid object is itself the slot, so its name is the target index.
                int tarIndex = int.Parse(curRayCheckGameObj.transform.name);
                FormationPitData temp = null;
                // Both dictionaries are swapped together so that key N in panelOneItemObjDataDic
                // and formationPitDataDic always describes the same visual slot N.
                if (formationPitDataDic.TryGetValue(baseIndex, out temp))
                {
                    ItemObjData itemObjDataTemp = panelOneItemObjDataDic[baseIndex];
                    panelOneItemObjDataDic[baseIndex] = panelOneItemObjDataDic[tarIndex];
                    panelOneItemObjDataDic[tarIndex] = itemObjDataTemp;
                    formationPitDataDic[baseIndex] = formationPitDataDic[tarIndex];
                    formationPitDataDic[tarIndex] = temp;
                }

                // The dragged card is reparented into the empty slot; this branch does not set
                // isDragSendReq, so no request follows.
                SetParentAndPos(curDragItemTrans, curRayCheckGameObj.transform);
                // Captain styling is reapplied because slot contents changed.
                SetLader();
            }
            else if (curRayCheckGameObj.tag == "Item")
            {
                // The dragged card's current home slot number.
                int baseIndex = int.Parse(curParentTrans.name);
                // Only the card root counts as a swap target; other "Item"-tagged children are
                // ignored.
                if (curRayCheckGameObj.transform.name != "kapai_button_item")
                    return;

                // The target card's parent is its slot, so the slot name gives the target index.
                int tarIndex = int.Parse(curRayCheckGameObj.transform.parent.name);
                FormationPitData temp = null;
                if (formationPitDataDic.TryGetValue(baseIndex, out temp))
                {
                    ItemObjData itemObjDataTemp = panelOneItemObjDataDic[baseIndex];

                    panelOneItemObjDataDic[baseIndex] = panelOneItemObjDataDic[tarIndex];
                    panelOneItemObjDataDic[tarIndex] = itemObjDataTemp;
                    formationPitDataDic[baseIndex] = formationPitDataDic[tarIndex];
                    formationPitDataDic[tarIndex] = temp;

                    // PitNum is rewritten only for occupied slots, because an empty slot has no
                    // shipProfile. For example, dragging the ship from slot 4 onto slot 1 gives it
                    // PitNum 1, which makes it the captain.
                    if (formationPitDataDic[baseIndex].curPitState != 0)
                    {
                        formationPitDataDic[baseIndex].shipProfile.PitNum = (byte)baseIndex;
                    }
                    if (formationPitDataDic[tarIndex].curPitState != 0)
                    {
                        formationPitDataDic[tarIndex].shipProfile.PitNum = (byte)tarIndex;
                    }

                    // The server request is deferred to ItemEndDrag, so it is sent only once per
                    // drag even after several swaps.
                    isDragSendReq = true;
                }

                // The card under the pointer moves into the dragged card's old slot. The dragged
                // card's home becomes the target slot, and ItemEndDrag snaps it there.
                curDragParent = curRayCheckGameObj.transform.parent;
                // The target card moves into the dragged card's previous home slot.
                SetParentAndPos(curRayCheckGameObj.transform, curParentTrans);
                // The dragged card's home becomes the target slot, so a further swap in the same
                // drag starts from there.
                curParentTrans = curDragParent;

                SetLader();
            }
            else
            {
                // Any other tag returns the dragged card to its home slot.
                SetParentAndPos(curDragItemTrans, curParentTrans);
            }
        }
        else
        {
            SetParentAndPos(curDragItemTrans, curParentTrans);
        }

    }
    /// <summary>
    /// Ends a drag: snaps the card into its home slot, restores raycasts and sorting, sends the
    /// formation if a card swap happened, and reports the guide result.
    /// </summary>
    private void ItemEndDrag(PointerEventData data)
    {
        // The end-drag callback is ignored for any card other than the one being dragged. This
        // also covers a drag that ItemBeginDrag refused, because curDragItemTrans is then null or
        // stale.
        if (curDragItemTrans != data.pointerDrag.transform.parent)
            return;
        //恢复层级
        //拖拽结束重设队长位置
        isDraging = false;
        // The dragged card returns to its latest home slot, which is the slot it was swapped into
        // or its original one.
        SetParentAndPos(curDragItemTrans, curDragParent);

        // Raycasts are restored so the card can be clicked and dragged again.
        curDragItemTrans.GetComponent<CanvasGroup>().blocksRaycasts = true;
        Canvas canvas = curDragItemTrans.GetComponent<Canvas>();
        // Sort order 1 stays just above neighbours. The value 2 used while dragging is set in
        // ItemBeginDrag.
        canvas.sortingOrder = 1;
        
        // The send uses curWarshipGroupProfile, whose profiles already carry the swapped PitNums.
        if(isDragSendReq)
        {
            // curWarshipGroupProfile holds the formation's ships in this view, and their PitNums
            // were rewritten during the swaps.
            SureFormationClick(curWarshipGroupProfile);
        }
        if (isGuiding)
        {
            // During the guide, only a drop into slot 1 ends the guide step. Any other slot sends
            // a failure and keeps the card above the guide overlay at order 101.
            if (curDragParent.name == "1")
            {
                isGuiding = false;
                gameEvent.Param = true;
                Singleton<Game.Event.EventCenter>.Instance.SendEvent(Game.Event.EnumEventType.FormationGuideEnd, gameEvent);
            }
            else
            {
                gameEvent.Param = false;
                canvas.sortingOrder = 101;
                Singleton<Game.Event.EventCenter>.Instance.SendEvent(Game.Event.EnumEventType.FormationGuideEnd, gameEvent);
            }

        }
        // Cleared so stray drag callbacks for this card are rejected until the next ItemBeginDrag.
        curDragItemTrans = null;
    }
    /// <summary>
    /// 点击移除按钮
    /// </summary>
    /// <param name="data"></param>
    private void RemoveBtnClick(PointerEventData data)
    {
        // The pit of the slot whose card opened the pool; an empty pit skips the removal.
        FormationPitData pitData = formationPitDataDic[curSelectIndex];
        if (pitData.curPitState != 0)
        {
            WarShipProfile shipProfile = pitData.shipProfile;
            // The same index is removed from both lists because they are kept in parallel order.
            int indexInTempShipProfile = GetIndexInSelectList(tempWarshipProfile, shipProfile.InstanceId);
            if (indexInTempShipProfile >= 0)
            {
                tempWarshipProfile.RemoveAt(indexInTempShipProfile);
                selecedWarShipList.RemoveAt(indexInTempShipProfile);
            }

            // The pit is marked empty locally; its shipProfile is left in place.
            pitData.curPitState = 0;
           
        }
        curSelectShip = null;
        // Removal sends selecedWarShipList, not the pit state. The emptied pit is only reflected
        // in local pit data.
        SureFormationClick(selecedWarShipList);
    }

    /// <summary>
    /// The lock button's grandparent is the pool item, whose name is the 1-based index into
    /// curWarshipGroupProfile.
    /// </summary>
    private void LockBtnClick(PointerEventData data)
    {
       
        Transform parent = data.pointerPress.transform.parent.parent;
        int realIndex = int.Parse(parent.name);
       
        // curWarshipGroupProfile is indexed by the 1-based item name. The controller's item data
        // is keyed by realIndex + 1 from the warp item, and GetLockSuccess uses that key later.
        lockShipProfile = curWarshipGroupProfile[realIndex - 1];
        UIWarpContentItem itemDetail = parent.GetComponent<UIWarpContentItem>();
        curLockItemIndex = itemDetail.realIndex + 1;
        // The lock state is changed only when the reply calls GetLockSuccess.
        controller.SendLockReq(lockShipProfile);
    }

    /// <summary>
    /// Called on the lock reply: flips LockState of the pending ship, swaps the card's lock sprite
    /// and mirrors the change into UserManager's formations.
    /// </summary>
    public void GetLockSuccess()
    {
        if (lockShipProfile == null)
        {
            return;
        }
        // Uses the controller key saved in LockBtnClick, which is realIndex + 1 from the warp
        // item.
        FormationTeamController.FormationItemData itemObjData = controller.GetFormationItemData(curLockItemIndex);
        // LockState is flipped locally only after the server confirms. The same flip is mirrored
        // in every formation's copy of the ship that has the same InstanceId.
        if (!lockShipProfile.LockState)
        {
            itemObjData.lockObj.GetComponent<Image>().sprite = lockSprite;
            lockShipProfile.LockState = true;

            SetFormationShipLockState(true);
        }
        else
        {
            itemObjData.lockObj.GetComponent<Image>().sprite = openSprite;
            lockShipProfile.LockState = false;

            SetFormationShipLockState(false);
        }
    }

    /// <summary>
    /// 设置界面上显示的锁定状态
    /// </summary>
    /// <param name="isLock"></param>
    private void SetFormationShipLockState(bool isLock)
    {
        // Works on UserManager's formation list, not on this screen's formationDataDic.
        List<FormationProfile> formationList = Singleton<UserManager>.Instance.GetFormationList();
        for (int formationIndex = 0; formationIndex < formationList.Count; formationIndex++)
        {

            List<WarShipProfile> temp = formationList[formationIndex].WarshipGroup;
            for (int i = 0; i < temp.Count; i++)
            {
                // Each formation holds its own WarShipProfile entry, so the match is by InstanceId
                // and the search stops after the first hit per formation.
                if (temp[i].InstanceId == lockShipProfile.InstanceId)
                {
                    temp[i].LockState = isLock;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 点击右侧显示池里的
    /// 添加进编队
    /// 如果编队中有则换位置，否则添加入位置
    /// </summary>
    /// <param name="data"></param>
    public void ItemBtnClick(PointerEventData data)
    {
        // Clicks in any other state, including SendServer, are ignored.
        if (curFormationState == EnumFormationState.FormationInfoPool)
        {
            GameObject pressedObj = data.pointerPress;

            // The pool item's parent name is its 1-based real index. Index 1 in the pool is the
            // remove button, so realIndex - 1 maps to ships because InitFormationInfoInPool shifts
            // by one. The list lookup here uses realIndex - 1 directly.
            int realIndex = int.Parse(pressedObj.transform.parent.name);
            WarShipProfile selectShipPro = curWarshipGroupProfile[realIndex - 1];
            curSelectShip = null;
            //检测该船是否在其他编队中，是否在当前编队中，标记是否有相同类型的船
            bool isInOtherFormation = CheckOtherFormationChose(selectShipPro.InstanceId, selectShipPro.WarshipConfigID);
            bool isInCurFormation = CheckInCurFormation(selectShipPro.InstanceId);
            bool isHaveSameTypeShip = CheckIsHaveSameTypeInCurFormation(selectShipPro.InstanceId, selectShipPro.WarshipConfigID);
            // The pit of the slot that opened the pool.
            FormationPitData curSelectPitData = formationPitDataDic[curSelectIndex];
            // Branches depend on whether the chosen slot is occupied, and then on whether the
            // clicked ship is already in this formation, is in another formation, or matches a
            // type already present.
            if (curSelectPitData.curPitState != 0)
            {
                if (isInCurFormation)
                {
                    curSelectShip = selectShipPro;
                    // Clicking the ship that already sits in this slot resends the formation
                    // unchanged.
                    if (selectShipPro.InstanceId == curSelectPitData.shipProfile.InstanceId)
                    {
                        #region 点击该艘船位置上的编队
                        // The server still receives the unchanged list; the screen rebuilds on
                        // success.
                        SureFormationClick(selecedWarShipList);
                        #endregion
                    }
                    else
                    {
                        #region 点击编队中的其他船
                        // Moving a ship within the formation: the ship in this slot is dropped
                        // from the selection, and the clicked ship's old slot is then cleared.
                        // GetFormationPitDataIndex runs before RemoveAndChangeData, so the old
                        // slot is found before this slot is given the ship.
                        int changePitDataIndex = GetFormationPitDataIndex(selectShipPro);
                        // Replaces the ship in this slot with the clicked ship and drops the
                        // replaced ship from both working lists.
                        RemoveAndChangeData(selectShipPro,curSelectPitData);
                        // The clicked ship's former slot is emptied after it moves here.
                        formationPitDataDic[changePitDataIndex].curPitState = 0;
                        SureFormationClick(selecedWarShipList);
                        #endregion 
                    }

                }
                else
                {// 点击不在编队中的船
                    if (!isInOtherFormation)
                    {
                        // A same-type replacement is allowed only when it replaces the ship of
                        // that type in this very slot. For example, swapping one copy of a config
                        // ID for another copy.
                        bool isInSamePit= SamePitSameTypeInCurFormation(curSelectPitData.shipProfile, selectShipPro);
                        if (!isHaveSameTypeShip)
                        {
                            #region 点击的船不在其他编队中，当前编队中没有相同类型的船
                            // No other ship of this type is present, so the clicked ship replaces
                            // the one in this slot.
                            curSelectShip = selectShipPro;
                            RemoveAndChangeData(selectShipPro, curSelectPitData);
                            // The new ship is appended to both lists after RemoveAndChangeData
                            // removed the old one at the same index, which keeps them parallel.
                            tempWarshipProfile.Add(selectShipPro);
                            selecedWarShipList.Add(selectShipPro);
                            SureFormationClick(selecedWarShipList);
                            #endregion
                        }
                        else if(isInSamePit)
                        {
                            #region 点击的船不在其他编队中，但当前编队中有相同类型的船
                            // The replaced ship is the one sharing the type, so after the swap the
                            // formation still has one ship of that type.
                            curSelectShip = selectShipPro;                         
                            RemoveAndChangeData(selectShipPro, curSelectPitData);
                            tempWarshipProfile.Add(selectShipPro);
                            selecedWarShipList.Add(selectShipPro);
                            SureFormationClick(selecedWarShipList);
                            #endregion
                        }
                        else
                        {
                            #region 当前位置有船并且当前编队中的船有相同的类型
                            // Refused: another slot already holds a ship of this type.
                            ShowSameTypeTip();
                            #endregion

                        }
                    }
                    else
                    {
                        #region 换船的类型为其他编队的
                        // Refused: the ship belongs to another formation or the defend formation.
                        ShowInOtherTip();
                        #endregion
                    }
                }
            }
            else
            {
                //当点击的位置为空
                if (isInCurFormation)
                {
                    #region 选择的船在当前编队中，并且切换位置
                    curSelectShip = selectShipPro;
                    // An empty slot receives a ship already in the formation. Its previous slot
                    // is found first, then the ship is written here and the previous slot cleared.
                    int changePitDataIndex = GetFormationPitDataIndex(selectShipPro);
                    // The slot index is a byte from the card name, so PitNum takes values 1..6.
                    selectShipPro.PitNum = curSelectIndex;
                    formationPitDataDic[curSelectIndex].shipProfile = selectShipPro;
                    formationPitDataDic[curSelectIndex].curPitState = 1;
                    formationPitDataDic[changePitDataIndex].curPitState = 0;
                    SureFormationClick(selecedWarShipList);
                    #endregion
                }
                else
                {
                    // A new ship is added only if it is in no other formation, including the
                    // defend formation, and no other instance with the same WarshipConfigID is
                    // selected.
                    if (!isHaveSameTypeShip && !isInOtherFormation)
                    {
                        #region 可以编队并且吧数据加入到编队中    
                        curSelectShip = selectShipPro;
                        // The new ship takes this slot's number as PitNum before it is added to
                        // both working lists.
                        selectShipPro.PitNum = curSelectIndex;
                        tempWarshipProfile.Add(selectShipPro);
                        selecedWarShipList.Add(selectShipPro);
                        formationPitDataDic[curSelectIndex].shipProfile = selectShipPro;
                        formationPitDataDic[curSelectIndex].curPitState = 1;
                        SureFormationClick(selecedWarShipList);
                        #endregion
                    }
                    else if(isInOtherFormation)
                    {
                        #region 换船的类型为其他编队的
                        // Checked before the type rule, so a ship in another formation gets that
                        // tip even when its type also clashes.
                        ShowInOtherTip();
                        #endregion 
                    }
                    else if(isHaveSameTypeShip)
                    {
                        #region 当前编队中的船有相同的类型
                        ShowSameTypeTip();
                        #endregion 

                    }
                }
            }

        }
    }

        /// <summary>
        /// Plays the error sound and shows the same-type tip; the formation is not changed.
        /// </summary>
        private void ShowSameTypeTip()
        {
            string sameTypeTip = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(73040).text;
            OldVersionVoiceInfo oldVoice1 = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo(
                                    "UI_Error",
                                    "Ingame_Ship",
                                    null, null, null, false, false, 1
                                    );
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.OldVersionVoice, oldVoice1);

            UIBase<ShowTipsUI>.Instance.ShowTips(sameTypeTip, 1);
        }

        /// <summary>
        /// Plays the error sound and shows the in-other-formation tip; the formation is not
        /// changed.
        /// </summary>
        private void ShowInOtherTip()
        {
            string str = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(73810).text;
            OldVersionVoiceInfo oldVoice1 = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo(
                                    "UI_Error",
                                    "Ingame_Ship",
                                    null, null, null, false, false, 1
                                    );
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.OldVersionVoice, oldVoice1);

           UIBase<ShowTipsUI>.Instance.ShowTips(str, 1);
        }

    /// <summary>
    /// 移除编队Data，赋值位置Data
    /// </summary>
    /// <param name="shipProfile"></param>
    /// <param name="pitData"></param>
    private void RemoveAndChangeData(WarShipProfile shipProfile,FormationPitData pitData)
    {
        // Only called for an occupied pit, so pitData.shipProfile holds the ship being replaced.
        WarShipProfile warship = pitData.shipProfile;
        // The index found in tempWarshipProfile is also used for selecedWarShipList. Both lists
        // are filled in the same order in ShowFormationInfoPool and updated together, so the index
        // must stay valid in both.
        int indexInTempShipProfile = GetIndexInSelectList(tempWarshipProfile, warship.InstanceId);
        if (indexInTempShipProfile >= 0)
        {
            tempWarshipProfile.RemoveAt(indexInTempShipProfile);
            selecedWarShipList.RemoveAt(indexInTempShipProfile);
        }
        // The new ship takes the slot chosen in the pool, and the pit becomes occupied.
        shipProfile.PitNum = curSelectIndex;
        formationPitDataDic[curSelectIndex].shipProfile = shipProfile;
        formationPitDataDic[curSelectIndex].curPitState = 1;
    }

    /// <summary>
    /// 左侧按钮动画完毕后直接触发
    /// </summary>
    /// <param name="obj"></param>
    private void PlayLeftBtnAnim(GameObject obj)
    {
        // Animation-complete callback of the raised left button; it re-enables formation switching
        // and closing.
        canClick = true;
    }

    /// <summary>
    /// 关闭事件
    /// </summary>
    /// <param name="data"></param>
    private void CloseClick(PointerEventData data)
    {
        // In the formation view, closing first validates captains and ship count; in the pool view
        // it cancels the pool instead.
        if (curFormationState == EnumFormationState.SelectedFormationInfo)
        {

            if (isDraging)
            {
                return;
            }
            //1.检查编队 //重新拷贝数据
            SetCurFormationPitStateInfo(curFormationIndex, formationCount, formationPitProfileDataDic, formationPitDataDic);

            //2.检查编队是否有队长 
            int captainFormationNum=1;
            // IsHaveCaptain writes the total ship count here, counting only up to a failing
            // formation.
            int sameShipNum = 0;
            // Closing is blocked when any non-empty formation lacks a ship at PitNum 1 (the
            // captain), or when all formations together hold zero ships.
            bool isHaveCaptain = IsHaveCaptain(ref captainFormationNum, ref sameShipNum, formationDataDic);
            if (!isHaveCaptain)
            {
                // The format receives the number of the first formation lacking a captain.
                string str = string.Format(captainTipFormate, captainFormationNum);
                UIBase<ShowTipsUI>.Instance.ShowTips(str,1);
                //提示XX编队 缺少指挥舰，无法出战
            }
            else if(sameShipNum==0)
            {
                // Shown when no formation holds any ship.
                string str = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(13040101).text;
                UIBase<ShowTipsUI>.Instance.ShowTips(str, 1);
            }
            else
            {
                // canClick is false while a formation-switch animation is running, and
                // PlayLeftBtnAnim sets it back.
                if (!canClick){
                    return;
                }
                // Camera movement is restored only when the screen actually closes.
                CameraController.Instance.IsAllowMove = true;
                if (formationState == EnumFormationTeamState.Sciamachy)//竞技场
                {
                    // In Sciamachy mode the UI stack returns to SciamachyUI.
                    UIManager.Instance.Backward(true, UIBase<SciamachyUI>.Instance);
                }
                else
                {
                    if(backBattle)
                    {
                        // Opened through OpenUI: closing replaces this screen with
                        // BattleFormationUI instead of going back.
                        UIManager.Instance.Replace(UIBase<BattleFormationUI>.Instance);
                    }
                    else
                    {
                        UIManager.Instance.Backward(true);
                    }
                }
            }
        }
        else if (curFormationState == EnumFormationState.FormationInfoPool)
        {
            // Cancelling rebuilds from UserManager through SetInitState, discarding unsent pool
            // changes.
            CancleFormationClick(data);
            if (UIManager.Instance.HasUI(UIBase<Sciamachy_entranceUI>.Instance))
            {
                UIBase<Sciamachy_entranceUI>.Instance.SetVisible(true,0);
            }
        }
    }

    /// <summary>
    /// 编队按钮点击事件
    /// </summary>
    /// <param name="data"></param>
    private void FormationBtnClick(PointerEventData data)
    {
        // Formation switching is allowed only in the formation view and while no switch animation
        // runs.
        if (curFormationState != EnumFormationState.SelectedFormationInfo)
            return;
        if (!canClick)
        {
            return;
        }
        // Cleared here and set back by PlayLeftBtnAnim when the new button's animation completes,
        // or at once for a locked button.
        canClick = false;


        // The click target is Button_group, so its parent carries the button number.
        string btnName = data.pointerPress.transform.parent.name;

        // Buttons past formationCount are locked. The unlock costs come from
        // itemList[formationCount - 1], so the next locked formation uses the entry at index
        // formationCount - 1. For example, with 2 formations owned, entry 1 is used.
        if (byte.Parse(btnName) > formationCount)
        {
            LevelConfig levelConfig = Singleton<DataCenter>.Instance.GetConfigData<LevelConfig>(levelUnlockConfig.itemList[formationCount - 1].itemcnt);

            // The level config id is shown as two 2-digit parts. For example, id 10203 shows as
            // "2-3" (10203/100%100 = 2, 10203%100 = 3).
            string content = string.Format(unlockFormate, levelConfig.id / 100 % 100 + "-" + levelConfig.id % 100, levelUnlockConfig.itemList[formationCount-1].itemid);//左下角提示的材料
            // The diamond cost and its item id come from the same itemList index as the level
            // condition.
            string btnContent = string.Format(diamondFormate, diamondUnlockConfig.itemList[formationCount - 1].itemcnt, diamondUnlockConfig.itemList[formationCount - 1].itemid);// 钻石的材料
            // Confirming the dialog calls SureBuyLevelUnLock.
            UIBase<ToolTipBoxUI>.Instance.Show(EnumContentTipsType.BigSmallChara, EnumBtnTipsType.TwoBtn, content, btnContent, cancleFormate, sureFormate, null, SureBuyLevelUnLock);
            // The click lock is released at once because no switch animation plays for a locked
            // button.
            canClick = true;
            return;
        }

        // ShowCurrentFormationInfo reads tempIndex as the formation to show.
        tempIndex = byte.Parse(btnName);
        ShowCurrentFormationInfo();
        PlayDoTweenAnim();
    }

    /// <summary>
    /// Plays the capacity tween backwards, then forwards, on each show and each formation switch.
    /// </summary>
    private void PlayDoTweenAnim()
    {
        fightCapacityAnim.DOPlayBackwards();
        fightCapacityAnim.DOPlayForward();
    }
    /// <summary>
    /// 长按查看船只详情
    /// </summary>
    /// <param name="go"></param>
    private void LongPressItemBtnClick(GameObject go)
    {
        // Long press is ignored during the guide, during a guide freeze while the guide UI is
        // visible, and during a drag.
        if (isGuiding || (isFreezeBtn && UIBase<GuideUI>.Instance.IsVisible) || isDraging)
        {
            return;
        }
        // Ship details are not available on the arena (Sciamachy) formation screen.
        if(formationState==EnumFormationTeamState.Sciamachy)
        {
            return;
        }
        // The index source differs by view: the slot name for the six cards, the pool item name in
        // the pool.
        int realIndex = 0;
        WarShipProfile shipProfile = null;
        if (curFormationState == EnumFormationState.SelectedFormationInfo)
        {
            // The long-pressed object's grandparent is the slot named "1".."6".
            if (!int.TryParse(go.transform.parent.parent.name, out realIndex))
            {
                UDebug.LogWarning("not a number~");
            }
            // A failed parse leaves realIndex 0, and key 0 does not exist in the pit dictionary.
            if (formationPitDataDic[realIndex].curPitState == 0)
            {
                return;
            }
            shipProfile = formationPitDataDic[realIndex].shipProfile;
        }
        else
        {
            // In the pool the pressed object's parent name is the 1-based pool index.
            if (!int.TryParse(go.transform.parent.name, out realIndex))
            {
                UDebug.LogWarning("not a number~");
            }
            // realIndex - 1 indexes curWarshipGroupProfile, which holds the pool list in this
            // view.
            shipProfile = curWarshipGroupProfile[realIndex - 1];
        }

        // Ships on expedition open no detail screen.
        if (shipProfile.CurrentSelfState == EnumOwnedShipState.Expedition)
        {

            return;
        }

        // The detail screen reads the ship set here before it is opened.
        UIBase<CharacterDetailsUI>.Instance.CurShipProfile = shipProfile;
        UIManager.Instance.Forward(UIBase<CharacterDetailsUI>.Instance);
    }

    /// <summary>
    /// Checks the diamond cost for the next locked formation against the player's total and either
    /// sends the unlock request or shows a not-enough tip.
    /// </summary>
    private void SureBuyLevelUnLock()
    {
        // The gem check is only local. The unlock itself is granted by the server reply, which
        // calls GetBuyLevelUnLockSuccess.
        int diamondAmount = diamondUnlockConfig.itemList[formationCount - 1].itemcnt;//所需钻石数量
        {
            int curHaveDiamond = Singleton<UserManager>.Instance.GetAllDiamond();//当前拥有钻石
            if (curHaveDiamond >= diamondAmount)
            {
                controller.SendDiamondUnlockReq();
            }
            else
            {
                string str = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(73014).text;
                UIBase<ShowTipsUI>.Instance.ShowTips(str, 1);
            }
        }
    }

    /// <summary>
    /// Unlock reply handler; SetInitState re-reads formationCount so the new formation appears
    /// unlocked.
    /// </summary>
    public void GetBuyLevelUnLockSuccess()
    {
        // A reply arriving after the screen is hidden is ignored. OnVisible rebuilds the state
        // anyway.
        if (!isVisible)
        {
            return;
        }
        SetInitState();
    }

    /// <summary>
    /// 显示左侧条件列表
    /// </summary>
    /// <param name="data"></param>
    private void OpenDisplayTypeBtnClick(PointerEventData data)
    {
        // Opens the filter list and closes the sort list; the y scale of -1 flips the arrow to
        // show it is open.
        displayTypeBtnGroup.SetActive(true);
        rankBtnGroup.SetActive(false);
        closeTypeBtn.SetActive(true);
        displayTypeArrowObj.transform.localScale = new Vector3(1, -1, 1);
    }

    /// <summary>
    /// 显示右侧条件列表
    /// </summary>
    /// <param name="data"></param>
    private void OpenRankBtnClick(PointerEventData data)
    {
        // Opens the sort list and closes the filter list, flipping its arrow.
        displayTypeBtnGroup.SetActive(false);
        rankBtnGroup.SetActive(true);
        closeTypeBtn.SetActive(true);
        rankTypeArrowObj.transform.localScale = new Vector3(1, -1, 1);
    }

    /// <summary>
    /// 关闭左右侧条件列表
    /// </summary>
    /// <param name="data"></param>
    private void CloseTypeBtnClick(PointerEventData data)
    {
        // Closes both lists and restores both arrows to their normal orientation.
        displayTypeBtnGroup.SetActive(false);
        rankBtnGroup.SetActive(false);
        closeTypeBtn.SetActive(false);
        rankTypeArrowObj.transform.localScale = Vector3.one;
        displayTypeArrowObj.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// 点击显示类型
    /// </summary>
    /// <param name="data"></param>
    private void ShipTypeBtnGroupClick(PointerEventData data)
    {
        // The list closes on any pick; picking the entry already highlighted changes nothing else.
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
        // The new filter and the current sort both come from entry names; the choice is kept in
        // shipType and orderType for later opens.
        shipType = (ShipType)int.Parse(curDisplayTypeBtn.name);
        orderType = (CardOrderType) int.Parse(curSortTypeBtn.name);
        // Rebuilds the pool from tempWarshipProfile with the new filter.
        ShowShipTypeInPool(shipType, orderType);
    }

    /// <summary>
    /// 点击排序方式
    /// </summary>
    /// <param name="data"></param>
    private void RankTypeBtnGroupClick(PointerEventData data)
    {
        // Same flow as the filter click, for sort entries.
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
        shipType = (ShipType)int.Parse(curDisplayTypeBtn.name);
        // The sort changes and the filter stays as highlighted.
        orderType = (CardOrderType)int.Parse(curSortTypeBtn.name);
        ShowShipTypeInPool(shipType, orderType);
    }

    /// <summary>
    /// 每次编队点击确认编队
    /// </summary>
    /// <param name="selecedWarShipList"></param>
    public void SureFormationClick(List<WarShipProfile> selecedWarShipList)
    {
        // Sends the list for the current formation unless it is on expedition or the controller
        // finds a pit clash.
        bool isCanCarry = CheckExpedition();
        // No request is sent while the formation is on expedition or when the controller reports
        // duplicated pits.
        bool isSame = controller.CheckSamePit(selecedWarShipList);
        if (isCanCarry || isSame)
        {
            return;
        }
        // SendServer blocks pool clicks until FormationSuccess or FormationFailed resets the
        // state.
        curFormationState = EnumFormationState.SendServer;
        // The formation's ChooseFormation value is sent unchanged with the ship list.
        byte formationSelectType = formationDataDic[curFormationIndex].formationProfile.ChooseFormation;
        controller.SendWarShipTeamReq(curFormationIndex, formationSelectType, selecedWarShipList);
    }

    /// <summary>
    /// 点击取消编队
    /// </summary>
    private void CancleFormationClick(PointerEventData data)
    {
        // Discards unsent pool changes by reloading everything from UserManager.
        SetInitState();
    }
    /// <summary>
    /// 编队上传成功
    /// </summary>
    public void FormationSuccess()
    {
        // A pool edit rebuilds the whole screen and returns to the formation view. A drag edit
        // only unlocks input, because the cards were already moved locally.
        if (!isDragSendReq)
        {
            // This value is replaced at once by SetInitState, which ends in SelectedFormationInfo.
            curFormationState = EnumFormationState.FormationInfoPool;
            SetInitState();
            // The Sciamachy_entranceUI overlay hidden when the pool opened is shown again.
            if (UIManager.Instance.HasUI(UIBase<Sciamachy_entranceUI>.Instance))
            {
                UIBase<Sciamachy_entranceUI>.Instance.SetVisible(true,0);
            }
        }
        else
        {
            // After a drag send, input is unlocked and the drag flag cleared; the cards stay where
            // they were dropped.
            curFormationState = EnumFormationState.SelectedFormationInfo;
            isDragSendReq = false;
        }
 
    }


    /// <summary>
    /// Server rejection: a drag send returns to the formation view, a pool send returns to the
    /// pool.
    /// </summary>
    public void FormationFailed()
    {
        if(isDragSendReq)
        {
            curFormationState = EnumFormationState.SelectedFormationInfo;
            isDragSendReq = false;
        }
        else
        {
            // After a failed pool edit the pool stays open, but local pit and selection changes
            // are not rolled back here.
            curFormationState = EnumFormationState.FormationInfoPool;
        }
    }

    /// <summary>
    /// 获取编队基础数据
    /// </summary>
    /// <param name="formationCount"></param>
    /// <returns></returns>
    public Dictionary<int, FormationTeamData> GetFormationData(int formationCount)
    {
        // The shared dictionary is cleared on each call, so a previously returned reference sees
        // the new content.
        tempFormationDataDic.Clear();
        for (int formationId = 1; formationId <= formationCount; formationId++)
        {
            //获取编队基础数据
            FormationProfile curFormationProfile = Singleton<UserManager>.Instance.GetFormationProfile((byte)formationId);
            // A missing profile is skipped, leaving a gap in the keys. Callers that loop 1..Count
            // and index directly would then throw.
            if (curFormationProfile == null)
            {
                UDebug.LogWarning(formationId + " 编队为空");
                continue;
            }
            //获取编队数据
            FormationTeamData formationTeamData = new FormationTeamData(formationId, curFormationProfile);
            List<WarShipProfile> curWarshipGroupProfile = curFormationProfile.WarshipGroup;
            tempFormationDataDic.Add(formationId, formationTeamData);
        }
        return tempFormationDataDic;
    }
    /// <summary>
    /// Builds a pit state list per formation with one occupied entry per ship;
    /// SetCurFormationPitStateInfo later rewrites the current one as six states.
    /// </summary>
    public Dictionary<int, FormationPitProfileData> GetFormationPitInfo(Dictionary<int, FormationTeamData> tempFormaData ,int formationCount)
    {
        tempFormationPitProfileDataDic.Clear();
        //获取编队中船位的信息
        for (int formationIndex = 1; formationIndex <= formationCount; formationIndex++)
        {

            // This assumes GetFormationData filled every index from 1 to formationCount.
            FormationTeamData formationTeamData = tempFormaData[formationIndex];
            // teamNum holds the formation index.
            FormationPitProfileData curCamp = new FormationPitProfileData();
            curCamp.teamNum = formationIndex;
            List<WarShipProfile> curWarshipGroupProfile = formationTeamData.formationProfile.WarshipGroup;
            for (int i = 0; i < curWarshipGroupProfile.Count; i++)
            {
                // Every ship counts as an occupied pit (1). The stored list has one entry per
                // ship, not per slot.
                curCamp.pitStateList.Add(1);
            }
            tempFormationPitProfileDataDic.Add(formationIndex, curCamp);

        }

        return tempFormationPitProfileDataDic;
    }

    /// <summary>
    /// 检查点击的pit是否 为 举例点击船位的下标
    /// </summary>
    /// <param name="shipProfile"></param>
    /// <returns></returns>
    private int GetFormationPitDataIndex(WarShipProfile shipProfile)
    {
        // Slot keys are 1..6. This returns the first occupied slot holding the ship, or -1.
        for (int i = 1; i <= formationPitDataDic.Count; i++)
        {
            // The state is checked first because an emptied pit can still hold an old shipProfile.
            if (formationPitDataDic[i].curPitState == 1)
            {
                if (shipProfile.InstanceId == formationPitDataDic[i].shipProfile.InstanceId)
                {
                    return i;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// 重设右侧ITem
    /// </summary>
    private void RefreshItem()
    {
        // Re-runs item setup for every live pool item from the controller's item records.
        for (int itemIndex = 1; itemIndex <= controller.FormationItemNum; itemIndex++)
        {
            FormationTeamController.FormationItemData itemObjData = controller.GetFormationItemData(itemIndex);

            // Recycled items are named "-1" and are skipped, as are items whose data index is past
            // the end of the list.
            if (itemObjData.itemObj.name != "-1" && itemObjData.dataIndex <= curWarshipGroupProfile.Count)
            {
                // The stored indices are 1-based, and OnInitItemFormation adds 1, so both are
                // converted back first.
                OnInitItemFormation(itemObjData.itemObj, itemObjData.dataIndex - 1, itemObjData.realIndex - 1);
            }
        }
    }

    /// <summary>
    /// Linear search by InstanceId; returns the first index, or -1 with a warning when the ship is
    /// absent.
    /// </summary>
    private int GetIndexInSelectList(List<WarShipProfile> selectForma, ulong instanceID)
    {
        for (int i = 0; i < selectForma.Count; i++)
        {
            if (selectForma[i].InstanceId == instanceID)
            {
                return i;
            }
        }
        UDebug.LogWarning("编队中不存在在编号： " + instanceID);
        return -1;
    }

    /// <summary>
    /// 设置战斗力
    /// </summary>
    /// <param name="fightCapacityText"></param>
    public void UpdateTonnageFightCampacity(Text fightCapacityText, float curFightCapacity)
    {
        // The cast truncates, so 1234.9 is shown as 1234.
        Font_FightCapacityNum.SetText(fightCapacityText, (int)curFightCapacity);
    }

    /// <summary>
    /// 设置主界面中编队按钮状态
    /// </summary>
    /// <param name="formationBtnDataDic"></param>
    /// <param name="curFormationBtnData"></param>
    /// <param name="tempIndex"></param>
    /// <param name="bgGroup1"></param>
    /// <param name="formationCount"></param>
    /// <param name="isBattleFormationUI"></param>
    public byte SetLeftBtnState(Dictionary<int, BtnChildObjData> formationBtnDataDic,
                                ref BtnChildObjData curFormationBtnData,
                                byte tempIndex,
                                GameObject bgGroup1,
                                int formationCount,
                                bool isBattleFormationUI,
                                WaitForSeconds wait,
                                Dictionary<int, ItemObjData> panelOneItemObjDataDic,
                                AnimationCallUI.OnItemPlayAnimationComplete PlayLeftBtnAnim)
    {
        // Switches the raised left button and, for an unlocked index, reveals the cards and
        // refreshes ChooseFormationUI; returns the index that is now current.
        BtnChildObjData newBtnChildObjData = null;

        // An index with no button returns unchanged, with no sound or animation.
        if (!formationBtnDataDic.TryGetValue(tempIndex, out newBtnChildObjData))
        {
            return tempIndex;
        }
        // The switch sound plays on every accepted call, including reselecting the same button.
        OldVersionVoiceInfo oldVoice = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo(
                "UI_Switch",
                "Ingame_Ship",
                null, null, null, false, false, 1
                );
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.OldVersionVoice, oldVoice);
        // Plays the new button's raise animation.
        Util.PlayStartOrBackAnimation(newBtnChildObjData.Anim, "Label_item", false);
        // The new button's completion callback is set to the passed delegate, which re-enables
        // clicks.
        newBtnChildObjData.AnimCallUI.onItemPlayAnimationComplete = PlayLeftBtnAnim;
        // The previous button's animation is played backwards only when a different button is
        // chosen, so re-selecting leaves it raised.
        if (curFormationBtnData != null && curFormationBtnData != newBtnChildObjData)
        {
            Util.PlayStartOrBackAnimation(curFormationBtnData.Anim, "Label_item", true);
        }
        // The ref parameter lets the caller's field follow the newly raised button.
        curFormationBtnData = newBtnChildObjData;
        curFormationIndex = tempIndex;
        // A locked index hides the six cards. Unlike FormationBtnClick, this path keeps the locked
        // index as current.
        if (tempIndex > formationCount)
        {
            bgGroup1.SetActive(false);
            if (!isBattleFormationUI)
            {
                LevelConfig levelConfig = Singleton<DataCenter>.Instance.GetConfigData<LevelConfig>(levelUnlockConfig.itemList[formationCount - 1].itemcnt);
                string content = string.Format(unlockFormate, levelConfig.id / 100 % 100 + "-" + levelConfig.id % 100, levelUnlockConfig.itemList[formationCount - 1].itemid);//左下角提示的材料
                string btnContent = string.Format(diamondFormate, diamondUnlockConfig.itemList[formationCount - 1].itemcnt, diamondUnlockConfig.itemList[formationCount - 1].itemid);// 钻石的材料
                UIBase<ToolTipBoxUI>.Instance.Show(EnumContentTipsType.BigSmallChara, EnumBtnTipsType.TwoBtn, content, btnContent, cancleFormate, sureFormate, null, SureBuyLevelUnLock);
            }
            return curFormationIndex;
        }

        // For an unlocked index the six cards are shown and revealed again.
        bgGroup1.SetActive(true);


        Singleton<Manager.CoroutineManager>.Instance.StartCoroutine(PlayPanelOneItemAnim(panelOneItemObjDataDic, wait));

        // Updates ChooseFormationUI for the formation that is now current.
        SetChooseFormation();

        return curFormationIndex;
    }


    /// <summary>
    /// 切换编队 1、保存编队这是信息  重置Pit信息
    /// </summary>
    /// <param name="curFormationIndex"></param>
    /// <param name="formationCount"></param>
    /// <param name="formationPitProfileDataDic"></param>
    /// <param name="formationPitDataDic"></param>
    public void SetCurFormationPitStateInfo(int curFormationIndex,int formationCount,Dictionary<int,FormationPitProfileData> formationPitProfileDataDic,Dictionary<int,FormationPitData> formationPitDataDic)
    {

        // Only unlocked formations have an entry in formationPitProfileDataDic. A locked index
        // would throw.
        if (curFormationIndex <= formationCount)
        {
            // The list is rebuilt in place with six entries, one per pit in key order 1..6.
            FormationPitProfileData temp = formationPitProfileDataDic[curFormationIndex];
            temp.pitStateList.Clear();
            for (int pitIndex = 1; pitIndex <= 6; pitIndex++)
            {
                temp.pitStateList.Add(formationPitDataDic[pitIndex].curPitState);
            }
        }
    }

    /// <summary>
    /// 检查是否存在指挥舰 提示编队 
    /// </summary>
    /// <param name="formationDataDic"></param>
    /// <param name="formationNum"></param>
    /// <param name="shipNum"></param>
    /// <returns></returns>
    public bool IsHaveCaptain(ref int formationNum, ref int shipNum, Dictionary<int, FormationTeamData> formationDataDic)
    {
        // Starts true, so a case with no ships at all passes; the caller checks the ship count
        // separately.
        bool isSuccess = true;
        int shipTotalNum = 0;
        for (int formationIndex = 1;
            formationIndex <= formationDataDic.Count;
            formationIndex++)
        {
            List<WarShipProfile> warshipList = formationDataDic[formationIndex].formationProfile.WarshipGroup;
            shipTotalNum += warshipList.Count;
            // Empty formations are allowed. A formation with ships fails if none has PitNum 1, and
            // the first such formation number is reported.
            if (warshipList.Count != 0)
            {
                isSuccess = false;
                for (int warshipIndex = 0;
                    warshipIndex < warshipList.Count;
                    warshipIndex++)
                {

                    // PitNum 1 marks the captain slot; any ship there satisfies the check.
                    if (warshipList[warshipIndex].PitNum == 1)
                    {
                        isSuccess = true;
                    }

                }
                if (!isSuccess)
                {
                    formationNum = formationIndex;
                    break;
                }
            }

        }
        // When the loop breaks, this holds only the ships counted so far.
        shipNum = shipTotalNum;
        return isSuccess;
    }

    /// <summary>
    /// 右侧编队信息池里的
    /// </summary>
    /// <param name="go"></param>
    /// <param name="dataIndex"></param>
    /// <param name="realIndex"></param>
    private void OnInitItemFormation(GameObject go, int dataIndex, int realIndex)
    {
        // The warp content passes 0-based indices, and the controller and pool use 1-based ones.
        dataIndex++;
        // Both indices become 1-based before the controller builds the item and this class fills
        // it.
        realIndex++;
        controller.OnInitItemFormation(go, dataIndex, realIndex);
        // The item record is looked up by the converted realIndex.
        FormationTeamController.FormationItemData itemObjData = controller.GetFormationItemData(realIndex);
        // dataIndex 1 is the remove button, and dataIndex n > 1 shows pool ship n - 1.
        InitFormationInfoInPool(itemObjData, dataIndex, realIndex);
    }
    /// <summary>
    /// UI初始化时的回调
    /// </summary>
    private void OnFirstInitItemFormation()
    {
        // Called once when the warp list first builds its items; it binds remove, click, lock and
        // long press on every pooled item.
        for (int itemIndex = 1, formatItemCount = controller.FormationItemNum;
            itemIndex <= formatItemCount; itemIndex++)
        {
            GameObject itemObj = controller.formationItemDataDic[itemIndex].itemObj;
            GameObject lockObj = controller.formationItemDataDic[itemIndex].lockObj;
            // The remove button empties the slot that opened the pool; see RemoveBtnClick.
            PointerEventTrigger.Get(controller.formationItemDataDic[itemIndex].removeObj).onClick = RemoveBtnClick;
            PointerEventTrigger.Get(itemObj).onClick = ItemBtnClick;
            PointerEventTrigger.Get(lockObj).onClick = LockBtnClick;
            // Pool items use the same click-and-long-press routing as slot cards.
            controller.ButtonClickAndLongPress(itemObj, LongPressItemBtnClick);

        }
        // At most 5 × 3 = 15 items are visible. The last item that animates gets the finish
        // callback that sets isPlayEnd.
        int maxView = uiWarpContent.maxPerLine * uiWarpContent.viewCount;
        if (curWarshipGroupProfile.Count >= maxView)
        {
            // With 15 or more ships the last visible item is named "14".
            maxName = (maxView - 1).ToString();
        }
        else
        {
            // With an empty ship list the name would be "-1", so the callbacks are bound only when
            // at least one ship exists.
            maxName = (curWarshipGroupProfile.Count - 1).ToString();
        }

        if (curWarshipGroupProfile.Count >= 1)
        {
            // Pool items are looked up by 0-based name; item "0" is the leading remove button.
            AnimationCallUI itemNew = GetUIObject(itemParent.transform, maxName + "/kapai_button_item").GetComponent<AnimationCallUI>();
            AnimationCallUI itemNew1 = GetUIObject(itemParent.transform, "0/kapai_button_item").GetComponent<AnimationCallUI>();
            itemNew.onItemPlayAnimationComplete = PlayAnimationFinish;
            // When item 0's reveal finishes, its card is hidden and the remove button shown.
            itemNew1.onItemPlayAnimationComplete = PlayFirstItemAnimationFinish;
        }
        // Starts the staggered reveal of the visible pool items.
        Singleton<Manager.CoroutineManager>.Instance.StartCoroutine(ShowItemInfoPlayAnim());
    }

    /// <summary>
    /// Reveals the visible pool items 20 ms apart behind the mask, then clears the mask half a
    /// second later.
    /// </summary>
    private IEnumerator ShowItemInfoPlayAnim()
    {
        if (maskObj != null)
        {
            maskObj.SetActive(true);
        }

        // Set before the loop, so the animated branch runs for every item.
        bPlayShipAni = true;
        int maxView = uiWarpContent.maxPerLine * uiWarpContent.viewCount;
        int childCount = 0;
        // childCount + 1 items are animated because item 0 is the remove button. For example, 4
        // ships animate 5 items, and 20 ships animate 15 items.
        if (maxView > curWarshipGroupProfile.Count)
        {
            childCount = curWarshipGroupProfile.Count;
        }
        else
        {
            childCount = maxView - 1;
        }
        for (int i = 1; i <= childCount + 1; i++)
        {
            // Items are found by name "0" upward.
            GameObject itemObj = GetUIObject(itemParent.transform, (i - 1).ToString());

            if (bPlayShipAni)
            {
                // A 20 ms gap between items produces the stagger.
                yield return StaticCoroutine.WaitForSecond(0.02f);
                // Each item is moved to its warp layout slot before its animation plays.
                itemObj.transform.localPosition = uiWarpContent.getLocalPositionByIndex(i - 1);
                GetUIObject(itemObj.transform, "kapai_button_item").SetActive(true);
                GetUIObject(itemObj.transform, "kapai_button_item").GetComponent<Animation>().Play("kaipai_button_itemNew");
                GetUIObject(itemObj.transform, "remove").GetComponent<Animation>().Play("kaipai_button_itemNew");
            }

            else
            {
                // Non-animated path: item 0 shows the remove button and the rest show their cards,
                // fully opaque.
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
        // Without animation the finish flag is set directly.
        if (!bPlayShipAni)
        {
            PlayAnimationFinish(null);
        }
        // The mask stays up half a second after the last item starts.
        yield return StaticCoroutine.WaitForSecond(0.5f);
        if (maskObj != null)
        {
            maskObj.SetActive(false);
        }


    }

    /// <summary>舰船卡片信息展示池
    /// 舰船卡片内容
    /// </summary>
    /// <param name="data"></param>
    /// <param name="dataIndex"></param>
    /// <param name="realIndex"></param>
    private void InitFormationInfoInPool(FormationTeamController.FormationItemData data, int dataIndex, int realIndex)
    {
        //第一个不是船，而是一个移除按钮
        if (isPlayEnd)
        {
            // After the reveal has finished, recycled items are made opaque at once since no
            // animation will reveal them.
            data.removeObj.GetComponent<CanvasGroup>().alpha = 1;
            data.canvasGroup.alpha = 1;
        }
        // Pool item 1 is always the remove button. Ships start at item 2, so dataIndex is
        // decremented once and then used 1-based.
        if (dataIndex == 1)
        {
            // The remove button takes the first pool position; its card half is hidden and
            // recentred.
            data.removeObj.SetActive(true);
            data.itemObj.SetActive(false);
            data.itemObj.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            return;
        }
        data.removeObj.SetActive(false);
        data.itemObj.SetActive(true);
        data.itemObj.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
        // For example, dataIndex 2 becomes 1 and reads curWarshipGroupProfile[0], the first ship.
        dataIndex--;
        WarShipProfile shipProfile = curWarshipGroupProfile[dataIndex - 1];
        // Ships on expedition show the Weituo marker.
        if (shipProfile.CurrentSelfState== EnumOwnedShipState.Expedition)
        {
            data.Weituo.SetActive(true);
        }
        else
        {
            data.Weituo.SetActive(false);
        }
        ulong iid = shipProfile.InstanceId;
        // A ship with ConfigId 0 keeps the card's previous content beyond this point.
        if (shipProfile.ConfigId == 0)
        {
            UDebug.LogWarning("init 存在提的==0");
            return;
        }
        int tid = shipProfile.WarshipConfigID;
        // Ships in another formation or the defend formation get the mask; ships in this
        // formation's working list get the highlight.
        bool isInOthers = CheckOtherFormationChose(iid, tid);
        bool isInCurFormation = CheckInCurFormation(iid);
        data.maskObj.SetActive(isInOthers);
        data.hlObj.gameObject.SetActive(isInCurFormation);//判断条件
        string tmpStr = iid.ToString();
        data.laderObj.SetActive(false);
        WarShipProfile curShipProfile = curWarshipGroupProfile[dataIndex - 1];
        data.shipIconImg.gameObject.SetActive(true);
        data.shadowImg.gameObject.SetActive(true);
        data.iconTypeImg.gameObject.SetActive(true);
        data.shipBGImg.gameObject.SetActive(true);
        data.lockObj.SetActive(true);
        // The lock icon reflects LockState when the card is built; GetLockSuccess updates it
        // later.
        if (!curShipProfile.LockState)
        {
            data.lockObj.GetComponent<Image>().sprite = openSprite;
        }
        else
        {
            data.lockObj.GetComponent<Image>().sprite = lockSprite;
        }
        // Icon and shadow share one sprite from the ship's SkinIconMax path.
        Sprite sprite = Summoner.AssetManager.LoadSpriteSync(curShipProfile.SkinIconMax);
        Vector2 iconSize = data.shipIconImg.GetComponent<RectTransform>().sizeDelta;
        data.shipIconImg.sprite = sprite;
        data.shadowImg.sprite = sprite;

        // The class icon is chosen from the ship class.
        CommonFunction.GetShipTypeIconNameByType(data.iconTypeImg, curShipProfile.Class);
        
        // After SetNativeSize, icon and shadow get back their layout size, while the type icon
        // keeps its native size.
        data.shipIconImg.SetNativeSize();
        data.shadowImg.SetNativeSize();
        data.iconTypeImg.SetNativeSize();
        data.shipIconImg.GetComponent<RectTransform>().sizeDelta = iconSize;
        data.shadowImg.GetComponent<RectTransform>().sizeDelta = iconSize;

        // The card background is picked by star count.
        controller.GetShipBGSpriteNameByStarts(data.graientScript, curShipProfile.WarshipStar);
        data.shipBGImg.gameObject.SetActive(true);
        Font_KapaiShipName.SetText(data.nameText, curShipProfile.UnitName);
        Font_KapaiLevel.SetText(data.levelText, curShipProfile.Level);

        //取编队信息
        int exists = Singleton<UserManager>.Instance.GetTeamNumByShipID(curShipProfile.InstanceId);
        // GetTeamNumByShipID returns the formation number the ship is in. 101 is shown with its
        // own label and a shifted offset instead of a number.
        if (exists > 0)
        {
            if (exists == 101)
            {
                data.formationDui.gameObject.SetActive(false);
                data.formationNumText.transform.localPosition = new Vector3(data.formationNumPos.x + 27.8f, data.formationNumPos.y, data.formationNumPos.z);
                Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(74055).SetText(data.formationNumText);
            }
            else
            {
                data.formationDui.gameObject.SetActive(true);
                data.formationNumText.transform.localPosition = data.formationNumPos;
                Font_KapaiFormation.SetText(data.formationNumText, exists);
            }
            // The formation number group is shown only when the ship is in a formation.
            data.formationNumParent.SetActive(true);
        }
        else
        {
            data.formationNumParent.SetActive(false);
        }

        // Six star objects exist. WarshipStar values above 6 still show six.
        for (int i = 0; i < 6; i++)
        {
            if (i < curShipProfile.WarshipStar)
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
    /// 设置指挥舰标记和阵型序号
    /// </summary>
    private void SetLader()
    {
        // The captain styling always follows slot 1, whatever ship sits there, so it is reapplied
        // after every swap.
        for (int i = 1; i <= panelOneItemObjDataDic.Count; i++)
        {
            // Slot 1 is the captain slot and always takes the captain colours and leader mark.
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
            // Each card's number text shows its slot key 1..6.
            Font_FormationZhengxinNum.SetText(panelOneItemObjDataDic[i].chooseIndex, i);
        }
    }

    /// <summary>
    /// Reparents a card and tweens it to the slot centre over 0.01 s; the completion clears the
    /// swap lock.
    /// </summary>
    private void SetParentAndPos(Transform item, Transform parent)
    {
        item.SetParent(parent);
        // The near-instant tween is used so that FinishCall clears isOpen, which re-arms drag
        // swapping.
        item.DOLocalMove(Vector3.zero, 0.01f).OnComplete(FinishCall);
    }

    /// <summary>
    /// Completion of the snap tween; it re-arms drag swaps.
    /// </summary>
    private void FinishCall()
    {
        isOpen = false;
    }

    /// <summary>
    /// Completion callback of the last visible pool item.
    /// </summary>
    private void PlayAnimationFinish(GameObject go)
    {
        isPlayEnd = true;
    }

    /// <summary>
    /// Completion of item 0's reveal: hides the card and shows the sibling remove button.
    /// </summary>
    private void PlayFirstItemAnimationFinish(GameObject go)
    {
        go.SetActive(false);
        GetUIObject(go.transform.parent, "remove").SetActive(true);
    }

    /// <summary>
    /// 检查该船是否在其他编队或防守编队中
    /// </summary>
    private bool CheckOtherFormationChose(ulong instanceId, int shipId)
    {
        // Checks every other formation and the defend formation for the InstanceId; the type id is
        // not used.
        bool isInOther = false;
        // The current formation is skipped; its membership is handled by CheckInCurFormation.
        for (int formationIndex = 1; formationIndex <= formationDataDic.Count; formationIndex++)
        {
            if (formationIndex != curFormationIndex && formationDataDic[formationIndex].formationProfile != null)
            {
                List<WarShipProfile> warshipList = formationDataDic[formationIndex].formationProfile.WarshipGroup;
                for (int i = 0; i < warshipList.Count; i++)
                {
                    if (warshipList[i].InstanceId == instanceId)
                    {
                        isInOther = true;
                        // The break ends only the inner loop, and the outer loop continues with
                        // the next formation.
                        break;
                    }
                }
            }
        }
        // The defend formation comes from UserManager and may be null.
        FormationProfile defendProfile = Singleton<UserManager>.Instance.GetFormationProfileWithDefend();
        if (defendProfile != null)
        {
            List<WarShipProfile> defendList = defendProfile.WarshipGroup;
            for (int i = 0; i < defendList.Count; i++)
            {
                if (defendList[i].InstanceId == instanceId)
                {
                    isInOther = true;
                    break;
                }
            }
        }
        return isInOther;
    }

    /// <summary>
    /// True when another instance with the same WarshipConfigID is in the working list. For
    /// example, two copies of one config id count as the same type, while the ship itself does not
    /// count.
    /// </summary>
    public bool CheckIsHaveSameTypeInCurFormation(ulong instanceId, int shipId)
    {
        bool isHave = false;
        for (int i = 0; i < tempWarshipProfile.Count; i++)
        {
            if (tempWarshipProfile[i].InstanceId != instanceId && tempWarshipProfile[i].WarshipConfigID == shipId)
            {
                isHave = true;
                break;
            }
        }
        return isHave;
    }

    /// <summary>
    /// True when the two profiles are different instances of the same WarshipConfigID.
    /// </summary>
    private bool SamePitSameTypeInCurFormation(WarShipProfile curSelectProfile, WarShipProfile clickProfile)
    {
        bool isSame = false;
        if (curSelectProfile.InstanceId != clickProfile.InstanceId && curSelectProfile.WarshipConfigID == clickProfile.WarshipConfigID)
        {
            isSame = true;
        }
        return isSame;
    }

    /// <summary>
    /// Membership in the working list tempWarshipProfile by InstanceId.
    /// </summary>
    public bool CheckInCurFormation(ulong instanceId)
    {
        bool isIn = false;
        for (int i = 0; i < tempWarshipProfile.Count; i++)
        {
            if (tempWarshipProfile[i].InstanceId == instanceId)
            {
                isIn = true;
                break;
            }
        }
        return isIn;
    }

    /// <summary>
    /// 获取左侧编队按钮组
    /// </summary>
    public Dictionary<int, BtnChildObjData> GetLeftFormationBtnGroup(Dictionary<int, BtnChildObjData> formationBtnDataDic, Transform itemParent, PointerEventTrigger.VoidDelegate clickDele)
    {
        // Clears the dictionary passed in and refills keys 1..8 from children named "1".."8"; each
        // child must exist.
        formationBtnDataDic.Clear();
        // Exactly 8 buttons are expected. maxFormationCount must not exceed the buttons this loop
        // wires.
        for (int i = 1; i <= 8; i++)
        {
            Animation anim = GetUIObject(itemParent, i.ToString()).transform.GetComponent<Animation>();
            AnimationCallUI animCallUI = GetUIObject(itemParent, i.ToString()).transform.GetComponent<AnimationCallUI>();
            GameObject btnGroup = GetUIObject(itemParent, i + "/Button_group");
            GameObject labelBlack = GetUIObject(itemParent, i + "/Button_group/But_Label_black");
            GameObject lockObj = GetUIObject(itemParent, i + "/Button_group/lock");
            Text nameText = GetUIObject(itemParent, i + "/Button_group/Text (1)").GetComponent<Text>();
            // Button labels show their number through Font_LeftBtnName.
            Font_LeftBtnName.SetText(nameText, i);
            BtnChildObjData btnData = new BtnChildObjData(btnGroup, labelBlack, animCallUI, anim, lockObj);
            formationBtnDataDic.Add(i, btnData);
            // Clicks are caught on Button_group, so FormationBtnClick reads the number from its
            // parent.
            PointerEventTrigger.Get(btnGroup).onClick = clickDele;
        }
        return formationBtnDataDic;
    }

    /// <summary>
    /// 显示舰船池
    /// </summary>
    private void ShowFormationInfoPool()
    {
        // Opens the pool with both lists closed and both arrows in normal orientation.
        displayTypeBtnGroup.SetActive(false);
        rankBtnGroup.SetActive(false);
        displayTypeArrowObj.transform.localScale = Vector3.one;
        rankTypeArrowObj.transform.localScale = Vector3.one;
        // Both working lists start as copies of the current formation's ships, so their indices
        // match.
        tempWarshipProfile.Clear();
        selecedWarShipList.Clear();
        for (int i = 0; i < curWarshipGroupProfile.Count; i++)
        {
            tempWarshipProfile.Add(curWarshipGroupProfile[i]);
            selecedWarShipList.Add(curWarshipGroupProfile[i]);
        }
        // The filter and sort come from the highlighted entries, keeping the previous choice.
        shipType = (ShipType)int.Parse(curDisplayTypeBtn.name);
        orderType = (CardOrderType)int.Parse(curSortTypeBtn.name);
        ShowShipTypeInPool(shipType, orderType);
    }

    /// <summary>
    /// 按类型筛选并排序舰船池
    /// </summary>
    private void ShowShipTypeInPool(ShipType shipType, CardOrderType sortType)
    {
        // The filter and sort labels are refreshed first; a null sort config leaves rankNameText
        // unchanged.
        controller.GetShipTypeText(shipType, displayNameText);
        controller.GetOrderTypeText(sortType)?.SetText(rankNameText);
        // The pool lists the current formation's ships first, then the ships not in it. Each group
        // is filtered by type and sorted separately.
        List<WarShipProfile> noFormationList = controller.GetNoFormationList(tempWarshipProfile);
        // Formation ships are filtered from the working list and the other ships from the
        // controller's list of ships outside it.
        List<WarShipProfile> selectTypeList = CommonFunction.GetShipProfileByDisplayType(tempWarshipProfile, shipType);
        selectOrderList.Clear();
        for (int i = 0; i < selectTypeList.Count; i++)
        {
            selectOrderList.Add(selectTypeList[i]);
        }
        List<WarShipProfile> unSelectTypeList = CommonFunction.GetShipProfileByDisplayType(noFormationList, shipType);
        unSelectOrderList.Clear();
        for (int i = 0; i < unSelectTypeList.Count; i++)
        {
            unSelectOrderList.Add(unSelectTypeList[i]);
        }
        // Each group is sorted in place with the chosen order.
        CommonFunction.GetShipProfileByOrderType(selectOrderList, sortType, false);
        CommonFunction.GetShipProfileByOrderType(unSelectOrderList, sortType, false);
        // Formation ships come first in the merged list, then the others; ConfigId 0 entries are
        // skipped.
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
        // A second pass builds the final list without ConfigId 0 and DogShip entries.
        List<WarShipProfile> shipList = new List<WarShipProfile>();
        for (int i = 0; i < curWarshipGroupProfile.Count; i++)
        {
            // Ships with ConfigId 0 and DogShip class are dropped from the pool.
            if (curWarshipGroupProfile[i].ConfigId != 0 && curWarshipGroupProfile[i].Class != ShipType.DogShip)
            {
                shipList.Add(curWarshipGroupProfile[i]);
                UDebug.LogWarning("存在tid ==0");
            }
        }
        curWarshipGroupProfile.Clear();
        // The field now refers to the new list, which all pool indices read from.
        curWarshipGroupProfile = shipList;
        DelayShowItem();
    }

    /// <summary>
    /// Updates the pool count text, resets the reveal flag and rebuilds the warp list for the
    /// current pool.
    /// </summary>
    private void DelayShowItem()
    {
        // The count shown is the filtered pool size, next to the slot cap from UserManager.
        Font_ShipNum.SetText(pitNumText, string.Format(Font_NumSlashNum.text, curWarshipGroupProfile.Count, Singleton<UserManager>.Instance.SlotInfo.shipCap));
        // Cleared so items initialised during the new reveal wait for their animation.
        isPlayEnd = false;
        RecycleFormationInfo();
        // One extra slot is reserved for the leading remove button.
        uiWarpContent.Init(curWarshipGroupProfile.Count + 1);
    }

    /// <summary>
    /// 显示当前编队信息
    /// </summary>
    private void ShowCurrentFormationInfo()
    {
        // Shows the formation in tempIndex: saves the current formation's pits, switches the
        // button, refills the six pits from PitNums, and refreshes speed, capacity and cards.
        if (curFormationState != EnumFormationState.SelectedFormationInfo)
        {
            return;
        }
        SetCurFormationPitStateInfo(curFormationIndex, formationCount, formationPitProfileDataDic, formationPitDataDic);
        // SetLeftBtnState may change curFormationIndex. The pit state of the previous formation
        // was saved just before.
        curFormationIndex = SetLeftBtnState(formationBtnDataDic, ref curFormationBtnData, tempIndex, bgGroup1, formationCount, false, StaticCoroutine.WaitForSecond(0.005f), panelOneItemObjDataDic, PlayLeftBtnAnim);
        // A locked index has no data, so the cards are left untouched here.
        if (!formationDataDic.ContainsKey(curFormationIndex))
        {
            return;
        }
        // curWarshipGroupProfile is refilled in place with this formation's ships.
        curWarshipGroupProfile = GetCurFormationProfileList(curWarshipGroupProfile, formationDataDic, curFormationIndex);
        float fightCapacity = CommonFunction.GetFightCapacity(curWarshipGroupProfile);
        // Pits are keyed by each ship's PitNum. A PitNum outside 1..6 would throw in SetPitNum.
        ResetPitNum(formationPitDataDic);
        SetPitNum(curWarshipGroupProfile, formationPitDataDic);
        // Starts true and becomes false at the first ship below the threshold.
        bool isHighSpeed = true;
        for (int i = 0; i < curWarshipGroupProfile.Count; i++)
        {
            // The fleet counts as high speed only if every ship meets the HighspeedDetermine
            // threshold. An empty fleet hides the icon.
            if (curWarshipGroupProfile[i].MaxSpeed < Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("HighspeedDetermine").value)
            {
                isHighSpeed = false;
                break;
            }
        }
        if (isHighSpeed)
        {
            // Both speed icons come from the OutCombat_all atlas.
            SpeedImage.sprite = Summoner.AssetManager.FetchSpriteSync("OutCombat_all", "hangsu_gao");
        }
        else
        {
            SpeedImage.sprite = Summoner.AssetManager.FetchSpriteSync("OutCombat_all", "hangsu_di");
        }
        if (curWarshipGroupProfile.Count > 0)
        {
            SpeedImage.gameObject.SetActive(true);
        }
        else
        {
            SpeedImage.gameObject.SetActive(false);
        }
        // The fleet capacity is computed by CommonFunction from the current ships.
        UpdateTonnageFightCampacity(fightCapacityText, fightCapacity);
        // Running countdown coroutines are stopped before new ones start for the rebuilt cards, so
        // old cards are not updated twice.
        ClearCoroutine(timeDownList);
        // Empty pits reset their card and occupied pits fill it, then the captain styling is
        // reapplied.
        InitPanelItemObjData(panelOneItemObjDataDic, formationPitDataDic, false, openSprite, lockSprite, timeDownList);
    }

    /// <summary>
    /// Marks pits 1..6 empty and drops their profiles before SetPitNum refills them.
    /// </summary>
    public void ResetPitNum(Dictionary<int, FormationPitData> formationPitDataDic)
    {
        for (int i = 1; i <= 6; i++)
        {
            formationPitDataDic[i].curPitState = 0;
            formationPitDataDic[i].shipProfile = null;
        }
    }

    /// <summary>
    /// Writes each ship into the pit named by its PitNum; two ships with one PitNum leave the later
    /// one there.
    /// </summary>
    public void SetPitNum(List<WarShipProfile> curWarshipGroupProfile, Dictionary<int, FormationPitData> formationPitDataDic)
    {
        for (int i = 0; i < curWarshipGroupProfile.Count; i++)
        {
            formationPitDataDic[curWarshipGroupProfile[i].PitNum].curPitState = 1;
            formationPitDataDic[curWarshipGroupProfile[i].PitNum].shipProfile = curWarshipGroupProfile[i];
        }
    }

    /// <summary>
    /// Sums the controller's fighting capacity of each ship by InstanceId.
    /// </summary>
    public int GetFightCapacity(List<WarShipProfile> curWarshipGroupProfile)
    {
        int fightCapacity = 0;
        for (int i = 0; i < curWarshipGroupProfile.Count; i++)
        {
            fightCapacity += controller.GetFightingCapacity(curWarshipGroupProfile[i].InstanceId);
        }
        return fightCapacity;
    }

    /// <summary>
    /// 获取单个编队的信息，及编队成员
    /// </summary>
    /// <returns>The cur formation profile list.</returns>
    /// <param name="curWarshipGroupProfile">Cur warship group profile.</param>
    public List<WarShipProfile> GetCurFormationProfileList(List<WarShipProfile> curWarshipGroupProfile, Dictionary<int, FormationTeamData> formationDataDic, byte curFormationIndex)
    {
        // The list passed in is cleared and refilled in place, then returned; a null profile
        // leaves it empty.
        curWarshipGroupProfile.Clear();
        if (formationDataDic[curFormationIndex].formationProfile != null)
        {
            List<WarShipProfile> tempWarshipProfile = formationDataDic[curFormationIndex].formationProfile.WarshipGroup;
            for (int i = 0; i < tempWarshipProfile.Count; i++)
            {
                curWarshipGroupProfile.Add(tempWarshipProfile[i]);
            }
        }
        return curWarshipGroupProfile;
    }

    /// <summary>
    /// 回收编队信息面板里的item
    /// </summary>
    private void RecycleFormationInfo()
    {
        // Recycles the pool items through the warp list.
        uiWarpContent.Recycle();
    }
    /// <summary>
    /// 初始化数据里ITEM 首次初始化
    /// </summary>
    /// <returns></returns>
    public Dictionary<int, ItemObjData> AddItemTopanelOneItemObjDataDic(Dictionary<int, ItemObjData> panelOneItemObjDataDic, Transform parent)
    {
        // Clears the dictionary passed in and builds six card records from slots named
        // "kapai_button_itemBig1".."6".
        panelOneItemObjDataDic.Clear();
        for (int itemIndex = 1; itemIndex <= 6; itemIndex++)
        {
            // Each slot is found by its original name and then renamed to its number, so the
            // lookup works once per loaded screen.
            Transform trans = GetUIObject(parent, "kapai_button_itemBig" + itemIndex).transform;
            trans.name = itemIndex.ToString();
            var itemObjData = new ItemObjData();
            itemObjData.itemObj = GetUIObject(trans, "kapai_button_item");
            itemObjData.starParent = GetUIObject(trans, "kapai_button_item/StarGroup");
            itemObjData.shipIconImg = GetUIObject(trans, "kapai_button_item/shipImg").GetComponent<Image>();
            itemObjData.iconTypeImg = GetUIObject(trans, "kapai_button_item/TypeImg").GetComponent<Image>();
            itemObjData.normalShip = GetUIObject(trans, "kapai_button_item/yuan/ship_normal");
            itemObjData.hurtShip = GetUIObject(trans, "kapai_button_item/yuan/ship_hurt");
            itemObjData.emptyShip = GetUIObject(trans, "kapai_button_item/yuan/empty");
            itemObjData.emptyAdd = GetUIObject(trans, "kapai_button_item/empty_add");
            itemObjData.fightText = GetUIObject(trans, "kapai_button_item/zhanli_bg/Text").GetComponent<Text>();
            itemObjData.nameText = GetUIObject(trans, "kapai_button_item/Name_bg/NameText").GetComponent<Text>();
            itemObjData.ExpeImg = GetUIObject(trans, "kapai_button_item/Expe/blood_mask").GetComponent<Image>();
            itemObjData.expeObj = GetUIObject(trans, "kapai_button_item/Expe");
            itemObjData.levelParent = GetUIObject(trans, "kapai_button_item/LevelText/");
            itemObjData.levelText = GetUIObject(itemObjData.levelParent.transform, "LevelText").GetComponent<Text>();
            itemObjData.lockObj = GetUIObject(trans, "kapai_button_item/LockImg");
            itemObjData.maskObj = GetUIObject(trans, "kapai_button_item/MaskImg");
            itemObjData.shadowImg = GetUIObject(trans, "kapai_button_item/ShadowImg").GetComponent<Image>();
            itemObjData.shipBGImg = GetUIObject(trans, "kapai_button_item/BG").GetComponent<Image>();
            itemObjData.Button = GetUIObject(trans, "kapai_button_item/Button");
            itemObjData.laderObj = GetUIObject(trans, "kapai_button_item/LeaderImg");
            itemObjData.chooseBg1 = GetUIObject(trans, "kapai_button_item/zhenxing/01").GetComponent<Image>();
            itemObjData.chooseBg2 = GetUIObject(trans, "kapai_button_item/zhenxing/02").GetComponent<Image>();
            itemObjData.chooseIndex = GetUIObject(trans, "kapai_button_item/zhenxing/Text").GetComponent<Text>();
            itemObjData.graientScript = GetUIObject(trans, "kapai_button_item/BG").GetComponent<Image>();
            itemObjData.canvasGroup = itemObjData.itemObj.GetComponent<CanvasGroup>();
            itemObjData.repairIngObj = GetUIObject(trans, "kapai_button_item/repair");
            itemObjData.repairIngText = GetUIObject(trans, "kapai_button_item/repair/info/Txt").GetComponent<Text>();
            itemObjData.repairTimeText = GetUIObject(trans, "kapai_button_item/repair/Time").GetComponent<Text>();
            itemObjData.iconRepairImg = GetUIObject(trans, "kapai_button_item/repair/icon").GetComponent<Image>();
            itemObjData.repairAnim = GetUIObject(trans, "kapai_button_item/repair/iconRepair");
            itemObjData.repairAnim.SetActive(false);
            itemObjData.taskAnim = GetUIObject(trans, "kapai_button_item/repair/iconTask");
            itemObjData.taskAnim.SetActive(false);
            itemObjData.cantFight = GetUIObject(trans, "kapai_button_item/CantFight");
            itemObjData.enduranceObj = GetUIObject(trans, "kapai_button_item/NaiJiu");
            itemObjData.enduranceText1 = GetUIObject(itemObjData.enduranceObj.transform, "Text").GetComponent<Text>();
            itemObjData.enduranceMaskImg = GetUIObject(itemObjData.enduranceObj.transform, "blood").GetComponent<Image>();
            itemObjData.enduranceText2 = GetUIObject(itemObjData.enduranceObj.transform, "Text (1)").GetComponent<Text>();
            itemObjData.frameBG = GetUIObject(trans, "kapai_button_item/FrameBG");
            itemObjData.energyBG = GetUIObject(trans, "kapai_button_item/yuan/energyBg");
            itemObjData.energy = GetUIObject(trans, "kapai_button_item/yuan/energy/strip").GetComponent<Image>();
            itemObjData.energyBGLight = GetUIObject(trans, "kapai_button_item/yuan/energy").GetComponent<Image>();
            itemObjData.energyBuffIcon = GetUIObject(trans, "kapai_button_item/yuan/energy/situation").GetComponent<Image>();
            itemObjData.energyNum = GetUIObject(trans, "kapai_button_item/yuan/energy/txt").GetComponent<Text>();
            itemObjData.buffInfo = GetUIObject(trans, "kapai_button_item/yuan/info");
            itemObjData.repairText = GetUIObject(trans, "kapai_button_item/yuan/info/txt").GetComponent<Text>();
            itemObjData.repairTime = GetUIObject(trans, "kapai_button_item/yuan/info/time").GetComponent<Text>();
            itemObjData.txtEnergy = GetUIObject(trans, "kapai_button_item/yuan/info/txtEnergy").GetComponent<Text>();

            // Buff rows txt1..txt4, with their number texts, fill the four buff lines of the info
            // popup.
            for (int i = 1; i < 5; i++)
            {
                itemObjData.txt.Add(GetUIObject(trans, "kapai_button_item/yuan/info/txt" + i).GetComponent<Text>());
                itemObjData.txtNum.Add(GetUIObject(trans, "kapai_button_item/yuan/info/txt" + i + "/num").GetComponent<Text>());
            }
            // Six stars per card, star1..star6.
            for (int iStar = 1; iStar <= 6; iStar++)
            {
                itemObjData.starsList.Add(GetUIObject(itemObjData.starParent.transform, "star" + iStar));
            }

            // Ammo and oil widgets exist only under BattleFormationUI. ResetItemObjData and
            // InitFormationInfo touch them only when isBattleFormationUI is true.
            if (parent.parent.name == "BattleFormationUI")
            {
                itemObjData.ammoImg = GetUIObject(itemObjData.itemObj.transform, "DanYao/blood").GetComponent<Image>();
                itemObjData.ammoText = GetUIObject(itemObjData.itemObj.transform, "DanYao/Text").GetComponent<Text>();
                itemObjData.ammoText2 = GetUIObject(itemObjData.itemObj.transform, "DanYao/Text (1)").GetComponent<Text>();
                itemObjData.oilImg = GetUIObject(itemObjData.itemObj.transform, "Ranyou/blood").GetComponent<Image>();
                itemObjData.oilText = GetUIObject(itemObjData.itemObj.transform, "Ranyou/Text").GetComponent<Text>();
                itemObjData.oilText2 = GetUIObject(itemObjData.itemObj.transform, "Ranyou/Text (1)").GetComponent<Text>();
            }
            // Plane, ship image and empty-slot widgets are read for every card.
            itemObjData.plane = GetUIObject(itemObjData.itemObj.transform, "plane").transform;
            itemObjData.plane_MAX = GetUIObject(itemObjData.plane, "txt/all").GetComponent<Text>();
            itemObjData.plane_CUR = GetUIObject(itemObjData.plane, "txt/num").GetComponent<Text>();
            itemObjData.normalImg = GetUIObject(itemObjData.normalShip.transform, "sea/ship").GetComponent<RawImage>();
            itemObjData.hurtImg = GetUIObject(itemObjData.hurtShip.transform, "sea/ship").GetComponent<RawImage>();
            itemObjData.add = GetUIObject(itemObjData.emptyAdd.transform, "add");
            itemObjData.lianjie = GetUIObject(itemObjData.emptyAdd.transform, "lianjie");
            panelOneItemObjDataDic.Add(itemIndex, itemObjData);
        }
        return panelOneItemObjDataDic;
    }


    /// <summary>
    /// 播放语音舰娘
    /// </summary>				
    private void PlayAddShipVoice()
    {
        // Plays curSelectShip's line on slot 1's card when its figure config has a non-zero
        // arrayText.
        if(curSelectShip!=null)
        {
            ShipFigureConfig cfg = Singleton<DataCenter>.Instance.GetConfigData<ShipFigureConfig>(curSelectShip.FigureID);
            if (panelOneItemObjDataDic[1] != null && cfg.arrayText != 0)
            {
                LineVoiceInfo lineVoice = LineVoiceInfo.Instance.GetLineVoiceInfo(
                        cfg.arrayText,
                        panelOneItemObjDataDic[1].itemObj
                        );
                Singleton<EventCenter>.Instance.SendEvent(EnumEventType.PlayVoiceLines, lineVoice);
            }
        }

    }
    /// <summary>
    /// 设置具体舰船模型赋值给Item
    /// 所有的不是空船和不是待营建状态都会触发
    /// </summary>
    /// <param name="formationPitDataDic"></param>
    public void InitPanelItemObjData(Dictionary<int, ItemObjData> panelOneItemObjDataDic,
                                         Dictionary<int, FormationPitData> formationPitDataDic,
                                         bool isBattleFormationUI,
                                         Sprite openSprite,
                                         Sprite lockSprite,
                                     List<IEnumerator> timeDownList)
    {

        // The loop covers keys 1..6 of the card dictionary and reads the pit with the same key.
        for (int itemIndex = 1; itemIndex <= panelOneItemObjDataDic.Count; itemIndex++)
        {
            // State 0 resets the card to its empty look; state 1 fills it from the pit's ship.
            if (formationPitDataDic[itemIndex].curPitState == 0)
            {
                ResetItemObjData(panelOneItemObjDataDic[itemIndex], isBattleFormationUI);
            }
            else if (formationPitDataDic[itemIndex].curPitState == 1)
            {
                InitFormationInfo(panelOneItemObjDataDic[itemIndex], formationPitDataDic[itemIndex].shipProfile, isBattleFormationUI, openSprite, lockSprite, timeDownList);
            }
        }
        // Captain styling follows slot 1 after the cards are filled.
        SetLader();
    }

    /// <summary>
    /// 重设各item的数值
    /// </summary>
    /// <param name="data"></param>
    private void ResetItemObjData(ItemObjData data, bool isBattleFormationUI)
    {
        // Texts are blanked and every ship widget hidden, leaving only the empty and add markers.
        Font_ShipNameText.SetText(data.nameText, string.Empty);
        Font_LevelText.SetText(data.levelText, string.Empty);
        Font_ShipBattleNum.SetText(data.fightText, string.Empty);
        data.emptyAdd.SetActive(true);
        data.emptyShip.SetActive(true);
        data.plane.gameObject.SetActive(false);
        data.repairIngObj.SetActive(false);
        data.normalShip.SetActive(false);
        data.cantFight.SetActive(false);
        data.energyBGLight.gameObject.SetActive(false);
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
        data.energyBG.gameObject.SetActive(false);
        data.normalImg.gameObject.SetActive(false);
        data.hurtShip.gameObject.SetActive(false);
        // Oil and ammo widgets exist only on the battle screen, so they are touched only then.
        if (isBattleFormationUI)
        {
            data.oilImg.transform.parent.gameObject.SetActive(false);
            data.ammoImg.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 不销毁shipprifile，但销毁Item实例
    /// </summary>
    private void UnLoadShipModel(Dictionary<int, Transform> loadShipModel)
    {
        // Destroys the object of each stored transform, then empties the dictionary.
        var enumerator = loadShipModel.GetEnumerator();
        while (enumerator.MoveNext())
        {
            Transform trans = enumerator.Current.Value;
            UnityEngine.Object.Destroy(trans.gameObject);
        }
        enumerator.Dispose();
        loadShipModel.Clear();
    }

    /// <summary>
    /// 编队中舰船卡牌中如果存在编队卡牌，编队卡牌状态为EMpty
    /// </summary>
    /// <param name="data"></param>
    /// <param name="isActive"></param>
    private void SetItemObjState(ItemObjData data, bool isActive)
    {
        // Shows or hides the ship widgets of a card as one group.
        data.shipIconImg.gameObject.SetActive(isActive);
        data.shadowImg.gameObject.SetActive(isActive);
        data.iconTypeImg.gameObject.SetActive(isActive);
        data.shipBGImg.gameObject.SetActive(isActive);

        data.normalShip.SetActive(isActive);
        data.hurtShip.SetActive(isActive);
        data.energyBG.SetActive(isActive);
        data.energyBGLight.gameObject.SetActive(isActive);
        data.ExpeImg.transform.parent.gameObject.SetActive(isActive);
        data.lockObj.SetActive(isActive);
        data.starParent.SetActive(isActive);
        data.levelParent.SetActive(isActive);
        data.enduranceObj.SetActive(isActive);
        data.frameBG.SetActive(isActive);
        data.normalImg.gameObject.SetActive(isActive);
    }

    /// <summary>
    ///设置编队中信息
    /// </summary>
    /// <param name="data"></param>
    /// <param name="shipProfile"></param>
    /// <param name="isBattleFormationUI">判断是否为出击编队</param>
    private void InitFormationInfo(ItemObjData data, WarShipProfile shipProfile, bool isBattleFormationUI, Sprite openSprite, Sprite lockSprite, List<IEnumerator> timeDownList)
    {

        // The figure config supplies the small model texture; the profile supplies the icon.
        ShipFigureConfig figureId = Singleton<DataCenter>.Instance.GetConfigData<ShipFigureConfig>(shipProfile.FigureID);
        // All ship widgets are turned on first and selected ones are hidden again below.
        SetItemObjState(data, true);
        data.emptyAdd.SetActive(false);
        data.emptyShip.SetActive(false);
        Sprite sprite = Summoner.AssetManager.LoadSpriteSync(shipProfile.SkinIconMax);
        // Texture names are recorded once each.
        if (!_textureList.Contains(figureId.modelMinIcon))
        {
            _textureList.Add(figureId.modelMinIcon);
        }
        // Normal and hurt images share the same texture; SetState decides which is shown.
        data.hurtImg.texture = Summoner.AssetManager.LoadTextureSync(figureId.modelMinIcon);
        data.normalImg.texture = Summoner.AssetManager.LoadTextureSync(figureId.modelMinIcon);

        data.shipIconImg.sprite = sprite;
        data.shadowImg.sprite = sprite;
        CommonFunction.GetShipTypeIconNameByType(data.iconTypeImg, shipProfile.Class);
        // Slot cards never show the lock icon.
        data.lockObj.SetActive(false);
        // The background is hidden while its sprite is set and shown again afterwards.
        data.shipBGImg.gameObject.SetActive(false);
        controller.GetShipBGSpriteNameByStarts(data.graientScript, shipProfile.WarshipStar);
        data.shipBGImg.gameObject.SetActive(true);
        Font_ShipNameText.SetText(data.nameText, shipProfile.UnitName);
        Font_LevelText.SetText(data.levelText, shipProfile.Level);
        // The leader mark follows PitNum 1 here, and SetLader later sets it by slot 1.
        if (shipProfile.PitNum == 1)
        {
            data.laderObj.SetActive(true);
        }
        else
        {
            data.laderObj.SetActive(false);
        }


        // Six star objects; WarshipStar values above 6 still show six.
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
        // Fills energy, band colours and buff rows; AutoTimeDown calls it again each second.
        RefreshInfo(data, shipProfile);
        //battle
        Font_ShipBattleNum.SetText(data.fightText, shipProfile.GetFightingCapacity());

        //经验条
        float curCharMaxExp = shipProfile.CurrentMaxExp;
        // Guards against division by zero. With a max exp of 0, the bar fills to 0.
        if (curCharMaxExp != 0f)
        {
            curCharMaxExp = shipProfile.CurrentExp / curCharMaxExp;
        }
        // The fill is the exp ratio when max exp is not zero.
        data.ExpeImg.fillAmount = curCharMaxExp;

        // Full durability unless the battle screen sets the real ratio below.
        float bloodValue = 1f;

        if (isBattleFormationUI)
        {
            // Durability counts as damaged only on the battle screen. Elsewhere bloodValue stays 1
            // and the max HP is shown.
            bloodValue = 1f * shipProfile.CurrentHp / shipProfile.MaxHp;//血量
            Font_NaiJiuNum.SetText(data.enduranceText1, shipProfile.CurrentHp);
        }
        else
        {
            Font_NaiJiuNum.SetText(data.enduranceText1, shipProfile.MaxHp);
        }
        // The max HP is written through Font_MaxNum's pattern.
        Font_NaiJiuNum.SetText(data.enduranceText2, string.Format(Font_MaxNum.text, shipProfile.MaxHp));

        //飞机数量显示
        Font_PlaneNum.SetText(data.plane_CUR, shipProfile.CurrentPlaneNum);
        Font_PlaneNum.SetText(data.plane_MAX, string.Format(Font_MaxNum.text, shipProfile.CurrentShipMaxPlane));
        // Planes below max are shown in the warning colour, otherwise in green.
        if (shipProfile.CurrentPlaneNum < shipProfile.CurrentShipMaxPlane)
        {
            data.plane_CUR.color = new Color32(245, 107, 85, 255);
        }
        else
        {
            data.plane_CUR.color = new Color32(90, 226, 71, 255);
        }
        data.enduranceMaskImg.fillAmount = bloodValue;
        // Fetched again for each card and kept for RepairTimeDown.
        bloodConfig = Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstHumanLifeLine");
        // In Normal mode the card shows repair, expedition or energy countdowns; in Sciamachy mode
        // it shows a plain state with those widgets hidden.
        if (formationState == EnumFormationTeamState.Normal)
        {
            // ConstHumanLifeLine is a percent. For example, 30 means under 0.3 of max HP shows the
            // hurt state.
            data.SetState(shipProfile.CurrentSelfState, bloodValue < (bloodConfig.value * 0.01f), bloodValue == 0f);

            if (shipProfile.CurrentSelfState == EnumOwnedShipState.Repairing)
            {

                TranslationConfig repairFormat = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(50161);
                repairFormat.SetText(data.repairIngText);
                // The iterator is kept so ClearCoroutine can stop it when cards are rebuilt.
                IEnumerator timeDown = RepairTimeDown(shipProfile, data);
                Singleton<Manager.CoroutineManager>.Instance.StartCoroutine(timeDown);
                timeDownList.Add(timeDown);

            }
            else if(shipProfile.CurrentSelfState == EnumOwnedShipState.Expedition)
            {
                TranslationConfig expeditionFormat = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(50160);
                expeditionFormat.SetText(data.repairIngText);
                IEnumerator timeDown = ExpeditionTimeDown(shipProfile, data);
                Singleton<Manager.CoroutineManager>.Instance.StartCoroutine(timeDown);
                timeDownList.Add(timeDown);
            }
            else if (bloodValue < (bloodConfig.value * 0.01f))
            {

                // A ship at zero durability gets no energy countdown, only red text.
                if (bloodValue != 0f)
                {
                    IEnumerator autoTimeDown = AutoTimeDown(shipProfile, data);
                    Singleton<Manager.CoroutineManager>.Instance.StartCoroutine(autoTimeDown);
                    timeDownList.Add(autoTimeDown);
                }
                data.enduranceText1.color = redColor;
            }
            else
            {
                // Green at full HP, white between the life line and full.
                if (bloodValue == 1f)
                {
                    data.enduranceText1.color = greenColor;
                }
                else
                {
                    data.enduranceText1.color = Color.white;
                }
                IEnumerator autoTimeDown = AutoTimeDown(shipProfile, data);
                Singleton<Manager.CoroutineManager>.Instance.StartCoroutine(autoTimeDown);
                timeDownList.Add(autoTimeDown);
            }
        }
        else
        {
            // The ship state is shown as None, with only the HP thresholds applied.
            data.SetState(EnumOwnedShipState.None, bloodValue < (bloodConfig.value * 0.01f), bloodValue == 0f);

            data.energyBGLight.gameObject.SetActive(false);
            data.hurtShip.gameObject.SetActive(false);
            data.emptyShip.gameObject.SetActive(false);
            data.buffInfo.gameObject.SetActive(false);
            data.plane.gameObject.SetActive(false);
        }
        // Plane counts are shown only for the three carrier classes.
        if (shipProfile.Class != ShipType.Qinghang && shipProfile.Class != ShipType.Zhanghang && shipProfile.Class != ShipType.Hangmu)
        {
            data.plane.gameObject.SetActive(false);
        }
        // The battle screen also shows ammo and oil bars.
        if (isBattleFormationUI)
        {
            data.oilImg.transform.parent.gameObject.SetActive(true);
            data.ammoImg.transform.parent.gameObject.SetActive(true);
            // Ammo and oil fill from current over max. A max of 0 gives NaN or infinity.
            float ammoValue = 1f * shipProfile.CurAmmo / shipProfile.Ammo;
            float oilValue = 1f * shipProfile.CurOil / shipProfile.Oil;
            data.ammoImg.fillAmount = ammoValue;
            Font_NaiJiuNum.SetText(data.ammoText, shipProfile.CurAmmo);
            Font_NaiJiuNum.SetText(data.ammoText2, string.Format(Font_MaxNum.text, shipProfile.Ammo));
            data.oilImg.fillAmount = oilValue;
            Font_NaiJiuNum.SetText(data.oilText, shipProfile.CurOil);
            Font_NaiJiuNum.SetText(data.oilText2, string.Format(Font_MaxNum.text, shipProfile.Oil));
        }
    }

    /// <summary>
    /// 右侧编队信息池颜色数值变更
    /// </summary>
    /// <param name="data"></param>
    /// <param name="shipProfile"></param>
    public void RefreshInfo(ItemObjData data, WarShipProfile shipProfile)
    {
        //心情条
        data.energy.fillAmount = ((float)shipProfile.CurrentEnergy / shipProfile.MaxEnergy);
        // Both strips show CurrentEnergy over MaxEnergy.
        data.energyBGLight.fillAmount = ((float)shipProfile.CurrentEnergy / shipProfile.MaxEnergy);
        // Bands whose upper bound is below the energy are skipped; the first band that also meets
        // its lower bound is used.
        for (int i = 0; i < controller.enStage.Count; i++)
        {
            Vector2 cont = controller.enStage[i];
            // enStage entries are (max, min) energy bands. The first band with x ≥ energy and
            // energy ≥ y is used, then the loop stops. For example, with bands (100,80) and
            // (79,0), energy 85 matches the first band.
            if (cont.x < shipProfile.CurrentEnergy)
            {
                continue;
            }
            if (shipProfile.CurrentEnergy >= controller.enStage[i].y)
            {
                // The band's colour pair sets the strip and the background light.
                color = controller.GetEnergyColor(controller.colour[i]);
                data.energy.color = color[0];
                data.energyBGLight.color = color[1];
                // The label comes from the first buff's type, and a band with no buffs shows the
                // no-buff text. energyTxtID keeps its previous value if the type is None.
                if (controller.rewardBuff[i] != null && controller.rewardBuff[i].Count != 0)
                {
                    switch (controller.rewardBuff[i][0].BuffType)
                    {
                        case EnergyPlanConfig.RewardBuff.Type.None:
                            break;
                        case EnergyPlanConfig.RewardBuff.Type.Plus:
                            energyTxtID = 50166;
                            break;
                        case EnergyPlanConfig.RewardBuff.Type.Minus:
                            energyTxtID = 50165;
                            break;
                    }
                }
                else
                {
                    energyTxtID = 50167;
                }
                // The band colour sets the label and the empty buff rows.
                switch (controller.colour[i])
                {
                    case EnergyPlanConfig.EnumEnergyColor.Yellow:
                        col = new Color32(182, 180, 181, 255);
                        break;
                    case EnergyPlanConfig.EnumEnergyColor.Green:
                        col = new Color32(81, 255, 88, 255);
                        break;
                    case EnergyPlanConfig.EnumEnergyColor.Red:
                        col = new Color32(255, 54, 54, 255);
                        break;
                }

                // An empty icon name hides the buff icon.
                iconName = controller.GetIconName(controller.colour[i]);
                if (!string.IsNullOrEmpty(iconName))
                {
                    data.energyBuffIcon.sprite = Summoner.AssetManager.FetchSpriteSync("teamUI", iconName);
                    data.energyBuffIcon.gameObject.SetActive(true);
                }
                else
                {
                    data.energyBuffIcon.gameObject.SetActive(false);
                }
                // The label text comes from energyTxtID chosen above.
                Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(energyTxtID).SetText(data.txtEnergy);
                data.txtEnergy.color = col;
                data.energyNum.color = color[0];
                // Up to four buff rows are shown. Rows without a buff show the no-buff text in the
                // band colour.
                for (int j = 0; j < data.txt.Count; j++)
                {
                    // A row shows a buff when the band has at least j + 1 buffs.
                    if (controller.rewardBuff[i] != null && controller.rewardBuff[i].Count > j)
                    {
                        Font_InfoBufName.SetText(data.txt[j], Singleton<DataCenter>.Instance.GetConfigData<ShipAttrIdConfig>(controller.rewardBuff[i][j].id).name);

                        // The percent text is built in two steps: the sign is placed into the
                        // percent format, then the value into the result.
                        string percentText = controller.rewardBuff[i][j].BuffType != EnergyPlanConfig.RewardBuff.Type.Minus ? Font_PlusNum.text : Font_MinusNum.text;
                        percentText = string.Format(Font_PerNum.text, percentText);
                        percentText = string.Format(percentText, controller.rewardBuff[i][j].value);
                        Font_InfoBufPer.SetText(data.txtNum[j], percentText);

                        // Plus rows are green, Minus rows red and None rows black.
                        data.txt[j].color = GetProTxtColor(controller.rewardBuff[i][j].BuffType);
                        data.txtNum[j].color = GetProTxtColor(controller.rewardBuff[i][j].BuffType);
                        continue;
                    }
                    // Rows past the band's buffs show the no-buff text and no percent.
                    Font_NoneBuf.SetText(data.txt[j]);
                    Font_InfoBufPer.SetText(data.txtNum[j], string.Empty);
                    data.txt[j].color = col;
                    data.txtNum[j].color = col;

                }
                // Only the first matching band is applied.
                break;
            }
        }
        // The number always shows the current energy, whatever band matched.
        Font_EnergyNum.SetText(data.energyNum, shipProfile.CurrentEnergy);
        // A negative restore time or full energy shows the no-time text.
        if (shipProfile.CurrentEnergy >= shipProfile.MaxEnergy || shipProfile.EnergyRestoreTime < 0L)
        {
            Font_NoneTime.SetText(data.repairTime);
        }
        else
        {
            Font_InfoTime.SetText(data.repairTime, CommonFunction.GetTimeByFormat(shipProfile.EnergyRestoreTime));
        }
    }

    /// <summary>
    /// 心情颜色字体
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    private Color32 GetProTxtColor(EnergyPlanConfig.RewardBuff.Type type)
    {
        // None keeps black; Plus and Minus use green and red.
        Color32 color = new Color32(0, 0, 0, 255);
        switch (type)
        {
            case EnergyPlanConfig.RewardBuff.Type.None:
                break;
            case EnergyPlanConfig.RewardBuff.Type.Plus:
                color = new Color32(81, 255, 88, 255);
                break;
            case EnergyPlanConfig.RewardBuff.Type.Minus:
                color = new Color32(255, 54, 54, 255);
                break;
        }
        return color;
    }

    /// <summary>
    /// 修理剩余时间特殊显示
    /// </summary>
    /// <returns></returns>
    private IEnumerator RepairTimeDown(WarShipProfile shipProfile, ItemObjData data)
    {
        // Shows RepairTime once per second until it is no longer positive, then, 1.5 s later, zero
        // time, the refreshed state and full energy.
        if (shipProfile.RepairTime > 0L)
        {
            // These loops rely on something outside the coroutine lowering RepairTime or
            // ExpeditionTime. Nothing in the loop itself changes them.
            while (shipProfile.RepairTime > 0L)
            {
                Font_Timetext.SetText(data.repairTimeText, CommonFunction.GetTimeByFormat(shipProfile.RepairTime));
                yield return StaticCoroutine.WaitForSecond(1f);
            }
        }
        // After the repair ends, the card shows full energy rather than re-reading CurrentEnergy.
        yield return StaticCoroutine.WaitForSecond(1.5f);
        Font_Timetext.SetText(data.repairTimeText, CommonFunction.GetTimeByFormat(0L));
        float bloodValue = 1f * shipProfile.CurrentHp / shipProfile.MaxHp;
        // The state is recomputed from HP, since the repair has ended.
        data.SetState(shipProfile.CurrentSelfState, bloodValue < (bloodConfig.value * 0.01f), bloodValue == 0f);
        data.energyBGLight.fillAmount = 1f;
        data.energy.fillAmount = 1f;
        Font_EnergyNum.SetText(data.energyNum, shipProfile.MaxEnergy);

    }
    /// <summary>
    /// Shows ExpeditionTime once per second until it is no longer positive, then zero time 1.5 s
    /// later.
    /// </summary>
    private IEnumerator ExpeditionTimeDown(WarShipProfile shipProfile, ItemObjData data)
    {
        if (shipProfile.ExpeditionTime > 0f)
        {
            while (shipProfile.ExpeditionTime > 0f)
            {
                Font_Timetext.SetText(data.repairTimeText, CommonFunction.GetTimeByFormat((long)shipProfile.ExpeditionTime));
                yield return StaticCoroutine.WaitForSecond(1f);
            }
        }
        yield return StaticCoroutine.WaitForSecond(1.5f);
        Font_Timetext.SetText(data.repairTimeText, CommonFunction.GetTimeByFormat(0L));
    }
    /// <summary>
    /// 心情自动恢复时间
    /// </summary>
    /// <returns></returns>
    private IEnumerator AutoTimeDown(WarShipProfile shipProfile, ItemObjData data)
    {
        // With energy below max the card refreshes each second while EnergyRestoreTime is
        // positive; with full energy only the final refresh runs.
        if (shipProfile.CurrentEnergy < shipProfile.MaxEnergy)
        {//心情<最大
            // The card refreshes every second while a restore time remains, then once more at the
            // end.
            while (shipProfile.EnergyRestoreTime > 0L)
            {
                RefreshInfo(data, shipProfile);
                yield return StaticCoroutine.WaitForSecond(1f);
            }
        }
        // A final refresh shows the state after the countdown ends, or at once when energy is
        // full.
        RefreshInfo(data, shipProfile);
    }

    /// <summary>
    /// 设置标记显示
    /// </summary>
    private void SetChooseFormation()
    {
        // Locked or missing formations leave ChooseFormationUI unchanged.
        if (!formationDataDic.ContainsKey(curFormationIndex))
        {
            return;
        }
        // ChooseFormationUI receives the current formation's profile.
        ChooseFormationUI.Instance.SetChooseFormation(formationDataDic[curFormationIndex].formationProfile);
    }
}
