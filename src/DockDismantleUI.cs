/*
 * Drives the dock's ship-dismantling panel: the player picks ships in a separate list view, the
 * picks become a row of cards, and three slots preview the pooled dismantle rewards before a
 * request is sent through the controller. ItemClick opens DockShipItemUI seeded with the current
 * picks, and its callbacks toggle a working list. SureClickCallFunc commits that list into
 * sureSelectShipList, which ShowItemUI turns into cards through a coroutine. The reward preview
 * then refills shipInsIdList, which is what the dismantle button later submits. Every loaded
 * prefab instance is recorded in _loadObjDict so OnUnLoad can delete and unload it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Game;
using Game.Config;
using Game.Event;
using Game.UI;
using Manager;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DockDismantleUI : UIBase<DockDismantleUI>
{
	/// <summary>
	/// Widget references for one of the three reward preview slots: icon, amount text and the
	/// marker shown while nothing is selected.
	/// </summary>
	public class ResChildData
	{
		public Image iconImg;

		public Text text;

		public GameObject unknow;

		public ResChildData(Image mIcon, Text mText, GameObject mUnknow)
		{
			iconImg = mIcon;
			text = mText;
			unknow = mUnknow;
		}
	}

	/// <summary>
	/// Cached child references of one selected-ship card, or of the plus card, so refreshes need no
	/// repeated lookups.
	/// </summary>
	public class SelectItemData
	{
		public GameObject Team;

		public Transform itemTrans;

		public Image iconImg;

		public Image typeImg;

		public Text nameText;

		public Text levelText;

		public Animation anim;

		public List<GameObject> starList;

		public GameObject cancelBtn;

		public Image bgImg;

		public Image shadowImg;

		public CanvasGroup canvasGroup;

		public Slider hpSlider;
	}

	/// <summary>
	/// Mutable item id and amount pair; GetRewardRes and CaculateDisHarvest add to itemcnt in place
	/// when the same id appears again.
	/// </summary>
	public class ItemData
	{
		public int itemid;

		public int itemcnt;

		public ItemData(int id, int cnt)
		{
			itemid = id;
			itemcnt = cnt;
		}
	}

	private DockDismantleController controller;

	private DockUI.ShowFristUIDele showFirstUICall;

	private Transform panelOneParent;

	private Transform panelTwoParent;

	private GameObject maskObj;

	private Transform itemParent;

	private Transform parent;

	private bool isPlayAnim;

	private bool isInvolveWeapon;

	private GameObject selectWeaponTip;

	private SelectItemData selectItemObj = new SelectItemData();

	/// <summary>
	/// Fresh copy of the controller's candidate ships, rebuilt on each ItemClick and handed to the
	/// list view.
	/// </summary>
	private List<WarShipProfile> dismantleList = new List<WarShipProfile>();

	private List<WarShipProfile> shipConfigIds = new List<WarShipProfile>();

	/// <summary>
	/// Instance ids of the committed ships, refilled by ShowDismantleRewardRes; DimantleBtnClick
	/// and CJWarship read this list, not sureSelectShipList.
	/// </summary>
	private List<ulong> shipInsIdList = new List<ulong>();

	private List<ItemData> itemIdList = new List<ItemData>();

	/// <summary>
	/// Per-call accumulator keyed by item id, cleared at the start of each GetRewardRes.
	/// </summary>
	private Dictionary<int, ItemData> item_dict = new Dictionary<int, ItemData>();

	/// <summary>
	/// Working selection inside the list view; it becomes the committed set only when the confirm
	/// button fires SureClickCallFunc.
	/// </summary>
	private List<WarShipProfile> selectShipList = new List<WarShipProfile>();

	/// <summary>
	/// Committed ships keyed by position; SureClickCallFunc writes keys 0 to n-1, and each card's
	/// parent object is named with its key.
	/// </summary>
	private Dictionary<int, WarShipProfile> sureSelectShipList = new Dictionary<int, WarShipProfile>();

	private Dictionary<int, ResChildData> resChildDataDic = new Dictionary<int, ResChildData>();

	/// <summary>
	/// Card widgets keyed from 1, so card slot k+1 shows committed ship k; slots are reused across
	/// refreshes and only new ones are created.
	/// </summary>
	private Dictionary<int, SelectItemData> selectItemDic = new Dictionary<int, SelectItemData>();

	/// <summary>
	/// Prefab name to every instance loaded from it, kept so OnUnLoad can release them.
	/// </summary>
	private Dictionary<string, List<GameObject>> _loadObjDict = new Dictionary<string, List<GameObject>>();

	/// <summary>
	/// Cleared while the card coroutine runs so the dismantle button ignores clicks until the row
	/// and preview are complete.
	/// </summary>
	private bool canChaijie = true;

	public override string ComponentName => "DockDismantleUI";

	protected override string ComponentPath => "DockDismantleUI";

	public override EnumUIType ComponentType => EnumUIType.Camp;

	public override void SetController(Controller c)
	{
		controller = c as DockDismantleController;
	}

	/// <summary>
	/// The committed selection is cleared before the panel is shown, so each opening drops earlier
	/// picks.
	/// </summary>
	public void ShowUI(DockUI.ShowFristUIDele showFirstUIFunc, Transform mParent)
	{
		sureSelectShipList.Clear();
		showFirstUICall = showFirstUIFunc;
		SetVisible(true);
		thisTransform.SetParent(mParent);
		parent = mParent;
	}

	public void HideUI()
	{
		SetVisible(false);
	}

	/// <summary>
	/// Builds reward slots 1 to 3 from the icon_resource children, then loads the plus card into
	/// the scroll content and wires every button.
	/// </summary>
	protected override void OnLoad()
	{
		panelOneParent = GetUIObject("banmian1_dismantle").transform;
		panelTwoParent = GetUIObject("banmian2_Editing").transform;
		Transform panelBase = GetUIObject("banmian1_dismantle/diban2").transform;
		Transform costRes = GetUIObject(panelBase, "CostRes").transform;
		resChildDataDic.Clear();
		for (int i = 1; i <= 3; i++)
		{
			Transform slot = GetUIObject(costRes, "icon_resource" + i).transform;
			Image iconImg = GetUIObject(slot, "icon").GetComponent<Image>();
			Text text = GetUIObject(slot, "Text").GetComponent<Text>();
			GameObject unknownMark = GetUIObject(slot, "unknow");
			ResChildData value = new ResChildData(iconImg, text, unknownMark);
			resChildDataDic.Add(i, value);
		}
		// The plus card is loaded and placed once; RecycleUI and ShowSelectItemInfo only hide,
		// show and reorder it afterwards.
		GameObject plusCard = Summoner.AssetManager.LoadGameObjectSync("kapai_button_item5_Dismantle_plus");
		if (!_loadObjDict.ContainsKey("kapai_button_item5_Dismantle_plus"))
		{
			_loadObjDict["kapai_button_item5_Dismantle_plus"] = new List<GameObject>();
		}
		_loadObjDict["kapai_button_item5_Dismantle_plus"].Add(plusCard);
		itemParent = GetUIObject(panelBase, "ScrollView/ScrollRect/ItemParent").transform;
		SetParentAndRectTrans(plusCard, itemParent);
		selectItemObj.itemTrans = GetUIObject(plusCard.transform, "kapai_button_item").transform;
		selectItemObj.canvasGroup = selectItemObj.itemTrans.GetComponent<CanvasGroup>();
		selectItemObj.anim = selectItemObj.itemTrans.GetComponent<Animation>();
		maskObj = GetUIObject(panelBase, "Mask");
		EventTriggerListener.Get(selectItemObj.itemTrans.gameObject).onClick = ItemClick;
		EventTriggerListener.Get(GetUIObject(panelBase, "Button_build")).onClick = DimantleBtnClick;
		EventTriggerListener.Get(GetUIObject("help_but")).onClick = HelpBtnClick;
		EventTriggerListener.Get(maskObj).onClick = MaskBtnClick;
		selectWeaponTip = GetUIObject("choose/select");
		EventTriggerListener.Get(GetUIObject("choose")).onClick = ChooseWeaponClick;
	}

	/// <summary>
	/// Reparents a loaded instance under the scroll content and resets its local position, rotation
	/// and scale to identity there.
	/// </summary>
	private void SetParentAndRectTrans(GameObject itemObj, Transform itemParent)
	{
		RectTransform rectTransform = itemObj.transform as RectTransform;
		itemObj.transform.SetParent(itemParent);
		RectTransform rectTransform2 = itemObj.transform as RectTransform;
		rectTransform2.localPosition = Vector3.zero;
		rectTransform2.localRotation = Quaternion.identity;
		rectTransform2.localScale = Vector3.one;
		rectTransform2.anchorMin = rectTransform.anchorMin;
		rectTransform2.anchorMax = rectTransform.anchorMax;
		rectTransform2.offsetMin = rectTransform.offsetMin;
		rectTransform2.offsetMax = rectTransform.offsetMax;
	}

	/// <summary>
	/// Each time the panel becomes visible the weapon option is switched off and the entry
	/// animation turned back on, then the card row is rebuilt from the committed selection.
	/// </summary>
	protected override void OnVisible()
	{
		base.OnVisible();
		canChaijie = true;
		isInvolveWeapon = false;
		selectWeaponTip.SetActive(isInvolveWeapon);
		isPlayAnim = true;
		if (showFirstUICall != null)
		{
			showFirstUICall(true, panelOneParent.gameObject, panelTwoParent.gameObject);
		}
		ShowItemUI(sureSelectShipList);
	}

	/// <summary>
	/// Empties every list, then deletes each tracked instance and unloads its asset by prefab name
	/// before forgetting them all.
	/// </summary>
	protected override void OnUnLoad()
	{
		base.OnUnLoad();
		dismantleList.Clear();
		resChildDataDic.Clear();
		selectItemDic.Clear();
		itemIdList.Clear();
		selectShipList.Clear();
		shipInsIdList.Clear();
		sureSelectShipList.Clear();
		foreach (KeyValuePair<string, List<GameObject>> item in _loadObjDict)
		{
			for (int i = 0; i < item.Value.Count; i++)
			{
				if (item.Value[i] != null)
				{
					Summoner.AssetManager.DeleteAsset(item.Value[i]);
				}
			}
			item.Value.Clear();
			Summoner.AssetManager.Unload(item.Key);
		}
		_loadObjDict.Clear();
	}

	/// <summary>
	/// Copies the controller's candidates, swaps panel one for panel two and opens the ship list
	/// with the committed ships preselected; the toggle and row callbacks below act on
	/// selectShipList.
	/// </summary>
	private void ItemClick(PointerEventData data)
	{
		dismantleList.Clear();
		if (controller == null)
		{
			return;
		}
		List<WarShipProfile> needDismantleList = controller.GetNeedDismantleList();
		for (int i = 0; i < needDismantleList.Count; i++)
		{
			dismantleList.Add(needDismantleList[i]);
		}
		if (showFirstUICall != null)
		{
			showFirstUICall(false, panelOneParent.gameObject, panelTwoParent.gameObject);
		}
		panelOneParent.gameObject.SetActive(value: false);
		panelTwoParent.gameObject.SetActive(value: true);
		// Seeding from the committed set means a cancelled browse can leave the committed ships
		// unchanged, since only SureClickCallFunc writes them back.
		selectShipList.Clear();
		Dictionary<int, WarShipProfile>.Enumerator enumerator = sureSelectShipList.GetEnumerator();
		while (enumerator.MoveNext())
		{
			selectShipList.Add(enumerator.Current.Value);
		}
		enumerator.Dispose();
		UIBase<DockShipItemUI>.Instance.SetRectView(5, dismantleList, 2, ClickItemCallFunc, ShowItemCallFunc);
		UIBase<DockShipItemUI>.Instance.ShowUI(showFirstUICall, panelTwoParent, panelOneParent);
		UIBase<DockShipItemUI>.Instance.ShowSureBtn(SureClickCallFunc, selectShipList.Count);
	}

	/// <summary>
	/// Toggles one ship in the working list: if its instance id is already there it is removed and
	/// its select marker hidden, otherwise it is appended and the marker shown; the list view then
	/// gets the new count.
	/// </summary>
	private void ClickItemCallFunc(GameObject go, WarShipProfile shipProfile)
	{
		if (!(go == null) || shipProfile != null)
		{
			bool status = false;
			bool isSelected = IsInSelectList(selectShipList, shipProfile, out int index);
			if (isSelected)
			{
				GameObject selectObj = GetUIObject(go.transform, "select");
				selectObj.SetActive(value: false);
				selectShipList.RemoveAt(index);
				UIBase<DockShipItemUI>.Instance.RefreshItemUI(status, selectShipList.Count);
			}
			else
			{
				GameObject selectObj2 = GetUIObject(go.transform, "select");
				selectObj2.SetActive(value: true);
				selectShipList.Add(shipProfile);
				UIBase<DockShipItemUI>.Instance.RefreshItemUI(status, selectShipList.Count);
			}
		}
	}

	/// <summary>
	/// Matches by InstanceId, not reference, so a profile fetched again for the same ship still
	/// counts as selected; index stays 0 when nothing matches, so callers must check the result
	/// first.
	/// </summary>
	private bool IsInSelectList(List<WarShipProfile> selectList, WarShipProfile curSelect, out int index)
	{
		bool result = false;
		index = 0;
		for (int i = 0; i < selectList.Count; i++)
		{
			if (selectList[i].InstanceId == curSelect.InstanceId)
			{
				result = true;
				index = i;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Fills one row of the ship list with the evolution level and highlights it when the ship is
	/// in the working selection; unselected rows also hide their mask.
	/// </summary>
	private void ShowItemCallFunc(ShipItemData itemData, WarShipProfile shipProfile)
	{
		TranslationConfig configData = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(78252);
		if (configData != null)
		{
			configData.SetText(itemData.enchanceText, shipProfile.CurrentEvolutionLv.ToString());
		}
		itemData.downObj.SetActive(value: true);
		bool isSelected = IsInSelectList(selectShipList, shipProfile, out int _);
		itemData.hlObj.SetActive(isSelected);
		if (!isSelected)
		{
			itemData.mask.SetActive(value: false);
		}
	}

	/// <summary>
	/// Commits the working list with dense keys from 0, closes the list view and rebuilds the card
	/// row.
	/// </summary>
	private void SureClickCallFunc()
	{
		sureSelectShipList.Clear();
		for (int i = 0; i < selectShipList.Count; i++)
		{
			sureSelectShipList.Add(i, selectShipList[i]);
		}
		UIBase<DockShipItemUI>.Instance.HideUI();
		ShowItemUI(sureSelectShipList);
	}

	/// <summary>
	/// Hides all cards, makes sure one card slot exists per committed ship by reusing slots 1 to
	/// Count and creating the rest, then fills them in the coroutine; with 3 ships and 5 slots,
	/// slots 1 to 3 are filled and 4 and 5 stay hidden.
	/// </summary>
	private void ShowItemUI(Dictionary<int, WarShipProfile> sureSelectShipList)
	{
		RecycleUI();
		for (int i = 0; i < sureSelectShipList.Count; i++)
		{
			SelectItemData selectItemData = null;
			if (i < selectItemDic.Count)
			{
				selectItemData = selectItemDic[i + 1];
			}
			if (selectItemData == null)
			{
				SelectItemData selectItemData2 = CreateItemUI();
				// The tap handler is attached only when a card is created, so reused cards keep
				// theirs.
				PointerEventTrigger.Get(selectItemData2.itemTrans.gameObject).onClick = ItemCancleBtnClick;
				selectItemDic.Add(i + 1, selectItemData2);
			}
		}
		Singleton<CoroutineManager>.Instance.StartCoroutine(ShowSelectItemInfo(sureSelectShipList));
	}

	/// <summary>
	/// Loads a common card prefab, records it for unloading, places it in the scroll content and
	/// caches its children, including six star objects.
	/// </summary>
	private SelectItemData CreateItemUI()
	{
		GameObject gameObject = Summoner.AssetManager.LoadGameObjectSync("kapai_button_item2_common");
		if (!_loadObjDict.ContainsKey("kapai_button_item2_common"))
		{
			_loadObjDict["kapai_button_item2_common"] = new List<GameObject>();
		}
		_loadObjDict["kapai_button_item2_common"].Add(gameObject);
		SetParentAndRectTrans(gameObject, itemParent);
		SelectItemData selectItemData = new SelectItemData();
		selectItemData.itemTrans = GetUIObject(gameObject.transform, "kapai_button_item").transform;
		selectItemData.iconImg = GetUIObject(selectItemData.itemTrans, "DB_group1/icon").GetComponent<Image>();
		selectItemData.typeImg = GetUIObject(selectItemData.itemTrans, "icon_jianzhong").GetComponent<Image>();
		selectItemData.nameText = GetUIObject(selectItemData.itemTrans, "Name/NameTxt").GetComponent<Text>();
		selectItemData.Team = GetUIObject(selectItemData.itemTrans, "Team");
		selectItemData.levelText = GetUIObject(selectItemData.itemTrans, "text").GetComponent<Text>();
		selectItemData.hpSlider = GetUIObject(selectItemData.itemTrans, "DOCK_item").GetComponent<Slider>();
		selectItemData.shadowImg = GetUIObject(selectItemData.itemTrans, "DB_group1/icon_shadow").GetComponent<Image>();
		selectItemData.bgImg = GetUIObject(selectItemData.itemTrans, "DB_group1/small_diban1").GetComponent<Image>();
		selectItemData.canvasGroup = selectItemData.itemTrans.GetComponent<CanvasGroup>();
		selectItemData.anim = selectItemData.itemTrans.GetComponent<Animation>();
		selectItemData.starList = new List<GameObject>();
		Transform transform = GetUIObject(selectItemData.itemTrans, "DB_group1/kapaiview1_diban").transform;
		for (int i = 1; i <= 6; i++)
		{
			selectItemData.starList.Add(GetUIObject(transform, "star" + i));
		}
		return selectItemData;
	}

	/// <summary>
	/// Hides every card and the plus card and zeroes their alpha, relying on selectItemDic keys
	/// running from 1 to Count without gaps.
	/// </summary>
	private void RecycleUI()
	{
		for (int i = 1; i <= selectItemDic.Count; i++)
		{
			selectItemDic[i].itemTrans.parent.gameObject.SetActive(value: false);
			selectItemDic[i].canvasGroup.alpha = 0f;
		}
		selectItemObj.itemTrans.parent.gameObject.SetActive(value: false);
		selectItemObj.canvasGroup.alpha = 0f;
	}

	/// <summary>
	/// Fills cards one by one with short waits so each can play its entry animation; the mask stays
	/// up meanwhile and tapping it turns the animation off for the remaining cards.
	/// </summary>
	private IEnumerator ShowSelectItemInfo(Dictionary<int, WarShipProfile> sureSelectShipList)
	{
		canChaijie = false;
		maskObj.SetActive(value: true);
		yield return StaticCoroutine.WaitForSecond(0.005f);
		TranslationConfig nameConfig = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(78249);
		TranslationConfig levelConfig = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(78250);
		int i = 0;
		while (i < sureSelectShipList.Count)
		{
			// Reads the dictionary by key 0 to Count-1, which matches the dense keys written by
			// SureClickCallFunc.
			WarShipProfile curShipProfile = sureSelectShipList[i];
			ShipFigureConfig figureConfig = Singleton<DataCenter>.Instance.GetConfigData<ShipFigureConfig>(curShipProfile.FigureID);
			SelectItemData itemData = selectItemDic[i + 1];
			controller.GetShipBGSpriteNameByStarts(itemData.bgImg, curShipProfile.WarshipStar);
			Sprite iconSprite = Summoner.AssetManager.LoadSpriteSync(curShipProfile.SkinIconMax);
			itemData.iconImg.sprite = iconSprite;
			itemData.shadowImg.sprite = iconSprite;
			CommonFunction.GetShipTypeIconNameByType(itemData.typeImg, curShipProfile.Class);
			if (nameConfig != null)
			{
				nameConfig.SetText(itemData.nameText, curShipProfile.UnitName);
			}
			if (levelConfig != null)
			{
				levelConfig.SetText(itemData.levelText, curShipProfile.Level.ToString());
			}
			itemData.Team.SetActive(value: false);
			// Health fraction for the slider, computed in float: 300 of 1200 gives 0.25.
			itemData.hpSlider.value = curShipProfile.CurrentHp / (float)curShipProfile.MaxHp;
			// The parent is named with the ship's key so ItemCancleBtnClick can parse it back to
			// find which entry to remove.
			itemData.itemTrans.parent.name = i.ToString();
			itemData.itemTrans.parent.gameObject.SetActive(value: true);
			// Lights the first WarshipStar of the six stars: with 4 stars, stars 1 to 4 are shown
			// and 5 and 6 hidden.
			for (int j = 0; j < 6; j++)
			{
				if (j < curShipProfile.WarshipStar)
				{
					itemData.starList[j].SetActive(value: true);
				}
				else
				{
					itemData.starList[j].SetActive(value: false);
				}
			}
			if (isPlayAnim)
			{
				yield return StaticCoroutine.WaitForSecond(0.005f);
				itemData.anim.Play("RespairShipAnim");
			}
			else
			{
				itemData.itemTrans.parent.gameObject.SetActive(value: false);
				itemData.canvasGroup.alpha = 1f;
				itemData.itemTrans.parent.gameObject.SetActive(value: true);
			}
			i++;
		}
		// Moves the plus card after the filled cards so it sits at the end of the row.
		selectItemObj.itemTrans.parent.SetSiblingIndex(sureSelectShipList.Count + 1);
		if (isPlayAnim)
		{
			yield return StaticCoroutine.WaitForSecond(0.005f);
			selectItemObj.itemTrans.parent.gameObject.SetActive(value: true);
			selectItemObj.anim.Play("RespairShipAnim");
		}
		else
		{
			selectItemObj.itemTrans.parent.gameObject.SetActive(value: false);
			selectItemObj.canvasGroup.alpha = 1f;
			selectItemObj.itemTrans.parent.gameObject.SetActive(value: true);
		}
		maskObj.SetActive(value: false);
		// The reward preview is refreshed only after all cards are shown, and then the dismantle
		// button is enabled again.
		ShowDismantleRewardRes(sureSelectShipList);
		canChaijie = true;
	}

	/// <summary>
	/// Updates the three reward slots and rebuilds the id lists used for the request; with no ships
	/// every slot shows the unknown marker and "--".
	/// </summary>
	private void ShowDismantleRewardRes(Dictionary<int, WarShipProfile> sureSelectShipList)
	{
		shipConfigIds.Clear();
		shipInsIdList.Clear();
		resChildDataDic[1].iconImg.gameObject.SetActive(sureSelectShipList.Count > 0);
		resChildDataDic[2].iconImg.gameObject.SetActive(sureSelectShipList.Count > 0);
		resChildDataDic[3].iconImg.gameObject.SetActive(sureSelectShipList.Count > 0);
		resChildDataDic[1].unknow.SetActive(sureSelectShipList.Count <= 0);
		resChildDataDic[2].unknow.SetActive(sureSelectShipList.Count <= 0);
		resChildDataDic[3].unknow.SetActive(sureSelectShipList.Count <= 0);
		TranslationConfig configData = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(78253);
		if (sureSelectShipList.Count > 0)
		{
			Dictionary<int, WarShipProfile>.Enumerator enumerator = sureSelectShipList.GetEnumerator();
			while (enumerator.MoveNext())
			{
				shipInsIdList.Add(enumerator.Current.Value.InstanceId);
				shipConfigIds.Add(enumerator.Current.Value);
			}
			enumerator.Dispose();
			List<ItemData> rewardRes = GetRewardRes(shipConfigIds);
			// Only the first three pooled reward entries are displayed; slots with no reward left
			// get "0".
			for (int i = 0; i < 3; i++)
			{
				if (i < rewardRes.Count)
				{
					ItemConfig configData2 = Singleton<DataCenter>.Instance.GetConfigData<ItemConfig>(rewardRes[i].itemid);
					resChildDataDic[i + 1].iconImg.sprite = Summoner.AssetManager.FetchSpriteSync("material", configData2.icon);
					resChildDataDic[i + 1].iconImg.SetNativeSize();
					if (configData != null)
					{
						configData.SetText(resChildDataDic[i + 1].text, rewardRes[i].itemcnt.ToString());
					}
				}
				else if (configData != null)
				{
					configData.SetText(resChildDataDic[i + 1].text, "0");
				}
			}
		}
		else
		{
			for (int j = 0; j < 3; j++)
			{
				if (configData != null)
				{
					configData.SetText(resChildDataDic[j + 1].text, "--");
				}
			}
		}
	}

	/// <summary>
	/// Sums each ship's configured dismantle items by item id, adding weapon yields when the weapon
	/// option is on; for example ship A giving item 10 x5 and ship B giving item 10 x3 plus item 20
	/// x2 yields 10:8 and 20:2.
	/// </summary>
	private List<ItemData> GetRewardRes(List<WarShipProfile> configIds)
	{
		itemIdList.Clear();
		item_dict.Clear();
		for (int i = 0; i < configIds.Count; i++)
		{
			WarShipProfile warShipProfile = configIds[i];
			WarshipConfig configData = Singleton<DataCenter>.Instance.GetConfigData<WarshipConfig>(warShipProfile.WarshipConfigID);
			int count = configData.DismantleList.Count;
			for (int j = 0; j < count; j++)
			{
				Item item = configData.DismantleList[j];
				if (item_dict.ContainsKey(item.itemid))
				{
					ItemData itemData = item_dict[item.itemid];
					itemData.itemcnt += item.itemcnt;
				}
				else
				{
					ItemData value = new ItemData(item.itemid, item.itemcnt);
					item_dict.Add(value.itemid, value);
				}
			}
			if (isInvolveWeapon)
			{
				CaculateDisHarvest(warShipProfile, item_dict);
			}
		}
		// The returned list is the shared itemIdList in dictionary enumeration order, so a later
		// call overwrites it.
		foreach (ItemData value2 in item_dict.Values)
		{
			itemIdList.Add(value2);
		}
		return itemIdList;
	}

	/// <summary>
	/// Tapping a committed card removes that ship by the key stored in the card's parent name,
	/// hides its card and refreshes the preview; keys are not renumbered here.
	/// </summary>
	private void ItemCancleBtnClick(PointerEventData data)
	{
		int key = int.Parse(data.pointerPress.transform.parent.name);
		if (sureSelectShipList.ContainsKey(key))
		{
			sureSelectShipList.Remove(key);
			selectItemDic[key + 1].itemTrans.parent.gameObject.SetActive(value: false);
			ShowDismantleRewardRes(sureSelectShipList);
			if (sureSelectShipList.Count == 11)
			{
				selectItemObj.itemTrans.parent.transform.SetSiblingIndex(sureSelectShipList.Count + 1);
				selectItemObj.itemTrans.parent.gameObject.SetActive(value: true);
				selectItemObj.anim.Play("RespairShipAnim");
			}
		}
	}

	/// <summary>
	/// Ignored while the card coroutine runs; with nothing committed a tip is shown, otherwise
	/// confirmation tips may precede the request.
	/// </summary>
	private void DimantleBtnClick(PointerEventData data)
	{
		if (!canChaijie)
		{
			return;
		}
		if (shipInsIdList.Count > 0)
		{
			string sureStr = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(50041).text;
			string cancleStr = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(50042).text;
			// Level threshold read from ConstConfig; a ship above it, or with 3 or more stars,
			// triggers the first confirmation.
			float value = Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstStrengLimit").value;
			int i = 0;
			// Ships are checked in order and the first one that needs a tip ends the loop with a
			// return; reaching the end with no tip sends the request at once.
			while (i < shipInsIdList.Count)
			{
				if (Singleton<UserManager>.Instance.GetWarshipForId(shipInsIdList[i]) != null)
				{
					if (Singleton<UserManager>.Instance.GetWarshipForId(shipInsIdList[i]).WarshipStar >= 3 || Singleton<UserManager>.Instance.GetWarshipForId(shipInsIdList[i]).Level > value)
					{
						// The delegate given to the tip box then checks every committed ship's
						// weapons for quality 3 or higher, shows a second tip if one is found, and
						// otherwise sends the request.
						UIBase<ToolTipBoxUI>.Instance.Show(EnumContentTipsType.SmallChara, EnumBtnTipsType.TwoBtn, Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(50187).text, string.Empty, cancleStr, sureStr, null, delegate
						{
							for (int shipIndex = 0; shipIndex < shipInsIdList.Count; shipIndex++)
							{
								WarShipProfile warship = Singleton<UserManager>.Instance.GetWarshipForId(shipInsIdList[shipIndex]);
								if (warship == null)
								{
									continue;
								}
								List<WeaponProfile> shipWeapons = warship.GetAllWeapon();
								for (int j = 0; j < shipWeapons.Count; j++)
								{
									Debug.Log(shipWeapons[j].Quality);
									if (shipWeapons[j].Quality >= 3)
									{
										UIBase<ToolTipBoxUI>.Instance.Show(EnumContentTipsType.SmallChara, EnumBtnTipsType.TwoBtn, Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(50175).text, string.Empty, cancleStr, sureStr, null, delegate
										{
											CJWarship();
										});
										return;
									}
								}
							}
							CJWarship();
						});
						return;
					}
					// For a ship that passed the star and level check, any weapon of quality 3 or
					// higher brings up the weapon tip; this check runs whether or not the weapon
					// option is on.
					List<WeaponProfile> allWeapon = Singleton<UserManager>.Instance.GetWarshipForId(shipInsIdList[i]).GetAllWeapon();
					for (int k = 0; k < allWeapon.Count; k++)
					{
						Debug.Log(allWeapon[k].Quality);
						if (allWeapon[k].Quality >= 3)
						{
							UIBase<ToolTipBoxUI>.Instance.Show(EnumContentTipsType.SmallChara, EnumBtnTipsType.TwoBtn, Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(50175).text, string.Empty, cancleStr, sureStr, null, delegate
							{
								CJWarship();
							});
							return;
						}
					}
				}
				i++;
			}
			CJWarship();
		}
		else
		{
			string tip = Singleton<DataCenter>.Instance.GetConfigData<TextConfig>(1212).text;
			UIBase<ShowTipsUI>.Instance.ShowTips(tip);
		}
	}

	/// <summary>
	/// Fires the dismantle voice event, then sends the committed ship ids with the current weapon
	/// option through the controller.
	/// </summary>
	private void CJWarship()
	{
		NewVersionVoiceInfo newVersionVoiceInfo = NewVersionVoiceInfo.Instance.GetNewVersionVoiceInfo(EnumUIVoice.ResearchDismissClickBtnVoice);
		Singleton<EventCenter>.Instance.SendEvent(EnumEventType.NewVersionVoice, newVersionVoiceInfo);
		controller.SendWarShipDismantleReq(shipInsIdList, isInvolveWeapon);
	}

	/// <summary>
	/// Hides the cards, drops weapons from local data when the option was on, and opens the reward
	/// dialog; the selection is cleared before the dialog closes, so CloseUICall rebuilds a row
	/// with only the plus card.
	/// </summary>
	public void DismantleSuccess(NetProto.Proto.item_change_info chang_info)
	{
		RecycleUI();
		RemoveAllWeapon(chang_info);
		List<PropData> itemDataList = PropIconHandle.Instance.GetItemDataList(chang_info, true);
		List<int> newItemList = PropIconHandle.Instance.NewItemList;
		UIBase<ShowRewardDialogUI>.Instance.ShowUI(itemDataList, newItemList, CloseUICall, EnumShowRewardTitle.CJCG);
		sureSelectShipList.Clear();
		Game.SDK.Analyse.AnalyseManager.OnEvent("ShipDismantle");
	}

	/// <summary>
	/// Only warship change entries with a negative quantity are treated as removed; each unlocked
	/// weapon on such a ship is removed from user data, while locked ones are kept, matching
	/// CaculateDisHarvest.
	/// </summary>
	private void RemoveAllWeapon(NetProto.Proto.item_change_info chang_info)
	{
		if (!isInvolveWeapon)
		{
			return;
		}
		for (int i = 0; i < chang_info.warship.Length; i++)
		{
			if (chang_info.warship[i].quanity >= 0)
			{
				continue;
			}
			WarShipProfile shipData = Singleton<UserManager>.Instance.GetShipData(chang_info.warship[i].id);
			if (!isInvolveWeapon)
			{
				continue;
			}
			for (int j = 0; j < shipData.WeaponSlots.Count; j++)
			{
				if (shipData.WeaponSlots[j].Weapon != null && !shipData.WeaponSlots[j].Weapon.IsLock)
				{
					Singleton<UserManager>.Instance.RemoveWeapon(shipData.WeaponSlots[j].Weapon.InstanceId);
				}
			}
		}
	}

	/// <summary>
	/// Adds the dismantle items of each unlocked weapon on the ship into the shared dictionary,
	/// merging counts by item id the same way as the ship's own items.
	/// </summary>
	private void CaculateDisHarvest(WarShipProfile shipProfile, Dictionary<int, ItemData> item_dict)
	{
		for (int i = 0; i < shipProfile.WeaponSlots.Count; i++)
		{
			WeaponProfile weapon = shipProfile.WeaponSlots[i].Weapon;
			if (weapon == null || weapon.IsLock)
			{
				continue;
			}
			int quality = weapon.Quality;
			for (int j = 0; j < weapon.DismantleItem.Length; j++)
			{
				Item item = weapon.DismantleItem[j];
				if (item_dict.ContainsKey(item.itemid))
				{
					ItemData itemData = item_dict[item.itemid];
					itemData.itemcnt += item.itemcnt;
					continue;
				}
				ItemData value = new ItemData(item.itemid, item.itemcnt);
				item_dict.Add(value.itemid, value);
			}
		}
	}

	private void CloseUICall()
	{
		ShowItemUI(sureSelectShipList);
	}

	private void HelpBtnClick(PointerEventData data)
	{
		string text = Singleton<DataCenter>.Instance.GetConfigData<TextConfig>(1154).text;
		UIBase<HelpTipsUI>.Instance.ShowUI(thisTransform, text);
	}

	/// <summary>
	/// Flipping the weapon option changes both the preview, through GetRewardRes, and the flag
	/// later sent with the request.
	/// </summary>
	private void ChooseWeaponClick(PointerEventData data)
	{
		isInvolveWeapon = !isInvolveWeapon;
		selectWeaponTip.SetActive(isInvolveWeapon);
		ShowDismantleRewardRes(sureSelectShipList);
	}

	/// <summary>
	/// Tapping the mask during the card coroutine makes the remaining cards appear at once and
	/// drops the mask early.
	/// </summary>
	private void MaskBtnClick(PointerEventData data)
	{
		isPlayAnim = false;
		maskObj.SetActive(value: false);
	}
}
