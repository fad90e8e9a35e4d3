/*
 * Drives a screen that raises one unit's PeopleLevel by consuming other units returned by
 * UserManager as candidates for it. ShowView picks the unit, and OnVisible loads the current and
 * next WarshipAdvanceConfig rows, fills the left info panel and opens the candidate list at the
 * bottom. Picking cards in that list fills the right slots, tracked together in PanelDic and
 * ExpendList; once enough are picked the list closes and a hold-to-confirm slider appears. Holding
 * it steps progressleft up to 30, which sends the upgrade request with the picked ids.
 * ShowLevleUpPanel and LevelUpFailed then rebuild the screen by clearing list cells and rerunning
 * InitData, InitViewInfo and RestScroll.
 */
using Game.Config;
using Game.Event;
using Game.UI;
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Summoner;
using DG.Tweening;
using Manager;

public class PeoPleActiveUI : UIBase<PeoPleActiveUI>
{
	/// <summary>
	/// Set by SetController; used for the lock and upgrade requests and for several sprite lookups.
	/// </summary>
	private PeoPleActiveController controller;
	private SkeletonAnimation skeletonAnim;

	/// <summary>
	/// Candidate units shown in the scroll list, indexed by the list's dataIndex; rebuilt and
	/// sorted by WarshipDataSort.
	/// </summary>
	private List<WarShipProfile> WarshipList = new List<WarShipProfile>();
	/// <summary>
	/// Picked unit ids in pick order, which SendNetMes sends as the units to consume. Kept in step
	/// with PanelDic's keys: each add or remove in one is matched in the other, and both are
	/// cleared together.
	/// </summary>
	public List<UInt64> ExpendList = new List<UInt64>();
	/// <summary>
	/// Every cell object RefreshCardInfo has filled, so RestScorllState can clear highlights on all
	/// of them, including cells now out of view.
	/// </summary>
	private List<GameObject> SrcollAllObj = new List<GameObject>();
	/// <summary>
	/// Maps each picked unit's WarshUnId to its WarhItem: self is the list cell's item transform
	/// and card is the right slot (Right0 or Right1) that shows it. Its Count is compared with
	/// NeedWarshCount to decide when picking is complete.
	/// </summary>
	private Dictionary<UInt64, WarhItem> PanelDic = new Dictionary<UInt64, WarhItem>();

	private Transform AttriGroup;
	private Image warshImage;
	private Image start;
	private Image PeopleLvelImage;
	private Text warshName;
    private Text curjieshu;
    private Text nextjieshu;
    private Text nextjie1;
	private Text curlevel;
	private Text nextLevel;
    private Text maxLevel;

    private Text levelUpJie;
    private Image levelUpImage;

    private Image warshTypeImage;
	private GameObject Right0;
	private GameObject Right1;
	private GameObject rightBtn0;
    private GameObject rightNoMax0;
    private GameObject rightNoMax1;
    private GameObject rightBtn1;
    private GameObject rightMax0;
    private GameObject rightMax1;

    private Transform warshItem0;
	private Transform warshItem1;
	private GameObject leftjie;
    private GameObject rightMaxText;
    private GameObject MaxLevel;
    private GameObject mMask;
	private Transform itemParent;
	private GameObject empty;

	private GameObject LevelUp;
	private GameObject mask;
	/// <summary>
	/// Dwon means the candidate list is closed and card taps are ignored; Up means it is open for
	/// picking. FillPanel and FillPanel1 switch it to Up, and a complete pick set switches it back.
	/// </summary>
	private ScrollState scrollState = ScrollState.Dwon;
	/// <summary>
	/// Skin texture names loaded into the right slots, each recorded once, so OnUnLoad can unload
	/// them.
	/// </summary>
	private List<string> _textureList = new List<string>();

    private UIWarpContent warpContent;
    /// <summary>
    /// The figure config whose spine assets are loaded; InitViewInfo compares against it to unload
    /// the old assets when the figure changes.
    /// </summary>
    private ShipFigureConfig preFigure;
    private string _lastAnimName = string.Empty;

    private Transform Slider;
    private Image LeftSlider;
    private Image RightSlider;
    private ParticleSystem fingterDown;
    private ParticleSystem fingterEnd;
    private DOTweenAnimation leftTween;
    private DOTweenAnimation rightTween;
    private DOTweenAnimation buttomTween;
    private Animation fingerTween;
    private DOTweenAnimation levelInsuTween;

    private Material leftSlider;

    /// <summary>
    /// Ok only between a successful upgrade (RestInfo) and the tap that closes the level-up panel.
    /// While Ok, InitViewInfo neither opens the list nor plays the level warning, and
    /// HideLevelUpPanel does that instead.
    /// </summary>
    private LevelUpState levelUpState = LevelUpState.No;

    /// <summary>
    /// Advance rows for the current and next PeopleLevel; configNext is null at the top level,
    /// which switches the screen to its max layout.
    /// </summary>
    private WarshipAdvanceConfig configCur;
    private WarshipAdvanceConfig configNext;
    /// <summary>
    /// How many units must be picked: the next row's consume, or the current row's at max level. It
    /// also sets how many right slots are shown.
    /// </summary>
    private int NeedWarshCount;
    /// <summary>
    /// Hold progress of the confirm slider, 0 to 30 in steps of 2; its value divided by 100 drives
    /// the slider shader's _power, so a full hold gives 0.3.
    /// </summary>
    private float progressleft;
    private float progressright;

    public override string ComponentName
    {
        get { return "PeoPleActiveUI"; }
    }

    public override EnumUIType ComponentType
    {
        get { return EnumUIType.Camp; }
    }

    protected override string ComponentPath
    {
        get { return "PeoPleActiveUI"; }
    }

    public override void SetController(Controller c)
    {
        controller = c as PeoPleActiveController;
    }

	private WarShipProfile warshipProfile;
	private int warshUnid;
	public int WarshUnId
	{
		get
		{
			return warshUnid;
		}
		set
		{
			warshUnid = value;
		}
	}
	public WarShipProfile CurShipConfig
	{
		get
		{ 
			return warshipProfile;
		}
		set
		{
			warshipProfile = value;
		}
	}

