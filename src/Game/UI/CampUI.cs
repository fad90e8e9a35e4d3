/*
 * Runs the main port screen: it shows the player header, the secretary character, the activity
 * banner carousel, button badges and function-unlock popups, and routes every button to another
 * screen. OnLoad looks up the widgets, loads the Live2D model, fills the button-badge table and
 * binds the click handlers. OnVisible then refreshes the data, starts the banner coroutine,
 * restores the Spine pose and registers event listeners. OnDisVisible and OnUnLoad undo that work
 * by stopping coroutines, unregistering listeners and releasing the loaded assets. The banner
 * carousel spans a coroutine and OnUpdate: ShowMaskUI advances clickCount through SetActiveImg,
 * which clears isSame, and the next OnUpdate applies the texture for that index. Unlock popups run
 * one at a time from unlockFragList, and each popup's callback dequeues the next one.
 */
using DG.Tweening;
using Game.Config;
using Game.Event;
using Game.SDK.Analyse;
using Manager;
using Spine;
using Spine.Unity;
using Summoner;
using Summoner.Live2D;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
namespace Game.UI
{
    /// <summary>
    /// Other screens reach this one as UIBase&lt;CampUI&gt;.Instance, in the same way this class
    /// reaches the other screens.
    /// </summary>
    public class CampUI : UIBase<CampUI>
    {
        /// <summary>
        /// Assigned only by SetController. Later methods such as OnLoad, UpdateRedFlag and
        /// ChangeDisplayRole use it without a null check, so it must be set before they run.
        /// </summary>
        private CampController controller;

        /// <summary>
        /// 正播或逆播
        /// </summary>
        private bool isForward = false;

        private Vector3 kStretchScale = new Vector3(-1, 1, 1);

        /// <summary>
        /// 收缩状态
        /// </summary>
        private bool isStretch = false;

        /// <summary>
        /// 执行时间
        /// </summary>
        private float delTime = 0.05f;

        /// <summary>
        /// UI上的动画列表
        /// </summary>
        private List<DOTweenAnimation> animationList = new List<DOTweenAnimation>();

        /// <summary>
        /// Maps each button kind to its button object and its "tishi" badge child.
        /// AddButtonChildObjToDic fills it during OnLoad, UpdateRedFlag reads it, and OnUnLoad
        /// clears it. A kind whose badge child was not found has no entry.
        /// </summary>
        private Dictionary<EnumCampBtnType, ButtonChildObjData> btnChildObjDic =
            new Dictionary<EnumCampBtnType, ButtonChildObjData>();

        /// <summary>
        /// Number of banners found by the last InitActiveContent. SetActiveImg wraps clickCount
        /// back to 0 when it reaches this value.
        /// </summary>
        private int maxADCount;

        /// <summary>
        /// Banner textures, index-aligned with displayActiveDataList because InitActiveContent
        /// loads them in the same order.
        /// </summary>
        private List<Texture> adImgList = new List<Texture>();

        /// <summary>
        /// Running activities that have a banner picture, sorted by ascending id. clickCount
        /// indexes this list and adImgList together.
        /// </summary>
        private List<ActivityTypeConfig> displayActiveDataList = new List<ActivityTypeConfig>();

        /// <summary>
        /// 是否在自动播放
        /// </summary>
        private bool isAutoDisplay = false;

        /// <summary>
        /// 是否手动停止
        /// </summary>
        private bool isManualPlay = false;

        /// <summary>
        /// 是否在拖动
        /// </summary>
        private bool isDraging = false;

        /// <summary>
        /// 广告计数
        /// </summary>
        private int clickCount = 0;

        #region Unity组件

        /// <summary>
        /// RawImage on the banner frame whose texture SetAcitvityTexture swaps to show the current
        /// banner.
        /// </summary>
        private RawImage activityMaskMaterial;

        /// <summary>
        /// 溶解时间
        /// </summary>
        private float dissolutionTime = 0;

        /// <summary>
        /// 溶解时间
        /// </summary>
        private float dissolutionTime1 = 0;

        private Image playerImg;
        private Text medalText;
        private Text playerNameText;
        private Text diamondText;
        private GameObject diamondGreenObj;
        private Text diamondAddText;
        private Text diamondMaxText;
        private Transform stretchArrowTrans;
        private Transform headTranParent;
        private Transform downBtnTranParent;
        private Transform leftTransParent;
        private Transform chatTranParent;
        private Image expImg;
        private GameObject dialogObj;
        private Text dialogText;
        private Text timeText;
        private DOTweenAnimation eyeButtonAnimation1;
        private DOTweenAnimation eyeButtonAnimation2;
        private DOTweenAnimation downBtnAni1;
        private DOTweenAnimation downBtnAni2;
        private DOTweenAnimation rankAni;
        private DOTweenAnimation mailAni;
        private DOTweenAnimation quickAni;
        private GameObject ShowUIeBtnObj;
        private GameObject eyeBtnObj;
        private GameObject roleObj;

        #endregion

        #region Skeleton Animation

        /// <summary>
        /// Banner-refresh gate for OnUpdate. True means the texture for the current clickCount has
        /// already been applied, and SetActiveImg sets it back to false to request the next one.
        /// </summary>
        private bool isSame = false;

        private SkeletonAnimation skeleRender;
        private GameObject live2DObj;

        private Live2DUnit live2DUnit;
        private WarshipConfig live2DConfig;

        #endregion

        /// <summary>
        /// Warship id of the secretary shown now, or -1 after OnLoad. ChangeDisplayRole unloads the
        /// previous role's asset only when this is above 0.
        /// </summary>
        private int curRoleId;
        /// <summary>
        /// Handle of the ShowMaskUI carousel coroutine. CloseADIe stops it and clears it.
        /// </summary>
        private Coroutine adIenumerator;

        /// <summary>
        /// Ship instance used to pick random affection animations in SkinRandomAnim.
        /// ChangeDisplayRole sets it from the controller.
        /// </summary>
        private WarShipProfile curRoleShip;
        /// <summary>
        /// Time.time of the last line the secretary spoke. OnUpdate compares it with
        /// dialogIntervalTime to hide the speech bubble.
        /// </summary>
        private float lastClickDialogTime;
        private float dialogIntervalTime = 0;
        private float lastManulTime;
        private bool isDisplayMailFlag;
        private bool canClickDialog;
        private Coroutine activeImgIenumerator;
        /// <summary>
        /// Set while a ShowMaskUI coroutine is running so that StartShowADIe does not start a
        /// second one. CloseADIe clears it.
        /// </summary>
        private bool adIeState = false;
        public GameObject RolesParent;

        /// <summary>
        /// Parent transform under which OnVisible shows the shared ResourceItemUI.
        /// </summary>
        private Transform resParent;

        /// <summary>
        /// Asset path of the Live2D prefab. OnUnLoad unloads this path again even though it is also
        /// a key of _loadObjDict.
        /// </summary>
        private string livePath;

        /// <summary>
        /// Lines the current secretary can speak, filled by ChangeDisplayRole. After that call it
        /// refers to the same list object as tempDialogList.
        /// </summary>
        private List<Dialog> roleDialogList = new List<Dialog>();
        private List<Dialog> shipDialogList = new List<Dialog>();
        private MusicConfig mConfig;
        private GameObject adFlash;
        private Text activityTime;
        private Image eyeIconImage;
        private Image eyeNameImage;

        /// <summary>
        /// Asset path mapped to the objects loaded from that path. OnUnLoad deletes every object
        /// and then unloads every path key. GetLive2DModel adds each object only once.
        /// </summary>
        private Dictionary<string, List<GameObject>> _loadObjDict = new Dictionary<string, List<GameObject>>();

        /// <summary>
        /// One speakable line: the text to display and the id used to look up its voice and
        /// duration.
        /// </summary>
        public struct Dialog
        {
            public string content;
            public int voice;
        }

        /// <summary>
        /// Badge state for each home button. The setters write one field and UpdateRedFlag copies
        /// all the fields onto the badge objects.
        /// </summary>
        public struct RedFlagInfo
        {
            public bool mail; //写邮件
            public bool mail2; //写邮件
            public bool task; //任务
            public bool port; //港口
            public bool book; //图鉴
            public bool friend; //好友
            public bool active; //公告
            public bool dock; //船坞
            public bool research; //研究
            public bool dormitory; //宿舍
        }

        /// <summary>
        /// Persists across show and hide because it is a field of the screen. The Set...RedFlag
        /// methods write it and UpdateRedFlag reads it.
        /// </summary>
        public RedFlagInfo curRedFlagInfo;
        private List<FunctionOpenConfig> openConfigList = new List<FunctionOpenConfig>();
        private List<UnlockEffectConfig> unlockConfigList = new List<UnlockEffectConfig>();
        /// <summary>
        /// Unlocks waiting to show their popups. UpdateFunctionBtn rebuilds it,
        /// CirculationUnlockFragList removes one entry at a time, and OnDisVisible empties it.
        /// </summary>
        private Queue<UnlockFragInfo> unlockFragList = new Queue<UnlockFragInfo>();
        /// <summary>
        /// Scratch value reused by GetRoleDialogInfo. Dialog is a struct, so each Add stores a
        /// separate copy and reusing it does not change entries already in a list.
        /// </summary>
        private Dialog dialog = new Dialog();
        /// <summary>
        /// Whether the home UI and the secretary should be visible. OnVisible applies it and then
        /// sets it back to true.
        /// </summary>
        public bool isDisplayUIAndRole = true;
        private SwitchEffect switchEffect;
        private LineVoiceInfo linesInfo;

        /// <summary>
        /// Sets the activity badge flag without calling UpdateRedFlag. Unlike SetActiveRedFlag, the
        /// badge changes only at the next refresh.
        /// </summary>
        public bool RedFlagActive
        {
            set { curRedFlagInfo.active = value; }
        }

        #region 进攻倒计时

        /// <summary>
        /// 进攻倒计时
        /// </summary>
        public long attackLeftTime = 0;

        /// <summary>
        /// Read from the ConstBuildBattleTime constant in OnLoad. The float value is cast to long,
        /// so any fractional part is dropped.
        /// </summary>
        private long attackInveralTime = 0;
        /// <summary>
        /// When this is above 0, GotoPort returns without loading the port scene.
        /// </summary>
        private long remainAttackTime = 0;
        private Coroutine attackTimeCoroutine;

        /// <summary>
        /// 解锁完成消息协程
        /// </summary>
        private Coroutine jiesuoCoroutine;

        /// <summary>
        /// Unlock effect under Right_btn/04. OnVisible hides it each time the screen is shown.
        /// </summary>
        private GameObject effectObj;

        #endregion

        public override string ComponentName
        {
            // The same string is matched against FunctionOpenConfig.interfaceType in
            // GetFunctionOpenData and sent as the screen name for guide checks in OnVisible.
            get { return "CampUI"; }
        }

        protected override string ComponentPath
        {
            get { return "CampUI"; }
        }

        public override EnumUIType ComponentType
        {
            get { return EnumUIType.Camp; }
        }

