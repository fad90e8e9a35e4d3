/*
 * Drives a skin preview screen with a ship picker. ShowUI stores the girl and ship skin configs,
 * binds the scene objects once through OnLoad, and InitUI shows a Spine character, a ship model
 * drawn by a controller camera into a RenderTexture, or both, plus the skin's name and
 * description. The change-clothes button asks the controller for matching owned ships and fills a
 * recycled scroll list; RefreshItem binds the cells and OnItemClick toggles ships in a selection
 * list whose instance ids SendSkinReq sends. SureClickUI, reached from the close dialog or
 * ReqSuccess, hides the widgets, runs OnDisvisiable to tear down list state, model and texture,
 * and hides the recruit window.
 */
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using Summoner;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using Game.Config;
using Game.UI;

public class RecruiteSkinUI
{
    /// <summary>
    /// Caches the widgets of one scroll-list cell, found by fixed child paths under parentTrans,
    /// and routes the cell's click to clickDele; a missing child makes Find return null, so the
    /// chained GetComponent call throws.
    /// </summary>
    public class ShipItemData
    {
        public Image bgImg;
        public Image typeImg;
        public Image icon;
        public Image iconShadow;
        public Text lv;
        public Text name;
        /// <summary>
        /// Holds every child of the star container in sibling order; RefreshItem turns on the first
        /// N of them, where N is the ship's star count.
        /// </summary>
        public List<GameObject> stars = new List<GameObject>();
        public GameObject hlObj;
        public AnimationCallUI animCallUI;
        public Animation anim;

        public ShipItemData(Transform parentTrans, PointerEventTrigger.VoidDelegate clickDele)
        {
            Transform itemTrans = parentTrans.Find("kapai_button_item");
            bgImg = itemTrans.Find("BG").GetComponent<Image>();
            typeImg = itemTrans.Find("icon_jianzhong").GetComponent<Image>();
            lv = itemTrans.Find("text").GetComponent<Text>();
            name = itemTrans.Find("Text").GetComponent<Text>();
            animCallUI = itemTrans.GetComponent<AnimationCallUI>();
            anim = itemTrans.GetComponent<Animation>();
            hlObj = itemTrans.Find("select").gameObject;

            icon = itemTrans.Find("IconImg").GetComponent<Image>();
            iconShadow = itemTrans.Find("ShadowImg").GetComponent<Image>();

            Transform starParent = itemTrans.Find("Stars");
            for (int i = 0; i < starParent.childCount; i++)
            {
                stars.Add(starParent.GetChild(i).gameObject);
            }

            PointerEventTrigger.Get(itemTrans.gameObject).onClick = clickDele;
        }
    }

    /// <summary>
    /// Created on first access to Instance and never reset, so every field below keeps its value
    /// between ShowUI calls until changed.
    /// </summary>
    private static RecruiteSkinUI instance;