	/// <summary>
	/// Caches widgets by path, wires the slot, help, close and level-up taps plus the slider's
	/// press and release, and configures the scroll list. maxNum is the count of cells visible at
	/// once, for example viewCount 3 and maxPerLine 4 give 12, and it caps the entrance animation.
	/// </summary>
	protected override void OnLoad()
	{
		AttriGroup = GetUIObject("Left/AttriGroup").transform;
        Slider = GetUIObject("Buttom/ActiveSlider").transform;

		warshImage = GetUIObject("Left/warshImage").GetComponent<Image>();
        LeftSlider = GetUIObject("Buttom/ActiveSlider/SliderLeft/fill").GetComponent<Image>();
        RightSlider = GetUIObject("Buttom/ActiveSlider/SliderRight/fill").GetComponent<Image>();
		start = GetUIObject("Left/start").GetComponent<Image>();
		warshName = GetUIObject("Left/name").GetComponent<Text>();
		curjieshu = GetUIObject("Left/curJie").GetComponent<Text>();
		nextjieshu = GetUIObject("Left/nextjie/nextlevel").GetComponent<Text>();
        curlevel = GetUIObject("Left/need/myLevel").GetComponent<Text>();
		nextLevel = GetUIObject("Left/need/needLevel").GetComponent<Text>();
        maxLevel = GetUIObject("Left/maxLevel").GetComponent<Text>();
        nextjie1 = GetUIObject("Left/need/nextjie1").GetComponent<Text>();
		warshTypeImage = GetUIObject("Left/warshtype").GetComponent<Image>();
		Right0 = GetUIObject("Right/BtnItem0");
		Right1 = GetUIObject("Right/BtnItem1");
        rightNoMax0 = GetUIObject("Right/BtnItem0/empty_add");
        rightNoMax1 = GetUIObject("Right/BtnItem1/empty_add");
        rightMax0 = GetUIObject("Right/BtnItem0/max");
        rightMax1 = GetUIObject("Right/BtnItem1/max");
		leftjie = GetUIObject("Left/nextjie");
        rightMaxText = GetUIObject("Buttom/txtMax");
        MaxLevel = GetUIObject("Left/need");
		mMask = GetUIObject("Mask");
		itemParent = GetUIObject("Buttom/WarshList/Viewport/Content").transform;
		empty = GetUIObject("Buttom/WarshList/empty");
		empty.GetComponent<Text>().text = DataCenter.Instance.GetConfigData<TranslationConfig>(50180).text;
        PeopleLvelImage = GetUIObject("Left/need/PeopleLevelImage").GetComponent<Image>();

		LevelUp = GetUIObject("UP");
        levelUpJie = GetUIObject("UP/num").GetComponent<Text>();
        levelUpImage = GetUIObject("UP/icon").GetComponent<Image>();
		mask = GetUIObject("Buttom/WarshList/mask");
		warshItem0 = GetUIObject("Right/BtnItem0/warshItem").transform;
		warshItem1 = GetUIObject("Right/BtnItem1/warshItem").transform;
        warpContent = GetUIObject("Buttom/WarshList").GetComponent<UIWarpContent>();
        skeletonAnim = GetUIObject("renwu/renwu/spin_SkeletonRenderer").GetComponent<SkeletonAnimation>();
		// Each slot's add button clears that slot's pick, if any, and opens the list.
		PointerEventTrigger.Get(GetUIObject("Right/BtnItem0/empty_add/add/add_button")).onClick = FillPanel;
		PointerEventTrigger.Get(GetUIObject("Right/BtnItem1/empty_add/add/add_button")).onClick = FillPanel1;
		PointerEventTrigger.Get(GetUIObject("UP")).onClick = HideLevelUpPanel;

        fingterEnd = GetUIObject("zhasui").GetComponent<ParticleSystem>();
        fingterDown = GetUIObject("Buttom/ActiveSlider/FingterBtn/kuosan").GetComponent<ParticleSystem>();
        leftSlider = GetUIObject("Buttom/ActiveSlider/SliderLeft/fill/liang").GetComponent<Renderer>().sharedMaterial;

        leftTween = GetUIObject("Left").GetComponent<DOTweenAnimation>();
        rightTween = GetUIObject("Right").GetComponent<DOTweenAnimation>();
        buttomTween = GetUIObject("Buttom/WarshList").GetComponent<DOTweenAnimation>();
        fingerTween = GetUIObject("Buttom/ActiveSlider").GetComponent<Animation>();
        levelInsuTween = GetUIObject("Buttom/cant").GetComponent<DOTweenAnimation>();

        leftTween.DOPlayForward();
        rightTween.DOPlayForward();

        // Press starts filling the confirm slider and release starts draining it; each handler
        // stops the other's coroutine first.
        PointerEventTrigger.Get(GetUIObject("Buttom/ActiveSlider/FingterBtn/img")).onUp = FingerUpClick;
        PointerEventTrigger.Get(GetUIObject("Buttom/ActiveSlider/FingterBtn/img")).onDown = FingerDownClick;

        EventTriggerListener.Get(GetUIObject("Title_noclose/But_back")).onClick = OnClickClose;
        EventTriggerListener.Get(GetUIObject("Right/HelpBtn")).onClick = (PointerEventData eventData) =>
        {
            UIBase<GuideTipUI>.Instance.OpenUI(EnumTipPlane.PeopleUI, null);
        };

        // The list builds cells from the WarshItem prefab and calls RefreshCardInfo to fill a cell
        // whenever it shows a data index.
        warpContent.goItemPrefab = "WarshItem";
        warpContent.onInitializeItem = RefreshCardInfo;
        maxNum = warpContent.viewCount * warpContent.maxPerLine;
	}