        public override void SetController(Controller c)
        {
            // The "as" cast yields null when the passed controller is not a CampController, and
            // later dereferences of controller would then throw.
            controller = c as CampController;
        }

        protected override void OnInit()
        {
            base.OnInit();
            // isDisplayUIAndRole starts as true, so at init this shows the role and sets its
            // render layer.
            SetDisplayRole(isDisplayUIAndRole);
        }

        /// <summary>
        /// Index of the Live2D main motion that the next click selects.
        /// </summary>
        private int animCount = 0;

        /// <summary>
        /// Cycles animCount through the main motions, then shows a spoken line. With three motions
        /// the selected index goes 0, 1, 2, 0 and so on.
        /// </summary>
        private void Live2DBtnClick(PointerEventData data)
        {
            if (animCount == live2DUnit.mainMotionList.Count - 1)
            {
                animCount = 0;
            }
            else
            {
                animCount++;
            }

            live2DUnit.curMotionSelect = animCount;
            ShowSpinDialog(data);
        }

        protected override void OnLoad()
        {
            ShowUIeBtnObj = GetUIObject("ShowUIeBtn");
            eyeBtnObj = GetUIObject("Eye");
            eyeIconImage = GetUIObject("Eye/Eye/Image").GetComponent<Image>();
            eyeNameImage = GetUIObject("Eye/Eye/txt").GetComponent<Image>();
            skeleRender = GetUIObject("Role/Btn/spin_SkeletonRenderer").GetComponent<SkeletonAnimation>();
            switchEffect = GetUIObject("Role/Btn/spin_SkeletonRenderer").GetComponent<SwitchEffect>();
            if (switchEffect != null)
            {
                switchEffect.enabled = false;
            }

            // Loads and attaches the Live2D prefab. It is hidden at once, together with the Spine
            // holder, until ChangeDisplayRole decides what to show.
            GetLive2DModel();
            live2DObj.SetActive(false);
            skeleRender.transform.parent.gameObject.SetActive(false);

            headTranParent = GetUIObject("Head").transform;
            playerImg = GetUIObject(headTranParent, "Head/head").GetComponent<Image>();
            playerNameText = GetUIObject(headTranParent, "name").GetComponent<Text>();
            medalText = GetUIObject(headTranParent, "LV").GetComponent<Text>();
            expImg = GetUIObject(headTranParent, "jingdutiao_mask").GetComponent<Image>();
            roleObj = GetUIObject("Role");
            dialogObj = GetUIObject("Voice");
            dialogText = GetUIObject("Voice/Text").GetComponent<Text>();

            Transform adMaskParentTranst = GetUIObject("Left_ad/fluorescreen_tv/fluorescreen_tv").transform;
            Transform adMask = GetUIObject(adMaskParentTranst, "ADMask").transform;
            activityMaskMaterial = adMask.GetComponent<RawImage>();
            adFlash = GetUIObject(adMaskParentTranst,"shanbai");

            timeText = GetUIObject("Btn_down/Btn_port/TimeText").GetComponent<Text>();

            activityTime = GetUIObject("Left_ad/Text").GetComponent<Text>();

            GetResourceObj();
            GetBtnChildObj();
            RegisterBtn();

            // Resets carousel, dialog and role state, so a reload starts from the first banner and
            // ChangeDisplayRole unloads no previous role.
            isSame = false;
            isManualPlay = false;
            isDraging = false;
            lastManulTime = 0;
            clickCount = 0;
            isDisplayUIAndRole = true;
            curRoleId = -1;
            curRoleShip = null;
            UpdateRedFlag();

            // Clicking the Live2D figure cycles its motions and speaks a line through
            // Live2DBtnClick.
            EventTriggerListener.Get(live2DObj).onClick = Live2DBtnClick;

            // Fills openConfigList and unlockConfigList, which UpdateFunctionBtn and the lock
            // checks in the click handlers depend on.
            GetFunctionOpenData();

            // Both chat channel rows start hidden. SetChatContent shows one of them once a message
            // arrives.
            GetUIObject("ChaLine/channel").SetActive(false);
            GetUIObject("ChaLine/channel2").SetActive(false);

            controller.CheckFormationLader();

            #region  读秒读表

            ConstConfig config = DataCenter.Instance.GetConfigData<ConstConfig>("ConstBuildBattleTime");
            // Stored for the attack countdown fields. Nothing else in this class reads it.
            attackInveralTime = (long) config.value;
            effectObj = GetUIObject("Right_btn/04/tx_yanjiusuo_jiesuo_01");
            #endregion

            RolesParent = GetUIObject("Roles");
            // Tween for the inner eye icon, played by SetAnimEyeButton. The outer Eye tween is
            // gathered separately in SetDisplayUI.
            eyeButtonAnimation2 = GetUIObject("Eye/Eye").GetComponent<DOTweenAnimation>();
        }

        /// <summary>
        /// Opens the formation screen directly, without the lock check that FormationBtnClick makes
        /// first.
        /// </summary>
        public void SureClick()
        {
            UIBase<FormationTeamUI>.Instance.CampOpenUI();
        }

        /// <summary>
        /// Resolves the Live2D model through a chain of configs: a miscellaneous entry gives a
        /// warship id, that warship gives a figure config, and the figure's first SkillPathList
        /// path gives the prefab. The prefab is loaded synchronously, recorded in _loadObjDict so
        /// that OnUnLoad deletes it, parented under Role/girl/girl at scale 11 on x and y, and
        /// hooked so that a finished motion calls SetIdleState.
        /// </summary>
        private void GetLive2DModel()
        {
            MiscellaneousConfig config = DataCenter.Instance.GetConfigData<MiscellaneousConfig>(31);
            live2DConfig = DataCenter.Instance.GetConfigData<WarshipConfig>(config.itemId);

            ShipFigureConfig c_figureConfig = DataCenter.Instance.GetConfigData<ShipFigureConfig>(live2DConfig.figureId);

            livePath = c_figureConfig.SkillPathList[0];
            UDebug.Log(livePath);
            GameObject livePrefab = AssetManager.LoadGameObjectSync(livePath);
            // Creates the list for this path on first use. The Contains check that follows keeps
            // the same object from being recorded twice.
            if (!_loadObjDict.ContainsKey(livePath))
            {
                _loadObjDict[livePath] = new List<GameObject>();
            }

            if (!_loadObjDict[livePath].Contains(livePrefab))
            {
                _loadObjDict[livePath].Add(livePrefab);
            }

            live2DObj = GetUIObject("Role/girl");
            GameObject charObj = GetUIObject("Role/girl/girl");
            livePrefab.transform.SetParent(charObj.transform);
            livePrefab.transform.localPosition = Vector3.zero;
            livePrefab.transform.localRotation = Quaternion.identity;
            livePrefab.transform.localScale = new Vector3(11f, 11f, 1f);

            live2DUnit = livePrefab.GetComponent<Live2DUnit>();
            live2DUnit.Offset = new Vector3(0, 3, 0);
            live2DUnit.onMotionFinished += SetIdleState;
            live2DUnit.CurCam = GetUIObject("Role/girl/girl/LiveCamera").GetComponent<Camera>();
        }

        /// <summary>
        /// Runs when any Live2D motion finishes and selects motion index 2. The early return skips
        /// the assignment when index 2 is already selected.
        /// </summary>
        private void SetIdleState(string str)
        {
            if (live2DUnit.curMotionSelect == 2) return;
            live2DUnit.curMotionSelect = 2;
        }

        /// <summary>
        /// Hides and unloads the shared resource bar first because OnVisible shows it under this
        /// screen. The method then releases banner textures, cached lists, the MainSceneOperat
        /// atlas and every object in _loadObjDict, stops the coroutines and resets the carousel
        /// flag.
        /// </summary>
        protected override void OnUnLoad()
        {
            if (UIBase<ResourceItemUI>.Instance.IsLoad)
            {
                UIBase<ResourceItemUI>.Instance.SetVisible(false, 0);
                UIBase<ResourceItemUI>.Instance.UnLoad();
            }

            base.OnUnLoad();

            isAutoDisplay = false;

            btnChildObjDic.Clear();

            // Banner textures are unloaded by their picture paths, so the activity list must still
            // be filled at this point. It is cleared only after this loop.
            for (int i = 0; i < displayActiveDataList.Count; i++)
            {
                AssetManager.UnloadTexture(displayActiveDataList[i].picture);
            }

            adImgList.Clear();

            displayActiveDataList.Clear();
            roleDialogList.Clear();
            shipDialogList.Clear();
            animationList.Clear();
            tempDialogList.Clear();
            openConfigList.Clear();
            unlockConfigList.Clear();

            AssetManager.DeleteSpriteAtlas("MainSceneOperat");
            AssetManager.Unload("MainSceneOperat", false);

            // Every recorded object is deleted before its path is unloaded. A null entry is
            // skipped but its path is still unloaded.
            foreach (KeyValuePair<string, List<GameObject>> every in _loadObjDict)
            {
                for (int i = 0; i < every.Value.Count; i++)
                {
                    if (every.Value[i] != null)
                    {
                        AssetManager.DeleteAsset(every.Value[i]);
                    }
                }

                every.Value.Clear();
                AssetManager.Unload(every.Key, false);
            }

            _loadObjDict.Clear();
            AssetManager.Unload(livePath, false);
            if (warZoneCoroutine != null)
            {
                CoroutineManager.Instance.StopCoroutine(warZoneCoroutine);
            }

            if (openFunIenumerator != null)
            {
                CoroutineManager.Instance.StopCoroutine(openFunIenumerator);
            }

            if (activeImgIenumerator != null)
            {
                CoroutineManager.Instance.StopCoroutine(activeImgIenumerator);
            }

            CloseADIe();
        }

