/*
 * Shows a hangar screen that lists the buildings the player can construct, grouped under chapter
 * tabs, on a recycling scroll grid. OnLoad wires the close and help buttons, the tab group and the
 * grid callbacks. OnVisible resets the scene's building selection, locks the camera, shows the
 * resource bar, refreshes the tab badges and opens tab 1. A tab change goes through
 * RefreshBuildingList, which rebuilds the sorted id list and re-initializes the grid; the grid
 * then calls OnInitializeItem for each visible cell to fill its front (content) and back (detail)
 * faces. currentChapterIndex, lastDetailItemName, isFirst and coroutine carry state between these
 * callbacks, and SetController must have supplied both controllers before the screen becomes
 * visible.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using Game.UI;
using Summoner;
using Game.Config;
using DG.Tweening;
using Game.Event;
using Manager;

/// <summary>
/// 机库（Hangar） UI 。
/// </summary>
public class BuildingListUI : UIBase<BuildingListUI>
{

    /// <summary>
    /// Delay passed to StaticCoroutine.WaitForSecond between one cell's entry animation and the
    /// next in WaitPlayAnimation.
    /// </summary>
    private const float kAnimationWaitTime = 0.1f; // animation time
    /// <summary>
    /// Number of rows SetDetail fills under detail/info1; the row nodes are named by index, "0" to
    /// "3", and the same index is passed to controller.GetInfoText.
    /// </summary>
    private const int kInfoCount = 4; // info node count
    /// <summary>
    /// Number of rows SetDetail fills under detail/info2, nodes "0" to "7", each one paired with
    /// controller.GetAttrText at the same index.
    /// </summary>
    private const int kAttrCount = 8; // attribute node count

    /// <summary>
    /// Supplies tab, list, state and text data; buildingController is only used in OnVisible to
    /// clear any pending move or selection in the scene.
    /// </summary>
    private BuildingListController controller;
    private BuildingController buildingController;

    /// <summary>
    /// Dark blue tint at 45% alpha, applied to the icon when an item is locked by player level or
    /// by a prerequisite building.
    /// </summary>
    private Color kLockColor = new Color(0f, 0f, 0.2f, 0.45f);

    private ToggleGroupExtend classifyGroupExtend; // chapter extend
    private UIWarpContent uiWarpContent; // backpack item grid
    /// <summary>Key is item sort value, value is building id</summary>
    private SortedList<int, int> constructionDataSortedList = new SortedList<int, int>();
    /// <summary>
    /// Handle for the staggered entry animation, kept so StopCoroutine can cancel it when the list
    /// is rebuilt or closed; null while none is running.
    /// </summary>
    private IEnumerator coroutine; // first show ui coroutine

    /// <summary>
    /// Starts at -1 in OnLoad, so the first RefreshBuildingList call for any tab passes its change
    /// check. It is also the tab the group snaps back to when a locked tab is clicked.
    /// </summary>
    private int currentChapterIndex; // current chapter
    /// <summary>
    /// Stays true from a rebuild until the grid reports its first initialization. While it is true,
    /// OnInitializeItem leaves cell alpha alone so the entry animation can fade cells in.
    /// </summary>
    private bool isFirst = true;
    /// <summary>
    /// GameObject name of the grid cell whose back (detail) face is showing; empty when none is.
    /// Because cells are recycled, OnInitializeItem compares names to decide which face to show.
    /// </summary>
    private string lastDetailItemName; // visible detail button node name

    public override string ComponentName
    {
        get { return "BuildingListUI"; }
    }

    protected override string ComponentPath
    {
        get { return "BuildingListUI"; }
    }

    public override EnumUIType ComponentType
    {
        get { return EnumUIType.Camp; }
    }

    #region interface
    /// <summary>
    /// Dispatches on the exact runtime type. A subclass of either controller matches neither
    /// branch, so the call is ignored. The screen needs both fields set before OnLoad or OnVisible
    /// use them.
    /// </summary>
    public override void SetController(Controller c)
    {
        Type type = c.GetType();
        if (type == typeof(BuildingListController))
        {
            controller = c as BuildingListController;
        }
        else if (type == typeof(BuildingController))
        {
            buildingController = c as BuildingController;
        }
    }

    protected override void OnLoad()
    {
        // -1 matches no tab, so the first refresh always rebuilds the list.
        currentChapterIndex = -1;
        GameObject closeBtnObj = GetUIObject("title/closeButton");
        EventTriggerListener.Get(closeBtnObj).onClick = OnClickCloseButtton;
        EventTriggerListener.Get(GetUIObject("HelpBtn")).onClick = HelpClick;

        // init chapter extend
        classifyGroupExtend = GetUIObject("classifyGroup").GetComponent<ToggleGroupExtend>();
        classifyGroupExtend.RegisterEventValueChange(OnValueChangeClassifyToggle);

        // init ward grid
        uiWarpContent = GetUIObject("ScrollView").GetComponent<UIWarpContent>();
        // Prefab name the grid instantiates for each cell. Each instance holds itemRoot with
        // content and detail children, which the callbacks below look up by path.
        uiWarpContent.goItemPrefab = "BuildingListItem";
        // The grid calls OnRecycleItem when it reuses a cell, OnInitializeItem when it binds a
        // cell to a data index, and OnFirstInitializeItem once after the first binding pass.
        uiWarpContent.onRecycleItem = OnRecycleItem;
        uiWarpContent.onInitializeItem = OnInitializeItem;
        uiWarpContent.onFirstInitializeItem = OnFirstInitializeItem;
    }

    protected override void OnUnLoad()
    {
        // ResourceItemUI is a shared singleton shown in OnVisible. It is hidden and unloaded here
        // only if it is still loaded, so closing twice does not unload it again.
        if (ResourceItemUI.Instance.IsLoad)
        {
            ResourceItemUI.Instance.SetVisible(false);
            ResourceItemUI.Instance.UnLoad();
        }
        base.OnUnLoad();
    }

    protected override void OnVisible()
    {
        // Any building being moved or selected in the scene is cleared before the list covers it.
        buildingController.CancelMove();
        buildingController.CancelSelect();
        // Camera panning stays off while the list is visible; OnDisVisible turns it back on.
        CameraController.Instance.IsAllowMove = false;
        DOTweenAnimation backpackRoof = GetUIObject("R_resource").GetComponent<DOTweenAnimation>();
        // Replays the resource bar's tween every time the screen is shown, not just on first load.
        backpackRoof.DORestart();
        Transform tran = GetUIObject("R_resource/Res").transform;
        // Places the shared resource bar under R_resource/Res.
        ResourceItemUI.Instance.ShowUI(tran,true);
        UpdateDiamond();

        // Badges are recomputed on every show because lock state and buildable counts can change
        // while the screen is hidden.
        RefreshClassifyTab();
        // If tab 1 is already current, the list is rebuilt directly with force so it reflects data
        // changed since the last show; otherwise selecting tab 1 is left to the toggle change
        // path.
        if (classifyGroupExtend.currentIndex != 1)
        {
            classifyGroupExtend.SelectedToggle(1);
        }
        else
        {
            RefreshBuildingList(1, true);
        }
    }

    protected override void OnDisVisible()
    {
        CameraController.Instance.IsAllowMove = true;
    }

    /// <summary>
    /// Public so other code can refresh the diamond count while the screen is open; the total from
    /// UserManager is passed to a translation entry, which formats it into the text.
    /// </summary>
    public void UpdateDiamond()
    {
        var diamondText = GetUIObject("R_resource/floor_Diamonds/Text_in").GetComponent<Text>();
        if (diamondText != null)
        {
            var translation = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11019146);
            translation.SetText(diamondText, Singleton<UserManager>.Instance.GetAllDiamond().ToString());
        }
        else
        {
            diamondText.text = Singleton<UserManager>.Instance.GetAllDiamond().ToString();
        }
    }

    #endregion
    /// <summary>
    /// 初始化章节按钮
    /// </summary>
    private void RefreshClassifyTab()
    {
        // Tab nodes are numbered from 1 while the loop index starts at 0: for i = 0 the path is
        // "classifyGroup/classify1". The unlock check takes the node path, and the buildable count
        // takes the index.
        for (int i = 0; i < controller.ClassifyCount; i++)
        {
            string path = string.Format("classifyGroup/classify{0}", i + 1);
            bool isUnlock = controller.IsUnlockClassifyTab(path);
            int canBuildCount = controller.CalculateCanBuildCount(i);
            var lockButtonObj = GetUIObject(string.Format("{0}/Button_group/lock", path));
            var biaojiObj = GetUIObject(string.Format("{0}/Button_group/biaoji", path));
            // A locked tab shows its lock and never its count badge, whatever the buildable count.
            if (!isUnlock)
            {
                lockButtonObj.SetActive(true);
                biaojiObj.SetActive(false);
            }
            else
            {
                lockButtonObj.SetActive(false);
                // The badge appears only for a positive count; zero or negative hides it.
                if (canBuildCount <= 0)
                    biaojiObj.SetActive(false);
                else
                {
                    biaojiObj.SetActive(true);
                    var countText = GetUIObject(string.Format("{0}/Button_group/biaoji/Text_biaoji", path)).GetComponent<Text>();
                    if (countText != null)
                    {
                        var translation = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11019147);
                        translation.SetText(countText, canBuildCount.ToString());
                    }
                    else
                    {
                        countText.text = canBuildCount.ToString();
                    }
                }
            }
        }
    }

    #region UIWarpContent
    /// <summary>
    /// 章节按钮
    /// </summary>
    private void OnValueChangeClassifyToggle(bool state, Toggle toggle)
    {
        // Plays the tab label's Label_item clip, with the direction chosen by whether the toggle
        // turned on or off.
        var createAnim = toggle.GetComponent<Animation>();
        Util.PlayStartOrBackAnimation(createAnim, "Label_item", !state);
        // The switch sound is sent for both the toggle turning off and the one turning on.
        OldVersionVoiceInfo info = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Switch", "Ingame_Ship");
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.OldVersionVoice, info);
        // Only the toggle turning on drives the list; the off event only animates.
        if (state)
        {
            string completePath = controller.GetCompletePaht(toggle.gameObject);
            bool isUnlock = controller.IsUnlockClassifyTab(completePath);
            if (isUnlock)
            {
                RefreshBuildingList(classifyGroupExtend.currentIndex);//classifyGroupExtend.currentIndex已经被UGUI改了值
            }
            else
            {
                // A locked tab is undone by reselecting the previous chapter. If that reselect
                // raises this handler again, RefreshBuildingList returns early because the index
                // already equals currentChapterIndex.
                classifyGroupExtend.SelectedToggle(currentChapterIndex);
                controller.ShowUnlockClassifyTabTips(completePath);
            }
        }
    }

    /// <summary>
    /// 刷新建筑列表
    /// </summary>
    private void RefreshBuildingList(int index, bool force = false)
    {
        // Rebuilding is skipped when the same tab is reported again, unless force is set.
        // OnVisible sets force so a reopened screen shows fresh data.
        if (currentChapterIndex != index || force)
        {
            currentChapterIndex = index; // change tab
        }
        else
        {
            return; // not change tab
        }

        // Any flipped cell is forgotten, because the cells are about to be bound to new data.
        lastDetailItemName = string.Empty;
        // The list keys each id by its sort value, so grid index i maps to the i-th smallest key.
        // For example, id 101 with sort value 3 and id 102 with sort value 1 give keys [1, 3], and
        // grid index 0 shows id 102. SortedList.Add throws if two ids share a sort value.
        constructionDataSortedList.Clear();
        int count = 0;
        var data = controller.GetBuildIdList(index);
        // A null id list leaves count at 0, which gives an empty grid.
        if (data != null)
        {
            count = data.Count;
            for (int i = 0; i < count; i++)
            {
                var id = data[i];
                int key = controller.GetItemSortValue(id);
                constructionDataSortedList.Add(key, id);
            }
        }
        // Reset so the next first-initialize callback replays the staggered entry animation.
        isFirst = true;
        // Any previous animation run is stopped before the grid is re-initialized, so two runs
        // never animate the same cells.
        StopCoroutine();
        uiWarpContent.RecycleItemAnimation();
        // The grid is sized to the number of sorted entries; it calls OnInitializeItem for each
        // visible cell and OnFirstInitializeItem after the first pass.
        uiWarpContent.Init(count);
    }

    /// <summary>
    /// Puts a reused cell back on its front face, stops any running clip and makes it transparent.
    /// It stays invisible until the entry animation or OnInitializeItem sets alpha to 1.
    /// </summary>
    private void OnRecycleItem(GameObject go)
    {
        GetUIObject(go.transform, "itemRoot/content").SetActive(true);
        GetUIObject(go.transform, "itemRoot/detail").SetActive(false);
        GetUIObject(go.transform, "itemRoot").GetComponent<Animation>().Stop();
        GetUIObject(go.transform, "itemRoot").GetComponent<CanvasGroup>().alpha = 0f;
    }

    private void OnInitializeItem(GameObject go, int dataIndex, int realIndex)
    {
        // A recycled cell shows its detail face only if it is the very GameObject that was
        // flipped, matched by name.
        bool isShowDetail = go.name.Equals(lastDetailItemName);
        GetUIObject(go.transform, "itemRoot/content").SetActive(!isShowDetail);
        GetUIObject(go.transform, "itemRoot/detail").SetActive(isShowDetail);
        // After the first pass there is no entry animation, so cells bound later (for example
        // while scrolling) are made visible at once.
        if (!isFirst)
        {
            GetUIObject(go.transform, "itemRoot").GetComponent<CanvasGroup>().alpha = 1f;
        }

        // dataIndex picks the key at that position in sorted order, as described in
        // RefreshBuildingList; realIndex is not used here.
        int key = constructionDataSortedList.Keys[dataIndex];
        int id = constructionDataSortedList[key];
        var config = Singleton<DataCenter>.Instance.GetConfigData<ConstructionConfig>(id);
        SetContent(go, config);
        SetDetail(go, config);

        var itemRoot = GetUIObject(go.transform, "itemRoot");
        // Handlers are assigned, not added, so rebinding a cell does not stack duplicate click
        // callbacks.
        PointerEventTrigger.Get(itemRoot).onClick = OnClickItemButton;
        var showDetail = GetUIObject(go.transform, "itemRoot/content/showDetailButton");
        PointerEventTrigger.Get(showDetail).onClick = OnClickShowDetailButton;
        showDetail = GetUIObject(go.transform, "itemRoot/detail/returnButton");
        PointerEventTrigger.Get(showDetail).onClick = OnClickReturnButon;
    }

    private void SetContent(GameObject go, ConstructionConfig config)
    {
        var type = GetUIObject(go.transform, "itemRoot/content/typeImg").GetComponent<Image>();
        var typeText = GetUIObject(go.transform, "itemRoot/content/typeImg/type").GetComponent<Text>();
        // Classify values up to 2, and 4, get the green infrastructure label; every other value
        // gets the blue research label. The translation entry's text is used when it exists, and
        // the literal label otherwise.
        if (config.classify <= 2 ||
            config.classify == 4) // building type color
        {
            type.color = new Color(0.41f, 0.85f, 0.53f);
            var translation = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(13071203);
            if (translation != null)
            {
                translation.SetText(typeText);
            }
            else
            {
                typeText.text = "基建";
            }
        }
        else // science type color
        {
            type.color = new Color(0.41f, 0.73f, 0.984f);
            var translation = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(13071204);
            if (translation != null)
            {
                translation.SetText(typeText);
            }
            else
            {
                typeText.text = "科研";
            }
        }

        // name
        var nameText = GetUIObject(go.transform, "itemRoot/content/namebg/nameText").GetComponent<Text>();
        if (nameText != null)
        {
            var translation = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11019148);
            translation.SetText(nameText, config.Name);
        }
        else
        {
            nameText.text = config.Name;
        }

        // icon
        var figure = Singleton<DataCenter>.Instance.GetConfigData<ConstructionFigureConfig>((int)config.figureId);
        var icon = GetUIObject(go.transform, "itemRoot/content/iconImage").GetComponent<GrayImage>();
        var detailIcon = GetUIObject(go.transform, "itemRoot/content/showDetailButton/icon").GetComponent<Image>();
        // The size is saved before SetNativeSize and put back afterwards, so loading a new sprite
        // never changes the icon's layout box.
        var icon_size = icon.GetComponent<RectTransform>().sizeDelta;
        icon.sprite = AssetManager.LoadSpriteSync(figure.icon);
        icon.color = Color.white;
        icon.SetNativeSize();
        icon.GetComponent<RectTransform>().sizeDelta = icon_size;

        // uplimit
        var uplimit = GetUIObject(go.transform, "itemRoot/content/buildText").GetComponent<Text>();
        // The count is white while below the limit and red at or above it. For example, 2 built
        // out of 3 gives "<color=white>2/3</color>", and 3 of 3 gives red.
        int count = (int)Singleton<UserManager>.Instance.GetBuildingNumByType(config.typeId);
        int maxCount = controller.GetBuildingLimit((int)config.id);
        string color = count < maxCount ? "white" : "red";
        if (uplimit != null)
        {
            var translation = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11019149);
            translation.SetText(uplimit, string.Format("<color={0}>{1}/{2}</color>", color, count, maxCount));
        }
        else
        {
            uplimit.text = string.Format("<color={0}>{1}/{2}</color>", color, count, maxCount);
        }

        // time
        var time = GetUIObject(go.transform, "itemRoot/content/time/timeText").GetComponent<Text>();
        if (time != null)
        {
            var translation = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11019150);
            translation.SetText(time, controller.GetTimeByFormat(config.buildTime));
        }
        else
        {
            time.text = controller.GetTimeByFormat(config.buildTime);
        }

        // resource
        for (int i = 0; i < 3; i++) //  count is definition in table
        {
            var item = GetUIObject(go.transform, string.Format("itemRoot/content/resource/cost{0}/num", i)).GetComponent<Text>();
            if (i < config.BuildConsumption.Count)
            {
                item.transform.parent.gameObject.SetActive(true);
                var cost = config.BuildConsumption[i];
                var resource = Singleton<DataCenter>.Instance.GetConfigData<ItemConfig>(cost.ItemId);
                if (item != null)
                {
                    var translation = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11019151);
                    translation.SetText(item, cost.ItemQuantity != 0 ? cost.ItemQuantity.ToString() : "--");
                }
                else
                {
                    item.text = cost.ItemQuantity != 0 ? cost.ItemQuantity.ToString() : "--";
                }
                bool isEnough = controller.IsResourceEnough((int)config.id, i);
                item.color = !isEnough ? Color.red : Color.green;
                var itemIcon = GetUIObject(go.transform, string.Format("itemRoot/content/resource/cost{0}/icon", i)).GetComponent<Image>();
                bool usePngAsset = false;
                // Only the sprite is used; the usePngAsset flag returned through out is ignored.
                var sprite = CommonFunction.GetItemBigIcon(cost.ItemId, out usePngAsset);
                itemIcon.sprite = sprite;
            }
            else
            {
                item.transform.parent.gameObject.SetActive(false);
            }
        }

        // show type
        var timeObj = GetUIObject(go.transform, "itemRoot/content/time");
        var resourcesObj = GetUIObject(go.transform, "itemRoot/content/resource");
        var fullObj = GetUIObject(go.transform, "itemRoot/content/full");
        var lockObj = GetUIObject(go.transform, "itemRoot/content/lock");
        // All four state panels are hidden first, and the switch then turns on only those the
        // current state needs; a state matching no case leaves all four hidden.
        timeObj.SetActive(false);
        resourcesObj.SetActive(false);
        fullObj.SetActive(false);
        lockObj.SetActive(false);

        var state = controller.GetItemState((int)config.id);
        Debug.Log("state" + state);
        switch (state)
        {
            // Buildable items show time and cost with default materials on both icons, undoing any
            // gray left on a recycled cell.
            case BuildingListController.EnumItemState.Buildable:
                {
                    timeObj.SetActive(true);
                    resourcesObj.SetActive(true);
                    if (icon.material != null)
                    {
                        icon.material = null;
                    }
                    detailIcon.material = null;
                    break;
                }
            case BuildingListController.EnumItemState.ResourceNotEnough:
                {
                    timeObj.SetActive(true);
                    resourcesObj.SetActive(true);
                    // A gray material is created only when the icon has none or still has Unity's
                    // default UI material, so a recycled cell reuses its earlier gray material.
                    // Its texture is pointed at the current sprite, and render queue 3000 places
                    // it in Unity's transparent queue.
                    if (icon.material == null || icon.material.name == "Default UI Material")
                    {
                        var material = new Material(Shader.Find("UI/DefaultGray"));
                        icon.material = material;
                    }
                    icon.material.SetTexture("_texture", icon.sprite.texture);
                    icon.material.renderQueue = 3000;
                    // The detail button icon always receives a fresh gray material.
                    var material2 = new Material(Shader.Find("UI/DefaultGray"));
                    detailIcon.material = material2;
                    break;
                }
            // A level-locked item shows its cost and the lock panel, replaces the build count with
            // "--/--", formats the required player level into the lock text, and darkens the icon
            // with kLockColor on the default material.
            case BuildingListController.EnumItemState.UnmeetPlayerLv:
                {
                    resourcesObj.SetActive(true);
                    lockObj.SetActive(true);
                    if (uplimit != null)
                    {
                        var translation = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11019152);
                        translation.SetText(uplimit, "--/--");
                    }
                    else
                    {
                        uplimit.text = "--/--";
                    }
                    var des = GetUIObject(go.transform, "itemRoot/content/lock/lockDesText").GetComponent<Text>();
                    string text = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(50014).text;
                    if (des != null)
                    {
                        var translation = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11019153);
                        translation.SetText(des, string.Format(text, config.playerLv));
                    }
                    else
                    {
                        des.text = string.Format(text, config.playerLv);
                    }
                    icon.color = kLockColor;
                    if (icon.material != null)
                    {
                        icon.material = null;
                    }
                    break;
                }
            case BuildingListController.EnumItemState.PreconditionBuilding:
                {
                    resourcesObj.SetActive(true);
                    lockObj.SetActive(true);
                    if (uplimit != null)
                    {
                        var translation = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11019154);
                        translation.SetText(uplimit, "--/--");
                    }
                    else
                    {
                        uplimit.text = "--/--";
                    }
                    // int.Parse throws if frontId is not an integer string; the remainder after
                    // dividing by 10100 fills the lock text's placeholder.
                    int preLower = int.Parse(config.frontId) % 10100;
                    var des = GetUIObject(go.transform, "itemRoot/content/lock/lockDesText").GetComponent<Text>();
                    string text = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(50204).text;
                    if (des != null)
                    {
                        var translation = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11019155);
                        translation.SetText(des, string.Format(text, preLower));
                    }
                    else
                    {
                        des.text = string.Format(text, preLower);
                    }
                    icon.color = kLockColor;
                    if (icon.material != null)
                    {
                        icon.material = null;
                    }
                    var material = new Material(Shader.Find("UI/DefaultGray"));
                    detailIcon.material = material;
                    break;
                }
            // An item at its limit shows only the full panel with cost icons and no quantities,
            // and its icons are grayed as in the resource-shortage case.
            case BuildingListController.EnumItemState.ReachLimit:
                {
                    fullObj.SetActive(true);
                    for (int i = 0; i < 3; i++) //  count is definition in table
                    {
                        var item = GetUIObject(go.transform, string.Format("itemRoot/content/full/cost{0}", i));
                        if (i < config.BuildConsumption.Count)
                        {
                            item.SetActive(true);
                            var cost = config.BuildConsumption[i];
                            var itemIcon = GetUIObject(go.transform, string.Format("itemRoot/content/full/cost{0}/icon", i)).GetComponent<Image>();
                            bool usePngAsset = false;
                            var sprite = CommonFunction.GetItemBigIcon(cost.ItemId, out usePngAsset);
                            itemIcon.sprite = sprite;
                        }
                        else
                        {
                            item.SetActive(false);
                        }
                    }
                    if (icon.material == null || icon.material.name == "Default UI Material")
                    {
                        var material = new Material(Shader.Find("UI/DefaultGray"));
                        icon.material = material;
                    }
                    icon.material.SetTexture("_texture", icon.sprite.texture);
                    icon.material.renderQueue = 3000;
                    var material2 = new Material(Shader.Find("UI/DefaultGray"));
                    detailIcon.material = material2;
                    break;
                }
        }
    }

    /// <summary>
    /// Fills the back face of a cell: a title chosen by classify, kInfoCount and kAttrCount
    /// name/value rows, then a sketch and a description. Each GetInfoText and GetAttrText result is
    /// read as a pair, with [0] as the name and [1] as the value.
    /// </summary>
    private void SetDetail(GameObject go, ConstructionConfig config)
    {
        var title = GetUIObject(go.transform, "itemRoot/detail/info1/title2/name").GetComponent<Text>();
        if (title != null)
        {
            var translation = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11019156);
            translation.SetText(title, controller.GetTitleText(config.classify));
        }
        else
        {
            title.text = controller.GetTitleText(config.classify);
        }

        for (int i = 0; i < kInfoCount; i++)
        {
            var info = controller.GetInfoText((int)config.id, i);
            var nameText = GetUIObject(go.transform, string.Format("itemRoot/detail/info1/{0}/nameText", i)).GetComponent<Text>();
            var valueText = GetUIObject(go.transform, string.Format("itemRoot/detail/info1/{0}/valueText", i)).GetComponent<Text>();
            if (nameText != null)
            {
                var translation = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11019157);
                translation.SetText(nameText, info[0]);
            }
            else
            {
                nameText.text = info[0];
            }

            if (valueText != null)
            {
                var translation = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11019158);
                translation.SetText(valueText, info[1]);
            }
            else
            {
                valueText.text = info[1];
            }
        }

        for (int i = 0; i < kAttrCount; i++)
        {
            var attr = controller.GetAttrText((int)config.id, i);
            var nameText = GetUIObject(go.transform, string.Format("itemRoot/detail/info2/{0}/nameText", i)).GetComponent<Text>();
            var valueText = GetUIObject(go.transform, string.Format("itemRoot/detail/info2/{0}/valueText", i)).GetComponent<Text>();
            if (nameText != null)
            {
                var translation = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11019159);
                translation.SetText(nameText, attr[0]);
            }
            else
            {
                nameText.text = attr[0];
            }

            if (valueText != null)
            {
                var translation = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11019160);
                translation.SetText(valueText, attr[1]);
            }
            else
            {
                valueText.text = attr[1];
            }
        }

        var sketchText = GetUIObject(go.transform, "itemRoot/detail/info3/text").GetComponent<Text>();
        if (sketchText != null)
        {
            var translation = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11019161);
            translation.SetText(sketchText, controller.GetSketchText((int)config.id));
        }
        else
        {
            sketchText.text = controller.GetSketchText((int)config.id);
        }

        var descText = GetUIObject(go.transform, "itemRoot/detail/info4/text").GetComponent<Text>();
        if (descText != null)
        {
            var translation = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11019162);
            translation.SetText(descText, config.Des);
        }
        else
        {
            descText.text = config.Des;
        }
    }

    /// <summary>
    /// The coroutine runs on the shared CoroutineManager rather than on this screen, so its handle
    /// is stored for StopCoroutine to cancel.
    /// </summary>
    private void OnFirstInitializeItem()
    {
        isFirst = false;
        coroutine = WaitPlayAnimation();
        Singleton<CoroutineManager>.Instance.StartCoroutine(coroutine);
    }

    /// <summary>
    /// 依次播放列表动画
    /// </summary>
    private IEnumerator WaitPlayAnimation()
    {
        var itemParent = GetUIObject("ScrollView/ScrollRect/ItemParent").transform;
        int count = itemParent.childCount;
        for (int i = 0; i < count; i++)
        {
            var childObj = GetUIObject(itemParent, string.Format("{0}/itemRoot", i));
            if (childObj != null)
            {
                Animation animation = childObj.GetComponent<Animation>();
                Util.PlayStartOrBackAnimation(animation, "BuildingListItem", false);
                yield return StaticCoroutine.WaitForSecond(kAnimationWaitTime);
            }
            else
            {
                break;
            }
        }

        // Clears the handle once the run completes.
        StopCoroutine();
    }

    /// <summary>
    /// Does nothing when no run is active, and nulls the handle, so repeated calls from a rebuild
    /// and then a close do no harm.
    /// </summary>
    private void StopCoroutine()
    {
        if (coroutine != null)
        {
            Singleton<CoroutineManager>.Instance.StopCoroutine(coroutine);
            coroutine = null;
        }
    }

    private void OnClickItemButton(PointerEventData eventData)
    {
        // A press that ended a drag is ignored, so scrolling the list does not start a build.
        if (!eventData.dragging)
        {
            // The clicked object is itemRoot, so its parent is the grid cell, whose Index maps
            // into the sorted list the same way dataIndex does.
            UIWarpContentItem listItem = eventData.selectedObject.transform.parent.GetComponent<UIWarpContentItem>();
            int key = constructionDataSortedList.Keys[listItem.Index];
            int id = constructionDataSortedList[key];
            controller.CreateNewBuilding(id);
        }
    }

    /// <summary>
    /// 点击信息按钮
    /// </summary>
    private void OnClickShowDetailButton(PointerEventData eventData)
    {
        // Only one cell is shown flipped at a time: the previously flipped cell, found by its
        // stored name under ItemParent, is turned back before the new one flips.
        if (!string.IsNullOrEmpty(lastDetailItemName))
        {
            string path = string.Format("ScrollView/ScrollRect/ItemParent/{0}/itemRoot", lastDetailItemName);
            var lastDetailItem = GetUIObject(path);
            SpinItem(lastDetailItem, true);
        }
        // The button sits under content, under itemRoot; itemRoot is animated, and its parent
        // cell's name is stored.
        var detailItem = eventData.selectedObject.transform.parent.parent;
        SpinItem(detailItem.gameObject, false);
        lastDetailItemName = detailItem.parent.name;
    }

    private void OnClickReturnButon(PointerEventData eventData)
    {
        // The return button sits under detail, so parent.parent is itemRoot.
        var detailItem = eventData.selectedObject.transform.parent.parent;
        SpinItem(detailItem.gameObject, true);
        lastDetailItemName = string.Empty;
    }

    /// <summary>
    /// forward true turns the item back to its front face, as the return button uses it, and false
    /// turns it to the detail face. A null item, such as a stored cell that cannot be found, is
    /// skipped.
    /// </summary>
    private void SpinItem(GameObject item, bool forward)
    {
        if (item != null)
        {
            Animation animation = item.GetComponent<Animation>();
            Util.PlayStartOrBackAnimation(animation, "BuildingListItemRotation", forward);
        }
    }
    #endregion

    private void HelpClick(PointerEventData eventData)
    {
        GuideTipUI.Instance.OpenUI(EnumTipPlane.Build);
    }

    private void OnClickCloseButtton(PointerEventData eventData)
    {
        // The entry animation is stopped before leaving, so it does not keep driving cells of a
        // closed screen.
        StopCoroutine();
        Close();

    }

    public void Close()
    {
        // Closing goes back through UIManager's navigation rather than only hiding this screen.
        UIManager.Instance.Backward(true, null);
    }
}
