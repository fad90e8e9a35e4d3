/*
 * Shows one ship's skill-slot map. On load it places a pooled slot prefab under each configured
 * slot position that exists. Each time the panel is shown, it picks the clips group for the ship's
 * type, hides every position in it, then re-enables and fills in the slots the ship lists. Slot
 * clicks go to the controller, and drags pan the map. OnUpdate polls the profile's upgrade id and
 * remaining time to draw a countdown, then finishes the upgrade and plays the activation or
 * level-up animation. ShowView must set the profile before showing, and isPlaying blocks clicks
 * while an animation runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Game.Event;
using Game.UI;
using Game.Config;
using Manager;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Summoner;
using Object = UnityEngine.Object;

public class CharacterSkillUpgradeUI : UIBase<CharacterSkillUpgradeUI>
{
	/// <summary>
	/// Set by SetController; answers every usable, active, unlock and item query that SetSlot and
	/// PlayActive make.
	/// </summary>
	private CharacterSkillUpgradeController controller;
	/// <summary>
	/// The PlayUpgrade or PlayActive enumerator now running, kept so OnClickCloseButton and the
	/// coroutine itself can stop it through CoroutineManager.
	/// </summary>
	private IEnumerator coroutine = null;
	private Transform mapTrans;
	/// <summary>
	/// The clips group for the current ship type, chosen in OnVisible; UpdateSlotTime and
	/// CompleteSlotUpgrade do nothing while it is still null.
	/// </summary>
	private Transform clipTrans;
	private WarShipProfile warshipProfile;
	/// <summary>
	/// True while an upgrade or activation animation runs; OnClickSlot ignores clicks until the
	/// coroutine or the close button resets it.
	/// </summary>
	private bool isPlaying = false;
	/// <summary>
	/// Handle of the guide-button polling loop started in OnVisible, so OnDisVisible can stop it.
	/// </summary>
	private Coroutine jishiqiCoroutine;

	/// <summary>
	/// Cast from config.slotType; chooses the prefab in CreateSlot and whether SetSlot shows a ship
	/// skill or an attribute.
	/// </summary>
	public enum EnumSlotType
	{
		Unopened = 0,//未开启
		Big = 1,                            //大
		Mid = 2,							//中
		Little = 3,							//小

	}

	/// <summary>
	/// Pairs the prefab path with the created slot root; CreateSlot clears and refills slotItemList
	/// on each load.
	/// </summary>
	private class SlotItem
	{
		public string path;
		public GameObject itemObj;

		public SlotItem(string path, GameObject itemObj)
		{
			this.path = path;
			this.itemObj = itemObj;
		}
	}

	/// <summary>
	/// Pooled prefab names for the three slot sizes; Unopened slots also use the little prefab.
	/// </summary>
	private const string kBigItemPath = "clipBig";
	private const string kMidItemPath = "clipMid";
	private const string kLittleItemPath = "clipLittle";

	private List<SlotItem> slotItemList = new List<SlotItem>();

	public override string ComponentName
	{
		get { return "CharacterSkillUpgradeUI"; }
	}

	protected override string ComponentPath
	{
		get { return "CharacterSkillUpgradeUI"; }
	}

	public override EnumUIType ComponentType
	{
		get { return EnumUIType.Camp; }
	}

	public override void SetController(Controller c)
	{
		controller = c as CharacterSkillUpgradeController;
	}

	protected override void OnLoad()
	{
		guideButton = GetUIObject("map/aaa/button");
		EventTriggerListener.Get(guideButton).onClick = OnClickGuideButton;

		GameObject btnClose = GetUIObject("title/BackBtn");
		EventTriggerListener.Get(btnClose).onClick = OnClickCloseButton;

		// Dragging the background pans the map through OnDrag; slots forward their drags the same
		// way.
		GameObject background = GetUIObject("map/background");
		EventTriggerListener.Get(background).onDrag = OnDrag;

		GameObject btnHelpTip = GetUIObject("HelpBtn/HelpBtn");
		EventTriggerListener.Get(btnHelpTip).onClick = OnClickHelp;

		mapTrans = GetUIObject("map").transform;


		// Runs once per load, so the slot prefabs stay in place across later showings.
		CreateSlot();
	}


	private void OnClickGuideButton(PointerEventData eventData)
	{
		Debug.Log("碘酒");
		OtherClick();
	}

	private GameObject guideButton;


	/// <summary>
	/// Takes the slot id from the name of the first child of the current clips group; that name
	/// must parse as an int or int.Parse throws.
	/// </summary>
	private void OtherClick()
	{
		controller.OnClickSlot(warshipProfile.InstanceId, int.Parse(clipTrans.GetChild(0).name));

	}

	private void CreateSlot()
	{
		List<IConfig> list = DataCenter.Instance.GetConfigList<SkillUpgradeConfig>();
		int count = list.Count;
		slotItemList.Clear();
		for (int i = 0; i < count; i++)
		{
			SkillUpgradeConfig config = list[i] as SkillUpgradeConfig;
			int id = config.id;
			// The ten-thousands part of a config id picks the clips group: id 20305 gives
			// clipIndex 2 and the path map/clips2/20305.
			int clipIndex = id / 10000;
			GameObject itemPos = GetUIObject(string.Format("map/clips{0}/{1}", clipIndex, id));
			// Configs with no matching node in the layout get no slot.
			if (itemPos == null)
			{
				continue;
			}
			string path = string.Empty;
			EnumSlotType slotType = (EnumSlotType)config.slotType;
			if (slotType == EnumSlotType.Unopened)
			{
				path = kLittleItemPath;
			}
			else if (slotType == EnumSlotType.Big)
			{
				path = kBigItemPath;
			}
			else if (slotType == EnumSlotType.Mid)
			{
				path = kMidItemPath;
			}
			else if (slotType == EnumSlotType.Little)
			{
				path = kLittleItemPath;
			}

			GameObject slotItm = AssetManager.LoadGameObjectPooledSync(path, true);
			if (slotItm == null)
			{
				continue;
			}
			// The fixed name lets SetSlot and the upgrade methods reach children through paths
			// such as {id}/slotRoot/lvUp.
			slotItm.name = "slotRoot";
			slotItm.transform.SetParent(itemPos.transform);
			slotItm.transform.localPosition = Vector3.zero;
			slotItm.transform.localScale = Vector3.one;
			GameObject slotObj = GetUIObject(slotItm.transform, "slot");
			EventTriggerListener.Get(slotObj).onClick = OnClickSlot;
			// Forwarding drag means a drag that starts on a slot still pans the map.
			EventTriggerListener.Get(slotObj).onDrag = OnDrag;
			slotItemList.Add(new SlotItem(path, slotItm));
		}
		return;
	}

	protected override void OnDisVisible()
	{
		// Polling stops while hidden and starts again in OnVisible.
		if (jishiqiCoroutine != null)
		{
			CoroutineManager.Instance.StopCoroutine(jishiqiCoroutine);
		}
	}

	/// <summary>
	/// Refreshes the guide button every 0.1 seconds of scaled time until OnDisVisible stops it.
	/// </summary>
	private IEnumerator jishiqi()
	{
		while (true)
		{
			UpdateGuideButton();
			yield return new WaitForSeconds(0.1f);
		}
	}

	private void UpdateGuideButton()
	{
		// Shown at scale one only while GuideUI is visible and the button has a child; scale zero
		// hides it but leaves it active.
		if (UIBase<GuideUI>.Instance.IsVisible && guideButton.transform.childCount > 0)
		{
			guideButton.transform.localScale = Vector3.one;
		}
		else
		{
			guideButton.transform.localScale = Vector3.zero;
		}
	}

	protected override void OnVisible()
	{
		jishiqiCoroutine = CoroutineManager.Instance.StartCoroutine(jishiqi());
		// Resets the pan to (1,1,1), inside the drag limits.
		mapTrans.localPosition = Vector3.one;
		// All six groups are hidden so that only the group for this ship type shows.
		GetUIObject("map/clips1").SetActive(false);
		GetUIObject("map/clips2").SetActive(false);
		GetUIObject("map/clips3").SetActive(false);
		GetUIObject("map/clips4").SetActive(false);
		GetUIObject("map/clips5").SetActive(false);
		GetUIObject("map/clips6").SetActive(false);
		// Each listed ship type maps to one clips group; any other type leaves clipTrans as the
		// last showing set it.
		ShipType type = (ShipType)warshipProfile.UnitType;
		if (type == ShipType.Quzhu)
		{
			clipTrans = GetUIObject("map/clips1").transform;
		}
		else if (type == ShipType.Qingzhu)
		{
			clipTrans = GetUIObject("map/clips2").transform;
		}
		else if (type == ShipType.Zhongzhu)
		{
			clipTrans = GetUIObject("map/clips3").transform;
		}
		else if (type == ShipType.Zhanlie)
		{
			clipTrans = GetUIObject("map/clips4").transform;
		}
		else if (type == ShipType.Qinghang)
		{
			clipTrans = GetUIObject("map/clips5").transform;
		}
		else if (type == ShipType.Zhanghang)
		{
			clipTrans = GetUIObject("map/clips6").transform;
		}
		clipTrans.gameObject.SetActive(true);
		int count = clipTrans.childCount;
		// Every slot position is hidden first; RefreshAllSlot turns on only those the ship has and
		// whose star level is met.
		for (int i = 0; i < count; i++)
		{
			clipTrans.GetChild(i).gameObject.SetActive(false);
		}
		RefreshAllSlot();
	}

	/// <summary>
	/// Only looks up and stores the ship profile; call it before the panel is shown, because
	/// OnVisible and every refresh read warshipProfile.
	/// </summary>
	public void ShowView(ulong shipId, IUIBase parentUI)
	{
		warshipProfile = UserManager.Instance.GetShipData(shipId);
	}

	/// <summary>
	/// Runs SetSlot for each slot id the ship lists; positions not listed stay hidden.
	/// </summary>
	public void RefreshAllSlot()
	{
		int slotcount = warshipProfile.SkillSlotList.Count;
		for (int i = 0; i < slotcount; i++)
		{
			var slotId = warshipProfile.SkillSlotList[i];
			SetSlot(slotId);
		}
	}

	private void SetSlot(int slotId)
	{
		GameObject slot = GetUIObject(clipTrans, slotId.ToString());
		if (slot == null)
		{
			return;
		}
		SkillUpgradeConfig config = DataCenter.Instance.GetConfigData<SkillUpgradeConfig>(slotId);
		// The slot stays hidden if its star level is above the ship's: config.star 3 with
		// WarshipStar 2 hides it.
		if (warshipProfile.WarshipStar < config.star)
		{
			slot.SetActive(false);
			return;
		}
		ulong shipInstanceId = warshipProfile.InstanceId;

		slot.SetActive(true);
		GameObject unable = GetUIObject(slot.transform, "slotRoot/slot/unable");
		GameObject active = GetUIObject(slot.transform, "slotRoot/slot/active");
		GameObject locked = GetUIObject(slot.transform, "slotRoot/slot/lock");
		GameObject skillIconObj = GetUIObject(slot.transform, "slotRoot/slot/skill");
		GameObject name = GetUIObject(slot.transform, "slotRoot/name");
		GameObject upgrade = GetUIObject(slot.transform, "slotRoot/lvUp");
		GameObject effect = GetUIObject(slot.transform, "slotRoot/effect");
		GameObject effectUpgrading = GetUIObject(slot.transform, "slotRoot/effectUpgrading");
		GameObject tip_ActiveNow = GetUIObject(slot.transform, "slotRoot/effect_kexuan");


		// Resets every indicator first, so state left by an earlier refresh of this slot cannot
		// linger.
		unable.SetActive(false);
		active.SetActive(false);
		locked.SetActive(false);
		skillIconObj.SetActive(false);
		name.SetActive(false);
		upgrade.SetActive(false);
		effect.SetActive(false);
		effectUpgrading.SetActive(false);
		tip_ActiveNow.SetActive(false);
		bool isUsable = controller.IsUsable(shipInstanceId, slotId);
		unable.SetActive(!isUsable);

		bool isActiveSlot = controller.IsActiveSlot(shipInstanceId, slotId);

		active.SetActive(isUsable && isActiveSlot);

		skillIconObj.SetActive(isUsable && isActiveSlot);

		// The controller returns a number; zero or less counts as unlocked, and a positive value
		// shows the lock.
		bool isUnLockSlot = controller.IsUnLockSlot(shipInstanceId, slotId) <= 0;
		locked.SetActive(!isUnLockSlot);
		name.SetActive(isUnLockSlot && isUsable);
		if (isUsable)
		{
			// The "activate now" effect appears only on a usable, unlocked, not yet active slot
			// when the controller reports enough items.
			if (isUnLockSlot && !isActiveSlot)
			{
				bool enough = controller.ItemEnoughForActive(shipInstanceId, slotId);
				tip_ActiveNow.SetActive(enough);
			}
		}

		if (isUsable != false)
		{
			Image skillIcon = skillIconObj.GetComponent<Image>();
			var SkillName = GetUIObject(name.transform, "text").GetComponent<Text>();
			EnumSlotType slotType = (EnumSlotType)config.slotType;

			// Big and Mid show the ship's skill at index attrType in SkillList; Little shows an
			// attribute icon and name. Unopened sets neither, so the icon keeps its old sprite.
			if (slotType == EnumSlotType.Big || slotType == EnumSlotType.Mid)
			{
				SkillProfile skillProfile = warshipProfile.SkillList[config.attrType];
				skillIcon.sprite = AssetManager.FetchSpriteSync("SkillIcon", skillProfile.Icon);

				TranslationConfig skillconfig = DataCenter.Instance.GetConfigData<TranslationConfig>(78176);
				skillconfig.SetText(SkillName, skillProfile.Name);


			}
			else if (slotType == EnumSlotType.Little)
			{

				skillIcon.sprite = AssetManager.FetchSpriteSync("characterDetial", config.icon);
				ShipAttrIdConfig attridconfig = DataCenter.Instance.GetConfigData<ShipAttrIdConfig>(config.attrType);
				TranslationConfig skillconfig = DataCenter.Instance.GetConfigData<TranslationConfig>(78177);
				skillconfig.SetText(SkillName, attridconfig.slotName);

			}
			if (isActiveSlot)
			{


				int skillLevel = warshipProfile.GetSkillSlotLevel(slotId);
				TranslationConfig leveconfig = DataCenter.Instance.GetConfigData<TranslationConfig>(78178);
				// Passes the name text set just above, so the level is added after the name; this
				// must run after the name step.
				leveconfig.SetText(SkillName, SkillName.text, skillLevel);
			}

		}
		// Line objects put the smaller id first, so slots 102 and 101 both find line_101_102.
		// _Cutoff is 1 when both ends are active and 0 otherwise.
		foreach (var preSlotId in config.PreSlotList)
		{
			string lineName = string.Format("line_{0}_{1}", Mathf.Min(slotId, preSlotId), Mathf.Max(slotId, preSlotId));
			GameObject lineObj = GetUIObject(clipTrans, lineName);
			lineObj.SetActive(true);
			MeshRenderer meshRender = GetUIObject(lineObj.transform, "Mesh").GetComponent<MeshRenderer>();
			bool preSoltActice = controller.IsActiveSlot(shipInstanceId, preSlotId);
			if (isActiveSlot && preSoltActice)
			{
				meshRender.material.SetFloat("_Cutoff", 1);
			}
			else
			{
				meshRender.material.SetFloat("_Cutoff", 0);
			}
		}
	}

	/// <summary>
	/// Each frame this draws the countdown while time remains. Completion runs once an id is set,
	/// time is at most 0.01 and IsSkillSlotUpping is false.
	/// </summary>
	protected override void OnUpdate()
	{
		if (warshipProfile != null)
		{
			var upgradingId = warshipProfile.SkillSlotUpID;
			var time = warshipProfile.SkillSlotUpTime;
			var IsSkillSlotUpping = warshipProfile.IsSkillSlotUpping;
			if (upgradingId > 0 && time > 0)
			{
				UpdateSlotTime(upgradingId, time);
			}
			if (upgradingId > 0 && time <= 0.01 && IsSkillSlotUpping == false)
			{
				CompleteSlotUpgrade(upgradingId);
			}
		}

	}

	/// <summary>
	/// Runs every frame while time remains; it turns on lvUp and the upgrading effect and writes
	/// the formatted time.
	/// </summary>
	public void UpdateSlotTime(int slotId, long time)
	{
		if (clipTrans != null)
		{
			GameObject upgrade = GetUIObject(clipTrans, string.Format("{0}/slotRoot/lvUp", slotId));
			upgrade.SetActive(true);
			Text timeText = GetUIObject(upgrade.transform, "time").GetComponent<Text>();
			TranslationConfig skillconfig = DataCenter.Instance.GetConfigData<TranslationConfig>(78184);
			skillconfig.SetText(timeText, CommonFunction.GetTimeByFormat(time));
			GameObject effectUpgrading = GetUIObject(clipTrans, string.Format("{0}/slotRoot/effectUpgrading", slotId));
			effectUpgrading.SetActive(true);
		}
	}

	/// <summary>
	/// AddSkillUpID runs before the level is read. A level above 1 means a slot went up a level and
	/// plays PlayUpgrade; otherwise the slot was newly activated and plays PlayActive. Zeroing the
	/// id and time afterwards keeps OnUpdate from finishing the same upgrade twice.
	/// </summary>
	public void CompleteSlotUpgrade(int slotId)
	{
		if (clipTrans != null)
		{
			GameObject upgrade = GetUIObject(clipTrans, string.Format("{0}/slotRoot/lvUp", slotId));
			upgrade.SetActive(false);
			GameObject effectUpgrading = GetUIObject(clipTrans, string.Format("{0}/slotRoot/effectUpgrading", slotId));
			effectUpgrading.SetActive(false);
			warshipProfile.AddSkillUpID(slotId);
			int skillLevel = warshipProfile.GetSkillSlotLevel(slotId);
			if (skillLevel > 1)
			{
				coroutine = PlayUpgrade(slotId);
				CoroutineManager.Instance.StartCoroutine(coroutine);
			}
			else
			{
				coroutine = PlayActive(slotId);
				CoroutineManager.Instance.StartCoroutine(coroutine);
			}

			warshipProfile.SkillSlotUpTime = 0;
			warshipProfile.SkillSlotUpID = 0;
		}
	}

	/// <summary>
	/// Shows the old level (slotLevel - 1) while the effect plays for two seconds. Then it shows
	/// the finish prompt and calls SetSlot, which writes the new level.
	/// </summary>
	IEnumerator PlayUpgrade(int slotId)
	{
		isPlaying = true;
		string slotName = string.Empty;
		SkillUpgradeConfig config = DataCenter.Instance.GetConfigData<SkillUpgradeConfig>(slotId);
		EnumSlotType slotType = (EnumSlotType)config.slotType;
		if (slotType == EnumSlotType.Big || slotType == EnumSlotType.Mid)
		{
			SkillProfile skillProfile = warshipProfile.SkillList[config.attrType];
			slotName = skillProfile.Name;
		}
		else if (slotType == EnumSlotType.Little)
		{
			ShipAttrIdConfig attridconfig = DataCenter.Instance.GetConfigData<ShipAttrIdConfig>(config.attrType);
			slotName = attridconfig.slotName;
		}

		int slotLevel = warshipProfile.GetSkillSlotLevel(slotId);
		Text nameText = GetUIObject(clipTrans, string.Format("{0}/slotRoot/name/text", slotId)).GetComponent<Text>();
		TranslationConfig leveconfig = DataCenter.Instance.GetConfigData<TranslationConfig>(78178);
		leveconfig.SetText(nameText, slotName, slotLevel - 1);

		GameObject effectObj = GetUIObject(clipTrans, string.Format("{0}/slotRoot/effect", slotId));
		effectObj.SetActive(true);

		NewVersionVoiceInfo voiceInfo = NewVersionVoiceInfo.Instance.GetNewVersionVoiceInfo(EnumUIVoice.SkillActivateVoice, null);
		EventCenter.Instance.SendEvent(EnumEventType.NewVersionVoice, voiceInfo, 0);

		// WaitForSecondsRealtime ignores Time.timeScale, so the effect lasts two real seconds even
		// when the game is paused.
		yield return new WaitForSecondsRealtime(2f);
		effectObj.SetActive(false);

		int textid = DataCenter.Instance.GetConfigData<TextConfig>(1877).textTransint;
		TranslationConfig tishilconfig = DataCenter.Instance.GetConfigData<TranslationConfig>(textid);
		UIBase<FinishPromptEffectUI>.Instance.ShowUI(tishilconfig.text);
		SetSlot(slotId);
		isPlaying = false;
		CoroutineManager.Instance.StopCoroutine(coroutine);
		coroutine = null;
	}

	/// <summary>
	/// Gathers the line renderers to prerequisite slots that are already active and raises their
	/// _Cutoff from 0 to 1 over kLineTime seconds. At 60 fps each frame adds about 0.0056, so it
	/// takes about 180 frames. Then it plays the effect and refreshes the whole map.
	/// </summary>
	IEnumerator PlayActive(int slotId)
	{
		isPlaying = true;
		List<MeshRenderer> meshRendererList = new List<MeshRenderer>();
		SkillUpgradeConfig config = DataCenter.Instance.GetConfigData<SkillUpgradeConfig>(slotId);
		foreach (var preSlotId in config.PreSlotList)
		{
			bool isActive = controller.IsActiveSlot(warshipProfile.InstanceId, preSlotId);
			if (isActive)
			{
				string lineName = string.Format("line_{0}_{1}/Mesh", Mathf.Min(slotId, preSlotId), Mathf.Max(slotId, preSlotId));
				MeshRenderer meshRender = GetUIObject(clipTrans, lineName).GetComponent<MeshRenderer>();
				meshRendererList.Add(meshRender);
			}
		}

		float value = 0;
		while (value < 1)
		{
			yield return StaticCoroutine.waitForFrame;
			float upValue = Time.deltaTime / kLineTime;
			value = value + upValue;
			foreach (var meshRender in meshRendererList)
			{
				meshRender.material.SetFloat("_Cutoff", value);
			}
		}
		GameObject effectObj1 = GetUIObject(clipTrans, string.Format("{0}/slotRoot/effect", slotId));
		effectObj1.SetActive(true);

		NewVersionVoiceInfo voiceInfo = NewVersionVoiceInfo.Instance.GetNewVersionVoiceInfo(EnumUIVoice.SkillUnLockVoice, null);
		EventCenter.Instance.SendEvent(EnumEventType.NewVersionVoice, voiceInfo, 0);

		yield return new WaitForSecondsRealtime(2f);
		effectObj1.SetActive(false);
		// Refreshes every slot rather than only this one, because an activation can change the
		// state of other slots and lines.
		RefreshAllSlot();

		int textid = DataCenter.Instance.GetConfigData<TextConfig>(1878).textTransint;
		TranslationConfig tishilconfig = DataCenter.Instance.GetConfigData<TranslationConfig>(textid);
		UIBase<FinishPromptEffectUI>.Instance.ShowUI(tishilconfig.text);
		isPlaying = false;
		CoroutineManager.Instance.StopCoroutine(coroutine);
		coroutine = null;
	}

	/// <summary>
	/// Ignores the release at the end of a drag and any click during an animation.
	/// </summary>
	private void OnClickSlot(PointerEventData eventData)
	{
		if (eventData.dragging == true)
		{
			return;
		}
		if (isPlaying == true)
		{
			return;
		}
		// The clicked object is the slot; its parent is slotRoot, whose parent is the position
		// node named with the slot id.
		int slotId = int.Parse(eventData.selectedObject.transform.parent.parent.name);
		controller.OnClickSlot(warshipProfile.InstanceId, slotId);
	}

	/// <summary>
	/// Pan limits for mapTrans in local units, applied in OnDrag.
	/// </summary>
	private const float kMaxX = 420f;
	private const float kMinX = -420f;
	private const float kMaxY = 310f;
	private const float kMinY = -310f;

	/// <summary>
	/// Seconds PlayActive takes to fill the prerequisite lines.
	/// </summary>
	private const float kLineTime = 3f;

	private const float kPlayEffectTime = 2f;

	private void OnDrag(PointerEventData eventData)
	{
		Vector3 mapPos = mapTrans.localPosition;
		mapPos.x += eventData.delta.x;
		// Clamped after each delta: x at 400 dragged by 50 becomes 450, then 420.
		mapPos.x = Mathf.Min(Mathf.Max(mapPos.x, kMinX), kMaxX);
		mapPos.y += eventData.delta.y;
		mapPos.y = Mathf.Min(Mathf.Max(mapPos.y, kMinY), kMaxY);
		mapTrans.localPosition = mapPos;
	}

	private void OnClickCloseButton(PointerEventData eventData)
	{
		// Clears isPlaying and stops any running animation, so clicks work again the next time the
		// panel opens.
		isPlaying = false;
		if (coroutine != null)
		{
			CoroutineManager.Instance.StopCoroutine(coroutine);
			coroutine = null;
		}

		UIManager.Instance.Backward();
	}


	private void OnClickHelp(PointerEventData eventData)
	{
		UIBase<GuideTipUI>.Instance.OpenUI(EnumTipPlane.SkillTip);
	}

	/// <summary>
	/// Passes the check straight to the controller; it does not read this panel's own state.
	/// </summary>
	public bool CheckIsCanUpgradeAndActive(WarShipProfile profile)
	{
		return controller.IsCanUpgradeAndActive(profile);
	}

	protected override void OnUnLoad()
	{
	}
}