        /// <summary>
        /// Each time the screen is shown this refreshes the header, the secretary and the banners,
        /// then starts the unlock chain and the guide check. live2DUnit and skeleRender come from
        /// OnLoad, so OnLoad must have run first. Listeners registered here are removed again in
        /// OnDisVisible.
        /// </summary>
        protected override void OnVisible()
        {
            base.OnVisible();
            // Redraws the chat line from the last message cached on UserManager, which
            // SetChatContent also writes back.
            SetChatContent(UserManager.Instance.GetMessageData);
            if (DormitoryController.CameraChar != null)
                DormitoryController.CameraChar.enabled = true;
            if (DormitoryController.Gift != null)
            {
                if (!DormitoryController.Gift.activeSelf)
                    DormitoryController.Gift.SetActive(true);
            }

            Debug.Log("campui::OnVisible");

            Allfun.isUnlockAni = false;
            CameraController.Instance.IsAllowMove = false;
            live2DUnit.ResetVector();
            // The music config is looked up once and cached in mConfig for later shows.
            if (mConfig == null)
            {
                mConfig = DataCenter.Instance.GetConfigData<MusicConfig>(1002);
            }

            MusicInfo mInfo = MusicInfo.Instance.GetMusicInfo(mConfig.name, true);
            SendEvent(EnumEventType.PlayBGM, mInfo);
            TranslationConfig c_playName = DataCenter.Instance.GetConfigData<TranslationConfig>(78829);
            c_playName.SetText(playerNameText, UserManager.Instance.NickName);
            TranslationConfig c_playLevel = DataCenter.Instance.GetConfigData<TranslationConfig>(78830);
            c_playLevel.SetText(medalText, UserManager.Instance.PlayerLevel);
            expImg.fillAmount =
                controller.GetPlayerExpRate(UserManager.Instance.PlayerLevel, UserManager.Instance.PlayerExp);

            // Reloads the secretary Spine figure, head icon and dialog lines from the player's
            // current icon ship and skin.
            ChangeDisplayRole();

            UIBase<ResourceItemUI>.Instance.ShowUI(resParent, false);

            InitDiamondData();
            
            // Plays the show or hide tweens according to the stored flag, then resets the flag to
            // true so the next show displays everything.
            SetDisplayUI(isDisplayUIAndRole);
            SetDisplayRole(isDisplayUIAndRole);
            SetDisplayEyeButton(true);
            isDisplayUIAndRole = true;

            controller.SendTaskInfoListReq();
            controller.SendGetLeaveMessage(UserManager.Instance.UserId);
            canClickDialog = true;
            if (effectObj != null)
            {
                effectObj.gameObject.SetActive(false);
            }

            GetWarZoneTaskReward();

            // With no break data, or a FightPoint of 0, a guide check for this screen is raised
            // after 0.01 s. Otherwise the screen name is handed to ToolTipBoxUI as waitUIName.
            if (UserManager.Instance.BreakData == null || UserManager.Instance.BreakData.FightPoint == 0)
            {
                GameEvent evt = new GameEvent();
                evt.Param = this.ComponentName;
                evt.DelayTime = 0.01f;
                SendEvent(EnumEventType.CheckGuideCondition, evt);
            }
            else
            {
                UIBase<ToolTipBoxUI>.Instance.waitUIName = this.ComponentName;
            }

            // Refreshes the function buttons and queues any unlock popups, which then run one
            // after another.
            UpdateFunctionBtn();
            //打开宿舍
            if (DormitoryController.DormitoryRoot != null)
            {
                DormitoryController.DormitoryRoot.SetActive(true);
            }

            // A pending retreat flag sends the player straight to the port scene, still subject to
            // the countdown check in GotoPort.
            if (EnemyPortController.isRetreat)
            {
                GotoPort();
            }

            //港区可出击
            CampMediator.CampaignState = EnumCampaignState.Default;

            timeText.gameObject.SetActive(false);

            InitActiveContent();
            
            #region 打开界面设置立绘动作

            // Picks the pose to restore later. It prefers the skeleton's current animation and
            // otherwise uses the mvpFigure of the icon ship's figure config.
            if (string.IsNullOrEmpty(_lastAnimName))
            {
                _lastAnimName = skeleRender.AnimationName;
                if (string.IsNullOrEmpty(_lastAnimName))
                {
                    WarshipConfig shipConfig = DataCenter.Instance.GetConfigData<WarshipConfig>((int) UserManager.Instance.IconId);
                    ShipFigureConfig shipFigureConfig = DataCenter.Instance.GetConfigData<ShipFigureConfig>(shipConfig.figureId);
                    if (shipFigureConfig != null)
                    {
                        _lastAnimName = shipFigureConfig.mvpFigure;
                    }
                    else
                    {
                        UDebug.LogError(shipConfig.id + "  get ship figure config is null: " + shipConfig.figureId);
                    }
                }
            }

            // A saved skillAnim value of 1 clears the animation, leaving the skeleton unanimated.
            // Any other value restores the remembered animation if none is set. Initialize(true)
            // then rebuilds the skeleton with that choice.
            int animType = PlayerPrefs.GetInt("skillAnim");
            if (animType == 1)
            {
                skeleRender.AnimationName = null;
            }
            else if (skeleRender.AnimationName == null)
            {
                skeleRender.AnimationName = _lastAnimName;
            }

            skeleRender.Initialize(true);

            #endregion

            skeleRender.OnRebuild += OnRebuild;
            EventCenter.Instance.RegisterListener(EnumEventType.SpineAnimState, OnSetSpineAnimState);
            EventCenter.Instance.RegisterListener(EnumEventType.PvpSeanEnd, ShowPvpSeanEndUI);
            UpdateQuickEnterTips();
            ShowQuickEnter();
            ActivityFramUIController.PS_NET_GetActivityInfo();

            // The chat bar background is shown only for the general channel, matching what
            // SetChatContent does for a new message.
            if (this.GetUIObject("ChaLine/channel2").gameObject.activeSelf)
            {
                this.GetUIObject("ChaLine/channel").transform.parent.GetComponent<Image>().enabled = false;
            }
            else
            {
                this.GetUIObject("ChaLine/channel").transform.parent.GetComponent<Image>().enabled = true;
            }
        }

        /// <summary>
        /// Collects every FunctionOpenConfig that belongs to SallyUI and asks the controller about
        /// entry 9. A true result hides the quick-entry button. Throughout this class a true result
        /// from ShowLockTipInfo is handled as locked.
        /// </summary>
        private void ShowQuickEnter()
        {
            List<FunctionOpenConfig> testList = new List<FunctionOpenConfig>();
            List<IConfig> t_List = DataCenter.Instance.GetConfigList<FunctionOpenConfig>();
            for (int j = 0; j < t_List.Count; j++)
            {
                FunctionOpenConfig item = t_List[j] as FunctionOpenConfig;
                if (item.interfaceType == "SallyUI")
                {
                    testList.Add(item);
                }
            }

            if (controller.ShowLockTipInfo(testList, 9, false))
            {
                GetUIObject("quick").SetActive(false);
            }
            else
            {
                GetUIObject("quick").SetActive(true);
            }
        }

        /// <summary>
        /// Shows the season-end popup, then clears every arena entry's changestatus flag so the
        /// new-season state counts as handled.
        /// </summary>
        private void ShowPvpSeanEndUI(GameEvent obj)
        {
            UIBase<PvpSeanEnd>.Instance.ShowUI();
            //本次赛季处理完毕取消新赛季显示
            for (int i = 0; i < UserManager.Instance.Arenadata.AremaInfo.arenaInfo.Length; i++)
            {
                if (UserManager.Instance.Arenadata.AremaInfo.arenaInfo[i].changestatus == true)
                {
                    UserManager.Instance.Arenadata.AremaInfo.arenaInfo[i].changestatus = false;
                }
            }
        }

        /// <summary>
        /// Param must be a boxed int, or the unboxing cast throws. A value of 0 restores the
        /// remembered animation when none is set, and any other value clears the animation.
        /// Initialize(true) applies the change.
        /// </summary>
        private void OnSetSpineAnimState(GameEvent obj)
        {
            if ((int) obj.Param == 0)
            {
                if (skeleRender.AnimationName == null)
                {
                    skeleRender.AnimationName = _lastAnimName;
                }
            }
            else
            {
                skeleRender.AnimationName = null;
            }

            skeleRender.Initialize(true);
        }

        /// <summary>
        /// Undoes what OnVisible set up: hides the UI and the role, drops pending unlocks, stops
        /// the timed coroutines and the carousel, hides the dormitory and removes the listeners
        /// added in OnVisible.
        /// </summary>
        protected override void OnDisVisible()
        {
            Debug.Log("campui::OnDisVisible");
            AudioManager.Instance.Stop2DStory();
            SetDisplayUI(false);
            SetDisplayRole(false);

            #region ExcuteQueue

            // The queue is emptied before the completion coroutine is stopped, so a popup callback
            // that arrives later finds nothing left to show.
            unlockFragList.Clear();
            if (jiesuoCoroutine != null)
            {
                CoroutineManager.Instance.StopCoroutine(jiesuoCoroutine);
            }

            #endregion

            if (warZoneCoroutine != null)
            {
                CoroutineManager.Instance.StopCoroutine(warZoneCoroutine);
            }

            if (openFunIenumerator != null)
            {
                CoroutineManager.Instance.StopCoroutine(openFunIenumerator);
            }

            if (activeImgIenumerator != null)
            {
                CoroutineManager.Instance.StopCoroutine(activeImgIenumerator);
            }

            if (attackTimeCoroutine != null)
            {
                CoroutineManager.Instance.StopCoroutine(attackTimeCoroutine);
            }
            if (warZoneCoroutine != null)
            {
                CoroutineManager.Instance.StopCoroutine(warZoneCoroutine);
            }

            timeText.gameObject.SetActive(false);

            // Also resets adIeState, which lets StartShowADIe start a new carousel on the next
            // show.
            CloseADIe();

            if (DormitoryController.DormitoryRoot != null)
            {
                DormitoryController.DormitoryRoot.SetActive(false);
                if (DormitoryController.CameraChar != null)
                    DormitoryController.CameraChar.enabled = false;
            }

            skeleRender.OnRebuild -= OnRebuild;
            EventCenter.Instance.UnRegisterListener(EnumEventType.SpineAnimState, OnSetSpineAnimState);
            EventCenter.Instance.UnRegisterListener(EnumEventType.PvpSeanEnd, ShowPvpSeanEndUI);
        }

        /// <summary>
        /// Runs every frame and does five things: auto-closes the unlock popup, shrinks the player
        /// name, hides the speech bubble, ends the manual-swipe lockout, and applies the pending
        /// banner texture.
        /// </summary>
        protected override void OnUpdate()
        {
            // While the unlock popup is visible with message01 inactive, oldTime accumulates frame
            // time and the popup closes once it passes 5 seconds. oldTime is reset to 0 only when
            // the popup closes.
            if (UIBase<ShowFunctionToUnlockUI>.Instance.IsVisible)
            {
                if (!UIBase<ShowFunctionToUnlockUI>.Instance.message01.activeSelf)
                {
                    oldTime += Time.deltaTime;
                    if (oldTime > 5)
                    {
                        UIBase<ShowFunctionToUnlockUI>.Instance.SetVisible(false, 0);
                        oldTime = 0;
                    }
                }
            }

            // While the name rect's height divided by the font size rounds to more than 1, the
            // font size drops by one point per frame.
            if (Mathf.RoundToInt(playerNameText.rectTransform.sizeDelta.y / playerNameText.fontSize) > 1)
            {
                playerNameText.fontSize -= 1;
            }

            // Once the spoken line's duration has passed, the bubble is hidden and clicks may
            // request a new line. Both times start at 0, so the bubble hides on the first frame.
            if (Time.time - lastClickDialogTime > dialogIntervalTime)
            {
                dialogObj.SetActive(false);
                canClickDialog = true;
            }

            // A swipe blocks banner clicks for 0.2 seconds after it ends.
            if (isManualPlay)
            {
                if (Time.time - lastManulTime > 0.2f)
                {
                    isManualPlay = false;
                }
            }

            // Stops here when there are no banners or the current one is already shown. Setting
            // isSame first means each SetActiveImg call causes one texture refresh.
            if (displayActiveDataList.Count == 0 || isSame == true)
            {
                return;
            }

            isSame = true;

            if (displayActiveDataList.Count <= 1)
            {
                //不会被调用，切页在StartShowADIe被调用
            }
            else
            {
                SetAcitvityTexture();
            }
        }