	/// <summary>
	/// Sets the unit to advance by its id. This has to happen before the screen is shown, since
	/// InitData and InitViewInfo dereference warshipProfile directly.
	/// </summary>
	public void ShowView(ulong shipId, IUIBase parentUI)
	{
		UDebug.Log(shipId);
		warshipProfile = Singleton<UserManager>.Instance.GetShipData(shipId);
	}
    /// <summary>
    /// Order matters: InitData loads configs and the sorted list, RestScroll sizes the list to
    /// WarshipList.Count, and InitViewInfo may then open the list through FillPanel. The
    /// SpineAnimState listener is added on each show and removed in DoVisible.
    /// </summary>
    protected override void OnVisible()
    {
		base.OnVisible();
        InitData();
		RestScroll();
        InitViewInfo();
        Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.SpineAnimState, OnSetSpineAnimState);
    }
	/// <summary>
	/// Reapplies the unit's spine animation whenever a SpineAnimState event arrives.
	/// </summary>
	void OnSetSpineAnimState(GameEvent obj)
	{
		ShipFigureConfig config = DataCenter.Instance.GetConfigData<ShipFigureConfig>(warshipProfile.FigureID);
        Util.ChangeSkillSpineAni(skeletonAnim, warshipProfile.SpinePath, warshipProfile.FigureConfig.mvpFigure);
	}
    /// <summary>
    /// Removes the SpineAnimState listener on every DoVisible call, whatever mVisible is.
    /// </summary>
    protected override void DoVisible(bool mVisible)
    {
        base.DoVisible(mVisible);
        Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.SpineAnimState, OnSetSpineAnimState);
    }

	private bool bPlayShipAni;
    private bool selectpanel;//ui界面右侧选择状态
	private int maxNum;
	/// <summary>
	/// Resets all pick state, closes the list with its mask on, and reloads the candidates. Config
	/// ids are built as text: WarshId followed by PeopleLevel padded to two digits. For WarshId
	/// 1203 at PeopleLevel 4 the current row is 120304 and the next 120305; at level 10 they are
	/// 120310 and 120311. A missing next row marks the unit as maxed, and the count to consume then
	/// comes from the current row.
	/// </summary>
	private void InitData()
	{
        PanelDic.Clear();
        ExpendList.Clear();
        WarshipList.Clear();
        SrcollAllObj.Clear();

		bPlayShipAni = true;
        selectpanel = false;

		mask.SetActive(true);
        scrollState = ScrollState.Dwon;
		WarshipDataSort();
		int maxIndex = (int)warshipProfile.PeopleLevel + 1;
		string peopleLevelMax = (maxIndex<=9)? "0"+maxIndex.ToString():maxIndex.ToString();
		string warshNeedId = warshipProfile.WarshId.ToString()+peopleLevelMax;
        int maxWarshipNeedId = int.Parse(warshNeedId);
        configNext = DataCenter.Instance.GetConfigData<WarshipAdvanceConfig>(maxWarshipNeedId);
        int curIndex = (int)warshipProfile.PeopleLevel;
		string peopleLevel = (curIndex<=9)? "0"+curIndex.ToString():curIndex.ToString();
		string warshCurNeedId = warshipProfile.WarshId.ToString()+peopleLevel;
        int curWarshipNeedId = int.Parse(warshCurNeedId);
        configCur = DataCenter.Instance.GetConfigData<WarshipAdvanceConfig>(curWarshipNeedId);
        if (configNext != null)
        {
            NeedWarshCount = configNext.consume;
        }
        else
        {
            NeedWarshCount = configCur.consume;
        }
	}

	/// <summary>
	/// Orders candidates by WarshId ascending. For equal WarshId values other than 1901 and 1902
	/// the checks run in order and the first match decides: units in formation go after others,
	/// unlocked before locked, not repairing before repairing, and, when formation status is equal,
	/// not on expedition before on expedition. The results -2 and -3 sort the same as -1.
	/// </summary>
	private void WarshipDataSort()
	{
        WarshipList = Singleton<UserManager>.Instance.GetActiveWarshList(warshipProfile.WarshipConfigID, warshipProfile.WarshUnId);
        WarshipList.Sort((left, right) =>
        {
            if (left.WarshId < right.WarshId)
            {
                return -1;
            }
            else if (left.WarshId > right.WarshId)
            {
				return 1;
            }
			else if (left.WarshId == right.WarshId && left.WarshId != 1901 && right.WarshId != 1901 && left.WarshId != 1902 && right.WarshId != 1902)
            {
                if (Singleton<UserManager>.Instance.IsInFormation(left.WarshUnId) && !Singleton<UserManager>.Instance.IsInFormation(right.WarshUnId))
                {
                    return 1;
                }else if (!left.LockState && right.LockState)
                {
                    return -1;
                }
                else if (!Singleton<UserManager>.Instance.IsInFormation(left.WarshUnId) && Singleton<UserManager>.Instance.IsInFormation(right.WarshUnId))
                {
                    return -2;
                }
                else if (left.LockState && !right.LockState)
                {
                    return 1;
                }
				else if (left.CurrentSelfState != EnumOwnedShipState.Repairing && right.CurrentSelfState == EnumOwnedShipState.Repairing)
                {
                    return -3;
                }
                else if (left.CurrentSelfState == EnumOwnedShipState.Repairing && right.CurrentSelfState != EnumOwnedShipState.Repairing)
                {
                    return 1;
                }
                else if (Singleton<UserManager>.Instance.IsInFormation(left.WarshUnId) == Singleton<UserManager>.Instance.IsInFormation(right.WarshUnId))
                {
                    if (left.CurrentSelfState != EnumOwnedShipState.Expedition && right.CurrentSelfState == EnumOwnedShipState.Expedition)
                    {
                        return -1;
                    }
                    else if (left.CurrentSelfState == EnumOwnedShipState.Expedition && right.CurrentSelfState != EnumOwnedShipState.Expedition)
                    {
                        return 1;
                    }
                    else
                    {
                        return 0;
                    }
                }
            }
            return 0;
        });
	}

	/// <summary>
	/// Fills the left panel and right slots from configCur and configNext, both set by InitData.
	/// With a next row it lists each attribute with its gain and the needed level; at max it lists
	/// current values with the max marker and shows the max text on the right. Slots BtnItem0 up to
	/// BtnItem(NeedWarshCount-1) are then shown by path.
	/// </summary>
	private void InitViewInfo()
	{
		controller.GetIcomByPeople(warshipProfile.WarshipStar, warshImage);
		SetItemStar(start.transform, warshipProfile.WarshipStar, true, 35);
        TranslationConfig config1 = DataCenter.Instance.GetConfigData<TranslationConfig>(78208);
        config1.SetText(warshName, warshipProfile.UnitName);
        PeopleLvelImage.sprite = controller.GetWarshipImageByPeoPle((int)warshipProfile.PeopleLevel);
		CommonFunction.GetShipTypeIconNameByType(warshTypeImage, warshipProfile.Class);
        TranslationConfig config2 = DataCenter.Instance.GetConfigData<TranslationConfig>(78201);
        config2.SetText(nextjie1, warshipProfile.PeopleLevel);

        TranslationConfig config3 = DataCenter.Instance.GetConfigData<TranslationConfig>(78202);
        TranslationConfig config4 = DataCenter.Instance.GetConfigData<TranslationConfig>(11022056);
        if (configNext != null)
        {
            config3.SetText(curjieshu, warshipProfile.PeopleLevel);
            config4.SetText(nextjieshu, warshipProfile.PeopleLevel + 1);
            // An alpha of 0 hides the max label and the next-level text without deactivating them.
            curjieshu.color = new Color(1, 1, 1, 1);
            nextjieshu.color = new Color(1, 1, 1, 1);
            maxLevel.color = new Color(0, 0, 0, 0);
        }
        else
        {
            config3.SetText(curjieshu, warshipProfile.PeopleLevel);
            nextjieshu.color = new Color(0, 0, 0, 0);
            maxLevel.color = new Color(1, 0.85f, 0.15f, 1);
        }
        
        // Every attribute row is hidden first and only rows named by the config's AttriID values
        // are shown, so each listed AttriID needs a child of that name under AttriGroup.
        for (int i = 0; i < AttriGroup.childCount; i++)
        {
            AttriGroup.GetChild(i).gameObject.SetActive(false);
        }
		if (configNext != null)
		{
			for (int j = 0; j < configNext.ArrtiList.Count; j++)
			{
				string child = configNext.ArrtiList[j].AttriID.ToString();
				Transform item = AttriGroup.Find(child);
				item.gameObject.SetActive(true);
				EnumShipAttrType shipAttr = (EnumShipAttrType)configNext.ArrtiList[j].AttriID;
				item.Find("addvalue").gameObject.SetActive(true);
                item.Find("maxnum").gameObject.SetActive(false);

                TranslationConfig config5 = DataCenter.Instance.GetConfigData<TranslationConfig>(78205);
                config5.SetText(item.Find("curvalue").GetComponent<Text>(), warshipProfile.GetAttri(shipAttr));
                TranslationConfig config6 = DataCenter.Instance.GetConfigData<TranslationConfig>(78206);
                // The gain is read by index from both rows, so both ArrtiList lists must hold the
                // same attributes in the same order; a next value of 120 over a current 100 shows
                // "+20".
                config6.SetText(item.Find("addvalue").GetComponent<Text>(), "+" + GetAttriAddValue(configNext.ArrtiList[j].AttriValue, configCur.ArrtiList[j].AttriValue));
			}

            TranslationConfig config7 = DataCenter.Instance.GetConfigData<TranslationConfig>(78204);
            config7.SetText(nextLevel, configNext.needLev);
            TranslationConfig config8 = DataCenter.Instance.GetConfigData<TranslationConfig>(78203);
            config8.SetText(curlevel, warshipProfile.Level);
            curlevel.color = (warshipProfile.Level >= configNext.needLev) ? Color.yellow : Color.red;
            // Below the needed level the slots show their max state and the warning plays, unless
            // a level-up panel is pending, in which case HideLevelUpPanel does this later.
            if (warshipProfile.Level < configNext.needLev)
            {
                if (levelUpState == LevelUpState.No)
                {
                    levelInsuTween.gameObject.SetActive(true);
                    levelInsuTween.DOPlayForward();
                    rightHide();
                }
            }
            else
            {
                levelInsuTween.gameObject.SetActive(false);
                rightShow();
                if (levelUpState == LevelUpState.No)
                {
                    // With the level met and no level-up panel pending, the list opens at once for
                    // picking.
                    FillPanel(null);
                }
            }
            
            MaxLevel.SetActive(true);
            rightMaxText.SetActive(false);
		}
		else
		{
            for (int j = 0; j < configCur.ArrtiList.Count; j++)
			{
				string child = configCur.ArrtiList[j].AttriID.ToString();
				Transform item = AttriGroup.Find(child);
				item.gameObject.SetActive(true);
				EnumShipAttrType shipAttr = (EnumShipAttrType)configCur.ArrtiList[j].AttriID;

                TranslationConfig config9 = DataCenter.Instance.GetConfigData<TranslationConfig>(11014116);
                config9.SetText(item.Find("curvalue").GetComponent<Text>(), warshipProfile.GetAttri(shipAttr));
				item.Find("addvalue").gameObject.SetActive(false);
				item.Find("maxnum").gameObject.SetActive(true);
			}
            
            //使用绝对的固定值
            TranslationConfig config10 =DataCenter.Instance.GetConfigData<TranslationConfig>(78204);
            config10.SetText(nextLevel, "--");
            TranslationConfig config11 = DataCenter.Instance.GetConfigData<TranslationConfig>(78203);
            config11.SetText(curlevel, warshipProfile.Level);
            curlevel.color = (warshipProfile.Level >= configCur.needLev) ? Color.yellow : Color.red;

            rightHide();
            rightMaxText.SetActive(true);
            rightMaxText.GetComponent<DOTweenAnimation>().DOPlayForward();
			MaxLevel.SetActive(true);
			leftjie.SetActive(false);
            maxLevel.gameObject.SetActive(true);
		}

        Right0.SetActive(false);
		Right1.SetActive(false);
        warshItem0.gameObject.SetActive(false);
        warshItem1.gameObject.SetActive(false);

        // One slot per unit to consume, found by path: BtnItem0, then BtnItem1.
        for (int i = 0; i < NeedWarshCount; i++)
        {
            string left = "Right/BtnItem" + i.ToString();
            GetUIObject(left).SetActive(true);
        }

		// Assets of the previous figure are unloaded only when the looked-up figure config differs
		// from the one last shown.
		ShipFigureConfig config = DataCenter.Instance.GetConfigData<ShipFigureConfig>(warshipProfile.FigureID);
		if (preFigure != config)
		{
			UnloadSpine();
			preFigure = config;
		}
        Util.ChangeSkillSpineAni(skeletonAnim, warshipProfile.SpinePath, warshipProfile.FigureConfig.mvpFigure);
		// The confirm slider stays hidden and empty until enough units are picked.
		fingerTween.gameObject.SetActive(false);
        
        LeftSlider.fillAmount = 0;
        RightSlider.fillAmount = 0;
	}
	/// <summary>
	/// Returns next minus current as text; equal values give "0" and a drop gives a negative
	/// number.
	/// </summary>
	private string GetAttriAddValue(int nextValue, int curValue)
	{
		string tempStr = (nextValue - curValue).ToString();
		return (tempStr);
	}

    /// <summary>
    /// Shows the max state on both slots and hides their add buttons, so neither slot can open the
    /// list.
    /// </summary>
    private void rightHide()
    {
        rightNoMax0.SetActive(false);
        rightNoMax1.SetActive(false);
        rightMax0.SetActive(true);
        rightMax1.SetActive(true);
    }

    /// <summary>
    /// Reverse of rightHide: add buttons shown, max state hidden.
    /// </summary>
    private void rightShow()
    {
        rightNoMax0.SetActive(true);
        rightNoMax1.SetActive(true);
        rightMax0.SetActive(false);
        rightMax1.SetActive(false);
    }

	/// <summary>
	/// Builds the next advance row id the same way InitData does and reports whether that row
	/// exists.
	/// </summary>
	private bool isHaveNext(int curlevel)
	{
		int maxIndex = (int)warshipProfile.PeopleLevel + 1;
		string peopleLevelMax = (maxIndex<=9)? "0"+maxIndex.ToString():maxIndex.ToString();
		string warshNeedId = warshipProfile.WarshId.ToString()+peopleLevelMax;
		int maxWarshipNeedId = int.Parse(warshNeedId);
		WarshipAdvanceConfig warshAdvanceConfig = DataCenter.Instance.GetConfigData<WarshipAdvanceConfig>(maxWarshipNeedId);
		if (warshAdvanceConfig == null)
		{
            return false;        
		}
        return true;
	}
    /// <summary>
    /// Unloads every skin texture recorded while filling slots, then empties the record.
    /// </summary>
    protected override void OnUnLoad()
    {
        base.OnUnLoad();
        for (int i = 0; i < _textureList.Count; i++)
        {
            AssetManager.UnloadTexture(_textureList[i]);
        }
        _textureList.Clear();
    }


    /// <summary>
    /// Unloads the first skill path of the last shown figure and forgets it; does nothing when none
    /// is recorded.
    /// </summary>
    private void UnloadSpine()
    {
        if (preFigure != null)
        {
            AssetManager.Unload(preFigure.SkillPathList[0], false);
            preFigure = null;
        }
    }

    /// <summary>
    /// If a picked unit sits in Right0, its slot image, highlight and dim are cleared and it leaves
    /// PanelDic and ExpendList, freeing Right0. Then, if the list is closed, slider progress
    /// resets, the empty label shows when there are no candidates, and the list opens, with the
    /// staggered card animation until PlayAnimationFinish has run since InitData. Also called with
    /// null from InitViewInfo and HideLevelUpPanel.
    /// </summary>
    private void FillPanel(PointerEventData data)
    {
        UInt64? index0 = null;
        foreach (KeyValuePair<UInt64, WarhItem> item in PanelDic)
        {
            if (item.Value.card == Right0.transform)
            {
                index0 = item.Key;
            }
        }
		if (index0 != null)
		{
			PanelDic[index0.Value].card.Find("warshItem").gameObject.SetActive(false);
			PanelDic[index0.Value].self.Find("HLImg").gameObject.SetActive(false);
            PanelDic[index0.Value].self.Find("MaskImg").gameObject.SetActive(false);
            PanelDic.Remove(index0.Value);
            // The dictionary key is the picked unit's WarshUnId. The scroll cell it was picked in may
            // show another unit by now, so the shown cells are redrawn to move the highlight too.
            ExpendList.Remove(index0.Value);
            selectpanel = false;
            warpContent.RefreshShowItemData();
        }

		if (scrollState == ScrollState.Dwon)
		{
            fingerTween.gameObject.SetActive(false);
			progressleft = 0;
			progressright = 0;
			if (WarshipList.Count > 0)
			{
				empty.SetActive(false);
			}
			else
			{
				empty.SetActive(true);
			}
			if(bPlayShipAni)
			{
				Singleton<CoroutineManager>.Instance.StartCoroutine(ShowItemInfoPlayAnim());
			}
			else
			{
                buttomTween.DOPlayForward();
			}
			// Switching to Up is what lets OnClickCardInfo accept picks.
			scrollState = ScrollState.Up;
		}
    }

    /// <summary>
    /// Same as FillPanel for Right1. selectpanel stays as it is, since it only tracks whether
    /// Right0 is taken.
    /// </summary>
    private void FillPanel1(PointerEventData data)
    {
        UInt64? index1 = null;
        foreach (KeyValuePair<UInt64, WarhItem> item in PanelDic)
        {
            if (item.Value.card == Right1.transform)
            {
                index1 = item.Key;
            }
        }
		if (index1 != null)
		{
			PanelDic[index1.Value].card.Find("warshItem").gameObject.SetActive(false);
			PanelDic[index1.Value].self.Find("HLImg").gameObject.SetActive(false);
            PanelDic[index1.Value].self.Find("MaskImg").gameObject.SetActive(false);
            PanelDic.Remove(index1.Value);
            ExpendList.Remove(index1.Value);
            warpContent.RefreshShowItemData();
		}

		if (scrollState == ScrollState.Dwon)
		{
            fingerTween.gameObject.SetActive(false);
			progressleft = 0;
			progressright = 0;
			if (WarshipList.Count > 0)
			{
				empty.SetActive(false);
			}
			else
			{
				empty.SetActive(true);
			}
			if(bPlayShipAni)
			{
				Singleton<CoroutineManager>.Instance.StartCoroutine(ShowItemInfoPlayAnim());
			}
			else
			{
                buttomTween.DOPlayForward();
			}
			scrollState = ScrollState.Up;
		}
    }

	/// <summary>
	/// Closes the level-up panel on tap and brings the side panels back; at max it replays the max
	/// text. After a successful upgrade it either opens the list for the next round or, when the
	/// unit's level is below the next need, plays the warning and shows the slots' max state, then
	/// resets levelUpState to No.
	/// </summary>
	private void HideLevelUpPanel(PointerEventData data)
	{
        LevelUp.gameObject.SetActive(false);
        leftTween.DOPlayForward();
        rightTween.DOPlayForward();

        if (configNext == null)
        {
            rightMaxText.SetActive(true);
            rightMaxText.GetComponent<DOTweenAnimation>().DORestart();
            rightMaxText.GetComponent<DOTweenAnimation>().DOPlayForward();
        }
        if (levelUpState == LevelUpState.Ok)
        {
            if (configNext != null)
            {
                if (warshipProfile.Level >= configNext.needLev)
                {
                    FillPanel(null);
                }
                else
                {
                    levelInsuTween.gameObject.SetActive(true);
                    levelInsuTween.DOPlayForward();
                    rightHide();
                }
            }
            levelUpState = LevelUpState.No;
        }
	}
    /// <summary>
    /// Turns on the input mask, sets alpha 0 on each of the first maxNum cells and fills each with
    /// the data index equal to its child index.
    /// </summary>
    private void OnFirstInitItem()
    {
        mMask.SetActive(true);
        for (int i = 0; i < itemParent.childCount; i++)
        {
			if (i >= maxNum)
			{
				continue;
			}
            GameObject itemObj = itemParent.GetChild(i).gameObject;
            itemObj.transform.Find("item").GetComponent<CanvasGroup>().alpha = 0;
            RefreshCardInfo(itemObj, i, i);
        }
    }
    /// <summary>
    /// Plays the list's open tween, waits 0.6 s, then every 0.1 s moves the next active cell to its
    /// position and plays its entry animation. curindex counts only active cells, so positions stay
    /// packed when inactive ones are skipped. When the child index reaches the last visible
    /// candidate, min(5 - 1, 12 - 1) = 4 for five candidates and 12 cells, it waits 0.2 s more and
    /// lifts the masks.
    /// </summary>
    private IEnumerator ShowItemInfoPlayAnim()
    {
        buttomTween.DOPlayForward();
        yield return StaticCoroutine.WaitForSecond(0.6f);
        int curindex = 0;
        for (int i = 0; i < itemParent.childCount; i++)
        {
            GameObject itemObj = itemParent.GetChild(i).gameObject;
            if (!itemObj.activeSelf)
            {
                continue;
            }
            yield return StaticCoroutine.WaitForSecond(0.1f);
            itemObj.transform.localPosition = (warpContent.getLocalPositionByIndex(curindex));
			curindex++;
            Animation anim = GetUIObject(itemObj.transform, "item").GetComponent<Animation>();
            anim.Play("peopleActiveWarshitem");
			if (i == Mathf.Min(WarshipList.Count-1, maxNum-1))
            {
                yield return StaticCoroutine.WaitForSecond(0.2f);
                PlayAnimationFinish(null);
            }
        }
        
    }
    /// <summary>
    /// Lifts both input masks and clears bPlayShipAni, so later openings play only the list tween.
    /// </summary>
    private void PlayAnimationFinish(GameObject go)
    {
        mMask.SetActive(false);
        bPlayShipAni = false;
		mask.SetActive(false);
    }

    /// <summary>
    /// Fills one cell for WarshipList[dataIndex]; indexes past the list are skipped. The cell is
    /// renamed to the unit's WarshUnId because the tap handlers parse the id back from that name.
    /// </summary>
    private void RefreshCardInfo(GameObject go, int dataIndex, int realIndex)
    {
		if (dataIndex >= WarshipList.Count)
		{
			return;
		}
        if (!SrcollAllObj.Contains(go))
        {
            SrcollAllObj.Add(go);
        }

        if (WarshipList.Count > 0)
        {
            WarShipProfile warshProfile = WarshipList[dataIndex];
            go.name = WarshipList[dataIndex].WarshUnId.ToString();
            // A picked unit is highlighted in whichever cell shows it.
            GetUIObject(go.transform, "item/HLImg").SetActive(PanelDic.ContainsKey(warshProfile.WarshUnId));
            GetUIObject(go.transform, "item/MaskImg").SetActive(PanelDic.ContainsKey(warshProfile.WarshUnId));
            // Handlers and all badges are set on each fill, as a cell can be refilled for another
            // unit.
            PointerEventTrigger.Get(GetUIObject(go.transform, "item/Btn")).onClick = OnClickCardInfo;
            PointerEventTrigger.Get(GetUIObject(go.transform, "item/UnLockImg")).onClick = CardLockClick;
            PointerEventTrigger.Get(GetUIObject(go.transform, "item/LockImg")).onClick = CardLockClick;
            Sprite sp = controller.GetCardSprite(warshProfile);
            Image img = GetUIObject(go.transform, "item/shipImg").GetComponent<Image>();
            img.sprite= sp;
            SetItemStar(GetUIObject(go.transform, "item/StarGroup/star1").transform, warshProfile.WarshipStar, false, 35);
			CommonFunction.GetShipTypeIconNameByType(GetUIObject(go.transform, "item/TypeImg").GetComponent<Image>(), warshProfile.Class);

            TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(11014113);
            config.SetText(GetUIObject(go.transform, "item/LevelText/LevelText").GetComponent<Text>(), warshProfile.Level);
            if (warshProfile.LockState == true)
            {
                GetUIObject(go.transform, "item/LockImg").SetActive(true);
                GetUIObject(go.transform, "item/UnLockImg").SetActive(false);
            }
            else
            {
                GetUIObject(go.transform, "item/LockImg").SetActive(false);
                GetUIObject(go.transform, "item/UnLockImg").SetActive(true);
            }
            // Team badge: team index 101 shows the text from TextConfig 2055 with "dui" hidden;
            // other indexes show the number.
            if (Singleton<UserManager>.Instance.IsInFormation(warshProfile.WarshUnId))
            {
                int index = Singleton<UserManager>.Instance.GetTeamNumByShipID(warshProfile.WarshUnId);
                GetUIObject(go.transform, "item/Team").SetActive(true);
                if (index == 101)
                {
                    GetUIObject(go.transform, "item/Team/dui").SetActive(false);
                    TextConfig tsConfig = DataCenter.Instance.GetConfigData<TextConfig>(2055);
                    TranslationConfig translationConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(tsConfig.textTransint);
                    translationConfig.SetText(GetUIObject(go.transform, "item/Team/Num").GetComponent<Text>(), translationConfig.text);
                }
                else
                {
                    GetUIObject(go.transform, "item/Team/dui").SetActive(true);
                    TranslationConfig translationConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11014114);
                    translationConfig.SetText(GetUIObject(go.transform, "item/Team/Num").GetComponent<Text>(), index);
                }
            }
            else
            {
                GetUIObject(go.transform, "item/Team").SetActive(false);
            }
            // Repair and expedition states show their own marker and hide the team badge set
            // above.
            if (warshProfile.CurrentSelfState == EnumOwnedShipState.Repairing)
            {
                GetUIObject(go.transform, "item/charged").SetActive(true);
                GetUIObject(go.transform, "item/Team").SetActive(false);
            }
            else
            {
                GetUIObject(go.transform, "item/charged").SetActive(false);
            }
            if (warshProfile.CurrentSelfState == EnumOwnedShipState.Expedition)
            {
                GetUIObject(go.transform, "item/task").SetActive(true);
                GetUIObject(go.transform, "item/Team").SetActive(false);
            }
            else
            {
                GetUIObject(go.transform, "item/task").SetActive(false);
            }
            GameObject bgSp = GetUIObject(go.transform, "item/BG");
            Image bgImage = bgSp.GetComponent<Image>();
            controller.GetShipBGSpriteNameByStarts(bgImage, warshProfile.WarshipStar);
        }
	}

	/// <summary>
	/// Sizes the star strip for showIndex stars of the given size: horizontal when isCro is true, 3
	/// stars at 35 giving 105 by 35, otherwise vertical, 35 by 105.
	/// </summary>
	private void SetItemStar(Transform sp, int showIndex, bool isCro, int size)
	{
		if (isCro)
		{
			sp.GetComponent<RectTransform>().sizeDelta = new Vector2(size * showIndex, size);
		}else
		{
			sp.GetComponent<RectTransform>().sizeDelta = new Vector2(size, showIndex * size);
		}
	}

    /// <summary>
    /// Handles a tap on a cell's Btn; the cell, named by WarshUnId, is the parent of the item
    /// transform. Locked, expedition, repairing and in-formation units are refused with a tip,
    /// checked in that order, and nothing is picked while the list is closed. A picked unit is
    /// unpicked; otherwise it goes to Right0 if free, else Right1, and that slot shows its skin,
    /// background, stars, level and type.
    /// </summary>
    private void OnClickCardInfo(PointerEventData data)
    {
		Transform item = data.pointerPress.transform.parent;
		UInt64 id = UInt64.Parse(item.parent.name);
		WarShipProfile warship = Singleton<UserManager>.Instance.GetWarshipForId(id);
		if (warship.LockState)
		{
            TextConfig tsConfig = DataCenter.Instance.GetConfigData<TextConfig>(2063);
            UIBase<ShowTipsUI>.Instance.ShowTips(tsConfig.text, 1);
			return;
		}
		if (warship.CurrentSelfState == EnumOwnedShipState.Expedition)
		{
            TextConfig tsConfig = DataCenter.Instance.GetConfigData<TextConfig>(2062);
			UIBase<ShowTipsUI>.Instance.ShowTips(tsConfig.text, 1);
			return;
		}
		if (warship.CurrentSelfState == EnumOwnedShipState.Repairing)
		{
            TextConfig tsConfig = DataCenter.Instance.GetConfigData<TextConfig>(2064);
            UIBase<ShowTipsUI>.Instance.ShowTips(tsConfig.text, 1);
			return;
		}
		if (Singleton<UserManager>.Instance.IsInFormation(id))
		{
            TextConfig tsConfig = DataCenter.Instance.GetConfigData<TextConfig>(2061);
			UIBase<ShowTipsUI>.Instance.ShowTips(tsConfig.text, 1);
			return;
		}
		if (scrollState == ScrollState.Dwon)
		{
			return;
		}
		// Only freeing Right0 clears selectpanel, so the next pick refills Right0 before Right1.
		if(PanelDic.ContainsKey(id))
		{
			PanelDic[id].card.Find("warshItem").gameObject.SetActive(false);
			PanelDic[id].isSelect = true;
            item.Find("HLImg").gameObject.SetActive(false);
            item.Find("MaskImg").gameObject.SetActive(false);
            if (PanelDic[id].card == Right0.transform)
            {
                selectpanel = false;
            }
            PanelDic.Remove(id);
            ExpendList.Remove(UInt64.Parse(item.parent.name));
		}
		else
		{
			WarhItem warhItem = new WarhItem();
			// selectpanel true means Right0 is already taken.
			if (selectpanel)
			{
				warhItem.self = item;
				warhItem.card = Right1.transform;
				warhItem.isSelect = true;
			}
			else
			{
				warhItem.self = item;
				warhItem.card = Right0.transform;
				warhItem.isSelect = true;
				selectpanel = true;
			}
			PanelDic[id] = warhItem;
			PanelDic[id].self.Find("HLImg").gameObject.SetActive(true);
			PanelDic[id].self.Find("MaskImg").gameObject.SetActive(true);
			PanelDic[id].card.Find("warshItem").gameObject.SetActive(true);
			WarShipProfile profile = Singleton<UserManager>.Instance.GetWarshipForId(UInt64.Parse(item.parent.name));
			ShipFigureConfig config = DataCenter.Instance.GetConfigData<ShipFigureConfig>(profile.FigureID);

			if (!_textureList.Contains(profile.SkinRoleName))
			{
				_textureList.Add(profile.SkinRoleName);
			}
			// The texture name is recorded before loading so OnUnLoad can free it.
			Texture tx = AssetManager.LoadTextureSync(profile.SkinRoleName);
			PanelDic[id].card.Find("warshItem/peopleMask/peoepleImage").GetComponent<RawImage>().texture = tx;
			Image bgImage = PanelDic[id].card.Find("warshItem/peopleMask/BG").GetComponent<Image>();
			controller.GetShipBGSpriteNameByStarts(bgImage, profile.WarshipStar);
			SetItemStar(PanelDic[id].card.Find("warshItem/start"), profile.WarshipStar, false, 35);
			TranslationConfig config1 = DataCenter.Instance.GetConfigData<TranslationConfig>(11014115);
			config1.SetText(PanelDic[id].card.Find("warshItem/Level").GetComponent<Text>(), profile.Level);
			ShipFigureConfig config2 = DataCenter.Instance.GetConfigData<ShipFigureConfig>(profile.FigureID);
			CommonFunction.GetShipTypeIconNameByType(PanelDic[id].card.Find("warshItem/name").GetComponent<Image>(), profile.Class);
			ExpendList.Add(UInt64.Parse(item.parent.name));
		}
		// Once enough units are picked, the list closes, the confirm slider appears with its
		// shader reset, and taps are ignored until a slot is cleared through its add button.
		if (PanelDic.Count >= NeedWarshCount)
		{
            fingerTween.gameObject.SetActive(true);
            fingerTween.Play("peopleActive_Button_Slider");
			buttomTween.DOPlayBackwards();
			leftSlider.SetFloat("_power", 0);
			scrollState = ScrollState.Dwon;
		}
    }

	private void CardLockClick(PointerEventData data)
	{
		// The cell and unit id are found the same way as in OnClickCardInfo.
		Transform item = data.pointerPress.transform.parent.transform;
		UInt64 unitId = UInt64.Parse(item.parent.name);
		// The lock request is sent, and the local flag and icons flip at once without waiting for
		// a reply. The list is then re-sorted so the new lock state affects ordering, and the shown
		// cells are redrawn in the new order.
		controller.SendLockReq(unitId);
		WarShipProfile profile = Singleton<UserManager>.Instance.GetWarshipForId(unitId);
		if (profile.LockState)
		{
			profile .LockState = false;
			item.Find("UnLockImg").gameObject.SetActive(true);
			item.Find("LockImg").gameObject.SetActive(false);
		}
		else
		{
			profile.LockState = true;
			item.Find("UnLockImg").gameObject.SetActive(false);
			item.Find("LockImg").gameObject.SetActive(true);
		}
        WarshipDataSort();
        warpContent.RefreshShowItemData();
	}

	/// <summary>
	/// Drops all pick, level-up and slider state before going back, so the next show starts from
	/// nothing picked.
	/// </summary>
	private void OnClickClose(PointerEventData data)
	{
        PanelDic.Clear();
        ExpendList.Clear();
        WarshipList.Clear();
        SrcollAllObj.Clear();
        levelUpState = LevelUpState.No;
        selectpanel = false;
        progressleft = 0;
        progressright = 0;   
        UIManager.Instance.Backward(true, null);
        return;
	}
    /// <summary>
    /// Rebuild after a successful upgrade. levelUpState is set to Ok first so InitViewInfo skips
    /// opening the list; RestScorllState runs before InitData because InitData empties
    /// SrcollAllObj, the list it walks. LevelUpEff comes last, once the left panel shows the new
    /// level.
    /// </summary>
    private void RestInfo()
    {
        levelUpState = LevelUpState.Ok;
		RestScorllState();
		InitData();
		InitViewInfo();
        RestScroll();
        LevelUpEff();
    }
    private void HideMaxLevel()
    {
    }
	/// <summary>
	/// Recycles all cells and re-inits the list with the current count, so it must follow
	/// InitData's reload.
	/// </summary>
	private void RestScroll()
	{
		warpContent.Recycle();
		warpContent.Init(WarshipList.Count);
		warpContent.onInitializeItem = RefreshCardInfo;
	}
	/// <summary>
	/// Clears highlight and dim on every cell seen so far and sets each cell's alpha to 0.
	/// </summary>
	private void RestScorllState()
	{
		for (int i = 0; i < SrcollAllObj.Count; i++)
		{
			SrcollAllObj[i].transform.Find("item/MaskImg").gameObject.SetActive(false);
            SrcollAllObj[i].transform.Find("item/HLImg").gameObject.SetActive(false);
			SrcollAllObj[i].transform.Find("item").GetComponent<CanvasGroup>().alpha = 0;
		}
	}
    /// <summary>
    /// Plays the voice line of the figure config found by newShipID when both it and its
    /// BattleLinesConfig exist, then rebuilds the screen and shows the level-up panel.
    /// </summary>
    public void ShowLevleUpPanel(Int32 newShipID)
    {
        ShipFigureConfig shipFigureConfig = DataCenter.Instance.GetConfigData<ShipFigureConfig>(newShipID);
        if (shipFigureConfig != null)
        {
            BattleLinesConfig battleLinesConfig = DataCenter.Instance.GetConfigData<BattleLinesConfig>(shipFigureConfig.overfulfilText);
            if (battleLinesConfig != null)
            {
                 Singleton<AudioManager>.Instance.Play2DStory(battleLinesConfig.cuename);
            }
        }
        RestInfo();
    }
    /// <summary>
    /// Plays the side panels out, hides the max text, shows the level-up panel with the new
    /// PeopleLevel text and image, and resets the slider shader.
    /// </summary>
    public void LevelUpEff()
    {
        leftTween.DOPlayBackwards();
        rightTween.DOPlayBackwards();
        rightMaxText.SetActive(false);
        LevelUp.SetActive(true);
        leftSlider.SetFloat("_power", 0);
        TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(78207);
        config.SetText(levelUpJie, warshipProfile.PeopleLevel);
        levelUpImage.sprite = controller.GetLvelupByPeopleActive((int)warshipProfile.PeopleLevel);
    }

	/// <summary>
	/// Same rebuild as RestInfo without the level-up panel; levelUpState is left as it was, so the
	/// list can reopen on its own.
	/// </summary>
	public void LevelUpFailed()
	{
		RestScorllState();
		InitData();
		InitViewInfo();
		RestScroll();
	}

	/// <summary>
	/// Sends the main unit's id and the picked ids as an array, in pick order.
	/// </summary>
	private void SendNetMes()
	{
		UInt64 main = warshipProfile.WarshUnId;
		UInt64[] sub = new UInt64[ExpendList.Count];
        for (int i = 0; i < ExpendList.Count; i++)
        {
            sub[i] = ExpendList[i];
        }
		controller.SendShipUpgradeStageReq(main, sub);
	}

    /// <summary>
    /// Plays the press effect and starts filling from the current progress, so a press after a
    /// partial drain resumes instead of restarting.
    /// </summary>
    private void FingerDownClick(PointerEventData eventData)
    {
        fingterDown.Play();
        StopFingterCoroutines();
        LeftFingterDownCoroutine = Singleton<CoroutineManager>.Instance.StartCoroutine(LeftFingterDown());
    }

    /// <summary>
    /// Stops the press effect and drains from where the fill stopped.
    /// </summary>
    private void FingerUpClick(PointerEventData eventData)
    {
        fingterDown.Stop();
        StopFingterCoroutines();
        LeftFingterUpCoroutine = Singleton<CoroutineManager>.Instance.StartCoroutine(LeftFingterUp());

    }

	private Coroutine LeftFingterUpCoroutine;
	private Coroutine LeftFingterDownCoroutine;
	/// <summary>
	/// Stops and forgets whichever fill or drain coroutine is recorded, so at most one of them
	/// runs.
	/// </summary>
	void StopFingterCoroutines()
	{
		if (LeftFingterDownCoroutine != null)
		{
			Singleton<CoroutineManager>.Instance.StopCoroutine(LeftFingterDownCoroutine);
			LeftFingterDownCoroutine = null;
		}
		if (LeftFingterUpCoroutine != null)
		{
			Singleton<CoroutineManager>.Instance.StopCoroutine(LeftFingterUpCoroutine);
			LeftFingterUpCoroutine = null;
		}
	}
    
	/// <summary>
	/// Drains progress by 2 every 0.1 s, updating _power, until it reaches 0. At 30 the loop
	/// condition fails, so after a send releasing does not drain and the slider stays full until
	/// FillPanel or OnClickClose sets progress back to 0.
	/// </summary>
	IEnumerator LeftFingterUp()
    {
		while (progressleft < 30 && progressleft >= 0)
        {
            progressleft -= 2;
            leftSlider.SetFloat("_power", progressleft / 100);
            if (progressleft <= 0)
            {
                progressleft = 0;
                yield break;
            }
            yield return StaticCoroutine.WaitForSecond(0.1f);
        }
		LeftFingterUpCoroutine = null;
        yield return null;
	}
	/// <summary>
	/// Adds 2 every 0.1 s; from 0 it takes 15 steps, about 1.5 s, to reach 30, where it clamps,
	/// plays the burst effect and sends the request. Starting at 30 the loop does not run, so
	/// holding again cannot send a second time.
	/// </summary>
	IEnumerator LeftFingterDown()
	{
		while (progressleft < 30 && progressleft >= 0)
		{
			progressleft += 2;
			leftSlider.SetFloat("_power", progressleft / 100);
			if (progressleft >= 30)
			{
				progressleft = 30;
                fingterEnd.Play();
				SendNetMes();
				yield break;
			}
			yield return StaticCoroutine.WaitForSecond(0.1f);
		}
		LeftFingterDownCoroutine = null;
        yield return null;
	}
}
