/*
 * Shows the illustrated-catalogue detail page for one warship config: name, nation, type, stars, a
 * Spine figure, a 3D model filmed by a camera into a RenderTexture, letter grades for ten
 * attributes, four skill slots and random voiced lines. OnLoad looks up the UI children into item
 * lists, hooks the drag and click listeners and builds the grade tables from ConstConfig entries.
 * OnVisible then fills every panel from warshipConfig, which must be set through CurShipConfig
 * before the page loads. A horizontal ScrollRect snaps to the nearest page after each drag,
 * animated in OnUpdate, which also hides the speech bubble once its voice time has passed. The
 * controller creates and deletes the ship model and supplies the camera; ReturnBtnClick and
 * OnUnLoad release them.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Game.Config;
using Game.Event;
using Game.UI;
using Spine.Unity;
using Summoner;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class IllustrateCharacterDetailUI : UIBase<IllustrateCharacterDetailUI>
{
	
	public override string ComponentName => "IllustrateCharacterDetailUI";

	protected override string ComponentPath => "IllustrateCharacterDetailUI";

	public override EnumUIType ComponentType { get { return EnumUIType.Camp; } }

	private IllustrateCharacterDetailController controller;

	/// <summary>
	/// Keeps the controller only if it is an IllustrateCharacterDetailController; any other type
	/// leaves the field null, and later calls such as RenderModelCamera or CreatShipMode go through
	/// it.
	/// </summary>
	public override void SetController(Controller c)
	{
		controller = c as IllustrateCharacterDetailController;
	}


	/// <summary>
	/// The ship being shown. It is read by GetAttrConst during OnLoad and by every fill method in
	/// OnVisible, and it is reassigned in ShowShipInfo.
	/// </summary>
	private WarshipConfig warshipConfig;
	public WarshipConfig CurShipConfig { set { warshipConfig = value; } }
	

	private Text shipTypeText;
	private Text shipNameText;
	private Text shipNationText; 
	private Text shipEnglistName;
	public Text desText;
	private Text painterText;
	private Text dubbingText;
	private Image qroleImg;
	private GameObject dialogObj;

	private Text dialogText;
	private GameObject shipModel;
	private Transform shipModelParent;
	private Camera tempModelCamera;
	private RenderTexture tempRt;
	/// <summary>
	/// Created on first read at 1024x1024 with a 16-bit depth buffer in ARGB32. ShowShipInfo binds
	/// it to both the model camera and the shipIcon RawImage, so the 3D model appears inside the
	/// UI. OnUnLoad destroys it.
	/// </summary>
	private RenderTexture Rt 
	{
		get
		{
			if (tempRt == null)
			{
				tempRt = new RenderTexture(1024, 1024, 16, RenderTextureFormat.ARGB32);
			}
			return tempRt;
		}
	}

	/// <summary>
	/// Fetched from the controller on first use and cached. Unity's overloaded null check also
	/// makes it fetch again after the camera object has been destroyed.
	/// </summary>
	private Camera ModelCamera
	{
		get
		{
			if (tempModelCamera == null)
			{
				tempModelCamera = controller.RenderModelCamera();
			}
			return tempModelCamera;
		}
	}

	private RawImage shipIcon;
	private string modelPath;

	private Dialog dialog;

	/// <summary>
	/// Lines that the portrait button picks from at random. GetRoleDialogInfo rebuilds it in place
	/// for the current ship.
	/// </summary>
	private List<Dialog> roleDialogList = new List<Dialog>();
	/// <summary>
	/// Time.time of the last portrait click. OnUpdate compares it with dialogInveralTime to decide
	/// when to hide the bubble.
	/// </summary>
	private float lastClickDialogTime;
	private float dialogInveralTime;

	/// <summary>
	/// Blocks a new line while a bubble is still showing. It is set false on click and true again
	/// when the bubble times out or the page becomes visible.
	/// </summary>
	private bool canClickDialog;

	/// <summary>
	/// Ship id that the dialog list was last built for, compared in GetRoleDialogData.
	/// </summary>
	private int lastId = -1;

	private string shipName = string.Empty;
	
	SkeletonAnimation skeletonAnim;

	private Image bgImg;
	private string bgPah;

	private ScrollRect scrollRect;
	private RectTransform rectTrans;
	/// <summary>
	/// Normalized scroll position at drag start. OnEndDrag uses it to measure how far and which way
	/// the user flicked.
	/// </summary>
	private float startDragHorizontal;
	private bool isDrag;

	/// <summary>
	/// Normalized horizontal positions of each page in the scroll content, built in OnLoad. Entry 0
	/// is the left edge, and OnEndDrag snaps to the closest entry.
	/// </summary>
	List<float> posList = new List<float>();
	List<GameObject> starsList = new List<GameObject>();
	List<AttributeItemInfo> attributeItemInfoList = new List<AttributeItemInfo>();
	List<ModuleItemData> moduleItemDataList = new List<ModuleItemData>();
	List<DOTweenAnimation> animationList = new List<DOTweenAnimation>();
	private List<WarshipConfig> shipConfigList = new List<WarshipConfig>();


	
	/// <summary>
	/// Set true once the snap animation in OnUpdate has finished, so the lerp stops running every
	/// frame.
	/// </summary>
	private bool stopMove;
	/// <summary>
	/// Elapsed seconds of the current snap, used directly as the Lerp factor.
	/// </summary>
	private float startTime;
	private float targethorizontal;

	/// <summary>
	/// Number of configs sharing the shown ship's type, from GetAttrConst. It is passed into
	/// GetGrade.
	/// </summary>
	private int maxShipCount;
	/// <summary>
	/// Background and text colors for unlocked and locked skill slots, assigned in OnLoad and
	/// applied in ShowModuleSkills.
	/// </summary>
	private Color titleLBGColor;
	private Color titltLockBGColor;
	private Color desBGColor;
	private Color desLockBGColor;
	private Color typefaceColor;
	private Color typefaceLockColor;
	private Image leftDot;
	private Image rightDot;
	private Color selectDotColor;
	List<IConfig> allShipConfig;

	/// <summary>
	/// Per-attribute sums over all same-type ships, in the same ten-slot order as the attribute UI.
	/// Filled by GetTotalAttr through AddAttr.
	/// </summary>
	List<float> totalAttrValueList = new List<float>();
	/// <summary>
	/// Six rank multipliers read from ConstConfig in S, A, B, C, D, E order. GetGrade indexes them
	/// from 0 to 5.
	/// </summary>
	List<float> attrPercentage = new List<float>();
	/// <summary>
	/// Reference value per attribute type, read from ConstConfig. GetGrade multiplies it by each
	/// rank multiplier to get that rank's threshold.
	/// </summary>
	Dictionary<EnumShipAttrType, float> attrAverageDic = new Dictionary<EnumShipAttrType, float>();

	/// <summary>
	/// Binds one of the ten attribute rows to its grade image. itemID runs from 1 to 10, matching
	/// the item names in the prefab.
	/// </summary>
	public class AttributeItemInfo
	{
		public int itemID;
		public Image gradeImg;
		
	}
	/// <summary>
	/// References into one skill slot. state01 holds the filled layout (coreStateObj) and state03
	/// the empty placeholder (unableLoadObj); ShowModuleSkills toggles the two.
	/// </summary>
	public class ModuleItemData
	{
		public Text skillName;
		public Text describe;
		public Image iconImg;
		public Text coldTimeText;
		public Text coldTimeTileText;
		public Image titleBG;
		public Image desBG;
		public GameObject coreModuleObj;
		public GameObject lockObj;
		public GameObject lockIcon;

		public GameObject coreStateObj;
		public GameObject unableLoadObj;
	}

	/// <summary>
	/// One selectable line: content is the displayed text and voice is the id handed to
	/// LineVoiceInfo and BattleLinesConfig.
	/// </summary>
	public struct Dialog
	{
		public string content;
		public int voice;
	}


	/// <summary>
	/// Figure config whose Spine asset is currently loaded. UnloadSpine frees its asset when the
	/// figure changes or the page closes.
	/// </summary>
	private ShipFigureConfig preFigure;

	private Color32 lockColor = new Color32(145,155,167,255);
	protected override void OnLoad()
	{
		
		// The UI lookups below rely on the prefab's exact child paths. Several of them are also
		// read once in OnLoad, before any ship data is shown.
		skeletonAnim = GetUIObject("renwu/spin_SkeletonRenderer").GetComponent<SkeletonAnimation>();

		shipModelParent = controller.GetShipDetailModelParent().transform;
		shipIcon = GetUIObject("chuan").GetComponent<RawImage>();
		dialogObj = GetUIObject("Voice");
		dialogText = GetUIObject(dialogObj.transform, "Text").GetComponent<Text>();
		bgImg = GetUIObject("Background_group/BigFrame_bg").GetComponent<Image>();
		bgPah = "jz_bg_";

		shipNameText = GetUIObject("TitleUp/Name").GetComponent<Text>();
		shipTypeText = GetUIObject("TitleUp/Type").GetComponent<Text>();

		Transform starsParent = GetUIObject("TitleUp/stars").transform;

		GetstarsList(starsParent);

		

		//下面面板
		Transform attParent = GetUIObject("Scroll View/Viewport/Content/HuaJalvelor01 (1)").transform;
		GetAttributeItemInfo(attParent);
		desText = GetUIObject(attParent, "DesText/Panel/Des").GetComponent<Text>();
		painterText = GetUIObject(attParent, "MakerInfo/NameHuaShi").GetComponent<Text>();
		dubbingText = GetUIObject(attParent, "MakerInfo/NameCV").GetComponent<Text>();
		qroleImg = GetUIObject(attParent, "MakerInfo/Qrole").GetComponent<Image>();

		//技能面板
		Transform skillParent = GetUIObject("Scroll View/Viewport/Content/HuaJalvelor02 (1)").transform;
		leftDot = GetUIObject("Scroll View/dot01").GetComponent<Image>();
		rightDot = GetUIObject("Scroll View/dot02").GetComponent<Image>();

		GetModuleItemData(skillParent);
		
		GameObject scrollObj = GetUIObject("Scroll View").gameObject;

		if (scrollObj == null)
		{
			UDebug.LogError("scroll view is null");
		}
		else
		{
			rectTrans = scrollObj.transform as RectTransform;
		}
		scrollRect = scrollObj.GetComponent<ScrollRect>();


		// dis is the distance the content can travel, and each page's normalized stop is i
		// viewport widths divided by it. For example, an 800-wide viewport with 1600-wide content
		// gives dis 800, so two children produce stops 0 and 1.
		float dis = scrollRect.content.rect.width - rectTrans.rect.width;
		
		posList.Add(0);

		for (int i = 1; i < scrollRect.content.transform.childCount; i++)
		{
			posList.Add(rectTrans.rect.width * i / dis);
		}

		EventTriggerListener.Get(scrollObj).onBeginDrag = OnBeginDrag;
		EventTriggerListener.Get(scrollObj).onEndDrag = OnEndDrag;

		EventTriggerListener.Get(GetUIObject("Title/BackBtn")).onClick = ReturnBtnClick;
		
		EventTriggerListener.Get(GetUIObject("renwu/Btn")).onClick = RoleDialogClick;
		EventTriggerListener.Get(GetUIObject("LeftBtn/zoom_but")).onClick = EnlargedRoleBtnClick;

		// GetAttrConst needs this list of every warship config, so the list must be assigned
		// first.
		allShipConfig = DataCenter.Instance.GetConfigList<WarshipConfig>();

		// Builds the rank multipliers, the per-attribute references and the same-type totals once
		// per load. ShowShipAttribute in OnVisible depends on these.
		GetAttrConst();



		titleLBGColor = new Color32(27,36,46,255);
		titltLockBGColor = new Color32(145,155,167,255);
		desBGColor = new Color32(39,48,61,255);
		desLockBGColor = new Color32(126,135,145,255);
		selectDotColor = new Color32(236,174,46,255);
		typefaceColor = new Color32(141,204,223,255);
		typefaceLockColor = new Color32(67,71,84,255);
		// An empty path forces ShowShipInfo to create the ship model the first time it runs.
		modelPath = string.Empty;

		shipNationText = GetUIObject("TitleUp/nation").GetComponent<Text>();
		shipEnglistName = GetUIObject("TitleUp/NameE").GetComponent<Text>();
	}

	protected override void OnVisible()
	{
		// Grades use tables that OnLoad built for the type of warshipConfig at load time.
		ShowShipAttribute(warshipConfig, attributeItemInfoList);
		ShowModuleSkills(warshipConfig);
		bgImg.sprite = AssetManager.LoadSpriteSync(bgPah + warshipConfig.star);
		SetDisplayUI(true);

		canClickDialog = true;

		// Reuses the cached lines when the id matches lastId, and otherwise rebuilds them for this
		// ship.
		roleDialogList = GetRoleDialogData(warshipConfig, lastId, roleDialogList);
		
		ShowShipInfo(warshipConfig, starsList);
		// Each time the page is shown it opens on the first page, with the left dot highlighted to
		// match.
		scrollRect.horizontalNormalizedPosition = 0;
		leftDot.color = new Color32(236,174,46,255);
		rightDot.color = Color.white;
	}

	/// <summary>
	/// Reads six rank multipliers named with an S to E suffix and ten per-attribute reference
	/// values named with a 0 to 9 suffix. If any rank entry is missing it logs and returns early,
	/// leaving the tables empty. It then gathers every config whose type equals warshipConfig.type,
	/// sums their attributes and records how many there are.
	/// </summary>
	void GetAttrConst()
	{
		attrPercentage.Clear();
		attrAverageDic.Clear();

		string constAttrStr = "ConstWarshipattrRank";

		var sConfig = DataCenter.Instance.GetConfigData<ConstConfig>(constAttrStr + "S");
		var aConfig = DataCenter.Instance.GetConfigData<ConstConfig>(constAttrStr + "A");
		var bConfig = DataCenter.Instance.GetConfigData<ConstConfig>(constAttrStr + "B");
		var cConfig = DataCenter.Instance.GetConfigData<ConstConfig>(constAttrStr + "C");
		var dConfig = DataCenter.Instance.GetConfigData<ConstConfig>(constAttrStr + "D");
		var eConfig = DataCenter.Instance.GetConfigData<ConstConfig>(constAttrStr + "E");
		if (sConfig == null || aConfig == null || bConfig == null || cConfig == null || dConfig == null || eConfig == null)
		{
			UDebug.Log("get att percentage is null");
			return;
		}
		attrPercentage.Add(sConfig.value);
		attrPercentage.Add(aConfig.value);
		attrPercentage.Add(bConfig.value);
		attrPercentage.Add(cConfig.value);
		attrPercentage.Add(dConfig.value);
		attrPercentage.Add(eConfig.value);

		string attrValueStr = "ConstIllustratedAttr";

		// The suffix numbers 0 to 9 follow the same attribute order that ShowShipAttribute uses
		// for the ten UI rows.
		attrAverageDic.Add(EnumShipAttrType.MaxHp, DataCenter.Instance.GetConfigData<ConstConfig>(attrValueStr + 0).value);
		attrAverageDic.Add(EnumShipAttrType.GunPower, DataCenter.Instance.GetConfigData<ConstConfig>(attrValueStr + 1).value);
		attrAverageDic.Add(EnumShipAttrType.AaPower, DataCenter.Instance.GetConfigData<ConstConfig>(attrValueStr + 2).value);
		attrAverageDic.Add(EnumShipAttrType.Armor, DataCenter.Instance.GetConfigData<ConstConfig>(attrValueStr + 3).value);
		attrAverageDic.Add(EnumShipAttrType.MaxSpeed, DataCenter.Instance.GetConfigData<ConstConfig>(attrValueStr + 4).value);
		attrAverageDic.Add(EnumShipAttrType.Dodge, DataCenter.Instance.GetConfigData<ConstConfig>(attrValueStr + 5).value);
		attrAverageDic.Add(EnumShipAttrType.TorpedoPower, DataCenter.Instance.GetConfigData<ConstConfig>(attrValueStr + 6).value);
		attrAverageDic.Add(EnumShipAttrType.Hit, DataCenter.Instance.GetConfigData<ConstConfig>(attrValueStr + 7).value);
		attrAverageDic.Add(EnumShipAttrType.TorpedoArmor, DataCenter.Instance.GetConfigData<ConstConfig>(attrValueStr + 8).value);
		attrAverageDic.Add(EnumShipAttrType.Range, DataCenter.Instance.GetConfigData<ConstConfig>(attrValueStr + 9).value);

		// The list is cleared before refilling, so calling this again does not duplicate ships.
		sameTypeShipList.Clear();

		totalAttrValueList.Clear();
		for (int i = 0; i < allShipConfig.Count; i++)
		{
			var shipConfig = allShipConfig[i] as WarshipConfig;

			if (warshipConfig.type != shipConfig.type) continue;

			sameTypeShipList.Add(shipConfig);

		}

		GetTotalAttr(sameTypeShipList);
		maxShipCount = sameTypeShipList.Count;
	}


	/// <summary>
	/// Reapplies the first skill Spine path and mvpFigure of the current ship's figure config to
	/// the portrait skeleton.
	/// </summary>
	void OnSetSpineAnimState(GameEvent obj)
	{
		var spine = DataCenter.Instance.GetConfigData<ShipFigureConfig>(warshipConfig.figureId);
		Util.ChangeSkillSpineAni(skeletonAnim, spine.SkillPathList[0], spine.mvpFigure);
	}

	protected override void OnDisVisible()
	{
		
	}

	/// <summary>
	/// Clears every cached list so a later OnLoad rebuilds them from scratch. It deletes the ship
	/// model through the controller and detaches the RenderTexture from the camera before
	/// destroying it.
	/// </summary>
	protected override void OnUnLoad()
	{
		UnloadSpine();
		attributeItemInfoList.Clear();
		starsList.Clear();
		moduleItemDataList.Clear();
		roleDialogList.Clear();

		sameTypeShipList.Clear();

		controller.DeleteShipMode(warshipConfig, shipModel, shipName);
		posList.Clear();
		animationList.Clear();
		totalAttrValueList.Clear();
		attrPercentage.Clear();
		attrAverageDic.Clear();

		if (ModelCamera)
		{
			ModelCamera.targetTexture = null;
		}
		if (tempRt)
		{
			GameObject.Destroy(tempRt);
		}
		
	}

	protected override void OnUpdate()
	{
		// Hides the bubble and allows another click once the line's duration has elapsed. The
		// activeSelf check makes this run only once per shown line.
		if ((Time.time - lastClickDialogTime > dialogInveralTime) && dialogObj.activeSelf)
		{
			canClickDialog = true;
			dialogObj.SetActive(false);
		}

		// Eases toward targethorizontal while no drag is active. Lerp clamps its factor at 1, so
		// after one second the position equals the target and the animation stops.
		if (!isDrag && !stopMove)
		{
			startTime += Time.deltaTime;
			scrollRect.horizontalNormalizedPosition = Mathf.Lerp(scrollRect.horizontalNormalizedPosition, targethorizontal, startTime);
			if (startTime >= 1)
			{
				stopMove = true;
			}
		}
	}

	void OnBeginDrag(PointerEventData data)
	{
		isDrag = true;
		startDragHorizontal = scrollRect.horizontalNormalizedPosition;
	}

	/// <summary>
	/// Extends the drag by ten times its own distance, so a short flick still reaches the next
	/// page. The result is clamped to the 0 to 1 range and snapped to the nearest posList stop. For
	/// example, starting at 0 and ending at 0.05 gives 0.05 + 0.5 = 0.55, which is nearer to 1 than
	/// to 0 with stops [0, 1]. It then starts the OnUpdate animation and highlights the matching
	/// dot.
	/// </summary>
	void OnEndDrag(PointerEventData data)
	{
		float endDragHorizontal = scrollRect.horizontalNormalizedPosition;
		endDragHorizontal = endDragHorizontal + (endDragHorizontal - startDragHorizontal) * 10;
		endDragHorizontal = endDragHorizontal < 1 ? endDragHorizontal : 1;
		endDragHorizontal = endDragHorizontal > 0 ? endDragHorizontal : 0;

		int index = 0;
		var temo = Mathf.Abs(posList[index] - endDragHorizontal);
		// Linear search for the smallest distance. When two stops are equally close, the lower
		// index wins because the comparison is strict.
		for (int i = 1; i < posList.Count; i++)
		{
			float value = Mathf.Abs(posList[i] - endDragHorizontal);
			if (value < temo)
			{
				index = i;
				temo = value;
			}
		}

		targethorizontal = posList[index];

		isDrag = false;

		startTime = 0;
		stopMove = false;

		if (index == 0)
		{
			leftDot.color = selectDotColor;
			rightDot.color = Color.white;
		}
		else
		{
			leftDot.color = Color.white;
			rightDot.color = selectDotColor;
		}
	}

	/// <summary>
	/// Opens the enlarged viewer and hands it the current model and camera object.
	/// </summary>
	void EnlargedRoleBtnClick(PointerEventData data)
	{
		CharacterDetailsViewUI.Instance.ShowUI(warshipConfig, shipModel, ModelCamera.gameObject, true);
	}

	/// <summary>
	/// Shows a random line in the bubble and sends a PlayVoiceLines event. The bubble stays for the
	/// voice config's time, or 6 seconds if no BattleLinesConfig exists for that voice id; OnUpdate
	/// hides it afterwards.
	/// </summary>
	void RoleDialogClick(PointerEventData data)
	{
		if (!canClickDialog) return;

		if (roleDialogList.Count == 0) return;

		canClickDialog = false;
		dialogObj.SetActive(true);

		// The int overload of Random.Range excludes its upper bound, so index always lands inside
		// the list.
		int index = UnityEngine.Random.Range(0, roleDialogList.Count);
		dialogText.text = roleDialogList[index].content;

		var voiceConfig = DataCenter.Instance.GetConfigData<BattleLinesConfig>(roleDialogList[index].voice);

		//播放语音
		var info = LineVoiceInfo.Instance.GetLineVoiceInfo(roleDialogList[index].voice,dialogObj);
		Singleton<EventCenter>.Instance.SendEvent(EnumEventType.PlayVoiceLines, info);

		lastClickDialogTime = Time.time;
		if (voiceConfig == null)
		{
			
			dialogInveralTime = 6;
		}
		else
		{
			dialogInveralTime = voiceConfig.time;
		}
		
	}

	/// <summary>
	/// Turns off the model camera and clears modelPath so the next visit recreates the model. It
	/// plays the tweens backwards, frees the Spine asset and the model, then navigates back.
	/// </summary>
	void ReturnBtnClick(PointerEventData data)
	{
		ModelCamera.gameObject.SetActive(false);
		modelPath = string.Empty;
		SetDisplayUI(false);

		UnloadSpine();

		controller.DeleteShipMode(warshipConfig, shipModel, shipName);
		UIManager.Instance.Backward(true);
	}

	//lock技能的tips
	void ShowTipsForSkillLock(PointerEventData data)
	{
		var config = DataCenter.Instance.GetConfigData<TranslationConfig>(70234);
		if (config != null)
		{
			ShowTipsUI.Instance.ShowTips(config.text);
		}
	}

	/// <summary>
	/// Caches the two DOTweenAnimations on first call. true plays them forward to slide the panels
	/// in; false hides the bubble and plays them backwards.
	/// </summary>
	public void SetDisplayUI(bool isDisplay)
	{
		if (animationList.Count == 0)
		{
			animationList.Add(GetUIObject("TitleUp").GetComponent<DOTweenAnimation>());
			animationList.Add(GetUIObject("Scroll View").GetComponent<DOTweenAnimation>());
		}

		if (isDisplay)
		{
			for (int i = 0; i < animationList.Count; i++)
			{
				animationList[i].DOPlayForward();
			}
		}
		else
		{
			dialogObj.SetActive(false);
			for (int i = 0; i < animationList.Count; i++)
			{
				animationList[i].DOPlayBackwards();
			}
		}
	}

	/// <summary>
	/// Fills the four skill slots. When the player owns the ship and the controller returns its
	/// same-type max-experience profile, the profile's real skill levels, CDs and active flags are
	/// used. Otherwise the config's skills are shown at level 1. Slots beyond the skill count, and
	/// every slot when there are no skills, show the empty placeholder.
	/// </summary>
	void ShowModuleSkills(WarshipConfig shipConfig)
	{
		bool isOwn = controller.IsOwnShip(shipConfig.id);
		WarShipProfile curSameTypMaxExpShip = controller.InAllShipMaxExpeShip(shipConfig.id);

		var unlockConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(78950);
		var skillExConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(74137);
		var skillConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(78012);
		var descConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(78015);




		if (isOwn && curSameTypMaxExpShip != null)
		{		
			var tempSkillList = curSameTypMaxExpShip.SkillList;
			if (tempSkillList.Count > 0)
			{
				for (int i = 0; i < moduleItemDataList.Count; i++)
				{
					var itemData = moduleItemDataList[i];
					if (i < tempSkillList.Count)
					{
						var skill = tempSkillList[i];

						itemData.iconImg.sprite = AssetManager.FetchSpriteSync("SkillIcon", skill.Icon);
	
						// Level 0 is shown as level 1 with no cooldown, and its description is
						// also built at level 1.
						if (skill.Level == 0)
						{
							if (unlockConfig != null)
							{
								unlockConfig.SetText(itemData.coldTimeText, "--");
							}
							if (skillConfig != null && skillExConfig != null)
							{
								skillConfig.SetText(itemData.skillName,skill.Name + skillExConfig.text + 1);
							}

						}
						else
						{

							if (skillConfig != null && skillExConfig != null)
							{
								skillConfig.SetText(itemData.skillName, skill.Name + skillExConfig.text + skill.Level);
							}
							

							// A cooldown of 0 is shown as "--" instead of the number.
							if (skill.CD == 0)
							{
								if (unlockConfig != null)
								{
									unlockConfig.SetText(itemData.coldTimeText, "--");
								}

							}
							else
							{
								if (unlockConfig != null)
								{
									unlockConfig.SetText(itemData.coldTimeText,skill.CD.ToString());
								}
								
							}
						}

						SkillConfig skillcfg = DataCenter.Instance.GetConfigData<SkillConfig>(skill.SkillID);
						int level = 0;
						if (skill.Level == 0)
						{
							level = 1;
						}
						else
						{
							level = skill.Level;
						}
						if (descConfig != null)
						{
							var des = GetSkillDes(skillcfg, level) + GetSubSkillDes(skillcfg, level) + controller.GetTiggerDes(skillcfg, level)
								+ GetSkillBuffDes(skillcfg, level);
							descConfig.SetText(itemData.describe, des);
						}
						
						itemData.unableLoadObj.SetActive(false);
						itemData.coreStateObj.SetActive(true);
						//先默认设置为已解锁状态
						itemData.desBG.color = desBGColor;
						itemData.titleBG.color = titleLBGColor;
						itemData.skillName.color = typefaceColor;
						itemData.coldTimeText.color = typefaceColor;
						itemData.describe.color = typefaceColor;
						itemData.coldTimeTileText.color = typefaceColor;

						// Active skills show the core badge. An inactive skill greys out and gets
						// a clickable lock only at level 0; inactive skills with a level just hide
						// the badge and the lock.
						if (tempSkillList[i].IsActive)
						{
							itemData.coreModuleObj.SetActive(true);
							itemData.lockObj.SetActive(false);
							// The click handler is replaced, not added to, so reused slots never
							// stack handlers or keep a stale lock tip.
							PointerEventTrigger.Get(itemData.lockIcon).onClick = null;

						}
						else
						{
							itemData.coreModuleObj.SetActive(false);
							if (skill.Level == 0)
							{
								itemData.desBG.color = desLockBGColor;
								itemData.titleBG.color = titltLockBGColor;
								itemData.skillName.color = typefaceLockColor;
								itemData.coldTimeText.color = typefaceLockColor;
								itemData.coldTimeTileText.color = typefaceLockColor;
								itemData.describe.color = typefaceLockColor;
								


								itemData.lockObj.SetActive(true);
								PointerEventTrigger.Get(itemData.lockIcon).onClick = ShowTipsForSkillLock;

							}
							else
							{
								itemData.lockObj.SetActive(false);
								PointerEventTrigger.Get(itemData.lockIcon).onClick = null;
							}
						}

					}
					else
					{
						itemData.coreStateObj.SetActive(false);
						itemData.unableLoadObj.SetActive(true);
					}

				}
			}
			else
			{
				for (int i = 0; i < moduleItemDataList.Count; i++)
				{
					moduleItemDataList[i].coreStateObj.SetActive(false);
					moduleItemDataList[i].unableLoadObj.SetActive(true);
				}
			}
			

		}
		else
		{	
			var tempSkillList = shipConfig.SkillList;
			if (tempSkillList.Count > 0)
			{
				for (int i = 0; i < moduleItemDataList.Count; i++)
				{
					var itemData = moduleItemDataList[i];
					if (i < tempSkillList.Count)
					{
						var shipSkill = tempSkillList[i];
						itemData.iconImg.sprite = AssetManager.FetchSpriteSync("SkillIcon", shipSkill.skillIcon);

						if (skillConfig != null && skillExConfig != null)
						{
							skillConfig.SetText(itemData.skillName, shipSkill.Name + skillExConfig.text + 1);
						}

						

						// CD and description are taken at level 1, since no player progress exists
						// on this path.
						if (shipSkill.GetCD(1) == 0)
						{
							if (unlockConfig != null)
							{
								unlockConfig.SetText(itemData.coldTimeText, "--");
							}
						}
						else
						{	
							if (unlockConfig != null)
							{
								unlockConfig.SetText(itemData.coldTimeText, shipSkill.GetCD(1).ToString());
							}
						}

						if (descConfig != null)
						{
							var des = GetSkillDes(shipSkill, 1) + GetSubSkillDes(shipSkill, 1) + controller.GetTiggerDes(shipSkill, 1)
								+ GetSkillBuffDes(shipSkill, 1);
							descConfig.SetText(itemData.describe, des);
						}
						
						

						itemData.unableLoadObj.SetActive(false);
						itemData.coreStateObj.SetActive(true);
						//先默认设置为已解锁状态
						
						itemData.skillName.color = typefaceColor;
						itemData.coldTimeText.color = typefaceColor;
						itemData.coldTimeTileText.color = typefaceColor;
						itemData.describe.color = typefaceColor;

						// On this path an inactive skill is always drawn as locked with a lock
						// tip, whatever its level.
						if (tempSkillList[i].isActive)
						{
							itemData.desBG.color = desBGColor;
							itemData.titleBG.color = titleLBGColor;
							
							itemData.lockObj.SetActive(false);
							itemData.coreModuleObj.SetActive(true);
							PointerEventTrigger.Get(itemData.lockIcon).onClick = null;
						}
						
						else
						{
							itemData.desBG.color = desLockBGColor;
							itemData.titleBG.color = titltLockBGColor;
						    itemData.skillName.color = typefaceLockColor;
						    itemData.coldTimeText.color = typefaceLockColor;
						    itemData.coldTimeTileText.color = typefaceLockColor;
						    itemData.describe.color = typefaceLockColor;
							
							itemData.lockObj.SetActive(true);
							itemData.coreModuleObj.SetActive(false);
							PointerEventTrigger.Get(itemData.lockIcon).onClick = ShowTipsForSkillLock;
						}

					}
					else
					{
						itemData.coreStateObj.SetActive(false);
						itemData.unableLoadObj.SetActive(true);
					}

				}
			}
			else
			{
				for (int i = 0; i < moduleItemDataList.Count; i++)
				{
					moduleItemDataList[i].coreStateObj.SetActive(false);
					moduleItemDataList[i].unableLoadObj.SetActive(true);
				}
			}
			
		}
		
	}

	/// <summary>
	/// Formats DesFormate with two arguments: the absolute skill value and that value times 100.
	/// For example, a value of -0.15 yields 0.15 and 15, which lets the format show either a plain
	/// number or a percent.
	/// </summary>
	string GetSkillDes(SkillConfig skillConfig, int level)
	{
		string des = string.Empty;
		float value = Mathf.Abs((float)skillConfig.GetSkillValue(level));
		des = string.Format(skillConfig.DesFormate, value, value * 100);
		return des;
	}
	
	/// <summary>
	/// Joins, in array order, the formatted descriptions of each sub-skill at the same level. A
	/// null SubSkills array gives an empty string.
	/// </summary>
	public string GetSubSkillDes(SkillConfig config,int level)
	{
		string res=string.Empty;
		for (int i = 0; config.SubSkills != null && i < config.SubSkills.Length; i++)
		{
			if(config.SubSkills==null || config.SubSkills.Length==0)
			{ 
				continue;
			}

			res += GetSkillDes(config.SubSkills[i], level);
		}
		
		return res;
	}

	/**
	 * 技能Buff描述
	 * **/
	public string GetSkillBuffDes(SkillConfig skillConfig,int level)
	{
		// Concatenates each non-null buff's Def formatted with the absolute value, the value times
		// 100 and the buff duration at this level.
		string res=string.Empty;
		for (int i = 0; i < skillConfig.BuffList.Count; i++)
		{
			var buff = skillConfig.BuffList[i];
			if(buff==null)
			{ 
				continue;
			}

			var value = Mathf.Abs(buff.GetBuffValue(level));
			string des = string.Format(buff.Def,value,value * 100,buff.GetBuffTime(level));
			res += des;
		}
		
		return res;
	}

	/// <summary>
	/// Looks up the attribute config by attrId and grades ten values into the ten rows. Gun, AA and
	/// torpedo rows add their paired aircraft stat before grading, matching the totals built in
	/// GetTotalAttr.
	/// </summary>
	void ShowShipAttribute(WarshipConfig curShipProfile, List<AttributeItemInfo> attributeItemInfoList)
	{
		WarshipAttrConfig attrCfg = DataCenter.Instance.GetConfigData<WarshipAttrConfig>((int)curShipProfile.attrId);


		ShowShipAttInfoNew(attributeItemInfoList[0],GetGrade(EnumShipAttrType.MaxHp, maxShipCount, attrCfg.maxHp));
		ShowShipAttInfoNew(attributeItemInfoList[1],GetGrade(EnumShipAttrType.GunPower, maxShipCount, attrCfg.gunEfficiency + attrCfg.bomberEfficiency));
		ShowShipAttInfoNew(attributeItemInfoList[2],GetGrade(EnumShipAttrType.AaPower, maxShipCount, attrCfg.aaEfficiency + attrCfg.fighterEfficiency));
		ShowShipAttInfoNew(attributeItemInfoList[3],GetGrade(EnumShipAttrType.Armor, maxShipCount, attrCfg.armor));
		ShowShipAttInfoNew(attributeItemInfoList[4],GetGrade(EnumShipAttrType.MaxSpeed, maxShipCount, attrCfg.maxSpeed));
		ShowShipAttInfoNew(attributeItemInfoList[5],GetGrade(EnumShipAttrType.Dodge, maxShipCount, attrCfg.dodge));
		ShowShipAttInfoNew(attributeItemInfoList[6],GetGrade(EnumShipAttrType.TorpedoPower, maxShipCount, attrCfg.torpedoEfficiency + attrCfg.torpedoPlaneEfficiency));
		ShowShipAttInfoNew(attributeItemInfoList[7],GetGrade(EnumShipAttrType.Hit, maxShipCount, attrCfg.hit));
		ShowShipAttInfoNew(attributeItemInfoList[8],GetGrade(EnumShipAttrType.TorpedoArmor, maxShipCount, attrCfg.torpedoArmor));
		ShowShipAttInfoNew(attributeItemInfoList[9],GetGrade(EnumShipAttrType.Range, maxShipCount, attrCfg.range));
	}

	/// <summary>
	/// Compares curValue with the attribute's reference value multiplied by each rank multiplier,
	/// from S down to E, and returns the first rank exceeded. An attribute missing from the
	/// dictionary returns F. For example, with a reference of 100 and multipliers 1.5, 1.2, 1.0,
	/// 0.8, 0.6, 0.4, a value of 110 is not above 120 but is above 100, so it gets B. Only the D
	/// rank test uses &gt;=, so a value equal to its threshold still earns D.
	/// </summary>
	string GetGrade(EnumShipAttrType index, int maxShipCount, float curValue)
	{
		float allshipvalue = 0;


		if (!attrAverageDic.TryGetValue(index, out allshipvalue))
		{
			UDebug.LogError("get attr value fail  " + index);
			return "F";
		}
		
		if (curValue > allshipvalue * attrPercentage[0])
		{
			return "S";
		}
		if (curValue > allshipvalue * attrPercentage[1])
		{
			return "A";
		}
		if (curValue > allshipvalue * attrPercentage[2])
		{
			return "B";
		}
		if (curValue > allshipvalue * attrPercentage[3])
		{
			return "C";
		}
		if (curValue >= allshipvalue * attrPercentage[4])
		{
			return "D";
		}
		if (curValue > allshipvalue * attrPercentage[5])
		{
			return "E";
		}
		return "F";
	}

	/// <summary>
	/// For each same-type ship with an attribute config, adds its ten values to the running totals.
	/// Ships with no config are skipped.
	/// </summary>
	void GetTotalAttr(List<WarshipConfig> allShipConfig)
	{
		for (int i = 0; i < allShipConfig.Count; i++)
		{
			var shipConfig = allShipConfig[i];
			WarshipAttrConfig attrCfg = shipConfig.Attribute;
			if(attrCfg==null)
			{ 
				continue;
			}

			
			AddAttr(0,attrCfg.maxHp);
			AddAttr(1,attrCfg.gunEfficiency + attrCfg.bomberEfficiency);
			AddAttr(2,attrCfg.aaEfficiency + attrCfg.fighterEfficiency);
			AddAttr(3,attrCfg.armor);
			AddAttr(4,attrCfg.maxSpeed);
			AddAttr(5,attrCfg.dodge);
			AddAttr(6,attrCfg.torpedoEfficiency + attrCfg.torpedoPlaneEfficiency);
			AddAttr(7,attrCfg.hit);
			AddAttr(8,attrCfg.torpedoArmor);
			AddAttr(9,attrCfg.range);
		}
        		
	}

	/// <summary>
	/// Adds addValue to slot index of totalAttrValueList, or appends it when the list is still too
	/// short. Appending lands in the right slot only because GetTotalAttr calls indices 0 to 9 in
	/// order. On the first ship each call appends, and later ships add to the existing slots.
	/// </summary>
	public void AddAttr(int index,float addValue)
	{
		switch (index)
		{
			case 0:
				if (totalAttrValueList.Count > 0)
				{
					float value = totalAttrValueList[0] + addValue;
					totalAttrValueList[0] = value;
				}
				else
				{
					totalAttrValueList.Add(addValue);
				}

				break;
				
			case 1:
				if (totalAttrValueList.Count > 1)
				{
					float value = totalAttrValueList[1] + addValue;
					totalAttrValueList[1] = value;
				}
				else
				{
					totalAttrValueList.Add(addValue);
				}
				break;
			case 2:
				if (totalAttrValueList.Count > 2)
				{
					float value = totalAttrValueList[2] + addValue;
					totalAttrValueList[2] = value;
				}
				else
				{
					totalAttrValueList.Add(addValue);
				}

				break;
			case 3:
				if (totalAttrValueList.Count > 3)
				{
					float value = totalAttrValueList[3] + addValue;
					totalAttrValueList[3] = value;
				}
				else
				{
					totalAttrValueList.Add(addValue);
				}

				break;
			case 4:
				if (totalAttrValueList.Count > 4)
				{
					float value = totalAttrValueList[4] + addValue;
					totalAttrValueList[4] = value;
				}
				else
				{
					totalAttrValueList.Add(addValue);
				}

				break;

			case 5:
				if (totalAttrValueList.Count > 5)
				{
					float value = totalAttrValueList[5] + addValue;
					totalAttrValueList[5] = value;
				}
				else
				{
					totalAttrValueList.Add(addValue);
				}

				break;
			case 6:
				if (totalAttrValueList.Count > 6)
				{
					float value = totalAttrValueList[6] + addValue;
					totalAttrValueList[6] = value;
				}
				else
				{
					totalAttrValueList.Add(addValue);
				}

				break;
			case 7:
				if (totalAttrValueList.Count > 7)
				{
					float value = totalAttrValueList[7] + addValue;
					totalAttrValueList[7] = value;
				}
				else
				{
					totalAttrValueList.Add(addValue);
				}

				break;
			case 8:
				if (totalAttrValueList.Count > 8)
				{
					float value = totalAttrValueList[8] + addValue;
					totalAttrValueList[8] = value;
				}
				else
				{
					totalAttrValueList.Add(addValue);
				}

				break;
			case 9:
				if (totalAttrValueList.Count > 9)
				{
					float value = totalAttrValueList[9] + addValue;
					totalAttrValueList[9] = value;
				}
				else
				{
					totalAttrValueList.Add(addValue);
				}

				break;

		}
	}

	void ShowShipAttInfoNew(AttributeItemInfo itemInfo, string gradeValue)
	{	
		// The grade letter picks the sprite named collection_ followed by the letter from the
		// characterDetial atlas.
		itemInfo.gradeImg.sprite = AssetManager.FetchSpriteSync("characterDetial", "collection_" + gradeValue);
	}

	/// <summary>
	/// Rebuilds the dialog list only when the ship id differs from lastId. Otherwise it returns the
	/// list it was given unchanged.
	/// </summary>
	List<Dialog> GetRoleDialogData(WarshipConfig shipProfile, int lastId, List<Dialog> roleDialogList)
	{
		if (lastId != shipProfile.id)
		{
			roleDialogList = GetRoleDialogInfo(shipProfile.id, roleDialogList);
			lastId = shipProfile.id;
		}

		return roleDialogList;
	}

	/// <summary>
	/// Clears the given list and refills it in place with every SecretaryConfig of type 1 for this
	/// ship, pairing its text with its speech id. The reused dialog field is a struct, so each Add
	/// stores a separate value.
	/// </summary>
	public List<Dialog> GetRoleDialogInfo(int shipId, List<Dialog> tempDialogList)
	{
		tempDialogList.Clear();

		List<IConfig> configList = DataCenter.Instance.GetConfigList<SecretaryConfig>();
		for (int i = 0; i < configList.Count; i++)
		{
			var secretaryConfig = configList[i] as SecretaryConfig;
			if (secretaryConfig.type == 1 && secretaryConfig.shipId == shipId)
			{
				SecretaryTextConfig content = DataCenter.Instance.GetConfigData<SecretaryTextConfig>(secretaryConfig.text);
				dialog.content = content.text;
				dialog.voice = secretaryConfig.speech;
				tempDialogList.Add(dialog);
			}
		}

		return tempDialogList;
	}

	/// <summary>
	/// Fills the header, portrait, model view, maker credits, stars and description for
	/// shipProfile, and makes it the current warshipConfig. The Spine asset is released only when
	/// the figure config changes. The 3D model is recreated only when modelMax differs from the
	/// last path.
	/// </summary>
	void ShowShipInfo(WarshipConfig shipProfile, List<GameObject> starsList)
	{
		warshipConfig = shipProfile;

		var nation = DataCenter.Instance.GetConfigData<TranslationConfig>(shipProfile.nationality);
		// English names are stored as translation entries at 200000 plus the ship id.
		var englishName = DataCenter.Instance.GetConfigData<TranslationConfig>(200000 + shipProfile.id);

		var sNation = DataCenter.Instance.GetConfigData<TranslationConfig>(78008);
		var sEnglishName = DataCenter.Instance.GetConfigData<TranslationConfig>(78007);

		if (sNation != null)
		{
			sNation.SetText(shipEnglistName, englishName.text);
		}
		
		if (sEnglishName != null)
		{
			sEnglishName.SetText(shipNationText, nation.text);
		}

		var c = DataCenter.Instance.GetConfigData<TranslationConfig>(78006);

		if (c != null)
		{
			c.SetText(shipNameText, shipProfile.name);
		}

		controller.GetShipTypeText((ShipType)shipProfile.type, shipTypeText);

		ShipFigureConfig profile = DataCenter.Instance.GetConfigData<ShipFigureConfig>(shipProfile.figureId);

		if (preFigure != profile)
		{
			UnloadSpine();
			preFigure = profile;
		}
		
		Util.ChangeSkillSpineAni(skeletonAnim, profile.SkillPathList[0], profile.mvpFigure);
		// Clearing AnimationName after swapping the skeleton data leaves no animation set on the
		// portrait.
		skeletonAnim.AnimationName = null;

		// shipName keeps the model path so DeleteShipMode can later remove the same model. It is
		// updated only when creation succeeds.
		if (modelPath != profile.modelMax)
		{
			shipModel = controller.CreatShipMode(warshipConfig, shipModelParent, profile.modelMax);
			if (shipModel != null)
			{
				shipName = profile.modelMax;
				shipModel.transform.localRotation = Quaternion.identity;
			}
			modelPath = profile.modelMax;
		}

		ModelCamera.gameObject.SetActive(true);
		shipIcon.GetComponent<RawImage>().texture = Rt;
		ModelCamera.targetTexture = Rt;

		var desingnerNameC = DataCenter.Instance.GetConfigData<TranslationConfig>(78010);
		var cvC = DataCenter.Instance.GetConfigData<TranslationConfig>(78011);

		if (desingnerNameC != null)
		{
			desingnerNameC.SetText(painterText, profile.designerName);
		}
		if (cvC != null)
		{
			cvC.SetText(dubbingText, profile.cvName);
		}

		qroleImg.sprite = AssetManager.LoadSpriteSync(profile.qversionName);

		// Six star objects exist; stars below the ship's star count are shown. A star value above
		// 6 still shows only six.
		for (int j = 0; j < 6; j++)
		{
			if (j < shipProfile.star)
			{
				starsList[j].SetActive(true);
			}
			else
			{
				starsList[j].SetActive(false);
			}
		}

		var des = DataCenter.Instance.GetConfigData<TranslationConfig>(78009);
		if (des != null)
		{
			des.SetText(desText, shipProfile.des);
		}
		else
		{
			UDebug.LogError("TranslationConfig is null");
		}
		
	}

	/// <summary>
	/// Frees the first skill Spine asset of the last figure and clears preFigure, so calling it
	/// twice is harmless.
	/// </summary>
	void UnloadSpine()
	{
		if (preFigure != null)
		{
			AssetManager.Unload(preFigure.SkillPathList[0]);
			preFigure = null;
		}
	}

	/// <summary>
	/// Collects star01 to star06 in order, so list index j is star j+1.
	/// </summary>
	void GetstarsList(Transform starParent)
	{
		for (int i = 1; i <= 6; i++)
		{
			GameObject tempStar = GetUIObject(starParent, "star0" + i);
			starsList.Add(tempStar);
		}
	}

	/// <summary>
	/// Builds the ten attribute rows from item1 to item10. The order must match the indices used in
	/// ShowShipAttribute.
	/// </summary>
	void GetAttributeItemInfo(Transform attaibuteParent)
	{
		for (int i = 1; i <= 10; i++)
		{
			AttributeItemInfo itemInfo = new AttributeItemInfo();
			Transform item = GetUIObject(attaibuteParent, "InfoPanel/Items/item" + i).transform;
			itemInfo.itemID = i;
			itemInfo.gradeImg = GetUIObject(item, "lv").GetComponent<Image>();
			attributeItemInfoList.Add(itemInfo);
		}
	}

	/// <summary>
	/// Builds four skill slots from skill01 to skill04, capturing the filled state01 parts and the
	/// empty state03 placeholder.
	/// </summary>
	void GetModuleItemData(Transform moduleParent)
	{
		for (int i = 1; i <= 4; i++)
		{
			ModuleItemData moduleItem = new ModuleItemData();
			Transform item = GetUIObject(moduleParent, "skill0" + i).transform;
			moduleItem.iconImg = GetUIObject(item, "skills/icon").GetComponent<Image>();
			moduleItem.unableLoadObj = GetUIObject(item, "state03");
			moduleItem.skillName = GetUIObject(item, "state01/Name").GetComponent<Text>();
			moduleItem.coldTimeText = GetUIObject(item, "state01/Time").GetComponent<Text>();
			moduleItem.coldTimeTileText = GetUIObject(item, "state01/txt").GetComponent<Text>();
			moduleItem.describe = GetUIObject(item, "state01/info").GetComponent<Text>();
			moduleItem.titleBG = GetUIObject(item, "state01/Bg02").GetComponent<Image>();
			moduleItem.desBG = GetUIObject(item, "state01/Bg01").GetComponent<Image>();
			moduleItem.coreModuleObj = GetUIObject(item, "state01/Icon_hexin");
			moduleItem.lockObj = GetUIObject(item, "state01/Lock");
			moduleItem.lockIcon = GetUIObject(item, "state01/Lock/icon");
			moduleItem.coreStateObj = GetUIObject(item, "state01");
			moduleItemDataList.Add(moduleItem);
		}
	}

	/// <summary>
	/// Configs sharing warshipConfig's type, refilled by GetAttrConst. Its count becomes
	/// maxShipCount.
	/// </summary>
	private List<WarshipConfig> sameTypeShipList = new List<WarshipConfig>();

	private string _lastAnimName = string.Empty;
}