        /// <summary>
        /// Applies the texture and date text for clickCount only while the index is inside the
        /// loaded textures. If the list shrank below clickCount, nothing changes until SetActiveImg
        /// wraps the index.
        /// </summary>
        private void SetAcitvityTexture()
        {
            if (adImgList.Count > clickCount)
            {
                activityMaskMaterial.texture = adImgList[clickCount];
                TranslationConfig time = DataCenter.Instance.GetConfigData<TranslationConfig>(78832);
                time.SetText(activityTime, GetAcitivityDate());
            }
        }

        #region 角色动作随机播放

        /// <summary>
        /// Animation name restored when the Spine animation has been cleared, as in OnVisible and
        /// OnSetSpineAnimState.
        /// </summary>
        private string _lastAnimName = string.Empty;
        private string _lastSpineAnim = string.Empty;

        #endregion

        /// <summary>
        /// Restarts the delayed war-zone reward check so that at most one is pending at a time.
        /// </summary>
        public void GetWarZoneTaskReward()
        {
            if (warZoneCoroutine != null)
            {
                CoroutineManager.Instance.StopCoroutine(warZoneCoroutine);
            }

            warZoneCoroutine = CoroutineManager.Instance.StartCoroutine(IEAutoGetWarZoneTaskReward());
        }

        private Coroutine warZoneCoroutine;

        /// <summary>
        /// Waits 0.1 s, then asks for war-zone task rewards only when the sign-in screen is not
        /// open and no function unlock is still waiting to play.
        /// </summary>
        private IEnumerator IEAutoGetWarZoneTaskReward()
        {
            yield return StaticCoroutine.WaitForSecond(0.1f);
            bool isOpenSignInUI = SignInUIController.IsOpenSignInUI();
            bool isHaveUnLockFun = CheckIsHaveUnlockFun();
            bool isInGuide = GuideController.Instance.IsInForceGuide;
            bool isBattleBreak = UserManager.Instance.BreakData != null && (UserManager.Instance.BreakData.TeamPoint != 0 || UserManager.Instance.BreakData.FightPoint !=0);
            if (!isOpenSignInUI && !isHaveUnLockFun)
            {
                SendEvent(EnumEventType.GetWarZoneTaskRewardInfo);
            }
        }

        /// <summary>
        /// openConfigList keeps only FunctionOpenConfig entries whose interfaceType equals this
        /// screen's name. unlockConfigList takes every UnlockEffectConfig entry.
        /// </summary>
        private void GetFunctionOpenData()
        {
            openConfigList.Clear();

            List<IConfig> t_List = DataCenter.Instance.GetConfigList<FunctionOpenConfig>();
            for (int j = 0; j < t_List.Count; j++)
            {
                FunctionOpenConfig item = t_List[j] as FunctionOpenConfig;
                if (item.interfaceType == this.ComponentName)
                {
                    openConfigList.Add(item);
                }
            }

            unlockConfigList.Clear();

            t_List = DataCenter.Instance.GetConfigList<UnlockEffectConfig>();
            for (int j = 0; j < t_List.Count; j++)
            {
                UnlockEffectConfig item = t_List[j] as UnlockEffectConfig;
                unlockConfigList.Add(item);
            }
        }

        /// <summary>
        /// Does nothing before the screen is loaded. It updates each function button, queues every
        /// unlock whose condition is met and whose clip has not played, and then starts the popup
        /// chain.
        /// </summary>
        public void UpdateFunctionBtn()
        {
            Debug.Log("UpdateFunctionBtn");
            if (!this.isLoaded)
                return;
            for (int i = 0; i < this.openConfigList.Count; i++)
                this.controller.GetFunctionOpenBtnState(this.thisTransform, this.openConfigList[i]);
            unlockFragList.Clear();
            for (int i = 0; i < this.unlockConfigList.Count; i++)
            {
                bool isOpen = CheckIsUnlock(unlockConfigList[i]);
                if (isOpen)
                {
                    UnlockFragInfo info = new UnlockFragInfo();
                    info.config = unlockConfigList[i];
                    info.isOpen = true;
                    info.root = this.thisTransform;
                    unlockFragList.Enqueue(info);
                }
            }

            CirculationUnlockFragList();
        }

        /// <summary>
        /// Carousel loop. Each pass waits ConstAdSwitchTime seconds, shows the white flash,
        /// schedules the banner advance unless a swipe just happened, and hides the flash 2 seconds
        /// later. With a 5-second switch time the banner advances about every 7 seconds.
        /// </summary>
        private IEnumerator ShowMaskUI()
        {
            while (isAutoDisplay)
            {
                yield return StaticCoroutine.WaitForSecond(
                    DataCenter.Instance.GetConfigData<ConstConfig>("ConstAdSwitchTime").value);
                if (adFlash != null)
                {
                    adFlash.SetActive(true);
                    if (!isManualPlay)
                    {
                        // The advance is delayed 0.2 s so it lands while the flash is showing. A
                        // swipe within the last 0.2 s has already advanced the banner, so this
                        // pass skips it.
                        activeImgIenumerator = CoroutineManager.Instance.StartCoroutine(DelaySetActiveImg());
                    }
                    yield return StaticCoroutine.WaitForSecond(2f);
                    adFlash.SetActive(false);
                }

            }
        }

        /// <summary>
        /// Advances the banner index after 0.2 seconds.
        /// </summary>
        private IEnumerator DelaySetActiveImg()
        {
            yield return StaticCoroutine.WaitForSecond(0.2f);
            SetActiveImg();
        }

        #region 全屏背景广告机角色控制

        /// <summary>
        /// On the first call this gathers the tweens for the main UI groups into animationList and
        /// keeps the down-bar, rank, mail, quick and eye tweens in separate fields. Showing plays
        /// them all forward and hides ShowUIeBtn. Hiding plays them backwards, shows ShowUIeBtn and
        /// closes the speech bubble. Passing eyeAnim as false leaves the eye tween untouched.
        /// </summary>
        public void SetDisplayUI(bool isDisplay, bool eyeAnim = true)
        {
            if (animationList.Count == 0)
            {
                animationList.Add(GetUIObject("R_resource").GetComponent<DOTweenAnimation>());
                animationList.Add(GetUIObject("Head").GetComponent<DOTweenAnimation>());
                animationList.Add(GetUIObject("Right_btn").GetComponent<DOTweenAnimation>());
                animationList.Add(GetUIObject("Left_ad").GetComponent<DOTweenAnimation>());
                animationList.Add(GetUIObject("Role_ship").GetComponent<DOTweenAnimation>());
                animationList.Add(GetUIObject("Btn_shipInfo").GetComponent<DOTweenAnimation>());
                animationList.Add(GetUIObject("Chat").GetComponent<DOTweenAnimation>());
                animationList.Add(GetUIObject("ChaLine").GetComponent<DOTweenAnimation>());
                downBtnAni1 = GetUIObject("Btn_down").GetComponent<DOTweenAnimation>();
                rankAni = GetUIObject("rank").GetComponent<DOTweenAnimation>();
                mailAni = GetUIObject("mail").GetComponent<DOTweenAnimation>();
                quickAni = GetUIObject("quick").GetComponent<DOTweenAnimation>();
                animationList.Add(GetUIObject("active").GetComponent<DOTweenAnimation>());
                eyeButtonAnimation1 = GetUIObject("Eye").GetComponent<DOTweenAnimation>();
            }

            if (isDisplay)
            {
                ShowUIeBtnObj.SetActive(false);
                for (int i = 0; i < animationList.Count; i++)
                {
                    animationList[i].DOPlayForward();
                }

                downBtnAni1.DOPlayForward();
                rankAni.DOPlayForward();
                mailAni.DOPlayForward();
                quickAni.DOPlayForward();
                if (eyeAnim)
                {
                    eyeButtonAnimation1.DOPlayForward();
                }
            }
            else
            {
                ShowUIeBtnObj.SetActive(true);
                dialogObj.SetActive(false);
                for (int i = 0; i < animationList.Count; i++)
                {
                    animationList[i].DOPlayBackwards();
                }

                downBtnAni1.DOPlayBackwards();
                rankAni.DOPlayBackwards();
                mailAni.DOPlayBackwards();
                quickAni.DOPlayBackwards();
                if (eyeAnim)
                {
                    eyeButtonAnimation1.DOPlayBackwards();
                }
            }
        }

        /// <summary>
        /// With a SwitchEffect the skeleton goes on the Default layer and the effect follows
        /// visibility. Without one the skeleton stays on the UI layer. The Role object is switched
        /// on or off to match.
        /// </summary>
        public void SetDisplayRole(bool isDisplay)
        {
            if (isDisplay)
            {
                if (switchEffect != null)
                {
                    skeleRender.gameObject.layer = LayerMask.NameToLayer("Default");
                    switchEffect.enabled = true;
                }
                else
                {
                    skeleRender.gameObject.layer = LayerMask.NameToLayer("UI");
                }

                roleObj.SetActive(true);
            }
            else
            {
                if (switchEffect != null)
                {
                    switchEffect.enabled = false;
                    skeleRender.gameObject.layer = LayerMask.NameToLayer("Default");
                }
                else
                {
                    skeleRender.gameObject.layer = LayerMask.NameToLayer("UI");
                }

                roleObj.SetActive(false);
            }
        }

        private void OnRebuild(SkeletonRenderer skeletonRenderer)
        {
        }

        public void SetDisplayShowUIButton(bool isActive)
        {
            ShowUIeBtnObj.SetActive(isActive);
        }

        public void SetDisplayEyeButton(bool isDisplay)
        {
            eyeBtnObj.SetActive(isDisplay);
        }

        /// <summary>
        /// Swaps the eye icon and label sprites from the MainSceneOperat atlas, which OnUnLoad
        /// releases, and plays the inner eye tween forward or backward to match.
        /// </summary>
        public void SetAnimEyeButton(bool isDisplay)
        {
            if (isDisplay)
            {
                eyeIconImage.sprite =
                    AssetManager.FetchSpriteSync("MainSceneOperat", "Eye01");
                eyeNameImage.sprite =
                    AssetManager.FetchSpriteSync("MainSceneOperat", "icon_txt_kaig");
                eyeButtonAnimation2.DOPlayForward();
            }
            else
            {
                eyeIconImage.sprite =
                    AssetManager.FetchSpriteSync("MainSceneOperat", "Eye02");
                eyeNameImage.sprite =
                    AssetManager.FetchSpriteSync("MainSceneOperat", "icon_txt_moyu");
                eyeButtonAnimation2.DOPlayBackwards();
            }
        }

        #endregion

