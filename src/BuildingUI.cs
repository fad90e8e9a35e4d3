/*
 * Runs the camp screen's screen-space overlay that tracks 3D buildings: bubbles above buildings
 * for stored resources, available upgrades, plane capacity and the defence formation, map progress
 * sliders for build, upgrade and repair timers, info planes with countdowns, and the button bar
 * for the selected building. Listeners registered in OnLoad and removed in OnUnLoad turn game
 * events into Show* calls, and clicks go back to BuildingController or to the detail panels. The
 * bubbles of one building share a pooled grid from GetGrid that is reference-counted in
 * gridNumDic, so every GetGrid has to be balanced by a RemoveGrid once its icon goes away.
 * Countdown coroutines run on CoroutineManager and are kept in dictionaries keyed by building or
 * construction id, so hide and unload can stop them. OnVisible rebuilds the plane bubbles and
 * building info each time the screen is shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NetProto.Proto;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections;
using Game.Event;
using Game.Config;
using Manager;
using Game.UI;
/// <summary>
/// Singleton UI panel for the camp view. It is bound to a BuildingController through SetController
/// before it loads, because OnLoad already calls into the controller.
/// </summary>
public class BuildingUI : UIBase<BuildingUI>
{
    /// <summary>
    /// Cast from the Controller passed to SetController. It is used for touch registration, upgrade
    /// checks, time formatting and every server request sent from this panel.
    /// </summary>
    private BuildingController controller;
    /// <summary>
    /// Resource bubble whose harvest request is in flight. While it is non-null, OnResIconClicked
    /// ignores clicks. GetResSucceed or GetResFailed clears it.
    /// </summary>
    private GameObject currentHarvestIcon;
    private GameObject infoPlane;
    private GameObject buildConfirmUI;
    /// <summary>
    /// Set to null when a ShowTimeProgress run finishes, and stopped in OnUnLoad if it is still
    /// set.
    /// </summary>
    private IEnumerator currentInfoCoroutine;
    /// <summary>
    /// Assigned in OnLoad. HideBuildingButton returns early while it is still null, which lets that
    /// method be called before the panel has loaded.
    /// </summary>
    public GameObject buildButtonGrid;

    private GameObject inspectButton;
    private GameObject MakePlaneButton;
    private GameObject upgradeButton;
    private GameObject cancelButton;
    private GameObject accelerateButton;
    private GameObject repairButton;

    public GameObject moveTip;

    private Image instituteImage;

    //记录当前的Building
    private BuildingProfile currentBuilding;
    /// <summary>
    /// Parent of the bubble grids. ShowTimeLineOnMap moves it, and SetBubbleRootState shows or
    /// hides the whole bubble layer.
    /// </summary>
    private GameObject bubbleRootObj;
    /// <summary>
    /// Passed to every BuildingDetailUI call as the parent for the panel it opens.
    /// </summary>
    private Transform buildParentTrans;

    /// <summary>
    /// Count of plane bubbles placed so far. It doubles as the name of the next bubble child, and
    /// InitPlaneBubble and OnDisVisible reset it to 0.
    /// </summary>
    public int PlaneNum = 0;

    /// <summary>
    /// ShowInfoPlane sets it to the building that most recently got an info plane.
    /// </summary>
    public BuildingProfile lastBuildingProfile; //上次的Building

    #region 气泡网格信息
    /// <summary>
    /// Maps each resource bubble to its building, so a click can recover the building from the
    /// clicked object.
    /// </summary>
    private Dictionary<GameObject, BuildingProfile> resIconDic = new Dictionary<GameObject, BuildingProfile>();
    /// <summary>
    /// Keyed by icon, so the icon of a building is found by a linear scan over the values.
    /// </summary>
    private Dictionary<GameObject, BuildingProfile> upgradeIconDic = new Dictionary<GameObject, BuildingProfile>();
    private Dictionary<GameObject, BuildingProfile> repairIconDic = new Dictionary<GameObject, BuildingProfile>();
    /// <summary>
    /// Holds one grid per building. The building's resource, upgrade and defence icons become
    /// children of this grid, so they move together.
    /// </summary>
    private Dictionary<BuildingProfile, GameObject> gridDic = new Dictionary<BuildingProfile, GameObject>();
    /// <summary>
    /// The keys are the defence bubbles whose count text OnUpdateDefendNum refreshes.
    /// </summary>
    private Dictionary<GameObject, BuildingProfile> defIconDic = new Dictionary<GameObject, BuildingProfile>();
    /// <summary>
    /// Reference count per grid, meaning how many Show* calls currently hold it. RemoveGrid
    /// releases the grid when the count reaches 0.
    /// </summary>
    private Dictionary<GameObject, sbyte> gridNumDic = new Dictionary<GameObject, sbyte>();

    //建筑升级时间线及GameObject
    private Dictionary<BuildingProfile, IEnumerator> timeLineDic = new Dictionary<BuildingProfile, IEnumerator>();
    /// <summary>
    /// Map slider object for each building. It is added and removed together with the matching
    /// timeLineDic entry.
    /// </summary>
    private Dictionary<BuildingProfile, GameObject> timeLineObjDic = new Dictionary<BuildingProfile, GameObject>();

    #endregion

    #region 信息提示平面及倒计时
    //地图上显示的倒计时面板字典
    public Dictionary<ulong, GameObject> dictInfoPlanes = new Dictionary<ulong, GameObject>();
    /// <summary>
    /// Countdown coroutine for each construction id. A value can be null as a placeholder, and
    /// entries for stopped coroutines stay until OnUnLoad.
    /// </summary>
    private Dictionary<ulong, IEnumerator> dictIEnumerators = new Dictionary<ulong, IEnumerator>();
    #endregion

    /// <summary>
    /// Name under which the UI framework identifies this panel.
    /// </summary>
    public override string ComponentName
    {
        get
        {
            return "BuildingUI";
        }
    }

    /// <summary>
    /// A controller that is not a BuildingController leaves the field null.
    /// </summary>
    public override void SetController(Controller c)
    {
        controller = c as BuildingController;
    }

    /// <summary>
    /// Resource path the base class uses to load the panel prefab.
    /// </summary>
    protected override string ComponentPath
    {
        get
        {
            return "BuildingUI";
        }
    }

    /// <summary>
    /// Groups this panel with the camp screens.
    /// </summary>
    public override EnumUIType ComponentType
    {
        get
        {
            return EnumUIType.Camp;
        }
    }

    /// <summary>
    /// Registers the event listeners, caches the buttons and binds their clicks, then builds the
    /// first set of bubbles. Every listener added here has a matching removal in OnUnLoad, so a new
    /// listener needs one there as well.
    /// </summary>
    protected override void OnLoad()
    {
        //向前面的面板传递父节点
        buildParentTrans = GetUIObject("DetailParent").transform;
        //气泡通知
        EventCenter.Instance.RegisterListener<GameEvent>(EnumEventType.HarvestResource, OnShowHarvestRes);
        EventCenter.Instance.RegisterListener<GameEvent>(EnumEventType.BuildingCanUpgrade, OnShowUpgradeBubble);
        //监听升级时间线出现消息
        EventCenter.Instance.RegisterListener<GameEvent>(EnumEventType.BuildingStartBuild, OnStartBuildUI);
        EventCenter.Instance.RegisterListener<GameEvent>(EnumEventType.BuildingStartUpgrade, OnStartUpgradeUI);
        EventCenter.Instance.RegisterListener<GameEvent>(EnumEventType.BuildingStartRepair, OnStartRepairUI);
        EventCenter.Instance.RegisterListener<GameEvent>(EnumEventType.UpdateEngineerBayNum, OnCheckUpGradeBubble);

        // 防守部队
        EventCenter.Instance.RegisterListener<GameEvent>(EnumEventType.DefendShips, OnUpdateDefendNum);
        // 旗子移动
        EventCenter.Instance.RegisterListener<GameEvent>(EnumEventType.DefendFlag, OnCheckDefendTeam);
        // Each Find assumes the named child exists. If one is missing, reading .gameObject throws
        // during load.
        bubbleRootObj = GetUIObject("BubbleRoot");
        buildButtonGrid = GetUIObject("BuildGroupGrid").gameObject;
        inspectButton = buildButtonGrid.transform.Find("InspectButton").gameObject;
        MakePlaneButton = buildButtonGrid.transform.Find("MakePlaneButton").gameObject;
        upgradeButton = buildButtonGrid.transform.Find("UpgradeButton").gameObject;
        cancelButton = buildButtonGrid.transform.Find("CancelButton").gameObject;
        accelerateButton = buildButtonGrid.transform.Find("AccelerateButton").gameObject;
        repairButton = buildButtonGrid.transform.Find("RepairButton").gameObject;
        moveTip = GetUIObject("moveTip");
        // EventTriggerListener.Get returns the click relay on each button, and assigning onClick
        // replaces any earlier handler.
        EventTriggerListener.Get(inspectButton).onClick = OnInspectButtonClicked;
        EventTriggerListener.Get(MakePlaneButton).onClick = OnMakePlaneButtonClicked;
        EventTriggerListener.Get(upgradeButton).onClick = OnUpgradeButtonClicked;
        EventTriggerListener.Get(cancelButton).onClick = OnCancelButtonClicked;
        EventTriggerListener.Get(accelerateButton).onClick = OnAccelerateButtonClicked;
        EventTriggerListener.Get(repairButton).onClick = OnRepairButtonClicked;

        //initbuildingbubble
        InitBuildingInfo();

    }

    //初始化建筑的气泡
    private void InitBuildingInfo()
    {
        // Builds bubbles, sliders and info planes from the current construction list. It runs from
        // OnLoad and again from OnVisible, so each Show* call it makes detects an icon that
        // already exists and releases the extra grid reference it took.
        List<BuildingProfile> construcList = UserManager.Instance.GetConstructionList();
        for (int i = 0; i < construcList.Count; i++)
        {
            var building = construcList[i];

            // A grid that survived from an earlier pass has its resource icon shown or hidden to
            // match the stored amount before any new icon is considered.
            if (gridDic.ContainsKey(building) && gridDic[building] != null)
            {
                Transform icon = gridDic[building].transform.Find("BubbleResource");
                if (icon != null)
                    icon.gameObject.SetActive(building.StoredResource != 0);
            }

            if (building.StoredResource > 0)
            {
                ShowHarvestRes(building);
            }
            // Upgrade state comes from controller.IsCanUpgrade, not from the profile alone.
            if (controller.IsCanUpgrade(building))
            {
                ShowUpgradeBubble(building);
            }
            // StartUpgradeUI also removes the upgrade bubble, because a building that is already
            // upgrading no longer offers one.
            if (building.UpgradeLeftTime > 0)
            {
                StartUpgradeUI(building);
            }
            // A building still under construction gets both a map slider and an info plane.
            if (building.BuildTLeftime > 0)
            {
                ShowTimeLineOnMap(building);
                ShowInfoPlane(building);
            }
            // Only Institute buildings carry the defence bubble.
            if (building.Type == (uint)EnumBuildingType.Institute)
            {
                ShowDefBubble(building);
            }
        }
    }

    // 这个用来判断船的个数，从而用来判断是否有船名称重合的情况
    private void InitPlaneBubble()
    {
        // Resetting first makes bubbles reuse the children named 0, 1, 2 and so on, in list order,
        // instead of adding new ones each time the screen is shown.
        PlaneNum = 0;
        List<BuildingProfile> construcList = UserManager.Instance.GetConstructionList();
        for (int i = 0; i < construcList.Count; i++)
        {
            var building = construcList[i];

            if (building.Type == (uint)EnumBuildingType.Plane)
            {
                ShowPlaneBubble(building);
            }
        }
    }
    /// <summary>
    /// Reuses the child of BubblePlane named after PlaneNum, or clones the Temp template if that
    /// child does not exist. For example, with PlaneNum at 1 it looks up BubblePlane/1, clones Temp
    /// if needed, renames the result "1" under Temp's parent and advances PlaneNum to 2.
    /// </summary>
    void ShowPlaneBubble(BuildingProfile bp)
    {
        GameObject bubble = GetUIObject("BubblePlane/" + PlaneNum);
        Transform tmpTransf = null;
        var temp = GetUIObject("BubblePlane/Temp");

        if (bubble == null)
        {
            tmpTransf = GameObject.Instantiate(temp).transform;
        }
        else
        {
            tmpTransf = bubble.transform;
        }

        tmpTransf.SetParent(temp.transform.parent);
        tmpTransf.gameObject.SetActive(true);
        tmpTransf.localScale = Vector3.one;
        tmpTransf.name = PlaneNum.ToString();
        PlaneNum++;
        // Anchors the bubble to the model's IsStartBuildNode. Follow3DObject keeps it over that
        // node on screen.
        Transform rootBubble = bp.UnitController.UnitTransform.Find("IsStartBuildNode");
        Follow3DObject follow = Follow3DObject.Get(tmpTransf.gameObject);
        follow.SetTarget(rootBubble, false, true);


        // txt1 shows the player's People resource amount, and txt3 shows the storeLimit of the
        // building's ConstructionConfig. Both go through translation templates.
        Text txt = tmpTransf.Find("txt1").GetComponent<Text>();
        Text txtName = tmpTransf.Find("txt3").GetComponent<Text>();

        if (txt != null)
        {
            var data = DataCenter.Instance.GetConfigData<TranslationConfig>(11019186);
            data.SetText(txt, UserManager.Instance.GetResouceAmount((uint)EnumResourceType.People).ToString());
        }
        else
        {
            txt.text = UserManager.Instance.GetResouceAmount((uint)EnumResourceType.People).ToString();
        };
        var config = DataCenter.Instance.GetConfigData<ConstructionConfig>(bp.ConfigId);
        int storeLimit = config.storeLimit;
        if (txtName != null)
        {
            var data = DataCenter.Instance.GetConfigData<TranslationConfig>(11019187);
            data.SetText(txtName, storeLimit.ToString());
        }
        else
            txtName.text = storeLimit.ToString();
    }
    /// <summary>
    /// Starts the camp BGM, turns on camera swipe and building touch input, and shows the scene. It
    /// then rebuilds the plane bubbles and hides every info plane before InitBuildingInfo reopens
    /// the planes of buildings still under construction.
    /// </summary>
    protected override void OnVisible()
    {
        MusicConfig musicConfig = DataCenter.Instance.GetConfigData<MusicConfig>(1007);
        MusicInfo music = MusicInfo.Instance.GetMusicInfo(musicConfig.name);
        EventCenter.Instance.SendEvent(EnumEventType.PlayBGM, music);
        CameraController.Instance.RegisterSwipeEvent();
        controller.RegisterTouchEvent();
        SetBuildingModelVisible(true);
        InitPlaneBubble();
        HideInfoPlane();
        //showInfoplane
        InitBuildingInfo();
    }

    /// <summary>
    /// Reverses OnVisible's input registration and scene visibility. PlaneNum is reset so the next
    /// show rebuilds the plane bubbles from child 0.
    /// </summary>
    protected override void OnDisVisible()
    {
        CameraController.Instance.UnRegisterSwipeEvent();
        controller.UnRegisterTouchEvent();
        SetBuildingModelVisible(false);
        PlaneNum = 0;
    }

    /// <summary>
    /// Only hiding is skipped, and only while MatchUI is visible, so the camp scene stays active in
    /// that case. CampRoot is looked up by name on each call, and nothing happens when it is
    /// absent.
    /// </summary>
    private void SetBuildingModelVisible(bool isVisible)
    {
        //点击"攻击"进入匹配
        if (!isVisible && UIBase<MatchUI>.Instance.IsVisible)
        {
            return;
        }

        var camproot = GameObject.Find("CampRoot");
        if (camproot != null)
        {
            camproot.transform.Find("SceneRoot").gameObject.SetActive(isVisible);
        }
    }

    /// <summary>
    /// Returns the building's grid, or loads a pooled BubbleGrid when there is none or the stored
    /// one was destroyed, and adds one reference. For example, the first call sets the count to 1,
    /// a repeated Show* call raises it to 2, and that call's RemoveGrid brings it back to 1.
    /// </summary>
    private GameObject GetGrid(BuildingProfile building)
    {
        GameObject grid = null;
        gridDic.TryGetValue(building, out grid);
        if (grid == null)
        {
            grid = Summoner.AssetManager.LoadGameObjectPooledSync("BubbleGrid");
            gridDic[building] = grid;
            gridNumDic[grid] = 1;
        }
        else
        {
            gridNumDic[grid]++;
        }
        return grid;
    }

    /// <summary>
    /// The event Param is cast with as, so a different type arrives as null.
    /// </summary>
    private void OnShowHarvestRes(GameEvent mEvent)
    {
        BuildingProfile building = mEvent.Param as BuildingProfile;
        ShowHarvestRes(building);
    }

    /// <summary>
    /// Toggles the whole grid, and with it every bubble of that building. Nothing happens for a
    /// building without a grid.
    /// </summary>
    public void SetBubbleVisible(BuildingProfile building, bool isVisible)
    {
        GameObject grid = null;
        gridDic.TryGetValue(building, out grid);
        if (grid != null)
        {
            grid.SetActive(isVisible);
        }
    }

    /// <summary>
    /// Hides or shows an existing grid by stored amount, then takes a grid reference. That
    /// reference is released again if the model is missing or a resource icon is already present.
    /// Otherwise it adds a new resource icon to the grid.
    /// </summary>
    private void ShowHarvestRes(BuildingProfile building)
    {
        if (gridDic.ContainsKey(building) && gridDic[building] != null)
            gridDic[building].SetActive(building.StoredResource != 0);
        //建筑资源泡泡的出现
        GameObject grid = GetGrid(building);
        if (building == null || building.UnitController == null || building.UnitController.UnitTransform == null)
        {
            RemoveGrid(building);
            return;
        }
        Transform rootBubble = building.UnitController.UnitTransform.Find("IsStartBuildNode");
        if (rootBubble != null)
        {
            Follow3DObject follow = Follow3DObject.Get(grid);
            follow.SetTarget(rootBubble, false, true);
        }
        // The icon is found by its child name, which is why the icon is renamed to BubbleResource
        // below.
        if (grid.transform.Find("BubbleResource") != null)
        {
            RemoveGrid(building);
            return;
        }

        GameObject resIcon = Summoner.AssetManager.LoadGameObjectPooledSync("BubbleResource");
        // Renaming drops Unity's "(Clone)" suffix. That keeps the Find above working and gives
        // DeleteAsset the prefab name later.
        resIcon.name = "BubbleResource";
        EventTriggerListener.Get(resIcon).onClick = OnResIconClicked;
        resIconDic.Add(resIcon, building);

        Transform rootTrans = thisTransform.Find("BubbleRoot");
        grid.transform.SetParent(rootTrans);
        grid.transform.localScale = Vector3.one;
        resIcon.transform.SetParent(grid.transform);
        resIcon.transform.localScale = Vector3.one;
        ItemConfig itemConfig = DataCenter.Instance.GetConfigData<ItemConfig>(building.ResourceOutput.ItemId);
        if (itemConfig != null)
        {
            Sprite icon = Summoner.AssetManager.FetchSpriteSync("material", itemConfig.icon);
            if (icon != null)
            {
                resIcon.transform.Find("Icon").GetComponent<Image>().sprite = icon;
            }
            // Picks which of the child markers "0", "1" and "2" to show from the item's icon name,
            // and unknown names fall back to 0. For example, icon "gangcai" gives index 1, so only
            // child "1" stays active.
            int index = 0;
            if (itemConfig.icon == "ranyou")
                index = 0;
            else if (itemConfig.icon == "gangcai")
                index = 1;
            else if (itemConfig.icon == "jinbi")
                index = 2;

            for (var x = 0; x < 3; x++)
            {
                Transform t = resIcon.transform.Find(x.ToString());
                t.gameObject.SetActive(index == x);
            }

        }
        else
        {
            // Without an item config the icon stays attached but gets no sprite or marker.
            UnityEngine.Debug.Log("itemConfig空了" + building.ResourceOutput.ItemId);
        }
    }

    /// <summary>
    /// Entry point for the BuildingCanUpgrade event.
    /// </summary>
    private void OnShowUpgradeBubble(GameEvent mEvent)
    {
        BuildingProfile building = mEvent.Param as BuildingProfile;
        ShowUpgradeBubble(building);
    }

    //显示Institute的防守气泡
    private void OnShowDefBubble(GameEvent mEvent)
    {
        BuildingProfile building = mEvent.Param as BuildingProfile;
        ShowUpgradeBubble(building);
    }

    // 显示Institute上面的气泡I
    private void ShowDefBubble(BuildingProfile building)
    {
        // Finds any existing defence icon for the building and retargets the grid to the model on
        // every call. It then either releases the extra reference, or attaches a new pooled guide
        // icon and fills its count text.
        GameObject commandIcon = null;
        foreach (var kv in defIconDic)
        {
            if (kv.Value == building)
            {
                commandIcon = kv.Key;
                break;
            }
        }
        GameObject grid = GetGrid(building);

        if (building.UnitController.UnitTransform != null)
        {
            Transform rootBubble = building.UnitController.UnitTransform.Find("IsStartBuildNode");
            Follow3DObject follow = Follow3DObject.Get(grid);
            follow.SetTarget(rootBubble, false, true);
        }

        // The icon already exists, so the reference taken above is released and the grid count
        // stays at one for this icon.
        if (commandIcon != null)
        {
            RemoveGrid(building);
            return;
        }
        if (building.UnitController.UnitTransform == null)
        {
            UDebug.Log(building.ConfigId + " model not exist!");
            RemoveGrid(building);
            return;
        }

        commandIcon = Summoner.AssetManager.LoadGameObjectPooledSync("guide");
        defIconDic.Add(commandIcon, building);
        Transform rootTrans = thisTransform.Find("BubbleRoot");

        grid.transform.SetParent(rootTrans);
        grid.transform.localScale = Vector3.one;
        commandIcon.transform.SetParent(grid.transform);
        commandIcon.transform.localScale = Vector3.one;

        #region 设置数量
        // Called with a default event because the handler does not read its argument.
        OnUpdateDefendNum(default(GameEvent));

        #endregion
    }

    /// <summary>
    /// Writes "ships/slots" into each defence bubble and does nothing when there is no defending
    /// formation. Each itemid in MiscellaneousConfig 49's list that the Institute level reaches
    /// opens one slot. For example, ids 1, 3 and 5 with level 4 give 2 slots, so 2 ships show as
    /// "2/2".
    /// </summary>
    public void OnUpdateDefendNum(GameEvent ev)
    {
        FormationProfile profile = UserManager.Instance.GetFormationProfileWithDefend();
        if (profile == null)
        {
            return;
        }
        foreach (GameObject grid in defIconDic.Keys)
        {
            //更新编队的
            var config = DataCenter.Instance.GetConfigData<MiscellaneousConfig>(49);
            uint bulding = UserManager.Instance.GetBuildingLevel((int)EnumBuildingType.Institute);
            int openSlots = 0;
            for (int i = 0; i < config.itemList.Count; i++)
            {
                Item item = config.itemList[i];
                if (bulding >= item.itemid)
                {
                    openSlots++;
                }
            }


            if (grid.transform.Find("numbg/num").GetComponent<Text>() != null)
            {
                var data = DataCenter.Instance.GetConfigData<TranslationConfig>(11019104);
                data.SetText(grid.transform.Find("numbg/num").GetComponent<Text>(), profile.WarshipGroup.Count + "/" + openSlots);
            }
            else
                grid.transform.Find("numbg/num").GetComponent<Text>().text = profile.WarshipGroup.Count + "/" + openSlots;
        }
    }

    /// <summary>
    /// Same flow as ShowDefBubble, but it attaches a pooled BubbleLvUp icon that opens the upgrade
    /// panel when clicked. Repeated calls for one building keep a single icon.
    /// </summary>
    private void ShowUpgradeBubble(BuildingProfile building)
    {
        GameObject upgradeIcon = null;
        foreach (KeyValuePair<GameObject, BuildingProfile> kv in upgradeIconDic)
        {
            if (kv.Value == building)
            {
                upgradeIcon = kv.Key;
                break;
            }
        }

        //建筑升级泡泡显示
        GameObject grid = GetGrid(building);

        if (building.UnitController.UnitTransform != null)
        {
            Transform rootBubble = building.UnitController.UnitTransform.Find("IsStartBuildNode");
            Follow3DObject follow = Follow3DObject.Get(grid);
            follow.SetTarget(rootBubble, false, true);
        }

        if (upgradeIcon != null)
        {
            RemoveGrid(building);
            return;
        }
        upgradeIcon = Summoner.AssetManager.LoadGameObjectPooledSync("BubbleLvUp");

        if (building.UnitController.UnitTransform == null)
        {
            UDebug.Log(building.ConfigId + " model not exist!");
            RemoveGrid(building);
            return;
        }



        // Clicking the icon opens the upgrade details for this building through
        // OnUpgradeIconClicked.
        EventTriggerListener.Get(upgradeIcon).onClick = OnUpgradeIconClicked;
        upgradeIconDic.Add(upgradeIcon, building);
        Transform rootTrans = thisTransform.Find("BubbleRoot");
        grid.transform.SetParent(rootTrans);
        grid.transform.localScale = Vector3.one;
        upgradeIcon.transform.SetParent(grid.transform);
        upgradeIcon.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Removes the building's upgrade icon, if one exists, and releases its grid reference. With no
    /// icon it does nothing, so OnCheckUpGradeBubble can call it for every building.
    /// </summary>
    private void RemoveUpgradeBubble(BuildingProfile building)
    {
        GameObject lvup = null;
        foreach (KeyValuePair<GameObject, BuildingProfile> kv in upgradeIconDic)
        {
            if (kv.Value == building)
            {
                lvup = kv.Key;
                break;
            }
        }
        if (lvup != null)
        {

            // Restores the prefab name before DeleteAsset, in the same way as the other bubble
            // removals.
            lvup.name = "BubbleLvUp";
            Summoner.AssetManager.DeleteAsset(lvup);
            upgradeIconDic.Remove(lvup);
            RemoveGrid(building);
        }
    }

    //新增建筑
    private void OnStartBuildUI(GameEvent mEvent)
    {
        // A new construction gets only its map slider here, not an info plane or buttons.
        BuildingProfile building = mEvent.Param as BuildingProfile;
        ShowTimeLineOnMap(building);

    }

    //建筑升级
    private void OnStartUpgradeUI(GameEvent mEvent)
    {
        BuildingProfile building = mEvent.Param as BuildingProfile;
        StartUpgradeUI(building);
    }

    /// <summary>
    /// The order is: drop the upgrade bubble, add the map slider, then show the info plane and the
    /// button bar for the upgrading building.
    /// </summary>
    private void StartUpgradeUI(BuildingProfile building)
    {
        RemoveUpgradeBubble(building);
        ShowTimeLineOnMap(building);
        ShowBuildingInfo(building);
    }

    //建筑维护
    private void OnStartRepairUI(GameEvent mEvent)
    {
        // Repair follows the upgrade path but has no upgrade bubble to remove.
        BuildingProfile building = mEvent.Param as BuildingProfile;
        ShowTimeLineOnMap(building);
        ShowBuildingInfo(building);
    }

    /// <summary>
    /// Handles a successful harvest. It requires currentHarvestIcon from OnResIconClicked, shows a
    /// "+quantity" popup in the building's grid, and then drops the harvested icon. Grid count
    /// trace: 1 for the icon, 2 after the popup's GetGrid, 1 after this RemoveGrid, and 0 when
    /// RecycleGridEffect fires 0.5 s later.
    /// </summary>
    public void GetResSucceed(res_change resChange)
    {
        BuildingProfile building = resIconDic[currentHarvestIcon];
        string bubbleName = "BubbleResourceGet";
        GameObject bubbleRes = Summoner.AssetManager.LoadGameObjectPooledSync(bubbleName);
        DOTweenAnimation doT = GetUIObject(bubbleRes.transform, "root").GetComponent<DOTweenAnimation>();
        // DORestart replays the popup tween from the start, because a pooled popup may have played
        // it before.
        doT.DORestart(false);
        Text varText = GetUIObject(bubbleRes.transform, "root/Text").GetComponent<Text>();

        if (varText != null)
        {
            var data = DataCenter.Instance.GetConfigData<TranslationConfig>(11019105);
            data.SetText(varText, string.Format("+{0}", resChange.quanity));
        }
        else
            varText.text = string.Format("+{0}", resChange.quanity);

        Image varImage = GetUIObject(bubbleRes.transform, "root/Image").GetComponent<Image>();
        ItemConfig itemConfig = DataCenter.Instance.GetConfigData<ItemConfig>((int)resChange.tid);
        varImage.sprite = Summoner.AssetManager.FetchSpriteSync("material", itemConfig.icon);
        GameObject grid = GetGrid(building);
        bubbleRes.transform.SetParent(grid.transform);
        bubbleRes.transform.localScale = Vector3.one;
        // The popup keeps its own grid reference until this coroutine releases it, so the grid
        // outlives the removed resource icon.
        Manager.CoroutineManager.Instance.StartCoroutine(RecycleGridEffect(0.5f, bubbleName, bubbleRes, building, grid));
        resIconDic.Remove(currentHarvestIcon);
        RemoveGrid(building);
        currentHarvestIcon.name = "BubbleResource";
        Summoner.AssetManager.DeleteAsset(currentHarvestIcon);
        currentHarvestIcon = null;
    }
    /// <summary>
    /// Waits, then restores the prefab name and passes the object to DeleteAsset.
    /// </summary>
    private IEnumerator RecycleObject(float delay, string name, GameObject obj)
    {
        yield return StaticCoroutine.WaitForSecond(delay);

        obj.name = name;
        Summoner.AssetManager.DeleteAsset(obj);
    }
    /// <summary>
    /// Releases the popup's grid reference only if gridDic still maps the building to the same
    /// grid. A grid already released and replaced by a new one therefore does not lose a count it
    /// never received.
    /// </summary>
    private IEnumerator RecycleGridEffect(float delay, string name, GameObject obj, BuildingProfile building, GameObject grid)
    {
        yield return RecycleObject(delay, name, obj);
        GameObject current = null;
        if (gridDic.TryGetValue(building, out current) && current == grid)
        {
            RemoveGrid(building);
        }
    }
    /// <summary>
    /// Drops one reference and frees the grid at zero, removing it from both dictionaries and
    /// handing it to DeleteAsset as BubbleGrid. The building must be in gridDic, because the
    /// indexer throws otherwise.
    /// </summary>
    private void RemoveGrid(BuildingProfile building)
    {
        GameObject grid = gridDic[building];
        gridNumDic[grid]--;
        if (gridNumDic[grid] <= 0)
        {
            gridDic.Remove(building);
            gridNumDic.Remove(grid);
            grid.name = "BubbleGrid";
            Summoner.AssetManager.DeleteAsset(grid);
        }
    }

    /// <summary>
    /// Remembers the building being placed and shows the confirm dialog. It binds the dialog's
    /// buttons only on first use, and the dialog stays cached until OnUnLoad clears it.
    /// </summary>
    public void ShowBuildConfirmUI(BuildingProfile building)
    {
        currentBuilding = building;
        if (buildConfirmUI == null)
        {
            buildConfirmUI = GetUIObject("ComfirmBuild");
            GameObject confirmButton = buildConfirmUI.transform.Find("ConfirmButton").gameObject;
            GameObject cancelButton = buildConfirmUI.transform.Find("CancelButton").gameObject;
            EventTriggerListener.Get(confirmButton).onClick = OnConfirmBuildClicked;
            EventTriggerListener.Get(cancelButton).onClick = OnCancelBuildClicked;
        }
        buildConfirmUI.SetActive(true);
        HideBuildingButton();
    }

    /// <summary>
    /// Assumes ShowBuildConfirmUI has already cached the dialog.
    /// </summary>
    private void HideBuildConfirmUI()
    {
        buildConfirmUI.SetActive(false);
    }

    /// <summary>
    /// Releases the harvest click lock and leaves the resource icon in place, so the player can tap
    /// it again.
    /// </summary>
    public void GetResFailed()
    {
        currentHarvestIcon = null;
    }

    /// <summary>
    /// Shows the info plane together with the button bar for one building.
    /// </summary>
    public void ShowBuildingInfo(BuildingProfile building)
    {
        ShowInfoPlane(building);
        ShowBuildingButton(building);
    }

    /// <summary>
    /// Hides every info plane and the button bar.
    /// </summary>
    public void HideBuildingInfo()
    {
        HideInfoPlane();
        HideBuildingButton();
    }

    /// <summary>
    /// 显示建筑的按钮菜单
    /// </summary>
    public void ShowBuildingButton(BuildingProfile building)
    {
        UnityEngine.Debug.Log("building:::" + building.ConfigId);
        // Without a selection on the controller, nothing changes. Note that the log line above
        // runs even in that case.
        if (controller.SelectBuilding == null) { return; }
        MakePlaneButton.SetActive(building.BuildType == (uint)EnumBuildingType.Plane);
        currentBuilding = building;
        buildButtonGrid.SetActive(true);
        repairButton.SetActive(false);
        moveTip.SetActive(true);
        // Plane bubbles are hidden while the bar is open, and HideBuildingButton shows them again.
        GetUIObject("BubblePlane").SetActive(false);

        // Any running timer hides both upgrade and repair. Otherwise a damaged building offers
        // repair, an UpgradeTime of 0 offers neither, and everything else offers upgrade using the
        // config at ConfigId + 1.
        if (building.UpgradeLeftTime > 0 || building.BuildTLeftime > 0 || building.RepairLeftTime > 0)
        {
            upgradeButton.SetActive(false);
            repairButton.SetActive(false);
        }
        else if (building.CurrentHp < building.MaxHp)
        {
            repairButton.SetActive(true);
            upgradeButton.SetActive(false);
            ItemConfig itemConfig = DataCenter.Instance.GetConfigData<ItemConfig>(building.RepairConsumption[0].ItemId);
        }
        else if (building.UpgradeTime == 0)
        {
            upgradeButton.SetActive(false);
            repairButton.SetActive(false);
        }
        else
        {
            upgradeButton.SetActive(true);
            repairButton.SetActive(false);
            ConstructionConfig config = DataCenter.Instance.GetConfigData<ConstructionConfig>(building.ConfigId + 1);
            ItemConfig itemConfig = DataCenter.Instance.GetConfigData<ItemConfig>(config.BuildConsumption[0].ItemId);
        }
        // Accelerate and cancel appear only during an upgrade or a build, not a repair, and they
        // hide MakePlane even for plane buildings.
        if (building.UpgradeLeftTime > 0 || building.BuildTLeftime > 0)
        {
            MakePlaneButton.SetActive(false);
            accelerateButton.SetActive(true);
            cancelButton.SetActive(true);
        }
        else
        {
            accelerateButton.SetActive(false);
            cancelButton.SetActive(false);
        }
    }

    /// <summary>
    /// Closes the button bar and the move tip, and shows the plane bubbles again.
    /// </summary>
    private void HideBuildingButton()
    {
        if (buildButtonGrid == null)
        {
            return;
        }
        buildButtonGrid.SetActive(false);
        moveTip.SetActive(false);
        GetUIObject("BubblePlane").SetActive(true);
    }

    /// <summary>
    /// First shows the info planes of buildings with a running timer and hides the others. It then
    /// makes sure this building has a plane keyed by constructionId, restarts its countdown
    /// coroutine and fills in the name, level and time. Map sliders under ProgressRoot are hidden
    /// while a plane is up.
    /// </summary>
    public void ShowInfoPlane(BuildingProfile building)
    {
        //查找所有创建完成的

        List<BuildingProfile> construcList = UserManager.Instance.GetConstructionList();
        for (int i = 0; i < construcList.Count; i++)
        {
            BuildingProfile profile = construcList[i];
            ulong key = profile.Getconstruction_info().constructionId;
            //发现自己与其他兄弟CD时间没有互相干扰
            if (profile.UpgradeLeftTime <= 0 && profile.BuildTLeftime <= 0 && profile.RepairLeftTime <= 0)
            {
                if (dictInfoPlanes.ContainsKey(key) && dictInfoPlanes[key] != null)
                {
                    dictInfoPlanes[key].SetActive(false);
                }
                continue;
            }
            else if (dictInfoPlanes.ContainsKey(key) && dictInfoPlanes[key] != null)
            {
                dictInfoPlanes[key].SetActive(true);
            }
        }
        lastBuildingProfile = building;
        ulong infokey = building.Getconstruction_info().constructionId;
        // An existing plane is reused. Otherwise a new, non-pooled InfoPlane is created under
        // InfoRoot and kept in dictInfoPlanes.
        if (dictInfoPlanes.ContainsKey(infokey) && dictInfoPlanes[infokey] != null)
        {
        }
        else
        {
            //添加新的实例
            GameObject infoobj = Summoner.AssetManager.LoadGameObjectSync("InfoPlane");
            infoobj.transform.SetParent(thisTransform.Find("InfoRoot"));
            infoobj.transform.localScale = Vector3.one;
            dictInfoPlanes.Add(infokey, infoobj);
        }

        dictInfoPlanes[infokey].SetActive(true);
        thisTransform.Find("ProgressRoot").gameObject.SetActive(false);
        // Stops the previous countdown for this key so two coroutines never write to the same
        // plane. The key is added with a null value when it is missing, so the assignments below
        // can use the indexer.
        if (dictIEnumerators.ContainsKey(infokey) && dictIEnumerators[infokey] != null)
        {
            Manager.CoroutineManager.Instance.StopCoroutine(dictIEnumerators[infokey]);
        }
        if (!dictIEnumerators.ContainsKey(infokey))
        {
            dictIEnumerators.Add(infokey, null);
        }
        Transform slider = dictInfoPlanes[infokey].transform.Find("Slider");
        slider.gameObject.SetActive(false);
        //建筑升级信息出现

        if (building.UnitController.UnitTransform != null)
        {
            Transform rootBubble = building.UnitController.UnitTransform.Find("IsStartBuildNode");
            Follow3DObject follow = Follow3DObject.Get(dictInfoPlanes[infokey]);
            follow.SetTarget(rootBubble, false, true);
        }


        Text nameText = dictInfoPlanes[infokey].transform.Find("Name").GetComponent<Text>();
        if (nameText != null)
        {
            var data = DataCenter.Instance.GetConfigData<TranslationConfig>(11019106);
            data.SetText(nameText, building.UnitName);
        }
        else
            nameText.text = building.UnitName;

        Text lvText = dictInfoPlanes[infokey].transform.Find("Name/LVText").GetComponent<Text>();
        Text timeText = dictInfoPlanes[infokey].transform.Find("TimeText").GetComponent<Text>();
        if (lvText != null)
        {
            var data = DataCenter.Instance.GetConfigData<TranslationConfig>(11019107);
            data.SetText(lvText, building.Level.ToString());
        }
        else
            lvText.text = building.Level.ToString();

        // All three branches start the same coroutine. ShowTimeProgress checks upgrade before
        // build, so when both timers run it counts down the upgrade.
        if (building.BuildTLeftime > 0)
        {
            slider.gameObject.SetActive(true);
            Slider mSlider = slider.GetComponent<Slider>();
            IEnumerator mEnumerator = ShowTimeProgress(building, mSlider, timeText);
            Manager.CoroutineManager.Instance.StartCoroutine(mEnumerator);
            dictIEnumerators[infokey] = mEnumerator;
        }
        else if (building.UpgradeLeftTime > 0)
        {
            slider.gameObject.SetActive(true);
            Slider mSlider = slider.GetComponent<Slider>();
            IEnumerator mEnumerator = ShowTimeProgress(building, mSlider, timeText);
            Manager.CoroutineManager.Instance.StartCoroutine(mEnumerator);
            dictIEnumerators[infokey] = mEnumerator;
        }
        else if (building.RepairLeftTime > 0)
        {
            slider.gameObject.SetActive(true);
            Slider mSlider = slider.GetComponent<Slider>();
            IEnumerator mEnumerator = ShowTimeProgress(building, mSlider, timeText);
            Manager.CoroutineManager.Instance.StartCoroutine(mEnumerator);
            dictIEnumerators[infokey] = mEnumerator;
        }
        else
        {
            // An idle building shows "--:--" in place of a countdown.
            if (timeText != null)
            {
                var data = DataCenter.Instance.GetConfigData<TranslationConfig>(11019108);
                data.SetText(timeText, "--:--");
            }
            else
                timeText.text = "--:--";
        }
    }

    /// <summary>
    /// Updates the plane's slider and time text until the timer reaches zero, then calls
    /// ShowInfoPlane again. Because that second call reactivates this building's own plane, it
    /// stays open showing "--:--". The loop reads the profile every time it runs, so it ends only
    /// when the timer value in the profile drops to zero.
    /// </summary>
    private IEnumerator ShowTimeProgress(BuildingProfile building, Slider mSlider, Text mText)
    {
        float upgradeTime = building.UpgradeTime;
        if (building.UpgradeLeftTime > 0)
        {
            while (building.UpgradeLeftTime > 0)
            {
                if (mText != null)
                {
                    var data = DataCenter.Instance.GetConfigData<TranslationConfig>(11019109);
                    data.SetText(mText, controller.GetTimeString(building.UpgradeLeftTime));
                }
                else
                    mText.text = controller.GetTimeString(building.UpgradeLeftTime);
                // Progress is the elapsed share of the upgrade time. For example, UpgradeTime 600
                // with 150 left gives 1 - 150/600 = 0.75.
                float value = 1 - building.UpgradeLeftTime / upgradeTime;
                mSlider.value = value;
                yield return StaticCoroutine.waitForFrame;
            }
            ShowInfoPlane(building);
        }
        else if (building.BuildTLeftime > 0)
        {
            while (building.BuildTLeftime > 0)
            {
                if (mText != null)
                {
                    var data = DataCenter.Instance.GetConfigData<TranslationConfig>(11019110);
                    data.SetText(mText, controller.GetTimeString(building.BuildTLeftime));
                }
                else
                    mText.text = controller.GetTimeString(building.BuildTLeftime);
                float value = 1 - building.BuildTLeftime / (float)building.BuildTime;
                mSlider.value = value;
                yield return StaticCoroutine.waitForFrame;
            }
            ShowInfoPlane(building);
        }
        else if (building.RepairLeftTime > 0)
        {
            // The HP still missing when the repair started is fixed here. For example, with MaxHp
            // 1000, CurrentHp 400, RepairMaxTime 100 and 25 left, the fill is 0.75 and the slider
            // shows (400 + 600 × 0.75)/1000 = 0.85.
            float tempHP = building.MaxHp - building.CurrentHp;
            while (building.RepairLeftTime > 0)
            {
                float fillValue = 1 - building.RepairLeftTime / (float)building.RepairMaxTime;
                if (mText != null)
                {
                    var data = DataCenter.Instance.GetConfigData<TranslationConfig>(11019111);
                    data.SetText(mText, controller.GetTimeString(building.RepairLeftTime));
                }
                else
                    mText.text = controller.GetTimeString(building.RepairLeftTime);
                mSlider.value = ((building.CurrentHp + tempHP * fillValue) / building.MaxHp);
                // The repair display refreshes once per second, while build and upgrade refresh
                // every frame.
                yield return StaticCoroutine.WaitForSecond(1);
            }
            ShowInfoPlane(building);
        }
        currentInfoCoroutine = null;
    }

    /// <summary>
    /// Hides every info plane and stops every countdown. The dictionary entries stay, and
    /// ShowInfoPlane stops and replaces them by key.
    /// </summary>
    private void HideInfoPlane()
    {
        if (dictInfoPlanes.Count > 0)
        {
            foreach (var kv in dictInfoPlanes)
            {
                if (kv.Value != null)
                {
                    kv.Value.SetActive(false);
                }
            }
        }
        if (dictIEnumerators.Count > 0)
        {
            foreach (var item in dictIEnumerators)
            {
                if (item.Value != null)
                {
                    Manager.CoroutineManager.Instance.StopCoroutine(item.Value);
                }
            }
        }
    }

    /// <summary>
    /// Drives a map slider through build, upgrade or repair, checked in that order, then fills it
    /// and writes the repair time string. After one more frame it recycles the slider, drops the
    /// timeLineDic entry and asks PortUI to refresh its defence display. With no timer above zero
    /// at the start, it goes straight to that ending.
    /// </summary>
    private IEnumerator ShowTimeInfo(BuildingProfile building, Slider mSlider, Text mText, GameObject obj)
    {

        if (building.BuildTLeftime > 0)
        {
            while (building.BuildTLeftime > 0)
            {
                if (mText != null)
                {
                    var data = DataCenter.Instance.GetConfigData<TranslationConfig>(11019112);
                    data.SetText(mText, controller.GetTimeString(building.BuildTLeftime));
                }
                else
                    mText.text = controller.GetTimeString(building.BuildTLeftime);
                float value = 1 - building.BuildTLeftime / (float)building.BuildTime;
                mSlider.value = value;
                yield return StaticCoroutine.waitForFrame;
            }
        }
        else if (building.UpgradeLeftTime > 0)
        {
            while (building.UpgradeLeftTime > 0)
            {
                if (mText != null)
                {
                    var data = DataCenter.Instance.GetConfigData<TranslationConfig>(11019113);
                    data.SetText(mText, controller.GetTimeString(building.UpgradeLeftTime));
                }
                else
                    mText.text = controller.GetTimeString(building.UpgradeLeftTime);
                float value = 1 - building.UpgradeLeftTime / (float)building.UpgradeTime;
                mSlider.value = value;
                yield return StaticCoroutine.waitForFrame;
            }
        }
        else if (building.RepairLeftTime > 0)
        {
            float tempHP = building.MaxHp - building.CurrentHp;
            while (building.RepairLeftTime > 0)
            {
                float fillValue = 1 - building.RepairLeftTime / (float)building.RepairMaxTime;
                if (mText != null)
                {
                    var data = DataCenter.Instance.GetConfigData<TranslationConfig>(11019114);
                    data.SetText(mText, controller.GetTimeString(building.RepairLeftTime));
                }
                else
                    mText.text = controller.GetTimeString(building.RepairLeftTime);
                mSlider.value = ((building.CurrentHp + tempHP * fillValue) / building.MaxHp);
                yield return StaticCoroutine.waitForFrame;
            }
        }
        mSlider.value = 1;
        if (mText != null)
        {
            var data = DataCenter.Instance.GetConfigData<TranslationConfig>(11019115);
            data.SetText(mText, controller.GetTimeString(building.RepairLeftTime));
        }
        else
            mText.text = controller.GetTimeString(building.RepairLeftTime);
        yield return StaticCoroutine.waitForFrame;
        // Recycling and removing the entry here mean HideTimeLineOnMap later finds nothing to stop
        // for this building.
        RecycleTimeLineObj(building);

        timeLineDic[building] = null;
        timeLineDic.Remove(building);

        UIBase<PortUI>.Instance.UpdateDefend(default(GameEvent));


    }

    /// <summary>
    /// Returns the building's map slider to DeleteAsset under its prefab name, if it has one.
    /// </summary>
    private void RecycleTimeLineObj(BuildingProfile building)
    {
        GameObject slider = null;
        timeLineObjDic.TryGetValue(building, out slider);

        if (slider != null)
        {
            slider.name = "ProgressSlider";
            Summoner.AssetManager.DeleteAsset(slider);
            timeLineObjDic.Remove(building);
        }
    }

    /// <summary>
    /// Stops and recycles the building's slider only when one is tracked. The PortUI refresh runs
    /// in either case, as long as PortUI is loaded.
    /// </summary>
    public void HideTimeLineOnMap(BuildingProfile building)
    {
        IEnumerator mIEnumerator = null;
        timeLineDic.TryGetValue(building, out mIEnumerator);
        if (mIEnumerator != null)
        {
            Manager.CoroutineManager.Instance.StopCoroutine(mIEnumerator);
            timeLineDic[building] = null;
            timeLineDic.Remove(building);
            RecycleTimeLineObj(building);
        }
        if (UIBase<PortUI>.Instance.IsLoad)
        {
            UIBase<PortUI>.Instance.UpdateDefend(default(GameEvent));
        }
    }

    /// <summary>
    /// An existing slider is only retargeted to the model and keeps its running coroutine.
    /// Otherwise a pooled ProgressSlider is placed under ProgressRoot and driven by ShowTimeInfo,
    /// and both the slider and the coroutine are recorded for the building.
    /// </summary>
    private void ShowTimeLineOnMap(BuildingProfile building)
    {
        GameObject slider = null;
        timeLineObjDic.TryGetValue(building, out slider);

        if (slider != null)
        {
            if (building.UnitController.UnitTransform != null)
            {
                Transform rootBubble2 = building.UnitController.UnitTransform.Find("IsStartBuildNode");
                Follow3DObject follow2 = Follow3DObject.Get(slider);
                follow2.SetTarget(rootBubble2, false, true);
            }
            return;
        }

        slider = Summoner.AssetManager.LoadGameObjectPooledSync("ProgressSlider");
        if (building.UnitController.UnitTransform != null)
        {
            Transform rootBubble2 = building.UnitController.UnitTransform.Find("IsStartBuildNode");
            Follow3DObject follow2 = Follow3DObject.Get(slider);
            follow2.SetTarget(rootBubble2, false, true);
        }

        slider.transform.SetParent(thisTransform.Find("ProgressRoot"));

        slider.transform.localScale = Vector3.one;
        Slider mSlider = slider.GetComponent<Slider>();
        Text mText = slider.transform.Find("TimeText").GetComponent<Text>();
        IEnumerator mIEnumerator = ShowTimeInfo(building, mSlider, mText, slider);

        Manager.CoroutineManager.Instance.StartCoroutine(mIEnumerator);
        timeLineDic.Add(building, mIEnumerator);
        timeLineObjDic.Add(building, slider);

        // Every new slider sets BubbleRoot's local position to (0, 85, 0), and nothing in this
        // class moves it back.
        bubbleRootObj.transform.localPosition = new Vector3(0, 85, 0);

    }



    /// <summary>
    /// Closes BuildingDetailUI first, removes the same listeners OnLoad added, stops every tracked
    /// coroutine and clears all bookkeeping, so the next OnLoad starts from empty dictionaries.
    /// </summary>
    protected override void OnUnLoad()
    {
        if (UIBase<BuildingDetailUI>.Instance.IsLoad) {
            UIBase<BuildingDetailUI>.Instance.SetVisible(false);
            UIBase<BuildingDetailUI>.Instance.UnLoad();
        }
        //气泡通知
        EventCenter.Instance.UnRegisterListener<GameEvent>(EnumEventType.HarvestResource, OnShowHarvestRes);
        EventCenter.Instance.UnRegisterListener<GameEvent>(EnumEventType.BuildingCanUpgrade, OnShowUpgradeBubble);
        //监听升级时间线出现消息
        EventCenter.Instance.UnRegisterListener<GameEvent>(EnumEventType.BuildingStartBuild, OnStartBuildUI);
        EventCenter.Instance.UnRegisterListener<GameEvent>(EnumEventType.BuildingStartUpgrade, OnStartUpgradeUI);
        EventCenter.Instance.UnRegisterListener<GameEvent>(EnumEventType.BuildingStartRepair, OnStartRepairUI);
        EventCenter.Instance.UnRegisterListener<GameEvent>(EnumEventType.UpdateEngineerBayNum, OnCheckUpGradeBubble);

        // 防守部队
        EventCenter.Instance.UnRegisterListener<GameEvent>(EnumEventType.DefendShips, OnUpdateDefendNum);

        // 那个可以设置旗子
        EventCenter.Instance.UnRegisterListener<GameEvent>(EnumEventType.DefendFlag, OnCheckDefendTeam);

        dictInfoPlanes.Clear();
        infoPlane = null;
        currentHarvestIcon = null;
        buildConfirmUI = null;
        if (currentInfoCoroutine != null)
        {
            Manager.CoroutineManager.Instance.StopCoroutine(currentInfoCoroutine);
            currentInfoCoroutine = null;
        }
        foreach (var item in dictIEnumerators)
        {
            if (item.Value != null)
            {
                Manager.CoroutineManager.Instance.StopCoroutine(item.Value);
            }
        }
        // timeLineDic values are non-null here, because entries are removed whenever their
        // coroutine ends or is stopped.
        foreach (var item in timeLineDic.Values)
        {
            Manager.CoroutineManager.Instance.StopCoroutine(item);
        }
        timeLineDic.Clear();
        timeLineObjDic.Clear();
        resIconDic.Clear();
        gridDic.Clear();
        gridNumDic.Clear();
        upgradeIconDic.Clear();
        defIconDic.Clear();

        // 清理信息
        currentBuilding = null;
    }

    /// <summary>
    /// Entry point for the DefendFlag event, which adds or retargets the defence bubble.
    /// </summary>
    private void OnCheckDefendTeam(GameEvent ev)
    {
        BuildingProfile building = ev.Param as BuildingProfile;
        ShowDefBubble(building);
    }

    /// <summary>
    /// When the engineer bay count changes, each building is checked again for upgrade
    /// availability. Both ShowUpgradeBubble and RemoveUpgradeBubble tolerate repeated calls, so
    /// there is no need to compare with the previous state.
    /// </summary>
    private void OnCheckUpGradeBubble(GameEvent ev)
    {
        List<BuildingProfile> construcList = UserManager.Instance.GetConstructionList();
        for (int i = 0; i < construcList.Count; i++)
        {
            if (controller.IsCanUpgrade(construcList[i]))
            {
                ShowUpgradeBubble(construcList[i]);
            }
            else
            {
                RemoveUpgradeBubble(construcList[i]);
            }
        }
    }

    /// <summary>
    /// Starts a harvest for the clicked resource bubble, unless one is already pending or the
    /// resource is at its storage limit. pointerEnter has to be the icon registered in resIconDic.
    /// </summary>
    private void OnResIconClicked(PointerEventData eventData)
    {
        //获取bubbleRes后 不再响应点击
        if (currentHarvestIcon != null)
        {
            return;
        }
        GameObject clickObject = eventData.pointerEnter;
        BuildingProfile building = resIconDic[clickObject];
        currentHarvestIcon = clickObject;
        int currentAmount = UserManager.Instance.GetResouceAmount((uint)building.ResourceOutput.ItemId);
        int limitNumber = 0;
        // Only money, oil and steel have limits. Other item ids keep a limit of 0, so any
        // non-negative amount takes the full-storage path. For example, 5000 stored against a 5000
        // limit shows the tip and releases the lock.
        if (building.ResourceOutput.ItemId == (int)EnumItemType.Money)
        {
            limitNumber = UserManager.Instance.GetGoldNumLimit();
        }
        else if (building.ResourceOutput.ItemId == (int)EnumItemType.Oil)
        {
            limitNumber = UserManager.Instance.GetFuelNumLimit();
        }
        else if (building.ResourceOutput.ItemId == (int)EnumItemType.Steel)
        {
            limitNumber = UserManager.Instance.GetMaterialNumLimit();
        }
        if (currentAmount >= limitNumber)
        {
            var data = DataCenter.Instance.GetConfigData<TranslationConfig>(50093);
            UIBase<ShowTipsUI>.Instance.ShowTips(data.text);
            GetResFailed();
            return;
        }
        // The lock in currentHarvestIcon stays set until the reply reaches GetResSucceed or
        // GetResFailed.
        controller.SendHarvestRequest(building.InstanceId);

        // 这里显示语音
        NewVersionVoiceInfo info = NewVersionVoiceInfo.Instance.GetNewVersionVoiceInfo(EnumUIVoice.PortStrengthsGainResVoice);
        EventCenter.Instance.SendEvent(EnumEventType.NewVersionVoice, info);
    }

    private void OnUpgradeIconClicked(PointerEventData eventData)
    {
        // The clicked object is mapped back to its building through upgradeIconDic.
        GameObject clickObject = eventData.pointerEnter;
        BuildingProfile building = upgradeIconDic[clickObject];
        UIBase<BuildingDetailUI>.Instance.ShowUpgradeInfo(building, buildParentTrans);
    }

    //General Info
    private void OnInspectButtonClicked(PointerEventData eventData)
    {
        // These handlers all act on currentBuilding, which ShowBuildingButton or
        // ShowBuildConfirmUI sets.
        UIBase<BuildingDetailUI>.Instance.ShowDescriptionInfo(currentBuilding, buildParentTrans);
    }

    private void OnMakePlaneButtonClicked(PointerEventData eventData)
    {
        // Opens the plane production panel for the selected building.
        UIBase<MakePlaneUI>.Instance.ShowDescriptionInfo(currentBuilding);
    }

    //升级建筑请求
    private void OnUpgradeButtonClicked(PointerEventData eventData)
    {
        // Opens the same upgrade details as the upgrade bubble, but for the building selected in
        // the bar.
        UIBase<BuildingDetailUI>.Instance.ShowUpgradeInfo(currentBuilding, buildParentTrans);
    }

    //Cancel
    private void OnCancelButtonClicked(PointerEventData eventData)
    {
        // An upgrade cancel takes precedence over a build cancel, and a repair has no cancel path
        // here.
        if (currentBuilding.UpgradeLeftTime > 0)
        {
            //发送升级取消
            controller.SendUpgradeCancelRequest(currentBuilding);
        }
        else if (currentBuilding.BuildTLeftime > 0)
        {
            //发送建筑取消
            controller.SendConstructionBuildCancel(currentBuilding);
        }
    }

    //Accelerate
    private void OnAccelerateButtonClicked(PointerEventData eventData)
    {
        // Opens the speed-up panel for the selected building's running timer.
        UIBase<BuildingDetailUI>.Instance.ShowAccelerateInfo(currentBuilding, buildParentTrans);
    }

    //Repair
    private void OnRepairButtonClicked(PointerEventData eventData)
    {
        // The resource cost entries 0 to 2 are paired in order with the controller's repair costs,
        // so both lists must have at least three entries. For example, a balance of 100 against a
        // cost of 120 in any slot shows the tip and sends no request.
        int goldNum = UserManager.Instance.GetResouceAmount((uint)currentBuilding.RepairConsumption[0].ItemId);
        int fuelNum = UserManager.Instance.GetResouceAmount((uint)currentBuilding.RepairConsumption[1].ItemId);
        int materialNum = UserManager.Instance.GetResouceAmount((uint)currentBuilding.RepairConsumption[2].ItemId);
        List<int> costNum = controller.GetRepairResNum(currentBuilding);
        if (goldNum < costNum[0] || fuelNum < costNum[1] || materialNum < costNum[2])
        {
            var data = DataCenter.Instance.GetConfigData<TextConfig>(1839);
            UIBase<ShowTipsUI>.Instance.ShowTips(data.text);
            return;
        }
        controller.SendRepairRequest(currentBuilding);
    }

    //确定新增建筑
    private void OnConfirmBuildClicked(PointerEventData eventData)
    {
        // When placement is not allowed, the confirm dialog simply stays open.
        if (!controller.isCanPlace)
        {
            return;
        }
        controller.SendBuildRequest(currentBuilding);
        HideBuildConfirmUI();
        UIBase<PortUI>.Instance.SetVisible(true, 0);
    }

    //取消新增
    private void OnCancelBuildClicked(PointerEventData eventData)
    {
        // Hides the dialog, lets the controller remove the unplaced building, forgets it, and
        // shows PortUI again.
        HideBuildConfirmUI();
        controller.CancelNewBuilding();
        currentBuilding = null;
        UIBase<PortUI>.Instance.SetVisible(true, 0);
    }

    /// <summary>
    /// 设置气泡根节点
    /// </summary>
    /// <param name="isShow">If set to <c>true</c> is show.</param>
    public void SetBubbleRootState(bool isShow)
    {
        // Shows or hides every bubble grid at once by toggling their shared parent.
        bubbleRootObj.SetActive(isShow);
    }
}
