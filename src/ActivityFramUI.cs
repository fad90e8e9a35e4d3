/*
 * Runs the activity window: a scrollable column of tabs, one for each running activity whose type
 * config has uiDisplay set to 1, beside a content area that shows the selected activity's page.
 * Opening goes through EnterActivityFramUI, which pushes the window, rebuilds the tabs from the
 * controller's running list and then selects a tab. ChangeBtn animates the tab change, closes the
 * old page and opens the new one, refreshes the red dots and only then records the new selection.
 * Pages move between a hidden pool node and the visible grid through delegates held by the nested
 * ActivityUIObj. Showing the window plays its music and turns off multi-touch, and hiding it
 * restores the old multi-touch setting.
 */
using Game.Event;
using System.Collections.Generic;
using Game.UI;
using DG.Tweening;
using Game.Config;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

public class ActivityFramUI : UIBase<ActivityFramUI>
{
    private ActivityFramUIController controller;
    private Image CloseBtn;

    private MusicConfig mConfig;

    private DOTweenAnimation BtnGroups;
    private ScrollRect BtnGroupsRect;

    private Transform poolContent;
    private Transform viewContent;

    /// <summary>
    /// Holds Input.multiTouchEnabled as it was before the window was shown, so OnDisVisibleSet can
    /// put it back.
    /// </summary>
    private bool _isMultiTouchEnabled;

    /// <summary>
    /// Set while a tab is being dragged, so a click that arrives during the drag scrolls the column
    /// without switching tabs.
    /// </summary>
    private bool _activityBtnDrop;

    /// <summary>
    /// -1 means no tab is selected. OnUnLoad resets it to -1 so the first ChangeBtn after a reload
    /// is not dropped as a repeat.
    /// </summary>
    private int curBtnId = -1;


    private GameObject RightButton, LeftButton;
    private RectTransform viewPointTransform;
    private RectTransform contentPointTransform;

    private ScrollRect scrollRect;
    /// <summary>
    /// False while a visible tab's selection animation is running. ChangeBtn, SetBtnState and
    /// BackButton return early until the tab's completion callback sets it true again.
    /// </summary>
    private bool isCanClick = true;


    private GameObject activityTabPrefab;
    private Transform tabParent;
    /// <summary>
    /// Tab wrappers are kept and rebound with new ids on each refresh. Extra ones are hidden, and
    /// new ones are created only when more activities are running than there are wrappers.
    /// </summary>
    private List<ActivityTabBtn> tabBtnObjList = new List<ActivityTabBtn>();
    

    public override string ComponentName
    {
        get
        {
            return "ActivityFramUI";
        }
    }

    public override EnumUIType ComponentType
    {
        get
        {
            return EnumUIType.Camp;
        }
    }

    protected override string ComponentPath
    {
        get
        {
            return "ActivityFramUI";
        }
    }

    public override void SetController(Controller c)
    {
        controller = c as ActivityFramUIController;
    }

    protected override void OnLoad()
    {
        Debug.Log("<color=#FF4400>加载</color>ActivityFramUI");
        activityTabPrefab = GetUIObject("ActivityTabPrefab");
        tabParent = GetUIObject("BtnGroups/DisplayArea/Tab").transform;
        CloseBtn = GetUIObject("Title_noclose/CloseBtn").GetComponent<Image>();

        EventTriggerListener.Get(CloseBtn.gameObject).onClick = BackButton;
        BtnGroups = GetUIObject("BtnGroups").GetComponent<DOTweenAnimation>();
        BtnGroupsRect = BtnGroups.GetComponent<ScrollRect>();

        poolContent = GetUIObject("Content").transform;
        viewContent = GetUIObject("LimitNode/Scroll View/Viewport/ContentGrid").transform;
       
        
        RightButton = GetUIObject("LimitNode/Scroll View/RightButton");
        LeftButton = GetUIObject("LimitNode/Scroll View/LeftButton");
        scrollRect = GetUIObject("LimitNode/Scroll View").GetComponent<ScrollRect>();


        viewPointTransform = GetUIObject("LimitNode/Scroll View/Viewport").GetComponent<RectTransform>();
        contentPointTransform = GetUIObject("LimitNode/Scroll View/Viewport/ContentGrid").GetComponent<RectTransform>();
        EventTriggerListener.Get(RightButton).onClick = RightBtnClick;
        EventTriggerListener.Get(LeftButton).onClick = LeftBtnClick;
    }

