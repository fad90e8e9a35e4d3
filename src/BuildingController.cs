/*
 * Runs the home-port building screen. It builds models from the user's construction list, turns
 * taps and swipes into selecting and dragging buildings on the camp grid, sends construction
 * requests and applies the server's success and failure replies. Enter wires the ship
 * sub-controllers, UI panels and listeners, and InitBuilding then restores each building's state,
 * adding one-second build, upgrade or repair timers to eventDic and harvest timers to harvestDic.
 * A new building exists only as confirmBuilding until the build reply adds its profile to
 * UserManager. Exit clears the grid and models, removes the touch handlers and the resource and
 * upgrade-done listeners, and resets initialisation so the next Enter rebuilds.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.Battle;
using NetProto.Api;
using NetProto.Proto;
using Game.Event;
using Game.Config;
using Game.UI;
using Game.GridObject;
using Game.SDK.Analyse;
using NetProto;

/// <summary>
/// Enter, Exit, Update and Dispose each call the base method first and then pass the call on to
/// some or all of the helpers this controller owns.
/// </summary>
public class BuildingController : Controller
{
    /// <summary>
    /// Creates, places and removes building models. LoadExistingBuilding, UpgradeDone, the build
    /// reply and the cancel paths all go through it, and Exit clears it.
    /// </summary>
    private ConstructionBuilder builder = new ConstructionBuilder();
    // 出击工程船队控制
    private ConstructionShipController constructionShipController = new ConstructionShipController();
    // 运输船控制
    private TransportShipController transportShipCont = new TransportShipController();
    // 防卫船控制
    private GarrisonShipController garrisonShipCont = new GarrisonShipController();

    /// <summary>
    /// Handles selection frames, grid rectangles and the harvest, upgrade and level-up effects.
    /// Most state changes in this class end with a call into it, so the visuals follow the data.
    /// </summary>
    private BuildingEffect buildingEffect = new BuildingEffect();

    // 音效播放控制
    private BuildingAudio buildingAudio = new BuildingAudio();

    private Coroutine jishiqiPlane;

    /// <summary>
    /// Set once the BulletTime listener has been added in OnRegisterNetHandler. Nothing in this
    /// class resets it, including Exit.
    /// </summary>
    private bool register;

    // 修理建筑请求的参数
    private NetProto.Proto.entity_id entityId = new NetProto.Proto.entity_id();

    // 建筑调配计时器列表
    private Dictionary<BuildingProfile, ITimeEvent> eventDic = new Dictionary<BuildingProfile, ITimeEvent>();
    // 正在收矿的建筑
    private Dictionary<BuildingProfile, BuildingHarvestEvent> harvestDic = new Dictionary<BuildingProfile, BuildingHarvestEvent>();

    /// <summary>
    /// Comes from an as-cast in Enter, so it is null if Enter receives a mediator of another type.
    /// </summary>
    private BuildingPortMediator mediator;

    /// <summary>
    /// The building lifted off the grid by a drag. OnMoveBuild sets it, and ConfirmMove, CancelMove
    /// and the swipe-end paths clear it. ConfirmMove leaves it set for a new building.
    /// </summary>
    private BuildingUnitController movingBuilding;
    /// <summary>
    /// The building whose info panel and selection effect are showing. Drags act only on this
    /// building, and CancelSelect clears it and shows its frame again.
    /// </summary>
    private BuildingUnitController selectBuilding;
    /// <summary>
    /// The new building waiting for the server's build reply. CreateNewBuilding sets it, and
    /// BuildSucceedResponse and CancelNewBuilding clear it.
    /// </summary>
    private BuildingUnitController confirmBuilding;

    /// <summary>
    /// The request messages are created on first use and then reused. Their fields are overwritten
    /// before each send.
    /// </summary>
    private NetProto.Proto.construction_move_info moveInfo;
    /// <summary>
    /// Shared by the harvest, upgrade, immediate-complete, cancel-upgrade and cancel-build
    /// requests, which only set its id.
    /// </summary>
    private NetProto.Proto.construction_id_info buildInfo;
    private NetProto.Proto.construction_build_info buildConfirmInfo;

    /// <summary>
    /// Lets InitBuilding do its work only once per Enter. Exit resets it.
    /// </summary>
    private bool isBuildingInited;
    /// <summary>
    /// Tracks whether the four gesture handlers are subscribed, so RegisterTouchEvent and
    /// UnRegisterTouchEvent never add or remove them twice.
    /// </summary>
    private bool isTouchable;
    /// <summary>
    /// True while a new building is being placed and confirmed. In this state taps and SetUIState
    /// do nothing, a swipe starts without a hit test, and a dragged new building is kept out of the
    /// grid cells.
    /// </summary>
    private bool isNewBuilding;
    /// <summary>
    /// Result of the last drop: OnSwipeEnd sets it false after an invalid drop and true after a
    /// valid one. Enter starts it at true.
    /// </summary>
    public bool isCanPlace;
    // 距离上次点击的时间
    private float timeSinceLastCalled;
    /// <summary>
    /// Gates OnMoveBuild. OnSwipeStart sets it when the press lands on the selected building, or on
    /// any press during new-building placement, and every swipe end clears it.
    /// </summary>
    private bool isSwipeStart;

    private float delay = 1f;

    public BuildingController() { }

    /// <summary>
    /// Order matters here. The sub-controllers and UI panels are wired, and the grid, effect and
    /// audio helpers initialised, before InitBuilding creates models and hands them to
    /// buildingEffect. Touch handlers are not subscribed here; that needs a call to
    /// RegisterTouchEvent.
    /// </summary>
    public override void Enter(IMediator m)
    {
        base.Enter(m);
        mediator = m as BuildingPortMediator;// 获取母港中介

        // Each ship controller receives the same mediator object that was passed in.
        constructionShipController.Enter(m);
        transportShipCont.Enter(m);
        garrisonShipCont.Enter(m);

        // 保存当前建筑界面的引用
        UIBase<BuildingUI>.Instance.SetController(this);
        UIBase<BuildingListUI>.Instance.SetController(this);
        UIBase<MakePlaneUI>.Instance.SetController(this);

        CameraController.Instance.UnLocked = true;
        UIBase<BuildingDetailUI>.Instance.SetController(this);
        UIBase<PortUI>.Instance.SetController(this);
        CampGridsManager.Instance.Init();
        buildingEffect.Init();
        buildingAudio.Init();

        RegisterEventListener();

        // Placement state is reset on every entry, so a new building left over from an earlier
        // visit cannot block taps.
        isNewBuilding = false;
        isCanPlace = true;
        InitBuilding();
    }

    /// <summary>
    /// Grid contents and models are cleared and isBuildingInited is reset, so the next Enter's
    /// InitBuilding rebuilds everything from the construction list. The camera is left unlocked,
    /// and all three building references are dropped.
    /// </summary>
    public override void Exit()
    {
        base.Exit();

        constructionShipController.Exit();
        transportShipCont.Exit();
        garrisonShipCont.Exit();
        CameraController.Instance.UnLocked = true;
        CampGridsManager.Instance.Clear();
        builder.Clear();
        buildingEffect.Exit();
        buildingAudio.Exit();
        UnRegisterTouchEvent();
        UnRegisterEventListener();
        movingBuilding = null;
        selectBuilding = null;
        confirmBuilding = null;
        isBuildingInited = false;
    }

    /// <summary>
    /// Ticks the construction and transport ship controllers every frame. Building timers run on
    /// TimeManager instead.
    /// </summary>
    public override void Update()
    {
        base.Update();
        constructionShipController.Update();
        transportShipCont.Update();
    }

    public void InitBuilding()
    {
        // With an empty construction list nothing is built and isBuildingInited stays false, so a
        // later call, such as after the building info reply, can initialise.
        if (Singleton<UserManager>.Instance.GetConstructionList().Count == 0)
        {
            return;
        }

        // Only the first call with a non-empty list does the work. Later calls in the same session
        // do nothing until Exit resets the flag.
        if (!isBuildingInited)
        {
            LoadExistingBuilding();

            // The flag checks run after LoadExistingBuilding, so every model exists and every
            // timer has started before the upgrade, harvest, repair and defence events go out.
            CheckCanUpgrade();
            CheckRedFlag();

            CheckShowRepairFlag();
            CheckShowDefFlag();

            constructionShipController.Init();
            isBuildingInited = true;
            // BuildingInited is sent before the transport and garrison data are initialised, so
            // listeners must not rely on them yet.
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.BuildingInited);
            transportShipCont.InitData();
            garrisonShipCont.InitData();
        }
    }

    /// <summary>
    /// Read-only view of selectBuilding. It is null when nothing is selected.
    /// </summary>
    public BuildingUnitController SelectBuilding
    {
        get
        {
            return selectBuilding;
        }
    }

    // 检查是否需要显示出收矿提示
    private void CheckRedFlag()
    {
        List<BuildingProfile> buildingList = Singleton<UserManager>.Instance.GetConstructionList();
        for (int i = 0; i < buildingList.Count; i++)
        {
            BuildingProfile building = buildingList[i];
            // Characteristic entries are matched by substring, so any entry that contains "res"
            // makes the building count as a resource building.
            for (int j = 0; j < building.Characteristic.Count; j++)
            {
                if (building.Characteristic[j].Contains("res") == true)
                {
                    // The flag is shown as soon as any resource building is full. Otherwise it is
                    // cleared once after the scan.
                    if (building.StoredResource >= building.HarvestLimit)
                    {
                        SendRedFlag(true);
                        return;
                    }
                }
            }
        }

        SendRedFlag(false);
    }

    /// <summary>
    /// The red-flag state goes out as the BuildConstSuccess event, with the bool as its parameter.
    /// </summary>
    private void SendRedFlag(bool show)
    {
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.BuildConstSuccess, show);
    }

    /// <summary>
    /// ResourceChange rechecks upgrade eligibility, BuildingUpgradeDone swaps models when needed,
    /// and PortCancelSelect clears the selection.
    /// </summary>
    private void RegisterEventListener()
    {
        Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.ResourceChange, CheckCanUpgrade);
        Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.BuildingUpgradeDone, OnUpgradeDone);
        Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.PortCancelSelect, CancelBuildingSelect);
    }

    /// <summary>
    /// Removes every harvest timer from TimeManager and then empties harvestDic, so
    /// StartHarvestEvent can add fresh timers afterwards.
    /// </summary>
    private void StopAllHarvestEvent()
    {
        foreach (BuildingHarvestEvent te in harvestDic.Values)
        {
            TimeManager.Instance.RemoveTimeEvent(te);
        }

        harvestDic.Clear();
    }

    /// <summary>
    /// Does the same cleanup for the build, upgrade and repair timers. With an empty dictionary it
    /// does nothing.
    /// </summary>
    private void StopAllBuildingEvent()
    {
        if (eventDic.Count != 0)
        {
            Dictionary<BuildingProfile, ITimeEvent>.Enumerator enumerator = eventDic.GetEnumerator();
            while (enumerator.MoveNext())
            {
                TimeManager.Instance.RemoveTimeEvent(enumerator.Current.Value);
            }

            eventDic.Clear();
            enumerator.Dispose();
        }
    }

    /// <summary>
    /// Stops and forgets the harvest timer for one building and ignores a building that has none.
    /// After this, StartHarvestEvent can start a new timer for that building.
    /// </summary>
    public void RemoveHarvestEvent(BuildingProfile building)
    {
        if (harvestDic.ContainsKey(building))
        {
            BuildingHarvestEvent tte = harvestDic[building];
            TimeManager.Instance.RemoveTimeEvent(tte);
            harvestDic.Remove(building);
        }
    }

    /// <summary>
    /// Each request type has a success reply handler and a failure reply handler. The handlers
    /// return null and act only through side effects on profiles, timers, UI and events.
    /// </summary>
    protected override void OnRegisterNetHandler()
    {
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.construction_move_succeed_ack, MoveSucceedResponse);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.construction_move_faild_ack, MoveFailedResponse);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.construction_harvest_succeed_ack, HarvestResSucceedResponse);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.construction_harvest_faild_ack, HarvestResFailedResponse);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.construction_upgrade_succeed_ack, UpgradeSucceedResponse);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.construction_upgrade_faild_ack, UpgradeFailedResponse);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.construction_clearcd_succeed_ack, ImmediatelyCompletedSucceedResponse);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.construction_clearcd_faild_ack, ImmediatelyCompletedFailedResponse);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.construction_cancel_upgrade_succeed_ack, UpgradeCancelSucceedResponse);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.construction_cancel_upgrade_faild_ack, UpgradeCancelFailedResponse);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.construction_cancel_succeed_ack, BuildCancelSucceedResponse);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.construction_cancel_faild_ack, BuildCancelFailedResponse);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.construction_build_succeed_ack, BuildSucceedResponse);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.construction_build_faild_ack, BuildFailedResponse);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.fix_base_success_ask, RepairSucceedResponse);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.fix_base_fail_ask, RepairFailedResponse);

        // StarRealmMediator::RegisterNetHandle里会调用多次，所以使用bool变量做拦截
        if (!register)
        {
            Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.BulletTime, CheckBulletTime);
            register = true;
        }
    }

    // 初始化时检查已有建筑
    private void LoadExistingBuilding()
    {
        float deltaTime = 0;
        List<BuildingProfile> buildingList = Singleton<UserManager>.Instance.GetConstructionList();
        // For each profile the model is built first, and then its harvest, job and damage state is
        // restored. The job branches are exclusive and checked in upgrade, build, repair order, so
        // a profile with both upgrade and build time left gets only the upgrade timer.
        for (int i = 0; i < buildingList.Count; i++)
        {
            BuildingProfile building = buildingList[i];
            // 创建建筑
            BuildingUnitController unit = builder.Build(building);
            // 如果有储存的资源，显示产出气泡
            if (building.StoredResource > 0)
            {
                // This may send true once for each stocked building. CheckRedFlag in InitBuilding
                // later recomputes the flag from HarvestLimit, so a building with some stock that
                // is not full ends with the flag cleared.
                SendRedFlag(true);
                Singleton<EventCenter>.Instance.SendEvent(EnumEventType.HarvestResource, building);
            }

            for (int j = 0; j < building.Characteristic.Count; j++)
            {
                // A building can have several characteristics containing "res".
                // StartHarvestEvent's duplicate check keeps this to one timer.
                if (building.Characteristic[j].Contains("res") == true)
                {
                    // Full buildings get no timer here. StartHarvestEvent would skip them anyway.
                    if (building.StoredResource < building.HarvestLimit)
                    {
                        StartHarvestEvent(building, false);
                    }
                }
            }

            // 如果有待升级时间，继续计算升级
            if (building.UpgradeLeftTime > 0)
            {
                // deltaTime is always 0 here, so the stored remaining times are used unchanged.
                building.UpgradeLeftTime -= (uint)deltaTime;
                StartUpgrade(building);
            }
            // 如果有待建造时间，继续计算建造
            else if (building.BuildTLeftime > 0)      // 建造时间还没到
            {
                building.BuildTLeftime -= (uint)deltaTime;
                StartBuild(building);
            }
            // 如果有待修理时间，继续计算修理
            else if (building.RepairLeftTime > 0)      // 修理时间还没到
            {
                building.RepairLeftTime -= (uint)deltaTime;
                StartRepair(building);
            }

            // 如果建筑生命有损伤
            if (building.CurrentHp < building.MaxHp)
            {
                // Damaged buildings are announced whether or not a job is running on them.
                Singleton<EventCenter>.Instance.SendEvent(EnumEventType.BuildingHurt, building);
            }

            // The effect helper is told about each model only after that building's state has been
            // restored.
            buildingEffect.OnBuildingCreated(unit);
        }
    }

    // 创建一个提前决定好位置的新建筑，用于确认建造
    public void CreateNewBuilding(BuildingProfile building)
    {
        // confirmBuilding is set before the grid search, so the no-room branch can remove the
        // temporary model through it.
        BuildingUnitController newUC = builder.CreateController(building);
        confirmBuilding = newUC;

        Game.GridObject.Grid grid = CampGridsManager.Instance.AutoGetCanBuildGrid(newUC);
        if (grid == null)
        {
            // No free grid for the new building: show a tip and drop the temporary model before
            // anything else is changed.
            string str = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(50205).text;
            UIBase<ShowTipsUI>.Instance.ShowTips(str);
            builder.RemoveModel(confirmBuilding);
            confirmBuilding = null;
            return;
        }

        // SetUIState is called before isNewBuilding becomes true, because SetUIState returns early
        // while a new building is being placed. Swapping these two lines would leave the port bar
        // showing during placement.
        SetUIState(false);
        isNewBuilding = true;
        CameraController.Instance.UnLocked = false;
        // Grid coordinates are cast to ushort, which matches the Pos and request fields.
        newUC.GridPos = new Pos((ushort)grid.X, (ushort)grid.Y);
        // SetBuildingPosition runs after GridPos is set, and Position is read only after it, so
        // the camera offset below is applied to the placed model.
        builder.SetBuildingPosition(newUC);

        Vector3 pos = newUC.Position;
        // Fixed camera offset from the new building so the confirm view frames it.
        pos += new Vector3(-32, 55, 38);

        CameraController.Instance.SetPosition(pos);
        UIBase<BuildingUI>.Instance.ShowBuildConfirmUI(building);
        // The new building becomes the selection. This lets OnSwipeStart begin a drag on it and
        // lets CancelNewBuilding's CancelSelect clear it.
        selectBuilding = newUC;
        buildingEffect.ShowSelectModelEffect(selectBuilding);
    }

    // 取消新建筑建造
    public void CancelNewBuilding()
    {
        // The effect helper is given the building's grid rectangle before the model is removed and
        // the reference dropped. This is also the path BuildFailedResponse takes.
        buildingEffect.StoreBuildingGridRect(confirmBuilding);
        builder.RemoveModel(confirmBuilding);
        confirmBuilding = null;

        buildingEffect.StopAllModelEffect();
        isNewBuilding = false;

        // movingBuilding may still hold the new building after a drag, because ConfirmMove keeps
        // it for new buildings. It is dropped here without touching the grid cells, which the new
        // building never entered.
        movingBuilding = null;
        CancelSelect();
    }

    /// <summary>
    /// Listener for PortCancelSelect. The event data is ignored.
    /// </summary>
    public void CancelBuildingSelect(GameEvent eventData) { CancelSelect(); }

    public void RegisterTouchEvent()
    {
        // The isTouchable check makes repeated calls harmless. Exit undoes the subscription
        // through UnRegisterTouchEvent.
        if (isTouchable == true)
        {
            return;
        }

        isTouchable = true;

        InputManager.Instance.simpleTapEvent += OnClickBuild;
        InputManager.Instance.swipeEndEvent += OnSwipeEnd;
        InputManager.Instance.swipeEvent += OnMoveBuild;
        InputManager.Instance.swipeStartEvent += OnSwipeStart;
    }

    public void UnRegisterTouchEvent()
    {
        if (isTouchable == false)
        {
            return;
        }

        isTouchable = false;
        InputManager.Instance.simpleTapEvent -= OnClickBuild;
        InputManager.Instance.swipeEndEvent -= OnSwipeEnd;
        InputManager.Instance.swipeEvent -= OnMoveBuild;
        InputManager.Instance.swipeStartEvent -= OnSwipeStart;
    }

    /// <summary>
    /// 处理通过左右滑动，导致镜头回转，模型可能还在可见范围内，但产生了选择的问题
    /// </summary>
    public void OtherClick()
    {
        // Looks up one named scene object and selects whatever grid content sits under its local
        // position, as a tap there would. Nothing happens if the object is missing, the position
        // holds no content, or that content is already selected.
        GameObject bd = GameObject.Find("CampRoot/SceneRoot/MapNode/BuildNode/airport_01");
        if (bd != null)
        {
            Vector3 pos = bd.transform.localPosition;
            Debug.Log("pos:" + pos);
            IGridObject content = CampGridsManager.Instance.GetContentInPosition(pos);
            if (content != null)
            {
                // Uses the object's localPosition as the lookup point, whereas OnClickBuild uses
                // the world-space point where the ray hits.
                BuildingUnitController uc = content as BuildingUnitController;
                if (uc != selectBuilding)
                {
                    if (movingBuilding != null && movingBuilding != uc)
                    {
                        CancelMove();
                    }

                    selectBuilding = uc;
                    CameraController.Instance.SetFiledLimit(-2, -73, 73, 4);
                    UIBase<BuildingUI>.Instance.ShowBuildingInfo(selectBuilding.GetProfile());
                    buildingEffect.ShowSelectModelEffect(selectBuilding);
                    Singleton<EventCenter>.Instance.SendEvent(EnumEventType.ClickBuilding, selectBuilding.GetProfile());
                    CameraController.Instance.UnLocked = false;
                    SetUIState(false);
                }
            }
        }
    }

    // 建筑界面的触摸按下事件回调
    private void OnClickBuild(Gesture gesture)
    {
        Debug.Log("OnClickBuild");
        // 高优先级，点击了引导触碰区域，不响应
        if (UIBase<GuideUI>.Instance.IsVisible == true)
        {
            return;
        }

        if (InputManager.Instance.IsTouchOnUI == true)
        {
            return;
        }

        // During new-building placement taps are ignored completely. The confirm UI and drags
        // handle that state.
        if (isNewBuilding == true)
        {
            return;
        }

        // The picking ray only hits colliders on the Water layer. CampGridsManager then maps the
        // hit point to a grid cell, so a building is picked by the cell under the finger and not
        // by any collider on its model.
        Ray ray = Camera.main.ScreenPointToRay(gesture.position);
        RaycastHit hit;

        // 选择建筑
        if (Physics.Raycast(ray, out hit, 1e9f, 1 << LayerMask.NameToLayer("Water")) == true)
        {
            Vector3 pos = hit.point;
            IGridObject content = CampGridsManager.Instance.GetContentInPosition(pos);
            if (content != null)        //点击在建筑上
            {
                BuildingUnitController uc = content as BuildingUnitController;
                // Tapping the building that is already selected does nothing. Selecting a
                // different building first ends a drag in progress on another one, which puts that
                // building back in its old cells.
                if (uc != selectBuilding)
                {
                    if (movingBuilding != null && movingBuilding != uc)
                    {
                        CancelMove();
                    }
                    selectBuilding = uc;
                    SetUIState(false);
                    // Selection applies one set of camera field limits, and OnSwipeEnd applies
                    // another after a drag.
                    CameraController.Instance.SetFiledLimit(-2, -73, 73, 4);
                    UIBase<BuildingUI>.Instance.ShowBuildingInfo(selectBuilding.GetProfile());
                    buildingEffect.ShowSelectModelEffect(selectBuilding);
                    Singleton<EventCenter>.Instance.SendEvent(EnumEventType.ClickBuilding, selectBuilding.GetProfile());
                    CameraController.Instance.UnLocked = false;
                }
            }
            else                //点击不在建筑上
            {
                Debug.Log("pos2");
                // While a drag is pending, a tap on empty cells cancels it only if the tap falls
                // outside the dragged model's footprint. Example: Size.X 3 and CellSize 10 give a
                // half-width of 15, so a tap 12 units away on x, and within the half-depth on z,
                // keeps the drag.
                if (movingBuilding != null)
                {
                    // 拖动建筑点击时，可能会点击到空的模型
                    if (Mathf.Abs(pos.x - movingBuilding.Position.x) > (movingBuilding.Size.X * CampGridsManager.Instance.CellSize) / 2 ||
                        Mathf.Abs(pos.z - movingBuilding.Position.z) > (movingBuilding.Size.Y * CampGridsManager.Instance.CellSize) / 2)
                    {
                        CancelMove();
                        CancelSelect();
                    }
                }
                else
                {
                    CancelSelect();
                }
                // The port bar is shown again after any tap on empty cells, even when the drag was
                // kept.
                SetUIState(true);
            }
        }
        else        //点击在建筑外   
        {
            CancelSelect();
            SetUIState(true);
        }
    }

    // 是否显示建筑栏界面
    private void SetUIState(bool isActive)
    {
        // While a new building is being placed, the port bar stays as it is.
        if (isNewBuilding == true)
        {
            return;
        }

        // Skipped when the port UI already has the requested visibility, so the bubble root is not
        // toggled again.
        if (isActive == UIBase<PortUI>.Instance.IsVisible)
        {
            return;
        }
        UIBase<PortUI>.Instance.SetVisible(isActive);
        UIBase<BuildingUI>.Instance.SetVisible(true);
        UIBase<BuildingUI>.Instance.SetBubbleRootState(isActive);
    }

    private void OnMoveBuild(Gesture gesture)
    {
        // Called on every swipe update. Each call lifts the selected building off its cells and
        // snaps its model under the finger. The grid is written again only by ConfirmMove or
        // CancelMove.
        Debug.Log("OnMoveBuild");
        Debug.Log(isSwipeStart);
        if (isSwipeStart == false)
        {
            return;
        }
        // 高优先级，引导触发时不响应
        if (UIBase<GuideUI>.Instance.IsVisible == true)
        {
            return;
        }
        // Buildings still under construction (BuildTLeftime > 0) cannot be dragged.
        if (selectBuilding != null && selectBuilding.GetProfile().BuildTLeftime == 0)
        {
            CameraController.Instance.UnLocked = false;
            Ray ray = Camera.main.ScreenPointToRay(gesture.position);
            RaycastHit hit;

            // 移动建筑
            if (Physics.Raycast(ray, out hit, 1e9f, 1 << LayerMask.NameToLayer("Water")) == true)
            {
                CampGridsManager.Instance.SetGridsVisible(true);
                // The building leaves its cells while being dragged. CancelMove or ConfirmMove
                // puts it back.
                CampGridsManager.Instance.RemoveCellContent(selectBuilding);
                movingBuilding = selectBuilding;
                // 建筑是否超出可见区域
                if (IsCameraShow(movingBuilding.UnitTransform) == true)
                {
                    CameraController.Instance.DragTarget = null;
                }
                else
                {
                    CameraController.Instance.DragTarget = movingBuilding.UnitTransform;
                }

                // The snapped centre is computed from the footprint size and the hit point, and
                // only the model moves. GridPos keeps the old cell until the drop.
                Vector3 centerpos = CampGridsManager.Instance.GetCorrectCenterPos(selectBuilding.Size, hit.point);
                selectBuilding.UnitTransform.localPosition = centerpos;
                // The grid rectangle effect is updated to the model's new position on every step.
                buildingEffect.SetGridRectStatus(selectBuilding);
            }
        }
        else
        {
            // With no draggable selection the camera is unlocked and any leftover movingBuilding
            // reference is dropped.
            CameraController.Instance.UnLocked = true;
            movingBuilding = null;
        }
    }

    // 拖动建筑之前检查点击位置是不是在建筑模型范围内，拖动状态会影响城镇相机的自动拖动
    private void OnSwipeStart(Gesture gesture)
    {
        Debug.Log("OnSwipeStart");
        // A swipe becomes a drag only when it starts on the selected building. Swipes that start
        // elsewhere leave isSwipeStart false, so OnMoveBuild ignores them.
        if (selectBuilding == null)
        {
            Debug.Log("selectBuilding是空的");
            return;
        }
        // 高优先级，引导触发时不响应
        if (UIBase<GuideUI>.Instance.IsVisible == true)
        {
            return;
        }
        // 点击的位置在UI上
        if (InputManager.Instance.IsTouchOnUI == true)
        {
            return;
        }

        // 预备建造的建筑直接进入拖动状态
        if (isNewBuilding == true)
        {
            isSwipeStart = true;
            return;
        }
        Ray ray = Camera.main.ScreenPointToRay(gesture.position);
        RaycastHit hit;

        // Uses the same Water-layer raycast and cell lookup as OnClickBuild, so "on the building"
        // means on one of its grid cells.
        if (Physics.Raycast(ray, out hit, 1e9f, 1 << LayerMask.NameToLayer("Water")) == true)
        {
            Vector3 pos = hit.point;
            IGridObject content = CampGridsManager.Instance.GetContentInPosition(pos);
            if (content != null)
            {
                BuildingUnitController uc = content as BuildingUnitController;
                if (uc == selectBuilding)
                {
                    isSwipeStart = true;
                }
            }
        }
    }

    private void OnSwipeEnd(Gesture gesture)
    {
        // isSwipeStart is cleared before the guide check, so a drag never carries over into the
        // next swipe, even when the rest of this handler is skipped.
        isSwipeStart = false;
        Debug.Log("OnSwipeEnd");
        // 高优先级，引导触发时不响应
        if (UIBase<GuideUI>.Instance.IsVisible == true)
        {
            return;
        }

        // The drop position is worked out from the model's centre, which is where OnMoveBuild left
        // it, not from the finger position.
        if (movingBuilding != null)
        {
            Vector3 pos = movingBuilding.Position;
            // Moves from the building's centre to its first cell. Example: a width of 3 gives an
            // offset of 1 cell, and a width of 2 gives 0.5.
            float x = (movingBuilding.Size.X / 2f) - 0.5f;
            float z = (movingBuilding.Size.Y / 2f) - 0.5f;
            Vector3 worldpos = new Vector3(pos.x - CampGridsManager.Instance.CellSize * x, 0, pos.z - CampGridsManager.Instance.CellSize * z);
            CameraController.Instance.DragTarget = null;
            CameraController.Instance.SetFiledLimit(30, -80, 80, -30);
            Game.GridObject.Grid newGrid = CampGridsManager.Instance.GetGridByWorldPos(worldpos);

            // Invalid drop: the building goes back to its old cells and a new building stays
            // selected.
            if (!CampGridsManager.Instance.IsStartGridCanPutContent(newGrid, movingBuilding))
            {
                isCanPlace = false;
                string str = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(50092).text;
                UIBase<ShowTipsUI>.Instance.ShowTips(str);
                CancelMove();

                if (isNewBuilding == false)
                {
                    CancelSelect();
                }
                SetUIState(true);
                movingBuilding = null;
                return;
            }
            else
            {
                // Dropped on the same cell: nothing is sent, and the building goes back to its cells.
                if (newGrid.X == movingBuilding.GridPos.X)
                {
                    if (newGrid.Y == movingBuilding.GridPos.Y)
                    {
                        CancelMove();
                        return;
                    }
                }
            }

            // Reached only for a valid drop onto a different cell. A same-cell drop returns above
            // and keeps the previous value.
            isCanPlace = true;
            // 移动建造点
            if (isNewBuilding == false)
            {
                // An existing building is moved on the server. A new building only stores the
                // position until the build request.
                SendConstructionMove(movingBuilding.InstanceID, (ushort)newGrid.X, (ushort)newGrid.Y);
            }

            // The new grid position is applied locally right after the move request is sent,
            // without waiting for the server's reply.
            Pos pos1 = new Pos((ushort)newGrid.X, (ushort)newGrid.Y);
            ConfirmMove(pos1);

            // Ship trails are cleared after every committed move.
            constructionShipController.ClearTrails();
            transportShipCont.ClearTrails();
            garrisonShipCont.ClearTrails();
        }
        else
        {
            // With nothing being moved, a swipe end clears both the move and the selection.
            CancelMove();
            CancelSelect();
            SetUIState(true);
        }
        // Runs after either branch. In new-building mode SetUIState returns at once, so the port
        // bar stays hidden during placement.
        SetUIState(true);
    }

    /// <summary>
    /// 建筑是否在可见区域内
    /// </summary>
    /// <returns><c>true</c>, if camera show was ised, <c>false</c> otherwise.</returns>
    /// <param name="fight_obj">Fight object.</param>
    public bool IsCameraShow(Transform fight_obj)
    {
        // Example: a viewport point of (0.5, 0.85) lies outside the band because y is above 0.8,
        // so OnMoveBuild makes the camera follow the model.
        Vector3 target_Pos = Camera.main.WorldToViewportPoint(fight_obj.position);

        // Counts as visible only inside the 10%–80% band of the viewport on both axes.
        if (target_Pos.x >= 0.1f && target_Pos.x <= 0.8f
            && target_Pos.y >= 0.1f && target_Pos.y <= 0.8f)
        {
            return true;
        }

        return false;
    }

    private void ConfirmMove(Pos pos)
    {
        // For an existing building the new cells are written, the drag ends and the selection is
        // cleared. For a new building the drag reference and selection are kept, and the GridPos
        // set here is what SendBuildRequest later sends.
        CampGridsManager.Instance.SetGridsVisible(false);
        // A new building is not written into the cells until the build is confirmed.
        movingBuilding.GridPos = pos;

        if (isNewBuilding == false)
        {
            CampGridsManager.Instance.SetCellContent(movingBuilding);
            movingBuilding = null;
            CancelSelect();
        }
    }

    public void CancelSelect()
    {
        // Does nothing when nothing is selected. Otherwise the selection frame is shown again, all
        // model effects stop, the info panel hides and the camera is unlocked.
        if (selectBuilding != null)
        {
            buildingEffect.SetFrameVisible(selectBuilding, true);
            selectBuilding = null;
            buildingEffect.StopAllModelEffect();
            UIBase<BuildingUI>.Instance.HideBuildingInfo();
            CameraController.Instance.UnLocked = true;
        }
    }

    public void CancelMove()
    {
        if (movingBuilding != null)
        {
            Debug.Log("取消移动");
            CampGridsManager.Instance.SetGridsVisible(false);
            // The model returns to the world position of its unchanged GridPos, because a drag
            // only moves the model.
            movingBuilding.UnitTransform.localPosition = CampGridsManager.Instance.GetContentWorldPos(movingBuilding);
            // A new building was never in the cells, so only its model goes back.
            if (isNewBuilding == false)
            {
                CampGridsManager.Instance.SetCellContent(movingBuilding);
            }
            movingBuilding = null;
        }
    }

	// 开始计算建筑收矿
    public void StartHarvestEvent(BuildingProfile building, bool isNewStart)
    {
        // At most one harvest timer per building. A repeat call while a timer runs is ignored,
        // even if isNewStart differs.
        if (harvestDic.ContainsKey(building))
        {
            return;
        }

        // 如果超出收集上限，则不计时
        if (building.StoredResource >= building.HarvestLimit)
        {
            return;
        }

        BuildingHarvestEvent harvest = new BuildingHarvestEvent();

        // 计算建筑的产出频率
        float repeatTime = 3600f / building.ResourceOutput.ItemQuantity;
        // Example: an ItemQuantity of 60 gives a 60-second interval. When resuming after load with
        // a ResPassTime of 20, the first tick comes after 40 seconds, while a new start waits the
        // full 60. Later ticks repeat every 60 seconds.
        if (!isNewStart)
        {
            float resPassTime = building.ResPassTime;
            float rPT = repeatTime - resPassTime;
            harvest.DelayTime = rPT;
        }
        else
        {
            harvest.DelayTime = repeatTime;
        }
        harvest.RepeatInterval = repeatTime;

        // The event receives this controller through SetParam. harvestDic keeps the event so
        // RemoveHarvestEvent and StopAllHarvestEvent can stop it.
        harvest.SetParam(building, this);
        TimeManager.Instance.AddTimeEvent(harvest);
        harvestDic.Add(building, harvest);
    }

    private void CheckHarvestTip(BuildingProfile building)
    {
        // Sends HarvestResource only when the stored amount is exactly zero.
        if (building.StoredResource == 0)
        {
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.HarvestResource, building);
        }
    }

    public void RemoveBuildingEvent(BuildingProfile building)
    {
        // Only drops the dictionary entry and does not stop the timer, so the reply handlers call
        // RemoveTimeEvent first. Afterwards StartBuild, StartUpgrade or StartRepair can add a new
        // timer for the building.
        eventDic.Remove(building);
    }

    private void OnUpgradeDone(GameEvent mEvent)
    {
        // The event parameter must be a BuildingUpgradeInfo carrying the profile and the model
        // name to compare with the profile's current figure.
        BuildingUpgradeInfo info = mEvent.Param as BuildingUpgradeInfo;

        BuildingProfile building = info.building;
        string oldModelname = info.modelName;
        UpgradeDone(building, oldModelname);
    }

    // 升级完成时检查是否需要更换模型
    private void UpgradeDone(BuildingProfile building, string modelName)
    {
        // Buildings without a live model are skipped, and so is the upgrade check at the end.
        if (building.UnitController == null || building.UnitController.UnitTransform == null)
        {
            return;
        }

        ConstructionFigureConfig fig = Singleton<DataCenter>.Instance.GetConfigData<ConstructionFigureConfig>(building.FigureID);
        // When the figure's model differs from the given name, the old object is renamed, deleted
        // through the asset manager and rebuilt by builder.Build from the updated profile.
        // Otherwise the existing model stays.
        if (fig.model != modelName)
        {
            building.UnitController.UnitTransform.gameObject.name = modelName;
            Summoner.AssetManager.DeleteAsset(building.UnitController.UnitTransform.gameObject);
            BuildingUnitController newUC = builder.Build(building);
            buildingEffect.SetFrameVisible(newUC, true);
        }
        // Runs whether or not the model changed, so eligibility at the new level is announced.
        CheckCanUpgrade();
    }

    // 检查当前建筑是否满足可升级的条件
    public bool IsCanUpgrade(BuildingProfile building)
    {
        // 工程位数量减去已占用的工程位数量大于0时，可以进行升级
        uint maxEB = Singleton<UserManager>.Instance.GetEngineeringAmount();
        // Both operands are uint. If the occupied count ever exceeds the maximum, this wraps to a
        // huge value instead of going negative, and the eb <= 0 check below then passes.
        uint eb = maxEB - Singleton<UserManager>.Instance.GetUnderBuildingCount();

        // 没有剩余工位，不能升级
        if (eb <= 0) { return false; }

        // 建筑生命值不满，不能升级
        if (building.CurrentHp < building.MaxHp) { return false; }

        // 当前建筑	已经是最高等级，不能升级
        if (building.Level >= building.MaxLevel) { return false; }

        // 等级改造中，建造中，修理中，不能升级
        if (building.UpgradeLeftTime > 0 || building.BuildTLeftime > 0 || building.RepairLeftTime > 0)
        {
            return false;
        }

        // 母港等级不满足当前建筑的升级条件，不能升级
        if (IsNextBuildingMeetPlayerLV(building) == false) { return false; }
        // 指挥中心等级不满足当前建筑的升级条件，不能升级
        if (IsNeetCommandCenterLV(building) == false) { return false; }

        // 资源是否充足
        ConstructionConfig nextData = Singleton<DataCenter>.Instance.GetConfigData<ConstructionConfig>(building.ConfigId + 1);

        // 最大等级时，nextData会返回null
        if (nextData == null) { return false; }

        // Every consumption entry for the next level must be covered. The loop stops at the first
        // resource that is short.
        for (int i = 0; i < nextData.BuildConsumption.Count; i++)
        {
            if (IsHaveEnoughResource(nextData, i) == false)
            {
                return false;
            }
        }

        return true;
    }

    // 检查资源是否充足
    public bool IsHaveEnoughResource(ConstructionConfig nextData, int i)
    {
        // Example: with 90 owned and an ItemQuantity of 100, entry i fails. The index must lie
        // within BuildConsumption.
        BuildConsumptionData con = nextData.BuildConsumption[i];
        int owned = Singleton<UserManager>.Instance.GetResouceAmount((uint)con.ItemId);
        if (owned < con.ItemQuantity)
        {
            return false;
        }
        return true;
    }

    // 检查下一等级的建筑是否满足母港的要求
    public bool IsNextBuildingMeetPlayerLV(BuildingProfile building)
    {
        // ConfigId + 1 is taken as the next level's config. Unlike IsCanUpgrade, this method does
        // not check for null, so callers must rule out max level first.
        ConstructionConfig data = Singleton<DataCenter>.Instance.GetConfigData<ConstructionConfig>(building.ConfigId + 1);
        // Example: if the next level needs playerLv 10, a level-10 player passes and a level-9
        // player does not.
        if (data.playerLv <= Singleton<UserManager>.Instance.PlayerLevel)
        {
            return true;
        }
        return false;
    }

    // 检查下一等级的建筑是否满足指挥中心的等级要求
    public bool IsNeetCommandCenterLV(BuildingProfile building)
    {
        ConstructionConfig data = Singleton<DataCenter>.Instance.GetConfigData<ConstructionConfig>(building.ConfigId + 1);
        // 前置Id减去 指挥中心前置Id
        int levelNeeded = int.Parse(data.frontId) - 10100;
        // Example: a frontId of "10103" gives levelNeeded 3, so a level of 2 returned for 10100
        // fails, and 3 or more passes.
        uint commandLv = Singleton<UserManager>.Instance.GetBuildingLevel(10100);
        if (commandLv < levelNeeded)
        {
            return false;
        }
        return true;
    }

    // 返回 时分秒 格式时间，传入参数为秒数
    public string GetTimeString(uint iSecond)
    {
        // The hour is not capped, so times past 99 hours show three or more digits. Example: 3725
        // seconds gives "01:02:05".
        uint hour = iSecond / 3600;
        uint min = (iSecond % 3600) / 60;
        uint sec = iSecond % 60;
        string minSTR = null;
        string secSTR = null;
        string hourSTR;

        // Values under 10 get a leading zero, and larger values are written as they are.
        if (hour < 10)
        {
            hourSTR = "0" + hour;
        }
        else
        {
            hourSTR = hour.ToString();
        }

        if (min < 10)
        {
            minSTR = "0" + min;
        }
        else
        {
            minSTR = min.ToString();
        }

        if (sec < 10)
        {
            secSTR = "0" + sec;
        }
        else
        {
            secSTR = sec.ToString();
        }

        return hourSTR + ":" + minSTR + ":" + secSTR;
    }

    public void SendBuildRequest(BuildingProfile building)
    {
        // Sends the building's Type and GridPos. The reply is handled by BuildSucceedResponse or
        // BuildFailedResponse.
        if (buildConfirmInfo == null)
        {
            buildConfirmInfo = new construction_build_info();
        }

        buildConfirmInfo.tid = building.Type;
        buildConfirmInfo.x = building.GridPos.X;
        buildConfirmInfo.y = building.GridPos.Y;
        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.construction_build_req, buildConfirmInfo);
    }

    // 移动建造的建筑
    private void SendConstructionMove(ulong iID, ushort iGridX, ushort iGridY)
    {
        // Only OnSwipeEnd calls this, and only for buildings already built. The reply is handled
        // by MoveSucceedResponse or MoveFailedResponse.
        if (moveInfo == null)
        {
            moveInfo = new construction_move_info();
        }

        moveInfo.id = iID;
        moveInfo.x = iGridX;
        moveInfo.y = iGridY;
        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.construction_move_req, moveInfo);
    }

    // 从建筑上收取资源
    public void SendHarvestRequest(ulong iID)
    {
        // buildInfo is shared with the other id-only requests, so only its id changes between
        // sends.
        if (buildInfo == null)
        {
            buildInfo = new construction_id_info();
        }
        buildInfo.id = iID;
        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.construction_harvest_req, buildInfo);
    }

    public void SendUpgradeRequest(BuildingProfile building)
    {
        if (buildInfo == null)
        {
            buildInfo = new construction_id_info();
        }

        buildInfo.id = building.InstanceId;
        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.construction_upgrade_req, buildInfo);
    }

    // 立即完成正在进行中的工程
    public void SendImmediatelyCompleteRequest(BuildingProfile building)
    {
        if (buildInfo == null)
        {
            buildInfo = new construction_id_info();
        }

        buildInfo.id = building.InstanceId;
        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.construction_clearcd_req, buildInfo);
    }

    // 取消建筑进行中的升级工程
    public void SendUpgradeCancelRequest(BuildingProfile building)
    {
        if (buildInfo == null)
        {
            buildInfo = new construction_id_info();
        }

        buildInfo.id = building.InstanceId;
        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.construction_cancel_upgrade_req, buildInfo);
    }

    // 取消建造建筑
    public void SendConstructionBuildCancel(BuildingProfile building)
    {
        if (buildInfo == null)
        {
            buildInfo = new construction_id_info();
        }
        buildInfo.id = building.InstanceId;
        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.construction_cancel_req, buildInfo);
    }

    private object MoveSucceedResponse(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);
        construction_info msg = construction_info.UnPack(byteArray);
        // A null result from GetConstruction for an unknown id throws here.
        Singleton<UserManager>.Instance.GetConstruction(msg.constructionId).SetInfo(msg);
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.ConstructionMove, msg.constructionId);
        return null;
    }

    private object MoveFailedResponse(byte[] data)
    {
        // Failure replies in this class share one pattern: unpack error_info, look up the
        // TranslationConfig entry whose id is the error code, show its text as a tip, then send an
        // OldVersionVoice event.
        ByteArray byteArray = new ByteArray(data);
        error_info msg = error_info.UnPack(byteArray);
        TranslationConfig talk = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(msg.code);
        UIBase<ShowTipsUI>.Instance.ShowTips(talk.text);

        // 获取捷报信息。第一个路径是语音类型，第二个路径是语音信息所在的文件
        OldVersionVoiceInfo oldVersionVoiceInfo = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Error", "Ingame_Ship");
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.OldVersionVoice, oldVersionVoiceInfo);
        return null;
    }

    // 收获资源的返回
    private object HarvestResSucceedResponse(byte[] data)
    {
        // The reply is ignored unless BuildingUI is visible, so that harvest timer is not
        // restarted and its data is not applied.
        if (UIBase<BuildingUI>.Instance.IsVisible == true)
        {
            ByteArray byteArray = new ByteArray(data);
            construction_succeed_info msg = construction_succeed_info.UnPack(byteArray);
            BuildingProfile building = Singleton<UserManager>.Instance.GetConstruction(msg.construction.constructionId);
            // SetInfo applies the server's stored amount before the effect and bubble are
            // refreshed from it.
            building.SetInfo(msg.construction);
            Singleton<UserManager>.Instance.ChangeItemInfo(msg.itemchange);
            int resLen = msg.itemchange.res.Length;
            buildingEffect.PlayHarvestEffect(building.UnitController);
            // Only the first changed resource is shown, and an empty res array throws here.
            UIBase<BuildingUI>.Instance.GetResSucceed(msg.itemchange.res[0]);
            // The bubble is sent again only when stock remains after the harvest.
            if (building.StoredResource != 0)
            {
                Singleton<EventCenter>.Instance.SendEvent(EnumEventType.HarvestResource, building);
            }
            // Starts a fresh full interval with no carry-over. It does nothing if a timer for this
            // building is still in harvestDic.
            StartHarvestEvent(building, true);
            // The flag is recomputed after the harvest, so it clears when no resource building is
            // full any more.
            CheckRedFlag();
            UIBase<ResourceItemUI>.Instance.UpdateResource();
        }
        return null;
    }

    // 收获资源的返回
    private object HarvestResFailedResponse(byte[] data)
    {
        // Like the success reply, this does nothing while BuildingUI is hidden.
        if (UIBase<BuildingUI>.Instance.IsVisible == true)
        {
            ByteArray byteArray = new ByteArray(data);
            error_info msg = error_info.UnPack(byteArray);
            TranslationConfig talk = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(msg.code);
            UIBase<ShowTipsUI>.Instance.ShowTips(talk.text);

            // 获取捷报信息。第一个路径是语音类型，第二个路径是语音信息所在的文件
            OldVersionVoiceInfo oldVersionVoiceInfo = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Error", "Ingame_Ship");

            UIBase<BuildingUI>.Instance.GetResFailed();
        }
        return null;
    }

    // 取消工程建设的返回
    private object UpgradeCancelSucceedResponse(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);
        construction_succeed_info msg = construction_succeed_info.UnPack(byteArray);
        BuildingProfile building = Singleton<UserManager>.Instance.GetConstruction(msg.construction.constructionId);
        building.SetInfo(msg.construction);
        // The local upgrade time is forced to 0 after SetInfo, so upgrade checks and the info
        // panel treat the building as idle.
        building.UpgradeLeftTime = 0;
        // The indexer throws if no timer exists for this building.
        TimeManager.Instance.RemoveTimeEvent(eventDic[building]);
        RemoveBuildingEvent(building);
        UIBase<BuildingUI>.Instance.HideTimeLineOnMap(building);
        buildingEffect.HideUpgradeEffect(building.UnitController);
        // BuildingCanUpgrade is sent for this building without going through IsCanUpgrade.
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.BuildingCanUpgrade, building);
        UIBase<BuildingUI>.Instance.ShowBuildingInfo(building);
        // The item change from the reply is applied after the building UI has been refreshed.
        Singleton<UserManager>.Instance.ChangeItemInfo(msg.itemchange);
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.UpdateEngineerBayNum);
        return null;
    }

    // 取消工程建设的返回
    private object UpgradeCancelFailedResponse(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);
        error_info msg = error_info.UnPack(byteArray);
        TranslationConfig talk = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(msg.code);
        UIBase<ShowTipsUI>.Instance.ShowTips(talk.text);

        // 获取捷报信息。第一个路径是语音类型，第二个路径是语音信息所在的文件
        OldVersionVoiceInfo oldVersionVoiceInfo = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Error", "Ingame_Ship");
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.OldVersionVoice, oldVersionVoiceInfo);
        return null;
    }

    // 升级建筑的返回
    private object UpgradeSucceedResponse(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);
        construction_succeed_info msg = construction_succeed_info.UnPack(byteArray);
        BuildingProfile building = Singleton<UserManager>.Instance.GetConstruction(msg.construction.constructionId);
        // SetInfo runs first, so StartUpgrade works on the server's remaining time. If the
        // building already has a timer, StartUpgrade only sends the start event.
        building.SetInfo(msg.construction);
        // 建筑升级
        StartUpgrade(building);
        buildingEffect.UpgradeStartEffect(building.UnitController);
        // 扣除资源
        Singleton<UserManager>.Instance.ChangeItemInfo(msg.itemchange);
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.UpdateEngineerBayNum);
        UIBase<ResourceItemUI>.Instance.UpdateResource();
        return null;
    }

    // 升级建筑的返回
    private object UpgradeFailedResponse(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);
        error_info msg = error_info.UnPack(byteArray);
        TranslationConfig talk = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(msg.code);
        UIBase<ShowTipsUI>.Instance.ShowTips(talk.text);

        // 获取捷报信息。第一个路径是语音类型，第二个路径是语音信息所在的文件
        OldVersionVoiceInfo oldVersionVoiceInfo = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Error", "Ingame_Ship");
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.OldVersionVoice, oldVersionVoiceInfo);
        return null;
    }

    // 完成工程建设的返回
    private object ImmediatelyCompletedSucceedResponse(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);
        construction_succeed_info msg = construction_succeed_info.UnPack(byteArray);
        BuildingProfile building = Singleton<UserManager>.Instance.GetConstruction(msg.construction.constructionId);
        // The old model name is read before SetInfo, because SetInfo may change FigureID.
        // UpgradeDone then compares it with the new figure to decide whether to swap the model.
        ConstructionFigureConfig fig = Singleton<DataCenter>.Instance.GetConfigData<ConstructionFigureConfig>(building.FigureID);
        string oldModelName = fig.model;
        // The indexer throws if no timer is registered for this building, so the reply must only
        // come while a job is in progress.
        TimeManager.Instance.RemoveTimeEvent(eventDic[building]);
        RemoveBuildingEvent(building);
        // Upgrade versus build or repair is decided from the state before the server data
        // overwrites it.
        bool isUpgrade = building.UpgradeLeftTime != 0;
        building.SetInfo(msg.construction);
        // OnBuildDone runs on the profile after the server data has been applied.
        building.OnBuildDone();
        // 判断是否有升级时间，有的话就是升级，没有的话则为建造或修理
        if (isUpgrade == true)
        {
            buildingEffect.HideUpgradeEffect(building.UnitController);
            buildingEffect.PlayLvUpEffect(building.UnitController);
            // 检查改造中是否需要更换模型
            UpgradeDone(building, oldModelName);
        }
        // The timeline and info panel are refreshed for a build, repair or upgrade alike.
        UIBase<BuildingUI>.Instance.HideTimeLineOnMap(building);
        UIBase<BuildingUI>.Instance.ShowBuildingInfo(building);
        CheckCanUpgrade();
        Singleton<UserManager>.Instance.ChangeItemInfo(msg.itemchange);
        item_change_info itemchange = msg.itemchange;
        // Every res entry is checked, so several type-5 entries each send their own purchase
        // event.
        for (int i = 0; i < itemchange.res.Length; i++)
        {
            // Item type 5 spent here is reported to analytics as a purchase.
            if (itemchange.res[i].tid == 5)
            {
                AnalyseManager.OnPurchase("建筑加速", 1, (uint)itemchange.res[i].quanity);
            }
        }
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.UpdateEngineerBayNum);
        return null;
    }

    // 立即完成工程失败的返回
    private object ImmediatelyCompletedFailedResponse(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);
        error_info msg = error_info.UnPack(byteArray);
        // Error code 20004 is dropped silently, with no tip or voice.
        if (msg.code != 20004)
        {
            TranslationConfig talk = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(msg.code);
            UIBase<ShowTipsUI>.Instance.ShowTips(talk.text);

            // 获取捷报信息。第一个路径是语音类型，第二个路径是语音信息所在的文件
            OldVersionVoiceInfo oldVersionVoiceInfo = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Error", "Ingame_Ship");
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.OldVersionVoice, oldVersionVoiceInfo);
        }
        return null;
    }

    private object BuildCancelSucceedResponse(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);
        construction_destroy_info msg = construction_destroy_info.UnPack(byteArray);
        BuildingProfile building = Singleton<UserManager>.Instance.GetConstruction(msg.id);
        // The timer is removed before the profile is dropped from UserManager. The indexer throws
        // if no timer exists.
        TimeManager.Instance.RemoveTimeEvent(eventDic[building]);
        RemoveBuildingEvent(building);
        // The grid cell is freed and the model removed before the profile is deleted, since both
        // are reached through building.UnitController.
        CampGridsManager.Instance.RemoveCellContent(building.UnitController);
        buildingEffect.StoreBuildingGridRect(building.UnitController);
        builder.RemoveModel(building.UnitController);
        UIBase<BuildingUI>.Instance.HideTimeLineOnMap(building);
        // The info panel is hidden whatever was selected, because the cancelled building may have
        // been the one shown.
        UIBase<BuildingUI>.Instance.HideBuildingInfo();
        Singleton<UserManager>.Instance.RemoveConstruction(building.InstanceId);
        Singleton<UserManager>.Instance.ChangeItemInfo(msg.itemchange);
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.UpdateEngineerBayNum);
        return null;
    }

    private object BuildCancelFailedResponse(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);
        error_info msg = error_info.UnPack(byteArray);
        TranslationConfig talk = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(msg.code);
        UIBase<ShowTipsUI>.Instance.ShowTips(talk.text);

        // 获取捷报信息。第一个路径是语音类型，第二个路径是语音信息所在的文件
        OldVersionVoiceInfo oldVersionVoiceInfo = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Error", "Ingame_Ship");
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.OldVersionVoice, oldVersionVoiceInfo);
        return null;
    }

    private object BuildSucceedResponse(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);
        construction_succeed_info msg = construction_succeed_info.UnPack(byteArray);
        // Depends on confirmBuilding, which CreateNewBuilding set. It must still be non-null when
        // the reply arrives, and it is cleared further down.
        confirmBuilding.GetProfile().SetInfo(msg.construction);
        builder.ConfirmBuild(confirmBuilding);
        buildingEffect.SetFrameVisible(confirmBuilding, true);
        StartBuild(confirmBuilding.GetProfile());

        #region SDK埋点
        Dictionary<string, object> info = new Dictionary<string, object>();
        // The analytics event has a single key, the ConfigId as text, with the value 1.
        info.Add(confirmBuilding.GetProfile().ConfigId.ToString(), 1);
        AnalyseManager.OnEvent("BuildConstruction", info);
        #endregion

        // The profile is registered only after the server confirms it. Until then the new building
        // lives only as confirmBuilding.
        Singleton<UserManager>.Instance.AddConstruction(confirmBuilding.GetProfile());
        Singleton<UserManager>.Instance.ChangeItemInfo(msg.itemchange);
        // The info plane is shown only if BuildingUI has loaded.
        if (UIBase<BuildingUI>.Instance.IsLoad)
        {
            UIBase<BuildingUI>.Instance.ShowInfoPlane(confirmBuilding.GetProfile());
        }

        confirmBuilding = null;
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.UpdateEngineerBayNum);
        buildingEffect.StopAllModelEffect();
        buildingEffect.BuildSuccessRemoveGrid();
        // Placement state ends here. isNewBuilding, the selection and the camera lock are reset
        // directly instead of through CancelSelect, so the selection frame and info panel are left
        // as they are.
        isNewBuilding = false;
        selectBuilding = null;
        CameraController.Instance.UnLocked = true;

        // 触发特殊事件 引导
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.GuideMoveNext);

        UIBase<ResourceItemUI>.Instance.UpdateResource();
        return null;
    }

    private object BuildFailedResponse(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);
        error_info msg = error_info.UnPack(byteArray);
        TranslationConfig talk = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(msg.code);
        UIBase<ShowTipsUI>.Instance.ShowTips(talk.text);

        // 获取捷报信息。第一个路径是语音类型，第二个路径是语音信息所在的文件
        OldVersionVoiceInfo oldVersionVoiceInfo = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Error", "Ingame_Ship");
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.OldVersionVoice, oldVersionVoiceInfo);
        // A failed build undoes the whole placement through CancelNewBuilding, which removes the
        // temporary model.
        CancelNewBuilding();
        return null;
    }

    // 发送修理建筑的请求
    public void SendRepairRequest(BuildingProfile building)
    {
        // A single entity_id is reused for every request, so SendRepairAllRequest overwrites it
        // before each send.
        entityId.id = building.InstanceId;
        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.fix_base_req, entityId);
    }

    // 发送一键修理的请求
    public void SendRepairAllRequest()
    {
        List<BuildingProfile> constructionList = Singleton<UserManager>.Instance.GetConstructionList();
        // Totals are keyed by item id and summed as long over all damaged buildings. Example: two
        // damaged buildings each costing 50 of item 1 give a total of 100, and with 80 owned the
        // tip is shown and no request is sent.
        Dictionary<int, long> totalUsedResDic = new Dictionary<int, long>();
        foreach (BuildingProfile temp in constructionList)
        {
            // 是否受损
            if (temp.CurrentHp >= temp.MaxHp)
            {
                continue;
            }
            // 计算每个需要修理的建筑消耗的资源，叠加起来
            List<int> itemNumList = GetRepairResNum(temp);
            for (int i = 0; i < temp.RepairConsumption.Count; i++)
            {
                int itemId = temp.RepairConsumption[i].ItemId;
                if (totalUsedResDic.ContainsKey(itemId))
                {
                    totalUsedResDic[itemId] = totalUsedResDic[itemId] + itemNumList[i];
                }
                else
                {
                    totalUsedResDic[itemId] = itemNumList[i];
                }
            }

        }
        // 依次检查资源是否充足
        foreach (KeyValuePair<int, long> keyValue in totalUsedResDic)
        {
            int owned = Singleton<UserManager>.Instance.GetResouceAmount((uint)keyValue.Key);
            if (owned < keyValue.Value)
            {
                TextConfig tip = Singleton<DataCenter>.Instance.GetConfigData<TextConfig>(1839);
                UIBase<ShowTipsUI>.Instance.ShowTips(tip.text);
                return;
            }
        }

        // Requests go out only after the whole total has been checked. One request is sent per
        // damaged building, and each reply is handled on its own by RepairSucceedResponse or
        // RepairFailedResponse.
        foreach (BuildingProfile building in constructionList)
        {
            if (building.CurrentHp >= building.MaxHp)
            {
                continue;
            }

            SendRepairRequest(building);
        }
    }

    // 返回修理建筑
    private object RepairSucceedResponse(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);
        construction_change_succeed msg = construction_change_succeed.UnPack(byteArray);

        // StartRepair runs after SetInfo, so a RepairLeftTime of 0 from the server sets HP to full
        // at once.
        BuildingProfile building = Singleton<UserManager>.Instance.GetConstruction(msg.constructions.constructionId);
        building.SetInfo(msg.constructions);

        Singleton<UserManager>.Instance.ChangeItemInfo(msg.itemchange);
        // 扣除修建资源
        StartRepair(building);
        return null;
    }

    private object RepairFailedResponse(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);
        error_index msg = error_index.UnPack(byteArray);
        // Shows the same fixed tip whatever error the reply carries.
        string temp = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(50206).text;
        UIBase<ShowTipsUI>.Instance.ShowTips(temp);
        return null;
    }

    /// 获取母港建筑
    private void SendBuildingInfoRequest() { NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.get_construction_info_req, null); }
    /// <summary>
    /// Creates a profile for each entry in the reply, adds it to UserManager and refreshes ship max
    /// HP. It then calls InitBuilding, which now finds a non-empty list and builds the port unless
    /// that was already done.
    /// </summary>
    private object GetBuildingInfoSucceedResponse(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);
        all_construction_info msg = all_construction_info.UnPack(byteArray);
        for (int i = 0; i < msg.allconstrutionInof.Length; i++)
        {
            BuildingProfile building = new BuildingProfile(msg.allconstrutionInof[i]);
            Singleton<UserManager>.Instance.AddConstruction(building);
        }
        Singleton<UserManager>.Instance.RefreshAllShipMaxHp();
        // 母港相关信息已获取，开始初始化
        InitBuilding();
        return null;
    }

    private object GetBuildingInfoFailedResponse(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);
        error_index msg = error_index.UnPack(byteArray);
        // Like RepairFailedResponse, this shows one fixed tip whatever the error.
        string temp = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(50206).text;
        UIBase<ShowTipsUI>.Instance.ShowTips(temp);
        return null;
    }



    // 开始计算修理
    private void StartRepair(BuildingProfile building)
    {
        GameEvent eventData = new GameEvent();
        eventData.Param = building;
        // 开始修理判断当前生命值是否为0，为0时修复，即刻显示出100%
        if (building.RepairLeftTime == 0)
        {
            building.CurrentHp = building.MaxHp;
        }
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.BuildingStartRepair, eventData);
        // The start event is always sent, but only one timer per building is kept in eventDic.
        // Repair, upgrade and build share that single slot, so a second job on the same building
        // adds no timer while the first one's is still present.
        if (eventDic.ContainsKey(building))
        {
            return;
        }

        // The repair timer receives this controller through SetParam, like the build and upgrade
        // timers.
        BuildingRepairEvent be = new BuildingRepairEvent();
        be.SetParam(building, this);
        // Progress timers fire every second, starting one second in.
        be.DelayTime = 1;
        be.RepeatInterval = 1;
        TimeManager.Instance.AddTimeEvent(be);
        eventDic.Add(building, be);
    }

    // 开始计算升级
    private void StartUpgrade(BuildingProfile building)
    {
        // Same pattern as StartRepair without the HP change: the start event goes out first, and a
        // one-second timer is added only if the building has none.
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.BuildingStartUpgrade, building);
        if (eventDic.ContainsKey(building))
        {
            return;
        }

        BuildingUpgradeEvent be = new BuildingUpgradeEvent();
        be.SetParam(building, this);
        be.DelayTime = 1;
        be.RepeatInterval = 1;
        TimeManager.Instance.AddTimeEvent(be);
        eventDic.Add(building, be);
    }

    // 开始计算建造
    private void StartBuild(BuildingProfile building)
    {
        // Used for loaded buildings still under construction and for new buildings in
        // BuildSucceedResponse, with the same event-then-timer pattern.
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.BuildingStartBuild, building);
        if (eventDic.ContainsKey(building))
        {
            return;
        }

        BuildingEvent be = new BuildingEvent();
        be.SetParam(building, this);
        be.DelayTime = 1;
        be.RepeatInterval = 1;
        TimeManager.Instance.AddTimeEvent(be);
        eventDic.Add(building, be);
    }

    public void CheckCanUpgrade()
    {
        // Only eligible buildings get an event, so nothing is sent for a building that has stopped
        // being eligible.
        List<BuildingProfile> buildingList = Singleton<UserManager>.Instance.GetConstructionList();
        for (int i = 0; i < buildingList.Count; i++)
        {
            BuildingProfile building = buildingList[i];

            if (IsCanUpgrade(building))
            {
                Singleton<EventCenter>.Instance.SendEvent(EnumEventType.BuildingCanUpgrade, building);
            }
        }
    }

    public void CheckCanUpgrade(GameEvent mEvent)
    {
        // Lets the ResourceChange listener reuse the parameterless check.
        CheckCanUpgrade();
    }

    public void CheckBulletTime(GameEvent mEvent)
    {
    }

    private void CheckShowDefFlag()
    {
        // Called once from InitBuilding. It sends DefendFlag for every building of Type 14000.
        List<BuildingProfile> buildingList = Singleton<UserManager>.Instance.GetConstructionList();
        for (int i = 0; i < buildingList.Count; i++)
        {
            BuildingProfile building = buildingList[i];

            if (building.Type == 14000)
            {
                Singleton<EventCenter>.Instance.SendEvent(EnumEventType.DefendFlag, building);
            }
        }
    }

    private void CheckShowRepairFlag()
    {
        List<BuildingProfile> buildingList = Singleton<UserManager>.Instance.GetConstructionList();
        for (int i = 0; i < buildingList.Count; i++)
        {
            BuildingProfile building = buildingList[i];

            // Both conditions are needed: the building must be damaged and of a type that
            // IsResBuilding accepts.
            if (building.CurrentHp < building.MaxHp && IsResBuilding(building))
            {
                Singleton<EventCenter>.Instance.SendEvent(EnumEventType.BuidingOutputDecline, building);
            }
        }
    }

    private void UnRegisterEventListener()
    {
        // Only two of the three listeners registered in RegisterEventListener are removed here.
        Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.ResourceChange, CheckCanUpgrade);
        Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.BuildingUpgradeDone, OnUpgradeDone);
    }

    // 判断建筑是不是资源建筑
    public bool IsResBuilding(BuildingProfile building)
    {
        // Decided by Type alone, unlike CheckRedFlag and LoadExistingBuilding, which look for
        // "res" in Characteristic.
        if (building.Type == 10300 || building.Type == 10500 || building.Type == 10700)
        {
            return true;
        }
        return false;
    }

    // 判断还没建好的建筑的下一级是否满足升级条件
    public bool IsMeetUpdateCondition(BuildingProfile currentBuilding)
    {
        // 资源是否充足
        ConstructionConfig nextData = Singleton<DataCenter>.Instance.GetConfigData<ConstructionConfig>(currentBuilding.ConfigId + 1);

        // 最大等级时，nextData会返回null
        if (nextData == null) { return false; }

        // 先判断母港等级
        if (IsNextBuildingMeetPlayerLV(currentBuilding) == false)
        {
            // Each failed check shows its own tip and returns, so the player sees only the first
            // reason.
            TextConfig temp = Singleton<DataCenter>.Instance.GetConfigData<TextConfig>(1836);
            UIBase<ShowTipsUI>.Instance.ShowTips(temp.text);
            return false;
        }

        for (int i = 0; i < nextData.BuildConsumption.Count; i++)
        {
            if (IsHaveEnoughResource(nextData, i) == false)
            {
                TextConfig tip = Singleton<DataCenter>.Instance.GetConfigData<TextConfig>(1839);
                UIBase<ShowTipsUI>.Instance.ShowTips(tip.text);
                return false;
            }
        }

        // 建造上限判断，只有升级，建造或者修理才消耗工程位，消耗完所有工程位时不能重新建造建筑；
        // 升级和修理不会出现造成工程位的占1（upderbuilding）不变所以不用判断
        if (Singleton<UserManager>.Instance.GetUnderBuildingCount() >= Singleton<UserManager>.Instance.GetBuildingLevel(10200))
        {
            // Example: with 2 jobs under way and a level of 2 returned for 10200, the check fails.
            string temp = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(50200).text;
            UIBase<ShowTipsUI>.Instance.ShowTips(temp);
            return false;
        };

        // 检查指挥中心等级
        if (IsNeetCommandCenterLV(currentBuilding) == false)
        {
            string temp = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(50201).text;
            UIBase<ShowTipsUI>.Instance.ShowTips(temp);
            return false;
        }

        // 炮台冷却检查
        if (currentBuilding.ConfigId.ToString().Substring(0, 3) == "150")
        {
            // A ConfigId whose decimal form starts with "150" also needs the last entry of
            // bulletendtimes to be in the past. Example: a last end time of 1000 with a server
            // time of 900 is refused.
            construction_info info = currentBuilding.Getconstruction_info();
            long[] bulletTimeList = info.bulletendtimes;
            if (bulletTimeList != null && bulletTimeList.Length > 0 &&
                (int)bulletTimeList[bulletTimeList.Length - 1] > (int)TimeManager.Instance.GetCurServerTimeStamp())
            {
                string temp = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(7141).text;
                UIBase<ShowTipsUI>.Instance.ShowTips(temp);
                return false;
            }
        }
        return true;
    }

    // 获取每种资源所需要的数目，在buildingInfoUI里也会使用
    public List<int> GetRepairResNum(BuildingProfile building)
    {
        // Reads exactly indices 0, 1 and 2 of RepairConsumption, so a building with fewer than
        // three repair entries throws here.
        int res1 = building.RepairConsumption[0].ItemQuantity;
        int res2 = building.RepairConsumption[1].ItemQuantity;
        int res3 = building.RepairConsumption[2].ItemQuantity;

        // a and b are exponents read from ConstConfig. They set how strongly Level and HurtRate
        // scale each base cost.
        float a = Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstConstructionLv").value;
        float b = Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstConstructionHp").value;

        // Repair cost per resource is base × Level^a × (1 − HurtRate)^b, truncated and floored at
        // 5. Example: base 100, Level 4, a 0.5, HurtRate 0.75, b 1 gives 100 × 2 × 0.25 = 50.
        float aTemp = res1 * Mathf.Pow(building.Level, a) * Mathf.Pow(1 - building.HurtRate, b);
        float bTemp = res2 * Mathf.Pow(building.Level, a) * Mathf.Pow(1 - building.HurtRate, b);
        float cTemp = res3 * Mathf.Pow(building.Level, a) * Mathf.Pow(1 - building.HurtRate, b);

        List<int> numList = new List<int>();
        // Example: a computed 3.7 is truncated to 3 and then raised to the floor of 5.
        numList.Add(Mathf.Max((int)aTemp, 5));
        numList.Add(Mathf.Max((int)bTemp, 5));
        numList.Add(Mathf.Max((int)cTemp, 5));
        return numList;
    }

    public void HideEffectUI()
    {
        // Stops every model effect without changing the selection or move state.
        buildingEffect.StopAllModelEffect();
    }
    protected override void Dispose(bool disposing)
    {
        // Disposes the owned helpers after the base, skipping any that are null.
        base.Dispose(disposing);

        if (constructionShipController!=null)
        {
            constructionShipController.Dispose();
        }

        if (transportShipCont!=null)
        {
            transportShipCont.Dispose();
        }

        if (buildingEffect!= null)
        {
            buildingEffect.Dispose();
        }

        if (buildingAudio!= null)
        {
            buildingAudio.Dispose();
        }
    }
}