        /// <summary>
        /// Switches the secretary to the player's icon ship. It unloads the previous role's asset
        /// when there was one, hides the Live2D figure, shows the Spine holder, reloads the dialog
        /// lines and the Spine data, and sets the head icon from the skin or from the ship figure.
        /// </summary>
        public void ChangeDisplayRole()
        {
            int id = (int) UserManager.Instance.IconId;
            string skeletonPath = string.Empty;
            WarshipConfig wConfig = DataCenter.Instance.GetConfigData<WarshipConfig>(id);
            ShipFigureConfig figureConfig = DataCenter.Instance.GetConfigData<ShipFigureConfig>(wConfig.figureId);

            curRoleShip = controller.GetMaxFravorableWarShipByConfigId(id);

            // The previous role's asset path is index 1 of its SkillPathList when that role is the
            // Live2D ship and index 0 otherwise, and that path is unloaded.
            if (curRoleId > 0)
            {
                WarshipConfig wConfig2 = DataCenter.Instance.GetConfigData<WarshipConfig>(curRoleId);
                ShipFigureConfig figureConfig2 =
                    DataCenter.Instance.GetConfigData<ShipFigureConfig>(wConfig2.figureId);

                string oldAssetPath;
                if (live2DConfig.id != curRoleId)
                {
                    oldAssetPath = figureConfig2.SkillPathList[0];
                }
                else
                {
                    oldAssetPath = figureConfig2.SkillPathList[1];
                }

                AssetManager.Unload(oldAssetPath, false);
            }

            live2DObj.SetActive(false);
            skeleRender.transform.parent.gameObject.SetActive(true);

            // GetRoleDialogInfo returns the shared tempDialogList, so roleDialogList refers to
            // that list from now on.
            roleDialogList = GetRoleDialogInfo(id);
            
            curRoleId = id;
            // A skin takes priority, using its first Spine resource, or an empty path when it has
            // none. Without a skin, ships 90001 and 90002 use figure path index 1 and every other
            // ship uses index 0.
            if (UserManager.Instance.HeadSkinId != 0)
            {
                GirlSkinConfig config = DataCenter.Instance.GetConfigData<GirlSkinConfig>(UserManager.Instance.HeadSkinId);
                if (config.SpineResList.Count > 0)
                {
                    skeletonPath = config.SpineResList[0];
                }
            }
            else
            {
                if ((id == 90002)||(id == 90001))
                {
                    skeletonPath = figureConfig.SkillPathList[1];
                }
                else
                {
                    skeletonPath = figureConfig.SkillPathList[0];
                }
                
            }
            Debug.Log(skeletonPath);
            Util.ChangeSkillSpineAni(skeleRender, skeletonPath, figureConfig.mvpFigure);
            string icomPath;
            // The head icon follows the same rule: the ship figure's iconMax when there is no
            // skin, otherwise the skin's iconMax.
            if (UserManager.Instance.HeadSkinId == 0)
            {
                WarshipConfig shipConfig = DataCenter.Instance.GetConfigData<WarshipConfig>(id);
                ShipFigureConfig shipFigureConfig =
                    DataCenter.Instance.GetConfigData<ShipFigureConfig>(shipConfig.figureId);
                icomPath = shipFigureConfig.iconMax;
            }
            else
            {
                GirlSkinConfig config =
                    DataCenter.Instance.GetConfigData<GirlSkinConfig>(UserManager.Instance.HeadSkinId);
                icomPath = config.iconMax;
            }

            playerImg.sprite = AssetManager.LoadSpriteSync(icomPath);
        }

        /// <summary>
        /// Caches the resource-bar parent and the diamond text, and shows the diamond tooltip while
        /// the diamond panel is pressed.
        /// </summary>
        private void GetResourceObj()
        {
            resParent = GetUIObject("R_resource/Res").transform;

            diamondText = GetUIObject("R_resource/floor_Diamonds/Text_in").GetComponent<Text>();

            PointerEventTrigger.Get(GetUIObject("R_resource/floor_Diamonds")).onDown =
                CommonFunction.OnClickShowTips;
            PointerEventTrigger.Get(GetUIObject("R_resource/floor_Diamonds")).onUp = CommonFunction.OnClickCloseTips;
        }

        /// <summary>
        /// One queued unlock: its config, whether it is open, and the root transform under which
        /// its button paths are resolved.
        /// </summary>
        public class UnlockFragInfo
        {
            public UnlockEffectConfig config;
            public bool isOpen;
            public Transform root;
        }

        /// <summary>
        /// Clears and refills tempDialogList with every type-1 SecretaryConfig entry for shipId,
        /// taking the text from its SecretaryTextConfig and the speech id as the voice. The
        /// returned list is that same object, so each call replaces the results of the last one.
        /// </summary>
        public List<Dialog> GetRoleDialogInfo(int shipId)
        {
            #region Role

            tempDialogList.Clear();
            List<IConfig> t_List = DataCenter.Instance.GetConfigList<SecretaryConfig>();
            for (int j = 0; j < t_List.Count; j++)
            {
                SecretaryConfig item = t_List[j] as SecretaryConfig;
                if (item.type == 1)
                {
                    if (item.shipId == shipId)
                    {
                        SecretaryTextConfig c_text = DataCenter.Instance.GetConfigData<SecretaryTextConfig>(item.text);
                        dialog.content = c_text.text;
                        dialog.voice = item.speech;
                        tempDialogList.Add(dialog);
                    }
                }
            }

            #endregion

            return tempDialogList;
        }

        private List<Dialog> tempDialogList = new List<Dialog>();

        /// <summary>
        /// Runs only while the skeleton is on "idle". It plays one random affection action once, if
        /// the skeleton contains it, after resetting the pose and clearing the tracks, and
        /// registers SpinIdleAnim to return to idle when the action completes.
        /// </summary>
        public void SkinRandomAnim()
        {
            if (skeleRender.AnimationName != "idle")
            {
                return;
            }

            string actionName = controller.GetRandomFavorableAction(curRoleShip);
            if (skeleRender.AnimationName.CompareTo(actionName) == 0)
            {
                return;
            }

            if (skeleRender.state.Data.SkeletonData.FindAnimation(actionName) != null)
            {
                skeleRender.skeleton.SetToSetupPose();
                skeleRender.state.ClearTracks();
                skeleRender.state.SetAnimation(0, actionName, false);
                skeleRender.state.Complete += SpinIdleAnim;
            }
        }

        /// <summary>
        /// Puts the looping idle animation back after the action completes. Removing itself from
        /// Complete makes it a one-shot handler that SkinRandomAnim adds again for each action.
        /// </summary>
        public void SpinIdleAnim(TrackEntry trackEntry)
        {
            Debug.Log("SSSSSSSSS");
            skeleRender.skeleton.SetToSetupPose();
            skeleRender.state.ClearTracks();
            skeleRender.state.SetAnimation(0, "idle", true);
            skeleRender.state.Complete -= SpinIdleAnim;
        }

        /// <summary>
        /// Builds a new list of every type-2 SecretaryConfig line. Unlike role lines these are not
        /// filtered by ship, and the shipDialogList field is not changed.
        /// </summary>
        public List<Dialog> GetShipDialogInfo()
        {
            #region Ship

            Dialog shipDialog = new Dialog();
            List<Dialog> shipDialogList = new List<Dialog>();
            List<IConfig> t_List = DataCenter.Instance.GetConfigList<SecretaryConfig>();
            for (int j = 0; j < t_List.Count; j++)
            {
                SecretaryConfig item = t_List[j] as SecretaryConfig;
                if (item.type == 2)
                {
                    SecretaryTextConfig c_text = DataCenter.Instance.GetConfigData<SecretaryTextConfig>(item.text);
                    shipDialog.content = c_text.text;
                    shipDialog.voice = item.speech;
                    shipDialogList.Add(shipDialog);
                }
            }

            #endregion

            return shipDialogList;
        }

        /// <summary>
        /// Keeps running activities whose config exists and whose picture is not the literal text
        /// "null", then sorts them by ascending id. For example, ids 12, 3 and 7 end up in the
        /// order 3, 7, 12.
        /// </summary>
        private void GetTargetOpenActiveBoard()
        {
            displayActiveDataList.Clear();
            ActivityTypeConfig test = null;
            for (int i = 0; i < ActivityFramUIController.GetRunningList.Count; i++)
            {
                test = DataCenter.Instance.GetConfigData<ActivityTypeConfig>((int) ActivityFramUIController
                    .GetRunningList[i]
                    .activityId);
                if (test != null)
                {
                    if (test.picture != "null")
                    {
                        displayActiveDataList.Add(test);
                    }
                }
            }

            displayActiveDataList.Sort((left, right) =>
            {
                if (left.id > right.id)
                {
                    return 1;
                }
                else if (left.id == right.id)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            });
        }

        /// <summary>
        /// Rebuilds the banner list and loads one texture per entry synchronously in the same
        /// order, then starts the display. clickCount is kept as it is here.
        /// </summary>
        public void InitActiveContent()
        {
            GetTargetOpenActiveBoard();

            maxADCount = displayActiveDataList.Count;

            adImgList.Clear();
            for (int i = 0; i < maxADCount; i++)
            {
                Texture tex = AssetManager.LoadTextureSync(displayActiveDataList[i].picture);
                adImgList.Add(tex);
            }

            StartShowADIe();
        }

        /// <summary>
        /// A single banner is applied once and does not rotate. Two or more turn on auto display
        /// and start ShowMaskUI, and adIeState keeps a second coroutine from starting.
        /// </summary>
        private void StartShowADIe()
        {
            if (displayActiveDataList.Count > 0)
            {
                if (displayActiveDataList.Count == 1)
                {
                    SetAcitvityTexture();
                }
                else
                {
                    isAutoDisplay = true;
                    if (adIeState)
                    {
                        return;
                    }

                    adIeState = true;
                    adIenumerator = CoroutineManager.Instance.StartCoroutine(ShowMaskUI());
                }
            }
        }

        /// <summary>
        /// Stops the carousel coroutine if one is running and clears both the handle and the
        /// running flag. isAutoDisplay is left unchanged.
        /// </summary>
        private void CloseADIe()
        {
            if (adIenumerator != null)
            {
                CoroutineManager.Instance.StopCoroutine(adIenumerator);
                adIenumerator = null;
            }

            adIeState = false;
        }

        /// <summary>
        /// Advances to the next banner and wraps at maxADCount. With three banners the index goes
        /// 0, 1, 2, 0. Clearing isSame makes the next OnUpdate apply it.
        /// </summary>
        private void SetActiveImg()
        {
            clickCount++;
            if (clickCount >= maxADCount)
            {
                clickCount = 0;
            }

            isSame = false;
        }

        /// <summary>
        /// 返回当前活动时间
        /// </summary>
        /// <returns></returns>
        private string GetAcitivityDate()
        {
            // Formats the first date range of the current banner's activity as month/day pairs
            // joined by a dash, for example "03/01-03/15". It returns an empty string when the
            // index is out of range or the activity has no date items.
            string result = string.Empty;
            if (clickCount < maxADCount)
            {
                ActivityTypeConfig config = displayActiveDataList[clickCount];
                if (config != null && config.ActiveDataItemList.Count > 0)
                {
                    result += config.ActiveDataItemList[0].startTime.ToString("MM/dd");
                    result += "-";
                    result += config.ActiveDataItemList[0].endTime.ToString("MM/dd");
                }
            }

            return result;
        }

