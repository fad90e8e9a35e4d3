/*
 * Edits the guide team's six pits: panel one (BGGroup1) shows the pits as draggable cards, and
 * panel two (BGGroup2) shows a filtered, sorted pool of ships to place into one chosen pit.
 * SetInitState reads every formation from UserManager into formationDataDic, spreads the guide
 * team's ships into formationPitDataDic by PitNum, and InitPanelItemObjData paints the cards from
 * that. A pool pick or a card swap edits the pit data and the working ship lists, then
 * SureFormationClick hands the list to the controller. FormationSuccess or FormationFailed, called
 * back later, set curFormationState again, and that state decides which click handlers act.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Game.Config;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using UnityEngine.EventSystems;
using Game.UI;
using Game.Event;
using Summoner;

/// <summary>
/// A single panel instance through UIBase&lt;GuideTeamUI&gt;. OnLoad finds objects and binds events
/// once, OnVisible rebuilds panel one on each show unless IsReturn is set, and OnUnLoad clears the
/// collections and frees loaded assets. SetController must run before OnLoad, because
/// AddEventTrigger calls into the controller.
/// </summary>
public class GuideTeamUI : UIBase<GuideTeamUI>
{
	/// <summary>
	/// ItemBtnClick acts only in FormationInfoPool, FormationBtnClick and ShowCurrentFormationInfo
	/// only in SelectedFormationInfo, and CloseClick in either of those two. While a request is out
	/// (SendServer), none of them respond.
	/// </summary>
	public enum EnumFormationState
	{
		None,                        //无操作，取消暂时形容
		SelectedFormationInfo,        //选择编队后展示编队内的船数据
		FormationInfoPool,            //展示当前编队望选择舰队的数据
		SendServer,                   //上行下行期间
	};
	#region Define
	/// <summary>
	/// Starts on the pit panel. SetInitState sets it back to SelectedFormationInfo on each rebuild,
	/// and ItemBtnGoFormationClick switches it to FormationInfoPool.
	/// </summary>
	EnumFormationState curFormationState = EnumFormationState.SelectedFormationInfo;
	private Color redColor = new Color32(218, 72, 72, 255);
	private Color greenColor = new Color32(98, 204, 120, 255);
	private GuideTeamController controller;
	/// <summary>
	/// Count from UserManager.GetFormationNum(). FormationBtnClick, SetLeftBtnState and
	/// SureBuyLevelUnLock index the unlock configs with formationCount - 2, so a count of 3 reads
	/// entry 1.
	/// </summary>
	private int formationCount = 0;
	private UIWarpContent uiWarpContent;

	private string maxName;
	/// <summary>
	/// Set true when the pool's entry animation coroutine starts; the coroutine then places and
	/// animates each visible item one by one.
	/// </summary>
	private bool bPlayShipAni = false;
	/// <summary>
	/// Key into formationDataDic. OnVisible and ShowCurrentFormationInfo set it to
	/// controller.GuideTeamIndex, and SetLeftBtnState can move it to another button index.
	/// </summary>
	private byte curFormationIndex = 1;
	private BtnChildObjData curFormationBtnData;
	//当前选择的飞船data
	private WarShipProfile curSelectShip;
	//当前列表飞船数据
	private List<WarShipProfile> curWarshipGroupProfile = new List<WarShipProfile>();
	/// <summary>
	/// Working copy of the team's ships, filled in step with selecedWarShipList by
	/// ShowFormationInfoPool. Both lists gain and lose the same ship at the same position, so an
	/// index found in this one also removes the matching entry from the other.
	/// </summary>
	private List<WarShipProfile> tempWarshipProfile = new List<WarShipProfile>();

	/// <summary>
	/// The type and sort buttons now highlighted. Their object names are parsed into ShipType and
	/// CardOrderType whenever the pool is rebuilt.
	/// </summary>
	private Transform curDisplayTypeBtn;
	private Transform curSortTypeBtn;

	private GameObject closeBtn;
	private GameObject itemParent;
	private Text fightCapacityText;
	private DOTweenAnimation fightCapacityAnim;

	Vector3 itemLocalPos = Vector3.zero;

	private Slider tonnageSlider;
	private SkeletonAnimation skeletonAnimation;
	private GameObject bgGroup1;
	private GameObject bgGroup2;
	private GameObject displayTypeBtnGroup;
	private GameObject rightBtn;
	private GameObject rankBtnGroup;
	private GameObject closeTypeBtn;
	private GameObject maskObj;
	private GameObject displayTypeArrowObj;
	private GameObject rankTypeArrowObj;

	private Text displayNameText;
	private Text rankNameText;
	private Text pitNumText;

	private Sprite normalSprite;
	private Sprite hlSprite;
	private Color typeNormalColor;
	private Color typeHLColor;

	private Sprite lockSprite;
	private Sprite openSprite;
	private int maxFormationCount = 1;

	//已开启的编队空数量
	private int curPitNum;
	//当前拖拽item的父物体
	//拖拽父物体
	private Transform curParentTrans;
	//当前拖拽item
	private Transform curDragItemTrans;
	//鼠标坐标
	private Vector3 globalMousePos;
	//当前拖拽RectTransform
	private RectTransform curItemRectTrans;
	//当前编队坑位 1-6
	private byte curSelectIndex;
	//货币解锁配置
	private MiscellaneousConfig diamondUnlockConfig;
	//等级解锁配置
	private MiscellaneousConfig levelUnlockConfig;
	//是否是拖拽发送请求
	private bool isDragSendReq = false;


	/// <summary>
	/// Local position given to each loaded ship model under its parent; OnLoad sets it.
	/// </summary>
	Vector3 shipModelPos;

	//RenderTexture
	private List<RenderTexture> renderTetureList = new List<RenderTexture>();

	//加载的船只模型
	private Dictionary<int, Transform> loadShipModelDic = new Dictionary<int, Transform>();
	/// <summary>
	/// Keyed by ship model asset name. Holds every instance loaded by InstanteShipModel, so
	/// OnUnLoad can delete each one and then unload the asset.
	/// </summary>
	private Dictionary<string, List<GameObject>> _loadObjDict = new Dictionary<string, List<GameObject>>();
	private Camera shipModelCame;
	private Transform shipModelParent;
	//编队按钮预制
	private GameObject formationBtnPrefab;
	//编队按钮data集合
	private Dictionary<int, BtnChildObjData> formationBtnDataDic = new Dictionary<int, BtnChildObjData>();
	//编队数据集合
	private Dictionary<int, FormationTeamData> formationDataDic = new Dictionary<int, FormationTeamData>();
	//临时数据 检查上报使用
	private Dictionary<int, FormationTeamData> tempFormationDataDic = new Dictionary<int, FormationTeamData>();
	//已选编队集合
	private List<WarShipProfile> selecedWarShipList = new List<WarShipProfile>();
	//存储面板1的item data
	private Dictionary<int, GuideItemObjData> panelOneItemObjDataDic = new Dictionary<int, GuideItemObjData>();
	/// <summary>
	/// The slot the dragged card returns to on ItemEndDrag. ChangeItemPos moves it to the target's
	/// slot after a card-on-card swap.
	/// </summary>
	private Transform curDragParent;

	//当前编队数据
	private Dictionary<int, FormationPitProfileData> formationPitProfileDataDic = new Dictionary<int, FormationPitProfileData>();
	/// <summary>
	/// Buffer reused by GetFormationPitInfo; each call clears it, so callers take what they need
	/// out of it before calling again.
	/// </summary>
	private Dictionary<int, FormationPitProfileData> tempFormationPitProfileDataDic = new Dictionary<int, FormationPitProfileData>();
	//编队中坑位状态
	private Dictionary<int, FormationPitData> formationPitDataDic = new Dictionary<int, FormationPitData>();

	/// <summary>
	/// Format strings from text configs for the formation unlock dialog, filled with a level name,
	/// item ids and a diamond count.
	/// </summary>
	private string unlockFormate;
	private string diamondFormate;
	private string cancleFormate;
	private string sureFormate;

	private Transform currentInfo;
	/// <summary>
	/// One-based index of the pool item whose lock icon was pressed, kept so GetLockSuccess can
	/// find that item when the reply arrives.
	/// </summary>
	private int curLockItemIndex = 0;
	/// <summary>
	/// Ship waiting for a lock reply. OnVisible nulls it, and GetLockSuccess ignores a reply while
	/// it is null.
	/// </summary>
	private WarShipProfile lockShipProfile = null;

	private string captainTipFormate;
	private ScrollRect leftBtnScroll;

	/// <summary>
	/// True between an accepted ItemBeginDrag and ItemEndDrag. It blocks card clicks, long presses,
	/// closing on panel one and a second drag start.
	/// </summary>
	private bool isDraging = false;

	/// <summary>
	/// Kept across shows, so InitHLData highlights the last chosen type and sort again unless
	/// RestartLogin was set.
	/// </summary>
	ShipType shipType = ShipType.Default;
	CardOrderType orderType = CardOrderType.Star;

	/// <summary>
	/// Set from outside while a guide step runs. Card clicks and long presses are ignored, and
	/// ItemEndDrag reports whether the card landed in slot "1". OnVisible clears it on a fresh
	/// show.
	/// </summary>
	bool isGuiding = false;
	public bool IsGuiding
	{
		get
		{
			return isGuiding;
		}
		set
		{
			isGuiding = value;
		}
	}
	/// <summary>
	/// Cleared by FormationBtnClick while it works, and set again by OnVisible, PlayLeftBtnAnim and
	/// the unlock dialog branch. CloseClick will not go back while it is false.
	/// </summary>
	bool canClick = false;
	/// <summary>
	/// Energy countdown coroutines started by InitFormationInfo. ClearCoroutine stops them before
	/// each repaint of the cards and on unload.
	/// </summary>
	List<IEnumerator> timeDownList = new List<IEnumerator>();
	private ConstConfig bloodConfig;
	private bool restartLogin = false;
	public bool RestartLogin
	{
		// Any assignment, whatever the value, sets the flag. InitHLData, run from OnLoad, then
		// highlights button "0" in both groups and clears the flag.
		set
		{
			restartLogin = true;
		}
	}
	/// <summary>
	/// Driven by the GuideFreezeButton event through SetFreezeState. While it is true, drags do not
	/// start and long presses do nothing.
	/// </summary>
	bool isFreezeBtn = false;
	/// <summary>
	/// Set once the pool's last entry animation finishes. InitFormationInfoInPool then shows
	/// recycled items at full alpha, instead of leaving them at the alpha 0 set by
	/// RecycleFormationInfo.
	/// </summary>
	bool isPlayEnd = false;
	private int energyTxtID;
	/// <summary>
	/// One event object reused for every FormationGuideEnd send; its Param is overwritten before
	/// each send.
	/// </summary>
	GameEvent gameEvent = new GameEvent();

	/// <summary>
	/// The event's Param must hold a boxed bool, or the cast throws.
	/// </summary>
	void SetFreezeState(GameEvent gameEvent)
	{
		isFreezeBtn = (bool)gameEvent.Param;
	}
	#endregion

	#region implements abstract members

	public override string ComponentName
	{
		get
		{
			return "GuideTeamUI";
		}
	}

	protected override string ComponentPath
	{
		get
		{
			return "GuideTeamUI";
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
	/// If c is some other Controller type, the as cast leaves controller null.
	/// </summary>
	public override void SetController(Controller c)
	{
		controller = c as GuideTeamController;
	}

	protected override void OnInit()
	{
		base.OnInit();
	}

	/// <summary>
	/// Runs once per load. Object lookups come first because InitHLData and the bindings use them.
	/// The six pit cards must exist before AddEventTrigger, which reads keys 1 to 6.
	/// </summary>
	protected override void OnLoad()
	{
		base.OnLoad();
		maxFormationCount = 1;

		bgGroup2 = GetUIObject("BGGroup2");
		uiWarpContent = GetUIObject(bgGroup2.transform, "ScrollView").GetComponent<UIWarpContent>();
		itemParent = GetUIObject(bgGroup2.transform, "ScrollView/ScrollRect/ItemParent");

		fightCapacityText = GetUIObject("jianduidunwei/FightCapacityBG/FigthtCapacityText").GetComponent<Text>();
		fightCapacityAnim = GetUIObject("jianduidunwei/FightCapacityBG").GetComponent<DOTweenAnimation>();

		displayTypeBtnGroup = GetUIObject("rightBtn/BG/DisplayTypeGroup/ShipTypeBtnGroup");
		rightBtn = GetUIObject("rightBtn");
		rankBtnGroup = GetUIObject("rightBtn/BG/RankTypeGroup/RankTypeBtnGroup");
		closeBtn = GetUIObject("Title_noclose/CloseBtn");

		displayTypeArrowObj = GetUIObject("rightBtn/BG/DisplayTypeGroup/ArrowImg");
		rankTypeArrowObj = GetUIObject("rightBtn/BG/RankTypeGroup/ArrowImg");
		displayNameText = GetUIObject("rightBtn/BG/DisplayTypeGroup/DisplayName").GetComponent<Text>();
		rankNameText = GetUIObject("rightBtn/BG/RankTypeGroup/DisplayName").GetComponent<Text>();
		pitNumText = GetUIObject("rightBtn/BG/number/DisplayName").GetComponent<Text>();
		closeTypeBtn = GetUIObject("BGGroup2/CloseTypeBtn");
		//添加绑定事件
		EventTriggerListener.Get(closeBtn).onClick = CloseClick;
		EventTriggerListener.Get(GetUIObject("rightBtn/BG/DisplayTypeGroup/OpenDisplayBtn")).onClick = OpenDisplayTypeBtnClick;
		EventTriggerListener.Get(GetUIObject("rightBtn/BG/RankTypeGroup/OpenDisplayBtn")).onClick = OpenRankBtnClick;
		EventTriggerListener.Get(closeTypeBtn).onClick = CloseTypeBtnClick;
		//右侧类别按钮
		for (int i = 0; i <= 6; i++)
		{
			EventTriggerListener.Get(GetUIObject(displayTypeBtnGroup.transform, i + "/Btn")).onClick = ShipTypeBtnGroupClick;
		}
		//右侧排序按钮
		for (int i = 0; i <= 2; i++)
		{
			EventTriggerListener.Get(GetUIObject(rankBtnGroup.transform, i + "/Btn")).onClick = RankTypeBtnGroupClick;
		}
		//ui列表
		uiWarpContent.maxPerLine = 6;
		uiWarpContent.viewCount = 3;
		uiWarpContent.goItemPrefab = "kapai_button_item";
		// UIWarpContent hands zero-based indices to OnInitItemFormation, which shifts them to
		// one-based.
		uiWarpContent.onInitializeItem = OnInitItemFormation;
		uiWarpContent.onFirstInitializeItem = OnFirstInitItemFormation;

		maskObj = GetUIObject("Mask");
		// The mask covers the pool while its entry animation plays; clicking it hides the mask
		// early.
		EventTriggerListener.Get(maskObj).onClick = ResetShipAnimState;
		shipModelPos = new Vector3(-495.5f, -442f, -2946.44f);

		//初始化RenderTexture
		for (int i = 1; i <= 6; i++)
		{
			RenderTexture renderTexture = LoadRenderTexture("RenderTexture/ShipUITexture" + i);
			renderTetureList.Add(renderTexture);
		}
		//初始化按钮按下图片
		normalSprite = AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_yeiqna_5");
		hlSprite = AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_yeiqna_52");
		lockSprite = AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_t_suo_close");
		openSprite = AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_t_suo_open");

		typeNormalColor = new Color32(220, 225, 230, 255);
		typeHLColor = new Color32(53, 56, 57, 255);

		bgGroup1 = GetUIObject("BGGroup1");

		panelOneItemObjDataDic = AddItemTopanelOneItemObjDataDic(panelOneItemObjDataDic, bgGroup1.transform, renderTetureList);
		AddEventTrigger(panelOneItemObjDataDic);
		formationPitDataDic = AddPitItemData(formationPitDataDic);
		// Unlock configs read later at entry formationCount - 2 for the required level and the
		// diamond cost.
		diamondUnlockConfig = DataCenter.Instance.GetConfigData<MiscellaneousConfig>(2);
		levelUnlockConfig = DataCenter.Instance.GetConfigData<MiscellaneousConfig>(3);
		unlockFormate = DataCenter.Instance.GetConfigData<TextConfig>(1301).text;
		diamondFormate = DataCenter.Instance.GetConfigData<TextConfig>(1302).text;
		captainTipFormate = DataCenter.Instance.GetConfigData<TextConfig>(2056).text;
		sureFormate = DataCenter.Instance.GetConfigData<TextConfig>(1177).text;
		cancleFormate = DataCenter.Instance.GetConfigData<TextConfig>(1178).text;
		// Matched by UnRegisterListener in OnUnLoad.
		Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.GuideFreezeButton, SetFreezeState);
		InitHLData();

		GameObject rightUIGroup = GetUIObject("ChooseFormation");
		// ChooseFormationUI opens inside this panel's ChooseFormation child; SetChooseFormation
		// later pushes the current formation profile to it.
		UIBase<ChooseFormationUI>.Instance.OnOpen(rightUIGroup.transform);

	}

	/// <summary>
	/// Highlights one type button and one sort button and records them as current, so later clicks
	/// know which one to dim. Only the two chosen buttons are restyled.
	/// </summary>
	void InitHLData()
	{
		string typeBtnName;
		string sortBtnName;
		// After RestartLogin, both groups fall back to button "0" and the flag is cleared.
		// Otherwise the remembered enum values, as integers, name the buttons to pick.
		if (restartLogin == true)
		{
			curDisplayTypeBtn = GetUIObject(displayTypeBtnGroup.transform, "0").transform;
			curSortTypeBtn = GetUIObject(rankBtnGroup.transform, "0").transform;
			typeBtnName = "0";
			sortBtnName = "0";
			restartLogin = false;
		}
		else
		{
			//类型
			int typeIndex = (int)shipType;
			int sortIndex = (int)orderType;
			curDisplayTypeBtn = GetUIObject(displayTypeBtnGroup.transform, typeIndex.ToString()).transform;
			curSortTypeBtn = GetUIObject(rankBtnGroup.transform, sortIndex.ToString()).transform;
			typeBtnName = typeIndex.ToString();
			sortBtnName = sortIndex.ToString();
		}

		var displayTypeBtnImgs = GetUIObject(displayTypeBtnGroup.transform, typeBtnName + "/Btn").GetComponent<Image>();
		var displayTypeBtnTexts = GetUIObject(displayTypeBtnGroup.transform, typeBtnName + "/Text").GetComponent<Text>();
		displayTypeBtnImgs.sprite = hlSprite;
		displayTypeBtnTexts.color = typeHLColor;

		var rankTypeBtnImgs = GetUIObject(rankBtnGroup.transform, sortBtnName + "/Btn").GetComponent<Image>();
		var rankTypeBtnTexts = GetUIObject(rankBtnGroup.transform, sortBtnName + "/Text").GetComponent<Text>();
		rankTypeBtnImgs.sprite = hlSprite;
		rankTypeBtnTexts.color = typeHLColor;

	}

	/// <summary>
	/// Casts whatever Resources.Load returned. A missing asset gives null, and an asset of another
	/// type makes the cast throw.
	/// </summary>
	public RenderTexture LoadRenderTexture(string assetPath)
	{
		RenderTexture renderTexture = (RenderTexture)LoadAsset(assetPath);
		return renderTexture;
	}

	/// <summary>
	/// Returns null and logs a warning when Resources.Load finds nothing at the path.
	/// </summary>
	private UnityEngine.Object LoadAsset(string assetPath)
	{
		UnityEngine.Object res = null;
		res = Resources.Load(assetPath + string.Empty);
		if (res == null)
		{
			UDebug.LogWarning("res is null" + assetPath);
		}

		return res;
	}


	#region Event

	/// <summary>
	/// Binds the click, drag and long-press handlers to each of the six cards' Button. The handlers
	/// read the card's slot from the Button's grandparent name.
	/// </summary>
	private void AddEventTrigger(Dictionary<int, GuideItemObjData> panelOneItemObjDataDic)
	{
		for (int i = 1; i <= 6; i++)
		{
			GuideItemObjData itemData = panelOneItemObjDataDic[i];
			EventTriggerListener.Get(itemData.Button).onClick = ItemBtnGoFormationClick;
			EventTriggerListener.Get(itemData.Button).onBeginDrag = ItemBeginDrag;
			EventTriggerListener.Get(itemData.Button).onDrag = ItemDrayClick;
			EventTriggerListener.Get(itemData.Button).onEndDrag = ItemEndDrag;
			controller.ButtonClickAndLongPress(itemData.Button, LongPressItemBtnClick);
		}
	}
	/// <summary>
	/// Shows the "info" child next to the hovered object and moves it to one side by the slot
	/// number read from its great-grandparent name. Slots up to 3 move it right by a third of its
	/// width and the others move it left. With a width of 300, x becomes 100 or -100, replacing its
	/// previous x.
	/// </summary>
	public void ShowBuffInfo(PointerEventData data)
	{
		RaycastResult raycast = data.pointerCurrentRaycast;
		currentInfo = raycast.gameObject.transform.parent.Find("info");
		currentInfo.gameObject.SetActive(true);
		var rt = currentInfo.GetComponent<RectTransform>();
		if (int.Parse(currentInfo.parent.parent.parent.name) <= 3)
		{
			rt.anchoredPosition3D = new Vector3(rt.sizeDelta.x / 3f, rt.anchoredPosition3D.y, rt.anchoredPosition3D.z);
		}
		else
		{
			rt.anchoredPosition3D = new Vector3(-rt.sizeDelta.x / 3f, rt.anchoredPosition3D.y, rt.anchoredPosition3D.z);
		}
	}

	/// <summary>
	/// Hides the info shown last; does nothing when none is shown.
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
	/// Clears the dictionary and refills it with six empty pits keyed 1 to 6. Every later lookup of
	/// formationPitDataDic assumes exactly these keys.
	/// </summary>
	public Dictionary<int, FormationPitData> AddPitItemData(Dictionary<int, FormationPitData> formationPitDataDic)
	{
		formationPitDataDic.Clear();
		for (int i = 1; i <= 6; i++)
		{
			FormationPitData formationPitData = new FormationPitData();
			formationPitData.curPitState = 0;
			formationPitData.curPitNum = i;
			formationPitDataDic.Add(i, formationPitData);
		}
		return formationPitDataDic;
	}

	#endregion
	/// <summary>
	/// The first steps run on every show. When IsReturn is true, the panel keeps its previous
	/// state. Otherwise the drag and guide flags are cleared, the old left button animates back,
	/// and the index returns to the guide team. Panel one is then rebuilt before the formation
	/// preview.
	/// </summary>
	protected override void OnVisible()
	{
		base.OnVisible();

		lockShipProfile = null;
		curSelectShip = null;
		canClick = true;

		CameraController.Instance.IsAllowMove = false;
		PlayDoTweenAnim();
		if (IsReturn == true)
		{
			return;
		}
		isDraging = false;
		isGuiding = false;

		if (curFormationBtnData != null)
		{
			Util.PlayStartOrBackAnimation(curFormationBtnData.Anim, "Label_item", true);
		}

		curFormationIndex = controller.GuideTeamIndex;
		curFormationBtnData = null;

		SetInitState();
		SetChooseFormation();
	}

	/// <summary>
	/// Stops the 2D story audio while card 1 exists, and empties the controller's pool item data on
	/// hide.
	/// </summary>
	protected override void OnDisVisible()
	{
		base.OnDisVisible();
		if (panelOneItemObjDataDic[1] != null)
		{
			Singleton<AudioManager>.Instance.Stop2DStory();
		}
		controller.formationItemDataDic.Clear();
	}

	/// <summary>
	/// Empties every collection, deletes the loaded ship models, unloads the pooled prefabs,
	/// unregisters the freeze listener and stops the countdowns. Collections are cleared, not
	/// replaced, so a later OnLoad refills the same objects.
	/// </summary>
	protected override void OnUnLoad()
	{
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


		renderTetureList.Clear();
		loadShipModelDic.Clear();
		foreach (KeyValuePair<string, List<GameObject>> key in _loadObjDict)
		{
			for (int i = 0; i < key.Value.Count; i++)
			{
				// Destroyed Unity objects compare equal to null, so models already destroyed by
				// UnLoadShipModel are skipped here.
				if (key.Value[i] != null)
				{
					AssetManager.DeleteAsset(key.Value[i]);
				}
			}
			key.Value.Clear();
			// Each asset is unloaded only after all of its instances are deleted.
			AssetManager.Unload(key.Key);
		}
		_loadObjDict.Clear();
		AssetManager.Unload("kapai_button_item");
		AssetManager.Unload("FormationLeftBtn");
		AssetManager.Unload("team");
		Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.GuideFreezeButton, SetFreezeState);
		ClearCoroutine(timeDownList);
	}

	/// <summary>
	/// Stops each coroutine through the CoroutineManager that started it, then empties the list so
	/// stopped ones are not stopped again.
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
	/// The first pass sets every card to alpha 0 so none shows early. The second pass waits once
	/// before each card, so card 6 starts its grow animation after six waits. Keys must run from 1
	/// to Count.
	/// </summary>
	public IEnumerator PlayPanelOneItemAnim(Dictionary<int, GuideItemObjData> itemObjDic, WaitForSeconds wait)
	{
		for (int i = 1; i <= itemObjDic.Count; i++)
		{
			itemObjDic[i].itemObj.GetComponent<CanvasGroup>().alpha = 0f;
		}
		for (int i = 1; i <= itemObjDic.Count; i++)
		{
			yield return wait;
			itemObjDic[i].itemObj.SetActive(true);
			itemObjDic[i].itemObj.transform.GetComponent<Animation>().Play("kapai_button_itemBig");
		}
	}


	#endregion

	#region private method

	/// <summary>
	/// Returns to panel one and rebuilds it from stored data. curFormationState must be
	/// SelectedFormationInfo before ShowCurrentFormationInfo runs, because that method returns
	/// early in any other state.
	/// </summary>
	private void SetInitState()
	{
		closeBtn.SetActive(true);
		bgGroup1.SetActive(true);
		bgGroup2.SetActive(false);
		rightBtn.SetActive(false);

		Singleton<Manager.CoroutineManager>.Instance.StartCoroutine(PlayPanelOneItemAnim(panelOneItemObjDataDic, StaticCoroutine.WaitForSecond(0.005f)));

		// 取得当前所有编队数量
		formationCount = Singleton<UserManager>.Instance.GetFormationNum();
		// GetFormationData returns its shared buffer, which is cleared on every call, so the
		// entries are copied into formationDataDic.
		var tempFormaData = GetFormationData();
		formationDataDic.Clear();
		foreach (var item in tempFormaData.Values)
		{
			formationDataDic.Add(item.id, item);
		}
		// Only the guide team's pit info is kept; GetFormationPitInfo builds no other key.
		var tempPitInfo = GetFormationPitInfo(formationDataDic);
		formationPitProfileDataDic.Clear();

		formationPitProfileDataDic.Add(controller.GuideTeamIndex, tempPitInfo[controller.GuideTeamIndex]);

		curFormationState = EnumFormationState.SelectedFormationInfo;
		ShowCurrentFormationInfo();

		// curSelectShip is the ship picked in the pool before the request went out. After a pool
		// pick succeeds, SetInitState runs and that ship speaks. OnVisible nulls it, so a fresh
		// show is silent.
		PlayAddShipVoice();
	}

	/// <summary>
	/// Masks and locks the buttons past formationCount. With formationCount 3 and childCount 8,
	/// buttons 4 to 8 are locked and 1 to 3 stay open. Keys 1 to childCount must exist.
	/// </summary>
	public void SetLeftBtnGroupState(Dictionary<int, BtnChildObjData> formationBtnDataDic, int formationCount, int childCount)
	{
		for (int i = 1; i <= childCount; i++)
		{
			if (i > formationCount)
			{
				formationBtnDataDic[i].Mask.SetActive(true);
				formationBtnDataDic[i].LockObj.SetActive(true);
			}
			else
			{
				formationBtnDataDic[i].Mask.SetActive(false);
				formationBtnDataDic[i].LockObj.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Dims the highlighted type and sort buttons, then points both back at button "0" without
	/// highlighting it.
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
		curDisplayTypeBtn = GetUIObject(displayTypeBtnGroup.transform, "0").transform;
		curSortTypeBtn = GetUIObject(rankBtnGroup.transform, "0").transform;
	}

	//拖拽方法

	private void SureClick()
	{
		// Confirm callback of the locked-pit dialog; replaces this panel with PortUI.
		UIManager.Instance.Replace(UIBase<PortUI>.Instance);
	}

	/// <summary>
	/// Opens the pool for a card's pit. A locked pit shows a dialog instead. An unlocked pit resets
	/// the selection, is stored in curSelectIndex, swaps the panels, and has the pool recycled
	/// before it is filled.
	/// </summary>
	public void ItemBtnGoFormationClick(PointerEventData data)
	{
		if (isGuiding || isDraging)
		{
			return;
		}
		// Card Button, then item, then slot; the slot's name is the pit number, 1 to 6.
		byte index = byte.Parse(data.pointerPress.transform.parent.parent.name);
		GuideItemObjData itemData = panelOneItemObjDataDic[index];
		if (itemData.isUnLockPit == false)
		{
			string lockFormat = DataCenter.Instance.GetConfigData<TranslationConfig>(50267).text;
			string sureStr = DataCenter.Instance.GetConfigData<TextConfig>(1080).text;
			string cancleStr = DataCenter.Instance.GetConfigData<TextConfig>(1047).text;
			//解锁条件设置
			int itemId = DataCenter.Instance.GetConfigData<MiscellaneousConfig>(49).itemList[index - 1].itemid;
			string str = string.Format(lockFormat, itemId);
			ToolTipBoxUI.Instance.Show(EnumContentTipsType.SmallChara, EnumBtnTipsType.TwoBtn, str, string.Empty, sureStr, cancleStr, null, SureClick, false, false, string.Empty, 1);
			return;
		}
		curSelectShip = null;
		curSelectIndex = index;
		curFormationState = EnumFormationState.FormationInfoPool;
		bgGroup1.SetActive(false);
		bgGroup2.SetActive(true);
		rightBtn.SetActive(true);
		RecycleFormationInfo();
		ShowFormationInfoPool();
	}

	/// <summary>
	/// Returns true and shows a tip when the current team is flagged as on expedition; drags and
	/// sends stop on true.
	/// </summary>
	private bool CheckExpedition()
	{
		if (formationDataDic[curFormationIndex].formationProfile.Expedition)
		{
			string str = DataCenter.Instance.GetConfigData<TranslationConfig>(67992).text;
			UIBase<ShowTipsUI>.Instance.ShowTips(str, 1);
			return true;
		}
		return false;
	}

	private void ItemBeginDrag(PointerEventData data)
	{
		// CheckExpedition runs before the other guards, so its tip appears even on a drag that
		// would be refused anyway. Locked pits cannot be dragged.
		bool isExpedition = CheckExpedition();
		if (isDraging || isFreezeBtn || isExpedition)
		{
			return;
		}
		int dragIndex = int.Parse(data.pointerDrag.transform.parent.parent.name);
		var dragData = panelOneItemObjDataDic[dragIndex];
		if (dragData.isUnLockPit == false)
		{
			return;
		}
		isDraging = true;
		//拖拽父物体
		curParentTrans = data.pointerDrag.transform.parent.parent;
		curDragParent = curParentTrans;
		//当前拖拽item
		curDragItemTrans = data.pointerDrag.transform.parent;
		//当前拖拽RectTransform
		curItemRectTrans = curDragItemTrans as RectTransform;
		//给当前拖拽物体添加GraphicREaster组件
		GraphicRaycaster gra = curDragItemTrans.gameObject.GetComponent<GraphicRaycaster>();
		if (gra == null)
		{
			gra = curDragItemTrans.gameObject.AddComponent<GraphicRaycaster>();
		}
		//给当前拖拽物体添加Cancas组件
		Canvas canvas = curDragItemTrans.gameObject.GetComponent<Canvas>();
		if (canvas == null)
		{
			canvas = curDragItemTrans.gameObject.AddComponent<Canvas>();
		}
		// Overriding sorting with order 2 draws the dragged card above its neighbours; ItemEndDrag
		// sets the order back to 1.
		canvas.overrideSorting = true;
		canvas.sortingLayerName = "UI";
		canvas.sortingOrder = 2;
		//不挡射线
		curDragItemTrans.GetComponent<CanvasGroup>().blocksRaycasts = false;
	}

	/// <summary>
	/// Moves the card with the pointer along its row, and swaps it with the slot or card under it
	/// when it is close enough. Drag events from any other card are ignored.
	/// </summary>
	private void ItemDrayClick(PointerEventData eventData)
	{
		//拖拽子物体
		if (curDragItemTrans != eventData.pointerDrag.transform.parent)
		{
			return;
		}
		if (RectTransformUtility.ScreenPointToWorldPointInRectangle(
			curItemRectTrans, eventData.position,
			eventData.pressEventCamera, out globalMousePos))
		{
			// The y stays at the card's row and x is clamped between slots "1" and "6", so the
			// card slides only sideways within the row.
			globalMousePos.y = eventData.pointerDrag.transform.parent.position.y;
			Transform minTrans = GetUIObject("BGGroup1/1").transform;
			Transform maxTrans = GetUIObject("BGGroup1/6").transform;
			globalMousePos.x = Mathf.Clamp(globalMousePos.x, minTrans.position.x, maxTrans.position.x);
			curDragItemTrans.position = globalMousePos;

		}
		//射线检测
		GameObject t = eventData.pointerCurrentRaycast.gameObject;
		if (t == null)
		{
			return;
		}
		// A swap fires when the card is within 2.5 world units of the hit object on x, the hit is
		// not the card itself, and no swap is still settling (isOpen). A card at x 10.0 over a
		// target at 8.0 gives 2.0, so they swap.
		float dis = curDragItemTrans.transform.position.x - t.transform.position.x;
		if (Mathf.Abs(dis) < 2.5f && curDragItemTrans != t.transform && isOpen == false)
		{
			ChangeItemPos(eventData);
			isOpen = true;
		}
	}
	/// <summary>
	/// True from a swap until the snap tween's FinishCall, so one pass over a slot swaps only once.
	/// </summary>
	bool isOpen = false;
	/// <summary>
	/// Handles three kinds of drop target by the tag of the hit object's parent: an empty "Grid"
	/// slot, another "Item" card, or anything else, which sends the card back to its slot.
	/// </summary>
	private void ChangeItemPos(PointerEventData data)
	{
		GameObject target = data.pointerCurrentRaycast.gameObject.transform.parent.gameObject;
		if (target != null)
		{
			if (target.tag == "Grid")
			{
				// Slot names are parsed as pit numbers, so slots must be named "1" to "6".
				int curParentIndex = int.Parse(curParentTrans.name);
				int targetParentIndex = int.Parse(target.transform.name);
				FormationPitData trs = null;
				if (formationPitDataDic.TryGetValue(curParentIndex, out trs))
				{
					//两个item数据交换
					GuideItemObjData itemData = panelOneItemObjDataDic[curParentIndex];
					// Both dictionaries swap entries, so their keys stay pit numbers while the
					// contents follow the cards. Dragging pit 2 onto pit 5 puts pit 5's card data
					// and pit data under key 2, and the dragged card's under key 5.
					panelOneItemObjDataDic[curParentIndex] = panelOneItemObjDataDic[targetParentIndex];
					panelOneItemObjDataDic[targetParentIndex] = itemData;

					formationPitDataDic[curParentIndex] = formationPitDataDic[targetParentIndex];
					formationPitDataDic[targetParentIndex] = trs;

				}
				SetParentAndPos(curDragItemTrans, target.transform);
				SetLader();
			}
			else if (target.tag == "Item")
			{
				int curParentIndex = int.Parse(curParentTrans.name);
				// Only a hit on a card's own root object counts; hits on its children return
				// without change.
				if (target.transform.name != "kapai_button_item")
				{
					return;
				}
				int targetParentIndex = int.Parse(target.transform.parent.name);
				GuideItemObjData itemTargetData = panelOneItemObjDataDic[targetParentIndex];
				if (itemTargetData.isUnLockPit == false)
				{
					return;
				}
				FormationPitData trs = null;
				if (formationPitDataDic.TryGetValue(curParentIndex, out trs))
				{
					//两个item数据交换
					GuideItemObjData itemData = panelOneItemObjDataDic[curParentIndex];
					panelOneItemObjDataDic[curParentIndex] = panelOneItemObjDataDic[targetParentIndex];
					panelOneItemObjDataDic[targetParentIndex] = itemData;

					formationPitDataDic[curParentIndex] = formationPitDataDic[targetParentIndex];
					formationPitDataDic[targetParentIndex] = trs;

					// After the swap, each occupied pit's ship is told its new pit. When pit 2's
					// ship is dragged onto pit 5's, the former pit-5 ship gets PitNum 2 and the
					// dragged ship gets PitNum 5. Empty pits (state 0) are skipped, since they
					// hold no ship to renumber.
					if (formationPitDataDic[curParentIndex].curPitState != 0)
					{
						formationPitDataDic[curParentIndex].shipProfile.PitNum = (byte)curParentIndex;
					}

					if (formationPitDataDic[targetParentIndex].curPitState != 0)
					{
						formationPitDataDic[targetParentIndex].shipProfile.PitNum = (byte)targetParentIndex;
					}


					// Makes ItemEndDrag send the new order. It also makes FormationSuccess or
					// FormationFailed return to panel-one state without a rebuild.
					isDragSendReq = true;
				}
				// The target card moves into the dragged card's old slot, and the target's slot
				// becomes the drag's new home, so a further swap in the same drag starts from
				// there.
				curDragParent = target.transform.parent;
				SetParentAndPos(target.transform, curParentTrans);
				curParentTrans = curDragParent;
				// Slot 1 keeps the captain look, whichever card now sits in it.
				SetLader();
			}
			else
			{
				SetParentAndPos(curDragItemTrans, curParentTrans);
			}
		}
		else
		{
			SetParentAndPos(curDragItemTrans, curParentTrans);
		}
	}

	Color32 col = new Color32();
	List<Color32> color = new List<Color32>();
	string iconName = string.Empty;
	string symbol = string.Empty;
	/// <summary>
	/// Slot 1, the captain slot, uses yellow and the others grey. The backgrounds are half
	/// transparent (alpha 128) and the numbers are opaque.
	/// </summary>
	Color captainColor = new Color32(253, 209, 35, 128);
	Color normalColor = new Color32(205, 205, 205, 128);
	Color captainNumColor = new Color32(253, 209, 35, 255);
	Color normalNumColor = new Color32(205, 205, 205, 255);

	/// <summary>
	/// Ends a drag: the card snaps into curDragParent, takes raycasts again and drops to sorting
	/// order 1. A swap during the drag sends curWarshipGroupProfile, which on panel one holds the
	/// team with PitNum values already changed by ChangeItemPos.
	/// </summary>
	private void ItemEndDrag(PointerEventData data)
	{
		if (curDragItemTrans != data.pointerDrag.transform.parent)
		{
			return;
		}
		isDraging = false;
		SetParentAndPos(curDragItemTrans, curDragParent);
		curDragItemTrans.GetComponent<CanvasGroup>().blocksRaycasts = true;
		Canvas canvas = curDragItemTrans.GetComponent<Canvas>();
		canvas.sortingOrder = 1;

		if (isDragSendReq)
		{
			SureFormationClick(curWarshipGroupProfile);
		}
		// During a guide step, a drop in slot "1" ends the guide with Param true. Any other drop
		// reports false and lifts the card to sorting order 101.
		if (isGuiding)
		{
			if (curDragParent.name == "1")
			{
				isGuiding = false;
				gameEvent.Param = true;
				Singleton<EventCenter>.Instance.SendEvent(EnumEventType.FormationGuideEnd, gameEvent);
			}
			else
			{
				gameEvent.Param = false;
				canvas.sortingOrder = 101;
				Singleton<EventCenter>.Instance.SendEvent(EnumEventType.FormationGuideEnd, gameEvent);
			}
		}
		curDragItemTrans = null;
	}

	#region Btn Click Events
	/// <summary>
	/// Empties the selected pit, drops its ship from both working lists, then sends the list. An
	/// empty pit sends the unchanged list, and SureFormationClick may stop it on the controller's
	/// CheckSamePit result.
	/// </summary>
	private void RemoveBtnClick(PointerEventData data)
	{
		FormationPitData pitData = formationPitDataDic[curSelectIndex];
		if (pitData.curPitState != 0)
		{
			WarShipProfile pitShipData = pitData.shipProfile;
			int index = GetIndexInSelectList(tempWarshipProfile, pitShipData.InstanceId);
			if (index >= 0)
			{
				tempWarshipProfile.RemoveAt(index);
				selecedWarShipList.RemoveAt(index);
			}
			pitData.curPitState = 0;
		}
		curSelectShip = null;
		SureFormationClick(selecedWarShipList);
	}

	private void LockBtnClick(PointerEventData data)
	{
		// The item's name N is read as its pool position. Position 0 is the remove entry, so the
		// ship is curWarshipGroupProfile[N - 1]. The lock flag changes only when GetLockSuccess is
		// called back.
		Transform parent = data.pointerPress.transform.parent.parent;
		int index = int.Parse(parent.name);
		lockShipProfile = curWarshipGroupProfile[index - 1];
		UIWarpContentItem uiPanelScript = parent.GetComponent<UIWarpContentItem>();
		// realIndex is zero-based in UIWarpContent, while the controller keys its item data from
		// 1.
		curLockItemIndex = uiPanelScript.realIndex + 1;
		controller.SendLockReq(lockShipProfile);
	}

	/// <summary>
	/// Flips the waiting ship's lock flag and the pool icon, then copies the new flag onto every
	/// formation's entry for that ship.
	/// </summary>
	public void GetLockSuccess()
	{
		if (lockShipProfile == null)
		{
			return;
		}
		var itemData = controller.GetFormationItemData(curLockItemIndex);
		if (lockShipProfile.LockState == false)
		{
			itemData.lockObj.GetComponent<Image>().sprite = lockSprite;
			lockShipProfile.LockState = true;
			SetFormationShipLockState(true);
		}
		else
		{
			itemData.lockObj.GetComponent<Image>().sprite = openSprite;
			lockShipProfile.LockState = false;
			SetFormationShipLockState(false);
		}
	}
	/// <summary>
	/// 本地战舰锁定状态上报
	/// </summary>
	/// <param name="state"></param>
	private void SetFormationShipLockState(bool state)
	{
		// Matches by InstanceId in every formation. The break ends only the inner loop, so each
		// formation holding the ship is updated.
		List<FormationProfile> formationList = Singleton<UserManager>.Instance.GetFormationList();
		for (int index = 0; index < formationList.Count; index++)
		{
			List<WarShipProfile> warShipProfiles = formationList[index].WarshipGroup;
			for (int subIndex = 0; subIndex < warShipProfiles.Count; subIndex++)
			{
				if (warShipProfiles[subIndex].InstanceId == lockShipProfile.InstanceId)
				{
					warShipProfiles[subIndex].LockState = state;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Places the clicked pool ship into pit curSelectIndex. Three checks decide the outcome:
	/// whether the ship is in another formation, whether it is already in this team, and whether
	/// another ship with the same WarshipConfigID is in this team. An occupied pit gets a swap or a
	/// replacement, and an empty pit gets a move or an add. A clash shows a tip instead of sending.
	/// </summary>
	public void ItemBtnClick(PointerEventData data)
	{
		if (curFormationState == EnumFormationState.FormationInfoPool)
		{
			GameObject sender = data.pointerPress;
			int index = int.Parse(sender.transform.parent.name);
			WarShipProfile shipProfile = curWarshipGroupProfile[index - 1];
			curSelectShip = null;
			bool hadOtherFormationChose = CheckOtherFormationChose(shipProfile.InstanceId, shipProfile.WarshipConfigID);
			bool hadInCurFormation = CheckInCurFormation(shipProfile.InstanceId);
			bool haveSameTypeInCurFormation = CheckIsHaveSameTypeInCurFormation(shipProfile.InstanceId, shipProfile.WarshipConfigID);
			FormationPitData pitProfile = formationPitDataDic[curSelectIndex];
			//坑位上有船
			if (pitProfile.curPitState != 0)
			{
				if (hadInCurFormation)
				{
					curSelectShip = shipProfile;
					// Clicking the ship already in this pit changes nothing locally and just
					// resends.
					if (shipProfile.InstanceId == pitProfile.shipProfile.InstanceId)
					{
						SureFormationClick(selecedWarShipList);
					}
					else
					{
						// The ship is already in this formation in another pit, so that old pit is
						// found before the ship moves into the selected pit, and emptied after.
						int pitIndex = GetFormationPitDataIndex(shipProfile);
						RemoveAndChangeData(shipProfile, pitProfile);
						formationPitDataDic[pitIndex].curPitState = 0;
						SureFormationClick(selecedWarShipList);
					}
				}
				else
				{
					if (!hadOtherFormationChose)
					{
						// True when the ship now in the pit has the same type as the clicked one.
						// Say pit 3 holds ship A of config 100 and ship B, also config 100, is
						// clicked. The team already has that type, but since A is the ship being
						// replaced, B takes pit 3 and the team still holds one config-100 ship.
						bool havePitData = SamePitSameTypeInCurFormation(pitProfile.shipProfile, shipProfile);
						if (!haveSameTypeInCurFormation)
						{
							curSelectShip = shipProfile;
							//替换数据
							RemoveAndChangeData(shipProfile, pitProfile);
							// The new ship joins both lists at the end, keeping them in step;
							// RemoveAndChangeData has already taken out the ship it replaced.
							tempWarshipProfile.Add(shipProfile);
							selecedWarShipList.Add(shipProfile);
							SureFormationClick(selecedWarShipList);
						}
						else
						{
							if (havePitData)
							{
								curSelectShip = shipProfile;
								RemoveAndChangeData(shipProfile, pitProfile);
								tempWarshipProfile.Add(shipProfile);
								selecedWarShipList.Add(shipProfile);
								SureFormationClick(selecedWarShipList);
							}
							else
							{
								ShowSameTypeTip();
							}
						}
					}
					else if (hadOtherFormationChose)
					{
						ShowInOtherTip();
					}
				}
			}
			else//当前坑位上没船
			{
				if (hadInCurFormation)
				{
					curSelectShip = shipProfile;
					//取消原位置数据
					int pitIndex = GetFormationPitDataIndex(shipProfile);
					shipProfile.PitNum = curSelectIndex;
					formationPitDataDic[curSelectIndex].shipProfile = shipProfile;
					formationPitDataDic[curSelectIndex].curPitState = 1;
					formationPitDataDic[pitIndex].curPitState = 0;
					SureFormationClick(selecedWarShipList);
				}
				else if (!haveSameTypeInCurFormation && !hadOtherFormationChose)
				{
					curSelectShip = shipProfile;
					shipProfile.PitNum = curSelectIndex;
					// A new ship needs a type not yet in the team and no other formation holding
					// it. It then joins both lists and fills the pit.
					tempWarshipProfile.Add(shipProfile);
					selecedWarShipList.Add(shipProfile);
					formationPitDataDic[curSelectIndex].shipProfile = shipProfile;
					formationPitDataDic[curSelectIndex].curPitState = 1;
					SureFormationClick(selecedWarShipList);
				}
				else if (hadOtherFormationChose)
				{
					ShowInOtherTip();
				}
				else if (haveSameTypeInCurFormation)
				{
					ShowSameTypeTip();
				}
			}
		}
	}

	/// <summary>
	/// Same-type tip, played with an error sound.
	/// </summary>
	private void ShowSameTypeTip()
	{
		string str = DataCenter.Instance.GetConfigData<TextConfig>(1040).text;
		OldVersionVoiceInfo voiceInfo = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Error", "Ingame_Ship");
		Singleton<EventCenter>.Instance.SendEvent(EnumEventType.OldVersionVoice, voiceInfo, 0f);
		UIBase<ShowTipsUI>.Instance.ShowTips(str, 1);
	}

	/// <summary>
	/// Tip for a ship held by another formation, played with the same error sound.
	/// </summary>
	private void ShowInOtherTip()
	{
		string str = DataCenter.Instance.GetConfigData<TextConfig>(1810).text;
		OldVersionVoiceInfo voiceInfo = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Error", "Ingame_Ship");
		Singleton<EventCenter>.Instance.SendEvent(EnumEventType.OldVersionVoice, voiceInfo, 0f);
		UIBase<ShowTipsUI>.Instance.ShowTips(str, 1);
	}

	/// <summary>
	/// Takes the pit's current ship out of both working lists, if found, and writes the new ship
	/// into the selected pit. It does not add the new ship to the lists; callers add it when it was
	/// not already in the team.
	/// </summary>
	private void RemoveAndChangeData(WarShipProfile shipProfile, FormationPitData pitData)
	{
		WarShipProfile pitShipData = pitData.shipProfile;
		int index = GetIndexInSelectList(tempWarshipProfile, pitShipData.InstanceId);
		if (index >= 0)
		{
			tempWarshipProfile.RemoveAt(index);
			selecedWarShipList.RemoveAt(index);
		}

		shipProfile.PitNum = curSelectIndex;
		formationPitDataDic[curSelectIndex].shipProfile = shipProfile;
		formationPitDataDic[curSelectIndex].curPitState = 1;
	}
	/// <summary>
	/// Sets canClick back to true. Its signature matches AnimationCallUI's item-complete callback.
	/// </summary>
	private void PlayLeftBtnAnim(GameObject obj)
	{
		canClick = true;
	}

	/// <summary>
	/// On panel one, closing is refused during a drag, and when the saved team has ships but none
	/// in pit 1. It then needs canClick, re-enables camera movement and goes back. In the pool,
	/// closing returns to panel one through CancleFormationClick.
	/// </summary>
	private void CloseClick(PointerEventData data)
	{
		if (curFormationState == EnumFormationState.SelectedFormationInfo)
		{
			if (isDraging)
			{
				return;
			}
			// Pit states are written into the guide team's pit record before leaving.
			SetCurFormationPitStateInfo(curFormationIndex, formationCount, formationPitProfileDataDic, formationPitDataDic);
			int needFormationNum = 1;
			bool isHaveCaptain = IsHaveCaptain(ref needFormationNum, formationDataDic);
			if (!isHaveCaptain)
			{
				UIBase<ShowTipsUI>.Instance.ShowTips(captainTipFormate, 1);
			}
			else
			{
				if (canClick == false)
				{
					return;
				}
				CameraController.Instance.IsAllowMove = true;
				UIManager.Instance.Backward();
			}
		}
		else if (curFormationState == EnumFormationState.FormationInfoPool)
		{
			CancleFormationClick(data);
		}
	}
	/// <summary>
	/// Switches formations on panel one. canClick blocks repeats while it works, and an index past
	/// formationCount opens the unlock dialog instead. The index comes from the button's parent
	/// name.
	/// </summary>
	private void FormationBtnClick(PointerEventData data)
	{
		if (curFormationState == EnumFormationState.SelectedFormationInfo)
		{
			if (canClick == false)
			{
				return;
			}
			canClick = false;
			string index = data.pointerPress.transform.parent.name;
			if (byte.Parse(index) > formationCount)
			{
				// With formationCount 2, any locked button reads entry 0 of both unlock configs.
				LevelConfig curLevelConfig = DataCenter.Instance.GetConfigData<LevelConfig>(levelUnlockConfig.itemList[formationCount - 2].itemcnt);
				string unlockTip = string.Format(unlockFormate, curLevelConfig.Name, levelUnlockConfig.itemList[formationCount - 2].itemid);
				string diamondTip = string.Format(diamondFormate, diamondUnlockConfig.itemList[formationCount - 2].itemcnt, diamondUnlockConfig.itemList[formationCount - 2].itemid);
				ToolTipBoxUI.Instance.Show(EnumContentTipsType.BigSmallChara, EnumBtnTipsType.TwoBtn, unlockTip, diamondTip, cancleFormate, sureFormate
					, null, SureBuyLevelUnLock);
				canClick = true;
				return;
			}
			ShowCurrentFormationInfo();
			PlayDoTweenAnim();
		}
	}

	/// <summary>
	/// Runs the fight capacity tween backwards and then forwards; called on every show and on each
	/// formation switch.
	/// </summary>
	private void PlayDoTweenAnim()
	{
		fightCapacityAnim.DOPlayBackwards();
		fightCapacityAnim.DOPlayForward();
	}

	/// <summary>
	/// Opens the detail panel for the card's ship. The index comes from the press target's
	/// grandparent name and stays 0 if that name is not a number. On panel one an empty pit does
	/// nothing; in other states the index is a pool position, so the ship is at index - 1.
	/// </summary>
	private void LongPressItemBtnClick(GameObject go)
	{
		if (isGuiding || isFreezeBtn || isDraging)
		{
			return;
		}
		int index = 0;
		if (!int.TryParse(go.transform.parent.parent.name, out index))
		{
			UDebug.LogWarning("not a number~");
		}

		WarShipProfile data = null;
		if (curFormationState == EnumFormationState.SelectedFormationInfo)
		{
			if (formationPitDataDic[index].curPitState == 0)
			{
				return;
			}
			data = formationPitDataDic[index].shipProfile;
		}
		else
		{
			data = curWarshipGroupProfile[index - 1];
		}
		UIBase<CharacterDetailsUI>.Instance.CurShipProfile = data;
		UIManager.Instance.Forward(UIBase<CharacterDetailsUI>.Instance);
	}

	/// <summary>
	/// The cost is entry formationCount - 2. With enough diamonds the controller sends the unlock
	/// request; otherwise a shortage tip shows.
	/// </summary>
	private void SureBuyLevelUnLock()
	{
		int needCnt = diamondUnlockConfig.itemList[formationCount - 2].itemcnt;
		int allDiamond = Singleton<UserManager>.Instance.GetAllDiamond();
		if (allDiamond >= needCnt)
		{
			controller.SendDiamondUnlockReq();
		}
		else  //钻石不足
		{
			TextConfig textConfig = DataCenter.Instance.GetConfigData<TextConfig>(1014);
			UIBase<ShowTipsUI>.Instance.ShowTips(textConfig.text, 1);
		}
	}

	/// <summary>
	/// Rebuilds panel one after an unlock reply, but only while the panel is visible.
	/// </summary>
	public void GetBuyLevelUnLockSuccess()
	{
		if (!isVisible)
		{
			return;
		}
		SetInitState();
	}
	/// <summary>
	/// Opens the type list and closes the sort list. The arrow flips through a y scale of -1, and
	/// closeTypeBtn appears so a click on it closes both lists.
	/// </summary>
	private void OpenDisplayTypeBtnClick(PointerEventData data)
	{
		displayTypeBtnGroup.SetActive(true);
		rankBtnGroup.SetActive(false);
		closeTypeBtn.SetActive(true);
		displayTypeArrowObj.transform.localScale = new Vector3(1, -1, 1);
	}

	/// <summary>
	/// The same as OpenDisplayTypeBtnClick, for the sort list.
	/// </summary>
	private void OpenRankBtnClick(PointerEventData data)
	{
		displayTypeBtnGroup.SetActive(false);
		rankBtnGroup.SetActive(true);
		closeTypeBtn.SetActive(true);
		rankTypeArrowObj.transform.localScale = new Vector3(1, -1, 1);
	}

	/// <summary>
	/// Closes both lists and returns both arrows to normal scale.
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
	/// A click on the button already chosen only closes the list. Otherwise the highlight moves,
	/// both current button names are parsed into ShipType and CardOrderType, and the pool is
	/// rebuilt with them.
	/// </summary>
	private void ShipTypeBtnGroupClick(PointerEventData data)
	{
		displayTypeBtnGroup.SetActive(false);
		closeTypeBtn.SetActive(false);
		if (curDisplayTypeBtn == data.pointerPress.transform.parent)
		{
			return;
		}
		//最后一此点击按钮
		var lastBtn = GetUIObject(curDisplayTypeBtn, "Btn").GetComponent<Image>();
		var lastText = GetUIObject(curDisplayTypeBtn, "Text").GetComponent<Text>();
		lastBtn.sprite = normalSprite;
		lastText.color = typeNormalColor;

		curDisplayTypeBtn = data.pointerPress.transform.parent;
		var btn = GetUIObject(curDisplayTypeBtn, "Btn").GetComponent<Image>();
		var text = GetUIObject(curDisplayTypeBtn, "Text").GetComponent<Text>();
		btn.sprite = hlSprite;
		text.color = typeHLColor;
		shipType = (ShipType)int.Parse(curDisplayTypeBtn.name);
		orderType = (CardOrderType)int.Parse(curSortTypeBtn.name);
		ShowShipTypeInPool(shipType, orderType);

	}

	/// <summary>
	/// The same steps as ShipTypeBtnGroupClick, for the sort buttons; both filters are re-read each
	/// time.
	/// </summary>
	private void RankTypeBtnGroupClick(PointerEventData data)
	{
		rankBtnGroup.SetActive(false);
		closeTypeBtn.SetActive(false);
		if (curSortTypeBtn == data.pointerPress.transform.parent)
		{
			return;
		}
		//最后一此点击按钮
		var lastBtn = GetUIObject(curSortTypeBtn, "Btn").GetComponent<Image>();
		var lastText = GetUIObject(curSortTypeBtn, "Text").GetComponent<Text>();
		lastBtn.sprite = normalSprite;
		lastText.color = typeNormalColor;

		curSortTypeBtn = data.pointerPress.transform.parent;
		var btn = GetUIObject(curSortTypeBtn, "Btn").GetComponent<Image>();
		var text = GetUIObject(curSortTypeBtn, "Text").GetComponent<Text>();
		btn.sprite = hlSprite;
		text.color = typeHLColor;
		shipType = (ShipType)int.Parse(curDisplayTypeBtn.name);
		orderType = (CardOrderType)int.Parse(curSortTypeBtn.name);
		ShowShipTypeInPool(shipType, orderType);
	}

	/// <summary>
	/// The send is skipped when the team is on expedition or the controller's CheckSamePit returns
	/// true. Otherwise the state becomes SendServer until FormationSuccess or FormationFailed. The
	/// request carries the formation index, its current ChooseFormation value and the ship list.
	/// </summary>
	private void SureFormationClick(List<WarShipProfile> selecedWarShipList)
	{
		bool isExpedition = CheckExpedition();
		//当前编队状态 最后一次点击时保存
		bool isExitSame = controller.CheckSamePit(selecedWarShipList);
		if (isExpedition || isExitSame)
		{
			return;
		}

		curFormationState = EnumFormationState.SendServer;
		byte curFormationModel = formationDataDic[curFormationIndex].formationProfile.ChooseFormation;
		controller.SendWarShipTeamReq(curFormationIndex, curFormationModel, selecedWarShipList);
	}

	private void CancleFormationClick(PointerEventData data)
	{
		// Rebuilds panel one from the stored formation data.
		SetInitState();
	}
	#region Formation Return
	/// <summary>
	/// 编队成功，重置数据
	/// </summary>
	public void FormationSuccess()
	{
		// After a pool pick, success rebuilds panel one through SetInitState, which also sets
		// SelectedFormationInfo. After a drag swap the cards are already in place, so the state
		// simply returns to panel one and the flag is cleared.
		if (isDragSendReq == false)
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

	public void FormationFailed()
	{
		// A failed drag swap returns to panel-one state. A failed pool pick returns to the pool
		// state, so another pick can be made.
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

	#endregion
	#endregion
	public Dictionary<int, FormationTeamData> GetFormationData()
	{
		// Builds one formation record per id into the shared tempFormationDataDic, which is
		// cleared first. Profiles that UserManager returns as null are logged and left out; i runs
		// from 0 to teamCount inclusive.
		tempFormationDataDic.Clear();
		int teamCount = Singleton<UserManager>.Instance.GetFormationNum();
		for (int i = 0; i <= teamCount; i++)
		{
			// Pass 0 loads the guide team under its own id; passes 1..teamCount load the regular
			// formations, so the guide team's entry can be overwritten by the same id.
			int id = i == 0 ? controller.GuideTeamIndex : i;
			// 获取编队信息
			var formationProfile = Singleton<UserManager>.Instance.GetFormationProfile((byte)id);
			if (formationProfile == null)
			{
				UDebug.LogWarning(i + " 编队为空");
			}
			else
			{
				FormationTeamData formationTeamData = new FormationTeamData(id, formationProfile);
				var data = formationProfile.WarshipGroup;
				// Add throws on a repeated key, so GuideTeamIndex must not fall in 1 to teamCount.
				tempFormationDataDic.Add(id, formationTeamData);
			}
		}
		return tempFormationDataDic;
	}

	/// <summary>
	/// Builds pit info only for the guide team, which must be in tempFormaData or the lookup
	/// throws. pitStateList gets one 1 per ship, not per pit position, so a team of four ships
	/// gives [1, 1, 1, 1].
	/// </summary>
	public Dictionary<int, FormationPitProfileData> GetFormationPitInfo(Dictionary<int, FormationTeamData> tempFormaData)
	{
		tempFormationPitProfileDataDic.Clear();
		int guideTeamId = controller.GuideTeamIndex;
		//有编队数据存在
		FormationTeamData fpd = tempFormaData[guideTeamId];
		FormationPitProfileData pitProfileData = new FormationPitProfileData();
		pitProfileData.teamNum = guideTeamId;
		var warShipProfiles = fpd.formationProfile.WarshipGroup;
		for (int i = 0; i < warShipProfiles.Count; i++)
		{
			pitProfileData.pitStateList.Add(1);
		}
		tempFormationPitProfileDataDic.Add(guideTeamId, pitProfileData);

		return tempFormationPitProfileDataDic;
	}

	/// <summary>
	/// A click on the mask hides it early, ending the input block set by OnFirstInitItemFormation.
	/// </summary>
	private void ResetShipAnimState(PointerEventData data)
	{
		maskObj.SetActive(false);
	}

	private int GetFormationPitDataIndex(WarShipProfile shipProfile)
	{
		// The loop checks pits 1..6; a ship found nowhere returns -1.
		for (int i = 1; i <= formationPitDataDic.Count; i++)
		{
			// The state is checked first, so empty pits, whose shipProfile may be null, are
			// skipped by short-circuit.
			if (formationPitDataDic[i].curPitState == 1 && shipProfile.InstanceId == formationPitDataDic[i].shipProfile.InstanceId)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Repaints the pool items that hold data, skipping those named "-1". The controller's indices
	/// are one-based and OnInitItemFormation adds 1 back, so an item with dataIndex 3 and realIndex
	/// 3 is passed 2 and 2.
	/// </summary>
	private void RefreshItem()
	{
		for (int i = 1; i <= controller.FormationItemNum; i++)
		{
			var data = controller.GetFormationItemData(i);
			if (data.itemObj.name != "-1")
			{
				if (data.dataIndex <= curWarshipGroupProfile.Count)
				{
					OnInitItemFormation(data.itemObj, data.dataIndex - 1, data.realIndex - 1);
				}
			}
		}
	}

	/// <summary>
	/// Returns the first list position whose InstanceId matches, or -1 with a warning.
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
	/// A non-null text gets the value through a translation entry. The int cast truncates, so
	/// 1234.9 shows "1234".
	/// </summary>
	public void UpdateTonnageFightCampacity(Text fightCapacityText, float curFightCapacity)
	{
		if (fightCapacityText != null)
		{
			var textStr = DataCenter.Instance.GetConfigData<TranslationConfig>(11019163);
			textStr.SetText(fightCapacityText, ((int)curFightCapacity).ToString());
		}
		else
		{
			fightCapacityText.text = ((int)curFightCapacity).ToString();
		}
	}

	/// <summary>
	/// Selects left button tempIndex; an index with no button is returned unchanged with no effect.
	/// Otherwise a switch sound plays, the new button animates forward, and both the ref argument
	/// and curFormationIndex move to it. Past formationCount, panel one hides and, outside the
	/// battle UI, the unlock dialog opens. Otherwise panel one shows, the cards animate in and the
	/// preview refreshes.
	/// </summary>
	public byte SetLeftBtnState(Dictionary<int, BtnChildObjData> formationBtnDataDic, ref BtnChildObjData curFormationBtnData, byte tempIndex,
		GameObject bgGroup1, int formationCount, bool isBattleFormationUI, WaitForSeconds wait, Dictionary<int, GuideItemObjData> panelOneItemObjDataDic,
		 AnimationCallUI.OnItemPlayAnimationComplete PlayLeftBtnAnim)
	{
		#region BtnGroup
		BtnChildObjData btnData = null;
		if (!formationBtnDataDic.TryGetValue(tempIndex, out btnData))
		{
			return tempIndex;
		}
		OldVersionVoiceInfo voiceInfo = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Switch", "Ingame_Ship");
		Singleton<EventCenter>.Instance.SendEvent(EnumEventType.OldVersionVoice, voiceInfo, 0f);
		Util.PlayStartOrBackAnimation(btnData.Anim, "Label_item", false);

		btnData.AnimCallUI.onItemPlayAnimationComplete = PlayLeftBtnAnim;


		// The previous button animates back only if it differs from the new one.
		if (curFormationBtnData != null && curFormationBtnData != btnData)
		{
			Util.PlayStartOrBackAnimation(curFormationBtnData.Anim, "Label_item", true);
		}
		curFormationBtnData = btnData;
		curFormationIndex = tempIndex;

		if (tempIndex > formationCount)
		{
			bgGroup1.SetActive(false);
			if (isBattleFormationUI == false)
			{
				//提示框解锁编队
				//等级解锁配置
				LevelConfig curLevelConfig = DataCenter.Instance.GetConfigData<LevelConfig>(levelUnlockConfig.itemList[formationCount - 2].itemcnt);
				string unlockTip = string.Format(unlockFormate, curLevelConfig.Name, levelUnlockConfig.itemList[formationCount - 2].itemid);
				string diamondTip = string.Format(diamondFormate, diamondUnlockConfig.itemList[formationCount - 2].itemcnt, diamondUnlockConfig.itemList[formationCount - 2].itemid);
				ToolTipBoxUI.Instance.Show(EnumContentTipsType.BigSmallChara, EnumBtnTipsType.TwoBtn, unlockTip, diamondTip, cancleFormate, sureFormate
					, null, SureBuyLevelUnLock);
			}
			return curFormationIndex;
		}
		bgGroup1.SetActive(true);

		Singleton<Manager.CoroutineManager>.Instance.StartCoroutine(PlayPanelOneItemAnim(panelOneItemObjDataDic, wait));
		#endregion

		//按钮选中后，刷新当前编队预览界面
		SetChooseFormation();
		return curFormationIndex;
	}

	/// <summary>
	/// 编辑当前编队坑位状态
	/// </summary>
	/// <param name="curFormationIndex"></param>
	/// <param name="formationCount"></param>
	public void SetCurFormationPitStateInfo(int curFormationIndex, int formationCount, Dictionary<int, FormationPitProfileData> formationPitProfileDataDic, Dictionary<int, FormationPitData> formationPitDataDic)
	{
		// Rewrites the record's pit states from the six pits in order, so ships in pits 1 and 4
		// give [1, 0, 0, 1, 0, 0]. The index must be a key of the record dictionary, which here
		// holds only the guide team.
		FormationPitProfileData fp = formationPitProfileDataDic[curFormationIndex];
		fp.pitStateList.Clear();
		for (int i = 1; i <= 6; i++)
		{
			fp.pitStateList.Add(formationPitDataDic[i].curPitState);
		}
	}
	public bool IsHaveCaptain(ref int formationNum, Dictionary<int, FormationTeamData> formationDataDic)
	{
		// Reads the saved guide team, not the pit data on screen. An empty team passes; otherwise
		// some ship must have PitNum 1.
		var warShipList = formationDataDic[controller.GuideTeamIndex].formationProfile.WarshipGroup;
		if (warShipList.Count > 0)
		{
			for (int i = 0; i < warShipList.Count; i++)
			{
				if (warShipList[i].PitNum == 1)
				{
					//舰长
					return true;
				}
			}
			return false;
		}
		else
		{
			return true;
		}
	}

	/// <summary>
	/// Shifts UIWarpContent's zero-based indices to one-based before the controller builds the item
	/// and this panel fills it.
	/// </summary>
	private void OnInitItemFormation(GameObject go, int dataIndex, int realIndex)
	{
		dataIndex += 1;
		realIndex += 1;
		controller.OnInitItemFormation(go, dataIndex, realIndex);
		var data = controller.GetFormationItemData(realIndex);
		InitFormationInfoInPool(data, dataIndex, realIndex);
	}

	/// <summary>
	/// Runs once the pool's items exist. The mask blocks input during the entry animation, and each
	/// item gets remove, select, lock and long-press handlers. The last animated item's completion
	/// hides the mask, and item "0"'s completion turns it into the remove entry.
	/// </summary>
	private void OnFirstInitItemFormation()
	{
		maskObj.SetActive(true);
		//监听移除按钮
		int itemCount = controller.FormationItemNum;
		for (int i = 1; i <= itemCount; i++)
		{
			GameObject itemObj = controller.formationItemDataDic[i].itemObj;
			GameObject lockObj = controller.formationItemDataDic[i].lockObj;
			PointerEventTrigger.Get(controller.formationItemDataDic[i].removeObj).onClick = RemoveBtnClick;
			PointerEventTrigger.Get(itemObj).onClick = ItemBtnClick;
			PointerEventTrigger.Get(lockObj).onClick = LockBtnClick;
			controller.ButtonClickAndLongPress(itemObj, LongPressItemBtnClick);
		}

		int maxView = uiWarpContent.maxPerLine * uiWarpContent.viewCount;

		// From 18 ships upward, the last animated item is "17"; with 5 ships, maxName is "4".
		if (curWarshipGroupProfile.Count >= maxView)
		{
			maxName = (maxView - 1).ToString();
		}
		else
		{
			maxName = (curWarshipGroupProfile.Count - 1).ToString();

		}
		if (curWarshipGroupProfile.Count >= 1)
		{
			var secondUIPanelScript = GetUIObject(itemParent.transform, maxName + "/kapai_button_item").GetComponent<AnimationCallUI>();
			var firstUIPanelScript = GetUIObject(itemParent.transform, 0.ToString() + "/kapai_button_item").GetComponent<AnimationCallUI>();
			secondUIPanelScript.onItemPlayAnimationComplete = PlayAnimationFinish;
			firstUIPanelScript.onItemPlayAnimationComplete = PlayFirstItemAnimationFinish;
		}
		else
		{
			// With no ships nothing animates, so the mask hides at once.
			maskObj.SetActive(false);
		}
		Singleton<Manager.CoroutineManager>.Instance.StartCoroutine(ShowItemInfoPlayAnim());
	}

	/// <summary>
	/// Walks the visible items with a 0.02 s wait each, moves each one to its grid position and
	/// plays its appear animation. With 5 ships, childCount is 5 and items "0" to "5" animate. With
	/// 30 ships, childCount is 17 and items "0" to "17" animate.
	/// </summary>
	IEnumerator ShowItemInfoPlayAnim()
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
			childCount = maxView - 1;
		}

		for (int i = 1; i <= childCount + 1; i++)
		{
			var itemObj = GetUIObject(itemParent.transform, (i - 1).ToString());

			if (bPlayShipAni == true)
			{
				yield return StaticCoroutine.WaitForSecond(0.02f);
				itemObj.transform.localPosition = uiWarpContent.getLocalPositionByIndex(i - 1);
				GetUIObject(itemObj.transform, "kapai_button_item").SetActive(true);
				GetUIObject(itemObj.transform, "kapai_button_item").GetComponent<Animation>().Play("kaipai_button_itemNew");
				GetUIObject(itemObj.transform, "remove").GetComponent<Animation>().Play("kaipai_button_itemNew");

			}
			else
			{
				if (i == 1)
				{
					//更换，为了0的动画
					GetUIObject(itemObj.transform, "remove").SetActive(true);
					GetUIObject(itemObj.transform, "remove").GetComponent<CanvasGroup>().alpha = 1f;
				}
				else
				{
					GetUIObject(itemObj.transform, "kapai_button_item").SetActive(true);
					GetUIObject(itemObj.transform, "kapai_button_item").GetComponent<CanvasGroup>().alpha = 1f;
				}
			}
		}

		if (bPlayShipAni == false)
		{
			PlayAnimationFinish(null);
		}

	}


	/// <summary>
	/// 编队中船只信息
	/// </summary>
	/// <param name="data"></param>
	/// <param name="dataIndex"></param>
	/// <param name="realIndex"></param>
	private void InitFormationInfoInPool(FormationTeamController.FormationItemData data, int dataIndex, int realIndex)
	{
		// Once the entry animation has finished, recycled items show at full alpha right away.
		// Data index 1 is the remove entry: it shows the remove object and hides the ship card.
		if (isPlayEnd == true)
		{
			data.removeObj.GetComponent<CanvasGroup>().alpha = 1f;
			data.canvasGroup.alpha = 1f;
		}
		if (dataIndex == 1)
		{
			//第一组
			data.removeObj.SetActive(true);
			data.itemObj.SetActive(false);
			data.itemObj.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;

			return;
		}

		data.removeObj.SetActive(false);
		data.itemObj.SetActive(true);
		data.itemObj.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;

		#region data info
		// The index drops by two, one for the remove entry and one to go zero-based, so dataIndex
		// 3 shows ship [1].
		dataIndex = dataIndex - 1;
		WarShipProfile shipProfile = curWarshipGroupProfile[dataIndex - 1];
		{
			ulong tempInstanceId = shipProfile.InstanceId;
			// A ship with ConfigId 0 leaves the item unfilled; ShowShipTypeInPool already drops
			// such ships.
			if (shipProfile.ConfigId == 0)
			{
				UDebug.LogWarning("init 存在提的==0");
				return;
			}
			int shipId = shipProfile.WarshipConfigID;
			bool hadOtherFormationChose = CheckOtherFormationChose(tempInstanceId, shipId);
			bool isInCur = CheckInCurFormation(tempInstanceId);

			// The item is greyed when another formation holds the ship, and highlighted when the
			// ship is in this team's working list.
			data.maskObj.SetActive(hadOtherFormationChose);
			data.hlObj.gameObject.SetActive(isInCur);
		}

		string name;
		ulong value = shipProfile.InstanceId;
		name = value.ToString();
		data.laderObj.SetActive(false);
		WarShipProfile item = curWarshipGroupProfile[dataIndex - 1];
		// Weituo is shown for ships on expedition.
		if (item.CurrentSelfState == EnumOwnedShipState.Expedition)
		{
			data.Weituo.SetActive(true);
		}
		else
		{
			data.Weituo.SetActive(false);
		}
		ShipFigureConfig shipFigure = DataCenter.Instance.GetConfigData<ShipFigureConfig>(item.FigureID);
		data.shipIconImg.gameObject.SetActive(true);
		data.shadowImg.gameObject.SetActive(true);
		data.iconTypeImg.gameObject.SetActive(true);
		data.shipBGImg.gameObject.SetActive(true);

		data.lockObj.SetActive(true);
		if (item.LockState == false)
		{
			//未锁定
			data.lockObj.GetComponent<Image>().sprite = openSprite;
		}
		else
		{
			data.lockObj.GetComponent<Image>().sprite = lockSprite;
		}

		Sprite mainImg = AssetManager.LoadSpriteSync(item.SkinIconMax);
		// The layout size is saved before SetNativeSize and put back after, so the ship and shadow
		// keep the card's size while the type icon keeps its native size.
		Vector2 mainSizeDetal = data.shipIconImg.GetComponent<RectTransform>().sizeDelta;
		data.shipIconImg.sprite = mainImg;
		data.shadowImg.sprite = mainImg;
		CommonFunction.GetShipTypeIconNameByType(data.iconTypeImg, item.Class);

		data.shipIconImg.SetNativeSize();
		data.shadowImg.SetNativeSize();
		data.iconTypeImg.SetNativeSize();
		data.shipIconImg.GetComponent<RectTransform>().sizeDelta = mainSizeDetal;
		data.shadowImg.GetComponent<RectTransform>().sizeDelta = mainSizeDetal;
		controller.GetShipBGSpriteNameByStarts(data.graientScript, item.WarshipStar);
		data.shipBGImg.gameObject.SetActive(true);

		{
			TranslationConfig textConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019164);
			textConfig.SetText(data.nameText, item.UnitName);
		}
		{
			TranslationConfig textConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019165);
			textConfig.SetText(data.levelText, item.Level.ToString());
		}
		// A ship in a team shows that team's number. For the guide team, fixed text is shown,
		// formationDui is hidden and the text shifts 27.8 to the right.
		int formationNum = Singleton<UserManager>.Instance.GetTeamNumByShipID(item.InstanceId);
		if (formationNum > 0)
		{
			data.formationNumParent.SetActive(true);
			if (formationNum == controller.GuideTeamIndex)
			{
				data.formationDui.gameObject.SetActive(false);
				data.formationNumText.transform.localPosition = new Vector3(data.formationNumPos.x + 27.8f, data.formationNumPos.y, data.formationNumPos.z);
				{
					TranslationConfig textConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019166);
					textConfig.SetText(data.formationNumText, DataCenter.Instance.GetConfigData<TextConfig>(2055).text);
				}
			}
			else
			{
				data.formationDui.gameObject.SetActive(true);
				data.formationNumText.transform.localPosition = data.formationNumPos;
				{
					TranslationConfig textConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019167);
					textConfig.SetText(data.formationNumText, formationNum.ToString());
				}
			}
		}
		else
		{
			data.formationNumParent.SetActive(false);
		}

		// Six star objects; the first WarshipStar of them are lit, so a 4-star ship lights stars 0
		// to 3.
		for (int i = 0; i < 6; i++)
		{
			if (i < item.WarshipStar)
			{
				data.starsList[i].SetActive(true);
			}
			else
			{
				data.starsList[i].SetActive(false);
			}
		}
		#endregion
	}
	/// <summary>
	/// Restyles slot keys 1 to Count. Slot 1 gets the leader mark and captain colours, the rest get
	/// normal ones, and each slot's number text is its key. Because swaps exchange dictionary
	/// entries, the numbers stay with the slots.
	/// </summary>
	private void SetLader()
	{
		for (int i = 1; i <= panelOneItemObjDataDic.Count; i++)
		{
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
			{
				TranslationConfig textConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019168);
				textConfig.SetText(panelOneItemObjDataDic[i].chooseIndex, i.ToString());
			}
		}
	}

	/// <summary>
	/// SetParent keeps the world position, then a 0.01 s tween slides the item to the slot's
	/// centre. Its FinishCall clears isOpen, so the next swap can happen.
	/// </summary>
	private void SetParentAndPos(Transform item, Transform parent)
	{
		item.SetParent(parent);
		item.DOLocalMove(Vector3.zero, 0.01f).OnComplete(FinishCall);
	}

	private void FinishCall()
	{
		isOpen = false;
	}

	/// <summary>
	/// Ends the input block and marks the entry animation finished, so later item fills show at
	/// full alpha.
	/// </summary>
	private void PlayAnimationFinish(GameObject go)
	{
		maskObj.SetActive(false);
		isPlayEnd = true;
	}

	/// <summary>
	/// Hides item "0"'s card and shows its remove sibling.
	/// </summary>
	private void PlayFirstItemAnimationFinish(GameObject go)
	{
		go.SetActive(false);
		GetUIObject(go.transform.parent, "remove").SetActive(true);
	}

	//检测船 是否被其他编队选择过
	private bool CheckOtherFormationChose(ulong instanceId, int shipId)
	{
		// Scans every formation except the current one for the InstanceId; a match in any of them
		// gives true.
		bool hasChosed = false;
		foreach (var item in formationDataDic.Values)
		{
			if (item.id != curFormationIndex && item.formationProfile != null)
			{
				var shipList = item.formationProfile.WarshipGroup;
				for (int i = 0; i < shipList.Count; i++)
				{
					if (shipList[i].InstanceId == instanceId)
					{
						hasChosed = true;
						break;
					}
				}
			}
		}
		return hasChosed;
	}
	//该编队中是否有相同类型的船只
	private bool CheckIsHaveSameTypeInCurFormation(ulong instanceId, int shipId)
	{
		// True when the working list holds a different ship with the same WarshipConfigID; the
		// clicked ship itself does not count.
		bool hasChosed = false;
		for (int i = 0; i < tempWarshipProfile.Count; i++)
		{
			if (tempWarshipProfile[i].InstanceId != instanceId && tempWarshipProfile[i].WarshipConfigID == shipId)
			{
				hasChosed = true;
				break;
			}
		}

		return hasChosed;
	}

	//同坑位类型的船
	private bool SamePitSameTypeInCurFormation(WarShipProfile curSelectProfile, WarShipProfile clickProfile)
	{
		// True when two different ships share a WarshipConfigID.
		bool hasChosed = false;
		if (curSelectProfile.InstanceId != clickProfile.InstanceId && curSelectProfile.WarshipConfigID == clickProfile.WarshipConfigID)
		{
			hasChosed = true;
		}
		return hasChosed;
	}
	//检测船 是否在当前编队中
	private bool CheckInCurFormation(ulong instanceId)
	{
		// Membership by InstanceId in the working list, not in the saved team.
		bool hasChosed = false;
		for (int i = 0; i < tempWarshipProfile.Count; i++)
		{
			if (tempWarshipProfile[i].InstanceId == instanceId)
			{
				hasChosed = true;
				break;
			}
		}

		return hasChosed;
	}

	//创建编队按钮
	public Dictionary<int, BtnChildObjData> GetLeftFormationBtnGroup(Dictionary<int, BtnChildObjData> formationBtnDataDic, Transform itemParent, PointerEventTrigger.VoidDelegate clickDele)
	{
		// Binds eight left buttons, "1" to "8", wrapping each one's objects into a BtnChildObjData
		// keyed by its number.
		formationBtnDataDic.Clear();
		for (int i = 1; i <= 8; i++)
		{
			var anima = GetUIObject(itemParent, i.ToString()).transform.GetComponent<Animation>();
			var AnimCallUI = GetUIObject(itemParent, i.ToString()).transform.GetComponent<AnimationCallUI>();
			var formationGO = GetUIObject(itemParent, i + "/Button_group");
			var blackGO = GetUIObject(itemParent, i + "/Button_group/But_Label_black");
			var lockGO = GetUIObject(itemParent, i + "/Button_group/lock");
			var numText = GetUIObject(itemParent, i + "/Button_group/Text (1)").GetComponent<Text>();
			if (numText != null)
			{
				var textCom = DataCenter.Instance.GetConfigData<TranslationConfig>(11019169);
				textCom.SetText(numText, i.ToString());
			}
			else
			{
				numText.text = i.ToString();
			}
			BtnChildObjData child = new BtnChildObjData(formationGO, blackGO, AnimCallUI, anima, lockGO);
			formationBtnDataDic.Add(i, child);
			PointerEventTrigger.Get(formationGO).onClick = clickDele;
		}
		return formationBtnDataDic;
	}


	/// <summary>
	/// Closes the filter lists, then copies curWarshipGroupProfile into both working lists. That
	/// copy must come before ShowShipTypeInPool, which replaces curWarshipGroupProfile with the
	/// pool list.
	/// </summary>
	private void ShowFormationInfoPool()
	{
		displayTypeBtnGroup.SetActive(false);
		rankBtnGroup.SetActive(false);
		displayTypeArrowObj.transform.localScale = Vector3.one;
		rankTypeArrowObj.transform.localScale = Vector3.one;
		tempWarshipProfile.Clear();
		selecedWarShipList.Clear();
		for (int i = 0; i < curWarshipGroupProfile.Count; i++)
		{
			tempWarshipProfile.Add(curWarshipGroupProfile[i]);
			selecedWarShipList.Add(curWarshipGroupProfile[i]);
		}

		//Type
		shipType = (ShipType)int.Parse(curDisplayTypeBtn.name);
		orderType = (CardOrderType)int.Parse(curSortTypeBtn.name);
		ShowShipTypeInPool(shipType, orderType);
	}
	//类型数据集合
	List<WarShipProfile> selectOrderList = new List<WarShipProfile>();
	List<WarShipProfile> unSelectOrderList = new List<WarShipProfile>();
	//刷新列表
	private void ShowShipTypeInPool(ShipType shipType, CardOrderType sortType)
	{
		controller.GetShipTypeText(shipType, displayNameText);
		controller.GetOrderTypeText(sortType)?.SetText(rankNameText);
		var noFormationList = controller.GetNoFormationList(tempWarshipProfile);

		var typeFormationList = CommonFunction.GetShipProfileByDisplayType(tempWarshipProfile, shipType);
		selectOrderList.Clear();
		for (int i = 0; i < typeFormationList.Count; i++)
		{
			selectOrderList.Add(typeFormationList[i]);
		}
		var typeNoFormationList = CommonFunction.GetShipProfileByDisplayType(noFormationList, shipType);
		unSelectOrderList.Clear();
		for (int i = 0; i < typeNoFormationList.Count; i++)
		{
			unSelectOrderList.Add(typeNoFormationList[i]);
		}
		CommonFunction.GetShipProfileByOrderType(selectOrderList, sortType);
		CommonFunction.GetShipProfileByOrderType(unSelectOrderList, sortType);
		//编队中是第一位，可以拖拽到编队中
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
			if (unSelectOrderList[i].ConfigId != 0 )
			{
				curWarshipGroupProfile.Add(unSelectOrderList[i]);
			}
		}

		List<WarShipProfile> tempList = new List<WarShipProfile>();
		for (int i = 0; i < curWarshipGroupProfile.Count; i++)
		{
			if (curWarshipGroupProfile[i].ConfigId == 0)
			{
				continue;
			}
			if (curWarshipGroupProfile[i].Class == ShipType.DogShip)
			{
				continue;
			}
			tempList.Add(curWarshipGroupProfile[i]);
		}
		// The old list object is emptied before the field is pointed at tempList.
		curWarshipGroupProfile.Clear();
		curWarshipGroupProfile = tempList;
		DelayShowItem();
	}
	/// <summary>
	/// Updates the count and capacity text, marks the entry animation unfinished, recycles, and
	/// starts the pool with one extra item for the remove entry, so 12 ships make 13 items.
	/// </summary>
	private void DelayShowItem()
	{
		if (pitNumText != null)
		{
			var curStr = DataCenter.Instance.GetConfigData<TranslationConfig>(11019170);
			curStr.SetText(pitNumText, curWarshipGroupProfile.Count + "/" + Singleton<UserManager>.Instance.SlotInfo.shipCap);
		}
		else
		{
			pitNumText.text = curWarshipGroupProfile.Count + "/" + Singleton<UserManager>.Instance.SlotInfo.shipCap;
		}

		isPlayEnd = false;
		RecycleFormationInfo();
		uiWarpContent.Init(curWarshipGroupProfile.Count + 1);
	}


	/// <summary>
	/// Redraws panel one from the guide team's saved ships. Pit states are stored first under the
	/// current index. The ships are then summed for fight capacity, the pits are emptied and
	/// refilled by PitNum, old countdowns stop and the cards are repainted.
	/// </summary>
	private void ShowCurrentFormationInfo()
	{
		if (curFormationState != EnumFormationState.SelectedFormationInfo)
		{
			return;
		}
		SetCurFormationPitStateInfo(curFormationIndex, formationCount, formationPitProfileDataDic, formationPitDataDic);
		curFormationIndex = controller.GuideTeamIndex;
		if (!formationDataDic.ContainsKey(curFormationIndex))
		{
			return;
		}
		curWarshipGroupProfile = GetCurFormationProfileList(curWarshipGroupProfile, formationDataDic, curFormationIndex);
		float curFightingValue = GetFightCapacity(curWarshipGroupProfile);
		//重置坑位中的船
		ResetPitNum(formationPitDataDic);
		// 设置坑位中的船
		SetPitNum(curWarshipGroupProfile, formationPitDataDic);

		UpdateTonnageFightCampacity(fightCapacityText, curFightingValue);
		ClearCoroutine(timeDownList);
		InitPanelItemObjData(panelOneItemObjDataDic, formationPitDataDic, false, openSprite, lockSprite, timeDownList);

	}

	public void ResetPitNum(Dictionary<int, FormationPitData> formationPitDataDic)
	{
		// All six pits are emptied, so ships no longer in the team do not stay on a card.
		for (int i = 1; i <= 6; i++)
		{
			formationPitDataDic[i].curPitState = 0;
			formationPitDataDic[i].shipProfile = null;
		}
	}

	/// <summary>
	/// 设置当前坑位中的船
	/// </summary>
	/// <param name="curWarshipGroupProfile"></param>
	/// <param name="formationPitDataDic"></param>
	public void SetPitNum(List<WarShipProfile> curWarshipGroupProfile, Dictionary<int, FormationPitData> formationPitDataDic)
	{
		// PitNum must be 1 to 6 or the lookup throws; when two ships share a PitNum, the later one
		// stays in the pit.
		for (int i = 0; i < curWarshipGroupProfile.Count; i++)
		{
			formationPitDataDic[curWarshipGroupProfile[i].PitNum].curPitState = 1;
			formationPitDataDic[curWarshipGroupProfile[i].PitNum].shipProfile = curWarshipGroupProfile[i];
		}
	}
	/// <summary>
	/// 统计编队战力
	/// </summary>
	/// <param name="curWarshipGroupProfile"></param>
	/// <returns></returns>
	public int GetFightCapacity(List<WarShipProfile> curWarshipGroupProfile)
	{
		// Sums the controller's per-ship fight capacity; an empty team gives 0.
		int total = 0;
		for (int i = 0; i < curWarshipGroupProfile.Count; i++)
		{
			total = total + controller.GetFightingCapacity(curWarshipGroupProfile[i].InstanceId);
		}
		return total;
	}

	/// <summary>
	/// 获取当前编队兵种集合
	/// </summary>
	/// <param name="curWarshipGroupProfile"></param>
	/// <param name="formationDataDic"></param>
	/// <param name="curFormationIndex"></param>
	/// <returns></returns>
	public List<WarShipProfile> GetCurFormationProfileList(List<WarShipProfile> curWarshipGroupProfile, Dictionary<int, FormationTeamData> formationDataDic, byte curFormationIndex)
	{
		// Clears and refills the list it is given and returns the same object; a null profile
		// leaves the list empty.
		curWarshipGroupProfile.Clear();
		if (formationDataDic[curFormationIndex].formationProfile != null)
		{
			var wsp = formationDataDic[curFormationIndex].formationProfile.WarshipGroup;
			for (int i = 0; i < wsp.Count; i++)
			{
				curWarshipGroupProfile.Add(wsp[i]);
			}
		}
		return curWarshipGroupProfile;
	}

	/// <summary>
	/// Every controller item and its remove object go to alpha 0 before the warp content recycles,
	/// so reused items stay hidden until they are filled or animated.
	/// </summary>
	private void RecycleFormationInfo()
	{
		for (int i = 1; i <= controller.formationItemDataDic.Count; i++)
		{
			controller.formationItemDataDic[i].canvasGroup.alpha = 0;
			controller.formationItemDataDic[i].removeObj.GetComponent<CanvasGroup>().alpha = 0;
		}
		uiWarpContent.Recycle();
	}

	/// <summary>
	/// Creates six pooled GuideTeamItem cards under parent, named "1" to "6"; those names are the
	/// slot numbers the click and drag handlers parse. Each card's parts are looked up once into a
	/// GuideItemObjData keyed by the same number.
	/// </summary>
	public Dictionary<int, GuideItemObjData> AddItemTopanelOneItemObjDataDic(Dictionary<int, GuideItemObjData> panelOneItemObjDataDic
		, Transform parent, List<RenderTexture> renderTetureList)
	{
		panelOneItemObjDataDic.Clear();
		for (int i = 1; i <= 6; i++)
		{
			GameObject formationItem = AssetManager.LoadGameObjectPooledSync("GuideTeamItem", true);
			var tran = formationItem.transform;
			tran.SetParent(parent, false);
			tran.name = i.ToString();
			GuideItemObjData controlData = new GuideItemObjData();
			controlData.itemObj = GetUIObject(tran, "kapai_button_item");
			controlData.starParent = GetUIObject(tran, "kapai_button_item/StarGroup");
			controlData.shipIconImg = GetUIObject(tran, "kapai_button_item/shipImg").GetComponent<Image>();
			controlData.iconTypeImg = GetUIObject(tran, "kapai_button_item/TypeImg").GetComponent<Image>();
			controlData.emptyAdd = GetUIObject(tran, "kapai_button_item/empty");
			controlData.fightText = GetUIObject(tran, "kapai_button_item/zhanli_bg/Text").GetComponent<Text>();
			controlData.nameText = GetUIObject(tran, "kapai_button_item/Name_bg/NameText").GetComponent<Text>();

			controlData.ExpeImg = GetUIObject(tran, "kapai_button_item/Expe/blood_mask").GetComponent<Image>();
			controlData.expeObj = GetUIObject(tran, "kapai_button_item/Expe");
			controlData.levelParent = GetUIObject(tran, "kapai_button_item/LevelText/");
			controlData.levelText = GetUIObject(controlData.levelParent.transform, "LevelText").GetComponent<Text>();
			controlData.lockObj = GetUIObject(tran, "kapai_button_item/LockImg");
			controlData.maskObj = GetUIObject(tran, "kapai_button_item/MaskImg");
			controlData.shadowImg = GetUIObject(tran, "kapai_button_item/ShadowImg").GetComponent<Image>();
			controlData.shipBGImg = GetUIObject(tran, "kapai_button_item/BG").GetComponent<Image>();
			controlData.Button = GetUIObject(tran, "kapai_button_item/Button");
			//舰长，队列标识
			controlData.laderObj = GetUIObject(tran, "kapai_button_item/LeaderImg");
			controlData.chooseBg1 = GetUIObject(tran, "kapai_button_item/zhenxing/01").GetComponent<Image>();
			controlData.chooseBg2 = GetUIObject(tran, "kapai_button_item/zhenxing/02").GetComponent<Image>();
			controlData.chooseIndex = GetUIObject(tran, "kapai_button_item/zhenxing/Text").GetComponent<Text>();
			controlData.graientScript = GetUIObject(tran, "kapai_button_item/BG").GetComponent<Image>();
			controlData.canvasGroup = controlData.itemObj.GetComponent<CanvasGroup>();
			controlData.enduranceObj = GetUIObject(tran, "kapai_button_item/NaiJiu");
			controlData.enduranceText1 = GetUIObject(controlData.enduranceObj.transform, "Text").GetComponent<Text>();
			controlData.enduranceMaskImg = GetUIObject(controlData.enduranceObj.transform, "blood").GetComponent<Image>();
			controlData.enduranceText2 = GetUIObject(controlData.enduranceObj.transform, "Text (1)").GetComponent<Text>();
			//对勾
			controlData.frameBG = GetUIObject(tran, "kapai_button_item/FrameBG");
			// Six stars, star1 to star6, matched by position to WarshipStar.
			for (int j = 1; j <= 6; j++)
			{
				controlData.starsList.Add(GetUIObject(controlData.starParent.transform, "star" + j));
			}
			controlData.add = GetUIObject(controlData.emptyAdd.transform, "add");
			controlData.lianjie = GetUIObject(controlData.emptyAdd.transform, "lianjie");
			controlData.lockImg = GetUIObject(controlData.emptyAdd.transform, "lock");
			panelOneItemObjDataDic.Add(i, controlData);
		}
		return panelOneItemObjDataDic;
	}
	/// <summary>
	/// Plays the picked ship's line on card 1 when its figure config has a non-zero arrayText.
	/// </summary>
	private void PlayAddShipVoice()
	{
		if (curSelectShip != null)
		{
			ShipFigureConfig shipFigure = DataCenter.Instance.GetConfigData<ShipFigureConfig>(curSelectShip.FigureID);
			if (panelOneItemObjDataDic[1] != null && shipFigure.arrayText != 0)
			{
				LineVoiceInfo lineCommandInfo = LineVoiceInfo.Instance.GetLineVoiceInfo(shipFigure.arrayText, panelOneItemObjDataDic[1].itemObj);

				Singleton<EventCenter>.Instance.SendEvent(EnumEventType.PlayVoiceLines, lineCommandInfo);
			}
		}
	}


	/// <summary>
	/// Unlocks pits by the level of the construction whose Type equals controller.GarrTid, or 0 if
	/// there is none. Pit i opens when that level is at least entry i - 1's itemid; if the entries
	/// were 1, 2, 4, 6, 8, 10, level 4 would open pits 1 to 3. Open pits show their ship or an add
	/// icon, closed ones show a lock, and isUnLockPit records which.
	/// </summary>
	public void InitPanelItemObjData(Dictionary<int, GuideItemObjData> panelOneItemObjDataDic, Dictionary<int, FormationPitData> formationPitDataDic
		, bool isBattleFormationUI, Sprite openSprite, Sprite lockSprite, List<IEnumerator> timeDownList)
	{
		MiscellaneousConfig miscellaneousConfig = DataCenter.Instance.GetConfigData<MiscellaneousConfig>(49);

		int level = 0;

		var constructionInfoList = Singleton<UserManager>.Instance.GetConstructionList();
		foreach (var item in constructionInfoList)
		{
			if (item.Type == controller.GarrTid)
			{
				level = item.Level;
				break;
			}

		}
		for (int i = 1; i <= panelOneItemObjDataDic.Count; i++)
		{
			GuideItemObjData itemObjData = panelOneItemObjDataDic[i];
			if (level >= miscellaneousConfig.itemList[i - 1].itemid)
			{
				if (formationPitDataDic[i].curPitState == 0)
				{
					ResetItemObjData(itemObjData, isBattleFormationUI);
					itemObjData.add.SetActive(true);
				}
				else if (formationPitDataDic[i].curPitState == 1)
				{
					InitFormationInfo(itemObjData, formationPitDataDic[i].shipProfile, isBattleFormationUI, openSprite, lockSprite, timeDownList);
				}
				itemObjData.isUnLockPit = true;
			}
			else
			{
				ResetItemObjData(itemObjData, isBattleFormationUI);
				itemObjData.lockImg.SetActive(true);
				itemObjData.isUnLockPit = false;
			}
		}
		SetLader();
	}

	/// <summary>
	/// Clears the texts and hides every ship part, leaving the empty frame with both the add and
	/// lock icons off; callers turn on the one they need.
	/// </summary>
	private void ResetItemObjData(GuideItemObjData data, bool isBattleFormationUI)
	{
		{
			TranslationConfig textConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019171);
			textConfig.SetText(data.nameText, string.Empty);
		}
		{
			TranslationConfig textConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019172);
			textConfig.SetText(data.levelText, string.Empty);
		}
		{
			TranslationConfig textConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019173);
			textConfig.SetText(data.fightText, string.Empty);
		}
		data.emptyAdd.SetActive(true);
		data.add.SetActive(false);
		data.lockImg.SetActive(false);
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
	}

	/// <summary>
	/// 拿到船的Prefeb渲染到对应的Texture上
	/// </summary>
	/// <param name="shipList"></param>
	/// <param name="renderTetureList"></param>
	public Dictionary<int, Transform> InstanteShipModel(List<WarShipProfile> shipList, Transform modelParent, Dictionary<int, Transform> loadShipModel, Camera shipModelCame, List<RenderTexture> renderTetureList, Vector3 shipModelPos, bool isRepair = false)
	{
		// Loads each ship's low model and records the instance in _loadObjDict for unloading. Each
		// model is keyed by list position + 1 when isRepair, else by PitNum, and placed hidden at
		// shipModelPos with a fixed 138.8° yaw. Add throws if two ships share a key.
		loadShipModel.Clear();
		for (int i = 0; i < shipList.Count; i++)
		{
			GameObject go = AssetManager.LoadGameObjectSync(shipList[i].ShipSkinLowModel);
			if (!_loadObjDict.ContainsKey(shipList[i].ShipSkinLowModel))
			{
				_loadObjDict[shipList[i].ShipSkinLowModel] = new List<GameObject>();
			}
			if (!_loadObjDict[shipList[i].ShipSkinLowModel].Contains(go))
			{
				_loadObjDict[shipList[i].ShipSkinLowModel].Add(go);
			}
			Transform shipTrans = go.transform;
			if (isRepair)
			{
				loadShipModel.Add(i + 1, shipTrans);
			}
			else
			{
				//战役中的数据应该根据Pos来存储
				loadShipModel.Add(shipList[i].PitNum, shipTrans);
			}
			shipTrans.SetParent(modelParent);
			shipTrans.localPosition = shipModelPos;
			shipTrans.localRotation = Quaternion.Euler(0, 138.8f, 0);
			if (isRepair)
			{
				loadShipModel[i + 1].gameObject.SetActive(false);
			}
			else
			{
				//战役中的
				loadShipModel[shipList[i].PitNum].gameObject.SetActive(false);
			}
		}
		return loadShipModel;
	}

	/// <summary>
	/// Renders one model at a time. The camera targets the ship's texture (the list position for
	/// isRepair, else PitNum - 1, so pit 3 uses ShipUITexture3), and the model shows for one 0.01 s
	/// wait, then hides. Afterwards the camera switches off and the models are destroyed.
	/// </summary>
	public IEnumerator GetShipRenderTexture(List<RenderTexture> renderTextureList, Dictionary<int, Transform> loadShipModel, List<WarShipProfile> shipList, List<RenderTexture> renderTetureList, Camera shipModelCame, bool isRepair = false)
	{
		shipModelCame.gameObject.SetActive(true);
		for (int i = 0; i < shipList.Count; i++)
		{
			if (isRepair)
			{
				if (loadShipModel.ContainsKey(i + 1))
				{
					loadShipModel[i + 1].gameObject.SetActive(true);
					shipModelCame.targetTexture = renderTetureList[i];
				}
			}
			else
			{
				if (loadShipModel.ContainsKey(shipList[i].PitNum))
				{
					loadShipModel[shipList[i].PitNum].gameObject.SetActive(true);
					shipModelCame.targetTexture = renderTetureList[shipList[i].PitNum - 1];
				}
			}
			yield return StaticCoroutine.WaitForSecond(0.01f);
			if (isRepair)
			{
				if (loadShipModel.ContainsKey(i + 1))
				{
					loadShipModel[i + 1].gameObject.SetActive(false);
				}
			}
			else
			{
				if (loadShipModel.ContainsKey(shipList[i].PitNum))
				{
					loadShipModel[shipList[i].PitNum].gameObject.SetActive(false);
				}
			}
		}
		shipModelCame.gameObject.SetActive(false);
		UnLoadShipModel(loadShipModel);
	}
	/// <summary>
	/// Destroys each model and empties the map. _loadObjDict still lists them, and OnUnLoad skips
	/// them as null.
	/// </summary>
	private void UnLoadShipModel(Dictionary<int, Transform> loadShipModel)
	{
		var iter = loadShipModel.GetEnumerator();
		while (iter.MoveNext())
		{
			var item = iter.Current;
			Transform t = item.Value;
			UnityEngine.Object.Destroy(t.gameObject);
		}
		iter.Dispose();
		loadShipModel.Clear();
	}
	/// <summary>
	/// Shows or hides the ten parts of a filled card together.
	/// </summary>
	private void SetItemObjState(GuideItemObjData data, bool isActive)
	{
		data.shipIconImg.gameObject.SetActive(isActive);
		data.shadowImg.gameObject.SetActive(isActive);
		data.iconTypeImg.gameObject.SetActive(isActive);
		data.shipBGImg.gameObject.SetActive(isActive);
		data.ExpeImg.transform.parent.gameObject.SetActive(isActive);
		data.lockObj.SetActive(isActive);
		data.starParent.SetActive(isActive);
		data.levelParent.SetActive(isActive);
		data.enduranceObj.SetActive(isActive);
		data.frameBG.SetActive(isActive);
	}

	/// <summary>
	/// Fills a card from the ship: images, name, level, leader mark for pit 1, stars, fight value,
	/// and the experience and endurance bars. It then sets a state and colour from the hull ratio
	/// and starts an energy countdown where needed.
	/// </summary>
	private void InitFormationInfo(GuideItemObjData data, WarShipProfile shipProfile, bool isBattleFormationUI, Sprite openSprite, Sprite lockSprite, List<IEnumerator> timeDownList)
	{
		ShipFigureConfig shipFigure = DataCenter.Instance.GetConfigData<ShipFigureConfig>(shipProfile.FigureID);
		SetItemObjState(data, true);
		data.emptyAdd.SetActive(false);
		Sprite mainImg = AssetManager.LoadSpriteSync(shipProfile.SkinIconMax);
		Vector2 mainSizeDetal = data.shipIconImg.GetComponent<RectTransform>().sizeDelta;
		data.shipIconImg.sprite = mainImg;
		data.shadowImg.sprite = mainImg;
		CommonFunction.GetShipTypeIconNameByType(data.iconTypeImg, shipProfile.Class);
		data.shipIconImg.SetNativeSize();
		data.shadowImg.SetNativeSize();
		data.iconTypeImg.SetNativeSize();
		data.shipIconImg.GetComponent<RectTransform>().sizeDelta = mainSizeDetal;
		data.shadowImg.GetComponent<RectTransform>().sizeDelta = mainSizeDetal;
		data.lockObj.SetActive(false);
		// The background is hidden while its sprite is chosen and shown again afterwards.
		data.shipBGImg.gameObject.SetActive(false);
		controller.GetShipBGSpriteNameByStarts(data.graientScript, shipProfile.WarshipStar);
		data.shipBGImg.gameObject.SetActive(true);
		{
			TranslationConfig textConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019174);
			textConfig.SetText(data.nameText, shipProfile.UnitName);
		}
		{
			TranslationConfig textConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019175);
			textConfig.SetText(data.levelText, shipProfile.Level.ToString());
		}
		if (shipProfile.PitNum == 1)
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
		RefreshInfo(data, shipProfile);
		{
			TranslationConfig textConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019176);
			textConfig.SetText(data.fightText, shipProfile.GetFightingCapacity().ToString());
		}
		// Experience fill within the current level, from a floor of GetThisLevelMaxExp(Level - 1)
		// to a top of CurrentMaxExp. A floor of 1000, a top of 1500 and current experience of 1200
		// give 200 / 500 = 0.4. A top of 0 leaves the fill at 0.
		uint curThisLevelExp = shipProfile.GetThisLevelMaxExp(shipProfile.Level - 1);
		float thisPartMaxExp = shipProfile.CurrentMaxExp;
		if(thisPartMaxExp != 0)
		{
			thisPartMaxExp = 1f * (shipProfile.CurrentExp - curThisLevelExp) / (thisPartMaxExp - curThisLevelExp);
		}
	
		data.ExpeImg.fillAmount = thisPartMaxExp;		
		// Hull ratio from 0 to 1, used for the endurance bar and the state checks below.
		float blood = 1f * shipProfile.CurrentHp / shipProfile.MaxHp;
		{
			TranslationConfig textConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019177);
			textConfig.SetText(data.enduranceText1, shipProfile.CurrentHp.ToString());
		}
		{
			TranslationConfig textConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11019178);
			textConfig.SetText(data.enduranceText2, "/" + shipProfile.MaxHp);
		}
		data.enduranceMaskImg.fillAmount = blood;
		// The config value is a percentage. A value of 30 makes 0.3 the line, so a ship with 250
		// of 1000 hp (0.25) is below it.
		bloodConfig = DataCenter.Instance.GetConfigData<ConstConfig>("ConstHumanLifeLine");
		data.SetState(shipProfile.CurrentSelfState, blood < bloodConfig.value * 0.01f, blood == 0f);
		// Repairing and expedition ships get no colour or countdown. Below the line, the hp text
		// turns red and a countdown starts unless hp is 0. Otherwise the text is green at full hp
		// and white below it, and a countdown starts. Each started countdown is added to
		// timeDownList so it can be stopped.
		if (shipProfile.CurrentSelfState == EnumOwnedShipState.Repairing)
		{
		}
		else if (shipProfile.CurrentSelfState == EnumOwnedShipState.Expedition)
		{
			//远征
			string voyageText = DataCenter.Instance.GetConfigData<TranslationConfig>(50160).text;
		}
		else if (blood < bloodConfig.value * 0.01f)
		{
			if (blood == 0f)
			{
			}
			else
			{
				IEnumerator downCoroutine = AutoTimeDown(shipProfile, data);
				Singleton<Manager.CoroutineManager>.Instance.StartCoroutine(downCoroutine);
				timeDownList.Add(downCoroutine);
			}
			data.enduranceText1.color = redColor;
		}
		else
		{
			if (blood == 1f)
			{
				data.enduranceText1.color = greenColor;
			}
			else
			{
				data.enduranceText1.color = Color.white;
			}
			IEnumerator downCoroutine = AutoTimeDown(shipProfile, data);
			Singleton<Manager.CoroutineManager>.Instance.StartCoroutine(downCoroutine);
			timeDownList.Add(downCoroutine);
		}
	}

	public void RefreshInfo(GuideItemObjData data, WarShipProfile shipProfile)
	{
	}


	/// <summary>
	/// Only a ship below MaxEnergy waits. It refreshes each second while EnergyRestoreTime stays
	/// above 0, then once more at the end.
	/// </summary>
	private IEnumerator AutoTimeDown(WarShipProfile shipProfile, GuideItemObjData data)
	{
		if (shipProfile.CurrentEnergy < shipProfile.MaxEnergy)
		{
			while (shipProfile.EnergyRestoreTime > 0)
			{
				RefreshInfo(data, shipProfile);
				yield return StaticCoroutine.WaitForSecond(1);
			}
		}
		RefreshInfo(data, shipProfile);
	}

	/// <summary>
	/// Pushes the current formation profile to ChooseFormationUI when formationDataDic has an entry
	/// for it.
	/// </summary>
	private void SetChooseFormation()
	{
		if (!formationDataDic.ContainsKey(curFormationIndex))
		{
			return;
		}
		UIBase<ChooseFormationUI>.Instance.SetChooseFormation(formationDataDic[curFormationIndex].formationProfile);
	}
	#endregion
}
