/*
 * Runs a personal-info window with three tabs (player info, game settings, push toggles) and a
 * role-change list, built on UIBase<PersonalInfoUI>. OnLoad looks up every widget once and wires
 * the click and slider handlers. OnVisible resets the panels, opens the info tab and shows the
 * current assistant model. OnUnLoad frees loaded assets and clears the cached lists. ShowSpineAnim
 * shows either one Live2D prefab, picked through a miscellaneous config entry, or a Spine skeleton
 * whose path comes from the ship figure or skin config. Toggle states live in PlayerPrefs, and the
 * public ChangeAssistantSuccess, Bingding and LogOffResult methods take the results of role
 * changes, account binding and log-off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using Game.Config;
using Game.Event;
using Game.UI;
using Manager;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using Spine.Unity;
using Summoner;
using Summoner.Live2D;
using Game.SDK.Login;
using Game.SDK.Analyse;

public class PersonalInfoUI : UIBase<PersonalInfoUI>
{
    /// <summary>
    /// 用到的控制器
    /// </summary>
    private PersonalInfoController controller;

    /// <summary>
    /// Drag state shared by PushBtnBeginDragClick and PushBtnEndDragClick: startVec holds the
    /// pointer delta captured at drag start.
    /// </summary>
    private Vector2 startVec;
    /// <summary>
    /// Set while a push drag is in progress; a second begin-drag is ignored until the end-drag for
    /// the same pointerDrag object clears it.
    /// </summary>
    private bool isDraging;
    /// <summary>
    /// Object that started the current push drag; an end-drag from any other object is ignored.
    /// </summary>
    private GameObject curDragObj;
    /// <summary>
    /// 各个面板对象
    /// </summary>
    private Transform personalInfoParent, gameSetParent, changeRoleParent, gamePushParent;

   

    /// <summary>
    /// 退出相关字符串
    /// </summary>
    private string quitStr, sureQuitStr, cancelQuitStr, chanAccoStr;

    /// <summary>
    /// 个人信息文本
    /// </summary>
    private Text playerNameText,centerLvText, shipNumText, accessoriesText,developText;

    /// <summary>
    ///  中间模型 spine
    /// </summary>
    private SkeletonAnimation skeleAnim;
    /// <summary>
    /// Sorting order of the Spine model follows the panel: 4 when the role list opens, 3 when it
    /// closes, and 5 whenever ShowSpineAnim takes its Spine branch in the PersonalInfo or
    /// ChangeRole state.
    /// </summary>
    private MeshRenderer meshRenderer;
    /// <summary>
    ///  中间模型 live2D
    /// </summary>
    private GameObject live2DObj;
    /// <summary>
    /// Set once by GetLive2DModel from the instantiated prefab; OnVisible, Live2DBtnClick and
    /// ShowSpineAnim all dereference it.
    /// </summary>
    private Live2DUnit live2DUnit;
    /// <summary>
    /// Ship config whose id marks the Live2D model: ShowSpineAnim switches to the Live2D object
    /// when asked for this id, and ChangeRoleBtnClick puts it at the head of the role list.
    /// </summary>
    private WarshipConfig live2Dconfig;
    private string live2DPath;

    /// <summary>
    /// 按钮组按钮
    /// </summary>
    private GameObject buttonGroup, exitButton;

    /// <summary>
    /// Recycling scroll list for the role list; it builds cells from the "PersonalInfoShipItem"
    /// prefab and fills each one through OnInitItem.
    /// </summary>
    private UIWarpContent uiWarpCont;

    /// <summary>
    /// 当前选择的战舰的ID
    /// </summary>
    private uint curShipId;

    /// <summary>
    /// Skin half of the pending role-list selection, paired with curShipId; SureChangeRoleClick
    /// sends both, and ShowItemInfo highlights the cell matching both.
    /// </summary>
    private int curSkinId;

    /// <summary>
    /// Key into btnGroupDic of the active tab (0 info, 1 settings, 2 push). OnDisVisible resets it
    /// to 0 so the next opening starts on the info tab.
    /// </summary>
    private int curIndex;

    /// <summary>
    /// One-based realIndex key into shipItemDic of the highlighted role cell. ShipItemClick turns
    /// that cell's highlight off before moving it; the start value 1 is the first key ShowItemInfo
    /// creates.
    /// </summary>
    private int curItemIndex=1;

    private string lastAnimName;

    /// <summary>
    /// On/OFF marker objects of the two settings toggles, switched by ShowSkipRoleState and
    /// ShowAnimState.
    /// </summary>
    private GameObject skipOnObj,skipOFFObj, skillAnimOn, skillAnimOff;

  
    /// <summary>
    /// 游戏设置中的Slider
    /// </summary>
    private List<GameSetSliderData> gameSetSliderDic = new List<GameSetSliderData>();

    /// <summary>
    /// 绑定游戏id中的
    /// </summary>
    private GameObject tieGameButton;
    private Text tieGameText;
    /// <summary>
    /// bindingProfab is the template cloned once per offered login type in OnLoad; clones go under
    /// bindingParent, inside the gameIDTie panel.
    /// </summary>
    private GameObject bindingProfab, bindingParent, gameIDTie;

    private Text exitButton_text;


    /// <summary>
    /// Login type chosen in OnClickBinding, kept so LoginPlatformCallBack can report it to the
    /// controller once the asynchronous platform login returns.
    /// </summary>
    private PlatformLoginType _bingdingType;

    /// <summary>
    /// 退出游戏;
    /// </summary>
    GameObject fottUIDtWarn;
    Text fottUIDtWarn_tiptext;

    GameObject changeRoleButton;

    GameObject keFu;

    /// <summary>
    /// Figure whose Spine skeleton was shown last. When ShowSpineAnim moves to a different figure,
    /// the asset at this figure's first skill path is unloaded first.
    /// </summary>
    ShipFigureConfig preFigure;

    /// <summary>
    /// 按钮组里面的数据
    /// </summary>
    private Dictionary<int, BtnGroupData> btnGroupDic = new Dictionary<int, BtnGroupData>();

    /// <summary>
    /// 动画
    /// </summary>
    private DOTweenAnimation changeRoleAnim;

    /// <summary>
    /// Ensures only one cell is highlighted for the current selection per list build.
    /// ChangeRoleBtnClick clears it before Init, and the first matching cell in ShowItemInfo sets
    /// it.
    /// </summary>
    private bool isHL;

    /// <summary>
    /// 战舰列表Dic
    /// </summary>
    private Dictionary<int, ShipItemData> shipItemDic = new Dictionary<int, ShipItemData>();
    /// <summary>
    /// Data behind the role list. Entry 0 is always the Live2D model, followed by every non-DogShip
    /// ship in the order left by controller.GetShipListByStar. Cells address it with one-based
    /// dataIndex, hence the index - 1 reads.
    /// </summary>
    private List<RoleItem> warshipConfigList = new List<RoleItem>();
    /// <summary>
    /// Staging list for the non-DogShip ships before they are ordered and appended to
    /// warshipConfigList.
    /// </summary>
    private List<RoleItem> tempWarshipConfigList = new List<RoleItem>();
    private List<WarshipConfig> tempRoleItemList = new List<WarshipConfig>();
    /// <summary>
    /// 推送数据
    /// </summary>
    private List<GamePushData> gamePushDataList = new List<GamePushData>();

    public override string ComponentName
    {
        get { return "PersonalInfoUI"; }
    }

    protected override string ComponentPath
    {
        get { return "PersonalInfoUI"; }
    }

    public override EnumUIType ComponentType
    {
        get { return EnumUIType.Camp; }
    }
    /// <summary>
    /// 替说相关ui
    /// </summary>
    private Texture2D _bgImg;
    /// <summary>
    /// Image that shows a sprite built from BbImg in OnVisible; OnUnLoad destroys both that sprite
    /// and the texture.
    /// </summary>
    private Image _bg;


    /// <summary>
    /// Setting the texture only stores it; it is shown at the next OnVisible. OnUnLoad destroys the
    /// assigned texture, so the window takes ownership of it.
    /// </summary>
    public Texture2D BbImg
    {
        set
        {
            _bgImg = value;
        }
        get
        {
            return _bgImg;
        }
    }

    /// <summary>
    /// Asset path mapped to the instances loaded from it. OnUnLoad deletes each non-null instance,
    /// then unloads the path itself.
    /// </summary>
    private Dictionary<string, List<GameObject>> _loadObjDict = new Dictionary<string, List<GameObject>>();

    public override void SetController(Controller c)
    {
        // The as-cast gives null for any other controller type, and OnLoad dereferences controller
        // right away, so a PersonalInfoController must be set before loading.
        controller = c as PersonalInfoController;
    }

    protected override void OnInit()
    {

        // Reads four dialog strings once from TextConfig; LogOutBtnClick builds its two-button
        // dialog from chanAccoStr, cancelQuitStr and sureQuitStr.
        quitStr = DataCenter.Instance.GetConfigData<TextConfig>(1176).text;
        sureQuitStr = DataCenter.Instance.GetConfigData<TextConfig>(1177).text;
        cancelQuitStr = DataCenter.Instance.GetConfigData<TextConfig>(1178).text;
        chanAccoStr = DataCenter.Instance.GetConfigData<TextConfig>(1179).text;
    }
    /// <summary>
    /// Finds the Live2D model through a chain of config lookups (miscellaneous entry 31, then its
    /// warship, then that ship's figure, then the figure's first skill path), loads the prefab
    /// synchronously and mounts it under "girl/girl". The same chain runs again in OnUnLoad to
    /// unload the path.
    /// </summary>
    void GetLive2DModel()
    {

        MiscellaneousConfig config = DataCenter.Instance.GetConfigData<MiscellaneousConfig>(31);
        live2Dconfig = DataCenter.Instance.GetConfigData<WarshipConfig>(config.itemId);
        ShipFigureConfig shipFigure = DataCenter.Instance.GetConfigData<ShipFigureConfig>(live2Dconfig.figureId);
        live2DPath = shipFigure.SkillPathList[0];
        GameObject go = AssetManager.LoadGameObjectSync(live2DPath);
        // Registering the instance lets OnUnLoad delete it; the Contains check keeps a repeated
        // instance from being deleted twice.
        if (!_loadObjDict.ContainsKey(live2DPath))
            _loadObjDict[live2DPath] = new List<GameObject>();

        if (!_loadObjDict[live2DPath].Contains(go))
        {
            _loadObjDict[live2DPath].Add(go);
        }

        live2DObj = GetUIObject("girl");
        GameObject go1 = GetUIObject("girl/girl");    
        // SetParent keeps the world position by default, so the local transform is reset
        // afterwards to place the model exactly at the anchor's origin with unit scale.
        go.transform.SetParent(go1.transform);
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        live2DUnit = go.GetComponent<Live2DUnit>();
      
    }

    /// <summary>
    /// 加载
    /// </summary>
    protected override void OnLoad()
    {
        // Widget paths must match the prefab hierarchy. GetLive2DModel and GetBtnGroup run before
        // the handlers are wired, because live2DObj and btnGroupDic are used further down and in
        // OnVisible.
        personalInfoParent = GetUIObject("PersonalInfo").transform;
        gameSetParent = GetUIObject("GameSetting").transform;
        changeRoleParent = GetUIObject("ChangeRole").transform;
        gamePushParent = GetUIObject("GamePush").transform;
        changeRoleAnim = changeRoleParent.GetComponent<DOTweenAnimation>();

        skeleAnim = GetUIObject("spin_SkeletonRenderer").GetComponent<SkeletonAnimation>();
        meshRenderer = skeleAnim.GetComponent<MeshRenderer>();
        
        GetLive2DModel();
        GetBtnGroup();
        playerNameText = GetUIObject(personalInfoParent, "NameText").GetComponent<Text>();
        centerLvText = GetUIObject(personalInfoParent, "CenterText").GetComponent<Text>();

        // Three resource rows named 0 to 2; ShowGoldInfo, ShowOilInfo and ShowSteelInfo read
        // entries 0, 1 and 2 of resourceItemList in that order.
        for (int i = 0; i < 3; i++)
        {
            ResourceItem item = new ResourceItem();
            
            item.resSlider = GetUIObject(personalInfoParent, "ResourceSlider/" + i).GetComponent<Slider>();
            item.resText = GetUIObject(personalInfoParent, "ResourceSlider/" + i + "/Text").GetComponent<Text>();
            item.resMaxText = GetUIObject(personalInfoParent, "ResourceSlider/" + i + "/Text _max").GetComponent<Text>();
            resourceItemList.Add(item);
        }

        shipNumText = GetUIObject(personalInfoParent, "Battleship/ShipNumText").GetComponent<Text>();
        accessoriesText = GetUIObject(personalInfoParent, "Fixings/AccessoriesText").GetComponent<Text>();

        Transform groupTrans = GetUIObject("GameSetting/SliderGroup").transform;
        // Two volume sliders: row 0 drives music and row 1 drives voice. MusicSliderCallBack tells
        // them apart by the slider's parent name, so the rows must keep these names.
        for (int i = 0; i < 2; i++)
        {
            GameSetSliderData data = new GameSetSliderData();
            data.leftImg = GetUIObject(groupTrans, i + "/leftHornImg").GetComponent<Image>();
            data.slider = GetUIObject(groupTrans, i + "/Slider").GetComponent<Slider>();
            controller.SliderAddListener(data.slider.gameObject, MusicSliderCallBack);
            gameSetSliderDic.Add(data);
        }

        skipOnObj = GetUIObject("GameSetting/skipRole/on");
        skipOFFObj = GetUIObject("GameSetting/skipRole/OFF");
        // The skipRole row's click target toggles the "skillAnim" PlayerPrefs key, and the
        // skipSpine row's target toggles the "skipRole" key.
        EventTriggerListener.Get(GetUIObject("GameSetting/skipRole/Huakuai")).onClick = SkipRoleBtnClick;

        skillAnimOn = GetUIObject("GameSetting/skipSpine/on");
        skillAnimOff = GetUIObject("GameSetting/skipSpine/OFF");
        EventTriggerListener.Get(GetUIObject("GameSetting/skipSpine/Huakuai")).onClick = SkillAnimBtnClick;

        //推送数据
        for (int i = 1; i <= 8; i++)
        {
            // Push rows are numbered 1 to 8, and row n is stored at gamePushDataList[n - 1].
            // PushOnClick reads n back from the click target's grandparent name, and PlayerPrefs
            // stores each row under "GamePush" + n.
            GamePushData data = new GamePushData();
            data.onObj = GetUIObject(gamePushParent, "items/" + i + "/Button/on");
            data.offObj = GetUIObject(gamePushParent, "items/" + i + "/Button/OFF");
            GameObject huakuaiObj = GetUIObject(gamePushParent, "items/" + i + "/Button/Huakuai");
            EventTriggerListener.Get(huakuaiObj).onClick = PushOnClick;
            gamePushDataList.Add(data);
        }
        EventTriggerListener.Get(live2DObj).onClick = Live2DBtnClick;

        uiWarpCont = GetUIObject(changeRoleParent, "ScrollView").GetComponent<UIWarpContent>();
        uiWarpCont.goItemPrefab = "PersonalInfoShipItem";
        // Cells are filled through OnInitItem, which makes the zero-based indices one-based.
        uiWarpCont.onInitializeItem = OnInitItem;

        EventTriggerListener.Get(GetUIObject(changeRoleParent, "CloseBtn")).onClick = CloseBtnInRolelClick;
        EventTriggerListener.Get(GetUIObject(changeRoleParent, "ChangeBtn")).onClick = SureChangeRoleClick;

        buttonGroup = GetUIObject("BtnGroup");
        exitButton = GetUIObject("ExitBtn");

        tieGameButton = GetUIObject("tieGame");
        tieGameText = GetUIObject("tieGame/Text").GetComponent<Text>();

        exitButton_text = GetUIObject("ExitBtn/Text_tcyx").GetComponent<Text>();
        bindingProfab = GetUIObject("GameIDTie/frame/item");
        bindingParent = GetUIObject("GameIDTie/frame/items");
        gameIDTie = GetUIObject("GameIDTie");

        fottUIDtWarn = GetUIObject("fottUIDtWarn");
        fottUIDtWarn_tiptext = GetUIObject("fottUIDtWarn/frame/tip").GetComponent<Text>();

        keFu = GetUIObject("KEFU");

        // Binding buttons are built only when no third-party UID is mounted and the server sent a
        // login-type list. Each non-Tourist type gets one clone named after its enum value, so
        // OnClickBinding can parse the type back from the name.
        if (UserManager.Instance.MountThirdUID == string.Empty &&
            LoginManager.Instance.baseServerInfo.LoginSdkTypes != null)
        {
            for (int i = 0; i < LoginManager.Instance.baseServerInfo.LoginSdkTypes.Count; i++)
            {
                if (LoginManager.Instance.baseServerInfo.LoginSdkTypes[i].loginSdkType != PlatformLoginType.Tourist)
                {
                    var go_p = UnityEngine.Object.Instantiate(bindingProfab);
                    go_p.name = LoginManager.Instance.baseServerInfo.LoginSdkTypes[i].loginSdkType.ToString();
                    var p_img = go_p.transform.GetComponent<Image>();
                    var spr_name = string.Empty;
                    // Round-trips the name just assigned, so parsing always succeeds for these
                    // clones.
                    var loginTye = (PlatformLoginType)Enum.Parse(typeof(PlatformLoginType), go_p.name);
                    switch (loginTye)
                    {
                        case PlatformLoginType.AppleAppStore:
                            spr_name = "custom_gamecenter";
                            break;
                        case PlatformLoginType.GooglePlay:
                            spr_name = "custom_google";
                            break;
                        case PlatformLoginType.FaceBook:
                            spr_name = "custom_facebook";
                            break;
                        case PlatformLoginType.Twitter:
                            spr_name = "custom_twitter";
                            break;
                    }
                    p_img.sprite = AssetManager.FetchSpriteSync("JapanUse_custom", spr_name);
                    EventTriggerListener.Get(go_p).onClick = OnClickBinding;
                    // Passing false keeps the template's local layout values instead of preserving
                    // its world position under the new parent.
                    go_p.transform.SetParent(bindingParent.transform, false);
                    go_p.SetActive(true);
                }
            }
        }

        changeRoleButton = GetUIObject("ChangeRoleBtn");
        _bg = GetUIObject("BG").GetComponent<Image>();


        EventTriggerListener.Get(GetUIObject("Title_noclose/CloseBtn")).onClick = CloseBtnClick;
        EventTriggerListener.Get(changeRoleButton).onClick = ChangeRoleBtnClick;
        EventTriggerListener.Get(exitButton).onClick = ExitBtnClick;
        EventTriggerListener.Get(tieGameButton).onClick = OnClickOpenBinding;
        EventTriggerListener.Get(GetUIObject("GameIDTie/closeBg")).onClick = OnClickCloseBinding;

        EventTriggerListener.Get(GetUIObject("fottUIDtWarn/frame/btn_cancal")).onClick = OnClickFottUICancal;
        EventTriggerListener.Get(GetUIObject("fottUIDtWarn/frame/btn_ok")).onClick = OnClickFottUIOk;

       EventTriggerListener.Get(keFu).onClick = OnClickKeFu;
    }
    protected override void OnVisible()
    {
        // Builds a sprite covering the whole texture with a centred pivot and 100 pixels per unit.
        if (_bgImg != null)
        {
            _bg.sprite = Sprite.Create(_bgImg, new Rect(0, 0, _bgImg.width, _bgImg.height), new Vector2(0.5f, 0.5f), 100);
        }

        
        AnalyseManager.OnEvent("PersonalInfo", null);

        live2DUnit.ResetVector();

        // Camera movement stays locked while the window is open; CloseBtnClick unlocks it.
        CameraController.Instance.IsAllowMove = false;
        ResetPanelState();
        buttonGroup.SetActive(true);
        exitButton.SetActive(true);
        changeRoleButton.SetActive(true);

        // Set before ShowPersonalInfoPanel so ShowSpineAnim picks the info-panel sorting order.
        // The cast below works as a tab key because PersonalInfo is 0, the key of the info tab.
        curPanelType = EnumPanelType.PersonalInfo;

        Util.PlayStartOrBackAnimation(btnGroupDic[(int)curPanelType].anim, "Label_item");
        ShowPersonalInfoPanel();

        ShowSkipRoleState();
        ShowAnimState();

        TranslationConfig btnConfig = null;

        
        // The bind button appears only while no third-party UID is mounted; Bingding hides it
        // after a successful bind.
        tieGameButton.SetActive(UserManager.Instance.MountThirdUID == string.Empty);
        TranslationConfig thirdButtonConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(74344);

        if(thirdButtonConfig != null)
        {
            thirdButtonConfig.SetText(tieGameText);
        }

        //退出游戏
        btnConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(13080000);
        if (btnConfig != null)
        {
            btnConfig.SetText(exitButton_text);
        }
    }

    protected override void OnDisVisible()
    {
        base.OnDisVisible();

        // Plays the closing animation of whichever tab is open, then resets to tab 0 to match the
        // tab OnVisible opens.
        Util.PlayStartOrBackAnimation(btnGroupDic[curIndex].anim, "Label_item", true);
        curIndex = 0;
        
        // Undoes the blur turned on by Show.
        UIManager.Instance.SetBlurActive(false);
        UIManager.Instance.SetCanvasActive(false);
    }

    /// <summary>
    /// Releases everything loaded while open: first the tracked instances and their paths, then the
    /// Live2D path found through the same config chain as GetLive2DModel, then the background
    /// sprite and texture.
    /// </summary>
    protected override void OnUnLoad()
    {
        preFigure = null;
        btnGroupDic.Clear();
        gameSetSliderDic.Clear();
        shipItemDic.Clear();
        warshipConfigList.Clear();
        tempWarshipConfigList.Clear();
        gamePushDataList.Clear();
        // Only the inner lists change inside this loop; the dictionary is cleared after it,
        // because clearing it during the enumeration would throw.
        foreach (KeyValuePair<string, List<GameObject>> kv in _loadObjDict)
        {
            for (int i = 0; i < kv.Value.Count; i++)
            {
                if (kv.Value[i] != null)
                {
                    AssetManager.DeleteAsset(kv.Value[i]);
                }
            }
            kv.Value.Clear();
            AssetManager.Unload(kv.Key,true);
        }
        _loadObjDict.Clear();

        MiscellaneousConfig config = DataCenter.Instance.GetConfigData<MiscellaneousConfig>(31);
        live2Dconfig = DataCenter.Instance.GetConfigData<WarshipConfig>(config.itemId);
        ShipFigureConfig shipFigure = DataCenter.Instance.GetConfigData<ShipFigureConfig>(live2Dconfig.figureId);
        AssetManager.Unload(shipFigure.SkillPathList[0], true);

        resourceItemList.Clear();

        if (_bg.sprite != null)
        {
            UnityEngine.Object.Destroy(_bg.sprite);
        }
        if (_bgImg != null)
        {
            UnityEngine.Object.Destroy(_bgImg);
        }
    }

    public void Show()
    {
        // Blur is turned on before the window becomes visible and off again in OnDisVisible.
        UIManager.Instance.SetBlurActive(true);
        SetVisible(true);
    }
    /// <summary>
    /// 设置跳过出坞的状态
    /// </summary>
    private void ShowSkipRoleState()
    {
        // A missing "skillAnim" key reads as 0 and shows the on marker. The model is refreshed
        // afterwards because ShowSpineAnim reads the same key to choose the Live2D motion.
        int state = 0;
        state = PlayerPrefs.GetInt("skillAnim", state);
        if (state == 0)
        {
            skipOnObj.SetActive(true);
            skipOFFObj.SetActive(false);
        }
        else
        {
            skipOnObj.SetActive(false);
            skipOFFObj.SetActive(true);
        }

        int id = (int)UserManager.Instance.IconId;
        ShowSpineAnim(skeleAnim, id, UserManager.Instance.HeadSkinId);
    }
    private void ShowAnimState()
    {

        // A missing "skipRole" key reads as 0 and shows the on marker.
        int state = 0;
        state = PlayerPrefs.GetInt("skipRole", state);
        if (state == 0)
        {
            skillAnimOn.SetActive(true);
            skillAnimOff.SetActive(false);
        }
        else
        {
            skillAnimOn.SetActive(false);
            skillAnimOff.SetActive(true);
        }

        int id = (int)UserManager.Instance.IconId;
        ShowSpineAnim(skeleAnim, id, UserManager.Instance.HeadSkinId);
    }
    /// <summary>
    /// 设置动效开关状态
    /// </summary>
    private void SkipRoleBtnClick(PointerEventData data)
    {
        // Flips "skillAnim" between 0 and 1 and broadcasts the new value. For example, a stored 0
        // becomes 1, SpineAnimState is sent with Param 1, and the redraw shows the OFF marker and
        // sets the Live2D motion to 1.
        int state = 0;
        state = PlayerPrefs.GetInt("skillAnim", state);
        if (state == 0)
        {
            PlayerPrefs.SetInt("skillAnim", 1);
            EventCenter.Instance.SendEvent(Game.Event.EnumEventType.SpineAnimState, new Game.Event.GameEvent() { Param = 1 });
        }
        else
        {
            PlayerPrefs.SetInt("skillAnim", 0);
            EventCenter.Instance.SendEvent(Game.Event.EnumEventType.SpineAnimState, new Game.Event.GameEvent() { Param = 0 });
        }
        ShowSkipRoleState();
    }
    /// <summary>
    /// 设置跳过出坞动效开关
    /// </summary>
    /// <param name="data"></param>
    private void SkillAnimBtnClick(PointerEventData data)
    {
        // Flips "skipRole" between 0 and 1 and shows the tip text that matches the new state
        // before writing it; no event is broadcast.
        int state = 0;
        state = PlayerPrefs.GetInt("skipRole", state);

        if (state == 0)
        {
            string str = DataCenter.Instance.GetConfigData<TranslationConfig>(50508).text;
            UIBase<ShowTipsUI>.Instance.ShowTips(str);

            PlayerPrefs.SetInt("skipRole", 1);
        }
        else
        {
            string str = DataCenter.Instance.GetConfigData<TranslationConfig>(50509).text;
            UIBase<ShowTipsUI>.Instance.ShowTips(str);
            PlayerPrefs.SetInt("skipRole", 0);
        }
        ShowAnimState();
    }
    /// <summary>
    /// 关闭按钮
    /// </summary>
    private void CloseBtnClick(PointerEventData data)
    {
        // Gives control back to the camp screen (camera, UI, role and eye button) before stepping
        // back in the UI stack.
        CameraController.Instance.IsAllowMove = true;
        UIBase<Game.UI.CampUI>.Instance.SetDisplayUI(true,true);
        UIBase<Game.UI.CampUI>.Instance.SetDisplayRole(true);
        UIBase<Game.UI.CampUI>.Instance.SetDisplayEyeButton(true);
        UIManager.Instance.Backward(false);
    }
    
    
    
    /// <summary>
    /// 更换角色按钮
    /// </summary>
    private void ChangeRoleBtnClick(PointerEventData data)
    {
        // Opens the role list. The current assistant becomes the pending selection so ShowItemInfo
        // can highlight it, and the list is rebuilt as the Live2D entry first, then the ordered
        // non-DogShip ships.
        curPanelType = EnumPanelType.ChangeRole;

        if (meshRenderer != null)
        {
            meshRenderer.sortingOrder = 4;
        }
        
        curShipId = UserManager.Instance.IconId;
        curSkinId = UserManager.Instance.HeadSkinId;

        List<RoleItem> shipList = controller.GetShipList();
        warshipConfigList.Clear();
        tempWarshipConfigList.Clear();
        RoleItem live2DItem = new RoleItem(live2Dconfig, 0);
        warshipConfigList.Add(live2DItem);
        for (int i = 0; i < shipList.Count; i++)
        {
            if (shipList[i].config.Class == ShipType.DogShip)
                continue;
            tempWarshipConfigList.Add(shipList[i]);
        }
        controller.GetShipListByStar(tempWarshipConfigList);

        for (int i = 0; i < tempWarshipConfigList.Count; i++)
        {
            warshipConfigList.Add(tempWarshipConfigList[i]);
        }

        changeRoleParent.gameObject.SetActive(true);
        changeRoleAnim.DORestart(false);
        personalInfoParent.gameObject.SetActive(false);
        gameSetParent.gameObject.SetActive(false);
        gamePushParent.gameObject.SetActive(false);
        HideAllPanels();
        isHL = false;
        // Recycle comes before Init so the cells are rebuilt for the new count; isHL was just
        // cleared so the matching cell can highlight again.
        uiWarpCont.Recycle();
        uiWarpCont.Init(warshipConfigList.Count);
    }
    /// <summary>
    /// 打开仓库
    /// </summary>
    /// <param name="data"></param>
    private void WarehouseBtnClick(PointerEventData data)
    {
        UIManager.Instance.Forward(UIBase<ResWareHouseUI>.Instance);
    }
    /// <summary>
    /// 打开道具列表
    /// </summary>
    /// <param name="data"></param>
    private void MookBtnClick(PointerEventData data)
    {
    }
    /// <summary>
    /// 退出登录
    /// </summary>
    private void LogOutBtnClick(PointerEventData data)
    {
        // Only the confirm side of the dialog has a callback, SureLogOutClick.
        UIBase<ToolTipBoxUI>.Instance.Show(EnumContentTipsType.BigChara, EnumBtnTipsType.TwoBtn, chanAccoStr, string.Empty, cancelQuitStr, sureQuitStr, null, SureLogOutClick);
    }


    /// <summary>
    /// 推送
    /// </summary>
    private void PushBtnBeginDragClick(PointerEventData data)
    {
        // Only one drag is tracked at a time.
        if (isDraging)
            return;
        isDraging = true;
        startVec = data.delta;
        curDragObj = data.pointerDrag;
    }
    private void PushBtnEndDragClick(PointerEventData data)
    {
        if (curDragObj != data.pointerDrag)
            return;
        isDraging = false;
        // Drag targets sit at items/<n>/Button/<object>, so the grandparent's name is the row
        // number n.
        int index = int.Parse(curDragObj.transform.parent.parent.name);
        Vector2 v = data.delta;
        // Compares the end-drag delta with the one saved at drag start. For example, start 0 and
        // end 3 gives 3 > 1, which writes 0 (off); an end of -3 writes 1 (on); anything within ±1
        // changes nothing.
        if (v.x - startVec.x > 1)
        {
            SetPushState(index, 0);
        }
        else if (data.delta.x - startVec.x < -1)
        {
            SetPushState(index, 1);
        }
    }
    private void PushOnClick(PointerEventData data)
    {
        // A missing key reads as 0, so a click on a row that was never stored writes 1. Otherwise
        // the stored value is flipped.
        int index = int.Parse(data.pointerPress.transform.parent.parent.name);
        if (PlayerPrefs.GetInt("GamePush" + index) == 0)
        {
            SetPushState(index, 1);
        }
        else
        {
            SetPushState(index, 0);
        }
    }
    private void Live2DBtnClick(PointerEventData data)
    {
        // Steps through the main motions and wraps around; with three motions the selection goes
        // 0, 1, 2, 0.
        if (live2DUnit.curMotionSelect == live2DUnit.mainMotionList.Count - 1)
        {
            live2DUnit.curMotionSelect = 0;
        }
        else
        {
            live2DUnit.curMotionSelect += 1;
        }
    }
    private void ExitBtnClick(PointerEventData data)
    {
        //退出游戏
        fottUIDtWarn.SetActive(true);
    }
    private void OnClickOpenBinding(PointerEventData data)
    {
        gameIDTie.SetActive(true);
    }
    private void OnClickCloseBinding(PointerEventData data)
    {
        gameIDTie.SetActive(false);
    }
    /// <summary>
    /// Hides the exit confirmation, clears the platform login and hands over to LoginManager's
    /// disconnect handling.
    /// </summary>
    public void LogOffResult(bool success)
    {
        //退出游戏
        fottUIDtWarn.SetActive(false);
        LoginManager.Instance.ClearPlatFormLogin();
        LoginManager.Instance.OnDisConnectCancelClick();
    }

    private void OnClickKeFu(PointerEventData data)
    {
        // The server-supplied URL template is filled with the third-party login UID as its first
        // format argument and opened with the system handler. A malformed template makes
        // String.Format throw.
        Application.OpenURL(String.Format(LoginManager.Instance.baseServerInfo.kefuURL, LoginManager.Instance.GetThirdLoginUid()));
    }

    private void OnClickFottUIOk(PointerEventData data)
    {
        // Without a mounted third-party UID the log-off goes through LoginManager.LogOff; with
        // one, LogOffResult runs straight away.
        if (UserManager.Instance.MountThirdUID == string.Empty)
        {
            LoginManager.Instance.LogOff();
        }
        else
        {
            LogOffResult(true);
        }
    }
    private void OnClickFottUICancal(PointerEventData data)
    {
        //退出游戏
        fottUIDtWarn.SetActive(false);
    }


    private void OnClickBinding(PointerEventData data)
    {
        // Button names were set from the enum in OnLoad, so the parse gives back the login type of
        // the clicked button. The FaceBook case starts no initialisation here.
        PlatformLoginType loginTye = (PlatformLoginType)Enum.Parse(typeof(PlatformLoginType), data.pointerPress.name);
        switch (loginTye)
        {
            case PlatformLoginType.AppleAppStore:
                GameLoginManager.Intance.InitGameLogin(LoginType.AppleGameCenter);
                break;
            case PlatformLoginType.GooglePlay:
                GameLoginManager.Intance.InitGameLogin(LoginType.GooglePlayGames);
                break;
            case PlatformLoginType.FaceBook:
                break;
            case PlatformLoginType.Twitter:
                GameLoginManager.Intance.InitGameLogin(LoginType.Twitter);
                break;
            default:
                break;
        }
        _bingdingType = loginTye;

        // When the SDK is already initialised, platform access starts at once; otherwise
        // WaitForInitSuccess starts it.
        if (!GameLoginManager.Intance.IsInitSuccess())
        {
            CoroutineManager.Instance.StartCoroutine(WaitForInitSuccess(loginTye));
        }
        else
        {
            GameLoginManager.Intance.AccessGameCenter(LoginPlatformCallBack);
        }
    }
    private IEnumerator WaitForInitSuccess(PlatformLoginType type)
    {
        // Only FaceBook waits, checking once per frame with no time limit until initialisation
        // succeeds. Every other type asks for platform access at once.
        switch (type)
        {
            case PlatformLoginType.FaceBook:
                while (!GameLoginManager.Intance.IsInitSuccess())
                {
                    yield return 0;
                }
                if (GameLoginManager.Intance.IsInitSuccess())
                {
                    GameLoginManager.Intance.AccessGameCenter(LoginPlatformCallBack);
                }
                break;
            default:
                GameLoginManager.Intance.AccessGameCenter(LoginPlatformCallBack);
                break;
        }
    }

    public void LoginPlatformCallBack(bool login, PlatformPlayInfo age)
    {
        // On success the controller records the type and a bind_third_account_req carrying the
        // platform player id is sent. On failure the same failure tip as a failed bind is shown.
        if (login)
        {
            Debug.LogError("登录成功");
            controller.Bingding(_bingdingType);
            third_account baseRequest = new third_account();
            baseRequest.ainfo = age.id;
            NetCore.Instance.Send(ENetMsgId.bind_third_account_req, baseRequest);
        }
        else
        {
            TranslationConfig thirdButtonConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(13080023);
            if (thirdButtonConfig != null)
            {
                UIBase<ShowTipsUI>.Instance.ShowTips(thirdButtonConfig.text);
            }
        }
    }

    public void Bingding(bool success)
    {
        // On success the binding panel and bind button are hidden; both outcomes show a translated
        // tip when its config entry exists.
        if (success)
        {
            gameIDTie.SetActive(false);
            tieGameButton.SetActive(false);

            TranslationConfig thirdButtonConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(13080022);
            if (thirdButtonConfig != null)
            {
                UIBase<ShowTipsUI>.Instance.ShowTips(thirdButtonConfig.text);
            }
            Debug.LogError("绑定成功");
        }
        else
        {
            TranslationConfig thirdButtonConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(13080023);
            if (thirdButtonConfig != null)
            {
                UIBase<ShowTipsUI>.Instance.ShowTips(thirdButtonConfig.text);
            }
            Debug.LogError("绑定失败");
        }
    }
    /// <summary>
    /// 确认登出
    /// 重新登录
    /// </summary>
    private void SureLogOutClick()
    {
        // The re-login flag is set before the login scene starts loading asynchronously.
        LoginController.NeedReLogin = true;
        GameSceneManager.Instance.LoadSceneAsync(GameSceneManager.LoginScene);
    }
    /// <summary>
    /// 确认退出
    /// </summary>
    private void SureExitClick()
    {
        Application.Quit();
    }


    /// <summary>
    /// 点击左边的btngroup
    /// </summary>
    private void BtnGroupClick(PointerEventData data)
    {
        // The tab index comes from the grandparent name of the clicked But_Label
        // (<i>/Button_group/But_Label). Clicking the open tab does nothing; otherwise the old tab
        // plays back and the new one plays forward.
        int index = int.Parse(data.pointerPress.transform.parent.parent.name);
        if (curIndex == index)
        {
            return;
        }

        Util.PlayStartOrBackAnimation(btnGroupDic[curIndex].anim, "Label_item", true);
        Util.PlayStartOrBackAnimation(btnGroupDic[index].anim, "Label_item");
        
        curIndex = index;
        
        if (curIndex == 0)
        {
            ShowPersonalInfoPanel();
        }
        else if (curIndex == 1)
        {
            ShowGameSetPanel();
        }
        else if (curIndex == 2)
        {
            ShowGamePushPanel();
        }
    }




    /// <summary>
    /// Chooses between the two model kinds by ship id. The Live2D id shows the Live2D object, with
    /// motion 0 when "skillAnim" is 0 and motion 1 otherwise. Any other id shows the Spine object,
    /// whose skeleton path is the figure's first skill path for skin 0, or else the skin's first
    /// Spine resource.
    /// </summary>
    public void ShowSpineAnim(SkeletonAnimation skeleAnim, int id, int skinId)
    {
        int state = PlayerPrefs.GetInt("skillAnim", 0);
        if(id == live2Dconfig.id)
        {
            live2DObj.SetActive(true);
            skeleAnim.gameObject.SetActive(false);
            
            if (state == 0)
            {
                live2DUnit.curMotionSelect = 0;
            }
            else
            {
                live2DUnit.curMotionSelect = 1;
            }
        }
        else
        {
            live2DObj.SetActive(false);
            skeleAnim.gameObject.SetActive(true);
            // Both tracked panel states give order 5; in any other state the sorting order is left
            // as it is.
            if (curPanelType == EnumPanelType.PersonalInfo)
            {
                if (meshRenderer != null)
                {
                    meshRenderer.sortingOrder = 5;
                }
            }
            else if (curPanelType == EnumPanelType.ChangeRole)
            {
                if (meshRenderer != null)
                {
                    meshRenderer.sortingOrder = 5;
                }
            }

            WarshipConfig config = DataCenter.Instance.GetConfigData<WarshipConfig>(id);
            ShipFigureConfig figure = DataCenter.Instance.GetConfigData<ShipFigureConfig>(config.figureId);
            // Compares config references; when the figure changes, the previous figure's first
            // skill path is unloaded with false before the switch.
            if (preFigure != figure)
            {
                if (preFigure != null)
                {
                    AssetManager.Unload(preFigure.SkillPathList[0], false);
                }
                preFigure = figure;
            }
            string path = string.Empty;
            if (skinId == 0)
            {
                path = figure.SkillPathList[0];
            }
            else
            {
                GirlSkinConfig skin = DataCenter.Instance.GetConfigData<GirlSkinConfig>(skinId);
                path = skin.SpineResList[0];
            }
            Util.ChangeSkillSpineAni(skeleAnim, path, figure.mvpFigure);
        }
    }

    /// <summary>
    /// 右下角按钮在播放动画后关闭按钮
    /// </summary>
    private void CloseBtnInRolelClick(PointerEventData data)
    {
        // Leaving the role list drops the pending preview: the model goes back to the saved
        // assistant. In the Spine branch, ShowPanel below leads to ShowSpineAnim, which sets the
        // order back to 5, so order 3 stays only while the Live2D model is shown.
        curPanelType = EnumPanelType.PersonalInfo;
        if (meshRenderer != null)
        {
            meshRenderer.sortingOrder = 3;
        }
        changeRoleParent.gameObject.SetActive(false);
        personalInfoParent.gameObject.SetActive(true);
        ShowPanel(0);
        int id = (int)UserManager.Instance.IconId;
        ShowSpineAnim(skeleAnim, id, UserManager.Instance.HeadSkinId);
    }
    /// <summary>
    /// 确认更换角色
    /// </summary>
    private void SureChangeRoleClick(PointerEventData data)
    {
        // Only sends the request; the panel stays open until ChangeAssistantSuccess runs.
        controller.SendChangeAssistantReq((int)curShipId, curSkinId);
    }
    /// <summary>
    /// 更换角色成功服务器反馈
    /// </summary>
    public void ChangeAssistantSuccess()
    {
        // Returns to the info tab the same way as CloseBtnInRolelClick, but leaves the mesh
        // sorting order to ShowSpineAnim.
        curPanelType = EnumPanelType.PersonalInfo;
        changeRoleParent.gameObject.SetActive(false);
        personalInfoParent.gameObject.SetActive(true);
        ShowPanel(0);
        int id = (int)UserManager.Instance.IconId;
        ShowSpineAnim(skeleAnim, id, UserManager.Instance.HeadSkinId);
    }
    /// <summary>
    /// 战舰列表
    /// </summary>
    private void ShipItemClick(PointerEventData data)
    {
        // Cells report zero-based realIndex while shipItemDic keys are one-based, hence the +1.
        // For example, clicking cell realIndex 2 selects key 3; if that cell shows dataIndex 5,
        // the selection becomes warshipConfigList[4].
        UIWarpContentItem item = data.pointerPress.transform.parent.GetComponent<UIWarpContentItem>();
        curPanelType = EnumPanelType.ChangeRole;
        ShipItemData preData = shipItemDic[curItemIndex];
        preData.hlObj.SetActive(false);
        curItemIndex = item.realIndex + 1;

        ShipItemData data1 = shipItemDic[curItemIndex];
        data1.hlObj.SetActive(true);
        int index = data1.dataIndex;
        curShipId = (uint)warshipConfigList[index - 1].config.id;
        curSkinId = warshipConfigList[index - 1].skinId;
        ShowSpineAnim(skeleAnim, warshipConfigList[index - 1].config.id, curSkinId);
    }

    /// <summary>
    /// 调整沉浸和音效
    /// </summary>
    private void MusicSliderCallBack(GameObject go, float value)
    {
        // Only sliders whose parent row is named "0" or "1" have any effect.
        if (go.transform.parent.name == "0")
        {
            SetSliderState(value, gameSetSliderDic[0].leftImg);
            AudioManager.Instance.SetAllMusicVolume(value);
        }
        else if (go.transform.parent.name == "1")
        {
            SetSliderState(value, gameSetSliderDic[1].leftImg);
            AudioManager.Instance.SetAllVoiceVolume(value);
        }
    }
    private void SetSliderState(float value, Image leftImg)
    {
        // Exactly zero volume gets the first icon in white, and any other value gets the second
        // icon tinted. SetNativeSize runs after each swap so the image takes the new sprite's
        // size.
        if (value == 0)
        {
            leftImg.sprite = AssetManager.FetchSpriteSync("personalInfo", "grdd_shezhi_icon_1");
            leftImg.SetNativeSize();
            leftImg.color = Color.white;
        }
        else
        {
            leftImg.sprite = AssetManager.FetchSpriteSync("personalInfo", "grdd_shezhi_icon_2");
            leftImg.SetNativeSize();
            leftImg.color = new Color32(187, 251, 251, 255);
        }
    }
    /// <summary>
    /// 改变字符内容
    /// </summary>
    /// <param name="item"></param>
    /// <param name="dataIndex"></param>
    /// <param name="realIndex"></param>
    private void OnInitItem(GameObject item, int dataIndex, int realIndex)
    {
        // Makes both indices one-based to match the shipItemDic keys and the dataIndex - 1
        // lookups.
        ShowItemInfo(item, dataIndex + 1, realIndex + 1);
    }

    /// <summary>
    /// 获取btngroup里面的物体
    /// </summary>
    private void GetBtnGroup()
    {
        // Three tabs keyed 0 to 2 by child name. Each tab's But_Label is its click target, and the
        // Animation on the tab root is what the tab switches play forward or back.
        Transform item = GetUIObject("BtnGroup").transform;
        for (int i = 0; i < 3; i++)
        {
            GameObject itemObj = GetUIObject(item, i.ToString());
            GameObject btnObj = GetUIObject(item, i + "/Button_group/But_Label");
            GameObject hlObj = GetUIObject(item, i + "/Button_group/But_Label2");
            Animation anim = itemObj.GetComponent<Animation>();
            BtnGroupData itemData = new BtnGroupData(itemObj, btnObj, hlObj, anim);
            btnGroupDic.Add(i, itemData);
            EventTriggerListener.Get(btnObj).onClick = BtnGroupClick;
        }
    }

    /// <summary>
    /// 个人信息面板
    /// </summary>
    private void ShowPersonalInfoPanel()
    {
        // Fills the info tab from translation templates, then the model, then the three resource
        // rows.
        personalInfoParent.gameObject.SetActive(true);
        gameSetParent.gameObject.SetActive(false);
        gamePushParent.gameObject.SetActive(false);
        TranslationConfig playInfoConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(78030);
        if (playInfoConfig != null)
        {
            playInfoConfig.SetText(playerNameText, UserManager.Instance.NickName);
        }
        TranslationConfig levelConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(78031);
        if (levelConfig != null)
        {
            levelConfig.SetText(centerLvText, UserManager.Instance.PlayerLevel.ToString());
        }

        int medals = UserManager.Instance.Curmedal;

        uint ownerShipNum = UserManager.Instance.GetOwnedShipNum();
        uint unLockShipNum = UserManager.Instance.SlotInfo.shipCap;
        TranslationConfig shipNumConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(78035);
        if (shipNumConfig != null)
        {
            shipNumConfig.SetText(shipNumText, ownerShipNum.ToString(), unLockShipNum.ToString());
        }
      
        int accesoriesID = DataCenter.Instance.GetConfigData<MiscellaneousConfig>(36).itemId;
        if (shipNumConfig != null)
        {
            shipNumConfig.SetText(accessoriesText, UserManager.Instance.GetAllAccesoriesProfileList().Count.ToString(), accesoriesID.ToString());
        }


        int curFigureId = (int)UserManager.Instance.IconId;
        ShowSpineAnim(skeleAnim, curFigureId, UserManager.Instance.HeadSkinId);

       
        // The two row templates are fetched once and cached; they must be read before the resource
        // rows below, which skip their text when a template is null.
        if (curNumConfig == null)
        {
            curNumConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(78034);
        }
        if (maxConfig == null)
        {
            maxConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(78032);
        }

        ShowGoldInfo();
        ShowOilInfo();
        ShowSteelInfo();
    }
    /// <summary>
    /// 游戏设置面板
    /// </summary>
    private void ShowGameSetPanel()
    {
        // The sliders are loaded from the current AudioManager volumes each time the tab opens.
        AnalyseManager.OnEvent("Setting", null);
        personalInfoParent.gameObject.SetActive(false);
        gameSetParent.gameObject.SetActive(true);
        gamePushParent.gameObject.SetActive(false);
        gameSetSliderDic[0].slider.value = AudioManager.Instance.GetMusicVolume();
        gameSetSliderDic[1].slider.value = AudioManager.Instance.GetVoiceVolume();
    }
    /// <summary>
    /// 推送面板
    /// </summary>
    private void ShowGamePushPanel()
    {
        personalInfoParent.gameObject.SetActive(false);
        gameSetParent.gameObject.SetActive(false);
        gamePushParent.gameObject.SetActive(true);
        for (int i = 1; i <= 6; i++)
        {
            ShowPushState(i, gamePushDataList[i - 1]);
        }
    }
    /// <summary>
    /// 显示推送开关状态
    /// </summary>
    private void ShowPushState(int key, GamePushData data)
    {

        // A missing key, or a stored 1, counts as on. For a missing key, SetPushState writes 1 and
        // calls back into this method, which now finds 1, returns early from SetPushState and
        // shows the on marker. The outer call then shows on as well.
        int state = 0;
        if (!PlayerPrefs.HasKey("GamePush" + key) || PlayerPrefs.GetInt("GamePush" + key) == 1)
        {
            SetPushState(key, 1);
            state = 1;
        }
        if (state == 0)
        {
            data.offObj.SetActive(true);
            data.onObj.SetActive(false);
        }
        else if (state == 1)
        {
            data.offObj.SetActive(false);
            data.onObj.SetActive(true);
        }
    }
    /// <summary>
    /// 设置推送开关状态
    /// </summary>
    private void SetPushState(int key, int keyValue)
    {
        // The early return on an unchanged value avoids redundant writes and ends the mutual
        // recursion with ShowPushState. key must be 1 to 8 to index gamePushDataList.
        if (PlayerPrefs.GetInt("GamePush" + key) == keyValue)
            return;
        PlayerPrefs.SetInt("GamePush" + key, keyValue);
        ShowPushState(key, gamePushDataList[key - 1]);
    }

    /// <summary>
    /// Row 0 is gold, row 1 oil and row 2 steel.
    /// </summary>
    private List<ResourceItem> resourceItemList = new List<ResourceItem>();
    private TranslationConfig curNumConfig;
    private TranslationConfig maxConfig;

    private void ShowGoldInfo()
    {
        int gMax = UserManager.Instance.GetGoldNumLimit();
        int gCurNum = UserManager.Instance.GetResouceAmount(EnumItemType.Money);
        
        ResourceItem gItem = resourceItemList[0];
        // A limit of 0 leaves the slider unchanged. The 1f factor forces float division: 300 of
        // 1200 gives 0.25, where integer division would give 0.
        if (gMax != 0)
        {
            gItem.resSlider.value = 1f * gCurNum / gMax;
        }

        if (curNumConfig != null)
        {
            curNumConfig.SetText(gItem.resText, gCurNum.ToString());
        }

        if (maxConfig != null)
        {
            maxConfig.SetText(gItem.resMaxText, gMax.ToString());
        }
        
        // Text turns red once the amount reaches the limit: 1199 of 1200 stays light, 1200 of 1200
        // turns red.
        if(gCurNum < gMax)
        {
            gItem.resText.color = new Color32(220,225,231,255);
        }
        else
        {
            gItem.resText.color = new Color32(230, 40, 0, 255);
        }
    }
    private void ShowOilInfo()
    {
        // Same layout as ShowGoldInfo, using the fuel limit and the oil amount in row 1.
        int gMax = UserManager.Instance.GetFuelNumLimit();
        int gCurNum = UserManager.Instance.GetResouceAmount(EnumItemType.Oil);

        ResourceItem gItem = resourceItemList[1];
        if (gMax != 0)
        {
            gItem.resSlider.value = 1f * gCurNum / gMax;
        }

        if (curNumConfig != null)
        {
            curNumConfig.SetText(gItem.resText, gCurNum.ToString());
        }

        if (maxConfig != null)
        {
            maxConfig.SetText(gItem.resMaxText, gMax.ToString());
        }

        if (gCurNum < gMax)
        {
            gItem.resText.color = new Color32(220, 225, 231, 255);
        }
        else
        {
            gItem.resText.color = new Color32(230, 40, 0, 255);
        }
    }
    private void ShowSteelInfo()
    {
        // Same layout as ShowGoldInfo, using the material limit and the steel amount in row 2.
        int gMax = UserManager.Instance.GetMaterialNumLimit();
        int gCurNum = UserManager.Instance.GetResouceAmount(EnumItemType.Steel);

        ResourceItem gItem = resourceItemList[2];
        if (gMax != 0)
        {
            gItem.resSlider.value = 1f * gCurNum / gMax;
        }

        if (curNumConfig != null)
        {
            curNumConfig.SetText(gItem.resText, gCurNum.ToString());
        }

        if (maxConfig != null)
        {
            maxConfig.SetText(gItem.resMaxText, gMax.ToString());
        }

        if (gCurNum < gMax)
        {
            gItem.resText.color = new Color32(220, 225, 231, 255);
        }
        else
        {
            gItem.resText.color = new Color32(230, 40, 0, 255);
        }
    }

    /// <summary>
    /// 重置面板状态
    /// </summary>
    private void ResetPanelState()
    {
        personalInfoParent.gameObject.SetActive(false);
        gameSetParent.gameObject.SetActive(false);
        changeRoleParent.gameObject.SetActive(false);
    }

    /// <summary>
    /// 显示战舰列表中的单项
    /// </summary>
    private void ShowItemInfo(GameObject go, int dataIndex, int realIndex)
    {
        // Cells are created lazily and keyed by realIndex. The count check assumes the keys grow
        // 1, 2, 3 with no gaps: with four cells stored, realIndex 5 builds a fifth. Every call
        // then refills the cell for the entry at dataIndex.
        if (realIndex > shipItemDic.Count)
        {
            Image shipImg = GetUIObject(go.transform, "Content/IconImg").GetComponent<Image>();
            Image shadowImg = GetUIObject(go.transform, "Content/ShadowImg").GetComponent<Image>();
            Transform bgTrans = GetUIObject(go.transform, "Content/BG").transform;
            Image bgImg = bgTrans.GetComponent<Image>();
            Image gradient = bgTrans.GetComponent<Image>();
            Text nameText = GetUIObject(go.transform, "Content/Text").GetComponent<Text>();
            List<GameObject> stars = new List<GameObject>();
            GameObject hlObj = GetUIObject(go.transform, "Content/HLImg");
            Transform starsTrans = GetUIObject(go.transform, "Content/Stars").transform;
            for (int i = 0; i < starsTrans.childCount; i++)
            {
                stars.Add(GetUIObject(starsTrans, "star" + i));
            }
            ShipItemData newData = new ShipItemData(shipImg, shadowImg, bgImg, gradient, nameText, stars, hlObj, realIndex, dataIndex);
            shipItemDic.Add(realIndex, newData);
            // The click is on Content; ShipItemClick looks at Content's parent for the
            // UIWarpContentItem.
            PointerEventTrigger.Get(GetUIObject(go.transform, "Content")).onClick = ShipItemClick;
        }

        ShipItemData itemData = shipItemDic[realIndex];
        itemData.dataIndex = dataIndex;
        RoleItem roleItem = warshipConfigList[dataIndex - 1];
        WarshipConfig config = roleItem.config;
        ShipFigureConfig figure = DataCenter.Instance.GetConfigData<ShipFigureConfig>(config.figureId);
        TranslationConfig nameConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(78033);
        if (nameConfig != null)
        {
            nameConfig.SetText(itemData.nameText, config.name);
        }

        string iconPath = string.Empty;
        if (roleItem.skinId == 0)
        {
            iconPath = figure.iconMax;
        }
        else
        {
            iconPath = roleItem.SkinConfig.iconMax;
        }
        Sprite sprite = AssetManager.LoadSpriteSync(iconPath);
        itemData.shipImg.sprite = sprite;
        itemData.shadowImg.sprite = sprite;
        controller.GetShipBGSpriteNameByStarts(itemData.gradient, config.star);

        // Exactly six star slots are walked, so each cell needs children star0 to star5; a star
        // count of 4 lights slots 0 to 3.
        for (int i = 0; i < 6; i++)
        {
            if (i < config.star)
            {
                itemData.stars[i].SetActive(true);
            }
            else
            {
                itemData.stars[i].SetActive(false);
            }
        }

        // Only the first cell that matches both the pending ship and skin is highlighted and
        // recorded as curItemIndex.
        if (curShipId == config.id && curSkinId == roleItem.skinId && !isHL)
        {
            itemData.hlObj.SetActive(true);
            curItemIndex = realIndex;
            isHL = true;
        }
        else
        {
            itemData.hlObj.SetActive(false);
        }
    }

    /// <summary>
    /// 切换到指定面板
    /// </summary>
    private void ShowPanel(int index)
    {
        // Unlike BtnGroupClick, it has no same-tab check, and it also restores the buttons that
        // HideAllPanels hid.
        Util.PlayStartOrBackAnimation(btnGroupDic[curIndex].anim, "Label_item", true);
        curIndex = index;
        Util.PlayStartOrBackAnimation(btnGroupDic[curIndex].anim, "Label_item");

        if (curIndex == 0)
        {
            ShowPersonalInfoPanel();
        }
        else if (curIndex == 1)
        {
            ShowGameSetPanel();
        }
        else if (curIndex == 2)
        {
            ShowGamePushPanel();
        }

        buttonGroup.SetActive(true);
        exitButton.SetActive(true);
        changeRoleButton.SetActive(true);
    }

    /// <summary>
    /// 隐藏所有面板和按钮
    /// </summary>
    private void HideAllPanels()
    {
        // Used when the role list opens, so that only the role list and the model stay on screen.
        personalInfoParent.gameObject.SetActive(false);
        gameSetParent.gameObject.SetActive(false);
        gamePushParent.gameObject.SetActive(false);
        buttonGroup.SetActive(false);
        exitButton.SetActive(false);
        changeRoleButton.SetActive(false);
    }

    class ResourceItem
    {
        public Slider resSlider;
        public Text resText;
        public Text resMaxText;
    }

    class GameSetSliderData
    {
        public Image leftImg;
        public Slider slider;
    }

    /// <summary>
    /// Only PersonalInfo and ChangeRole are ever assigned; ShowSpineAnim uses the value to pick the
    /// mesh sorting order.
    /// </summary>
    private EnumPanelType curPanelType;
    enum EnumPanelType
    {
        PersonalInfo,
        GameSetting,
        ChangeRole,
        GamePush
    }

    public class GamePushData
    {
        public GameObject onObj;
        public GameObject offObj;
    }
    class BtnGroupData
    {
        public GameObject item;
        public GameObject btn;
        public GameObject hlImg;
        public Animation anim;
        
        public BtnGroupData(GameObject mItem, GameObject mBtn, GameObject mHLImg, Animation mAnim)
        {
            item = mItem;
            btn = mBtn;
            hlImg = mHLImg;
            anim = mAnim;
        }
    }
    /// <summary>
    /// ShowItemInfo rewrites dataIndex on every refresh, so it always names the list entry the cell
    /// shows at the moment.
    /// </summary>
    class ShipItemData
    {
        public Image shipImg;
        public Image shadowImg;
        public Image bgImg;
        public Image gradient;
        public Text nameText;
        public List<GameObject> stars;
        public GameObject hlObj;
        public int realIndex;
        public int dataIndex;
        public ShipItemData(Image mShipImg, Image mShadowImg, Image mBGImg, Image mGradient, Text mName, List<GameObject> mStars, GameObject mHLObj, int realIndex, int dataIndex)
        {
            this.shipImg = mShipImg;
            this.shadowImg = mShadowImg;
            this.bgImg = mBGImg;
            this.gradient = mGradient;
            this.nameText = mName;
            this.stars = mStars;
            this.hlObj = mHLObj;
        }
    }
}