        /// <summary>
        /// 判定是否在时间范围内
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        private bool IsInActiveTime(ActiveDataItem time)
        {
            DateTime serverTime = TimeManager.Instance.ServerTime;
            int compareStart = DateTime.Compare(serverTime, time.startTime);
            int compareEnd = DateTime.Compare(serverTime, time.endTime);
            if (compareStart >= 0 && compareEnd <= 0)
            {
                return true;
            }

            return false;
        }

        private bool IsInWeekTime(TimeItem time)
        {
            DateTime serverTime = TimeManager.Instance.ServerTime;
            int week = (int) serverTime.DayOfWeek;
            int s = int.Parse(time.start);
            int e = int.Parse(time.end);
            if (s <= week && e >= week)
            {
                return true;
            }

            return false;
        }

        public void SetMailRedFlag(int num)
        {
            UDebug.Log("SetMailRedFlag:::" + num);
            // Any count above zero shows the mail badge. Zero or a negative count hides it. The
            // other count-based setters work the same way.
            bool showFlag = num <= 0 ? false : true;
            curRedFlagInfo.mail = showFlag;
            UpdateRedFlag();
        }

        public void SetTaskRedFlag(int num)
        {
            bool showFlag = num <= 0 ? false : true;
            curRedFlagInfo.task = showFlag;
            UpdateRedFlag();
        }

        public void SetFriendRedFlag(int num)
        {
            bool showFlag = num <= 0 ? false : true;
            curRedFlagInfo.friend = showFlag;
            UpdateRedFlag();
        }

        /// <summary>
        /// The boolean setters store their flag and then refresh every badge, not only their own.
        /// </summary>
        public void SetBuildRedFlag(bool show)
        {
            curRedFlagInfo.port = show;
            UpdateRedFlag();
        }

        public void SetBookRedFlag(bool show)
        {
            curRedFlagInfo.book = show;
            UpdateRedFlag();
        }

        public void SetActiveRedFlag(bool show)
        {
            curRedFlagInfo.active = show;
            UpdateRedFlag();
        }

        public void SetDockRedFlag(bool show)
        {
            curRedFlagInfo.dock = show;
            UpdateRedFlag();
        }

        public void SetResearchRedFlag(bool show)
        {
            curRedFlagInfo.research = show;
            UpdateRedFlag();
        }

        public void SetDormitoryRedFlag(bool show)
        {
            curRedFlagInfo.dormitory = show;
            UpdateRedFlag();
        }

        /// <summary>
        /// Copies curRedFlagInfo onto each badge that exists in btnChildObjDic. The port badge
        /// stays hidden while lock entry 6 reports locked, whatever its flag is. The mail button is
        /// also switched on at every refresh.
        /// </summary>
        private void UpdateRedFlag()
        {
            bool isOpen = controller.ShowLockTipInfo(openConfigList, 6, false);
            if (btnChildObjDic.ContainsKey(EnumCampBtnType.Mail))
            {
                btnChildObjDic[EnumCampBtnType.Mail].BtnObj.SetActive(true);
                btnChildObjDic[EnumCampBtnType.Mail].RedFlagObj.SetActive(curRedFlagInfo.mail);
            }

            if (btnChildObjDic.ContainsKey(EnumCampBtnType.Task))
            {
                btnChildObjDic[EnumCampBtnType.Task].RedFlagObj.SetActive(curRedFlagInfo.task);
            }

            if (btnChildObjDic.ContainsKey(EnumCampBtnType.Port))
            {
                if (isOpen)
                {
                    btnChildObjDic[EnumCampBtnType.Port].RedFlagObj.SetActive(false);
                }
                else
                {
                    btnChildObjDic[EnumCampBtnType.Port].RedFlagObj.SetActive(curRedFlagInfo.port);
                }
            }

            if (btnChildObjDic.ContainsKey(EnumCampBtnType.Book))
            {
                btnChildObjDic[EnumCampBtnType.Book].RedFlagObj.SetActive(curRedFlagInfo.book);
            }

            if (btnChildObjDic.ContainsKey(EnumCampBtnType.Friend))
            {
                btnChildObjDic[EnumCampBtnType.Friend].RedFlagObj.SetActive(curRedFlagInfo.friend);
            }

            if (btnChildObjDic.ContainsKey(EnumCampBtnType.Active))
            {
                btnChildObjDic[EnumCampBtnType.Active].RedFlagObj.SetActive(curRedFlagInfo.active);
            }

            if (btnChildObjDic.ContainsKey(EnumCampBtnType.Dock))
            {
                btnChildObjDic[EnumCampBtnType.Dock].RedFlagObj.SetActive(curRedFlagInfo.dock);
            }

            if (btnChildObjDic.ContainsKey(EnumCampBtnType.Research))
            {
                btnChildObjDic[EnumCampBtnType.Research].RedFlagObj.SetActive(curRedFlagInfo.research);
            }

            if (btnChildObjDic.ContainsKey(EnumCampBtnType.Dormitory))
            {
                btnChildObjDic[EnumCampBtnType.Dormitory].RedFlagObj.SetActive(curRedFlagInfo.dormitory);
            }
        }

        /// <summary>
        /// Unity's bool test on a component is false when the reference is unassigned or destroyed,
        /// so the diamond text is written only when the text exists.
        /// </summary>
        public void InitDiamondData()
        {
            if (diamondText)
            {
                TranslationConfig c_cion = DataCenter.Instance.GetConfigData<TranslationConfig>(78833);
                c_cion.SetText(diamondText, UserManager.Instance.GetAllDiamond());
            }
        }

        /// <summary>
        /// Registers the badge for each button kind. The mail badge sits under mail/Eye, unlike the
        /// others under their own button paths.
        /// </summary>
        private void GetBtnChildObj()
        {
            AddButtonChildObjToDic("Btn_down/Btn_task", EnumCampBtnType.Task);
            AddButtonChildObjToDic("Btn_down/Btn_port", EnumCampBtnType.Port);
            AddButtonChildObjToDic("mail/Eye", EnumCampBtnType.Mail);
            AddButtonChildObjToDic("Btn_down/Btn_sea", EnumCampBtnType.Dormitory);
            AddButtonChildObjToDic("Btn_down/Btn_handbook", EnumCampBtnType.Book);
            AddButtonChildObjToDic("Btn_down/Btn_friend", EnumCampBtnType.Friend);
            AddButtonChildObjToDic("active", EnumCampBtnType.Active);
            AddButtonChildObjToDic("Right_btn/03", EnumCampBtnType.Dock);
            AddButtonChildObjToDic("Right_btn/04", EnumCampBtnType.Research);
        }

        /// <summary>
        /// A button is registered only when its "tishi" badge child exists. Otherwise a warning is
        /// logged and the kind stays absent. The first registration for a kind wins.
        /// </summary>
        private void AddButtonChildObjToDic(string path, EnumCampBtnType flagType)
        {
            var btnObj = GetUIObject(path);
            GameObject redFlag = GetUIObject(path + "/tishi");

            if (redFlag == null)
            {
                UDebug.LogWarning("CampUI Path:" + path + " 没找到标记");
                return;
            }

            ButtonChildObjData data = new ButtonChildObjData(redFlag, btnObj);
            if (!btnChildObjDic.ContainsKey(flagType))
                btnChildObjDic.Add(flagType, data);
        }

        /// <summary>
        /// Binds every home-screen handler. The banner button takes drag-begin, drag-end and click,
        /// so a swipe advances the banner and the click that may follow it is ignored.
        /// </summary>
        private void RegisterBtn()
        {
            EventTriggerListener.Get(GetUIObject(headTranParent, "headBtn")).onClick = HeaPortraitClick;

            var diamondBtn = GetUIObject("R_resource/floor_Diamonds/Btn");
            
            
            EventTriggerListener.Get(diamondBtn).onDown = DiamondBtnDownClick;
            EventTriggerListener.Get(GetUIObject("Eye/Eye")).onClick = EyeBtnClick;
            EventTriggerListener.Get(GetUIObject("Role_ship")).onClick = RoleShipBtnClick;
            EventTriggerListener.Get(GetUIObject("Btn_shipInfo")).onClick = ShipInfoBtnClick;
            EventTriggerListener.Get(GetUIObject("Left_ad/Btn")).onBeginDrag = ADBtnStartDrag;
            EventTriggerListener.Get(GetUIObject("Left_ad/Btn")).onEndDrag = ADBtnDragClick;
            EventTriggerListener.Get(GetUIObject("Left_ad/Btn")).onClick = ADBtnClick;
            EventTriggerListener.Get(GetUIObject("rank/Eye")).onClick = RankBtnClick;
            EventTriggerListener.Get(GetUIObject("mail/Eye")).onClick = MailBtnClick;
            EventTriggerListener.Get(GetUIObject("quick/Eye")).onClick = QuickBtnClick;

            EventTriggerListener.Get(GetUIObject("Right_btn/01")).onClick = BattleBtnClick;
            EventTriggerListener.Get(GetUIObject("Right_btn/02")).onClick = FormationBtnClick;
            EventTriggerListener.Get(GetUIObject("Right_btn/03")).onClick = ProjectBayBtnClick;
            EventTriggerListener.Get(GetUIObject("Right_btn/04")).onClick = GraduateSchoolBtnClick;
            EventTriggerListener.Get(GetUIObject("Right_btn/05")).onClick = RepairBtnClick;
            EventTriggerListener.Get(GetUIObject("active")).onClick = ActivityBtnClick;

            EventTriggerListener.Get(GetUIObject("Chat")).onClick = ChatBtnClick;
            EventTriggerListener.Get(GetUIObject("Btn_down/Btn_task")).onClick = TaskBtnClick;
            EventTriggerListener.Get(GetUIObject("Btn_down/Btn_dock")).onClick = DockBtnClick;
            EventTriggerListener.Get(GetUIObject("Btn_down/Btn_port")).onClick = BuildBtnClick;
            EventTriggerListener.Get(GetUIObject("Btn_down/Btn_sea")).onClick = HomeBtnClick;
            EventTriggerListener.Get(GetUIObject("Btn_down/Btn_handbook")).onClick = HandBookBtnClick;
            EventTriggerListener.Get(GetUIObject("Btn_down/Btn_shop")).onClick = ShopBtnClick;
            EventTriggerListener.Get(GetUIObject("Btn_down/Btn_friend")).onClick = FriendBtnClick;
            EventTriggerListener.Get(GetUIObject("Btn_down/Btn_warehouse")).onClick = WarehouseBtnClick;

            EventTriggerListener.Get(GetUIObject("ShowUIeBtn")).onClick = ShowUIBtnClick;
            EventTriggerListener.Get(GetUIObject("Role/Btn")).onClick = ShowSpinDialog;
        }

        /// <summary>
        /// Hides the role, the UI and the eye button and removes the touch effect before the
        /// screenshot. The captured texture becomes the personal-info screen's background before
        /// that screen opens.
        /// </summary>
        private void HeaPortraitClick(PointerEventData eventData)
        {
            SetDisplayRole(false);
            SetDisplayUI(false);
            SetDisplayEyeButton(false);
            InputManager.Instance.HideCurrentTouchEffect();
            ScreenShotUtil.CaptureScreenShot((tex => {
                UIBase<PersonalInfoUI>.Instance.BbImg = tex;
                UIManager.Instance.Forward(UIBase<PersonalInfoUI>.Instance);
            }));
        }

