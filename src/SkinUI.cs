/*
 * Drives a skin-changing screen for one warship, with a girl-skin tab (a Spine character plus a
 * row of head icons), a ship-skin tab (a 3D model rendered into a RenderTexture and rotated by
 * swiping), and weapon-skin tabs (a bullet effect rendered by the controller). ShowUI stores the
 * profile and opens the screen; OnLoad wires widgets and events, and OnVisible opens the girl tab.
 * Each Show*Item method sets curPanelState, rebuilds that tab's config list, finds the equipped
 * entry's index and refreshes the item views. Clicking an item updates the selection and the save
 * button. Saving opens the shop for unowned skins or sends a request through the controller for
 * owned but unequipped ones, and ChangeSkinSuccess then re-renders the active tab.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Game.Config;
using Game.UI;
using Spine.Unity;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Screen singleton built on UIBase; the SkinController passed to SetController does the config
/// lookups, model creation and server requests.
/// </summary>
public class SkinUI : Game.UI.UIBase<SkinUI>
{
	#region UI properity
	private GameObject switchObj;
	private Image switchIconImg;
	private Image switchImg;
	private Image switchContImg;
	private DOTweenAnimation btnGroupDoAnim;
	private DOTweenAnimation rightDoAnim;
	private DOTweenAnimation downDoAnim;
	private DOTweenAnimation downBtnAnim;
	private GameObject weaponView;
	private UIWarpContent shipUIWarp;
	private GameObject shipMask;
	private UIWarpContent weaponUIWarp;
	private GameObject weaponMask;
	private UIWarpContent spineUIWarp;
	private Spine.Unity.SkeletonAnimation skeletonAim;
	/// <summary>
	/// Fade effect on the Spine object, toggled off and on around each animation swap so the switch
	/// effect replays.
	/// </summary>
	private SwitchEffect spineEffect;
	private Text spineName;
	private Text desText;
	private Image qRoleImg;
	private GameObject buyBtnObj;
	public GameObject usingObj;
	private WarShipProfile curShipProfile;
	private GameObject shipTexture;
	private RenderTexture modelRt;
	/// <summary>
	/// Screen-sized target handed to the controller for the weapon bullet effect; destroyed in
	/// OnUnLoad together with modelRt.
	/// </summary>
	private RenderTexture weaponTexture;
	/// <summary>
	/// Seconds the name/description bubble stays open after ShowDesInfo stamps lastTime; OnUpdate
	/// closes it once this much time has passed.
	/// </summary>
	private float timeInveral = 10f;
	/// <summary>
	/// Model currently shown; swipes rotate it, and CreatBulletEffect receives it as the ship the
	/// weapon effect is built around.
	/// </summary>
	private GameObject shipModel;
	private Camera shipCamera;
	private Transform shipModelParent;
	private GameObject spineMask;
	private Image bgImg;
	/// <summary>
	/// Time.time recorded by ShowDesInfo; the start of the bubble's auto-hide countdown.
	/// </summary>
	private float lastTime;
	#endregion
	#region private properity
	/// <summary>
	/// Gate for OnDialogClick: a click clears it, and it is set again by OnVisible or when OnUpdate
	/// closes a visible bubble.
	/// </summary>
	private bool isCanClick;
	private Transform spineItemsTrans;
	/// <summary>
	/// Weapon-effect instance filled in by the controller through a ref argument and released by
	/// DestoryWeaponRes.
	/// </summary>
	private GameObject warter;
	/// <summary>
	/// Active tab; the save, switch, eye and swipe handlers and ChangeSkinSuccess all branch on it.
	/// </summary>
	private EnumPanelState curPanelState;
	private GirlSkinConfig selectSkinConfig;
	private ShipSkinConfig seleShipSkinConfig;
	private WeaponSkinConfig seleWeaponSkinConfig;
	private string spineAnimName;
	private bool animPlayEnd;
	private bool isPlayAnim;
	/// <summary>
	/// Index into spineSkinConList of the highlighted girl skin; 0 is the synthetic default entry,
	/// so configured skins start at 1.
	/// </summary>
	private int spineIndex;
	/// <summary>
	/// Index into shipSkinConList; as with spineIndex, 0 is the synthetic default ship entry.
	/// </summary>
	private int shipIndex;
	/// <summary>
	/// Index into weaponSkinConList; there is no default entry here, so 0 is the first configured
	/// weapon skin.
	/// </summary>
	private int weaponIndex;
	private string preSpineName;
	private string _lastSpineAnim;
	/// <summary>
	/// 0 while panels are shown, 1 while OnEyeClick has hidden them.
	/// </summary>
	private int eyeState;
	private SkinController controller;
	#endregion

	#region data
	/// <summary>
	/// Currently selected tab type. On weapon tabs, (int)curBtnType - 1 is the slot index into
	/// curShipProfile.WeaponSkinIds.
	/// </summary>
	private EnumSkinBtnType curBtnType = EnumSkinBtnType.None;
	/// <summary>
	/// Head-icon slots keyed 0..3, created once by InstanteSpineItem.
	/// </summary>
	private Dictionary<int, SpineItemData> spineItemDic = new Dictionary<int, SpineItemData>();
	/// <summary>
	/// Per-slot widget data for the ship list, keyed by the UIWarpContent slot index and filled
	/// lazily by ShipRefreshItem as slots are first initialized.
	/// </summary>
	private Dictionary<int, SkinItemData> shipItemDataDic = new Dictionary<int, SkinItemData>();

	/// <summary>
	/// Same slot cache for the weapon list, filled by WeaponRefreshItem.
	/// </summary>
	private Dictionary<int, SkinItemData> weaponItemDataDic = new Dictionary<int, SkinItemData>();

	/// <summary>
	/// Tab buttons keyed by the enum value cast from each leftBtns child's numeric index.
	/// </summary>
	private Dictionary<EnumSkinBtnType, TabBtnData> btnGroupsDir = new Dictionary<EnumSkinBtnType, TabBtnData>();

	private Dictionary<EnumSkinBtnType, GameObject> uiDir = new Dictionary<EnumSkinBtnType, GameObject>();

	private List<GirlSkinConfig> allSpineList = new List<GirlSkinConfig>();

	/// <summary>
	/// Cleared on unload together with the other lists.
	/// </summary>
	private List<ShipSkinConfig> allShipList = new List<ShipSkinConfig>();

	/// <summary>
	/// Every weapon skin config, loaded once by GetSkinData; the controller filters it per weapon
	/// type.
	/// </summary>
	private List<WeaponSkinConfig> allWeaponList = new List<WeaponSkinConfig>();

	/// <summary>
	/// Rows currently listed on each tab, rebuilt every time a tab is shown; the list views index
	/// them by data index.
	/// </summary>
	private List<GirlSkinConfig> spineSkinConList = new List<GirlSkinConfig>();
	private List<ShipSkinConfig> shipSkinConList = new List<ShipSkinConfig>();
	private List<WeaponSkinConfig> weaponSkinConList = new List<WeaponSkinConfig>();
	/// <summary>
	/// Whether the description bubble may open; set by SetSpineName from whether a description was
	/// available.
	/// </summary>
	private bool isShowDes;
	/// <summary>
	/// Ship model cache keyed by ship skin id, with key 0 holding the default model. Entries are
	/// hidden on switch and deleted through the controller on close, ShowUI and unload.
	/// </summary>
	private Dictionary<int, GameObject> shipModelDic = new Dictionary<int, GameObject>();
	private Dictionary<EnumSkinBtnType, GameObject> effectViewResDic = new Dictionary<EnumSkinBtnType, GameObject>();

	/// <summary>
	/// Background tint for the equipped list item; shipNorColor tints every other item.
	/// </summary>
	private Color shipUsingColor;
	private Color shipNorColor;
	#endregion

	public override string ComponentName {
		get {
			return "SkinUI";
		}
	}

	protected override string ComponentPath {
		get {
			return "SkinUI";
		}
	}

	public override Game.UI.EnumUIType ComponentType {
		get {
			return Game.UI.EnumUIType.Camp;
		}
	}

	/// <summary>
	/// Tab states starting at 1; the default value 0 of curPanelState matches none of them, so the
	/// state-based switches do nothing until a Show*Item method runs.
	/// </summary>
	private enum EnumPanelState
	{
		GirlSkin=1,
		ShipSkin,
		WeaponSkin
	}

	public override void SetController (Controller c)
	{
		// Stored as SkinController; OnLoad dereferences it, so this must run before loading.
		controller = c as SkinController;
	}

	#region Override 

	protected override void OnLoad ()
	{
		base.OnLoad ();
		// Every widget lookup below must succeed; a missing path throws here when GetComponent is
		// called on the result.
		bgImg = GetUIObject ("Background_group/BigFrame_bg").GetComponent<Image> ();
		skeletonAim = GetUIObject ("spin_SkeletonRenderer").GetComponent<Spine.Unity.SkeletonAnimation> ();

		spineEffect = skeletonAim.GetComponent<SwitchEffect> ();
		// An existing SwitchEffect is only disabled, while a newly added one gets these fade and
		// FX parameters; ShowSpineAndShipModel enables it later.
		if (spineEffect) {
			spineEffect.enabled = false;
		} else {
			spineEffect = skeletonAim.gameObject.AddComponent<SwitchEffect> ();
			spineEffect.FadeSpeed = 0.054f;
			spineEffect.FXSpeed = 25;
			spineEffect.StartFade = 0.5f;
			spineEffect.EndFade = 0.6f;
			spineEffect.StartFxY = -33;
		}

		shipTexture = GetUIObject ("chuan");

		// Fixed 2500x2500 target with a 16-bit depth buffer for the ship camera;
		// ShowSpineAndShipModel points the camera at it whenever a ship is shown.
		modelRt = new RenderTexture (2500, 2500, 16, RenderTextureFormat.ARGB32);
		shipTexture.GetComponent<RawImage> ().texture = modelRt;

		RawImage weaponRenderTexture = GetUIObject ("xianShi/main").GetComponent<RawImage> ();
		weaponTexture = new RenderTexture (Screen.width, Screen.height, 24, RenderTextureFormat.ARGB32);
		weaponRenderTexture.texture = weaponTexture;

		spineName = GetUIObject ("voice/name").GetComponent<Text> ();
		desText = GetUIObject ("voice/info").GetComponent<Text> ();
		buyBtnObj = GetUIObject ("downBtns/com_btn2/normal");
		usingObj = GetUIObject ("downBtns/com_btn2/use");

		switchObj = GetUIObject ("downBtns/com_btn1");
		switchIconImg = switchObj.transform.Find ("img1").GetComponent<Image> ();
		switchImg = switchObj.transform.Find ("img2").GetComponent<Image> ();
		switchContImg = switchObj.transform.Find ("img3").GetComponent<Image> ();
		btnGroupDoAnim = GetUIObject ("leftBtns").GetComponent<DOTweenAnimation> ();
		rightDoAnim = GetUIObject ("right").GetComponent<DOTweenAnimation> ();
		downDoAnim = GetUIObject ("down").GetComponent<DOTweenAnimation> ();
		downBtnAnim = GetUIObject ("downBtns").GetComponent<DOTweenAnimation> ();
		weaponView = GetUIObject ("xianShi");
		spineItemsTrans = GetUIObject ("down/Items").transform;

		InstanteSpineItem (spineItemsTrans);

		shipUIWarp = GetUIObject ("right/ScrollView1").GetComponent<UIWarpContent> ();
		// Both lists use the same item prefab; each refresh callback shows a different child of it
		// (item1 for ships, item2 for weapons).
		shipUIWarp.goItemPrefab = "changClothes_items";
		shipUIWarp.onFirstInitializeItem = OnFirstInitShipAnim;
		shipUIWarp.onInitializeItem = ShipRefreshItem;

		weaponUIWarp = GetUIObject ("right/ScrollView2").GetComponent<UIWarpContent> ();
		weaponUIWarp.goItemPrefab = "changClothes_items";
		weaponUIWarp.onFirstInitializeItem = OnFirstInitWeaponAnim;
		weaponUIWarp.onInitializeItem = WeaponRefreshItem;

		// These tints are used by SetItemIcon for the equipped and the other list items.
		shipUsingColor = new Color32 (171, 238, 109, 255);
		shipNorColor = new Color32 (151, 153, 155, 255);
		// The camera and model parent come from the controller, which is why SetController must
		// run before OnLoad.
		shipCamera = controller.RenderModelCamera ();
		shipModelParent = controller.GetShipDetailParent ().transform;

        // RegisterEvent reads switchObj and btnGroupDoAnim, so it has to follow the lookups above.
        RegisterEvent ();

        GetSkinData ();

        RegisterInputEvent ();
    }

    /// <summary>
    /// Requires curShipProfile, set by ShowUI, because the background sprite and the girl tab both
    /// read it.
    /// </summary>
    protected override void OnVisible ()
	{
		base.OnVisible ();
		animPlayEnd = true;
		ShowSpineItem (true);
        eyeState = 0;
        // The sprite name is built from the ship's star count, for example WarshipStar 5 loads
        // "jz_bg_5".
        bgImg.sprite = Summoner.AssetManager.LoadSpriteSync ("jz_bg_" + curShipProfile.WarshipStar);
		isCanClick = true;
	}

	protected override void OnDisVisible ()
	{
		// Only the model of the selected ship skin is hidden, and each guard covers the case where
		// no skin was picked yet or the cached model was destroyed.
		if (seleShipSkinConfig != null && shipModelDic != null && shipModelDic.ContainsKey (seleShipSkinConfig.id) && shipModelDic [seleShipSkinConfig.id] != null) {
			shipModelDic [seleShipSkinConfig.id].SetActive (false);
		}

		base.OnDisVisible ();
	}

	protected override void OnUpdate ()
	{
		// Once the countdown from lastTime has run out, a visible bubble is closed and dialog
		// clicks are allowed again.
		if (Time.time - lastTime > timeInveral) {
			if (spineName.transform.parent.gameObject.activeSelf) {
				isCanClick = true;
				spineName.transform.parent.gameObject.SetActive (false);
			}
		}
	}
    #endregion

    #region Public UI Interface

    /// <summary>
    /// Models cached for the previous ship are deleted before curShipProfile is replaced, because
    /// DelectShipModel passes the current profile's warshipConfig to the controller.
    /// </summary>
    public void ShowUI (WarShipProfile curShip, GameObject ship, Camera mCamera)
	{
		DelectShipModel (shipModelDic);
		curShipProfile = curShip;
		shipModelDic.Clear ();
		UIManager.Instance.Forward (Instance);
	}
		
    #endregion
    #region OnUnload
    /// <summary>
    /// Clears all cached data and models, turns off the ship camera and frees both RenderTextures
    /// after detaching the camera's target.
    /// </summary>
    protected override void OnUnLoad ()
	{
		base.OnUnLoad ();
        DelectShipModel(shipModelDic);
        spineItemDic.Clear();
		shipItemDataDic.Clear ();
		weaponItemDataDic.Clear ();
		btnGroupsDir.Clear ();
		uiDir.Clear ();
		allSpineList.Clear ();
		allShipList.Clear ();
		allWeaponList.Clear ();
		spineSkinConList.Clear ();
		shipSkinConList.Clear ();
		weaponSkinConList.Clear ();
		shipModelDic.Clear ();
		if (shipCamera) {
			shipCamera.gameObject.SetActive (false);
		}
		DestoryWeaponRes ();
		shipCamera.targetTexture = null;
		UnityEngine.Object.DestroyObject (weaponTexture);
		UnityEngine.Object.DestroyObject (modelRt);
		// Pairs with RegisterInputEvent in OnLoad so the swipe handler stops firing after unload.
		UnRegisterInputEvent ();
	}
    #endregion
    /***********************Register UI*************************/
    #region RegisterEvent
    private void RegisterEvent()
    {
        EventTriggerListener.Get(GetUIObject("Title/BackBtn")).onClick = OnCloseUI;
        EventTriggerListener.Get(switchObj.gameObject).onClick = OnSwitchCkick;
        // Clearing first avoids duplicate-key exceptions from Add if registration runs again.
        btnGroupsDir.Clear();
        for (int i = 0; i < btnGroupDoAnim.transform.childCount; i++)
        {
            // Tab buttons are found by numeric child names "0", "1", ..., and each index is cast
            // straight to EnumSkinBtnType, so names must match enum values.
            GameObject btnGroup = GetUIObject("leftBtns/" + i);
            TabBtnData data = new TabBtnData(btnGroup.transform, OnBtnGroupClick);
            btnGroupsDir.Add((EnumSkinBtnType)i, data);
        }
        EventTriggerListener.Get(GetUIObject("downBtns/com_btn2")).onClick = OnSaveClick;
        EventTriggerListener.Get(GetUIObject("Title/eye")).onClick = OnEyeClick;
        EventTriggerListener.Get(GetUIObject(string.Empty)).onClick = OnDialogClick;
    }
    #endregion
    #region TopView
    private void OnCloseUI(PointerEventData data)
	{
		DestoryWeaponRes ();
		DelectShipModel (shipModelDic);
		Game.UI.UIManager.Instance.Backward ();
	}

	/// <summary>
	/// One click opens the bubble; further clicks are ignored until isCanClick is set again.
	/// </summary>
	private void OnDialogClick(PointerEventData data)
	{
		if (!isCanClick) {
			return;
		}
		isCanClick = false;
		ShowDesInfo ();
	}

	/// <summary>
	/// Toggles between the girl tab and the ship/weapon area: from the girl tab it enters the
	/// ship-skin tab, otherwise it returns to the girl tab and reloads the Spine character.
	/// </summary>
	private void OnSwitchCkick (PointerEventData data)
	{
		if (curPanelState == EnumPanelState.GirlSkin) {
			PlayBtnAnimAndSwitchUI (EnumSkinBtnType.ShipSkin, PlayEnd, "shipReform_btn", btnGroupsDir);
		} else if (curPanelState == EnumPanelState.ShipSkin || curPanelState == EnumPanelState.WeaponSkin) {
			ShowSpineItem();
		}
	}

	/// <summary>
	/// The save button's action depends on the active tab; every branch re-checks the owned or
	/// equipped state through the controller before acting.
	/// </summary>
	private void OnSaveClick(PointerEventData data)
	{
		switch (curPanelState) {
		case EnumPanelState.GirlSkin:
			OnSpineSaveClick ();
			break;
		case EnumPanelState.ShipSkin:
			OnShipSaveClick ();
			break;
		case EnumPanelState.WeaponSkin:
			OnWeaponSaveClick ();
			break;
		default:
			break;
		}
	}

	private void OnBtnGroupClick (PointerEventData data)
	{
		// The pressed button's name is parsed as the tab index, so a non-numeric name makes
		// int.Parse throw.
		int itemName = int.Parse (data.pointerPress.transform.name);

		PlayBtnAnimAndSwitchUI ((EnumSkinBtnType)itemName, PlayEnd, "shipReform_btn", btnGroupsDir);
	}

	/// <summary>
	/// Hides every panel with backward tweens, then restores the layout of the active tab: the girl
	/// tab shows the bottom list and buttons, while ship/weapon tabs show the right list, buttons
	/// and tab group.
	/// </summary>
	private void OnEyeClick(PointerEventData data)
	{
		if (eyeState == 0) {
			eyeState = 1;
			rightDoAnim.DOPlayBackwards ();
			downDoAnim.DOPlayBackwards ();
			btnGroupDoAnim.DOPlayBackwards ();
			downBtnAnim.DOPlayBackwards ();
			desText.transform.parent.gameObject.SetActive (false);
		} else {
			eyeState = 0;
			if (curPanelState == EnumPanelState.GirlSkin) {
				btnGroupDoAnim.DOPlayBackwards ();
				rightDoAnim.DOPlayBackwards ();
				downDoAnim.DOPlayForward ();
				downBtnAnim.DOPlayForward ();
				ShowDesInfo ();
			} else if (curPanelState == EnumPanelState.ShipSkin || curPanelState == EnumPanelState.WeaponSkin) {
				rightDoAnim.DOPlayForward ();
				downDoAnim.DOPlayBackwards ();
				downBtnAnim.DOPlayForward ();
				btnGroupDoAnim.DOPlayForward ();
			}
		}
	}
    #endregion
    #region WeaponSkin
    /// <summary>
    /// Slot index is the tab value minus one; for example, a tab value of 2 checks and sets
    /// WeaponSkinIds[1].
    /// </summary>
    private void OnWeaponSaveClick()
	{
		EnumSkinState useSkinState = controller.GetUseWeaponSkinState (seleWeaponSkinConfig, (int)curBtnType - 1, curShipProfile.WeaponSkinIds [(int)curBtnType - 1]);
		// Unowned skins hide the 3D models before opening the shop; owned but unequipped ones send
		// the equip request. An already equipped skin does nothing.
		if (useSkinState == EnumSkinState.UnGet) {
			HideShipModel (shipModelDic);
			Game.UI.UIManager.Instance.Forward (ShopUI.Instance);
			ShopUI.Instance.EnterUI (4);
		} else if (useSkinState == EnumSkinState.UnUse) {
			controller.SendWeaponSkinReq (curShipProfile.InstanceId, (int)curBtnType - 1, seleWeaponSkinConfig.id);

		}
	}

	private void WeaponItemCkick (PointerEventData data)
	{
		// The clicked item's parent name is parsed as the data index into weaponSkinConList, while
		// realIndex below is the pooled slot key used for highlighting.
		weaponIndex = int.Parse (data.pointerPress.transform.parent.name);
		seleWeaponSkinConfig = weaponSkinConList [weaponIndex];
		EnumSkinState useSkinState = controller.GetUseWeaponSkinState (seleWeaponSkinConfig, (int)curBtnType - 1, curShipProfile.WeaponSkinIds [(int)curBtnType - 1]);
		SetSaveBtnState (useSkinState, buyBtnObj, usingObj);

		UIWarpContentItem item = data.pointerPress.transform.parent.GetComponent<UIWarpContentItem> ();
		SetItemHLState (weaponItemDataDic, item.realIndex);
		controller.CreatBulletEffect (seleWeaponSkinConfig, curShipProfile, ref warter, ref shipCamera, curBtnType, shipModel, weaponTexture);
	}

	/// <summary>
	/// Shows the weapon list for the current tab type and highlights the equipped skin, falling
	/// back to the first entry if none matches.
	/// </summary>
	private void ShowWeaponItem()
	{
		curPanelState = EnumPanelState.WeaponSkin;
		shipUIWarp.gameObject.SetActive (false);
		shipTexture.gameObject.SetActive (false);
		weaponView.SetActive (true);
		weaponUIWarp.gameObject.SetActive (true);
		weaponSkinConList.Clear ();
		if (weaponItemDataDic.Count > 0) {
			RecycleWeaponItem ();
		}
		// Makes shipModel the model of the equipped ship skin (the default model when ShipSkinId
		// is 0), which CreatBulletEffect then receives.
		ShowSpineAndShipModel (true, false,string.Empty,curShipProfile.ShipSkinId, curShipProfile.ShipSkinId == 0);

		int weaponType = (int)curBtnType;
		weaponIndex = 0;
		List<WeaponSkinConfig> weaponSkins = controller.GetWeaponSkinList ((int)curBtnType, allWeaponList);
		for (int i = 0; i < weaponSkins.Count; i++) {
			// Skips the match test when the profile has no id for this slot, so weaponIndex stays
			// at 0.
			if (curShipProfile.WeaponSkinIds != null && curShipProfile.WeaponSkinIds.Length > weaponType - 1 && weaponSkins [i].id == curShipProfile.WeaponSkinIds [weaponType - 1]) {
				weaponIndex = i;
			}
			weaponSkinConList.Add (weaponSkins [i]);
		}

		// With no skins for this type, the list is not initialized and the previous selection and
		// effect are left in place.
		if (weaponSkinConList.Count <= 0) {
			return;
		}
		weaponUIWarp.Init (weaponSkinConList.Count);
		
		seleWeaponSkinConfig = weaponSkinConList [weaponIndex];
		controller.CreatBulletEffect (seleWeaponSkinConfig, curShipProfile, ref warter, ref shipCamera, curBtnType, shipModel, weaponTexture);
	}

	private void OnFirstInitWeaponAnim()
	{
	}

	private void WeaponRefreshItem(GameObject go, int dataIndex, int realIndex)
	{
		// realIndex is turned into a 1-based count to test whether this slot already has cached
		// widgets; for example, the first call with slot 0 gives 1 > 0 and creates entry 0.
		realIndex = realIndex + 1;
		if (realIndex > weaponItemDataDic.Count)
		{
			Transform item1Trans = go.transform.Find ("Item/item1");
			Transform item2Trans = go.transform.Find ("Item/item2");
			item1Trans.gameObject.SetActive (false);
			item2Trans.gameObject.SetActive (true);
			SkinItemData data = new SkinItemData (item2Trans, WeaponItemCkick, true);
			weaponItemDataDic.Add (realIndex - 1, data);
		}
		SkinItemData curItem = weaponItemDataDic [realIndex - 1];
		WeaponSkinConfig curShipConfig = weaponSkinConList [dataIndex];
		int weaponType = (int)curBtnType - 1;
		// Refreshes only if the profile has an id for this weapon slot; otherwise it logs the slot
		// and array length.
		if (curShipProfile.WeaponSkinIds.Length > weaponType) {
			EnumSkinState useSkinState = controller.GetUseWeaponSkinState (curShipConfig, weaponType, curShipProfile.WeaponSkinIds [weaponType]);

			SetWeaponIcon (curItem.icon, curBtnType);

			TranslationConfig translation = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig> (13071013);
			translation.SetText (curItem.name, curShipConfig.Name);
			SetItemIcon (useSkinState, curItem);
			// The highlighted row also updates the save button, so after Init the button reflects
			// the selected skin.
			if (dataIndex == weaponIndex) {
				SetSaveBtnState (useSkinState, buyBtnObj, usingObj);
				curItem.okObj.SetActive (true);
				curItem.icon.gameObject.SetActive (false);

			} else {
				curItem.okObj.SetActive (false);
				curItem.icon.gameObject.SetActive (true);
			}
		} else {
			UDebug.LogError ("index；　" + weaponType + " Length " + curShipProfile.WeaponSkinIds.Length);
		}
	}

	/// <summary>
	/// Picks the atlas icon for the four weapon tab types; any other type leaves the sprite
	/// unchanged.
	/// </summary>
	private void SetWeaponIcon(Image icon, EnumSkinBtnType weaponType)
	{
		switch (weaponType) {
		case EnumSkinBtnType.GunSkin:
			icon.sprite = Summoner.AssetManager.FetchSpriteSync ("changeClothes", "changeClothes_icon2");
			break;
		case EnumSkinBtnType.Torpedo:
			icon.sprite = Summoner.AssetManager.FetchSpriteSync ("changeClothes", "changeClothes_icon4");
			break;
		case EnumSkinBtnType.Arogun:
			icon.sprite = Summoner.AssetManager.FetchSpriteSync ("changeClothes", "changeClothes_icon3");
			break;
		case EnumSkinBtnType.Fighter:
			icon.sprite = Summoner.AssetManager.FetchSpriteSync ("changeClothes", "changeClothes_icon5");
			break;
		}
	}

	private void RecycleWeaponItem()
	{
		weaponUIWarp.Recycle ();
	}

	private void WeaponItemPlayAnimEnd(GameObject go)
	{
 
		weaponMask.SetActive (false);
		isPlayAnim = false;
	}

	/// <summary>
	/// The instance name is read before DeleteAsset so the bundle can still be unloaded by name
	/// afterwards; the controller then frees its own weapon resources.
	/// </summary>
	private void DestoryWeaponRes()
	{
		if (warter) {
			var waterName = warter.name;
			Summoner.AssetManager.DeleteAsset (warter);
			Summoner.AssetManager.Unload (waterName, false);
		}
		controller.DestoryWeaponRes ();
	}
    #endregion
    #region ShipSkin
    /// <summary>
    /// The request carries both skin ids, so changing the ship skin keeps the current girl skin.
    /// </summary>
    private void OnShipSaveClick()
	{
		EnumSkinState useSkinState = controller.GetUseShipSkinState (seleShipSkinConfig, curShipProfile.ShipSkinId);
		if (useSkinState == EnumSkinState.UnGet) {
            HideShipModel(shipModelDic);
			Game.UI.UIManager.Instance.Forward (ShopUI.Instance);
			ShopUI.Instance.EnterUI (4);
		} else if (useSkinState == EnumSkinState.UnUse) {
			controller.SendShipSkinReq (curShipProfile.InstanceId, curShipProfile.GirlSkinId, seleShipSkinConfig.id);
		}
	}

	private void ShipItemClick (PointerEventData data)
	{
		// Parent name gives the data index into shipSkinConList; realIndex below is the slot key
		// for highlighting.
		shipIndex = int.Parse(data.pointerPress.transform.parent.name);
		seleShipSkinConfig = shipSkinConList[shipIndex];
		EnumSkinState useSkinState = controller.GetUseShipSkinState(seleShipSkinConfig, curShipProfile.ShipSkinId);
		SetSaveBtnState (useSkinState, buyBtnObj, usingObj);
		UIWarpContentItem item = data.pointerPress.transform.parent.GetComponent<UIWarpContentItem> ();
		SetItemHLState (shipItemDataDic, item.realIndex);
		// An id of 0 is the synthetic default entry and shows the default model from key 0 of
		// shipModelDic.
		ShowSpineAndShipModel (true, false, string.Empty,seleShipSkinConfig.id, seleShipSkinConfig.id == 0);
	}

	/// <summary>
	/// Shows the right-side ship list and the current model, then rebuilds the list with a default
	/// entry first, followed by each skin in the ship's ShipSkinList.
	/// </summary>
	private void ShowShipItem()
	{
		
        curPanelState = EnumPanelState.ShipSkin;
        rightDoAnim.DOPlayForward();
        downDoAnim.DOPlayBackwards();
        downBtnAnim.DOPlayForward();
        btnGroupDoAnim.DOPlayForward();
        weaponView.SetActive (false);
        desText.transform.parent.gameObject.SetActive (false);
        weaponUIWarp.gameObject.SetActive (false);
        spineName.transform.parent.gameObject.SetActive (false);
        shipUIWarp.gameObject.SetActive (true);
		shipIndex = 0;
		ShowSpineAndShipModel (true, false,string.Empty,curShipProfile.ShipSkinId, curShipProfile.ShipSkinId == 0);
		shipSkinConList.Clear ();
		if (shipItemDataDic.Count > 0) {
			RecycleShipItem ();
		}
		// Synthetic default entry with id 0, taking its models and icon from ShipFigureConfig
		// because no ShipSkinConfig exists for it.
		ShipSkinConfig skinConfig = new ShipSkinConfig ();
		skinConfig.id = 0;
		TranslationConfig transSkin = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig> (74165);
		if (transSkin != null) {
			skinConfig.Name = transSkin.text;
		}
		ShipFigureConfig figureConfig = Singleton<DataCenter>.Instance.GetConfigData<ShipFigureConfig> (curShipProfile.WarshipConfigID);
		skinConfig.modelMax = figureConfig.modelMax;
		skinConfig.modelMin = figureConfig.modelMin;
		skinConfig.modelMinIcon = figureConfig.modelMinIcon;
		skinConfig.skinIconId = "ADSkin01";
		shipSkinConList.Add (skinConfig);
		List<int> shipSkins = curShipProfile.warshipConfig.ShipSkinList;
		for (int i = 0; i < shipSkins.Count; i++) {
			if (shipSkins [i] == curShipProfile.ShipSkinId) {
				// The +1 accounts for the default entry at index 0; with ShipSkinList [201, 305]
				// and ShipSkinId 305, shipIndex becomes 2.
				shipIndex = i + 1;
			}
			ShipSkinConfig skinCon = Singleton<DataCenter>.Instance.GetConfigData<ShipSkinConfig> (shipSkins [i]);
			shipSkinConList.Add (skinCon);
		}
		if (shipSkinConList.Count <= 0) {
			return;
		}
		isPlayAnim = true;
		shipUIWarp.Init (shipSkinConList.Count);
	}

	private void OnFirstInitShipAnim()
	{
	}

	/// <summary>
	/// Ship counterpart of WeaponRefreshItem: lazily caches slot widgets using the item1 child,
	/// then fills the slot from shipSkinConList[dataIndex].
	/// </summary>
	private void ShipRefreshItem(GameObject go, int dataIndex, int realIndex)
	{
		realIndex = realIndex + 1;
		if (realIndex > shipItemDataDic.Count)
		{
			Transform item1Trans = go.transform.Find ("Item/item1");
		    Transform item2Trans = go.transform.Find("Item/item2");
			item2Trans.gameObject.SetActive (false);
			item1Trans.gameObject.SetActive (true);

			SkinItemData data = new SkinItemData (item1Trans, ShipItemClick, false);
			shipItemDataDic.Add (realIndex - 1, data);
		}
		SkinItemData curItem = shipItemDataDic [realIndex - 1];
		ShipSkinConfig curShipConfig = shipSkinConList [dataIndex];
		EnumSkinState useSkinState = controller.GetUseShipSkinState (curShipConfig, curShipProfile.ShipSkinId); 
		curItem.icon1.sprite = Summoner.AssetManager.LoadSpriteSync (curShipConfig.skinIconId);
		// Marks the equipped or selected row and syncs the save button to it; every other row
		// shows its icon instead of the check mark.
		if (shipIndex == dataIndex) {
			SetSaveBtnState (useSkinState, buyBtnObj, usingObj);
			curItem.okObj.SetActive (true);
			curItem.icon.gameObject.SetActive (false);

		} else {
			curItem.icon.gameObject.SetActive (true);
			curItem.okObj.SetActive (false);
		}
		SetItemIcon (useSkinState, curItem);
	}

	private void RecycleShipItem()
	{
		shipUIWarp.Recycle ();
	}

	private void ShipItemPlayAnimEnd(GameObject go)
	{
		shipMask.SetActive (false);
		isPlayAnim = false;
	}
    #endregion
    #region SpineSkin
    private void OnSpineSaveClick()
	{
		EnumSkinState useSkinState = controller.GetUseGirlSkinState (selectSkinConfig, curShipProfile.GirlSkinId);
		if (useSkinState == EnumSkinState.UnGet) {
			HideShipModel (shipModelDic);
			Game.UI.UIManager.Instance.Forward (ShopUI.Instance);
			ShopUI.Instance.EnterUI (4);
		} else if (useSkinState == EnumSkinState.UnUse) {
			// Sends the selected girl skin together with the ship's current ship skin.
			controller.SendShipSkinReq (curShipProfile.InstanceId, selectSkinConfig.id, curShipProfile.ShipSkinId);
		}
	}

	private void OnSpineItemClick (PointerEventData data)
	{
		int itemName = int.Parse(data.pointerPress.transform.parent.name);
		// Clicking the already selected head does nothing, which avoids reloading the same Spine.
		if (itemName == spineIndex) {
			return;
		}
		spineIndex = itemName;
		selectSkinConfig = spineSkinConList [spineIndex];
		SetSpineName (selectSkinConfig.Des, selectSkinConfig.Name);
		EnumSkinState useSkinState = controller.GetUseGirlSkinState (selectSkinConfig, curShipProfile.GirlSkinId);
		SetSaveBtnState (useSkinState, buyBtnObj, usingObj);
		// Highlight is set by slot key, which matches spineIndex because slots 0..3 follow the
		// list order.
		for (int i = 0; i < spineItemDic.Count; i++) {
			if (i == spineIndex) {
				spineItemDic [i].hlObj.SetActive (true);
			} else {
				spineItemDic [i].hlObj.SetActive (false);
			}
		}
		// Shows only the Spine character using the skin's plotPic; the ship model is hidden
		// because isShowShip is false.
		ShowSpineAndShipModel (false, true, selectSkinConfig.plotPic, selectSkinConfig.shipSkinId, selectSkinConfig.id == 0);
	}

	/// <summary>
	/// Opens the girl tab and rebuilds its list; refreshSpine is false after a successful save so
	/// the character on screen is not reloaded.
	/// </summary>
	private void ShowSpineItem(bool refreshSpine = true)
	{
		curPanelState = EnumPanelState.GirlSkin;
		btnGroupDoAnim.DOPlayBackwards ();
		rightDoAnim.DOPlayBackwards ();
		downDoAnim.DOPlayForward ();
		downBtnAnim.DOPlayForward ();
		weaponView.SetActive (false);
		switchIconImg.sprite = Summoner.AssetManager.FetchSpriteSync ("changeClothes", "changeClothes_btn1");
		switchContImg.sprite = Summoner.AssetManager.FetchSpriteSync ("changeClothes", "changeClothes_btnt1");
		if (refreshSpine) {
			ShowSpineAndShipModel (false, true,curShipProfile.SpinePath, curShipProfile.ShipSkinId, curShipProfile.ShipSkinId == 0);
		}
		// GirlSkinId 0 means the default look, which has no description, so the bubble is cleared.
		if (curShipProfile.GirlSkinId == 0) {
			SetSpineName (null, null);
		} else {
			GirlSkinConfig girlSkish = Singleton<DataCenter>.Instance.GetConfigData<GirlSkinConfig> (curShipProfile.GirlSkinId);
			SetSpineName (girlSkish.Des, girlSkish.Name);
		}
		spineSkinConList.Clear ();
		List<int> girlSkins = curShipProfile.warshipConfig.GirlSkinList;
		// Synthetic default entry with id 0, named after the unit, using the first skill Spine
		// path when one exists and the default head icon.
		GirlSkinConfig firstConfig = new GirlSkinConfig ();
		firstConfig.id = 0;
		firstConfig.Name =curShipProfile.UnitName;
		firstConfig.skinInfoId = -1;
		ShipFigureConfig fConfig = Singleton<DataCenter>.Instance.GetConfigData<ShipFigureConfig> (curShipProfile.WarshipConfigID);
		if (fConfig.SkillPathList.Count > 0) {
			firstConfig.plotPic = fConfig.SkillPathList [0];
		}
		firstConfig.qversionHeadName = fConfig.qversionHeadName;
		spineSkinConList.Add (firstConfig);
		spineIndex = 0;
		for (int i = 0; i < girlSkins.Count; i++) {
			if (girlSkins [i] == curShipProfile.GirlSkinId) {
				// Offset by one for the default entry, as in ShowShipItem.
				spineIndex = i+1;
			}
			GirlSkinConfig girlSkinConfig = Singleton<DataCenter>.Instance.GetConfigData<GirlSkinConfig> (girlSkins [i]);
			spineSkinConList.Add (girlSkinConfig);
		}

		// Only four head slots exist, so list entries past the fourth get no slot.
		SpineRefreshItem (spineSkinConList);

	}

	/// <summary>
	/// Opens the bubble only when isShowDes is set, and restarts OnUpdate's auto-hide countdown
	/// either way.
	/// </summary>
	private void ShowDesInfo()
	{
		spineName.transform.parent.gameObject.SetActive(isShowDes);
		lastTime = Time.time;
	}

	/// <summary>
	/// Closes the bubble, fills name and description only when a description exists and both
	/// translation configs load, and records the result in isShowDes before reopening.
	/// </summary>
	private void SetSpineName(string des, string name)
	{
		spineName.transform.parent.gameObject.SetActive(false);
		TranslationConfig warName = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(13071001);
		TranslationConfig warDecs = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(13071002);
		if (!string.IsNullOrEmpty(des) && warName != null && warDecs != null)
		{
			warName.SetText(spineName, name);
			warDecs.SetText(desText, des);
			isShowDes = true;
		}
		else
		{
			isShowDes = false;
		}
		ShowDesInfo();
	}

	/// <summary>
	/// The parameter and the loop variable shadow the fields, so the selected index is read through
	/// this.spineIndex. Slots without a matching entry are hidden.
	/// </summary>
	private void SpineRefreshItem(List<GirlSkinConfig> spineSkinConList)
	{
		for (int spineIndex = 0; spineIndex < spineItemDic.Count; spineIndex++)
		{
			if (spineIndex < spineSkinConList.Count)
			{
				spineItemDic[spineIndex].itemObj.SetActive(true);
				SpineItemData curItem = spineItemDic[spineIndex];
				GirlSkinConfig curShipConfig = spineSkinConList[spineIndex];
				EnumSkinState useSkinState = controller.GetUseGirlSkinState(curShipConfig, curShipProfile.GirlSkinId);
				SetSpineItemIcon(useSkinState, curItem);
				if (spineIndex == this.spineIndex)
				{
					SetSaveBtnState(useSkinState, buyBtnObj, usingObj);
					curItem.hlObj.SetActive(true);
				}
				else
				{
					curItem.hlObj.SetActive(false);
				}
				curItem.icon.texture = Summoner.AssetManager.LoadTextureSync(curShipConfig.qversionHeadName);
			}
			else
			{
				spineItemDic[spineIndex].itemObj.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Toggles the unowned and in-use badges on a head slot; an unowned skin shows only the unowned
	/// badge.
	/// </summary>
	private void SetSpineItemIcon(EnumSkinState skinState, SpineItemData curItem)
	{
		switch (skinState)
		{
			case EnumSkinState.UnGet:
				curItem.unGet.SetActive(true);
				curItem.usingObj.SetActive(false);
				break;
			case EnumSkinState.UnUse:
				curItem.unGet.SetActive(false);
				curItem.usingObj.SetActive(false);
				break;
			case EnumSkinState.Using:
				curItem.usingObj.SetActive(true);
				curItem.unGet.SetActive(false);
				break;
		}
	}

	private void SpineItemPlayAnimEnd(GameObject go)
	{
		spineMask.SetActive(false);
		isPlayAnim = false;
	}
    #endregion
    #region ShipModel
    /// <summary>
    /// Central display switch: optionally swaps the Spine character, then shows the ship model for
    /// skinId through the shared camera, or hides ship and camera and returns.
    /// </summary>
    private void ShowSpineAndShipModel(bool isShowShip, bool isShowSpine, string spinePath, int skinId,bool isInitModel = false)
    {
        if (shipCamera == null || shipTexture == null)
        {
            UDebug.LogError("skin ui camer is null");
            return;
        }

        if (isShowSpine)
        {
            // The effect is disabled before the animation swap and enabled afterwards so it plays
            // again on the new character; without it the object uses the UI layer.
            spineEffect.enabled = false;
            
            Util.ChangeSkillSpineAni(skeletonAim, spinePath, curShipProfile.FigureConfig.mvpFigure);

            if (spineEffect)
            {
                skeletonAim.gameObject.layer = LayerMask.NameToLayer("Default");
                spineEffect.enabled = true;
            }
            else
            {
                skeletonAim.gameObject.layer = LayerMask.NameToLayer("UI");
            }
            skeletonAim.gameObject.SetActive(true);
        }
        else
        {
            skeletonAim.gameObject.SetActive(false);
        }

        if (!isShowShip)
        {
            shipCamera.gameObject.SetActive(false);
            shipTexture.SetActive(false);
            return;
        }
        shipTexture.SetActive(true);
        shipCamera.gameObject.SetActive(true);
        // The camera's target is reset to the ship texture every time a ship is shown.
        shipCamera.targetTexture = modelRt;

        // All cached models are hidden first so only the chosen one stays active.
        HideShipModel(shipModelDic);
        ShipSkinConfig skinConfig = Singleton<DataCenter>.Instance.GetConfigData<ShipSkinConfig>(skinId);
        // isInitModel selects the default model under key 0. Otherwise the model comes from the
        // cache by skin id or is created and cached; if the config is missing, the previous
        // shipModel is shown again.
        if (isInitModel)
        {
            if (shipModelDic.ContainsKey(0))
            {
                shipModel = shipModelDic[0];
            }
            else
            {
                shipModel = controller.CreateInitShipModel(shipModelParent, curShipProfile);
                shipModelDic.Add(0, shipModel);
            }
         
        }
        else if (skinConfig != null)
        {
            if (shipModelDic.ContainsKey(skinConfig.id))
            {
                shipModel = shipModelDic[skinConfig.id];
            }
            else
            {
                shipModel = controller.CreateNewShipModel(shipModelParent, curShipProfile, skinConfig);
                shipModelDic.Add(skinConfig.id, shipModel);
            }
        }

        if (shipModel && shipModelParent)
        {
            // Each show resets the position and the 150-degree yaw, undoing earlier swipe
            // rotation.
            shipModel.transform.parent = shipModelParent;
            shipModel.transform.localPosition = new Vector3(0, 0f, 0.1f);
            shipModel.transform.localRotation = Quaternion.Euler(0, 150F, 0f);
            shipModel.SetActive(true);
        }

    }

    /// <summary>
    /// Skips entries whose GameObject was destroyed, using Unity's boolean object test.
    /// </summary>
    private void HideShipModel(Dictionary<int, GameObject> allModel)
    {
        foreach (var data in allModel)
        {
            if (data.Value)
            {
                allModel[data.Key].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Deletion is delegated to the controller with the current profile's config; callers clear the
    /// dictionary afterwards.
    /// </summary>
    private void DelectShipModel(Dictionary<int, GameObject> allModel)
    {
        foreach (var data in allModel)
        {
            if (data.Value)
            {
                controller.DeleteShipMode(curShipProfile.warshipConfig, allModel[data.Key]);
            }
        }
    }

    private void RegisterInputEvent()
	{
        InputManager.Instance.swipeEvent += SwipeStart;

    }

    private void UnRegisterInputEvent()
	{
        InputManager.Instance.swipeEvent -= SwipeStart;

    }

    /// <summary>
    /// Rotates the model only on the ship tab, around its local Y by -0.1 degrees per pixel; for
    /// example, a 50-pixel swipe right turns it -5 degrees.
    /// </summary>
    private void SwipeStart(Gesture gesture)
	{
		if (curPanelState != EnumPanelState.ShipSkin) {
			return;
		}
		if (shipModel == null) {
			return;
		}
        shipModel.transform.Rotate(new Vector3(0, -gesture.deltaPosition.x * 0.1f, 0), Space.Self);
    }

    #endregion
    #region commom panel

    /// <summary>
    /// Loads every weapon skin config once; ShowWeaponItem asks the controller to filter this list
    /// by type.
    /// </summary>
    private void GetSkinData()
	{
		List<IConfig> list = Singleton<DataCenter>.Instance.GetConfigList<WeaponSkinConfig>();
		allWeaponList.Clear();
		for (int i = 0; i < list.Count; i++)
		{
			allWeaponList.Add(list[i] as WeaponSkinConfig);
		}
	}

	private void PlayEnd(GameObject go)
	{
		animPlayEnd = true;
	}

	/// <summary>
	/// Plays the leaving tab's animation with true and the entered tab's with false, then switches
	/// the toggle art to its ship/weapon form.
	/// </summary>
	private void PlayBtnAnimAndSwitchUI(EnumSkinBtnType selectBtnType, AnimationCallUI.OnItemPlayAnimationComplete PlayEnd, string animName,Dictionary<EnumSkinBtnType, TabBtnData> btnGroupsDir)
    {
        switchIconImg.sprite = Summoner.AssetManager.FetchSpriteSync("changeClothes", "changeClothes_btn2");
		switchContImg.sprite = Summoner.AssetManager.FetchSpriteSync ("changeClothes", "changeClothes_btnt2");
		if (btnGroupsDir.ContainsKey(curBtnType))
		{
			TabBtnData cur = btnGroupsDir[curBtnType];
			Util.PlayStartOrBackAnimation(cur.anim, animName, true);
		}
		if (btnGroupsDir.ContainsKey(selectBtnType))
		{
			TabBtnData selecCur = btnGroupsDir[selectBtnType];
			Util.PlayStartOrBackAnimation(selecCur.anim, animName, false);
		}
        ShowWeaponType();
        // curBtnType must be updated before the Show method runs, because ShowWeaponItem and its
        // refresh callbacks read it as the weapon slot.
        curBtnType = selectBtnType;
        if (selectBtnType == EnumSkinBtnType.ShipSkin)
        {
            ShowShipItem();
        }
        else
        {
            ShowWeaponItem();
        }
      
    }

	/// <summary>
	/// Deactivates the tab buttons named leftBtns/1 through leftBtns/4.
	/// </summary>
	private void ShowWeaponType()
	{
		int childCout = 4;
		for (int i = 0; i < childCout; i++)
		{
			int weaponType = i + 1;
			GetUIObject("leftBtns/" + weaponType).SetActive(false);
		}
	}
    #endregion

    #region chechangeClothes_roleHead_items
    /// <summary>
    /// Builds the four fixed head slots from one prefab, named "0" to "3" to match their dictionary
    /// keys and the index the click handler parses.
    /// </summary>
    private void InstanteSpineItem(Transform parentTrans)
	{
		if (parentTrans == null) {
			UDebug.LogError ("find items is null");
			return;
		}
		spineItemDic.Clear ();
		GameObject temp = Summoner.AssetManager.LoadGameObjectSync ("changeClothes_roleHead_items");

		for (int i = 0; i <= 3; i++) {
			GameObject itemObj = GameObject.Instantiate (temp);
			itemObj.name = i.ToString ();
			itemObj.transform.parent = parentTrans;
			itemObj.transform.localScale = Vector3.one;
			SpineItemData curItem = new SpineItemData (itemObj.transform, OnSpineItemClick);
			spineItemDic.Add (i, curItem);
		}
    
	}
	#endregion 

	/// <summary>
	/// Called after a skin change succeeds; when the screen is visible it re-renders the active tab
	/// so states, badges and the save button reflect the new ids.
	/// </summary>
	public void ChangeSkinSuccess()
	{
		if (!IsVisible) {
			return;
		}
		switch (curPanelState) {
		case EnumPanelState.GirlSkin:
			ShowSpineItem (false);
			break;
		case EnumPanelState.ShipSkin:
			ShowShipItem ();
			break;
		case EnumPanelState.WeaponSkin:
			ShowWeaponItem ();
			break;
		default:
			break;
		}
	}

    /// <summary>
    /// Staggers item intro animations behind a mask. The last animated slot is viewCount *
    /// maxPerLine - 1, clamped to the last item; for example, viewCount 3, maxPerLine 2 and 4 items
    /// give index 3.
    /// </summary>
    IEnumerator ShowItem(int curItemCount, GameObject maskObj, UIWarpContent uiWarp, Dictionary<int, SkinItemData> dataDic, AnimationCallUI.OnItemPlayAnimationComplete playEndCall,string spineAnimName)
    {
        maskObj.SetActive(true);

        curItemCount = curItemCount - 1;
        int maxItemIndex = uiWarp.viewCount * uiWarp.maxPerLine - 1;

        if (maxItemIndex > curItemCount)
        {
            maxItemIndex = curItemCount;
        }

        if (curItemCount >= 0)
        {
            // The completion callback is attached to the last animated slot so it fires after the
            // whole sequence; with no items it is called at once with null.
            if (maxItemIndex > dataDic.Count - 1)
            {
                UDebug.Log(maxItemIndex + " -- " + dataDic.Count);
            }
            else
            {
                AnimationCallUI temp = dataDic[maxItemIndex].animCallUI;
                temp.onItemPlayAnimationComplete = playEndCall;
            }
        }
        else
        {
            playEndCall(null);
        }

        // Slot animations start 0.02 seconds apart, in slot order.
        for (int itemIndex = 0; itemIndex <= maxItemIndex; itemIndex++)
        {
            yield return StaticCoroutine.WaitForSecond(0.02f);

            dataDic[itemIndex].anim.Play(spineAnimName);
        }
        yield return null;

    }

    #region main panel
    /// <summary>
    /// Resets every cached slot to show its icon, then marks selectIndex; selectIndex must be a
    /// slot key already in dataDic.
    /// </summary>
    private void SetItemHLState(Dictionary<int, SkinItemData> dataDic, int selectIndex)
    {
        foreach (var data in dataDic)
        {
            data.Value.okObj.SetActive(false);
            dataDic[data.Key].icon.gameObject.SetActive(true);
        }
        dataDic[selectIndex].okObj.SetActive(true);
        dataDic[selectIndex].icon.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sets the save button for a skin state: unowned and unused states show the buy button with
    /// different labels, while Using shows the in-use marker and leaves both labels empty.
    /// </summary>
    private void SetSaveBtnState(EnumSkinState state, GameObject buyBtnObj, GameObject usingObj)
    {
        if (buyBtnObj == null || usingObj == null)
        {
            return;
        }

        Text buyInfo1 = GetUIObject(buyBtnObj.transform, "Text").GetComponent<Text>();
        Text buyInfo2 = GetUIObject(buyBtnObj.transform, "Text2").GetComponent<Text>();
        TranslationConfig btnBuyTranslation1 = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(13071000);
        TranslationConfig btnBuyTranslation2 = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(13071018);
        string mainText = string.Empty;
        string subText = string.Empty;
        switch (state)
        {
            case EnumSkinState.UnGet:
                TranslationConfig buyCo1 = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(13071019);
                TranslationConfig buyCo2 = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(13071021);
                if (buyCo1 != null && buyCo2 != null)
                {
                    mainText = buyCo1.text;
                    subText = buyCo2.text;
                }
                buyBtnObj.SetActive(true);
                usingObj.SetActive(false);

                break;
            case EnumSkinState.UnUse:
                TranslationConfig withUsCo1 = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(13071020);
                TranslationConfig withUsCo2 = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(13071012);
                if (withUsCo1 != null && withUsCo2 != null)
                {
                    mainText = withUsCo1.text;
                    subText = withUsCo2.text;
                }
                buyBtnObj.SetActive(true);
                usingObj.SetActive(false);
                break;
            case EnumSkinState.Using:
                buyBtnObj.SetActive(false);
                usingObj.SetActive(true);
                break;
            default:
                break;
        }
        // Both labels are written through their translation formats even when empty, so stale text
        // from an earlier state is replaced.
        if (btnBuyTranslation1 != null)
        {
            btnBuyTranslation1.SetText(buyInfo1, mainText);

        }
        if (btnBuyTranslation2 != null)
        {
            btnBuyTranslation2.SetText(buyInfo2, subText);

        }
      
    }

    /// <summary>
    /// Shows the unowned badge only for UnGet and tints the background with the in-use color only
    /// for Using.
    /// </summary>
    private void SetItemIcon(EnumSkinState skinState, SkinItemData itemData)
    {
        switch (skinState)
        {
            case EnumSkinState.UnGet:
                itemData.unGet.SetActive(true);
                itemData.iconBg.color = shipNorColor;
                break;
            case EnumSkinState.UnUse:
                itemData.unGet.SetActive(false);
                itemData.iconBg.color = shipNorColor;
                break;
            case EnumSkinState.Using:
                itemData.unGet.SetActive(false);
                itemData.iconBg.color = shipUsingColor;
                break;
            default:
                break;
        }
    }
    #endregion
}
