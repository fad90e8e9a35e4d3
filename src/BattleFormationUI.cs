/*
 * Drives the pre-battle formation panel. The player views one of their fleet formations, toggles
 * auto supply, repairs ships, and sends a deploy request. OnLoad wires the child objects and click
 * handlers once. OnVisible reloads formation data and lays out the panel for the current
 * EnumBattleFormationState. ShowCurFormationInfo redraws the six pits whenever the selected
 * formation changes. Deploy and supply requests go through the two injected controllers. The
 * deploy success callback then sends control on to the campaign, activity or chapter screens. The
 * supply mode is kept in PlayerPrefs per player nickname and read back through GetSupplyState.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.EventSystems;
using System.Linq;
using System;
using Game.SDK.Analyse;
using Game.UI;
using Manager;
using Config = Game.Config;

/// <summary>
/// Formation indexes are 1-based. tempIndex is the formation the player asked for, and
/// curFormationIndex is the one SetLeftBtnState actually settles on. panelOneItemObjDataDic and
/// formationPitDataDic are keyed by pit number 1 to 6, and formationDataDic by formation number 1
/// to formationCount. canClick blocks formation switching and closing while a switch is in
/// progress. SetController must supply both controllers before the panel is loaded and shown.
/// </summary>
public class BattleFormationUI : UIBase<BattleFormationUI>
{

    /// <summary>
    /// 战斗编队控制器
    /// </summary>
    private BattleFormationController controller;

    /// <summary>
    /// 战斗组队网络控制器
    /// </summary>
    private BattleReadyNetController battleNetController;

    /// <summary>
    /// 面板状态
    /// </summary>
    private EnumBattleFormationState panelState = EnumBattleFormationState.Display;

    /// <summary>
    /// 关卡信息配置
    /// </summary>
    private Config.LevelPointConfig pointConfig;

    /// <summary>
    /// 修船界面GameObject
    /// </summary>
    private GameObject dockRepairPopupUI;

    /// <summary>
    /// 编队数量
    /// </summary>
    private int formationCount;

    /// <summary>
    /// 当前编队索引
    /// </summary>
    private byte curFormationIndex = 1;

    /// <summary>
    /// 临时索引
    /// </summary>
    private byte tempIndex = 1;

    /// <summary>
    /// 加载的舰船模型dic
    /// </summary>
    private Dictionary<int, Transform> loadShipModelDic = new Dictionary<int, Transform>();

    /// <summary>
    /// 当前编队对应按钮数据
    /// </summary>
    private BtnChildObjData curFormationBtnData;

    /// <summary>
    /// 模型位置
    /// </summary>
    private Vector3 shipModelPos;

    /// <summary>
    /// 模型摄像机
    /// </summary>
    private Camera shipModelCame;

    /// <summary>
    /// 主界面模型节点
    /// </summary>
    private Transform shipModelParent;


    /// <summary>
    /// 最大编队数量
    /// </summary>
    private int maxFormationCount = 0;

    /// <summary>
    /// 面板1父节点
    /// </summary>
    private GameObject bgGroup1;

    /// <summary>
    /// 面板1父节点
    /// </summary>
    private GameObject panel1Parent;

    /// <summary>
    /// 面板2父节点
    /// </summary>
    private GameObject panel2Parent;

    /// <summary>
    /// 左边按钮的父节点
    /// </summary>
    private GameObject leftBtrnGroup;

    /// <summary>
    /// 编队按钮预设
    /// </summary>
    private GameObject formationBtnPrefab;

    /// <summary>
    /// 编队按钮类数据dic
    /// </summary>
    private Dictionary<int, BtnChildObjData> formationBtnDataDic = new Dictionary<int, BtnChildObjData>();

    /// <summary>
    /// 绿色颜色
    /// </summary>
    private Color greenColor = new Color32(98, 204, 120, 255);

    /// <summary>
    /// 编队每个位置类数据dic
    /// </summary>
    private Dictionary<int, ItemObjData> panelOneItemObjDataDic = new Dictionary<int, ItemObjData>();

    /// <summary>
    /// 左边列表
    /// </summary>
    private ScrollRect leftBtnScroll;

    /// <summary>
    /// 编队状态
    /// </summary>
    private FormationTeamUI.EnumFormationState curFormationState = FormationTeamUI.EnumFormationState.SelectedFormationInfo;

    /// <summary>
    /// 能否点击
    /// </summary>
    private bool canClick;

    /// <summary>
    /// 编队位置数据dic
    /// </summary>
    private Dictionary<int, FormationPitData> formationPitDataDic = new Dictionary<int, FormationPitData>();

    /// <summary>
    /// 编队数据dic
    /// </summary>
    private Dictionary<int, FormationTeamData> formationDataDic = new Dictionary<int, FormationTeamData>();

    /// <summary>
    /// 编队位置信息数据dic
    /// </summary>
    private Dictionary<int, FormationPitProfileData> formationPitProfileDataDic = new Dictionary<int, FormationPitProfileData>();

    /// <summary>
    /// 当前编队profile list
    /// </summary>
    private List<WarShipProfile> curWarshipGroupProfile = new List<WarShipProfile>();

    /// <summary>
    /// 倒计时下落列表
    /// </summary>
    private List<IEnumerator> timeDownList = new List<IEnumerator>();

    /// <summary>
    /// 出战状态文字
    /// </summary>
    private Text fightCapacityText;

    /// <summary>
    /// 出战能力文字UI动画
    /// </summary>
    private DOTweenAnimation fightCampacityAnim;

    /// <summary>
    /// 补给按钮
    /// </summary>
    private GameObject button_supply;

    /// <summary>
    /// 开状态
    /// </summary>
    private GameObject onSupplyObj;

    /// <summary>
    /// 关状态
    /// </summary>
    private GameObject offSupplyObj;

    /// <summary>
    /// 手动补给
    /// </summary>
    private GameObject manualSupply;

    /// <summary>
    /// 撤退
    /// </summary>
    private GameObject cancleDeploy;

    /// <summary>
    /// 速度图标
    /// </summary>
    private Image SpeedImage;

    /// <summary>
    /// 加锁图片
    /// </summary>
    private Sprite lockSprite;

    /// <summary>
    /// 解锁图片
    /// </summary>
    private Sprite openSprite;

    /// <summary>
    /// 表示耐久的文本
    /// </summary>
    private Config.TranslationConfig font_NaiJiu;

    /// <summary>
    /// 表示/的文本
    /// </summary>
    private Config.TranslationConfig font_SlashNum;

    /// <summary>
    /// 当前快速修复index
    /// </summary>
    private int curQuickRepairIndex;

    /// <summary>
    /// 修船舰船数据
    /// </summary>
    private List<WarShipProfile> repairShipList = new List<WarShipProfile>();


    /// <summary>
    /// 当前选择的舰船
    /// </summary>
    private WarShipProfile curSelectShip = null;
    /// <summary>
    /// 加载信息
    /// </summary>
    private Transform currentInfo = null;

    #region 接口实现
    public override string ComponentName
    {
        get { return "BattleFormationUI"; }
    }

    protected override string ComponentPath
    {
        get
        {
            return "BattleFormationUI";
        }
    }

    public override Game.UI.EnumUIType ComponentType
    {
        get
        {
            return Game.UI.EnumUIType.Camp;
        }
    }

    /// <summary>
    /// Stores the controller according to its runtime type and ignores any other type. The
    /// formation controller is needed in OnLoad and the network controller in OnVisible.
    /// </summary>
    public override void SetController(Controller c)
    {
        if (c is BattleFormationController)
        {
            controller = c as BattleFormationController;
        }
        else if (c is BattleReadyNetController)
        {
            battleNetController = c as BattleReadyNetController;
        }
    }

    protected override void OnLoad()
    {
        base.OnLoad();

        // These translation entries are cached for the durability text that QuickRepairSuccess
        // rewrites, and are released again in OnUnLoad.
        font_NaiJiu = Singleton<Config.DataCenter>.Instance.GetConfigData<Config.TranslationConfig>(11012421);
        font_SlashNum = Singleton<Config.DataCenter>.Instance.GetConfigData<Config.TranslationConfig>(11013003);

        //从配置中读取最大编队数量
        Config.MiscellaneousConfig ggConfig = Singleton<Config.DataCenter>.Instance.GetConfigData<Config.MiscellaneousConfig>(16);
        // The itemId of this miscellaneous entry is used as the number of left buttons to build.
        // The unlocked formationCount, read later in InitData, decides which of those buttons can
        // be used.
        maxFormationCount = ggConfig.itemId;

        Transform formationGroup = GetUIObject("Label_group/Scroll View/Viewport/Content").transform;

        //获得按钮的滚动组件
        leftBtnScroll = GetUIObject("Label_group/Scroll View").GetComponent<ScrollRect>();

        //实例最大数量的编队按钮
        formationBtnPrefab = FormationTeamUI.Instance.InstanceFormationBtnGroup(maxFormationCount, "FormationLeftBtn", formationGroup);

        GetUIObject("txt").SetActive(false);

        bgGroup1 = GetUIObject("BGGroup1");
        panel1Parent = GetUIObject("banmian1");//战斗编队界面
        panel2Parent = GetUIObject("banmian2");//备用界面
        leftBtrnGroup = GetUIObject("Label_group");
        fightCapacityText = GetUIObject("zhandouli/FightCapacityBG/FigthtCapacityText").GetComponent<Text>();//战斗状态
        fightCampacityAnim = GetUIObject("zhandouli/FightCapacityBG").GetComponent<DOTweenAnimation>();//战斗状态文本动画

        //按钮初始化
        formationBtnDataDic = FormationTeamUI.Instance.GetLeftFormationBtnGroup(formationBtnDataDic, formationGroup, FormationBtnClick);

        //部队补给按钮
        manualSupply = GetUIObject(panel2Parent.transform, "ButtonBuJi");
        //撤退按钮
        cancleDeploy = GetUIObject(panel2Parent.transform, "ButtonCheTui");

        EventTriggerListener.Get(manualSupply).onClick = ManualSupplyClick;
        EventTriggerListener.Get(cancleDeploy).onClick = CancleDeployClick;

        //左上角关闭按钮点击事件
        EventTriggerListener.Get(GetUIObject("Title_noclose/CloseBtn")).onClick = CloseClick;
        //速度
        Transform panelOne_formationInfo = GetUIObject("banmian1/button_supply/FightCapacityBG").transform;
        SpeedImage = GetUIObject("zhandouli/FightCapacityBG/gaosu").GetComponent<Image>();

        button_supply = GetUIObject("banmian1/button_supply");
        onSupplyObj = GetUIObject(panelOne_formationInfo, "on");
        offSupplyObj = GetUIObject(panelOne_formationInfo, "OFF");
        //登记按钮的点击事件
        EventTriggerListener.Get(GetUIObject(panelOne_formationInfo, "Huakuai")).onClick = SupplyBtnClick;

        //部署按钮
        EventTriggerListener.Get(GetUIObject("banmian1/ButtonBuShu")).onClick = DeployBtnClick;

        //得到位置和Camera
        shipModelPos = new Vector3(-495.50f, -442f, -2946.44f);
        // controller must already be set by SetController at this point, otherwise this line
        // throws a NullReferenceException.
        shipModelCame = controller.GetShipFormationCamer();
        shipModelParent = controller.GetShipModelParent().transform;

        if (shipModelCame == null)
        {
            UDebug.LogWarning("ShipFormationModelCam  can not find");
        }

        //面板1初始化
        panelOneItemObjDataDic = FormationTeamUI.Instance.AddItemTopanelOneItemObjDataDic(panelOneItemObjDataDic, bgGroup1.transform);
        //增加点击和长按事件
        AddEventTrigger(panelOneItemObjDataDic);

        //数据初始化
        formationPitDataDic = FormationTeamUI.Instance.AddPitItemData(formationPitDataDic);

        //加载加锁解锁
        lockSprite = Summoner.AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_t_suo_close");
        openSprite = Summoner.AssetManager.FetchSpriteSync("OutCombat_all", "comm_btn_t_suo_open");

        // Brings the on/off toggle in line with the persisted supply mode before the panel is
        // first shown.
        SetSupplyState();

        //显示编队界面
        GameObject chooseFormation = GetUIObject("ChooseFormation");
        ChooseFormationUI.Instance.OnOpen(chooseFormation.transform);

        //初始化修船界面
        dockRepairPopupUI = GetUIObject("DockRepairPopupUI");
        DockRepairPopupUI.Instance.GetLoadObjInfo(dockRepairPopupUI.transform);
    }

    /// <summary>
    /// 显示UI
    /// </summary>
    /// <param name="state">面板状态</param>
    public void ShowUI(EnumBattleFormationState state, int pointId, byte teamId)
    {
        // Only stores state and does not open the panel, so the caller must show it separately.
        // teamId becomes the formation requested at the next OnVisible.
        this.pointConfig = Singleton<Config.DataCenter>.Instance.GetConfigData<Config.LevelPointConfig>(pointId);
        this.panelState = state;
        this.tempIndex = teamId;
    }

    /// <summary>
    /// 显示UI
    /// </summary>
    public void ShowUI(int pointId)
    {
        // Opens the panel in Choose state. tempIndex keeps whatever formation was requested last.
        this.pointConfig = Singleton<Config.DataCenter>.Instance.GetConfigData<Config.LevelPointConfig>(pointId);
        this.panelState = EnumBattleFormationState.Choose;
        UIManager.Instance.Forward(Instance);
    }

    /// <summary>
    /// 指定界面打开
    /// </summary>
    /// <param name="state"></param>
    public void OpenUI(EnumBattleFormationState state)
    {
        this.panelState = state;
        UIManager.Instance.Forward(Instance);
    }

    /// <summary>
    /// 设置补给状态
    /// </summary>
    private void SetSupplyState()
    {
        // The "on" visual shows for every mode except HandSupply, so only manual mode shows "off".
        EnumFormationSupplyState state = GetSupplyState();
        this.onSupplyObj.SetActive(state != EnumFormationSupplyState.HandSupply);
        this.offSupplyObj.SetActive(state == EnumFormationSupplyState.HandSupply);
    }

    protected override void OnUnLoad()
    {
        base.OnUnLoad();
        font_NaiJiu = null;
        font_SlashNum = null;
        // The dictionaries are emptied because the next OnLoad and OnVisible refill them with Add,
        // which throws on duplicate keys.
        loadShipModelDic.Clear();
        formationBtnDataDic.Clear();
        panelOneItemObjDataDic.Clear();
        formationPitDataDic.Clear();
        formationDataDic.Clear();
        formationPitProfileDataDic.Clear();
        curWarshipGroupProfile.Clear();
        //需要删除的资源
        Summoner.AssetManager.DeleteSpriteAtlas("OutCombat_all");
        // Releases the atlas that OnLoad and ShowCurFormationInfo fetch lock, unlock and speed
        // sprites from.
        Summoner.AssetManager.Unload("OutCombat_all", false);
        Summoner.AssetManager.Unload("kapai_button_item", false);

        Summoner.AssetManager.Unload("FormationLeftBtn", false);
        // Stops any countdown coroutines still running from the last pit refresh so they do not
        // outlive the panel.
        ClearCoroutine(timeDownList);
    }

    private void ClearCoroutine(List<IEnumerator> timeDownList)
    {
        for (int i = 0; i < timeDownList.Count; i++)
        {
            // Each tracked enumerator is stopped, then the list is emptied so InitPanelItemObjData
            // can refill it for the next formation.
            Singleton<CoroutineManager>.Instance.StopCoroutine(timeDownList[i]);
        }
        timeDownList.Clear();
    }

    //显示时需要做的事
    protected override void OnVisible()
    {
        base.OnVisible();
        // The deploy success callback is hooked only while the panel is visible, and OnDisVisible
        // removes it again.
        battleNetController.DeploySuccessAction = GetDeploySuccess;
        canClick = true;

        DockRepairPopupUI.Instance.SetRootObject(dockRepairPopupUI);

        // Display state: the formation is already deployed at this point, so formation switching and
        // the deploy button are hidden and the supply and retreat panel is shown instead.
        if (this.panelState == EnumBattleFormationState.Display)
        {
            leftBtrnGroup.SetActive(false);
            GetUIObject(panel1Parent.transform, "ButtonBuShu").SetActive(false);
            panel2Parent.SetActive(true);
            // In Display state the manual supply button appears at start or supply points only in
            // hand-supply mode. Auto mode always hides it. At other point types in hand mode its
            // active state is left as it was.
            if (pointConfig.PointType == EnumLevelPointType.Start ||
                pointConfig.PointType == EnumLevelPointType.Supply)
            {
                if (GetSupplyState() == EnumFormationSupplyState.HandSupply)
                {
                    manualSupply.SetActive(true);
                }
            }
            if (this.GetSupplyState() == EnumFormationSupplyState.AutoSupply)
            {
                manualSupply.SetActive(false);
            }
            // Retreat is offered only at the start point.
            if (pointConfig.PointType != EnumLevelPointType.Start)
            {
                cancleDeploy.SetActive(false);
            }
            else
            {
                cancleDeploy.SetActive(true);
            }
            // The supply toggle is shown at the start point. This branch does not hide it
            // elsewhere, so it keeps its previous state there.
            if (pointConfig.PointType == EnumLevelPointType.Start)
            {
                button_supply.SetActive(true);
            }
        }
        else
        {
            leftBtrnGroup.SetActive(true);
            button_supply.SetActive(false);
            GetUIObject(panel1Parent.transform, "ButtonBuShu").SetActive(true);
            panel2Parent.SetActive(false);
        }
        leftBtnScroll.verticalNormalizedPosition = 1;
        // InitData must run before the two calls below, because both read formationCount and the
        // dictionaries that InitData fills.
        InitData();//数据、位置、模型初始化
        FormationTeamUI.Instance.SetLeftBtnGroupState(formationBtnDataDic, formationCount, maxFormationCount);
        ShowCurFormationInfo();
        PlayDoTweenAnim();
    }

    //不显示时需要做的事
    protected override void OnDisVisible()
    {
        base.OnDisVisible();
        battleNetController.DeploySuccessAction = null;
    }
    #endregion

    //播放语句+动画
    private void PlayDoTweenAnim()
    {
        // The tween is played backwards and then forwards, so the capacity banner animates again
        // each time it is triggered.
        fightCampacityAnim.DOPlayBackwards();
        fightCampacityAnim.DOPlayForward();
    }

    //数据和模型初始化
    private void InitData()
    {
        // Starts the pit entry animation on the shared coroutine manager, stepping with a 0.02
        // second wait.
        Singleton<CoroutineManager>.Instance.StartCoroutine(FormationTeamUI.Instance.PlayPanelOneItemAnim(panelOneItemObjDataDic, StaticCoroutine.WaitForSecond(0.02f)));

        //得到当前解锁编队数量
        formationCount = UserManager.Instance.GetFormationNum();

        //得到编队信息
        Dictionary<int, FormationTeamData> formationData = FormationTeamUI.Instance.GetFormationData(formationCount);
        this.formationDataDic.Clear();
        // Copies keys 1 to Count into the field, so the source must be keyed contiguously from 1.
        // For example, a Count of 3 needs keys 1, 2 and 3, otherwise the lookup throws
        // KeyNotFoundException.
        for (int i = 1; i <= formationData.Count; i++)
        {
            this.formationDataDic.Add(i, formationData[i]);
        }

        //得到节点信息
        Dictionary<int, FormationPitProfileData> pitProfileData = FormationTeamUI.Instance.GetFormationPitInfo(this.formationDataDic, formationCount);
        this.formationPitProfileDataDic.Clear();
        for (int i = 1; i <= pitProfileData.Count; i++)
        {
            this.formationPitProfileDataDic.Add(i, pitProfileData[i]);
        }
    }

    //添加点击长按等事件
    private void AddEventTrigger(Dictionary<int, ItemObjData> panelOneItemObjDataDic)
    {
        // Wires the six pits. Tapping a pit's button goes to the click, down and up handlers, and
        // pressing the energy light shows that pit's buff info until release.
        for (int i = 1; i <= 6; i++)
        {
            ItemObjData itemObj = panelOneItemObjDataDic[i];
            //监听每一个位置的长短按事件
            PointerEventTrigger.Get(itemObj.Button).onClick = ItemBtnClick;
            PointerEventTrigger.Get(itemObj.Button).onUp = ItemBtnClickUp;
            PointerEventTrigger.Get(itemObj.Button).onDown = ItemBtnClickDown;
            EventTriggerListener.Get(itemObj.energyBGLight.gameObject).onUp = HideBuffInfo;
            EventTriggerListener.Get(itemObj.energyBGLight.gameObject).onDown = ShowBuffInfo;
        }
    }

    #region 弹出编队BUFF信息
    public void ShowBuffInfo(PointerEventData data)
    {
        // The popup is the "info" sibling of the pressed object. It is remembered so HideBuffInfo
        // can close it.
        this.currentInfo = data.pointerCurrentRaycast.gameObject.transform.parent.Find("info");
        this.currentInfo.gameObject.SetActive(true);
        RectTransform rect = this.currentInfo.GetComponent<RectTransform>();
        // The name three levels up is parsed as the pit number. For pits 1 to 3 the popup is moved
        // right by a third of its width, and for pits 4 to 6 it is moved left. With a width of
        // 300, for example, x becomes 100 or -100.
        if (int.Parse(this.currentInfo.parent.parent.parent.name) <= 3)
        {
            rect.anchoredPosition3D = new Vector3(rect.sizeDelta.x / 3, rect.anchoredPosition3D.y, rect.anchoredPosition3D.z);
        }
        else
        {
            rect.anchoredPosition3D = new Vector3(-rect.sizeDelta.x / 3, rect.anchoredPosition3D.y, rect.anchoredPosition3D.z);
        }
    }

    public void HideBuffInfo(PointerEventData data)
    {
        // Depends on ShowBuffInfo having set currentInfo on the matching press.
        this.currentInfo.gameObject.SetActive(false);
        this.currentInfo = null;
    }
    #endregion
    //展示当前编队信息
    private void ShowCurFormationInfo()
    {
        // This call uses the index held before SetLeftBtnState, on the next line, replaces it.
        FormationTeamUI.Instance.SetCurFormationPitStateInfo(curFormationIndex, formationCount, formationPitProfileDataDic, formationPitDataDic);
        // SetLeftBtnState receives the requested tempIndex and returns the index it actually
        // selected. It also receives PlayLeftBtnAnim, which turns canClick back on.
        curFormationIndex = FormationTeamUI.Instance.SetLeftBtnState(formationBtnDataDic, ref curFormationBtnData, tempIndex, bgGroup1, formationCount, true, StaticCoroutine.WaitForSecond(0.02f), panelOneItemObjDataDic, PlayLeftBtnAnim);
        // If the selected formation has no data, the rest of the redraw is skipped and the panel
        // keeps its previous contents.
        if (!formationDataDic.ContainsKey(curFormationIndex))
        {
            return;
        }
        curWarshipGroupProfile = FormationTeamUI.Instance.GetCurFormationProfileList(curWarshipGroupProfile, formationDataDic, curFormationIndex);

        float fightCapacity = CommonFunction.GetFightCapacity(curWarshipGroupProfile);

        // Pit numbers are reset before being set, so ships from the previously shown formation do
        // not linger in any pit.
        FormationTeamUI.Instance.ResetPitNum(formationPitDataDic);
        FormationTeamUI.Instance.SetPitNum(curWarshipGroupProfile, formationPitDataDic);
        FormationTeamUI.Instance.UpdateTonnageFightCampacity(fightCapacityText, fightCapacity);

        // Old countdowns are stopped before InitPanelItemObjData starts new ones into the same
        // list.
        ClearCoroutine(timeDownList);
        FormationTeamUI.Instance.InitPanelItemObjData(panelOneItemObjDataDic, formationPitDataDic, true, openSprite, lockSprite, timeDownList);

        SetChooseFormation();
        // The fleet counts as high speed only if every ship's MaxSpeed reaches the configured
        // threshold, so one slower ship selects the low icon. An empty list stays high, but the
        // icon is hidden below in that case.
        bool isHightSpeed = true;
        for (int i = 0; i < curWarshipGroupProfile.Count; i++)
        {
            if (curWarshipGroupProfile[i].MaxSpeed < Singleton<Config.DataCenter>.Instance.GetConfigData<Config.ConstConfig>("HighspeedDetermine").value)
            {
                isHightSpeed = false;
                break;
            }
        }
        if (isHightSpeed)
        {
            SpeedImage.sprite = Summoner.AssetManager.FetchSpriteSync("OutCombat_all", "hangsu_gao");
        }
        else
        {
            SpeedImage.sprite = Summoner.AssetManager.FetchSpriteSync("OutCombat_all", "hangsu_di");
        }
        if (curWarshipGroupProfile.Count > 0)
        {
            SpeedImage.gameObject.SetActive(true);
        }
        else
        {
            SpeedImage.gameObject.SetActive(false);
        }
        // In Display state the formation cannot be edited, so the add markers are hidden and the
        // "txt" object is shown.
        if (this.panelState == EnumBattleFormationState.Display)
        {
            foreach (var item in panelOneItemObjDataDic.Values)
            {
                item.HideAdd();
            }
            if (!GetUIObject("txt").activeSelf)
            {
                GetUIObject("txt").SetActive(true);
            }
        }
    }
    #region 按钮长短按事件
    void ItemBtnClickDown(PointerEventData data)
    {
        // The pit number is the name of the button's grandparent. Empty pits, with a state of 0,
        // get no press feedback.
        Transform parentTrans = data.selectedObject.transform.parent.parent;
        int index = int.Parse(parentTrans.name);
        if (formationPitDataDic[index].curPitState == 0)
        {
            return;
        }
        // Shrinks the button while it is held. ItemBtnClickUp restores its scale.
        data.selectedObject.transform.localScale = new Vector3(0.95f, 0.95f, 0.95f);
    }
    void ItemBtnClick(PointerEventData data)
    {
        UDebug.Log("战斗编队ID：" + UserManager.Instance.BattleFormationID);
        // In Display state, tapping an occupied pit whose energy is below its maximum opens the
        // repair popup for that single ship. The pit index is remembered for QuickRepairSuccess.
        if (this.panelState == EnumBattleFormationState.Display)
        {
            int index = int.Parse(data.pointerPress.transform.parent.parent.name);
            if (formationPitDataDic[index].curPitState == 0)
            {
                return;
            }
            WarShipProfile profile = formationPitDataDic[index].shipProfile;
            if (profile.CurrentEnergy < profile.MaxEnergy)
            {
                curQuickRepairIndex = index;
                repairShipList.Clear();
                repairShipList.Add(profile);
                DockRepairPopupUI.Instance.ShowUI(repairShipList);
            }
        }
        else
        {
            // In every other state the action is allowed only if this function-open entry has
            // claimType 2 and the player's level rate meets its threshold. Any other claimType
            // leaves visible false.
            bool visible = false;
            Config.FunctionOpenConfig fc = Singleton<Config.DataCenter>.Instance.GetConfigData<Config.FunctionOpenConfig>(10);
            if (fc.claimType == 2)
            {
                // The configured rate is a percentage. For example, 80 becomes 0.8 and is compared
                // with the player's rate.
                float rate = fc.LevelRate.rate / 100f;
                float levelRate = UserManager.Instance.GetLevelRate(fc.LevelRate.id);
                if (levelRate >= rate)
                {
                    visible = true;
                }
                else
                {
                    visible = false;
                }
            }

            if (!visible)
            {
                Debug.Log("编队未解锁");
                Config.TranslationConfig tc = Singleton<Config.DataCenter>.Instance.GetConfigData<Config.TranslationConfig>(50052);
                string s = fc.LevelRate.id.ToString();
                // A five-digit level id is turned into a short label from its digits. For "10203"
                // the digit at index 3 is "0", so the label is "2-3", while "10213" gives "2-13".
                // Ids of any other length are shown as they are.
                if (s.Length == 5)
                {
                    if (s.Substring(3, 1) == "0")
                    {
                        s = s.Substring(2, 1) + "-" + s.Substring(4, 1);
                    }
                    else
                    {
                        s = s.Substring(2, 1) + "-" + s.Substring(3, 2);
                    }
                }
                ShowTipsUI.Instance.ShowTips(string.Format(tc.text, s, "1"));
                return;
            }

            //点击后以消耗1点海洋勋章的方式跳转到解锁编队界面
            string configTextCancel = Singleton<Config.DataCenter>.Instance.GetConfigData<Config.TranslationConfig>(50041).text;//"取消"
            string configTextConfirm = Singleton<Config.DataCenter>.Instance.GetConfigData<Config.TranslationConfig>(50042).text;//"确定"
            // One callback is null. The other opens FormationTeamUI and replays the same click
            // event there.
            ToolTipBoxUI.Instance.Show(EnumContentTipsType.SmallChara, EnumBtnTipsType.TwoBtn, Singleton<Config.DataCenter>.Instance.GetConfigData<Config.TranslationConfig>(50188).text, string.Empty, configTextConfirm, configTextCancel, null, () => { FormationTeamUI.Instance.OpenUI(); FormationTeamUI.Instance.ItemBtnClick(data); });
        }
    }
    private bool CheckOtherFormationChose(ulong instanceId, int shipId)
    {
        bool exist = false;
        // Scans every formation except the current one and returns true if any of them holds a
        // ship with this instance id. The break leaves only the inner loop.
        for (int i = 1; i <= formationDataDic.Count; i++)
        {
            if (i == curFormationIndex)
            {
                continue;
            }
            if (formationDataDic[i].formationProfile == null)
            {
                continue;
            }
            List<WarShipProfile> profileList = formationDataDic[i].formationProfile.WarshipGroup;
            for (int j = 0; j < profileList.Count; j++)
            {
                if (profileList[j].InstanceId == instanceId)
                {
                    exist = true;
                    break;
                }
            }
        }
        return exist;
    }

    public void QuickRepairSuccess()
    {
        AnalyseManager.OnEvent("QuickRepair");
        // Fresh ship data is fetched after the repair and replaces the pit's profile, so later
        // taps see the updated energy.
        WarShipProfile breakShip = UserManager.Instance.GetShipData(formationPitDataDic[curQuickRepairIndex].shipProfile.InstanceId);
        formationPitDataDic[curQuickRepairIndex].shipProfile = breakShip;
        
        #region 刷新数据
        // Multiplying by 1.0f avoids integer division. For example, 300 / 1200 gives a fill of
        // 0.25.
        float barLength = breakShip.CurrentHp * 1.0f / breakShip.MaxHp;
        font_NaiJiu.SetText(panelOneItemObjDataDic[curQuickRepairIndex].enduranceText1, breakShip.CurrentHp);
        font_NaiJiu.SetText(panelOneItemObjDataDic[curQuickRepairIndex].enduranceText2, string.Format(font_SlashNum.text, breakShip.MaxHp));
        panelOneItemObjDataDic[curQuickRepairIndex].enduranceMaskImg.fillAmount = barLength;
        // Resets the pit from its repairing or damaged look back to the normal ship visuals, with
        // the energy indicators shown.
        panelOneItemObjDataDic[curQuickRepairIndex].repairIngObj.SetActive(false);
        panelOneItemObjDataDic[curQuickRepairIndex].normalShip.SetActive(true);
        panelOneItemObjDataDic[curQuickRepairIndex].hurtShip.SetActive(false);
        panelOneItemObjDataDic[curQuickRepairIndex].cantFight.SetActive(false);
        panelOneItemObjDataDic[curQuickRepairIndex].energyBGLight.gameObject.SetActive(true);
        panelOneItemObjDataDic[curQuickRepairIndex].energyBG.gameObject.SetActive(true);
        FormationTeamUI.Instance.RefreshInfo(panelOneItemObjDataDic[curQuickRepairIndex], breakShip);
        #endregion

        // Closes the repair popup and lets the campaign screen refresh its team health display.
        DockRepairPopupUI.Instance.HideUI();
        CampaignPointUI.Instance.UpdateTeamBloodInfo();
    }

    void ItemBtnClickUp(PointerEventData data)
    {
        Transform parentTrans = data.selectedObject.transform.parent;
        // Undoes the 0.95 press scale set in ItemBtnClickDown.
        data.selectedObject.transform.localScale = Vector3.one;
    }

    void LongPressItemBtnClick(GameObject go)
    {
        // Occupied pits open the character details screen for their ship. Empty pits, with a state
        // of 0, are ignored.
        int index = int.Parse(go.transform.parent.parent.name);
        if (formationPitDataDic[index].curPitState == 0)
        {
            return;
        }
        WarShipProfile warShip = formationPitDataDic[index].shipProfile;
        CharacterDetailsUI.Instance.CurShipProfile = warShip;
        UIManager.Instance.Forward(CharacterDetailsUI.Instance);
        go.transform.localScale = Vector3.one;
    }
    #endregion
    void CloseClick(PointerEventData data)
    {
        // Closing is ignored while a formation switch is waiting for PlayLeftBtnAnim.
        if (!canClick)
        {
            return;
        }
        UIManager.Instance.Backward();
    }

    /// <summary>
    /// 点击手动补给事件
    /// </summary>
    void ManualSupplyClick(PointerEventData data)
    {
        // Requests manual supply for the shown formation at this level point.
        this.controller.SendManualSupplyReq(curFormationIndex, pointConfig.id);
    }

    /// <summary>
    /// 点击取消部署事件
    /// </summary>
    void CancleDeployClick(PointerEventData data)
    {
        // Leaves the panel, then updates the campaign screen's formation info with false and
        // formation 0.
        UIManager.Instance.Backward();
        CampaignPointUI.Instance.UpdateFormationInfo(true, 0);
    }

    /// <summary>
    /// 开自动补给
    /// </summary>
    void SupplyBtnClick(PointerEventData data)
    {
        // Turning auto supply off needs confirmation, and the CancelTipState callback performs the
        // switch to hand mode. Turning it on takes effect at once. In Display state, either change
        // is sent to the server through SendDeploy.
        EnumFormationSupplyState currentState = GetSupplyState();
        if (currentState == EnumFormationSupplyState.AutoSupply)
        {
            string context = Singleton<Config.DataCenter>.Instance.GetConfigData<Config.TranslationConfig>(50178).text;
            string configTextCancel = Singleton<Config.DataCenter>.Instance.GetConfigData<Config.TranslationConfig>(50041).text;
            string configTextConfirm = Singleton<Config.DataCenter>.Instance.GetConfigData<Config.TranslationConfig>(50042).text;
            ToolTipBoxUI.Instance.Show(EnumContentTipsType.SmallChara, EnumBtnTipsType.TwoBtn, context, string.Empty, configTextConfirm, configTextCancel, () => { return; }, CancelTipState);
            return;
        }
        else
        {
            manualSupply.SetActive(true);
            SetSupplyState(EnumFormationSupplyState.AutoSupply);
            onSupplyObj.SetActive(true);
            offSupplyObj.SetActive(false);
            if (this.panelState == EnumBattleFormationState.Display)
            {
                SendDeploy();
            }
        }
    }
    /// <summary>
    /// 取消二次确认
    /// </summary>
    public void CancelTipState()
    {
        // After switching to hand mode, the manual supply button is shown only at start or supply
        // points.
        manualSupply.SetActive(pointConfig.PointType == EnumLevelPointType.Start || pointConfig.PointType == EnumLevelPointType.Supply);
        SetSupplyState(EnumFormationSupplyState.HandSupply);
        onSupplyObj.SetActive(false);
        offSupplyObj.SetActive(true);
        if (this.panelState == EnumBattleFormationState.Display)
        {
            SendDeploy();
        }
    }

    /// <summary>
    /// 开关部署
    /// </summary>
    void DeployBtnClick(PointerEventData data)
    {
        // The current formation must pass the battle check, and if it does not, nothing else
        // happens.
        FormationProfile profile = formationDataDic[curFormationIndex].formationProfile;
        if (!CampaignFunction.IsFormationCanBattle(profile, true))
        {
            return;
        }
        // PVP selection does not deploy. It broadcasts the chosen formation index as an event and
        // hides this panel.
        if (panelState == EnumBattleFormationState.PVPSelect)
        {
            Game.Event.GameEvent e = default(Game.Event.GameEvent);
            e.Param = curFormationIndex;
            Singleton<Game.Event.EventCenter>.Instance.SendEvent(Game.Event.EnumEventType.BattleFormationSucceed, e);
            SetVisible(false, 0);
            return;
        }
        // Checks the formation's energy against the red level. The first callback does nothing,
        // and the second sends the deploy request.
        CampaignFunction.CheckFormationEnergyOnStage(
            profile.WarshipGroup,
            Config.EnergyPlanConfig.EnumEnergyColor.Red,
            50168,
            () =>
            {
                return;
            },
            () =>
            {
                SendDeploy();
            }
            );
    }

    public void SendDeploy()
    {
        // Activity battles use a separate request. Both requests carry the formation index,
        // whether auto supply is on, and the point id.
        if (UserManager.Instance.BattleType == EnumBattleType.ACTIVITYBATTLE)
        {
            this.battleNetController.SendActivityDeployReq(curFormationIndex, GetSupplyState() == EnumFormationSupplyState.AutoSupply, pointConfig.id);
        }
        else
        {
            this.battleNetController.SendDeployReq(curFormationIndex, GetSupplyState() == EnumFormationSupplyState.AutoSupply, pointConfig.id);
        }
    }

    public void GetDeploySuccess()
    {
        // Success goes to a different screen depending on the battle type, then on the panel
        // state, and otherwise falls back to the campaign point screen.
        if (UserManager.Instance.BattleType == EnumBattleType.ACTIVITYBATTLE)
        {
            ActivityChapterUI.Instance.OpenUI(curFormationIndex);
        }
        else if (this.panelState == EnumBattleFormationState.Zilv) // 自律逻辑
        {
            Debug.Log("zilv部署回掉");
            Debug.Log(this.curWarshipGroupProfile.Count);
            // The chapter screen is told about the formation only if it is loaded. The panel is
            // closed either way.
            if (ChapterLevelInfoUI.Instance.IsLoad)
            {
                Debug.Log(this.curWarshipGroupProfile.Count);
                ChapterLevelInfoUI.Instance.OpenZilv(this.curFormationIndex);
            }
            UIManager.Instance.Backward();
        }
        else if (this.panelState == EnumBattleFormationState.Display)
        {
            CampaignPointUI.Instance.OpenUI(UserManager.Instance.CurrentSelectChapterId, UserManager.Instance.CurrentSelectLevelId, PointUIEnterType.Normal);
            CampaignPointUI.Instance.SupplyPointBack();
        }
        else
        {
            CampaignPointUI.Instance.OpenUI(UserManager.Instance.CurrentSelectChapterId, UserManager.Instance.CurrentSelectLevelId, PointUIEnterType.Normal);
            CampaignPointUI.Instance.UpdateFormationInfo(GetSupplyState() == EnumFormationSupplyState.AutoSupply, this.curFormationIndex);
        }
    }

    /// <summary>
    /// 获得手动补给成功
    /// </summary>
    public void GetManualSupplySuccess()
    {
        CampaignPointUI.Instance.SupplyPointBack();
        UIManager.Instance.Backward();
    }

    /// <summary>
    /// 编队按钮选中动画
    /// </summary>
    /// <param name="go"></param>
    void PlayLeftBtnAnim(GameObject go)
    {
        // Called through SetLeftBtnState. It turns canClick back on so formation switching and
        // closing work again.
        canClick = true;
    }

    void FormationBtnClick(PointerEventData data)
    {
        // The button's parent name is the formation number. tempIndex is overwritten even when the
        // tap is then rejected, so the next redraw requests that index.
        string parentName = data.pointerPress.transform.parent.name;
        tempIndex = byte.Parse(parentName);
        if (tempIndex > this.formationCount)
        {
            return;
        }
        if (!canClick)
        {
            return;
        }
        // Input stays blocked until PlayLeftBtnAnim runs from the redraw below.
        canClick = false;
        ShowCurFormationInfo();
        PlayDoTweenAnim();
        SetChooseFormation();
    }

    #region 补给状态及处理方法
    private EnumFormationSupplyState GetSupplyState()
    {
        // The setting is stored per nickname and defaults to AutoSupply. When the key is missing,
        // the default is written, so the first read also persists it.
        EnumFormationSupplyState state = EnumFormationSupplyState.AutoSupply;
        if (PlayerPrefs.HasKey("isSupply" + UserManager.Instance.NickName))
        {
            state = (EnumFormationSupplyState)PlayerPrefs.GetInt("isSupply" + UserManager.Instance.NickName);
        }
        else
        {
            SetSupplyState(state);
        }
        return state;
    }

    private void SetSupplyState(EnumFormationSupplyState state)
    {
        // The enum is stored as its integer value, and GetSupplyState casts it back.
        PlayerPrefs.SetInt("isSupply" + UserManager.Instance.NickName, Convert.ToInt32(state));
    }
    #endregion

    private void SetChooseFormation()
    {
        // Skips the update when the current index has no formation data, to avoid a
        // KeyNotFoundException.
        if (!formationDataDic.ContainsKey(curFormationIndex))
        {
            return;
        }
        ChooseFormationUI.Instance.SetChooseFormation(formationDataDic[curFormationIndex].formationProfile);
    }
}