        private void SalesBtnClick(PointerEventData eventData)
        {
        }

        /// <summary>
        /// Opens the shop on tab 1 when the diamond button is pressed down, without waiting for
        /// release.
        /// </summary>
        private void DiamondBtnDownClick(PointerEventData eventData)
        {
            UIManager.Instance.Forward(UIBase<ShopUI>.Instance);
            UIBase<ShopUI>.Instance.EnterUI(1);
        }

        /// <summary>
        /// Toggles the 3D port scene according to the dormitory interaction state. Ship mode does
        /// nothing.
        /// </summary>
        private void EyeBtnClick(PointerEventData eventData)
        {
            switch (DormitoryController.DormInter)
            {
                case EDormInter.None:
                    SendEvent(EnumEventType.ShowCampScene);
                    break;
                case EDormInter.Scene:
                    SendEvent(EnumEventType.HideCampScene);
                    break;
                case EDormInter.Ship:
                    
                    break;
            }
        }

        private void RoleShipBtnClick(PointerEventData eventData)
        {
        }

        private void ShipInfoBtnClick(PointerEventData eventData)
        {
        }

        /// <summary>
        /// Hides this screen before opening the activity frame on tab 1.
        /// </summary>
        private void ActivityBtnClick(PointerEventData data)
        {
            SetVisible(false, 0);
            UIBase<ActivityFramUI>.Instance.EnterActivityFramUI(1);
        }

        private void ADBtnStartDrag(PointerEventData data)
        {
            isDraging = true;
        }

        /// <summary>
        /// Ending a swipe advances the banner by one and starts the 0.2-second lock on banner
        /// clicks.
        /// </summary>
        private void ADBtnDragClick(PointerEventData eventData)
        {
            isManualPlay = true;
            lastManulTime = Time.time;
            SetActiveImg();
            isDraging = false;
        }

        /// <summary>
        /// Ignores the click during a drag or the lock after a swipe, and when the index is past
        /// the banner list. Otherwise it opens the activity of the banner shown now.
        /// </summary>
        private void ADBtnClick(PointerEventData eventData)
        {
            if (isManualPlay || isDraging)
            {
                return;
            }

            if (clickCount >= displayActiveDataList.Count)
            {
                return;
            }

            ActivityTypeConfig config = displayActiveDataList[clickCount];
            SwitchActivityUI(config);
        }

        /// <summary>
        /// Opens the screen named by the activity's first panel entry. For a campaign chapter,
        /// TabNum 305 opens chapter 3 at stage 305 through integer division by 100. The Advertise
        /// analytics event is sent only when the method gets past the empty-list and locked-dock
        /// returns.
        /// </summary>
        private void SwitchActivityUI(ActivityTypeConfig config)
        {
            List<UIPanelItem> list = config.UIPanelItemList;

            if (list.Count == 0)
            {
                return;
            }
            Debug.LogError("id="+config.id);
            UIPanelItem item = list[0];
            switch (item.UIName)
            {
                case "ActivityFramUI":
                    UIBase<ActivityFramUI>.Instance.EnterActivityFramUI(item.TabNum);
                    break;
                case "ShopUI":
                    UIManager.Instance.Forward(UIBase<ShopUI>.Instance);
                    UIBase<ShopUI>.Instance.EnterUI(item.TabNum);
                    break;
                case "CampaignChapterUI":
                    UIBase<LevelChapterUI>.Instance.OpenUI(EnumChapterSetType.Campaign, item.TabNum / 100, item.TabNum);
                    break;
                case "DockUI":
                    // A locked dock returns here, which also skips the analytics event at the end.
                    bool isOpen = controller.ShowLockTipInfo(openConfigList, 5);
                    if (isOpen)
                    {
                        return;
                    }
                    else
                    {
                        UIBase<DockUI>.Instance.EnterUI(item.TabNum);
                        UIManager.Instance.Forward(UIBase<DockUI>.Instance);
                    }

                    break;
                default:
                    UDebug.LogWarning("ad click can not find");
                    break;
            }
            AnalyseManager.OnEvent("Advertise");  // 广告点击
        }

        /// <summary>
        /// Plays the sortie voice, hides the home UI and the role, and opens the sortie screen as
        /// an overlay.
        /// </summary>
        private void BattleBtnClick(PointerEventData eventData)
        {
            NewVersionVoiceInfo info =
                NewVersionVoiceInfo.Instance.GetNewVersionVoiceInfo(EnumUIVoice.StageGoBattleVoice);
            SendEvent(EnumEventType.NewVersionVoice, info);

            SetDisplayUI(false);
            SetDisplayRole(false);

            UIManager.Instance.Overlay(UIBase<SallyUI>.Instance);
        }

        public void FormationBtnClick(PointerEventData eventData)
        {
            // Lock entry 10 guards the formation screen. When it reports locked, the lock tip is
            // left to the controller and nothing opens.
            bool isOpen = controller.ShowLockTipInfo(openConfigList, 10);
            if (isOpen)
            {
                return;
            }

            UIBase<FormationTeamUI>.Instance.CampOpenUI();
        }

        private void ProjectBayBtnClick(PointerEventData data)
        {
            // Lock entry 5 guards the dock. CurBtnIndex is set to 1 before the dock screen opens,
            // so the dock starts on that index.
            bool isOpen = controller.ShowLockTipInfo(openConfigList, 5);
            if (isOpen)
            {
                return;
            }

            UIBase<DockUI>.Instance.CurBtnIndex = 1;
            NewVersionVoiceInfo info =
                NewVersionVoiceInfo.Instance.GetNewVersionVoiceInfo(EnumUIVoice.ResearchDoorsClickBtnVoice);
            SendEvent(EnumEventType.NewVersionVoice, info);
            UIManager.Instance.Forward(UIBase<DockUI>.Instance);
        }

        private void GraduateSchoolBtnClick(PointerEventData eventData)
        {
            // Lock entry 1 guards the weapon refit screen.
            bool isOpen = controller.ShowLockTipInfo(openConfigList, 1);
            if (isOpen)
            {
                return;
            }

            UIManager.Instance.Forward(UIBase<WeaponReformUI>.Instance);
        }

        private void RepairBtnClick(PointerEventData data)
        {
            UIManager.Instance.Forward(UIBase<DockRepairUI>.Instance);
        }

        private void BuildBtnClick(PointerEventData eventData)
        {
            //显示锁定提示
            bool isOpen = controller.ShowLockTipInfo(openConfigList, 6);
            if (isOpen)
            {
                return;
            }

            GotoPort();
        }

        /// <summary>
        /// Refuses while the attack countdown is running. Otherwise it loads the port scene
        /// asynchronously behind the loading scene and resets the camp camera position.
        /// </summary>
        private void GotoPort()
        {
            if (remainAttackTime > 0)
            {
                return;
            }

            GameSceneManager.Instance.LoadSceneAsync(GameSceneManager.BuildingPortScene, false, null, "LoadingScene");
            Debug.Log("进入BuildingPortScene");
            CameraController.Instance.ResetCampCameraPos();
        }

        /// <summary>
        /// Same sequence as the head button: hide everything, capture the screen, and hand the
        /// texture to the chat screen as its background before opening it.
        /// </summary>
        private void ChatBtnClick(PointerEventData eventData)
        {
            SetDisplayRole(false);
            SetDisplayEyeButton(false);
            SetDisplayUI(false);
            InputManager.Instance.HideCurrentTouchEffect();
            ScreenShotUtil.CaptureScreenShot((tex => {
                UIBase<ChatUI>.Instance.BbImg = tex;
                UIManager.Instance.Forward(UIBase<ChatUI>.Instance);
            }));
        }

        private void TaskBtnClick(PointerEventData eventData)
        {
            OldVersionVoiceInfo info =
                OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Switch", "Ingame_Ship");
            SendEvent(EnumEventType.OldVersionVoice, info);

            UIManager.Instance.Forward(UIBase<TaskUI>.Instance);
        }

        private void MailBtnClick(PointerEventData eventData)
        {
            UIManager.Instance.Forward(UIBase<MailUI>.Instance);
        }

        private void QuickBtnClick(PointerEventData eventData)
        {
            UIManager.Instance.Forward(UIBase<QuickEnterUI>.Instance);
        }

        private void HomeBtnClick(PointerEventData eventData)
        {
            controller.EnterDormitoryScene();
        }

        private void RankBtnClick(PointerEventData eventData)
        {
            UIManager.Instance.Forward(UIBase<RankingUI>.Instance);
        }

        private void FriendBtnClick(PointerEventData eventData)
        {
            UIManager.Instance.Forward(UIBase<FriendUI>.Instance);
        }

        private void WarehouseBtnClick(PointerEventData eventData)
        {
            UIManager.Instance.Forward(UIBase<ResWareHouseUI>.Instance);

            AnalyseManager.OnEvent("Warehouse");  // 仓库打开
        }

        private void HandBookBtnClick(PointerEventData eventData)
        {
            // The controller decides how the handbook opens. OpenHandBook below forwards to the
            // handbook screen for callers outside this class.
            controller.SwitchToHandBookUI();
        }

        public void OpenHandBook()
        {
            UIManager.Instance.Forward(UIBase<IllustratedHandbookFrameUI>.Instance);
        }

        private void ShowUIBtnClick(PointerEventData eventData)
        {
            SetDisplayUI(true);
        }

        private float oldTime = 0;

        /// <summary>
        /// Speaks one random line from roleDialogList. It is blocked until OnUpdate re-enables
        /// clicks once the previous line's duration has passed. Random.Range with integers excludes
        /// the upper bound, so the index always lies inside the list. The bubble stays for the
        /// voice's configured time, or 6 seconds when that config is missing, and the line's voice
        /// is sent as an event.
        /// </summary>
        private void ShowSpinDialog(PointerEventData data)
        {
            if (!canClickDialog)
            {
                return;
            }

            if (roleDialogList.Count == 0)
            {
                return;
            }

            // A random affection action is attempted on every accepted click, and it runs only
            // when the skeleton is idle.
            SkinRandomAnim();
            canClickDialog = false;
            int i = Random.Range(0, roleDialogList.Count);
            if (roleDialogList.Count > i)
            {
                dialogObj.SetActive(true);
                TranslationConfig c_text = DataCenter.Instance.GetConfigData<TranslationConfig>(78984);
                c_text.SetText(dialogText, roleDialogList[i].content);
                BattleLinesConfig mLInesConfig= DataCenter.Instance.GetConfigData<BattleLinesConfig>(roleDialogList[i].voice);
                if (mLInesConfig==null)
                {
                    dialogIntervalTime = 6f;
                }
                else
                {
                    dialogIntervalTime = mLInesConfig.time;
                }
                linesInfo = LineVoiceInfo.Instance.GetLineVoiceInfo(roleDialogList[i].voice, dialogObj);
                SendEvent(EnumEventType.PlayVoiceLines, linesInfo);
                lastClickDialogTime = Time.time;
            }
        }