    public static RecruiteSkinUI Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new RecruiteSkinUI();
            }

            return instance;
        }
    }

    /// <summary>
    /// Set by ShowUI; picks the InitUI branch and is passed to the controller to filter which owned
    /// ships are offered.
    /// </summary>
    public EnumSkinType CurSkinType
    {
        get;
        set;
    }

    private RecruiteSkinController controller;

    private RenderTexture tempRt;

    private GirlSkinConfig girlConfig;
    private ShipSkinConfig shipConfig;
    private WeaponSkinConfig weaponConfig;

    private string animName;

    private List<WarShipProfile> allShipProfile;

    /// <summary>
    /// Holds profile references, matched with == by IsHLState, so a selection survives cells being
    /// recycled; it is cleared each time the list opens and in OnDisvisiable.
    /// </summary>
    private List<WarShipProfile> selectShipList = new List<WarShipProfile>();

    /// <summary>
    /// Keyed by realIndex, the pooled cell slot, not the data index, so one entry exists per
    /// physical cell and is rebound as the list scrolls.
    /// </summary>
    private Dictionary<int, ShipItemData> itemDic = new Dictionary<int, ShipItemData>();

    private GameObject maskObj;

    //ship
    private Transform shipParent;
    private GameObject shipModel;
    private Camera modelCamera;
    // spine
    private SkeletonAnimation skeletonAnim;
    private RawImage shipImg;
    private Text skinNameText;
    private Text skinDesText;

    private UIWarpContent uiWarp;
    private GameObject itemUI;

    private DOTweenAnimation doAnim;
    private GameObject changeClothes;

    private bool showAllUI;
    private GameObject eyeObj;
    private GameObject newObj;
    /// <summary>
    /// isLoad stops OnLoad from binding twice; isVisiable lets ReqSuccess act only while the screen
    /// is shown.
    /// </summary>
    private bool isLoad;
    private bool isVisiable;

    /// <summary>
    /// Created on demand at 1024x1024 with a 16-bit depth buffer; OnDisvisiable destroys it and
    /// sets the field to null, so the next ShowShip gets a fresh texture.
    /// </summary>
    private RenderTexture Rt
    {
        get
        {
            if (tempRt == null)
            {
                tempRt = new RenderTexture(1024, 1024, 16);
            }

            return tempRt;
        }
    }

    /// <summary>
    /// Returns at once for a null root or when already loaded. The uiWarp prefab name and callbacks
    /// are set here, before any Init call needs them, and isLoad is set last, so an exception
    /// midway leaves the screen unloaded and a later call tries again.
    /// </summary>
    public void OnLoad(Transform thisTrans)
    {
        if (thisTrans == null || isLoad)
        {
            return;
        }

        skeletonAnim = thisTrans.Find("ShipInfo/message_middle/Ship/renwu/spin_SkeletonRenderer").GetComponent<SkeletonAnimation>();
        shipImg = thisTrans.Find("ShipInfo/message_middle/Ship/chuan").GetComponent<RawImage>();
        maskObj = thisTrans.Find("ChangeRole/Mask").gameObject;
        skinNameText = thisTrans.Find("ShipInfo/message_left/duihuakuang/duihuakuang/jianzhong/Text_name").GetComponent<Text>();
        skinDesText = thisTrans.Find("ShipInfo/message_left/duihuakuang/duihuakuang/talk").GetComponent<Text>();
        uiWarp = thisTrans.Find("ChangeRole/ScrollView").GetComponent<UIWarpContent>();
        itemUI = thisTrans.Find("ChangeRole").gameObject;
        uiWarp.goItemPrefab = "kapai_button_Skin";
        uiWarp.onFirstInitializeItem = this.OnFirstInitPlayItemAnim;
        uiWarp.onInitializeItem = this.RefreshItem;

        doAnim = thisTrans.Find("ShipInfo/message_left/duihuakuang/duihuakuang").GetComponent<DOTweenAnimation>();
        changeClothes = thisTrans.Find("changeClothes").gameObject;
        eyeObj = thisTrans.Find("eye").gameObject;
        newObj = thisTrans.Find("ShipInfo/new").gameObject;
        EventTriggerListener.Get(changeClothes).onClick = this.ChangeSkinClick;
        EventTriggerListener.Get(thisTrans.Find("ChangeRole/ChangeBtn").gameObject).onClick = this.SendSkinReq;
        EventTriggerListener.Get(thisTrans.Find("ChangeRole/CancleBtn").gameObject).onClick = this.CloseSkinReqUI;
        EventTriggerListener.Get(eyeObj).onClick = this.EyeClick;
        controller = new RecruiteSkinController();
        controller.Enter();
        isLoad = true;
    }

    /// <summary>
    /// Configs are stored before OnLoad runs; if the first call passes no root, OnLoad returns, the
    /// second isLoad check exits, and nothing is shown although the configs are kept.
    /// </summary>
    public void ShowUI(GirlSkinConfig girl, ShipSkinConfig ship, EnumSkinType skin = EnumSkinType.Girl, Transform thisTrans = null)
    {
        CurSkinType = skin;
        this.girlConfig = girl;
        this.shipConfig = ship;
        if (!isLoad)
        {
            this.OnLoad(thisTrans);
        }

        if (!isLoad)
        {
            return;
        }

        isVisiable = true;
        InitUI(CurSkinType);
        showAllUI = true;
        eyeObj.SetActive(true);
        newObj.SetActive(true);
        changeClothes.SetActive(true);
    }

    public void OnDisvisiable()
    {
        if (allShipProfile != null)
        {
            allShipProfile.Clear();
        }

        selectShipList.Clear();
        itemDic.Clear();
        if (controller != null)
        {
            if (shipModel)
            {
                controller.DestroyShip(shipModel);
            }
        }

        if (modelCamera)
        {
            modelCamera.targetTexture = null;
            modelCamera.gameObject.SetActive(false);
        }

        if (tempRt)
        {
            UnityEngine.Object.Destroy(tempRt);
            tempRt = null;
        }
        AssetManager.Unload("kapai_button_Skin", false);
        isVisiable = false;
    }

    public void OnUnLoad()
    {
        controller.Exit();
        isLoad = false;
        isVisiable = false;
    }

    /// <summary>
    /// Hides both displays, the list and the mask first, then turns on only what the type needs:
    /// Weapon shows neither, GiftBox shows both.
    /// </summary>
    private void InitUI(EnumSkinType skin)
    {
        itemUI.SetActive(false);
        skeletonAnim.gameObject.SetActive(false);
        shipImg.gameObject.SetActive(false);
        maskObj.SetActive(false);
        switch (skin)
        {
            case EnumSkinType.Girl:
                skeletonAnim.gameObject.SetActive(true);
                ShowSpine(this.girlConfig, skeletonAnim);
                break;
            case EnumSkinType.Ship:
                shipImg.gameObject.SetActive(true);
                ShowShip(this.shipConfig, ref shipParent, ref shipModel, ref modelCamera);
                break;
            case EnumSkinType.Weapon:
                break;
            case EnumSkinType.GiftBox:
                skeletonAnim.gameObject.SetActive(true);
                shipImg.gameObject.SetActive(true);
                ShowSpine(this.girlConfig, skeletonAnim);
                ShowShip(this.shipConfig, ref shipParent, ref shipModel, ref modelCamera);
                break;
        }
        // The two translation entries act as templates that SetText fills with the skin's name and
        // description.
        TranslationConfig skinNameConfig = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(13058959);
        TranslationConfig skinDesConfig = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(13058958);

        // When both configs are set, the girl skin's texts win over the ship's.
        if (this.girlConfig != null)
        {
            if (skinNameConfig != null)
            {
                skinNameConfig.SetText(skinNameText, this.girlConfig.Name);
            }

            if (skinDesConfig != null)
            {
                skinDesConfig.SetText(skinDesText, this.girlConfig.Des);
            }
        }
        else if (this.shipConfig != null)
        {
            if (skinNameConfig != null)
            {
                skinNameConfig.SetText(skinNameText, this.shipConfig.Name);
            }

            if (skinDesConfig != null)
            {
                skinDesConfig.SetText(skinDesText, this.shipConfig.Des);
            }
        }
    }

    /// <summary>
    /// Only the first entry of SpineResList is played; a null config or an empty list leaves the
    /// skeleton showing whatever it had before.
    /// </summary>
    private void ShowSpine(GirlSkinConfig skin, SkeletonAnimation skele)
    {
        if (skin == null)
        {
            return;
        }
        List<string> spineResList = skin.SpineResList;
        if (spineResList.Count == 0)
        {
            return;
        }
        Util.ChangeSkillSpineAni(skele, spineResList[0], skin.mvpFigure);
    }

    /// <summary>
    /// The ref parameters let the first call fill the class fields, which later calls reuse. The
    /// camera renders into Rt and the RawImage displays the same texture. The model is created only
    /// when the field is null, and Unity's == null is also true for a destroyed object.
    /// </summary>
    private void ShowShip(ShipSkinConfig skin, ref Transform shipParent, ref GameObject shipModel, ref Camera camera)
    {
        if (skin == null)
        {
            return;
        }

        if (camera == null)
        {
            camera = controller.GetCamera();
        }

        camera.targetTexture = Rt;
        shipImg.texture = Rt;
        camera.gameObject.SetActive(true);
        if (shipParent == null)
        {
            shipParent = controller.GetShipDetalModelParent();
        }

        if (shipModel == null)
        {
            shipModel = controller.CreateShipModel(shipParent, skin.modelMax);
        }
    }

    /// <summary>
    /// A missing config is sent as id 0. With no matching ships a tip is shown and the list stays
    /// hidden; otherwise old cells are recycled and the selection cleared before Init builds cells
    /// for the new count.
    /// </summary>
    private void ChangeSkinClick(PointerEventData data)
    {
        if (controller == null)
        {
            UDebug.LogError("skin controller is null");
            return;
        }
        int girlId = this.girlConfig != null ? this.girlConfig.id : 0;
        int shipId = this.shipConfig != null ? this.shipConfig.id : 0;

        allShipProfile = controller.GetShipProfileList(Singleton<UserManager>.Instance.GetOwnedShipList(), girlId, shipId, CurSkinType);
        if (allShipProfile.Count == 0)
        {
            TranslationConfig tipsConfig = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(13071017);
            if (tipsConfig != null)
            {
                UIBase<ShowTipsUI>.Instance.ShowTips(tipsConfig.text, 1);
            }
            return;
        }
        itemUI.SetActive(true);
        RecycleItem();
        selectShipList.Clear();
        uiWarp.Init(allShipProfile.Count);
    }

    private void CloseSkinReqUI(PointerEventData data)
    {
        itemUI.SetActive(false);
    }

    /// <summary>
    /// If any of the three dialog texts is missing, the screen closes at once without asking;
    /// otherwise a two-button box runs SureClickUI on confirm and CancleClickUI, which does
    /// nothing, on cancel.
    /// </summary>
    public void CloseUI(PointerEventData data)
    {
        TranslationConfig contentConfig = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(13058952);
        TranslationConfig yesConfig = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(50025);
        TranslationConfig noConfig = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(50041);
        if (contentConfig == null || yesConfig == null || noConfig == null)
        {
            UDebug.LogError("get config data fail");
            SureClickUI();
            return;
        }
        UIBase<ToolTipBoxUI>.Instance.Show(EnumContentTipsType.BigChara, EnumBtnTipsType.TwoBtn,
            contentConfig.text,
            null, yesConfig.text, noConfig.text,
            CancleClickUI, SureClickUI, false, false, string.Empty, 1);
    }

    private void CancleClickUI()
    {

    }

    /// <summary>
    /// isVisiable is cleared first, so a ReqSuccess that arrives later does not run this again.
    /// Both display objects are left active, and InitUI hides whichever one the next skin type does
    /// not need.
    /// </summary>
    private void SureClickUI()
    {
        isVisiable = false;
        eyeObj.SetActive(false);
        newObj.SetActive(false);
        changeClothes.SetActive(false);
        itemUI.SetActive(false);
        shipImg.gameObject.SetActive(true);
        skeletonAnim.gameObject.SetActive(true);
        OnDisvisiable();
        UIBase<RecruitShipUI>.Instance.SetVisible(false, 0);
    }

    /// <summary>
    /// Flips showAllUI; the change-clothes button follows it and the text box tween plays forward
    /// to show or backward to hide.
    /// </summary>
    private void EyeClick(PointerEventData data)
    {
        showAllUI = !showAllUI;
        changeClothes.SetActive(showAllUI);
        if (showAllUI)
        {
            doAnim.DOPlayForward();
        }
        else
        {
            doAnim.DOPlayBackwards();
        }
    }

    /// <summary>
    /// The clicked object is a child of the list cell, whose UIWarpContentItem gives Index into
    /// allShipProfile and realIndex into itemDic; a second click on a selected ship removes it.
    /// </summary>
    private void OnItemClick(PointerEventData data)
    {
        int index = int.Parse(data.pointerPress.transform.parent.name);
        var warp = data.pointerPress.transform.parent.GetComponent<UIWarpContentItem>();
        WarShipProfile profile = allShipProfile[warp.Index];
        ShipItemData itemData = itemDic[warp.realIndex];
        if (IsHLState(selectShipList, profile))
        {
            itemData.hlObj.SetActive(false);
            selectShipList.Remove(profile);
        }
        else
        {
            itemData.hlObj.SetActive(true);
            selectShipList.Add(profile);
        }
    }

    /// <summary>
    /// Ids are sent in the order the ships were selected.
    /// </summary>
    private void SendSkinReq(PointerEventData data)
    {
        ulong[] instanceArr = new ulong[selectShipList.Count];
        for (int i = 0; i < selectShipList.Count; i++)
        {
            instanceArr[i] = selectShipList[i].InstanceId;
        }

        var girlId = this.girlConfig != null ? this.girlConfig.id : 0;
        var shipId = this.shipConfig != null ? this.shipConfig.id : 0;

        controller.SendReq(instanceArr, girlId, shipId);
    }

    /// <summary>
    /// Does nothing while the screen is hidden; otherwise it closes the screen the same way
    /// confirming the close dialog does.
    /// </summary>
    public void ReqSuccess()
    {
        if (!isVisiable)
        {
            return;
        }

        SureClickUI();
    }

    private void RecycleItem()
    {
        uiWarp.Recycle();
    }

    private void OnFirstInitPlayItemAnim()
    {
    }

    /// <summary>
    /// Shows the mask, then plays the cell animation on the visible cells in 0.02 s steps. The last
    /// index is viewCount * maxPerLine - 1, capped at the item count minus one: with viewCount 3,
    /// maxPerLine 4 and 5 items it is min(11, 4) = 4, so cells 0 to 4 play and cell 4 gets the
    /// completion callback.
    /// </summary>
    private IEnumerator PlaySpineItemAnim(int curItemCount, GameObject maskObj, UIWarpContent uiWarp, Dictionary<int, ShipItemData> dataDic, AnimationCallUI.OnItemPlayAnimationComplete playEndCall, string spineAnimName)
    {
        maskObj.SetActive(true);
        curItemCount--;
        int maxItemIndex = uiWarp.viewCount * uiWarp.maxPerLine - 1;
        if (maxItemIndex > curItemCount)
        {
            maxItemIndex = curItemCount;
        }

        if (curItemCount >= 0)
        {
            if (maxItemIndex > dataDic.Count - 1)
            {
                UDebug.Log(maxItemIndex + " -- " + dataDic.Count);
            }
            else
            {
                var item = dataDic[maxItemIndex].animCallUI;
                item.onItemPlayAnimationComplete = playEndCall;
            }
        }
        else
        {
            playEndCall(null);
        }
        for (int i = 0; i <= maxItemIndex; i++)
        {
            yield return StaticCoroutine.WaitForSecond(0.02f);
            dataDic[i].anim.Play(spineAnimName);
        }

        yield return null;
    }

    /// <summary>
    /// realIndex is made one-based so that a slot equal to the current count creates a new entry:
    /// with an empty dictionary, slot 0 becomes 1 &gt; 0 and is stored under key 0. This relies on
    /// slots first arriving in ascending order.
    /// </summary>
    private void RefreshItem(GameObject go, int dataIndex, int realIndex)
    {
        realIndex++;
        if (realIndex > itemDic.Count)
        {
            var shipItemData = new ShipItemData(go.transform, this.OnItemClick);
            itemDic.Add(realIndex - 1, shipItemData);
        }

        ShipItemData itemData = itemDic[realIndex - 1];

        WarShipProfile profile = allShipProfile[dataIndex];
        TranslationConfig nameConfig = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(13058960);
        TranslationConfig lvConfig = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(13058961);
        if (nameConfig != null)
        {
            nameConfig.SetText(itemData.name, profile.warshipConfig.name);
        }
        if (lvConfig != null)
        {
            lvConfig.SetText(itemData.lv, profile.Level);
        }
        CommonFunction.GetShipTypeIconNameByType(itemData.typeImg, profile.warshipConfig.Class);

        Sprite iconSprite;
        // A GirlSkinId of 0 means no skin, so the ship's default figure icon is used; otherwise
        // the skin config's icon is loaded.
        if (profile.GirlSkinId == 0)
        {
            iconSprite = AssetManager.LoadSpriteSync(profile.FigureConfig.iconMax);
        }
        else
        {
            GirlSkinConfig shipSkinConfig = Singleton<DataCenter>.Instance.GetConfigData<GirlSkinConfig>(profile.GirlSkinId);
            iconSprite = AssetManager.LoadSpriteSync(shipSkinConfig.iconMax);
        }

        controller.GetShipBGSpriteNameByStarts(itemData.bgImg, profile.warshipConfig.star);
        itemData.icon.sprite = iconSprite;
        itemData.iconShadow.sprite = iconSprite;
        // With 3 stars and 5 star objects, objects 0 to 2 are shown and 3 to 4 hidden.
        for (int i = 0; i < itemData.stars.Count; i++)
        {
            if (i < profile.warshipConfig.star)
            {
                itemData.stars[i].SetActive(true);
            }
            else
            {
                itemData.stars[i].SetActive(false);
            }
        }

        // Cells are reused for other profiles, so the highlight is set again from the selection
        // list each time instead of kept on the cell.
        if (IsHLState(selectShipList, profile))
        {
            itemData.hlObj.SetActive(true);
        }
        else
        {
            itemData.hlObj.SetActive(false);
        }
    }

    /// <summary>
    /// Hides the mask that PlaySpineItemAnim shows; its signature takes the finished cell's object.
    /// </summary>
    private void ItemPlayAnimEnd(GameObject go)
    {
        maskObj.SetActive(false);
    }

    /// <summary>
    /// A linear scan comparing each entry to curProfile with ==, used both for click toggling and
    /// for restoring highlights when cells refresh.
    /// </summary>
    private bool IsHLState(List<WarShipProfile> allProfile, WarShipProfile curProfile)
    {
        for (int i = 0; i < allProfile.Count; i++)
        {
            if (allProfile[i] == curProfile)
            {
                return true;
            }
        }

        return false;
    }
}
