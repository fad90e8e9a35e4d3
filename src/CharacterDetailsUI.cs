/*
 * Runs the detail screen for one owned warship: its title, attribute panels, affection, skill
 * modules, accessory slots, star rating, Spine figure or 3D model, and a voiced dialog bubble. A
 * caller passes the ship through SetParam or CurShipProfile. OnLoad caches widget references and
 * builds the fixed card lists. OnVisible then calls RefreshUIInfo, which fills every section from
 * the profile and the config tables. Buttons hand off to other screens and usually hide this one;
 * callbacks such as ClickAccessoriesCallBack and ShipFitAccessSuccess bring it back. OnUpdate
 * times out the dialog bubble and animates the two-page scroll view to the page chosen in
 * OnEndDrag.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Config;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using Game.UI;
using System.Threading;
using System;
using Game.Event;
using NetProto.Proto;
using Game.Battle;
using Game.SDK.Analyse;
using DG.Tweening;
using Spine.Unity;
using Summoner;
/// <summary>
/// Every Show* method reads the single current profile in shipProfile or the copy passed to it.
/// They index into lists that OnLoad fills, so OnLoad must run before any refresh.
/// </summary>
public class CharacterDetailsUI : UIBase<CharacterDetailsUI>
{
    public class SuitProperty
    {
        public int id;
        public double addSuitValue;
        public double addpercentageValue;
    }
    public class FavorabilityItemData
    {
        public GameObject favorabilityObj;
        public Text favorabilityText;
        public GameObject declarationImg1;
        public GameObject declarationImg2;
        public GameObject hintInfoObj;
        public GameObject effectParentObj;
        public GameObject noEffectObj;
        public Image sliderImg;
        public Text curText;
        public Text maxText;
        public Text hintFavoText;
        public Image hintFavoImg;
        public List<FavorabilityItemInfo> attrInfoList;
    }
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
    public class FavorabilityItemInfo
    {
        public Image iconImg;
        public Text mAddValue;
        public Text attrText;

    }
    #region //-----------属性
    /// <summary>
    /// Assigned in SetController. OnLoad calls into it right away to get the model parent and
    /// camera, so SetController has to run before the view loads.
    /// </summary>
    private CharacterDetailsController controller;
    private List<GameObject> starsList = new List<GameObject>();
    // 舰船属性
    public class AttributeItemInfo
    {
        public int itemID;
        public Text mValue;
        public Text mAddValue;
        public GameObject item;
    }
    /// <summary>
    /// Ten basic attribute rows under Items01. ShowShipAttribute gives each index a fixed meaning
    /// (index 0 is max HP, index 9 is hit).
    /// </summary>
    private List<AttributeItemInfo> attributeItemInfoList = new List<AttributeItemInfo>();
    /// <summary>
    /// Ten advanced attribute rows under Items02. ShowHightAttri fills them and shows or hides some
    /// of them by ship type.
    /// </summary>
    private List<AttributeItemInfo> attributeItemInfoList1 = new List<AttributeItemInfo>();

    /// <summary>
    /// 配装数日
    /// </summary>
    private int accessPitNum;
    //属性动画
    private Animation AttriPanel1;
    /// <summary>
    /// The two animated attribute panels. ChangeAttriAphla plays one forward and the other backward
    /// to swap which panel is in front.
    /// </summary>
    private Animation AttriPanel2;
    private Transform AttChageBtn;
    //属性类型
    private enum attstate
    {
        Up,
        Down,
    }
    /// <summary>
    /// Records which attribute panel is in front. It starts at Up, the first enum value, and
    /// OnUnLoad resets it to Up.
    /// </summary>
    private attstate state;

    //配装信息
    public class AccessoriesItemInfo
    {
        public int itemID;
        public Image iconImg;
        public Text numText;
        public Text unlockLevelText;
        public GameObject ownState;
        public GameObject addState;
        public GameObject lockState;
        public Image bgImg;
        public Image typeImg;
        public Image decadeImg;
        public Image uniteImg;
        public Text typeText;
        public GameObject tipObj;
        public List<GameObject> starList = new List<GameObject>();
    }
    /// <summary>
    /// Five slot cards, built by GetAccessoriesItemInfo. ShowAccessoriesInfo matches them to
    /// AccessoriesSlotList by index.
    /// </summary>
    private List<AccessoriesItemInfo> accessoriesItemInfoList = new List<AccessoriesItemInfo>();

    // 舰船，信管
    private Text shipTypeText;
    private Text shipNameText;
    private Text shipNationText;
    private Text shipEnglistName;
    private Text fightCapacityText;
    private Text levelText;
    private Text breakthroughStageText;

    private Text painterText;
    private Text dubbingText;
    private Image qroleImg;
    //语音对话
    private Text dialogText;
    public struct Dialog
    {
        public string content;
        public int voice;
    }
    private Image levelImg;

    private GameObject dialogObj;
    private Vector3 startSwipePos;
    /// <summary>
    /// Time.time of the last dialog click. OnUpdate hides the bubble once more than
    /// dialogInveralTime seconds have passed since this moment.
    /// </summary>
    private float lastClickDialogTime = 0f;
    /// <summary>
    /// Seconds the bubble stays up. RoleDialogClick takes it from the line's config, or uses 6 when
    /// there is no config.
    /// </summary>
    private float dialogInveralTime = 0f;
    /// <summary>
    /// Blocks another dialog click while a bubble is showing. OnVisible and the OnUpdate timeout
    /// set it back to true.
    /// </summary>
    private bool canClikDialog = false;
    List<Dialog> roleDialogList = new List<Dialog>();
    /// <summary>
    /// A reused struct that GetRoleDialogInfo fills for each line. Dialog is a value type, so
    /// List.Add stores a copy and the next fill does not change earlier entries.
    /// </summary>
    Dialog dialog = new Dialog();

    /// <summary>
    /// Spine figure on the left. ShowShipInfo swaps its animation through Util.ChangeSkillSpineAni
    /// for ships that are not DogShip.
    /// </summary>
    private SkeletonAnimation skeletonAnim;
    private string lastAnimName;
    private List<FunctionOpenConfig> openConfigList = new List<FunctionOpenConfig>();

    private List<ModuleItemData> moduleItemDataList = new List<ModuleItemData>();

    WarShipProfile shipProfile;
    GameObject shipModel;
    Transform shipModelParent;
    Camera modelCamera;
    /// <summary>
    /// Set to -1 in OnLoad and passed to GetRoleDialogData. That method reloads the dialog lines
    /// whenever the id it is given differs from the ship's config id.
    /// </summary>
    private int lastId = -1;
    RawImage shipIcon;
    /// <summary>
    /// Render target that modelCamera draws the ship model into and that shipIcon displays.
    /// OnUnLoad detaches it from the camera before destroying it.
    /// </summary>
    private RenderTexture shipRT;

    /// <summary>
    /// One-based slot number of the slot last opened for accessory selection.
    /// ClickAccessoriesCallBack and SureAccessCallBack read it after the accessory list screen
    /// returns.
    /// </summary>
    private ushort accessIndex;
    /// <summary>
    /// Accessory chosen in ClickAccessoriesCallBack. SureAccessCallBack sends its InstanceID, which
    /// can happen after a confirmation box.
    /// </summary>
    AccessoriesProfile curSelectAccess;

    private Image bgImg;
    private string bgPah;

    /// <summary>
    /// Confirm and cancel button labels, loaded once in OnLoad and passed to the confirmation box
    /// in ClickAccessoriesCallBack.
    /// </summary>
    private string sureFormate;
    private string cancleFormate;
    private string shipName = string.Empty;
    // -------
    public override string ComponentName
    {
        get
        {
            return "CharacterDetailsUI";
        }
    }

    protected override string ComponentPath
    {
        get
        {
            return "CharacterDetailsUI";
        }
    }
    GameObject UINode;
    DOTweenAnimation LeftBtn;
    public override EnumUIType ComponentType
    {
        get
        {
            return EnumUIType.Camp;
        }
    }
    /// <summary>
    /// Cleared in OnUnLoad.
    /// </summary>
    Dictionary<int, SuitProperty> suitPropertyDic = new Dictionary<int, SuitProperty>();
    Animation StrLvAnimation;
    Transform Content;
    Transform MaskAnimation;
    GameObject AccessoryUp, skillUp;
    List<DOTweenAnimation> animationList = new List<DOTweenAnimation>();

    /// <summary>
    /// Skin model path of the model currently created. ShowShipInfo builds a new model only when
    /// ShipSkinHModel differs from it. Screens that delete the model reset it to empty so that the
    /// next refresh builds the model again.
    /// </summary>
    string modelPath = string.Empty;
    /// <summary>
    /// True when the accessory change started from the fitting strength panel. ShipFitAccessSuccess
    /// then also refreshes that panel.
    /// </summary>
    bool isRefreshStrInfo = false;

    /// <summary>
    /// Profile whose Spine asset is loaded. UnloadSpine unloads that asset and clears the field.
    /// </summary>
    WarShipProfile preFigure = null;
    GameObject dogShipObj;
    /// <summary>
    /// Ensures the DogShip layout change in ShowShipInfo moves the first UINode child out only once
    /// per load. OnUnLoad resets it.
    /// </summary>
    bool isDogLayoutMoved = false;

    #endregion
    /// <summary>
    /// Must be called before OnLoad. A controller of any other type leaves the field null through
    /// the as cast.
    /// </summary>
    public override void SetController(Controller c)
    {
        controller = c as CharacterDetailsController;
    }


    /// <summary>
    /// Setter only. Changing the ship does not redraw anything until RefreshUIInfo runs, through
    /// OnVisible or SetUINodeVisible(false).
    /// </summary>
    public WarShipProfile CurShipProfile
    {
        set
        {
            shipProfile = value;
        }
    }


    ScrollRect scrollRect;
    RectTransform rectTrans;
    /// <summary>
    /// Normalized horizontal scroll positions, one per page of the scroll content. OnEndDrag snaps
    /// to the nearest one.
    /// </summary>
    List<float> posList = new List<float>();
    float startDragHorizontal;
    bool isDrag;
    /// <summary>
    /// While isDrag and stopMove are both false, OnUpdate eases the scroll toward targethorizontal.
    /// startTime accumulates and serves as the Lerp factor.
    /// </summary>
    bool stopMove = false;
    float startTime;
    float targethorizontal;
    /// <summary>
    /// True while the fitting strength panel is open inside Content. ReturnBtnClick then closes
    /// that panel rather than leaving the screen.
    /// </summary>
    bool isStrFitting;

    Image leftDot;
    Image rightDot;
    Image heartIcon;
    Image heartTxtIcon;

    Text peopleLevel;
    Image peopleImage;
    FavorabilityItemData favorabilityItem = new FavorabilityItemData();

    Image Attri1Image;
    Image Attri2Image;
    Image SpeedImage;

    /// <summary>
    /// Last voice line info sent with PlayVoiceLines.
    /// </summary>
    LineVoiceInfo linesInfo;
    #region 生命周期

    protected override void OnLoad()
    {
        isStrFitting = false;
        isRefreshStrInfo = false;

        // Caches widget references, builds the item lists, binds handlers and loads shared texts.
        // Everything after this point assumes that the paths under this UI's root exist.
        GameObject scrollObj = GetUIObject("UINode/Scroll View").gameObject;

        if (scrollObj == null)
        {
            UDebug.LogWarning("scroll view is null");
        }
        else
        {
            rectTrans = scrollObj.transform as RectTransform;
        }

        scrollRect = scrollObj.GetComponent<ScrollRect>();
        float spaceWidth;
        // Scrollable width is the content width minus the viewport width. For example, content
        // 2000 and viewport 1000 give 1000.
        spaceWidth = scrollRect.content.rect.width - rectTrans.rect.width;
        // Page 0 is at position 0. Each later child page i is at viewport width × i / scrollable
        // width. With the example above and two children, posList is [0, 1].
        posList.Add(0);
        for (int i = 1; i < scrollRect.content.transform.childCount; i++)
        {
            posList.Add(rectTrans.rect.width * i / spaceWidth);
        }

        EventTriggerListener.Get(scrollObj).onBeginDrag = OnBeginDrag;
        EventTriggerListener.Get(scrollObj).onEndDrag = OnEndDrag;

        shipModelParent = controller.GetShipDetailParent().transform;
        modelCamera = controller.RenderModelCamera();

        UINode = GetUIObject("UINode");
        LeftBtn = GetUIObject("LeftBtn").GetComponent<DOTweenAnimation>();

        AccessoryUp = GetUIObject("LeftBtn/accessoryEnchance/up");
        skillUp = GetUIObject("LeftBtn/skill/up");

        // The root's Animation component. SetUINodeVisible plays CharacterDetial_move on it,
        // forward or backward.
        StrLvAnimation = thisGameObject.GetComponent<Animation>();
        Content = GetUIObject("Content").transform;
        MaskAnimation = GetUIObject("Content/MaskAnimation").transform;


        shipIcon = GetUIObject("left_item/chuan").GetComponent<RawImage>();
        // A 1024×1024 ARGB32 target with a 16-bit depth buffer. ShowShipInfo points modelCamera at
        // it, and the RawImage shows the result.
        shipRT = new RenderTexture(1024, 1024, 16, RenderTextureFormat.ARGB32);
        shipIcon.texture = shipRT;

        dialogObj = GetUIObject("UINode/Voice");
        dialogText = GetUIObject(dialogObj.transform, "Text").GetComponent<Text>();

        this.skeletonAnim = GetUIObject("left_item/renwu/spin_SkeletonRenderer").GetComponent<SkeletonAnimation>();

        shipNameText = GetUIObject("UINode/TitleUp/Name").GetComponent<Text>();
        shipNationText = GetUIObject("UINode/TitleUp/nation").GetComponent<Text>();
        shipEnglistName = GetUIObject("UINode/TitleUp/NameE").GetComponent<Text>();
        shipTypeText = GetUIObject("UINode/TitleUp/Type").GetComponent<Text>();
        fightCapacityText = GetUIObject("UINode/TitleUp/Battle/FigthtCapacityText (1)").GetComponent<Text>();

        breakthroughStageText = GetUIObject("UINode/TitleUp/JieDuan/text").GetComponent<Text>();
        levelText = GetUIObject("UINode/TitleUp/Blood/Text").GetComponent<Text>();
        levelImg = GetUIObject("UINode/TitleUp/Blood/blood").GetComponent<Image>();

        Transform stars = GetUIObject("UINode/TitleUp/stars").transform;
        Transform attaibuteParent = GetUIObject("UINode/Scroll View/Viewport/Content/HuaJalvelor01 (1)").transform;
        Transform attaibuteParent1 = GetUIObject("UINode/Scroll View/Viewport/Content/HuaJalvelor02 (1)").transform;
        leftDot = GetUIObject("UINode/Scroll View/dot01").GetComponent<Image>();
        rightDot = GetUIObject("UINode/Scroll View/dot02").GetComponent<Image>();

        painterText = GetUIObject(attaibuteParent, "MakerInfo/NameHuaShi").GetComponent<Text>();
        dubbingText = GetUIObject(attaibuteParent, "MakerInfo/NameCV").GetComponent<Text>();
        qroleImg = GetUIObject(attaibuteParent, "MakerInfo/Qrole").GetComponent<Image>();
        Transform Accessories = GetUIObject(attaibuteParent, "Attachments/Items").transform;

        heartIcon = GetUIObject(UINode.transform, "Favorability/img").GetComponent<Image>();
        heartTxtIcon = GetUIObject(UINode.transform, "Favorability/imgtxt").GetComponent<Image>();
        peopleLevel = GetUIObject("UINode/TitleUp/JieDuan/text").GetComponent<Text>();
        peopleImage = GetUIObject("UINode/TitleUp/JieDuan/jie").GetComponent<Image>();
        AttriPanel1 = GetUIObject("UINode/Scroll View/Viewport/Content/HuaJalvelor01 (1)/InfoPanel/Items/Items01").GetComponent<Animation>();
        AttriPanel2 = GetUIObject("UINode/Scroll View/Viewport/Content/HuaJalvelor01 (1)/InfoPanel/Items/Items02").GetComponent<Animation>();
        AttChageBtn = GetUIObject("UINode/Scroll View/Viewport/Content/HuaJalvelor01 (1)/InfoPanel/Items/angle").transform;
        PointerEventTrigger.Get(AttChageBtn.gameObject).onClick = ChangeAttriAphla;
        Attri1Image = GetUIObject("UINode/Scroll View/Viewport/Content/HuaJalvelor01 (1)/InfoPanel/change1").GetComponent<Image>();
        Attri2Image = GetUIObject("UINode/Scroll View/Viewport/Content/HuaJalvelor01 (1)/InfoPanel/change2").GetComponent<Image>();

        SpeedImage= GetUIObject("UINode/TitleUp/speed").GetComponent<Image>();
        // These builders fill the card lists that RefreshUIInfo indexes by fixed positions. They
        // have to run here, before the first OnVisible.
        GetFavorabilityItem();
        GetAttributeItemInfo(attaibuteParent);
        GetAccessoriesItemInfo(Accessories);
        GetModuleItemData(attaibuteParent1);//core
        GetstarsList(stars);
        RegisterBtn();

        bgImg = GetUIObject("Background_group/BigFrame_bg").GetComponent<Image>();
        bgPah = "jz_bg_";
        // Button texts for the accessory confirmation box, read once from TextConfig.
        sureFormate = DataCenter.Instance.GetConfigData<TextConfig>(1177).text;
        cancleFormate = DataCenter.Instance.GetConfigData<TextConfig>(1178).text;
        modelPath = string.Empty;

        lastId = -1;

        // Collects this screen's FunctionOpenConfig entries. The lock checks on the buttons later
        // read that list.
        SetFunctionBtn();
    }

    protected override void OnUnLoad()
    {
        // Unloads the Spine asset first, then clears every list that OnLoad fills, so that a later
        // OnLoad starts empty rather than appending duplicates.
        UnloadSpine();
        isStrFitting = false;
        isRefreshStrInfo = false;
        isDogLayoutMoved = false;

        state = attstate.Up;
        attributeItemInfoList.Clear();
        attributeItemInfoList1.Clear();
        accessoriesItemInfoList.Clear();
        starsList.Clear();
        moduleItemDataList.Clear();
        roleDialogList.Clear();
        // Passes the current shipProfile, so a profile must have been set by the time the view
        // unloads.
        controller.DeleteShipMode(shipProfile.warshipConfig, shipModel, shipName);
        suitPropertyDic.Clear();
        posList.Clear();
        animationList.Clear();
        openConfigList.Clear();
        // The camera stops targeting shipRT before shipRT is destroyed.
        if (modelCamera)
            modelCamera.targetTexture = null;
        UnityEngine.Object.DestroyObject(shipRT);

    }



    private void ChangeAttriAphla(PointerEventData data)
    {
        // Up means panel 1 is in front. Panel 1 plays forward (false) and panel 2 plays reversed
        // (true), the corner marker is flipped by a y scale of -1, and the highlight colour moves
        // to change2. The else branch mirrors all of this.
        if (state == attstate.Up)
        {
            //控制打开动画
            controller.playAnimation(AttriPanel1, "CharacterDetial_ItemsChange", false);
            controller.playAnimation(AttriPanel2, "CharacterDetial_ItemsChange", true);
            //控制角标上下
            AttChageBtn.GetComponent<RectTransform>().localScale = new Vector3(1, -1, 1);
            Attri2Image.color = new Color(0.92f, 0.68f, 0.19f);
            Attri1Image.color = new Color(0.32f, 0.24f, 0.09f);
            state = attstate.Down;
        }
        else
        {
            //点击打开动画
            controller.playAnimation(AttriPanel1, "CharacterDetial_ItemsChange", true);
            controller.playAnimation(AttriPanel2, "CharacterDetial_ItemsChange", false);
            AttChageBtn.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            Attri1Image.color = new Color(0.92f, 0.68f, 0.19f);
            Attri2Image.color = new Color(0.32f, 0.24f, 0.09f);
            state = attstate.Up;
        }
    }
    /// <summary>
    /// Stores the ship and the parent UI. Nothing is drawn here; OnVisible does the refresh.
    /// </summary>
    public void SetParam(WarShipProfile mShip, IUIBase mParent)
    {
        CurShipProfile = mShip;
        SetParentUI(mParent);
    }

    protected override void OnVisible()
    {
        // Reports a ShipDetail analytics event, then re-enables dialog clicks. RefreshUIInfo may
        // open a bubble right away for DogShip, so clicks must be enabled first.
        AnalyseManager.OnEvent("ShipDetail", null);
        canClikDialog = true;
        SetDisplayUI(true);

        RefreshUIInfo();
        // Every opening starts on page 0 with the left dot highlighted. targethorizontal is not
        // changed here.
        scrollRect.horizontalNormalizedPosition = 0f;
        leftDot.color = new Color32(236, 174, 46, 255);
        rightDot.color = Color.white;

        // A DogShip hides the left button column and moves the Spine node to x 620. Other ships
        // show the buttons and UINode and put the figure at x -57.
        if (shipProfile.Class == ShipType.DogShip)
        {
            LeftBtn.gameObject.SetActive(false);
            GetUIObject("left_item/renwu/spin_SkeletonRenderer").transform.localPosition = new Vector3(620, 22, 0);
        }
        else
        {
            LeftBtn.gameObject.SetActive(true);

            UINode.SetActive(true);
            GetUIObject("left_item/renwu/spin_SkeletonRenderer").transform.localPosition = new Vector3(-57, 22, 0);
        }
    }
    /// <summary>
    /// Releasing the Spine asset clears preFigure, so the next ShowShipInfo records the current
    /// profile again.
    /// </summary>
    protected override void OnDisVisible()
    {
        UnloadSpine();
    }


    /// <summary>
    /// Loads the dialog lines first, because ShowShipInfo may trigger RoleDialogClick for a
    /// DogShip. The background sprite name is bgPah plus the star count, for example jz_bg_5 for
    /// five stars.
    /// </summary>
    private void RefreshUIInfo()
    {
        roleDialogList = GetRoleDialogData(shipProfile, lastId, roleDialogList);
        ShowShipAttribute(shipProfile, attributeItemInfoList);
        ShowHightAttri(shipProfile, attributeItemInfoList1);
        ShowModuleSkills(shipProfile);
        ShowAccessoriesInfo(shipProfile);
        bgImg.sprite = AssetManager.LoadSpriteSync(bgPah + shipProfile.WarshipStar);
        ShowFavorabilityInfo(shipProfile);
        ShowShipInfo(shipProfile, starsList);
        SetFlagShow();
    }
    /// <summary>
    /// Sets the accessory red dot from the controller. The skill red dot is shown only when the
    /// skill button's lock overlay is inactive; otherwise it is forced off.
    /// </summary>
    private void SetFlagShow()
    {
        //配装小红点提示
        AccessoryUp.SetActive(controller.CheckIsCanStrAccessory(shipProfile));
        //装备,技能
        bool isupgrade = UIBase<CharacterSkillUpgradeUI>.Instance.CheckIsCanUpgradeAndActive(shipProfile);
        if (!GetUIObject("LeftBtn/skill/lock").activeSelf)
        {
            skillUp.SetActive(isupgrade);
        }
        else
            skillUp.SetActive(false);
    }

    /// <summary>
    /// Binds the affection widgets and the four bonus rows item1 to item4. The hint panel is
    /// visible only while the bg object is held down, through FavorabilityDown and FavorabilityUp.
    /// </summary>
    private void GetFavorabilityItem()
    {
        Transform favorabilityTran = GetUIObject(UINode.transform, "Favorability").transform;
        favorabilityItem.favorabilityObj = favorabilityTran.gameObject;
        favorabilityItem.hintInfoObj = GetUIObject(favorabilityTran, "HintInfo");
        favorabilityItem.effectParentObj = GetUIObject(favorabilityTran, "HintInfo/InfoPanel/Items");
        favorabilityItem.noEffectObj = GetUIObject(favorabilityTran, "HintInfo/InfoPanel/Title2");
        favorabilityItem.declarationImg1 = GetUIObject(favorabilityTran, "img");
        favorabilityItem.declarationImg2 = GetUIObject(favorabilityTran, "img2");
        favorabilityItem.favorabilityText = GetUIObject(favorabilityTran, "text").GetComponent<Text>();
        favorabilityItem.sliderImg = GetUIObject(favorabilityTran, "HintInfo/bloodbg/blood").GetComponent<Image>();
        favorabilityItem.curText = GetUIObject(favorabilityTran, "HintInfo/strNum").GetComponent<Text>();
        favorabilityItem.maxText = GetUIObject(favorabilityTran, "HintInfo/strNum/nextNum").GetComponent<Text>();
        favorabilityItem.hintFavoImg = GetUIObject(favorabilityTran, "HintInfo/close/Image").GetComponent<Image>();
        favorabilityItem.hintFavoText = GetUIObject(favorabilityTran, "HintInfo/close/txt").GetComponent<Text>();
        Transform favorityParent = GetUIObject(favorabilityTran, "HintInfo/InfoPanel/Items").transform;
        favorabilityItem.attrInfoList = new List<FavorabilityItemInfo>();
        for (int i = 1; i <= 4; i++)
        {
            FavorabilityItemInfo itemInfo = new FavorabilityItemInfo();
            itemInfo.mAddValue = GetUIObject(favorityParent, "item" + i + "/Text2").GetComponent<Text>();
            itemInfo.attrText = GetUIObject(favorityParent, "item" + i + "/Text_attribute").GetComponent<Text>();
            favorabilityItem.attrInfoList.Add(itemInfo);
        }
        GameObject bgObj = GetUIObject(favorabilityTran, "bg");
        PointerEventTrigger.Get(bgObj).onDown = FavorabilityDown;
        PointerEventTrigger.Get(bgObj).onUp = FavorabilityUp;
    }
    /// <summary>
    /// 显示好感度
    /// </summary>
    /// <param name="shipProfile"></param>
    private void ShowFavorabilityInfo(WarShipProfile shipProfile)
    {
        // The controller returns the affection state and fills maxFavor through the ref parameter.
        // The state's integer value picks the heart sprites, so state 2 loads heart02 and
        // heart_txt02.
        int maxFavor = 0;
        DormFavorConfig dormFavorConfig= DataCenter.Instance.GetConfigData<DormFavorConfig>(shipProfile.ConfigId);
        FavorState state = controller.GetFavorState(shipProfile.Favorable, shipProfile.ConfigId, shipProfile.ConditionStatus, ref maxFavor);

        heartIcon.sprite = AssetManager.FetchSpriteSync("characterDetial", "heart0" + (int)state);
        heartTxtIcon.sprite = AssetManager.FetchSpriteSync("characterDetial", "heart_txt0" + (int)state);

        // The reward rate index is the state value minus one, clamped at 0. State 3 therefore
        // reads RewardRateList[2], and state 0 reads index 0.
        int i = (int)state - 1;
        if (i < 0)
            i = 0;

        favorabilityItem.declarationImg1.SetActive(true);
        favorabilityItem.declarationImg2.SetActive(false);

        TranslationConfig curFavorText = DataCenter.Instance.GetConfigData<TranslationConfig>(78150);
        curFavorText.SetText(favorabilityItem.curText, (int)shipProfile.Favorable);
        TranslationConfig maxFavorText = DataCenter.Instance.GetConfigData<TranslationConfig>(78151);
        maxFavorText.SetText(favorabilityItem.maxText, maxFavor);

        //进度条
        favorabilityItem.sliderImg.fillAmount = shipProfile.Favorable / maxFavor;
        favorabilityItem.favorabilityText.text = controller.GetFavorText(state);

        favorabilityItem.hintFavoImg.sprite = controller.GetFaceSprite(state);
        TranslationConfig hintText = DataCenter.Instance.GetConfigData<TranslationConfig>(78152);
        hintText.SetText(favorabilityItem.hintFavoText, controller.GetFavorText(state));
        bool isHintShow = false;
        // Fills one row per entry in RewardAttrIdList, up to the four rows, and hides the rest.
        // Without a DormFavorConfig no rows are changed and the "no effect" title is shown.
        if (dormFavorConfig != null)
        {
            for (int j = 0; j < favorabilityItem.attrInfoList.Count; j++)
            {
                FavorabilityItemInfo itemInfo = favorabilityItem.attrInfoList[j];
                if (j < dormFavorConfig.RewardAttrIdList.Count)
                {
                    itemInfo.attrText.enabled = true;
                    itemInfo.mAddValue.enabled = true;
                    List<int> vauleList = dormFavorConfig.RewardAttrIdList;
                    float value = dormFavorConfig.RewardAttrValueList[j];

                    TranslationConfig attrData = DataCenter.Instance.GetConfigData<TranslationConfig>(11014131);
                    if (attrData != null)
                    {
                        ShipAttrIdConfig shipAttrID = DataCenter.Instance.GetConfigData<ShipAttrIdConfig>(vauleList[j]);
                        if (shipAttrID != null)
                        {
                            TranslationConfig attrDes = shipAttrID.TranslationConfig;
                            if (attrDes != null)
                            {
                                attrData.SetText(itemInfo.attrText, attrDes.text);
                            }
                        }
                    }

                    TranslationConfig favorAdd = DataCenter.Instance.GetConfigData<TranslationConfig>(78153);
                    // The shown bonus is the base value times the state's rate. For example, base
                    // 10 and rate 0.5 give 5. Any nonzero product makes the bonus list visible
                    // instead of the "no effect" title.
                    favorAdd.SetText(itemInfo.mAddValue, value * dormFavorConfig.RewardRateList[i]);
                    if (value * dormFavorConfig.RewardRateList[i] != 0)
                        isHintShow = true;

                }
                else
                {
                    itemInfo.attrText.enabled = false;
                    itemInfo.mAddValue.enabled = false;
                }

            }
        }
        if(isHintShow)
        {
            favorabilityItem.effectParentObj.SetActive(true);
            favorabilityItem.noEffectObj.SetActive(false);
        }
        else
        {
            favorabilityItem.effectParentObj.SetActive(false);
            favorabilityItem.noEffectObj.SetActive(true);
        }
    }

    /// <summary>
    /// Hold-to-show: the hint panel appears on pointer down and hides again on pointer up.
    /// </summary>
    private void FavorabilityDown(PointerEventData data)
    {
        favorabilityItem.hintInfoObj.SetActive(true);
    }

    private void FavorabilityUp(PointerEventData data)
    {
        favorabilityItem.hintInfoObj.SetActive(false);
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        // Hides the dialog bubble once the interval has passed and allows clicks again. For
        // example, a click at 10 s with an interval of 4 s hides the bubble on the first frame
        // after 14 s.
        if (Time.time - lastClickDialogTime > dialogInveralTime && dialogObj.activeSelf)
        {
            canClikDialog = true;
            dialogObj.SetActive(false);
        }
        // Lerp uses startTime as its factor, so each frame closes a growing share of the remaining
        // distance. Once the total time reaches 1 second the factor is at least 1, the position
        // equals targethorizontal, and the motion stops.
        if (!isDrag && !stopMove)
        {
            startTime += Time.deltaTime;
            scrollRect.horizontalNormalizedPosition = Mathf.Lerp(scrollRect.horizontalNormalizedPosition, targethorizontal, startTime);
            if (startTime >= 1f)
            {
                stopMove = true;
            }
        }

    }


    /// <summary>
    /// 播放入场\退场动画
    /// </summary>
    /// <param name="isDisplay"></param>
    public void SetDisplayUI(bool isDisplay)
    {
        // The two tweens are looked up only on first use. OnUnLoad clears the list, so the next
        // load looks them up again.
        if (animationList.Count == 0)
        {
            animationList.Add(GetUIObject("LeftBtn").GetComponent<DOTweenAnimation>());
            animationList.Add(GetUIObject("UINode").GetComponent<DOTweenAnimation>());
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
            // Hiding also closes any open dialog bubble before the tweens play backward.
            dialogObj.SetActive(false);
            for (int i = 0; i < animationList.Count; i++)
            {
                animationList[i].DOPlayBackwards();
            }
        }
    }
    //功能开启
    private void SetFunctionBtn()
    {
        // Keeps only the FunctionOpenConfig entries whose interfaceType equals ComponentName, and
        // lets the controller set the matching buttons' lock states. The button handlers pass this
        // list to ShowLockTipInfo.
        openConfigList.Clear();
        var configList = DataCenter.Instance.GetConfigList<FunctionOpenConfig>();
        for (int i = 0; i < configList.Count; i++)
        {
            //IConfig转FunctionOpenConfig
            var tempConfig = configList[i] as FunctionOpenConfig;

            if (tempConfig.interfaceType == this.ComponentName)
            {
                openConfigList.Add(tempConfig);
            }
        }
        for (int i = 0; i < openConfigList.Count; i++)
        {
            controller.GetFunctionOpenBtnState(thisTransform, openConfigList[i]);
        }
    }
    /// <summary>
    /// 显示战舰信息
    /// </summary>
    /// <param name="shipProfile"></param>
    /// <param name="textList"></param>
    private void ShowShipInfo(WarShipProfile shipProfile, List<GameObject> starsList)
    {
        // Turns the model camera on and points it at shipRT each refresh, because the back, reform
        // and skin buttons turn that camera off.
        modelCamera.gameObject.SetActive(true);
        modelCamera.targetTexture = shipRT;

        TranslationConfig shipNameData = DataCenter.Instance.GetConfigData<TranslationConfig>(78154);
        shipNameData.SetText(shipNameText, shipProfile.UnitName);


        controller.GetShipTypeText((ShipType)shipProfile.UnitType, shipTypeText); //舰种
        TranslationConfig fightCapacityData = DataCenter.Instance.GetConfigData<TranslationConfig>(78155);
        fightCapacityData.SetText(fightCapacityText, shipProfile.GetFightingCapacity());

        WarshipConfig shipConfig = DataCenter.Instance.GetConfigData<WarshipConfig>(shipProfile.WarshipConfigID);
        TranslationConfig countryConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(shipConfig.nationality);
        // The English name uses the translation id 200000 plus the warship config id. If that
        // entry is missing, the label keeps its previous text.
        TranslationConfig englishConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(200000 + shipProfile.WarshipConfigID);//英文名称
        if(englishConfig!=null)
        {
            englishConfig.SetText(shipEnglistName, englishConfig.text);
        }
        else
        {
            Debug.Log("翻译表没有ID");
        }

        countryConfig.SetText(shipNationText, countryConfig.text);


        //控制航速速度的显示
        if (shipProfile.MaxSpeed  > DataCenter.Instance.GetConfigData<ConstConfig>("HighspeedDetermine").value)
        {
            SpeedImage.sprite = AssetManager.FetchSpriteSync("OutCombat_all", "hangsu01");
        }
        else
        {
            SpeedImage.sprite = AssetManager.FetchSpriteSync("OutCombat_all", "hangsu02");
        }

        //控制角色等级的显示
        TranslationConfig heartLevelData = DataCenter.Instance.GetConfigData<TranslationConfig>(78156);
        heartLevelData.SetText(levelText, shipProfile.Level);

        ShipFigureConfig figureConfig = DataCenter.Instance.GetConfigData<ShipFigureConfig>(shipProfile.WarshipConfigID);

        // Compares references, so a new profile object for the same ship also unloads the old
        // Spine asset.
        if (shipProfile != preFigure)
        {
            UnloadSpine();
            preFigure = shipProfile;
        }
        // A DogShip replaces the render-texture model and the Spine figure with a prefab from the
        // figure config's first SkillPathList entry. Any prefab made by an earlier refresh is
        // destroyed first, so only one exists.
        if (shipProfile.Class == ShipType.DogShip)
        {
            shipIcon.gameObject.SetActive(false);
            skeletonAnim.transform.parent.gameObject.SetActive(false);
            if (dogShipObj != null)
                UnityEngine.Object.Destroy(dogShipObj);
            GameObject dogShip = AssetManager.LoadGameObjectSync(figureConfig.SkillPathList[0]);
            dogShipObj = dogShip;
            dogShip.transform.SetParent(thisTransform);
            dogShip.transform.localScale = Vector3.one;
            dogShip.transform.localPosition = new Vector3(0, 80, 0);
            dogShip.SetActive(true);
            //弹出对话
            RoleDialogClick(null);

            UINode.SetActive(true);
            GameObject tempObj;
            // Moves UINode's first child under UINode's parent once, at (50, -280). Because it no
            // longer belongs to UINode, the loop below hides every remaining child and leaves that
            // one visible.
            if (!isDogLayoutMoved)
            {
                tempObj = UINode.transform.GetChild(0).gameObject;
                tempObj.transform.SetParent(UINode.transform.parent);
                tempObj.transform.localPosition = new Vector3(50, -280, 0);
                isDogLayoutMoved = true;
            }

            int uiChildCount = UINode.transform.childCount;
            for (int i = 0; i < uiChildCount; i++)
            {
                tempObj = UINode.transform.GetChild(i).gameObject;
                tempObj.SetActive(false);
                tempObj.transform.localPosition = new Vector3(-1267, -280, 0);
            }
        }
        else
        {
            shipIcon.gameObject.SetActive(true);
            skeletonAnim.transform.parent.gameObject.SetActive(true);
            Util.ChangeSkillSpineAni(skeletonAnim, shipProfile.SpinePath, shipProfile.FigureConfig.mvpFigure);
        }
        
        // Experience is measured from the previous level's cap. For example, a cap of 100 for the
        // previous level, current exp 150 and current max 200 give (150-100)/(200-100) = 0.5.
        // Multiplying by 1f makes the division float. A max of 0 shows an empty bar.
        uint lastLeveMaxExp = shipProfile.GetThisLevelMaxExp(shipProfile.Level - 1);
        if (shipProfile.CurrentMaxExp == 0)
        {
            levelImg.fillAmount = 0;
        }
        else
            levelImg.fillAmount = 1f * (shipProfile.CurrentExp - lastLeveMaxExp) / (shipProfile.CurrentMaxExp - lastLeveMaxExp);

        TranslationConfig painter = DataCenter.Instance.GetConfigData<TranslationConfig>(78157);
        painter.SetText(painterText, figureConfig.designerName);
        TranslationConfig Dubbing = DataCenter.Instance.GetConfigData<TranslationConfig>(78158);
        Dubbing.SetText(dubbingText, figureConfig.cvName);

        qroleImg.sprite = AssetManager.LoadSpriteSync(shipProfile.SkinQversionName);
        // Six star slots, lit for indexes below WarshipStar. A four-star ship shows the first
        // four.
        for (int i = 0; i < 6; i++)
        {
            if (i < shipProfile.WarshipStar)
                starsList[i].SetActive(true);
            else
                starsList[i].SetActive(false);
        }
        // Creates the 3D model only when the skin model path changed since the last build.
        // shipName keeps that path for DeleteShipMode.
        if (modelPath != shipProfile.ShipSkinHModel)
        {
            shipName = shipProfile.ShipSkinHModel;
            shipModel = controller.CreatShipMode(shipProfile, shipModelParent,shipProfile.ShipSkinHModel);
            shipModel.transform.localRotation = Quaternion.identity;
            modelPath = shipProfile.ShipSkinHModel;
        }
    }

    /// <summary>
    /// Does nothing when no figure is recorded, so calling it twice is harmless.
    /// </summary>
    private void UnloadSpine()
    {
        if (preFigure != null)
        {
            AssetManager.Unload(preFigure.SpinePath, false);
            preFigure = null;
        }
    }
    #region 技巧,资质,秘密武器重新排版设定值
    /// <summary>
    /// 显示船舰属性
    /// </summary>
    /// <param name="curShipProfile">Current ship profile.</param>
    /// <param name="attributeItemInfoList">Attribute item info list.</param>
    private void ShowShipAttribute(WarShipProfile curShipProfile, List<AttributeItemInfo> attributeItemInfoList)
    {
        // Basic panel: the consciousness level text and sprite, then ten rows. ShowShipAttInfoNew
        // ignores its third argument, so the 10 passed for rows 1 to 9 changes nothing.
        TranslationConfig peopleLevelData = DataCenter.Instance.GetConfigData<TranslationConfig>(78159);
        peopleLevelData.SetText(peopleLevel, (int)curShipProfile.PeopleLevel);
        peopleImage.sprite = controller.GetPeopleLevelSprite((int)curShipProfile.PeopleLevel);
        List<shipAccessories> lprofiles = curShipProfile.ShipAccessoriesList;

        WarshipAttrConfig configData = DataCenter.Instance.GetConfigData<WarshipAttrConfig>((int)shipProfile.AttrId);
        ShowShipAttInfoNew(attributeItemInfoList[0], curShipProfile.MaxHp);
        ShowShipAttInfoNew(attributeItemInfoList[1], curShipProfile.Armor, 10);
        ShowShipAttInfoNew(attributeItemInfoList[2], curShipProfile.TorpedoArmor, 10);
        ShowShipAttInfoNew(attributeItemInfoList[3], curShipProfile.AircraftPower, 10);
        ShowShipAttInfoNew(attributeItemInfoList[4], curShipProfile.Dodge, 10);
        ShowShipAttInfoNew(attributeItemInfoList[5], curShipProfile.Reload, 10);
        ShowShipAttInfoNew(attributeItemInfoList[6], curShipProfile.GunPower, 10);
        ShowShipAttInfoNew(attributeItemInfoList[7], curShipProfile.TorpedoPower, 10);
        ShowShipAttInfoNew(attributeItemInfoList[8], curShipProfile.AntiAirPower, 10);
        ShowShipAttInfoNew(attributeItemInfoList[9], curShipProfile.Hit, 10);

    }

    /// <summary>
    /// 显示船舰高级属性
    /// </summary>
    /// <param name="curShipProfile">Current ship profile.</param>
    /// <param name="attributeItemInfoList">Attribute item info list.</param>
    private void ShowHightAttri(WarShipProfile curShipProfile, List<AttributeItemInfo> attributeItemInfoList)
    {
        // Advanced panel. Efficiencies are stored as fractions and shown times 100, so 0.85 shows
        // 85. Row 9 shows the garage value from the warship config.
        ShowShipAttInfoNew(attributeItemInfoList[0], curShipProfile.ArmorPiercing);
        ShowShipAttInfoNew(attributeItemInfoList[1], curShipProfile.TorpedoArmorPiercing);
        ShowShipAttInfoNew(attributeItemInfoList[2], curShipProfile.MaxSpeed);
        TranslationConfig configData = DataCenter.Instance.GetConfigData<TranslationConfig>(78161);
        configData.SetText(attributeItemInfoList[3].mValue, (float)curShipProfile.GunEfficiency * 100f);
        configData.SetText(attributeItemInfoList[4].mValue, (float)curShipProfile.TorpedoEfficiency * 100f);
        configData.SetText(attributeItemInfoList[5].mValue, (float)curShipProfile.AaEfficiency * 100f);
        configData.SetText(attributeItemInfoList[6].mValue, (float)curShipProfile.BomberEfficiency * 100f);
        configData.SetText(attributeItemInfoList[7].mValue, (float)curShipProfile.TorpedoPlaneEfficiency * 100f);
        configData.SetText(attributeItemInfoList[8].mValue, (float)curShipProfile.FighterEfficiency * 100f);
        TranslationConfig nconfigData = DataCenter.Instance.GetConfigData<TranslationConfig>(78160);
        nconfigData.SetText(attributeItemInfoList[9].mValue, curShipProfile.warshipConfig.Attribute.garage);

        //设置不同的舰种隐藏和显示不同的百分比效率属性
        if (curShipProfile.UnitType == (int)EnumUnitType.CVL || curShipProfile.UnitType == (int)EnumUnitType.CV)
        {
            attributeItemInfoList[3].item.SetActive(false);
            attributeItemInfoList[4].item.SetActive(false);
            attributeItemInfoList[5].item.SetActive(false);
            attributeItemInfoList[6].item.SetActive(true);
            attributeItemInfoList[7].item.SetActive(true);
            attributeItemInfoList[8].item.SetActive(true);
            attributeItemInfoList[9].item.SetActive(true);
        }
        else
        {
            attributeItemInfoList[3].item.SetActive(true);
            attributeItemInfoList[4].item.SetActive(true);
            attributeItemInfoList[5].item.SetActive(true);
            attributeItemInfoList[6].item.SetActive(false);
            attributeItemInfoList[7].item.SetActive(false);
            attributeItemInfoList[8].item.SetActive(false);
            attributeItemInfoList[9].item.SetActive(false);
        }
    }
    #endregion

    #region 技巧显示
    /// <summary>
    /// Joins the descriptions of every sub-skill at the given level, in array order. It returns an
    /// empty string when there are none.
    /// </summary>
    private string GetSubSkillDes(SkillConfig config, int level)
    {
        string des = string.Empty;
        for (int i = 0; config.SubSkills != null && i < config.SubSkills.Length; i++)
        {
            // The loop header checks for null before reading Length.
            if (config.SubSkills != null && config.SubSkills.Length > 0)
                des += GetSkillDes(config.SubSkills[i], level);
        }
        return des;
    }
    /// <summary>
    /// 获取技能描述信息
    /// </summary>
    /// <param name="skillConfig"></param>
    /// <returns></returns>
    private string GetSkillDes(SkillConfig skillConfig, int level)
    {
        // DesFormate receives the absolute skill value as {0} and that value times 100 as {1}. A
        // value of -0.2 formats as 0.2 and 20.
        string des = string.Empty;
        float addValue = Math.Abs((float)skillConfig.GetSkillValue(level));
        des = string.Format(skillConfig.DesFormate, addValue, addValue * 100);
        return des;
    }

    /// <summary>
    /// 获取被动技能描述
    /// </summary>
    /// <param name="skillProfile"></param>
    /// <param name="level"></param>
    /// <returns></returns>
    public string GetSkillBuffDes(SkillProfile skillProfile, int level)
    {
        // Adds one description per non-null buff: {0} is the absolute value, {1} is that value
        // times 100, {2} is the duration at the level.
        string des = string.Empty;
        for (int i = 0; i < skillProfile.BuffList.Count; i++)
        {
            Buff buff = (Buff)skillProfile.BuffList[i];

            if (buff == null)
            {
                continue;
            }

            float value = Mathf.Abs(buff.GetBuffValue(level));
            string tempDes = string.Format(buff.Des, value, value * 100, buff.GetDuration(level));

            des += tempDes;

        }
        return des;
    }
    #endregion

    #region 舰船模组信息

    /// <summary>
    /// 显示船舰模组信息
    /// </summary>
    /// <param name="curShipProfile"></param>
    private void ShowModuleSkills(WarShipProfile curShipProfile)
    {
        // Builds the card list from a copy of the profile's skills with every sub-skill removed.
        // For example, skills A (with sub-skill B), B and C leave A and C, which fill cards 0 and
        // 1, and cards 2 and 3 show the empty state.
        List<SkillProfile> skillList = new List<SkillProfile>(curShipProfile.SkillList);
        
        // Skills listed as sub-skills of another skill are removed so that only the parent fills a
        // module card. Both loops walk backwards so that Remove does not shift entries that have
        // not been visited yet. The list removed from is a copy of curShipProfile.SkillList.
        for (int i = skillList.Count - 1; i >= 0; i--)
        {
            // Removals inside an earlier pass can leave i past the shortened list, so such indexes
            // are skipped.
            if (i >= skillList.Count)
            {
                continue;
            }
            SkillProfile parent = skillList[i];
            if (parent.SubSkills == null || parent.SubSkills.Length == 0)
            {
                continue;
            }

            for (int j = 0; j < parent.SubSkills.Length; j++)
            {
                for (int z = skillList.Count - 1; z >= 0; z--)
                {
                    if (parent.SubSkills == null || parent.SubSkills.Length == 0)
                    {
                        continue;
                    }
                    if (skillList[z].SkillID == parent.SubSkills[j].SkillID)
                    {
                        skillList.Remove(skillList[z]);
                    }
                }
            }
        }
        string command = DataCenter.Instance.GetConfigData<TranslationConfig>(7125).text;
        // Fills one of the four cards per remaining skill. Extra cards show unableLoadObj, and a
        // ship with no skills shows that empty state on every card.
        if (skillList.Count > 0)
        {
            for (int i = 0; i < moduleItemDataList.Count; i++)
            {
                ModuleItemData moduleItemData = moduleItemDataList[i];
                if (i < skillList.Count)
                {
                    SkillProfile skill = skillList[i];

                    moduleItemData.iconImg.sprite = AssetManager.FetchSpriteSync("SkillIcon", skill.Icon);

                    // Level 0 marks a skill that is not learned yet. Its name and description use
                    // level 1 values so that players can preview it.
                    int Level;
                    if (skill.Level == 0)
                    {
                        Level = 1;
                    }
                    else
                    {
                        Level = skill.Level;
                    }

                    TranslationConfig tc = DataCenter.Instance.GetConfigData<TranslationConfig>(78162);
                    tc.SetText(moduleItemData.skillName, skill.Name, Level);

                    TranslationConfig colTime;
                    // The cooldown shows the fixed text 11014118 when the skill is unlearned or
                    // its CD is 0. Otherwise it shows the CD through entry 78163.
                    if (skill.Level > 0)
                    {
                        if (skill.CD == 0)
                        {
                            colTime = DataCenter.Instance.GetConfigData<TranslationConfig>(11014118);
                            colTime.SetText(moduleItemData.coldTimeText);
                        }
                        else
                        {
                            TranslationConfig cd = DataCenter.Instance.GetConfigData<TranslationConfig>(78163);
                            cd.SetText(moduleItemData.coldTimeText, skill.CD);
                        }

                    }
                    else if (skill.Level == 0)
                    {
                        colTime = DataCenter.Instance.GetConfigData<TranslationConfig>(11014118);
                        colTime.SetText(moduleItemData.coldTimeText);
                    }
                    int level = 0;
                    if (skill.Level == 0)
                    {
                        level = 1;
                    }
                    else
                    {
                        level = skill.Level;
                    }

                    SkillConfig skillConfig = DataCenter.Instance.GetConfigData<SkillConfig>(skill.SkillID);
                    // The description joins four parts in this order: the main skill, its
                    // sub-skills, the controller's trigger text, and the profile's buffs.
                    string describe = GetSkillDes(skillConfig, level) + GetSubSkillDes(skillConfig, level) + controller.GetTiggerDes(skillConfig, level) + GetSkillBuffDes(skill, level);
                    TranslationConfig describeData = DataCenter.Instance.GetConfigData<TranslationConfig>(78164);
                    describeData.SetText(moduleItemData.describe, describe);

                    moduleItemData.unableLoadObj.SetActive(false);
                    moduleItemData.coreStateObj.SetActive(true);

                    // The normal colour set is applied first. The unlearned branch below then
                    // overwrites it with the grey set, so cards that are reused between ships do
                    // not keep stale colours.
                    moduleItemData.desBG.color = new Color32(39, 48, 61, 255);
                    moduleItemData.titleBG.color = new Color32(27, 36, 46, 255);
                    moduleItemData.skillName.color = new Color32(141, 204, 223, 255);
                    moduleItemData.coldTimeText.color = new Color32(141, 204, 223, 255);
                    moduleItemData.describe.color = new Color32(141, 204, 223, 255);
                    moduleItemData.coldTimeTileText.color = new Color32(141, 204, 223, 255);
                    //核心超载激活状态
                    if (skillList[i].IsActive)
                    {
                        // An active skill shows the core marker and clears the lock click.
                        moduleItemData.coreModuleObj.SetActive(true);
                        moduleItemData.lockObj.SetActive(false);
                        PointerEventTrigger.Get(moduleItemData.lockIcon).onClick = null;

                    }
                    else
                    {
                        moduleItemData.coreModuleObj.SetActive(false);

                        // An unlearned skill gets the grey palette and the lock overlay, and
                        // tapping the lock shows the skill lock tip. A learned but inactive skill
                        // has no lock.
                        if (skill.Level == 0)
                        {
                            moduleItemData.desBG.color = new Color32(126, 135, 145, 255);
                            moduleItemData.titleBG.color = new Color32(145, 155, 167, 255);
                            moduleItemData.skillName.color = new Color32(67, 71, 84, 255);
                            moduleItemData.coldTimeText.color = new Color32(67, 71, 84, 255);
                            moduleItemData.coldTimeTileText.color = new Color32(67, 71, 84, 255);
                            moduleItemData.describe.color = new Color32(67, 71, 84, 255);
                            moduleItemData.lockObj.SetActive(true);
                            PointerEventTrigger.Get(moduleItemData.lockIcon).onClick = ShowTipsForSkillLock;
                        }
                        else
                        {
                            moduleItemData.lockObj.SetActive(false);
                            PointerEventTrigger.Get(moduleItemData.lockIcon).onClick = null;
                        }

                    }
                }
                else
                {
                    moduleItemData.coreStateObj.SetActive(false);
                    moduleItemData.unableLoadObj.SetActive(true);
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
    #endregion

    #region 配装信息

    /// <summary>
    /// 判断配装是否存在
    /// </summary>
    /// <param name="shipAccessoriesList"></param>
    /// <param name="pos"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    private bool IsExitAccess(List<shipAccessories> shipAccessoriesList, int pos, ref int index)
    {
        // Finds the first accessory whose pos equals the given one-based slot and writes its list
        // index into index. When nothing matches, index is left unchanged and the method returns
        // false.
        bool isExit = false;
        for (int i = 0; i < shipAccessoriesList.Count; i++)
        {
            if (shipAccessoriesList[i].pos == pos)
            {
                index = i;
                isExit = true;
                break;
            }
        }
        return isExit;
    }

    /// <summary>
    /// 显示配装信息
    /// </summary>
    /// <param name="shipProfile"></param>
   private void ShowAccessoriesInfo(WarShipProfile shipProfile)
    {
        // Sorts the profile's accessory list through the controller and then recounts the open
        // slots. Slot card i corresponds to pos i + 1.
        List<AccessoriesSlot> accessoriesSlotList = shipProfile.AccessoriesSlotList;
        controller.GetSortShipAccessories(shipProfile.ShipAccessoriesList); //排序
        accessPitNum = CheckOpenSlotNum(shipProfile);

        for (int i = 0; i < accessoriesSlotList.Count; i++)
        {
            AccessoriesItemInfo accessItemInfo = accessoriesItemInfoList[i];
            AccessoriesSlot accessoriesSlot = accessoriesSlotList[i];

            // A slot level of 0 means the slot does not exist for this ship, so it is shown locked
            // with the unlock text hidden.
            if (accessoriesSlot.level != 0)
            {
                int index = 0;
                // A fitted slot shows icon, stars, background and strength digits. An empty slot
                // shows the add state, a tip marker when a fitting for it exists, and the slot
                // type icon.
                bool isExitAccess = IsExitAccess(shipProfile.ShipAccessoriesList, i + 1, ref index);
                if (isExitAccess)
                {
                    accessItemInfo.lockState.SetActive(false);
                    accessItemInfo.ownState.SetActive(true);
                    accessItemInfo.addState.SetActive(false);

                    AccessoriesProfile accessoriesProfile =
                        Singleton<UserManager>.Instance.GetAccesoriesProfile(shipProfile.ShipAccessoriesList[index].acs_id);

                    FittingConfig fittingConfig = Singleton<Game.Config.DataCenter>.Instance.GetConfigData<FittingConfig>(accessoriesProfile.ConfigID);
                    accessItemInfo.iconImg.sprite = AssetManager.LoadSpriteSync(fittingConfig.icon);
                    SetStar(accessItemInfo.starList, fittingConfig.quality);
                    // The slot's strength level is split into tens and units. A level of 13 shows
                    // AccessoryAdd1 and AccessoryAdd3; a level of 7 shows only AccessoryAdd7 and
                    // hides the units image.
                    int decadeNum = shipProfile.GetGridStrLv(i + 1) / 10;
                    int unitNum = shipProfile.GetGridStrLv(i + 1) % 10;
                    if (decadeNum == 0)
                    {
                        accessItemInfo.decadeImg.sprite = AssetManager.FetchSpriteSync("characterDetial", "AccessoryAdd" + unitNum);
                        accessItemInfo.uniteImg.gameObject.SetActive(false);
                    }
                    else
                    {
                        accessItemInfo.uniteImg.gameObject.SetActive(true);
                        accessItemInfo.decadeImg.sprite = AssetManager.FetchSpriteSync("characterDetial", "AccessoryAdd" + decadeNum);
                        accessItemInfo.uniteImg.sprite = AssetManager.FetchSpriteSync("characterDetial", "AccessoryAdd" + unitNum);
                    }
                    controller.GetSmallBGSpriteNameByStarts(accessItemInfo.bgImg, accessoriesProfile.AccessorStar);
                }
                else
                {
                    accessItemInfo.lockState.SetActive(false);
                    accessItemInfo.ownState.SetActive(false);
                    accessItemInfo.addState.SetActive(true);

                    bool isHaveAcceeory = controller.CheckIsExistFitting(shipProfile, (byte)(i + 1));
                    if (isHaveAcceeory)
                    {
                        accessItemInfo.tipObj.SetActive(true);
                    }
                    else
                    {
                        accessItemInfo.tipObj.SetActive(false);
                    }

                    string iconName = controller.AccessTypeIcon(i + 1);
                    accessItemInfo.typeImg.sprite = AssetManager.FetchSpriteSync("card", iconName);
                }

                // Applied after the states above and overrides them. Cards at an index of
                // accessPitNum or more are shown locked with their unlock level.
                if (i >= accessPitNum)
                {
                    accessItemInfo.lockState.SetActive(true);
                    accessItemInfo.ownState.SetActive(false);
                    accessItemInfo.addState.SetActive(false);
                    GetUIObject(accessItemInfo.lockState.transform, "Text").SetActive(true);
                    GetUIObject(accessItemInfo.lockState.transform, "Number").SetActive(true);

                    TranslationConfig level = DataCenter.Instance.GetConfigData<TranslationConfig>(78165);
                    level.SetText(accessItemInfo.unlockLevelText, accessoriesSlotList[i].level);
                }
            }
            else
            {
                accessItemInfo.lockState.SetActive(true);
                accessItemInfo.ownState.SetActive(false);
                accessItemInfo.addState.SetActive(false);
                GetUIObject(accessItemInfo.lockState.transform, "Text").SetActive(false);
                GetUIObject(accessItemInfo.lockState.transform, "Number").SetActive(false);
            }
        }
    }

    // 根据等级检查开启的配装数量
    private int CheckOpenSlotNum(WarShipProfile shipProfile)
    {
        // Counts slots whose unlock level is at most the ship level. For a level 30 ship with
        // slots unlocking at 1, 10, 20, 40 and 60 the result is 3. The ulong level is cast to long
        // for the signed comparison.
        int accessPitNum = 0;
        for (int i = 0; i < shipProfile.AccessoriesSlotList.Count; i++)
        {
            ulong level = shipProfile.Level;       // 战舰等级
            AccessoriesSlot accessoriesSlot = shipProfile.AccessoriesSlotList[i];
            if ((long)level >= accessoriesSlot.level)
            {
                accessPitNum++;
            }
        }
        return accessPitNum;
    }
    #endregion
    
    /// <summary>
    /// 显示战舰属性信息
    /// </summary>
    /// <param name="itemInfo"></param>
    /// <param name="value"></param>
    /// <param name="addValue"></param>
    private void ShowShipAttInfoNew(AttributeItemInfo itemInfo, double value, uint addValue = 201)
    {
        // Shows the value truncated toward zero, so 152.9 shows 152, and always hides the bonus
        // text. addValue is not read.
        TranslationConfig value1 = DataCenter.Instance.GetConfigData<TranslationConfig>(78160);
        value1.SetText(itemInfo.mValue, (int)value);
        itemInfo.mAddValue.gameObject.SetActive(false);
    }

    /// <summary>
    /// 通过战舰配置Id加载对白
    /// </summary>
    /// <param name="tempDialogList"></param>
    /// <returns></returns>
    public List<Dialog> GetRoleDialogInfo(int shipId, List<Dialog> tempDialogList)
    {
        // Clears and refills the given list with every SecretaryConfig entry of type 1 for this
        // ship, in config order. The text comes from SecretaryTextConfig, and voice holds the
        // speech id.
        tempDialogList.Clear();
        var configList = DataCenter.Instance.GetConfigList<SecretaryConfig>();
        for (int i = 0; i < configList.Count; i++)
        {
            //转SecretaryConfig型
            var tempConfig = configList[i] as SecretaryConfig;

            //type必须为1 and shipId 等于传参
            if ((tempConfig.type == 1) && (tempConfig.shipId == shipId))
            {
                SecretaryTextConfig tempTextConfig = DataCenter.Instance.GetConfigData<SecretaryTextConfig>(tempConfig.text);
                dialog.content = tempTextConfig.text;
                dialog.voice = tempConfig.speech;
                tempDialogList.Add(dialog);
            }
        }
        return tempDialogList;
    }
    /// <summary>
    /// Reloads when the passed id differs from the ship's config id. Only the parameter is updated,
    /// not the field.
    /// </summary>
    private List<Dialog> GetRoleDialogData(WarShipProfile shipProfile, int lastId, List<Dialog> roleDialogList)
    {
        if (lastId != shipProfile.WarshipConfigID)
        {
            roleDialogList = GetRoleDialogInfo(shipProfile.WarshipConfigID, roleDialogList);
            lastId = shipProfile.WarshipConfigID;
        }
        return roleDialogList;
    }

    /// <summary>
    /// 设置战舰星级显示
    /// </summary>
    /// <param name="starList"></param>
    /// <param name="num"></param>
    public void SetStar(List<GameObject> starList, int num)
    {
        // Lights the first num stars and hides the rest. A num at or above the list size lights
        // all of them.
        for (int i = 0; i < starList.Count; i++)
        {
            if (i < num)
                starList[i].SetActive(true);
            else
                starList[i].SetActive(false);
        }
    }

    /// <summary>
    /// 加载基础属性、高级属性、模组、配装的需要用到的各组Text
    /// </summary>
    /// <param name="attaibuteParent"></param>
    private void GetAttributeItemInfo(Transform attaibuteParent)
    {
        // Child names item1 to item10 match itemID 1 to 10. The show methods index the lists from
        // 0, so itemID 1 sits at index 0.
        for (int i = 1; i <= 10; i++)
        {
            AttributeItemInfo itemInfo = new AttributeItemInfo();
            Transform itemTrans = GetUIObject(attaibuteParent, "InfoPanel/Items/Items01/item" + i).transform;
            itemInfo.itemID = i;
            itemInfo.mValue = GetUIObject(itemTrans, "Text").GetComponent<Text>();
            itemInfo.mAddValue = GetUIObject(itemTrans, "Text2").GetComponent<Text>();
            itemInfo.item = itemTrans.gameObject;
            attributeItemInfoList.Add(itemInfo);
        }

        for (int i = 1; i <= 10; i++)
        {
            AttributeItemInfo itemInfo = new AttributeItemInfo();
            Transform itemTrans = GetUIObject(attaibuteParent, "InfoPanel/Items/Items02/item" + i).transform;
            itemInfo.itemID = i;
            itemInfo.mValue = GetUIObject(itemTrans, "Text").GetComponent<Text>();
            itemInfo.mAddValue = GetUIObject(itemTrans, "Text2").GetComponent<Text>();
            itemInfo.item = itemTrans.gameObject;
            attributeItemInfoList1.Add(itemInfo);
        }
    }
    /// <summary>
    /// 加载配装需要用到的各组Text
    /// </summary>
    /// <param name="AccessoriesParent"></param>
    private void GetAccessoriesItemInfo(Transform AccessoriesParent)
    {
        // Builds the five slot cards with six stars each. The add and own objects are renamed to
        // the slot number, "1" to "5", so that AddAcceBtnClick can read the slot back from the
        // pressed object's name.
        for (int i = 1; i <= 5; i++)
        {
            AccessoriesItemInfo itemInfo = new AccessoriesItemInfo();
            Transform itemTrans = GetUIObject(AccessoriesParent, "item" + i).transform;
            itemInfo.ownState = GetUIObject(itemTrans, "state01");
            itemInfo.addState = GetUIObject(itemTrans, "state02");
            itemInfo.tipObj = GetUIObject(itemTrans, "state02/tipObj");
            itemInfo.typeImg = GetUIObject(itemTrans, "state02/iconType").GetComponent<Image>();
            itemInfo.decadeImg = GetUIObject(itemTrans, "state01/add/1").GetComponent<Image>();
            itemInfo.uniteImg = GetUIObject(itemTrans, "state01/add/2").GetComponent<Image>();
            itemInfo.typeText = GetUIObject(itemTrans, "type/Text").GetComponent<Text>();
            itemInfo.lockState = GetUIObject(itemTrans, "state03");
            itemInfo.iconImg = GetUIObject(itemTrans, "state01/icon").GetComponent<Image>();
            itemInfo.itemID = i;
            itemInfo.unlockLevelText = GetUIObject(itemTrans, "state03/Number").GetComponent<Text>();
            itemInfo.bgImg = GetUIObject(itemInfo.ownState.transform, "IconBg").GetComponent<Image>();
            Transform starParent = GetUIObject(itemTrans, "state01/stars").transform;
            for (int j = 1; j <= 6; j++)
            {
                itemInfo.starList.Add(GetUIObject(starParent, "star0" + j));
            }
            itemInfo.addState.name = i.ToString();
            itemInfo.ownState.name = i.ToString();
            EventTriggerListener.Get(itemInfo.addState).onClick = AddAcceBtnClick;
            EventTriggerListener.Get(itemInfo.ownState).onClick = AddAcceBtnClick;
            accessoriesItemInfoList.Add(itemInfo);
            controller.GetFittingDesBySize((byte)i, itemInfo.typeText);
        }
    }
    #region 技能面板组件
    /// <summary>
    /// 加载技能面板需要用到的各组Text
    /// </summary>
    /// <param name="moduleParent"></param>
    private void GetModuleItemData(Transform moduleParent)
    {
        // Four module cards, skill01 to skill04. The state01 object is both the content container
        // and coreStateObj.
        for (int i = 1; i <= 4; i++)
        {
            ModuleItemData moduleItemData = new ModuleItemData();
            Transform itemTrans = GetUIObject(moduleParent, "skill0" + i).transform;

            moduleItemData.iconImg = GetUIObject(itemTrans, "skills/icon").GetComponent<Image>();
            moduleItemData.unableLoadObj = GetUIObject(itemTrans, "state03");
            moduleItemData.skillName = GetUIObject(itemTrans, "state01/Name").GetComponent<Text>();
            moduleItemData.coldTimeText = GetUIObject(itemTrans, "state01/Time").GetComponent<Text>();
            moduleItemData.coldTimeTileText = GetUIObject(itemTrans, "state01/txt").GetComponent<Text>();
            moduleItemData.describe = GetUIObject(itemTrans, "state01/info").GetComponent<Text>();
            moduleItemData.titleBG = GetUIObject(itemTrans, "state01/Bg01").GetComponent<Image>();
            moduleItemData.desBG = GetUIObject(itemTrans, "state01/Bg02").GetComponent<Image>();
            moduleItemData.coreModuleObj = GetUIObject(itemTrans, "state01/Icon_hexin");
            moduleItemData.lockObj = GetUIObject(itemTrans, "state01/Lock");
            moduleItemData.lockIcon = GetUIObject(itemTrans, "state01/Lock/icon");
            moduleItemData.coreStateObj = GetUIObject(itemTrans, "state01");
            moduleItemDataList.Add(moduleItemData);
        }
    }
    #endregion

    /// <summary>
    /// 加载星级显示组件
    /// </summary>
    /// <param name="starParent"></param>
    private void GetstarsList(Transform starParent)
    {
        // Six star objects in order. ShowShipInfo indexes all six, so the prefab needs star01 to
        // star06.
        for (int i = 1; i <= 6; i++)
        {
            GameObject star = GetUIObject(starParent, "star0" + i);
            starsList.Add(star);
        }
    }

    /// <summary>
    /// 注册基础按钮的响应事件
    /// </summary>
    private void RegisterBtn()
    {
        // Binds the main buttons once during OnLoad. Each handler checks the current shipProfile
        // when it runs.
        EventTriggerListener.Get(GetUIObject("Title/BackBtn")).onClick = ReturnBtnClick;
        EventTriggerListener.Get(GetUIObject("LeftBtn/skill")).onClick = SkillBtnClick;
        EventTriggerListener.Get(GetUIObject("LeftBtn/peopleActive")).onClick = ActivePeopleClick;
        //更换皮肤
        EventTriggerListener.Get(GetUIObject("UINode/changeClothes/Image")).onClick = ChangeRoleBtnClick;
        
        EventTriggerListener.Get(GetUIObject("LeftBtn/zoom_but")).onClick =(go) =>
        {
            EnlargedRoleBtnClick(go);
        };
        EventTriggerListener.Get(GetUIObject("left_item/renwu/Btn")).onClick = RoleDialogClick;
        EventTriggerListener.Get(GetUIObject("LeftBtn/accessoryEnchance")).onClick = FittingStrBtnClick;
        EventTriggerListener.Get(GetUIObject("LeftBtn/reform")).onClick = ReformBtnClick;
    }
    #endregion

    #region //-----按钮调用函數

    private void LeftPageBtnClick(PointerEventData data)
    {

    }
    private void RightPageBtnClick(PointerEventData data)
    {

    }

    /// <summary>
    /// Shows text 70234 as a tip, if that entry exists.
    /// </summary>
    private void ShowTipsForSkillLock(PointerEventData data)
    {
        TranslationConfig textConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(70234);

        if (textConfig != null)
        {
            ShowTipsUI.Instance.ShowTips(textConfig.text);
        }

    }
    /// <summary>
    /// With the fitting strength panel open, back only plays that panel's closing animation.
    /// Otherwise back turns off the camera, deletes the model, clears modelPath so the next visit
    /// rebuilds it, plays the exit tweens and goes back one UI.
    /// </summary>
    private void ReturnBtnClick(PointerEventData data)
    {
        if (isStrFitting)
        {
            WarShipFittingSlotStrUI.Instance.PlayUIAnimation(false);
            isStrFitting = false;
        }
        else
        {
            modelCamera.gameObject.SetActive(false);
            controller.DeleteShipMode(shipProfile.warshipConfig, shipModel, shipName);
            modelPath = string.Empty;
            SetDisplayUI(false);
            UIManager.Instance.Backward(true);
        }

    }


    /// <summary>
    /// 添加配装
    /// </summary>
    /// <param name="data"></param>
    private void AddAcceBtnClick(PointerEventData data)
    {
        // Ships on expedition cannot change accessories. Otherwise the slot number is parsed from
        // the pressed object's name, which GetAccessoriesItemInfo set to "1" to "5".
        if (shipProfile.CurrentSelfState == EnumOwnedShipState.Expedition)
        {
            string tipStr = DataCenter.Instance.GetConfigData<TranslationConfig>(67992).text;
            ShowTipsUI.Instance.ShowTips(tipStr);
            return;
        }

        ushort accessIndex = ushort.Parse(data.pointerPress.gameObject.name);
        SetAccessoriesCallBack(accessIndex, shipProfile, false);
    }

    /// <summary>
    /// Checks the stored shipProfile, not the shipProfiles argument, for expedition state. It
    /// records the slot and where the request came from, hides this view, and opens the accessory
    /// list with a callback back into this view.
    /// </summary>
    public void SetAccessoriesCallBack(ushort index, WarShipProfile shipProfiles, bool isFromStr)
    {
        if (shipProfile.CurrentSelfState == EnumOwnedShipState.Expedition)
        {
            string tipStr = DataCenter.Instance.GetConfigData<TranslationConfig>(67992).text;
            ShowTipsUI.Instance.ShowTips(tipStr);
            return;
        }
        isRefreshStrInfo = isFromStr;
        accessIndex = index;
        SetVisible(false);
        // 设置 配装界面关闭后 返回界面 方法
        ResearchShowAllAccessoriesUI.Instance.BackCharacterInfoFun = ClickAccessoriesCallBack;
        ResearchShowAllAccessoriesUI.Instance.OpenUI(false, (byte)index, shipProfiles);
    }

    /// <summary>
    /// A null pick means "remove". If the slot is filled and the ship stays within its load limit
    /// after removal, an unequip request with id 0 is sent; otherwise a tip is shown. An empty slot
    /// just closes the list and shows this view again.
    /// </summary>
    private void ClickAccessoriesCallBack(AccessoriesProfile access)
    {
        if (access == null)
        {
            int index = 0;
            bool isExitAccess = IsExitAccess(shipProfile.ShipAccessoriesList, accessIndex, ref index);
            if (isExitAccess)
            {
                if (!PreRemoveAccessCheckWeight(accessIndex, 0))
                {
                    controller.SendAccessoryFitReq(shipProfile.InstanceId, accessIndex, 0);
                }
                else
                {
                    string tipString = DataCenter.Instance.GetConfigData<TranslationConfig>(50156).text;
                    ShowTipsUI.Instance.ShowTips(tipString);
                }
            }
            else
            {
                ResearchShowAllAccessoriesUI.Instance.SetVisible(false);
                SetVisible(true);
            }
            return;
        }

        // Refuses a pick that would push the ship over its load limit.
        if (PreRemoveAccessCheckWeight(accessIndex, access.InstanceID))
        {
            string tipString = DataCenter.Instance.GetConfigData<TranslationConfig>(50157).text;
            ShowTipsUI.Instance.ShowTips(tipString);
            return;
        }
        curSelectAccess = access;

        WarshipAttrConfig shipAttrConfig = DataCenter.Instance.GetConfigData<WarshipAttrConfig>((int)shipProfile.AttrId);
        List<AccessAttri> accessAttriList = access.AttriList;

        // Reads the ship's current value for the first attribute of the picked accessory. A value
        // of 0 asks for confirmation first; any other value sends the fit request right away.
        float curAttrValue = controller.GetAttriByWarshipProfie(accessAttriList[0].suitId, shipProfile);
        if (curAttrValue == 0)
        {
            var tipText = DataCenter.Instance.GetConfigData<TextConfig>(1847).text;

            ToolTipBoxUI.Instance.Show(EnumContentTipsType.SmallChara, EnumBtnTipsType.TwoBtn, tipText, string.Empty, cancleFormate,
                                         sureFormate, null, SureAccessCallBack);
        }
        else
        {
            SureAccessCallBack();
        }
    }

    #region  检查配重和距离

    /// <summary>
    /// 检查配重
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="acsid"></param>
    /// <returns></returns>
    public bool PreRemoveAccessCheckWeight(ushort pos, ulong acsid)
    {
        // Briefly edits the live ShipAccessoriesList to test a change. It removes the fitting at
        // pos, adds the candidate when acsid is not 0, compares CurrentLoad against LoadLimit,
        // then puts the original back and removes the candidate. The restored original is re-added
        // at the end of the list, so its position in the list can change.
        bool bWeightOver = false;
        shipAccessories originAcc = null;
        shipAccessories newAcc = null;
        if (acsid != 0)
        {
            newAcc = new shipAccessories() { pos = pos, acs_id = acsid };
        }
        for (int i = shipProfile.ShipAccessoriesList.Count - 1; i >= 0; --i)
        {
            if (shipProfile.ShipAccessoriesList[i].pos == pos)
            {
                originAcc = shipProfile.ShipAccessoriesList[i];
                shipProfile.ShipAccessoriesList.Remove(originAcc);
                break;
            }
        }
        if (newAcc != null)
        {
            shipProfile.ShipAccessoriesList.Add(newAcc);
        }
        bWeightOver = (shipProfile.CurrentLoad > shipProfile.LoadLimit);
        if (originAcc != null)
        {
            shipProfile.ShipAccessoriesList.Add(originAcc);
        }
        if (newAcc != null)
        {
            shipProfile.ShipAccessoriesList.Remove(newAcc);
        }
        return bWeightOver;
    }
    /// <summary>
    /// 获取已配装的
    /// </summary>
    /// <param name="profile"></param>
    /// <param name="pos"></param>
    /// <returns></returns>
    public shipAccessories GetHaveAccessoriesPos(WarShipProfile profile, ushort pos)
    {
        // Returns the first fitting at the given one-based slot, or null when the slot is empty.
        for (int i = 0; i < profile.ShipAccessoriesList.Count; i++)
        {
            if (profile.ShipAccessoriesList[i].pos == pos)
            {
                return profile.ShipAccessoriesList[i];
            }
        }
        return null;
    }
    /// <summary>
    /// 配装变换级 请求返回
    /// </summary>
    /// <param name="shipProfile"></param>
    public void ShipFitAccessSuccess(WarShipProfile shipProfile)
    {
        // 设置船船信息
        CurShipProfile = shipProfile;

        // 关闭 配装界面
        ResearchShowAllAccessoriesUI.Instance.SetVisible(false);
        // Closes the accessory list and shows this view again. The strength panel is refreshed
        // only when the change began there.
        SetVisible(true);
        if (isRefreshStrInfo)
        {
            WarShipFittingSlotStrUI.Instance.RefreshFittingInfo();
        }
        AnalyseManager.OnEvent("AccessoryChange", null);
    }
    // 二次确认面板 配装 确定按钮 配装
    void SureAccessCallBack()
    {
        // Uses the accessory stored by ClickAccessoriesCallBack and the slot stored by
        // SetAccessoriesCallBack.
        controller.SendAccessoryFitReq(shipProfile.InstanceId, accessIndex, curSelectAccess.InstanceID);
    }
    #endregion
    /// <summary>
    /// 战舰技能(改装界面技能)
    /// </summary>
    /// <param name="data"></param>
    private void SkillBtnClick(PointerEventData data)
    {
        // Blocked during expedition and when function-open entry 7 is locked. Otherwise it hides
        // this view and pushes the skill upgrade screen with this view as its parent.
        if (shipProfile.CurrentSelfState == EnumOwnedShipState.Expedition)
        {
            string tipStr = DataCenter.Instance.GetConfigData<TranslationConfig>(67992).text;
            ShowTipsUI.Instance.ShowTips(tipStr);
            return;
        }
        bool isLock = controller.ShowLockTipInfo(openConfigList, 7, true, true);
        if (isLock)
            return;

        SetVisible(false);
        CharacterSkillUpgradeUI.Instance.ShowView(shipProfile.InstanceId, this);
        UIManager.Instance.Forward(CharacterSkillUpgradeUI.Instance);
    }
    /// <summary>
    /// 打开跳转到意识强化界面
    /// </summary>
    private void ActivePeopleClick(PointerEventData data)
    {
        // Blocked when entry 14 is locked, or when the ship's WarshId appears in Condition2List of
        // MiscellaneousConfig 45, which shows text 2067 instead.
        bool isLock = controller.ShowLockTipInfo(openConfigList, 14, true, false);
        if (isLock)
            return;
        MiscellaneousConfig miscellaneousConfig = DataCenter.Instance.GetConfigData<MiscellaneousConfig>(45);
        for (int i = 0; i < miscellaneousConfig.Condition2List.Count; i++)
        {
            if(shipProfile.WarshId==miscellaneousConfig.Condition2List[i])
            {
                TextConfig textData = DataCenter.Instance.GetConfigData<TextConfig>(2067);
                ShowTipsUI.Instance.ShowTips(textData.text);
                return;
            }
        }
        SetVisible(false);
        PeoPleActiveUI.Instance.ShowView(shipProfile.WarshUnId,this);
        UIManager.Instance.Forward(PeoPleActiveUI.Instance);

    }

    /// <summary>
    /// 更换皮肤
    /// </summary>
    /// <param name="data"></param>
    private void ChangeRoleBtnClick(PointerEventData data)
    {
        // Deletes this screen's model and clears modelPath before the skin screen opens. The skin
        // screen receives the model reference and camera, and the next refresh builds a new model.
        bool isLock = controller.ShowLockTipInfo(openConfigList, 17, true, true);
        if (isLock)
            return;
        modelCamera.gameObject.SetActive(false);
        controller.DeleteShipMode(shipProfile.warshipConfig, shipModel, shipName);
        modelPath = string.Empty;
        
        UIBase<SkinUI>.Instance.ShowUI(shipProfile, shipModel, modelCamera);
    }

    /// <summary>
    /// Like the skill button, this is gated by expedition state and the entry 13 lock. It then
    /// hides the view and tears down the model before opening the reform screen.
    /// </summary>
    private void ReformBtnClick(PointerEventData go)
    {
        if (shipProfile.CurrentSelfState == EnumOwnedShipState.Expedition)
        {
            string tipStr = DataCenter.Instance.GetConfigData<TranslationConfig>(67992).text;
            ShowTipsUI.Instance.ShowTips(tipStr);
            return;
        }
        bool isLock = controller.ShowLockTipInfo(openConfigList, 13, true, false);
        if (isLock)
            return;
        SetVisible(false);
        modelCamera.gameObject.SetActive(false);
        controller.DeleteShipMode(shipProfile.warshipConfig, shipModel, shipName);
        modelPath = string.Empty;
        ReformUI.Instance.Show(shipProfile);
    }
    /// <summary>
    /// Loads the fitting strength panel into Content, sets isStrFitting so back closes it first,
    /// and plays the move animation forward with the mask shown.
    /// </summary>
    private void FittingStrBtnClick(PointerEventData data)
    {
        if (shipProfile.CurrentSelfState == EnumOwnedShipState.Expedition)
        {
            string tipStr = DataCenter.Instance.GetConfigData<TranslationConfig>(67992).text;
            ShowTipsUI.Instance.ShowTips(tipStr);
            return;
        }
        bool isLock = controller.ShowLockTipInfo(openConfigList, 2, true, true);
        if (isLock)
            return;

        // 打开 配装强化界面
        WarShipFittingSlotStrUI.Instance.Load(0);
        // 配装强化 模块 初始化赋值
        WarShipFittingSlotStrUI.Instance.InitUI(shipProfile, Content);

        isStrFitting = true;
        SetUINodeVisible(true);
        SetMaskAnimation(true);
    }

    /// <summary>
    /// When going back, the info is refreshed first, because the strength panel may have changed
    /// the ship. The animation plays reversed exactly when isForward is false.
    /// </summary>
    public void SetUINodeVisible(bool isForward)
    {
        if (!isForward)
        {
            RefreshUIInfo();
        }
        controller.GetPlayStartOrBackAnimation(StrLvAnimation, "CharacterDetial_move", !isForward);
    }

    /// <summary>
    /// Shows or hides the mask overlay over Content.
    /// </summary>
    public void SetMaskAnimation(bool isShow)
    {
        MaskAnimation.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// Removes the mask and plays the strength panel's opening animation.
    /// </summary>
    public void Complete()
    {
        SetMaskAnimation(false);
        WarShipFittingSlotStrUI.Instance.PlayUIAnimation(true);
    }


    private void SkillBtnDown(PointerEventData data)
    {
    }
    private void SkillBtnUp(PointerEventData data)
    {

    }

    /// <summary>
    /// 点击角色对话框
    /// </summary>
    /// <param name="data"></param>
    private void RoleDialogClick(PointerEventData data)
    {
        // Ignored while a bubble is up or when the ship has no lines. Otherwise it shows a random
        // line, plays its voice through the PlayVoiceLines event, and starts the hide timer.
        if (!canClikDialog) return;
        if (roleDialogList.Count == 0)
        {
            return;
        }
        canClikDialog = false;
        dialogObj.SetActive(true);
        // The integer Random.Range excludes its upper bound, so pick is always a valid index. The
        // empty-list return above guarantees that this range is not empty.
        int pick = UnityEngine.Random.Range(0, roleDialogList.Count);

        TranslationConfig tempDialog = DataCenter.Instance.GetConfigData<TranslationConfig>(78166);
        tempDialog.SetText(dialogText, roleDialogList[pick].content);//舰娘对白播放语音

        // The bubble's lifetime comes from the line's BattleLinesConfig time, or is 6 seconds when
        // that config is missing.
        BattleLinesConfig battleLinesConfig = DataCenter.Instance.GetConfigData<BattleLinesConfig>(roleDialogList[pick].voice);
        linesInfo = LineVoiceInfo.Instance.GetLineVoiceInfo(roleDialogList[pick].voice, dialogObj, false, false);
        EventCenter.Instance.SendEvent(EnumEventType.PlayVoiceLines, linesInfo, 0.0f);
        lastClickDialogTime = Time.time;
        if (battleLinesConfig == null)
        {
            dialogInveralTime = 6f;
        }
        else
        {
            dialogInveralTime = battleLinesConfig.time;
        }



    }

    /// <summary>
    /// Gated by expedition state. It opens the enlarged view with this screen's model and camera.
    /// </summary>
    private void EnlargedRoleBtnClick(PointerEventData data)
    {
        if (shipProfile.CurrentSelfState == EnumOwnedShipState.Expedition)
        {
            string tipStr = DataCenter.Instance.GetConfigData<TranslationConfig>(67992).text;
            ShowTipsUI.Instance.ShowTips(tipStr);
            return;
        }
        WarshipConfig config = DataCenter.Instance.GetConfigData<WarshipConfig>(shipProfile.ConfigId);
        CharacterDetailsViewUI.Instance.ShowUI(config, shipModel, modelCamera.gameObject, false, shipProfile);
    }

    /// <summary>
    /// Stops the OnUpdate easing and records where the drag began.
    /// </summary>
    private void OnBeginDrag(PointerEventData data)
    {
        isDrag = true;
        startDragHorizontal = scrollRect.horizontalNormalizedPosition;
    }

    private void OnEndDrag(PointerEventData data)
    {
        float pos = scrollRect.horizontalNormalizedPosition;
        // Pushes the release point ten times the drag distance further, then clamps it to 0..1.
        // Starting at 0.2 and releasing at 0.3 gives 1.3, which clamps to 1.
        pos = pos + (pos - startDragHorizontal) * 10;
        pos = pos < 1 ? pos : 1;
        pos = pos > 0 ? pos : 0;
        int minIndex = 0;
        // Picks the page position nearest to the pushed point; ties keep the lower index. With
        // posList [0, 1] the value 1 picks page 1. Resetting startTime and stopMove then lets
        // OnUpdate ease the scroll there.
        float oldSpace = Mathf.Abs(posList[minIndex] - pos);
        for (int i = 1; i < posList.Count; i++)
        {
            float space = Mathf.Abs(posList[i] - pos);
            if (space < oldSpace)
            {
                minIndex = i;
                oldSpace = space;
            }
        }
        targethorizontal = posList[minIndex];
        isDrag = false;
        startTime = 0;
        stopMove = false;
        // The dot for the chosen page gets the highlight colour and the other turns white. Any
        // page after 0 lights the right dot.
        if (minIndex == 0)
        {
            leftDot.color = new Color32(236, 174, 46, 255);
            rightDot.color = Color.white;
        }
        else
        {
            leftDot.color = Color.white;
            rightDot.color = new Color32(236, 174, 46, 255);
        }
    }
    #endregion
}