        private void ShowshipDialogList(PointerEventData data)
        {
            dialogObj.SetActive(true);

            int i = Random.Range(0, shipDialogList.Count);

            TranslationConfig c_text = DataCenter.Instance.GetConfigData<TranslationConfig>(78984);
            c_text.SetText(dialogText, shipDialogList[i].content);
            LineVoiceInfo linesInfo = LineVoiceInfo.Instance.GetLineVoiceInfo(shipDialogList[i].voice, dialogObj);
            SendEvent(EnumEventType.PlayVoiceLines, linesInfo);
        }

        /// <summary>
        /// Plays the switch sound, hides this screen and opens the shop on tab 1 as an overlay. The
        /// diamond button instead forwards to the shop.
        /// </summary>
        private void ShopBtnClick(PointerEventData eventData)
        {
            OldVersionVoiceInfo info =
                OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Switch", "Ingame_Ship");
            SendEvent(EnumEventType.OldVersionVoice, info);
            SetVisible(false, 0);
            UIManager.Instance.Overlay(UIBase<ShopUI>.Instance);
            UIBase<ShopUI>.Instance.EnterUI(1);
        }

        private void StretchBtnClick(PointerEventData data)
        {
        }

        private void DockBtnClick(PointerEventData eventData)
        {
            OldVersionVoiceInfo info =
                OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Switch", "Ingame_Ship");
            SendEvent(EnumEventType.OldVersionVoice, info);
            UIManager.Instance.Forward(UIBase<WarehouseUI>.Instance);
        }

        /// <summary>
        /// Level-type configs (claimType 1) unlock when the player's level reaches the parsed
        /// claimLevel. Progress-type configs (claimType 2) unlock when the stage rate times 100
        /// reaches the config rate, so a rate of 0.75 passes a threshold of 60. Both also need the
        /// unlock clip not to have played yet. Every other claimType returns false, and int.Parse
        /// throws on a non-numeric level.
        /// </summary>
        private static bool CheckIsUnlock(UnlockEffectConfig config)
        {
            string key = UserManager.Instance.NickName + "UnLockEffect" + config.id;
            if (config.claimType == 1) //等级
            {
                if (UserManager.Instance.PlayerLevel >= int.Parse(config.claimLevel) &&
                    !UserManager.Instance.IsFunctionClipPlay(config.id))
                {
                    return true;
                }
            }
            else if (config.claimType == 2) //关卡进度
            {
                float tempValue = UserManager.Instance.GetLevelRate(config.LevelRate.id);
                if (tempValue * 100 >= config.LevelRate.rate && !UserManager.Instance.IsFunctionClipPlay(config.id))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Scans every UnlockEffectConfig and returns true at the first one whose unlock is
        /// pending. The war-zone reward check uses it to wait for the unlock popups.
        /// </summary>
        public static bool CheckIsHaveUnlockFun()
        {
            List<IConfig> t_List = DataCenter.Instance.GetConfigList<UnlockEffectConfig>();
            for (int j = 0; j < t_List.Count; j++)
            {
                UnlockEffectConfig item = t_List[j] as UnlockEffectConfig;
                bool isOpen = CheckIsUnlock(item);
                if (isOpen)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Shows the next queued unlock. The next one is dequeued only from that popup's callback,
        /// so an item that shows no popup ends the walk. With an empty queue and the unlock flag
        /// set, the completion message is scheduled.
        /// </summary>
        private void CirculationUnlockFragList()
        {
            if (unlockFragList.Count > 0)
            {
                UnlockFragInfo info = unlockFragList.Dequeue();
                PlayUnlockAnimation(info.isOpen, info.root, info.config);
            }
            else
            {
                if (Allfun.isUnlockAni)
                {
                    jiesuoCoroutine = CoroutineManager.Instance.StartCoroutine(DelaySendMessage());
                }
            }
        }

        private Coroutine openFunIenumerator;

        /// <summary>
        /// After 0.1 s it clears the shared unlock flag and announces that all unlocks have
        /// finished.
        /// </summary>
        private IEnumerator DelaySendMessage()
        {
            yield return StaticCoroutine.WaitForSecond(0.1f);
            Allfun.isUnlockAni = false;
            Debug.Log("DelaySendMessage");
            SendEvent(EnumEventType.unLockComplete);
        }

        /// <summary>
        /// Marks an unlock animation as running and opens the popup only when the clip has not
        /// played and the popup is not already loaded. The callback updates the buttons, records
        /// the clip as played both locally and through the controller, so CheckIsUnlock now rejects
        /// it, then continues the queue and rechecks war-zone rewards.
        /// </summary>
        private void PlayUnlockAnimation(bool isOpen, Transform root,
            UnlockEffectConfig config)
        {
            if (isOpen)
            {
                Allfun.isUnlockAni = true;
                string key = UserManager.Instance.NickName + "UnLockEffect" + config.id;
                if (!UserManager.Instance.IsFunctionClipPlay(config.id))
                {
                    if (!UIBase<ShowFunctionToUnlockUI>.Instance.IsLoad)
                    {
                        UIManager.Instance.Overlay(UIBase<ShowFunctionToUnlockUI>.Instance);
                        UIBase<ShowFunctionToUnlockUI>.Instance.ShowUI(key, config,
                            delegate()
                            {
                                FuncitonToUnlockCallBack(config, root);
                                UserManager.Instance.SetFunctionClipPlay(config.id);
                                controller.SetFunctionClipPlay(config.id);
                                CirculationUnlockFragList();
                                GetWarZoneTaskReward();
                            });
                    }
                }
            }
        }

        /// <summary>
        /// For each button listed by the config, it looks up the tip, the effect and the button
        /// under root and starts a DelayAnimEffect for each. openFunIenumerator keeps only the last
        /// coroutine started.
        /// </summary>
        private void FuncitonToUnlockCallBack(UnlockEffectConfig config, Transform root)
        {
            if (config.InfoList != null)
            {
                for (int i = 0; i < config.InfoList.Count; i++)
                {
                    Transform tipObj = root.Find(config.InfoList[i].BtnPath + "/tip");
                    Transform effectObj = root.Find(config.InfoList[i].BtnPath + "/tx_yanjiusuo_jiesuo_01");
                    Transform tempBtnObj = root.Find(config.InfoList[i].BtnPath);
                    openFunIenumerator =
                        CoroutineManager.Instance.StartCoroutine(DelayAnimEffect(effectObj, tipObj, tempBtnObj));
                }
            }
        }

        /// <summary>
        /// Hides the tip and shows the unlock effect at once, then after one second has the
        /// controller change the button image's lock look. Any part that was not found is skipped.
        /// </summary>
        private IEnumerator DelayAnimEffect(Transform effectObj, Transform tipObj, Transform imageTrans)
        {
            if (tipObj != null)
            {
                tipObj.gameObject.SetActive(false);
            }

            if (effectObj != null)
            {
                effectObj.gameObject.SetActive(true);
            }

            yield return StaticCoroutine.WaitForSecond(1f);
            if (imageTrans)
            {
                Image image = imageTrans.GetComponent<Image>();
                controller.ChangeBtnLockState(image);
            }
        }

        /// <summary>
        /// Messages from one fixed nickname are ignored and not cached. Any other message becomes
        /// the cached last message. Type 250 uses the ship row: the text is parsed as a warship id,
        /// the ship name is yellow at 5 stars, red at 6 and white otherwise, and the ship's type
        /// and name are filled in. Every other type shows nickname and text on the general row,
        /// with the bar background visible.
        /// </summary>
        public void SetChatContent(MessageData messageData)
        {
            if (messageData.nickname == "sample_tester999")
            {
                return;
            }

            UserManager.Instance.GetMessageData = messageData;
            GameObject channelCountry = GetUIObject("ChaLine/channel");
            GameObject channelShip = GetUIObject("ChaLine/channel2");


            if (messageData.type == 250)
            {
                GetUIObject("ChaLine/channel").transform.parent.GetComponent<Image>().enabled = false;
                channelCountry.SetActive(false);
                channelShip.SetActive(true);
                Text playerNameText = GetUIObject(channelShip.transform, "text_playerName").GetComponent<Text>();
                Text shipText = GetUIObject(channelShip.transform, "text_ship").GetComponent<Text>();
                Text shipTypeText = GetUIObject(channelShip.transform, "text_type").GetComponent<Text>();
                // The message text must be a numeric warship id, or int.Parse throws.
                WarshipConfig config = DataCenter.Instance.GetConfigData<WarshipConfig>(int.Parse(messageData.message));
                if (config.star == 5)
                {
                    shipText.color = Color.yellow;
                }
                else if (config.star == 6)
                {
                    shipText.color = Color.red;
                }
                else
                {
                    shipText.color = Color.white;
                }

                TranslationConfig c_shipName = DataCenter.Instance.GetConfigData<TranslationConfig>(74634);
                c_shipName.SetText(shipTypeText, GetShipTypeText(config.type));
                TranslationConfig c_playName = DataCenter.Instance.GetConfigData<TranslationConfig>(74636);
                c_playName.SetText(playerNameText, messageData.nickname);
                TranslationConfig c_shipN = DataCenter.Instance.GetConfigData<TranslationConfig>(74638);
                TranslationConfig c_text = DataCenter.Instance.GetConfigData<TranslationConfig>(config.figureId);
                c_shipN.SetText(shipText, c_text.text);
            }
            else
            {
                GetUIObject("ChaLine/channel").transform.parent.GetComponent<Image>().enabled = true;
                channelCountry.SetActive(true);
                channelShip.SetActive(false);
                Text contentText = GetUIObject(channelCountry.transform, "content").GetComponent<Text>();
                TranslationConfig c_text = DataCenter.Instance.GetConfigData<TranslationConfig>(78834);
                c_text.SetText(contentText, messageData.nickname, messageData.message);
            }
        }

        /// <summary>
        /// Uses the translation id 74150 plus the ship type, so type 3 reads entry 74153. It
        /// returns an empty string when that entry is missing.
        /// </summary>
        private string GetShipTypeText(int type)
        {
            TranslationConfig c_text = DataCenter.Instance.GetConfigData<TranslationConfig>(74150 + type);
            if (c_text != null)
            {
                return c_text.text;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Shows the quick-entry badge exactly when QuickEnterUI reports tips to show.
        /// </summary>
        private void UpdateQuickEnterTips()
        {
            GameObject showTipObj = GetUIObject("quick/Eye/tishi");
            if (UIBase<QuickEnterUI>.Instance.IsShowTips())
            {
                showTipObj.SetActive(true);
            }
            else
            {
                showTipObj.SetActive(false);
            }
        }

        /// <summary>
        /// Forwards to the global EventCenter. The payload defaults to null for events that carry
        /// no data.
        /// </summary>
        private void SendEvent(EnumEventType type, object data = null)
        {
            EventCenter.Instance.SendEvent(type, data);
        }
    }
}