    /// <summary>
    /// Unloads every tab's page before the list is cleared, because once the list is cleared the
    /// pages can no longer be reached from here.
    /// </summary>
    protected override void OnUnLoad()
    {
        Debug.Log("<color=#FF4400>卸载</color>ActivityFramUI");
        AccessoriesTipsUI.Instance.UnLoad();


        for (int i = 0; i < tabBtnObjList.Count; i++)
        {
            tabBtnObjList[i].activityUIObj.Unload();
        }
        tabBtnObjList.Clear();

        CurBtnId = -1;

        BtnGroups = null;
        poolContent = null;
        viewContent = null;
        CloseBtn = null;
        RightButton = null;
        LeftButton = null;
        scrollRect = null;
        viewPointTransform = null;
        contentPointTransform = null;
    }

    protected override void OnVisible()
    {
        Debug.Log("<color=#FF4400>打开</color>ActivityFramUI");
        // The music config is read once and cached for later showings.
        if (mConfig == null)
        {
            mConfig = Singleton<DataCenter>.Instance.GetConfigData<MusicConfig>(1002);
        }
        MusicInfo musicInfo = MusicInfo.Instance.GetMusicInfo(mConfig.name,true);
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.PlayBGM, musicInfo);


        OnVisibalGet();

        Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.SignSuccessfull,OnSiginSuccessful);
        
        // Red dots are recomputed on every showing, since rewards may have become drawable while
        // the window was hidden.
        RefreshRedPot();
        //重新进入刷新活动图标
        if (CurBtnId != -1 )
        {
            if (controller.RefreshActivity != null)
            {
                controller.RefreshActivity();
            }
        }
    }

    private void OnVisibalGet()
    {
        _isMultiTouchEnabled = Input.multiTouchEnabled;
        Input.multiTouchEnabled = false;
    }

    protected override void OnDisVisible()
    {
        Debug.Log("<color=#FF4400>关闭</color>ActivityFramUI");
        isCanClick = true;
        OnDisVisibleSet();
        Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.SignSuccessfull, OnSiginSuccessful);
    }

    private void OnDisVisibleSet()
    {
        Input.multiTouchEnabled = _isMultiTouchEnabled;
    }
    public int CurBtnId
    {
        get { return curBtnId; }
        set
        {
            curBtnId = value;
        }
    }

    /// <summary>
    /// Selects activity id 0. If no tab is bound to id 0, ChangeBtn finds no tab and does nothing.
    /// </summary>
    private void OnSiginSuccessful(GameEvent obj)
    {
        ChangeBtn(0);
    }
    /// <summary>
    /// 刷新左边tab按钮
    /// </summary>
    private void RefreshActivityTab()
    {
        // Ids are sorted so the tabs always appear in ascending id order. For example, running ids
        // 9, 2 and 5 with only 2 and 5 displayable give tabs 2 and 5 in that order.
        List<int> typeId = new List<int>();
        //循环检查正在运行的活动
        for (int i = 0; i < controller.RunningList.Count; i++)
        {
            ActivityTypeConfig _typeConfig = Singleton<DataCenter>.Instance.GetConfigData<ActivityTypeConfig>((int)controller.RunningList[i].activityId);
            //显示的活动
            if (_typeConfig != null && _typeConfig.uiDisplay == 1)
            {
                typeId.Add(Convert.ToInt32(controller.RunningList[i].activityId));
            }
        }

        //判断活动大小
        typeId.Sort();
        //排序后重置curBtnId (第一归零、旧活动消失)
        if (typeId.IndexOf(curBtnId) == -1 && typeId.Count > 0)
        {
            ChangeBtn(typeId[0]);
        }

        // With fewer ids than wrappers, the first ones are rebound and the rest are hidden. For
        // example, 2 ids and 4 wrappers leaves wrappers 2 and 3 hidden.
        if (typeId.Count <= tabBtnObjList.Count)
        {
            for (int i = 0; i < tabBtnObjList.Count; i++)
            {
                if (i < typeId.Count)
                {
                    tabBtnObjList[i].SetActivityTab(typeId[i]);
                    tabBtnObjList[i].SetActive(true);
                }
                else
                {
                    tabBtnObjList[i].SetActive(false);
                }
            }
        }
        else
        {
            // With more ids than wrappers, the existing wrappers are rebound and a new prefab
            // instance is made for each extra id. Drag and click handlers are wired only once,
            // when a wrapper is created.
            for (int i = 0; i < typeId.Count; i++)
            {
                if (i < tabBtnObjList.Count)
                {
                    tabBtnObjList[i].SetActivityTab(typeId[i]);
                    tabBtnObjList[i].SetActive(true);
                }
                else
                {
                    GameObject tabObj = GameObject.Instantiate(activityTabPrefab, tabParent);
                    tabObj.SetActive(true);
                    ActivityTabBtn tabBtn = new ActivityTabBtn(tabObj.transform, viewContent, poolContent);
                    tabBtn.SetActivityTab(typeId[i]);
                    tabBtn.SetActive(true);
                    tabBtn.SetButtonClickAction(BtnOnBeginDrag, BtnOnDrag, BtnOnEndDrag, BtnGroupsClick);
                    tabBtnObjList.Add(tabBtn);
                }

            }
        }
    }

    public void BtnGroupsClick(int activityId)
    {
        if (_activityBtnDrop)
        {
            return;
        }
        ChangeBtn(activityId);
    }

    /// <summary>
    /// The tab buttons catch pointer events. Passing the drag events on to the column's ScrollRect
    /// lets a drag that starts on a tab still scroll the column.
    /// </summary>
    public void BtnOnBeginDrag(PointerEventData data)
    {
        if (BtnGroupsRect == null)
            return;
        BtnGroupsRect.OnBeginDrag(data);
    }

    public void BtnOnDrag(PointerEventData data)
    {
        _activityBtnDrop = true;
        if (BtnGroupsRect == null)
            return;
        BtnGroupsRect.OnDrag(data);
    }

    public void BtnOnEndDrag(PointerEventData data)
    {
        _activityBtnDrop = false;
        if (BtnGroupsRect == null)
            return;
        BtnGroupsRect.OnEndDrag(data);
    }

    public void ChangeBtn(int nextBtnId)
    {
        // Three guards come first: the same id as now, an id with no bound tab, and an animation
        // still running. Each one returns before any sound or state change.
        if (CurBtnId == nextBtnId)
            return;
        if (getActivityTabBuyId(nextBtnId) == null)
        {
            return;
        }

        if (!isCanClick)
            return;

        OldVersionVoiceInfo info = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Switch", "Ingame_Ship");
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.OldVersionVoice, info);

        // SetBtnState and ChangeUI both read CurBtnId as the previous selection, so CurBtnId must
        // be updated last. SetBtnState may clear isCanClick, but ChangeUI still runs because the
        // guard has already passed.
        SetBtnState(nextBtnId);

        ChangeUI( nextBtnId);
        RefreshRedPot();
        CurBtnId = nextBtnId;
    }

    /// <summary>
    /// Returns the first wrapper whose bound activityId matches the given id, including hidden
    /// wrappers, or null if none matches.
    /// </summary>
    private ActivityTabBtn getActivityTabBuyId(int id)
    {
        for (int i = 0; i < tabBtnObjList.Count; i++)
        {
            if (tabBtnObjList[i].activityId == id)
            {
                return tabBtnObjList[i];
            }
        }
        return null;
    }
    /// <summary>
    /// Before returning to CampUI, sends ActiveFlag with the controller's notice result so the camp
    /// screen can update its indicator, and resets the sign-in close flag.
    /// </summary>
    public void BackButton(PointerEventData data)
    {
        if (!isCanClick)
            return;

        //回调给campui 如果当前显示了提示
        bool result = ActivityFramUIController.ActivityNotice();
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.ActiveFlag, result);
        SignInUIController.IsClickCloseBtn = false;
        UIManager.Instance.Backward(true, UIBase<CampUI>.Instance);
    }

    //活动界面入口 由camp打开
    //btnId 为进入的activity id
    public void EnterActivityFramUI(int btnId)
    {
        // The window is pushed only if it is not already current, so entering again while it is
        // open adds no second history entry.
        if (UIManager.Instance.CurrentUI != this)
        {
            UIManager.Instance.Forward(this);
        }
        

        // Replays the tab column's intro tween from the start on each entry.
        BtnGroups.DORestart(false);
        
        //加载相应的分页
        RefreshActivityTab();
        ChangeBtn(btnId);
    }
    /// <summary>
    /// Plays the previous tab's Label_item animation in reverse and the next tab's forward. Clicks
    /// are blocked only if the next tab is visible, because a hidden tab's animation may never
    /// report completion. The completion callback replaces any earlier callback on that tab.
    /// </summary>
    private void SetBtnState(int nextBtnId)
    {
        if (!isCanClick)
            return;
        var lastTab = getActivityTabBuyId(CurBtnId);
        if (lastTab != null)
        {
            lastTab.PlayAnim("Label_item", true);
        }

        var nextTab = getActivityTabBuyId(nextBtnId);
        if (nextTab != null)
        {
            isCanClick = !nextTab.IsActive();
            nextTab.PlayAnim("Label_item", false);

            nextTab.SetAnimCallBack((obj) =>
            {
                isCanClick = true;
            });
        }
    }



    //切换第几个查看的activity界面
    private void ChangeUI(int nextBtnId)
    {
        // Both lookups read CurBtnId before ChangeBtn updates it. Close moves the old page back to
        // the pool and Open moves the new page into the view grid, through the delegates set in
        // SetActivityUI.
        ActivityTabBtn tabBtn = getActivityTabBuyId(CurBtnId);
        ActivityTabBtn nextBtn = getActivityTabBuyId(nextBtnId);
        if (tabBtn != null)
            tabBtn.activityUIObj.Close();
        if (nextBtn != null)
            nextBtn.activityUIObj.Open();
    }

    public bool CheckActivityIsFinished(int activityId)
    {
        return ActivityFramUIController.CheckActivityIsFinished(activityId);
    }

    public Transform PoolContent
    {
        get { return poolContent; }
    }

    public Transform ViewContent
    {
        get { return viewContent; }
    }


    public void RefreshRedPot()
    {
        for (int i = 0; i < tabBtnObjList.Count; i++)
        {
            SetBtnRedPot(tabBtnObjList[i].activityId);
        }
    }
    /// <summary>
    /// Expects an ActivityTypeConfig for every id. The sign-in template asks the sign-in
    /// controller, the listed templates ask whether the activity has a drawable reward, and every
    /// other template shows no dot.
    /// </summary>
    public void SetBtnRedPot(int id)
    {
        bool isWarn = false;
        ActivityTypeConfig _config = Singleton<DataCenter>.Instance.GetConfigData<ActivityTypeConfig>(id);
        switch ((EnumBtnType)_config.template)
        {
            case EnumBtnType.SignIns_Type:
                isWarn = SignInUIController.CheckCanDrawReward();
                break;
            case EnumBtnType.FirstPay_Type:
            case EnumBtnType.AcquireDiamond_Type:
            case EnumBtnType.ConsumeDiamond_Type:
            case EnumBtnType.ExpendTask_Type:
            case EnumBtnType.PlayerLevel_Type:
                isWarn = ActivityFramUIController.CheckActivityIsCanDraw(id);
                break;
            case EnumBtnType.LimitActivity_Type:
            case EnumBtnType.Huodong6:
            case EnumBtnType.LronGullSevenLogin_Type:
                isWarn = ActivityFramUIController.CheckActivityIsCanDraw(id);
                break;
            default:
                break;
        }

        var tab = getActivityTabBuyId(id);
        if (tab != null)
        {
            tab.SetWarn(isWarn);
        }
    }

    #region ===================滚动条============================
    /// <summary>
    /// The arrow buttons hand scrolling over to the ScrollUIItem component on the viewport.
    /// </summary>
    public void RightBtnClick(PointerEventData data)
    {
        viewPointTransform.GetComponent<ScrollUIItem>().RightButtonClick();
    }

    public void LeftBtnClick(PointerEventData data)
    {
        viewPointTransform.GetComponent<ScrollUIItem>().LeftButtonClick();
    }

    /// <summary>
    /// Converts both the item's centre and the viewport's centre into the scroll rect's local
    /// space. It then turns their distance into a normalized offset by dividing by the scrollable
    /// range, which is content size minus viewport size. For example, content 1000 wide and
    /// viewport 400 wide give a range of 600. An item 150 units to the right of the viewport centre
    /// gives a delta of -150 and an offset of -0.25, so the normalized x rises by 0.25. The result
    /// is clamped to 0..1 and tweened over 3 seconds.
    /// </summary>
    public void CenterOnItem(RectTransform target)
    {
        Vector3 itemPoint = GetWorldPointInWidget(scrollRect.GetComponent<RectTransform>(), GetWidgetWorldPoint(target));
        UDebug.Log("Item Anchor Pos In Scroll: " + itemPoint);

        Vector3 viewPoint = GetWorldPointInWidget(scrollRect.GetComponent<RectTransform>(), GetWidgetWorldPoint(viewPointTransform));
        UDebug.Log("Target Anchor Pos In Scroll: " + viewPoint);

        Vector3 deltaPoint = viewPoint - itemPoint;
        deltaPoint.z = 0;
        Vector2 offsetPoint = new Vector2(
            deltaPoint.x / (contentPointTransform.rect.width - viewPointTransform.rect.width),
            deltaPoint.y / (contentPointTransform.rect.height - viewPointTransform.rect.height));

        offsetPoint = scrollRect.normalizedPosition - offsetPoint;
        offsetPoint.x = Mathf.Clamp01(offsetPoint.x);
        offsetPoint.y = Mathf.Clamp01(offsetPoint.y);

        DG.Tweening.DOTween.To(() => { return scrollRect.normalizedPosition; }, x => scrollRect.normalizedPosition = x, offsetPoint, 3);
    }

    /// <summary>
    /// Moves from the pivot to the rect's centre before converting. For example, pivot (0,1) and
    /// size (200,100) give an offset of (100,-50). localPosition is in the parent's space, so the
    /// parent's TransformPoint is used.
    /// </summary>
    Vector3 GetWidgetWorldPoint(RectTransform target)
    {
        //pivot position + item size has to be included
        var p = new Vector3((0.5f - target.pivot.x) * target.rect.size.x, (0.5f - target.pivot.y) * target.rect.size.y);
        var pos = target.transform.localPosition + p;
        var wp = target.parent.TransformPoint(pos);
        return wp;
    }

    //世界坐标转换为相对于某个物体的坐标
    Vector3 GetWorldPointInWidget(RectTransform target, Vector3 worldPoint)
    {
        return target.InverseTransformPoint(worldPoint);
    }
    #endregion

    /// <summary>
    /// Wraps one tab prefab instance: its label button, warning dot, name text, icon and animation
    /// components. It also owns the ActivityUIObj that opens and closes the page for the activity
    /// it is bound to.
    /// </summary>
    public class ActivityTabBtn
    {
        private Transform root;
        private Transform itemBtn;
        private Transform warn;
        private AnimationCallUI animCallUI;
        private Animation animation;

        private Text _name;

        private Image _iconImg;

        private ActivityTypeConfig activityConfig;
        private TranslationConfig transConfig;

        private Transform _viewContent;
        private Transform _poolContent;

        public ActivityUIObj activityUIObj;//UI类，记录当前activityUI内容
        public int activityType;//总类型
        public int activityId;//活动ID，根据配置表来读取

        /// <summary>
        /// Child nodes are found by fixed paths under Button_group, so the prefab must keep this
        /// layout.
        /// </summary>
        public ActivityTabBtn(Transform _root, Transform viewContent, Transform poolContent)
        {
            root = _root;
            _viewContent = viewContent;
            _poolContent = poolContent;
            itemBtn = _root.Find("Button_group/But_Label");

            warn = _root.Find("Button_group/warn");
            _name = _root.Find("Button_group/name").GetComponent<Text>();
            _iconImg = _root.Find("Button_group/iconImg").GetComponent<Image>();
            animCallUI = _root.GetComponent<AnimationCallUI>();

            animation = _root.GetComponent<Animation>();

            _name.fontSize = 0;
            _name.lineSpacing = 1f;
        }


        //入口--刷新activityTabUI
        public void SetActivityTab(int id)
        {
            // The GameObject is renamed to the activity id, which shows which activity a tab is
            // bound to in the scene.
            activityId = id;
            root.name = activityId.ToString();
            activityConfig = Singleton<DataCenter>.Instance.GetConfigData<ActivityTypeConfig>(activityId);

            if (activityConfig != null)
            {
                activityType = activityConfig.template;

                SetActivityUI(activityType);

                // The literal string "null" in the config marks an empty name or icon. The name
                // field otherwise holds the numeric id of a translation entry.
                if (activityConfig.name != "null")
                {
                    transConfig = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(int.Parse(activityConfig.name));
                }
                if (transConfig != null)
                    transConfig.SetText(_name);
                if (activityConfig.tabIcon != "null")
                    _iconImg.sprite = Summoner.AssetManager.FetchSpriteSync("activeUI", activityConfig.tabIcon);
            }
        }

        //根据类型设置activity界面的OpenUI CloseUI方法
        private void SetActivityUI(int activityType)
        {
            // Maps the config template to a page singleton. Open puts the page under the view grid
            // and Close returns it to the pool. The two diamond templates share
            // CumulateResourceUI, with different resource handles and item types. An unlisted
            // template leaves activityUIObj as it was.
            switch ((EnumBtnType)activityType)
            {
                case EnumBtnType.Notice_Type:
                    GennerateUIObjDic(UIBase<NoticeUI>.Instance, UIBase<NoticeUI>.Instance.OpenAction(_viewContent), UIBase<NoticeUI>.Instance.CloseAction(_poolContent));
                    break;
                case EnumBtnType.SignIns_Type:
                    GennerateUIObjDic(UIBase<SignInUI>.Instance, UIBase<SignInUI>.Instance.OpenAction(_viewContent), UIBase<SignInUI>.Instance.CloseAction(_poolContent));
                    break;

                case EnumBtnType.LimitActivity_Type:
                    GennerateUIObjDic(UIBase<SevenLoginUI>.Instance, UIBase<SevenLoginUI>.Instance.OpenAction(_viewContent), UIBase<SevenLoginUI>.Instance.CloseAction(_poolContent));
                    break;
                case EnumBtnType.Huodong6:
                    GennerateUIObjDic(UIBase<Huodong6UI>.Instance, UIBase<Huodong6UI>.Instance.OpenAction(_viewContent), UIBase<Huodong6UI>.Instance.CloseAction(_poolContent));
                    break;
                case EnumBtnType.Exchange_Type:
                    GennerateUIObjDic(UIBase<ExchangePagesUI>.Instance, UIBase<ExchangePagesUI>.Instance.OpenAction(_viewContent), UIBase<ExchangePagesUI>.Instance.CloseAction(_poolContent));
                    break;
                case EnumBtnType.FirstPay_Type:
                    GennerateUIObjDic(UIBase<FirstPayUI>.Instance, UIBase<FirstPayUI>.Instance.OpenAction(_viewContent), UIBase<FirstPayUI>.Instance.CloseAction(_poolContent));
                    break;
                case EnumBtnType.AcquireDiamond_Type:
                    GennerateUIObjDic(UIBase<CumulateResourceUI>.Instance, UIBase<CumulateResourceUI>.Instance.OpenAction(_viewContent, CumulateResourceUI.ResourceHandle.AcquireResource, (int)EnumItemType.NormalDiamond), UIBase<CumulateResourceUI>.Instance.CloseAction(_poolContent));
                    break;
                case EnumBtnType.ConsumeDiamond_Type:
                    GennerateUIObjDic(UIBase<CumulateResourceUI>.Instance, UIBase<CumulateResourceUI>.Instance.OpenAction(_viewContent, CumulateResourceUI.ResourceHandle.ConsumeResource, (int)EnumItemType.FreeDiamond), UIBase<CumulateResourceUI>.Instance.CloseAction(_poolContent));
                    break;
                case EnumBtnType.ExpendTask_Type:
                    GennerateUIObjDic(UIBase<ExpendTaskUI>.Instance, UIBase<ExpendTaskUI>.Instance.OpenAction(_viewContent), UIBase<ExpendTaskUI>.Instance.CloseAction(_poolContent));
                    break;
                case EnumBtnType.ExpendTime_Type:
                    GennerateUIObjDic(UIBase<LimitedTimeConstructionUI>.Instance, UIBase<LimitedTimeConstructionUI>.Instance.OpenAction(_viewContent), UIBase<LimitedTimeConstructionUI>.Instance.CloseAction(_poolContent));
                    break;
                case EnumBtnType.IceAction_Type:
                    GennerateUIObjDic(UIBase<IceActionUI>.Instance, UIBase<IceActionUI>.Instance.OpenAction(_viewContent), UIBase<IceActionUI>.Instance.CloseAction(_poolContent));
                    break;
                case EnumBtnType.LimitedTimeLianJalvelor:
                    GennerateUIObjDic(UIBase<LimitedTimeConstructionLianJalvelorUI>.Instance, UIBase<LimitedTimeConstructionLianJalvelorUI>.Instance.OpenAction(_viewContent), UIBase<LimitedTimeConstructionLianJalvelorUI>.Instance.CloseAction(_poolContent));
                    break;
                case EnumBtnType.PlayerLevel_Type:
                    GennerateUIObjDic(UIBase<PlayerLevelUI>.Instance, UIBase<PlayerLevelUI>.Instance.OpenAction(_viewContent), UIBase<PlayerLevelUI>.Instance.CloseAction(_poolContent));
                    break;
                case EnumBtnType.LronGullSevenLogin_Type:
                    GennerateUIObjDic(UIBase<LronGullSevenLoginUI>.Instance, UIBase<LronGullSevenLoginUI>.Instance.OpenAction(_viewContent), UIBase<LronGullSevenLoginUI>.Instance.CloseAction(_poolContent));
                    break;
                default:
                    break;
            }
        }

        public void SetButtonClickAction(EventTriggerListener.VoidDelegate onBeginDrag, EventTriggerListener.VoidDelegate onDrag, EventTriggerListener.VoidDelegate onEndDrag,Action<int> callBack)
        {
            // The click lambda reads activityId when the click happens, so rebinding the tab
            // through SetActivityTab changes the id it reports without wiring the handlers again.
            EventTriggerListener.Get(itemBtn.gameObject).onClick = (data) => { callBack(activityId); };
            EventTriggerListener.Get(itemBtn.gameObject).onBeginDrag = onBeginDrag;
            EventTriggerListener.Get(itemBtn.gameObject).onDrag = onDrag;
            EventTriggerListener.Get(itemBtn.gameObject).onEndDrag = onEndDrag;
        }

        /// <summary>
        /// Each binding builds a new ActivityUIObj, so delegates from the tab's earlier activity
        /// are dropped.
        /// </summary>
        private void GennerateUIObjDic(IUIBase uibase, Action<int> openAction, Action closeAction)
        {
            activityUIObj = null;
            activityUIObj = new ActivityUIObj(activityId, uibase);
            activityUIObj.SetOpenAndClose(openAction, closeAction);
        }

        public void SetAnimCallBack(AnimationCallUI.OnItemPlayAnimationComplete callBack)
        {
            animCallUI.onItemPlayAnimationComplete = callBack;
        }

        public void PlayAnim(string name, bool isReverse)
        {
            CommonFunction.PlayStartOrBackAnimation(animation, name, isReverse);
        }

        public void SetActive(bool active)
        {
            root.gameObject.SetActive(active);
        }

        /// <summary>
        /// Reports activeSelf, the tab's own flag, regardless of whether its parents are active.
        /// </summary>
        public bool IsActive()
        {
            return root.gameObject.activeSelf;
        }
        public void SetWarn(bool isShow)
        {
            warn.gameObject.SetActive(isShow);
        }

        public Transform Transform
        {
            get
            {
                return root;
            }
        }
    }

    /// <summary>
    /// Holds the page objects of one activity and the delegates that show and hide them. If the
    /// constructor gets no pages, it returns early, leaving the list null and the id 0.
    /// </summary>
    public class ActivityUIObj
    {
        private List<IUIBase> uiList;

        private int activeIndex;
        private int activityID;

        private Action<int> OpenUI;
        private Action CloseUI;

        public ActivityUIObj(int activityId, params IUIBase[] ui)
        {
            if (ui.Length == 0)
                return;
            activityID = activityId;
            uiList = new List<IUIBase>();
            for (int i = 0; i < ui.Length; i++)
            {
                uiList.Add(ui[i]);
            }
        }

        public void Open()
        {
            if (OpenUI != null)
            {
                OpenUI(activityID);
            }
        }

        public void Close()
        {
            if (CloseUI != null)
                CloseUI();
        }

        public void SetOpenAndClose(Action<int> _open, Action _close)
        {
            OpenUI = _open;
            CloseUI = _close;
        }

        /// <summary>
        /// Loaded pages are unloaded. Pages that are not loaded but still visible are only hidden.
        /// </summary>
        public void Unload()
        {
            for (int i = 0; i < uiList.Count; i++)
            {
                if (uiList[i].IsLoad)
                {
                    uiList[i].UnLoad();
                }
                else
                {
                    if (uiList[i].IsVisible)
                    {
                        uiList[i].SetVisible(false, 0);
                    }
                }
            }
        }

        public int ActiveIndex
        {
            get
            {
                return activeIndex;
            }
            // Clamps to the valid index range. With 3 pages, 5 becomes 2 and -1 becomes 0.
            set
            {
                if (value >= uiList.Count)
                {
                    activeIndex = uiList.Count - 1;
                }
                else if (value <= 0)
                {
                    activeIndex = 0;
                }
                else
                {
                    activeIndex = value;
                }
            }
        }
    }
}
