/*
 * Drives a collection screen that lists ship entries from config in a scrolling grid, filtered by
 * a person page, by ship types and by rarities. Opening the screen resets every filter, refreshes
 * the collection counters and rebuilds the grid through ShowShipUI, which narrows allShipList into
 * curShipDataList and hands the count to UIWarpContent. The grid calls back OnInitShipItem for
 * each visible cell and FirstInitItem once, which runs a staggered entry animation while a mask
 * blocks input. Filter and page clicks are ignored until that animation ends, and tapping a cell
 * opens either a detail screen or an acquisition-path panel.
 */
using System.Collections.Generic;
using Game.Config;
using Game.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class IllustratedPersonUI : UIBase<IllustratedPersonUI>
{

    /// <summary>
    /// Cast from SetController; the filter, ownership and counting queries all go through it, so it
    /// must be set before the screen becomes visible.
    /// </summary>
    private IllustratedPersonController controller;

    private GameObject curTypeBtn;

    private GameObject curSortBtn;

    private GameObject closeBtn;

    private UIWarpContent uiWarpContent;

    private GameObject maskObj;

    private GameObject roleInfoParent;

    private Transform typeBtnGroup;

    private Transform sortBtnGoup;

    private GameObject typeBtn;

    private GameObject sortBtn;

    private Color typeNormalColor;

    private Color typeHLColor;

    private Color chooseBgNormColor;

    private Color chooseBgHLColor;

    private Text shipNameText;

    private Text shipPathText;

    private RawImage shipIconImg;

    private Sprite ProtoIconNormSprite;

    private Sprite LinkIconNormSprite;

    private Sprite RemouldIconNormSprite;

    private Sprite ProtoIconHLSprite;

    private Sprite LinkIconHlSprite;

    private Sprite RemouldIconHLSprite;

    private Sprite ProtoContNorSprite;

    private Sprite LinkContNorSprite;

    private Sprite RemouldContNorSprite;

    private Sprite ProtoContHLSprite;

    private Sprite LinkContHLSprite;

    private Sprite RemouldContHLSprite;

    private Sprite lineNormalSprite;

    private Sprite lineHLSprite;

    private Sprite normalSprite;

    private Sprite hlSprite;

    private GameObject itemParent;

    private GameObject rateDes;

    private Text collectRateText;

    private Text collectNumText;

    private Text collectNumDesText;

    private Color unopenColor;

    /// <summary>
    /// Selected person page; PrototypeBtnClick compares against it to skip repeat clicks, and the
    /// old value picks which button to dim.
    /// </summary>
    private EnumPersonType curPersonType;

    /// <summary>
    /// Selected ship-type filters; the click handlers keep it non-empty, holding either All alone
    /// or one or more specific types.
    /// </summary>
    private List<EnumCollectShipType> curShipTypes;

    private List<EnumCollectRarityType> curRarityTypes;

    /// <summary>
    /// Built by RegisterEvent from the children of the type group, keyed by the child's position
    /// cast to the enum, so child order must follow enum order.
    /// </summary>
    private Dictionary<EnumCollectShipType,GameObject> shipTypeBtnList;

    private Dictionary<EnumCollectRarityType,GameObject> rarityBtnList;

    private Dictionary<EnumPersonType,GameObject> personBtnList;

    /// <summary>
    /// Cached references per grid cell, keyed by the 1-based realIndex from OnInitShipItem;
    /// RecycleItem walks keys 1..Count, so the keys must stay contiguous from 1.
    /// </summary>
    private Dictionary<int,ShipItemData> shipItemDataDic;

    /// <summary>
    /// Every collection config except the one with the excluded key, filled once in OnInitData and
    /// used as the source for each filtered view and for the open-ship totals.
    /// </summary>
    private List<ShipCollectionConfig> allShipList;

    /// <summary>
    /// Filtered list the grid shows; its zero-based positions are what ShowItemInfo and
    /// ShipItemClick index into.
    /// </summary>
    private List<ShipCollectionConfig> curShipDataList;

    /// <summary>
    /// True from the moment ShowShipUI starts the grid until the entry animation finishes or the
    /// mask is tapped; while it is set the filter and page clicks return early, and ShowItemInfo
    /// leaves cell visibility to the coroutine.
    /// </summary>
    private bool isPlayAnim;

    public override string ComponentName => "IllustratedPersonUI";

    protected override string ComponentPath => "IllustratedPersonUI";

    public override EnumUIType ComponentType => EnumUIType.Camp;

    public override void SetController(Controller c)
	{
		controller = c as IllustratedPersonController;
	}

	/// <summary>
	/// Resolves all widgets by path, then loads sprites and creates the collections before
	/// RegisterEvent, which clears and fills the dictionaries OnInitData creates and would fail on
	/// null ones.
	/// </summary>
	protected override void OnLoad()
	{
		closeBtn = GetUIObject("ShipItems/screen_group/CloseTypeBtn");
		uiWarpContent = GetUIObject("ShipItems/ScrollView").GetComponent<UIWarpContent>();
		uiWarpContent.goItemPrefab = "kapai_button_item2_handbook";
		uiWarpContent.onInitializeItem = OnInitShipItem;
		// Called once per grid initialisation and used to start the entry animation over the first
		// visible cells.
		uiWarpContent.onFirstInitializeItem = FirstInitItem;
		maskObj = GetUIObject("ShipItems/Mask");
		typeBtnGroup = GetUIObject("ShipItems/screen_group/XSZL_but_group/ShipTypeBtnGroup").transform;
		sortBtnGoup = GetUIObject("ShipItems/screen_group/PLFS_but_group/RankTypeBtnGroup").transform;
		typeBtn = GetUIObject("ShipItems/screen_group/XSZL_but_group/Btn");
		sortBtn = GetUIObject("ShipItems/screen_group/PLFS_but_group/Btn");
		itemParent = GetUIObject("ShipItems/ScrollView/ScrollRect/ItemParent");
		rateDes = GetUIObject("collection/Text_out");
		collectRateText = GetUIObject("collection/Text_in").GetComponent<Text>();
		collectNumDesText = GetUIObject("collection/collectNumDes").GetComponent<Text>();
		collectNumText = GetUIObject("collection/personNum").GetComponent<Text>();
		roleInfoParent = GetUIObject("roleInfo");
		shipIconImg = GetUIObject("roleInfo/frame/role").GetComponent<RawImage>();
		shipNameText = GetUIObject("roleInfo/frame/name").GetComponent<Text>();
		shipPathText = GetUIObject("roleInfo/frame/info").GetComponent<Text>();
		LoadRes();
		OnInitData();
		RegisterEvent();
		// Cleared here so the first OnVisible performs a full reset.
		IsReturn = false;
	}

	/// <summary>
	/// IsReturn is set when ShipItemClick forwards to the detail screen, so coming back skips this
	/// block and keeps the chosen filters and page; any other showing resets to All/All on the
	/// Prototype page.
	/// </summary>
	protected override void OnVisible()
	{
		base.OnVisible();
		if (!IsReturn)
		{
			roleInfoParent.SetActive(false);
			curShipTypes.Clear();
			curRarityTypes.Clear();
			curRarityTypes.Add(EnumCollectRarityType.All);
			curShipTypes.Add(EnumCollectShipType.All);
			curPersonType = EnumPersonType.Prototype;
			InitShipTypeBtnState();
			InitRarityTypeBtnState();
			InitPersonTypeBtnState();
			UpdateCollectNum(curPersonType);
			// Passing null is fine because the handler ignores its event argument; it just
			// collapses both dropdown groups.
			CloseSortBtnClick(null);
			ShowShipUI(curShipTypes, curRarityTypes, curPersonType);
		}
	}

	public void OpenUI(GameObject parent)
	{
		SetVisible(true);
		// Reparents after showing, so the screen ends up under the caller's object.
		thisTransform.parent = parent.transform;
	}

	public void CloseUI()
	{
		// Resetting the flag makes the next open start from default filters even if the last exit
		// went through the detail screen.
		IsReturn = false;
		SetVisible(false);
	}

	protected override void OnUnLoad()
	{
		shipItemDataDic.Clear();
		allShipList.Clear();
		curShipDataList.Clear();
		// Releases the cell prefab named in OnLoad; the cached lists are cleared so a later load
		// starts from a fresh config read.
		Summoner.AssetManager.Unload("kapai_button_item2_handbook", false);
	}

	/// <summary>
	/// The grid supplies zero-based indices; both are shifted to 1-based here, so grid slot 0
	/// showing data entry 4 becomes realIndex 1 and dataIndex 5, and ShowItemInfo later subtracts
	/// one again to reach curShipDataList.
	/// </summary>
	public void OnInitShipItem(GameObject go, int dataIndex, int realIndex)
	{
		dataIndex++;
		realIndex++;
		shipItemDataDic = InitShipItemData(go, dataIndex, realIndex, shipItemDataDic, ShipItemClick);
		ShipItemData shipItemData = shipItemDataDic[realIndex];
		ShowItemInfo(shipItemData, dataIndex, curShipDataList);
	}

	/// <summary>
	/// Hides every cached cell by zeroing its alpha before the grid is rebuilt, so cells stay
	/// invisible until the animation or ShowItemInfo makes them visible again.
	/// </summary>
	private void RecycleItem()
	{
		for (int i = 1; i <= shipItemDataDic.Count; i++)
		{
			shipItemDataDic[i].canvasGroup.alpha = 0f;
		}
		uiWarpContent.Recycle();
	}

	/// <summary>
	/// Filters in three stages (page, then ship type, then rarity) and then applies an open check:
	/// when both filter lists hold All, every ship on the page is listed, unopened ones included;
	/// with any specific filter only open ships remain.
	/// </summary>
	private void ShowShipUI(List<EnumCollectShipType> shipTypes, List<EnumCollectRarityType> rarityTypes, EnumPersonType curPersonType = EnumPersonType.Prototype)
	{
		RecycleItem();
		List<ShipCollectionConfig> shipList = controller.GetShipListByPageType(allShipList, curPersonType);
		List<ShipCollectionConfig> shipListByShipType = controller.GetShipListByShipType(shipList, shipTypes);
		List<ShipCollectionConfig> shipListByRarityType = controller.GetShipListByRarityType(shipListByShipType, rarityTypes);
		int index = 0;
		bool isAllInShipTypes = controller.IsAllInShipTypes(shipTypes, out index);
		int index2 = 0;
		bool isAllInRarityTypes = controller.IsAllInRarityTypes(rarityTypes, out index2);
		curShipDataList.Clear();
		for (int i = 0; i < shipListByRarityType.Count; i++)
		{
			if (isAllInShipTypes && isAllInRarityTypes != false)
			{
				curShipDataList.Add(shipListByRarityType[i]);
			}
			else if (shipListByRarityType[i].open)
			{
				curShipDataList.Add(shipListByRarityType[i]);
			}
		}
		// Three visible rows of five cells; the animation coroutine reads these same values to
		// size its first screen, so they are set before Init.
		uiWarpContent.viewCount = 3;
		uiWarpContent.maxPerLine = 5;
		// An empty result leaves the grid recycled and does not start the animation, so isPlayAnim
		// is not raised for an empty view.
		if (curShipDataList.Count > 0)
		{
			isPlayAnim = true;
			uiWarpContent.Init(curShipDataList.Count);
		}
	}

	/// <summary>
	/// Each person page has a normal and highlighted icon sprite and content sprite, plus a shared
	/// normal/highlight line sprite, swapped in by SetPrototypeBtnUIState.
	/// </summary>
	private void LoadRes()
	{
		lineHLSprite = Summoner.AssetManager.FetchSpriteSync("bookUI", "book_qiehuan_bg2");
		lineNormalSprite = Summoner.AssetManager.FetchSpriteSync("bookUI", "book_qiehuan_bg23");
		ProtoIconHLSprite = Summoner.AssetManager.FetchSpriteSync("bookUI", "book_txt_icon1");
		ProtoIconNormSprite = Summoner.AssetManager.FetchSpriteSync("bookUI", "book_txt_icon2");
		LinkIconHlSprite = Summoner.AssetManager.FetchSpriteSync("bookUI", "book_txt_icon3");
		LinkIconNormSprite = Summoner.AssetManager.FetchSpriteSync("bookUI", "book_txt_icon4");
		RemouldIconHLSprite = Summoner.AssetManager.FetchSpriteSync("bookUI", "book_txt_icon5");
		RemouldIconNormSprite = Summoner.AssetManager.FetchSpriteSync("bookUI", "book_txt_icon6");
		ProtoContNorSprite = Summoner.AssetManager.FetchSpriteSync("bookUI", "book_txt_yuanxing01");
		ProtoContHLSprite = Summoner.AssetManager.FetchSpriteSync("bookUI", "book_txt_yuanxing02");
		LinkContNorSprite = Summoner.AssetManager.FetchSpriteSync("bookUI", "book_txt_liandong01");
		LinkContHLSprite = Summoner.AssetManager.FetchSpriteSync("bookUI", "book_txt_liandong02");
		RemouldContNorSprite = Summoner.AssetManager.FetchSpriteSync("bookUI", "book_txt_gaizao01");
		RemouldContHLSprite = Summoner.AssetManager.FetchSpriteSync("bookUI", "book_txt_gaizao02");
	}

	private void OnInitData()
	{
		// Normal and highlighted colours for filter labels and their backgrounds; unopenColor is
		// white at alpha 117 and tints the placeholder icon of unopened ships.
		typeNormalColor = new Color32(220, 225, 230, byte.MaxValue);
		typeHLColor = new Color32(57, 77, 99, byte.MaxValue);
		chooseBgNormColor = new Color32(107, 106, 107, byte.MaxValue);
		chooseBgHLColor = new Color32(55, 76, 104, byte.MaxValue);
		unopenColor = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, 117);
		curShipTypes = new List<EnumCollectShipType>();
		curRarityTypes = new List<EnumCollectRarityType>();
		shipTypeBtnList = new Dictionary<EnumCollectShipType, GameObject>();
		rarityBtnList = new Dictionary<EnumCollectRarityType, GameObject>();
		personBtnList = new Dictionary<EnumPersonType, GameObject>();
		shipItemDataDic = new Dictionary<int, ShipItemData>();
		allShipList = new List<ShipCollectionConfig>();
		curShipDataList = new List<ShipCollectionConfig>();
		normalSprite = Summoner.AssetManager.FetchSpriteSync("bookUI", "book_num01");
		hlSprite = Summoner.AssetManager.FetchSpriteSync("bookUI", "book_num02");
		List<IConfig> configList = Singleton<DataCenter>.Instance.GetConfigList<ShipCollectionConfig>();
		for (int i = 0; i < configList.Count; i++)
		{
		    // The config entry with this key is left out of both lists, so it never appears in the
		    // grid or in open-ship counts.
		    if (configList[i].Key == 90002)
		    {
		        continue;
		    }
			allShipList.Add(configList[i] as ShipCollectionConfig);
			curShipDataList.Add(configList[i] as ShipCollectionConfig);
		}
	}

	/// <summary>
	/// Hooks fixed buttons, then walks the three button groups, whose children are found by the
	/// names "0", "1", ... and mapped to enum values by that number; a missing child name breaks
	/// the lookup for that index.
	/// </summary>
	private void RegisterEvent()
	{
		EventTriggerListener.Get(closeBtn).onClick = CloseSortBtnClick;
		EventTriggerListener.Get(maskObj).onClick = MaskBtnClick;
		EventTriggerListener.Get(typeBtn).onClick = ShipTypeBtnClick;
		EventTriggerListener.Get(sortBtn).onClick = SortBtnClick;
		EventTriggerListener.Get(roleInfoParent).onClick = RoleInfoCloseClick;
		shipTypeBtnList.Clear();
		rarityBtnList.Clear();
		personBtnList.Clear();
		GameObject uIObject = GetUIObject("ShipItems/screen_group/XSZL_but_group/ShipTypeBtnGroup");
		GameObject uIObject2 = GetUIObject("ShipItems/screen_group/PLFS_but_group/RankTypeBtnGroup");
		GameObject uIObject3 = GetUIObject("PersonType");
		for (int i = 0; i < uIObject.transform.childCount; i++)
		{
			GameObject uIObject4 = GetUIObject(uIObject.transform, i.ToString());
			shipTypeBtnList.Add((EnumCollectShipType)i, uIObject4);
			// The handler listens on the inner Btn, and TypeSelectBtnClick reads the numeric name
			// from that button's parent.
			EventTriggerListener.Get(GetUIObject(uIObject4.transform, "Btn")).onClick = TypeSelectBtnClick;
		}
		for (int j = 0; j < uIObject2.transform.childCount; j++)
		{
			GameObject uIObject5 = GetUIObject(uIObject2.transform, j.ToString());
			rarityBtnList.Add((EnumCollectRarityType)j, uIObject5);
			EventTriggerListener.Get(GetUIObject(uIObject5.transform, "Btn")).onClick = RaritySelectBtnClick;
		}
		for (int k = 0; k < uIObject3.transform.childCount; k++)
		{
			personBtnList.Add((EnumPersonType)k, GetUIObject("PersonType/" + k));
			// Here the click object itself carries the numeric name, which PrototypeBtnClick
			// parses directly.
			EventTriggerListener.Get(GetUIObject("PersonType/" + k)).onClick = PrototypeBtnClick;
		}
	}

	private void CloseSortBtnClick(PointerEventData data)
	{
		typeBtnGroup.gameObject.SetActive(false);
		sortBtnGoup.gameObject.SetActive(false);
		closeBtn.gameObject.SetActive(false);
	}

	/// <summary>
	/// Also the completion path of the entry animation; clearing isPlayAnim re-enables the filter
	/// clicks and makes the coroutine show remaining cells without animation.
	/// </summary>
	private void MaskBtnClick(PointerEventData data)
	{
		isPlayAnim = false;
		maskObj.SetActive(false);
	}

	private void ShipTypeBtnClick(PointerEventData data)
	{
		typeBtnGroup.gameObject.SetActive(true);
		sortBtnGoup.gameObject.SetActive(false);
		closeBtn.gameObject.SetActive(true);
	}

	private void SortBtnClick(PointerEventData data)
	{
		typeBtnGroup.gameObject.SetActive(false);
		sortBtnGoup.gameObject.SetActive(true);
		closeBtn.gameObject.SetActive(true);
	}

	private void RoleInfoCloseClick(PointerEventData data)
	{
	    roleInfoParent.SetActive(false);
	}

	/// <summary>
	/// The pressed object's parent name is parsed as the zero-based position in curShipDataList;
	/// unopened entries do nothing. Unowned ships show an in-place panel with name, portrait and
	/// acquisition paths, and owned ships forward to the detail screen.
	/// </summary>
	private void ShipItemClick(PointerEventData data)
	{
		int itemIndex = int.Parse(data.pointerPress.transform.parent.name);
		if (!curShipDataList[itemIndex].open)
		{
		    return;
		}
		bool owned = controller.IsOwnShip(curShipDataList[itemIndex].figureId);
		WarshipConfig configData = DataCenter.Instance.GetConfigData<WarshipConfig>(curShipDataList[itemIndex].figureId);
		if (!owned)
		{
		    // Collects one line per acquisition-path translation found, each followed by a
		    // newline; paths with no translation entry are skipped, and an empty list leaves the
		    // string empty.
		    string pathStr = string.Empty;
		    ItemConfig configData2 = DataCenter.Instance.GetConfigData<ItemConfig>(curShipDataList[itemIndex].figureId);
		    if (configData2 != null && configData2.GetWayList.Count > 0)
		    {
		        int count = configData2.GetWayList.Count;
		        for (int i = 0; i < count; i++)
		        {
		            TranslationConfig configData3 = DataCenter.Instance.GetConfigData<TranslationConfig>(configData2.GetWayList[i]);
		            if (configData3 != null)
		            {
		                pathStr = pathStr + configData3.text + "\n";
		            }
		        }
		    }
		    ShipFigureConfig configData4 = DataCenter.Instance.GetConfigData<ShipFigureConfig>(curShipDataList[itemIndex].figureId);
		    Texture2D texture2D = Summoner.AssetManager.LoadTextureSync(configData4.roleName);
		    if ((bool)texture2D)
		    {
		        // The portrait is set as a texture property on the image's material instead of as
		        // the RawImage texture; if loading fails the previous portrait stays.
		        shipIconImg.material.SetTexture("_jiaose", texture2D);
		    }
		    TranslationConfig configData5 = DataCenter.Instance.GetConfigData<TranslationConfig>(13058026);
		    TranslationConfig configData6 = DataCenter.Instance.GetConfigData<TranslationConfig>(13058025);
		    if (configData5 != null)
		    {
		        configData5.SetText(shipNameText, configData.name);
		    }
		    if (configData6 != null)
		    {
		        configData6.SetText(shipPathText, pathStr);
		    }
		    roleInfoParent.SetActive(true);
		    return;
		}
        // The detail screen reads CurShipConfig when shown, so it is assigned before Forward;
        // IsReturn then preserves this screen's filters when the user comes back.
        UIBase<IllustrateCharacterDetailUI>.Instance.CurShipConfig = configData;
		UIManager.Instance.Forward(UIBase<IllustrateCharacterDetailUI>.Instance);
        IsReturn = true;
	}

	/// <summary>
	/// Moves the highlight from the current page button to the clicked one, refreshes the counters,
	/// and only then stores the new page and rebuilds the grid; clicking the active page does
	/// nothing.
	/// </summary>
	private void PrototypeBtnClick(PointerEventData data)
	{
		if (isPlayAnim)
		{
			return;
		}
		GameObject gameObject = data.pointerPress.gameObject;
		int typeValue = int.Parse(data.pointerPress.gameObject.name);
		EnumPersonType enumPersonType = (EnumPersonType)typeValue;
		if (curPersonType != enumPersonType)
		{
			if (personBtnList.ContainsKey(curPersonType))
			{
				EnumPersonType enumPersonType2 = curPersonType;
				if (enumPersonType2 != EnumPersonType.Prototype)
				{
					if (enumPersonType2 != EnumPersonType.Linkage)
					{
						if (enumPersonType2 == EnumPersonType.Remould)
						{
							SetPrototypeBtnUIState(personBtnList[curPersonType], isSelect: false, RemouldIconNormSprite, RemouldContNorSprite, lineNormalSprite);
						}
					}
					else
					{
						SetPrototypeBtnUIState(personBtnList[curPersonType], isSelect: false, LinkIconNormSprite, LinkContNorSprite, lineNormalSprite);
					}
				}
				else
				{
					SetPrototypeBtnUIState(personBtnList[curPersonType], isSelect: false, ProtoIconNormSprite, ProtoContNorSprite, lineNormalSprite);
				}
			}
			if (personBtnList.ContainsKey(enumPersonType))
			{
				switch (enumPersonType)
				{
				case EnumPersonType.Prototype:
					SetPrototypeBtnUIState(personBtnList[enumPersonType], isSelect: true, ProtoIconHLSprite, ProtoContHLSprite, lineHLSprite);
					break;
				case EnumPersonType.Linkage:
					SetPrototypeBtnUIState(personBtnList[enumPersonType], isSelect: true, LinkIconHlSprite, LinkContHLSprite, lineHLSprite);
					break;
				case EnumPersonType.Remould:
					SetPrototypeBtnUIState(personBtnList[enumPersonType], isSelect: true, RemouldIconHLSprite, RemouldContHLSprite, lineHLSprite);
					break;
				}
			}
			UpdateCollectNum(enumPersonType);
			curPersonType = enumPersonType;
			ShowShipUI(curShipTypes, curRarityTypes, curPersonType);
		}
	}

	/// <summary>
	/// Toggles a ship type in curShipTypes while keeping All exclusive. For example [All] then
	/// clicking type 2 gives [2]; [2, 3] then clicking All gives [All]; [2] then clicking 2 empties
	/// the list, which falls back to [All].
	/// </summary>
	private void TypeSelectBtnClick(PointerEventData data)
	{
		if (isPlayAnim)
		{
			return;
		}
		GameObject gameObject = data.pointerPress.transform.parent.gameObject;
		int typeValue = int.Parse(gameObject.name);
		EnumCollectShipType enumCollectShipType = (EnumCollectShipType)typeValue;
		int index = 0;
		bool selected = controller.CheckTypeExistInShipTypes(curShipTypes, enumCollectShipType, out index);
		if (!selected)
		{
			int index2 = 0;
			// All and a specific type never coexist, so choosing a specific type while All is
			// active first removes All and dims its button.
			bool allSelected = controller.IsAllInShipTypes(curShipTypes, out index2);
			if (allSelected)
			{
			    curShipTypes.RemoveAt(index2);
			    if (shipTypeBtnList.ContainsKey(EnumCollectShipType.All))
			    {
			        SetTypeBtnState(shipTypeBtnList[EnumCollectShipType.All], normalSprite, typeNormalColor, chooseBgNormColor, false);
			    }
			    if (shipTypeBtnList.ContainsKey(enumCollectShipType))
			    {
			        SetTypeBtnState(shipTypeBtnList[enumCollectShipType], hlSprite, typeHLColor, chooseBgHLColor, true);
			    }
			}
			else if (enumCollectShipType == EnumCollectShipType.All)
			{
				// Choosing All with specific types active drops them and resets every button so
				// only index 0 is highlighted; All is then added below.
				curShipTypes.Clear();
				InitShipTypeBtnState();
			}
			else if (shipTypeBtnList.ContainsKey(enumCollectShipType))
			{
			    SetTypeBtnState(shipTypeBtnList[enumCollectShipType], hlSprite, typeHLColor, chooseBgHLColor, true);
			}
			curShipTypes.Add(enumCollectShipType);
		}
		else
		{
		    // Deselecting uses the index found by the controller check; clicking All while it is
		    // the sole entry takes this path too, empties the list and re-adds All.
		    curShipTypes.RemoveAt(index);
		    if (shipTypeBtnList.ContainsKey(enumCollectShipType))
		    {
		        SetTypeBtnState(shipTypeBtnList[enumCollectShipType], normalSprite, typeNormalColor, chooseBgNormColor, false);
		    }
		    if (curShipTypes.Count == 0)
		    {
		        curShipTypes.Add(EnumCollectShipType.All);
		        SetTypeBtnState(shipTypeBtnList[EnumCollectShipType.All], hlSprite, typeHLColor, chooseBgNormColor, true);
		    }
		}
		ShowShipUI(curShipTypes, curRarityTypes, curPersonType);
	}

	/// <summary>
	/// Same toggle rules as TypeSelectBtnClick, applied to curRarityTypes and the rarity buttons.
	/// </summary>
	private void RaritySelectBtnClick(PointerEventData data)
	{
		if (isPlayAnim)
		{
			return;
		}
		GameObject gameObject = data.pointerPress.transform.parent.gameObject;
		int typeValue = int.Parse(gameObject.name);
		EnumCollectRarityType enumCollectRarityType = (EnumCollectRarityType)typeValue;
		int index = 0;
		bool selected = controller.CheckTypeExistInRarityTypes(curRarityTypes, enumCollectRarityType, out index);
		if (!selected)
		{
			int index2 = 0;
			bool allSelected = controller.IsAllInRarityTypes(curRarityTypes, out index2);
			if (allSelected)
			{
			    curRarityTypes.RemoveAt(index2);
			    if (rarityBtnList.ContainsKey(EnumCollectRarityType.All))
			    {
			        SetTypeBtnState(rarityBtnList[EnumCollectRarityType.All], normalSprite, typeNormalColor, chooseBgNormColor, false);
			    }
			    if (rarityBtnList.ContainsKey(enumCollectRarityType))
			    {
			        SetTypeBtnState(rarityBtnList[enumCollectRarityType], hlSprite, typeHLColor, chooseBgHLColor, true);
			    }
			}
			else if (enumCollectRarityType == EnumCollectRarityType.All)
			{
			    curRarityTypes.Clear();
			    InitRarityTypeBtnState();
			}
			else if (rarityBtnList.ContainsKey(enumCollectRarityType))
			{
			    SetTypeBtnState(rarityBtnList[enumCollectRarityType], hlSprite, typeHLColor, chooseBgHLColor, true);
			}
			curRarityTypes.Add(enumCollectRarityType);
		}
		else
		{
		    curRarityTypes.RemoveAt(index);
		    if (rarityBtnList.ContainsKey(enumCollectRarityType))
		    {
		        SetTypeBtnState(rarityBtnList[enumCollectRarityType], normalSprite, typeNormalColor, chooseBgNormColor, false);
		    }
		    if (curRarityTypes.Count == 0)
		    {
		        curRarityTypes.Add(EnumCollectRarityType.All);
		        SetTypeBtnState(rarityBtnList[EnumCollectRarityType.All], hlSprite, typeHLColor, chooseBgNormColor, true);
		    }
		}
		ShowShipUI(curShipTypes, curRarityTypes, curPersonType);
	}

	/// <summary>
	/// Picks the page label translation for the given page and passes its text on; if that entry is
	/// missing the counters are left unchanged.
	/// </summary>
	private void UpdateCollectNum(EnumPersonType personType)
	{
		switch (personType)
		{
		case EnumPersonType.Prototype:
		{
			TranslationConfig configData3 = DataCenter.Instance.GetConfigData<TranslationConfig>(13058018);
			if (configData3 != null)
			{
			    SetCollectNum(EnumPersonType.Prototype, configData3.text);
			}
			break;
		}
		case EnumPersonType.Linkage:
		{
			TranslationConfig configData2 = DataCenter.Instance.GetConfigData<TranslationConfig>(13058022);
			if (configData2 != null)
			{
			    SetCollectNum(EnumPersonType.Linkage, configData2.text);
			}
			break;
		}
		case EnumPersonType.Remould:
		{
			TranslationConfig configData = DataCenter.Instance.GetConfigData<TranslationConfig>(13058023);
			if (configData != null)
			{
			    SetCollectNum(EnumPersonType.Remould, configData.text);
			}
			break;
		}
		}
	}

	/// <summary>
	/// Writes the page label, the owned count and, except on the Linkage page, a completion
	/// percentage. Prototype shows owned against open ships, while Remould and Linkage show the
	/// owned number alone.
	/// </summary>
	private void SetCollectNum(EnumPersonType personType, string str)
	{
		TranslationConfig configData = DataCenter.Instance.GetConfigData<TranslationConfig>(13058020);
		TranslationConfig configData2 = DataCenter.Instance.GetConfigData<TranslationConfig>(13058021);
		TranslationConfig configData3 = DataCenter.Instance.GetConfigData<TranslationConfig>(13058019);
		if (configData2 != null)
		{
		    configData2.SetText(collectNumDesText, str);
		}
		if (configData != null)
		{
		    configData.SetText(collectNumText, string.Empty, string.Empty);
		}
		int ownShipNumByPersonType = controller.GetOwnShipNumByPersonType(personType);
		int openShipList = controller.GetOpenShipList(allShipList, personType);
		if (personType == EnumPersonType.Prototype)
		{
		    configData.SetText(collectNumText, ownShipNumByPersonType, openShipList);
		}
		else if (personType == EnumPersonType.Remould || personType == EnumPersonType.Linkage)
		{
		    collectNumText.text = ownShipNumByPersonType.ToString();
		}
		if (personType == EnumPersonType.Linkage)
		{
			rateDes.gameObject.SetActive(false);
			collectRateText.enabled = false;
		}
		else
		{
			rateDes.gameObject.SetActive(true);
			collectRateText.enabled = true;
			// Percentage is rounded up: 7 owned of 20 open gives 0.35, shown as 35; 1 of 3 gives
			// 33.33, shown as 34; zero open ships shows 0 instead of dividing by zero.
			float rate = 0f;
			if (openShipList != 0)
			{
				rate = 1f * ownShipNumByPersonType / openShipList;
			}
			if (configData3 != null)
			{
			    configData3.SetText(collectRateText, Mathf.CeilToInt(rate * 100f));
			}
		}
	}

	/// <summary>
	/// Restores the default page look: Prototype highlighted, the other two dimmed, iterating over
	/// as many indices as there are page buttons.
	/// </summary>
	private void InitPersonTypeBtnState()
	{
		for (int i = 0; i < personBtnList.Count; i++)
		{
			switch ((EnumPersonType)i)
			{
			case EnumPersonType.Prototype:
				SetPrototypeBtnUIState(personBtnList[EnumPersonType.Prototype], isSelect: true, ProtoIconHLSprite, ProtoContHLSprite, lineHLSprite);
				break;
			case EnumPersonType.Linkage:
				SetPrototypeBtnUIState(personBtnList[EnumPersonType.Linkage], isSelect: false, LinkIconNormSprite, LinkContNorSprite, lineNormalSprite);
				break;
			case EnumPersonType.Remould:
				SetPrototypeBtnUIState(personBtnList[EnumPersonType.Remould], isSelect: false, RemouldIconNormSprite, RemouldContNorSprite, lineNormalSprite);
				break;
			}
		}
	}

	/// <summary>
	/// Highlights the button at index 0 and dims the rest; OnVisible and the All branch of
	/// TypeSelectBtnClick pair this with a list holding only All, so the look matches the list only
	/// when All is the first child.
	/// </summary>
	private void InitShipTypeBtnState()
	{
		for (int i = 0; i < shipTypeBtnList.Count; i++)
		{
			if (i == 0)
			{
				SetTypeBtnState(shipTypeBtnList[(EnumCollectShipType)i], hlSprite, typeHLColor, chooseBgHLColor, true);
			}
			else
			{
				SetTypeBtnState(shipTypeBtnList[(EnumCollectShipType)i], normalSprite, typeNormalColor, chooseBgNormColor, false);
			}
		}
	}

	private void InitRarityTypeBtnState()
	{
		for (int i = 0; i < rarityBtnList.Count; i++)
		{
			if (i == 0)
			{
				SetTypeBtnState(rarityBtnList[(EnumCollectRarityType)i], hlSprite, typeHLColor, chooseBgHLColor, true);
			}
			else
			{
				SetTypeBtnState(rarityBtnList[(EnumCollectRarityType)i], normalSprite, typeNormalColor, chooseBgNormColor, false);
			}
		}
	}

	/// <summary>
	/// Swaps the three sprites of a page button and shows its img1 child only when selected; if any
	/// of the four children is missing nothing changes.
	/// </summary>
	private void SetPrototypeBtnUIState(GameObject btnParent, bool isSelect, Sprite iconSprite, Sprite contentSprite, Sprite lineSprite)
	{
		GameObject uIObject = GetUIObject(btnParent.transform, "img1");
		Image iconImg = GetUIObject(btnParent.transform, "icon").GetComponent<Image>();
		Image lineImg = GetUIObject(btnParent.transform, "img2").GetComponent<Image>();
		Image contentImg = GetUIObject(btnParent.transform, "img3").GetComponent<Image>();
		if (!(uIObject == null) && !(iconImg == null) && !(lineImg == null) && !(contentImg == null))
		{
			uIObject.gameObject.SetActive(isSelect);
			iconImg.sprite = iconSprite;
			lineImg.sprite = lineSprite;
			contentImg.sprite = contentSprite;
		}
	}

	/// <summary>
	/// Sets frame sprite, label colour, background colour and the selection marker of one filter
	/// button; a missing marker, label or background child logs an error and leaves the button
	/// untouched.
	/// </summary>
	private void SetTypeBtnState(GameObject btnParent, Sprite frameSprite, Color txtColor, Color chooseBgColor, bool isSelect)
	{
		Image frameImg = btnParent.transform.Find("Btn").GetComponent<Image>();
		Text label = btnParent.transform.Find("Text").GetComponent<Text>();
		Transform transform = btnParent.transform.Find("chooose");
		Image chooseBg = btnParent.transform.Find("chooseBg").GetComponent<Image>();
		if (transform == null || label == null || chooseBg == null)
		{
		    UDebug.LogError("find fail");
		    return;
		}
		frameImg.sprite = frameSprite;
		label.color = txtColor;
		chooseBg.color = chooseBgColor;
		transform.gameObject.SetActive(isSelect);
	}

	public void FirstInitItem()
	{
		Singleton<Manager.CoroutineManager>.Instance.StartCoroutine(ShowItemInfoPlayAnim(curShipDataList));
	}

	/// <summary>
	/// Plays the entry animation over at most one screen of cells: with 15 visible slots and 8
	/// entries maxIndex is 7, with 20 entries it is 14. The last of these cells reports completion,
	/// which calls PlayAnimFinish and lifts the mask.
	/// </summary>
	private System.Collections.IEnumerator ShowItemInfoPlayAnim(List<ShipCollectionConfig> curShipDataList)
	{
		maskObj.SetActive(true);
		int maxView = uiWarpContent.viewCount * uiWarpContent.maxPerLine;
		int maxIndex;
		if (maxView > curShipDataList.Count)
		{
			maxIndex = curShipDataList.Count - 1;
		}
		else
		{
			maxIndex = maxView - 1;
		}
		if (curShipDataList.Count > 0)
		{
			AnimationCallUI animationCallUI = GetUIObject(itemParent.transform, maxIndex + "/kapai_button_item").GetComponent<AnimationCallUI>();
			animationCallUI.onItemPlayAnimationComplete = PlayAnimFinish;
		}
		else
		{
			PlayAnimFinish(null);
		}
		// Cells start 0.02 seconds apart; once isPlayAnim is cleared, by completion or a tap on
		// the mask, the remaining cells are made visible at once instead of animated.
		for (int i = 0; i <= maxIndex; i++)
		{
			GameObject itemObj = GetUIObject(itemParent.transform, i.ToString());
			yield return StaticCoroutine.WaitForSecond(0.02f);
			if (isPlayAnim)
			{
				GetUIObject(itemObj.transform, "kapai_button_item").GetComponent<Animation>().Play("RespairShipAnim");
			}
			else
			{
				GetUIObject(itemObj.transform, "kapai_button_item").GetComponent<CanvasGroup>().alpha = 1f;
			}
		}
	}

	private void PlayAnimFinish(GameObject go)
	{
		MaskBtnClick(null);
	}

	/// <summary>
	/// Fills one cell from curShipDataList at dataIndex - 1 and skips indices past the end. Owned
	/// ships get the full icon, star background, type icon and shadow with the mask off; unopened
	/// ones get a placeholder icon, a replacement name and a one-star background; open but unowned
	/// ones show the real icon with the not-got mark and the mask on.
	/// </summary>
	private void ShowItemInfo(ShipItemData shipItemData, int dataIndex, List<ShipCollectionConfig> shipDataList)
	{
		if (shipDataList.Count > dataIndex - 1)
		{
			bool owned = controller.IsOwnShip(shipDataList[dataIndex - 1].figureId);
			ShipFigureConfig configData = DataCenter.Instance.GetConfigData<ShipFigureConfig>(shipDataList[dataIndex - 1].figureId);
			WarshipConfig configData2 = DataCenter.Instance.GetConfigData<WarshipConfig>(shipDataList[dataIndex - 1].figureId);
			// All six stars are hidden on every fill, so a reused cell carries no stars over from
			// its previous entry.
			for (int i = 0; i < 6; i++)
			{
				shipItemData.starList[i].SetActive(false);
			}
			shipItemData.dataIndex = dataIndex;
			TranslationConfig configData3 = DataCenter.Instance.GetConfigData<TranslationConfig>(13050000);
			TranslationConfig configData4 = DataCenter.Instance.GetConfigData<TranslationConfig>(shipDataList[dataIndex - 1].number);
			if (configData3 != null && configData4 != null)
			{
			    configData3.SetText(shipItemData.numText, configData4.text);
			}
			shipItemData.maskObj.SetActive(true);
			shipItemData.unGetMark.SetActive(false);
			TranslationConfig configData5 = DataCenter.Instance.GetConfigData<TranslationConfig>(13052024);
			if (configData5 != null)
			{
			    configData5.SetText(shipItemData.nameText, configData2.name);
			}
			if (owned)
			{
				shipItemData.maskObj.SetActive(false);
				shipItemData.typeImg.gameObject.SetActive(true);
				controller.GetShipBGSpriteNameByStarts(shipItemData.gradient, shipDataList[dataIndex - 1].star);
				CommonFunction.GetShipTypeIconNameByType(shipItemData.typeImg, shipDataList[dataIndex - 1].Class);
				if (configData5 != null)
				{
				    configData5.SetText(shipItemData.nameText, configData2.name);
				}
				Sprite sprite = Summoner.AssetManager.LoadSpriteSync(configData.iconMax);
				shipItemData.iconImg.sprite = sprite;
				shipItemData.shadowImg.sprite = sprite;
				shipItemData.iconImg.color = Color.white;
				shipItemData.shadowImg.gameObject.SetActive(true);
			}
			else
			{
				if (!shipDataList[dataIndex - 1].open)
				{
					controller.GetShipBGSpriteNameByStarts(shipItemData.gradient, 1);
					shipItemData.typeImg.gameObject.SetActive(false);
					TranslationConfig configData6 = DataCenter.Instance.GetConfigData<TranslationConfig>(13052021);
					if (configData5 != null && configData6 != null)
					{
					    configData5.SetText(shipItemData.nameText, configData6.text);
					}
					shipItemData.iconImg.sprite = Summoner.AssetManager.LoadSpriteSync("icon_a_c_Joyce");
					shipItemData.iconImg.color = unopenColor;
				}
				else
				{
					shipItemData.unGetMark.SetActive(true);
					shipItemData.typeImg.gameObject.SetActive(true);
					controller.GetShipBGSpriteNameByStarts(shipItemData.gradient, shipDataList[dataIndex - 1].star);
					CommonFunction.GetShipTypeIconNameByType(shipItemData.typeImg, shipDataList[dataIndex - 1].Class);
					if (configData5 != null)
					{
					    configData5.SetText(shipItemData.nameText, configData2.name);
					}
					Sprite sprite = Summoner.AssetManager.LoadSpriteSync(configData.iconMax);
					shipItemData.iconImg.sprite = sprite;
					shipItemData.iconImg.color = Color.white;
				}
				shipItemData.shadowImg.gameObject.SetActive(false);
			}
			// During the entry animation the coroutine controls visibility; otherwise a cell
			// filled by scrolling is shown right away.
			if (!isPlayAnim)
			{
				shipItemData.itemObj.SetActive(true);
				shipItemData.canvasGroup.alpha = 1f;
			}
		}
	}

	/// <summary>
	/// Builds and caches the widget references for a cell the first time its realIndex exceeds the
	/// cache size, and wires the click once; later calls only update dataIndex. This keeps keys
	/// 1..Count contiguous only when cells arrive in increasing realIndex order.
	/// </summary>
	private Dictionary<int, ShipItemData> InitShipItemData(GameObject obj, int dataIndex, int realIndex, Dictionary<int, ShipItemData> shipItemDataDic, PointerEventTrigger.VoidDelegate clickDele)
	{
		if (realIndex > shipItemDataDic.Count)
		{
			ShipItemData shipItemData = new ShipItemData();
			Transform transform = GetUIObject(obj.transform, "kapai_button_item").transform;
			shipItemData.itemObj = transform.gameObject;
			shipItemData.typeImg = GetUIObject(transform, "icon_jianzhong").GetComponent<Image>();
			shipItemData.iconImg = GetUIObject(transform, "DB_group1/icon").GetComponent<Image>();
			shipItemData.nameText = GetUIObject(transform, "NameTxt").GetComponent<Text>();
			shipItemData.shadowImg = GetUIObject(transform, "DB_group1/icon_shadow").GetComponent<Image>();
			shipItemData.bgImg = GetUIObject(transform, "DB_group1/small_diban1").GetComponent<Image>();
			shipItemData.canvasGroup = transform.GetComponent<CanvasGroup>();
			shipItemData.gradient = GetUIObject(transform, "DB_group1/small_diban1").GetComponent<Image>();
			shipItemData.anim = transform.GetComponent<Animation>();
			shipItemData.numText = GetUIObject(transform, "NumText").GetComponent<Text>();
			shipItemData.maskObj = GetUIObject(transform, "DB_group1/mask");
			shipItemData.unGetMark = GetUIObject(transform, "DB_group1/notget");
			Transform starParent = GetUIObject(transform, "DB_group1/kapaiview1_diban").transform;
			// Star children are looked up as star1 to star6, so starList holds six entries in that
			// order, matching the six stars ShowItemInfo hides.
			for (int i = 1; i <= 6; i++)
			{
				shipItemData.starList.Add(GetUIObject(starParent, "star" + i));
			}
			shipItemDataDic.Add(realIndex, shipItemData);
			PointerEventTrigger.Get(shipItemData.itemObj).onClick = clickDele;
		}
		shipItemDataDic[realIndex].dataIndex = dataIndex;
		return shipItemDataDic;
	}

	/// <summary>
	/// Holds the widget references for one grid cell so refills avoid repeated lookups; dataIndex
	/// is the 1-based data position the cell currently shows.
	/// </summary>
	public class ShipItemData
    {
        public GameObject itemObj;

        public int dataIndex;

        public Image iconImg;

        public Image typeImg;

        public Animation anim;

        public Text nameText;

        public Image shadowImg;

        public Image bgImg;

        public Image gradient;

        public CanvasGroup canvasGroup;

        public Text numText;

        public GameObject maskObj;

        public GameObject unGetMark;

        public List<GameObject> starList = new List<GameObject>();
    }
}
