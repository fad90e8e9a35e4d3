/*
 * Shows a window that lists past build records for ship building or research. Tabs filter the
 * records, saved records are capped, and the Toggle6 list is built from ActivityTypeConfig entries
 * whose date range contains the current server time. InitRecordUI stores the build type and the
 * player's resources, shows the window and sends two requests through the ResearchController. The
 * replies arrive in OnGetBuildRecordSuccess and OnReceiveCollectRecordSuccess, which sort, split
 * and display the data. A tab click only points commonListData at one of the prepared lists and
 * rebuilds the UIWarpContent scroll view, which calls OnInitializeItem for each row. Saving or
 * unsaving a row sends a request and remembers the clicked record and icon, so
 * OnReceiveCollectAddOrRemove can apply the result; loadRecordComponent must run first because
 * every method reads nodes from uiNodeDic.
 */
using Game.UI;
using Game.Config;
using Summoner;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// commonListData is the list that every row index, scroll count and button handler refers to, so
/// it must point at the current tab's list before the scroll view is rebuilt.
/// </summary>
public class CommonBuildRecord : UIBase<CommonBuildRecord>
{
    /// <summary>
    /// Set by SetController and used for all requests and child lookups, so it must hold a
    /// ResearchController before InitRecordUI runs.
    /// </summary>
    private ResearchController controller;

    // 记录类型
    EnumRecordType curRecordType;

    // 当前点击的收藏项
    BuildRecordData curClickCollect;
    /// <summary>
    /// The saved-state icon that the last save or unsave click targeted; the reply handler switches
    /// it on or off.
    /// </summary>
    GameObject curClickObject;
    /// <summary>
    /// Resource amounts read once in InitRecordUI; cost colours compare against these values, so
    /// they do not follow spending while the window stays open.
    /// </summary>
    int curGold, curOil, curSteel;


    /// <summary>
    /// Cap on saved records, reset to 20 each time the window becomes visible; OnCollectClick
    /// refuses new saves once collectListData reaches it.
    /// </summary>
    int maxCollectNum;
    int huodongID;

    // UI节点
    private Dictionary<string, GameObject> uiNodeDic = new Dictionary<string, GameObject>();
    /// <summary>
    /// Row widgets keyed by the scroll realIndex plus one, filled lazily by CacheRecordItem and
    /// kept until unload.
    /// </summary>
    Dictionary<int, RecordItemComponent> recordItemList = new Dictionary<int, RecordItemComponent>();
    /// <summary>
    /// listData holds every record, newest first; the three star lists hold the records with
    /// buildStar 3, 4 and 5; commonListData aliases whichever list the current tab shows, or a
    /// fresh list for Toggle6.
    /// </summary>
    List<BuildRecordData> listData = new List<BuildRecordData>();
    List<BuildRecordData> starListData3 = new List<BuildRecordData>();
    List<BuildRecordData> starListData4 = new List<BuildRecordData>();
    List<BuildRecordData> starListData5 = new List<BuildRecordData>();
    List<BuildRecordData> collectListData = new List<BuildRecordData>();
    List<BuildRecordData> commonListData = new List<BuildRecordData>();
    /// <summary>
    /// Chooses which config drives row content and which build screen receives a chosen row's
    /// costs; InitRecordUI overwrites it.
    /// </summary>
    EnumRecord curBuildType = EnumRecord.Research;
    /// <summary>
    /// Cost text colours: white when the player owns enough, red-orange otherwise.
    /// </summary>
    Color32 nomalColor = new Color32(255, 255, 255, 255);
    Color32 notEnoughColor = new Color32(210, 45, 10, 255);
    /// <summary>
    /// Prefab name handed to the scroll view; it stays empty until loadRecordComponent sets it.
    /// </summary>
    string ItemPrefab = string.Empty;
    public override string ComponentName
    {
        get
        {
            return "CommonBuildRecord";
        }
    }

    protected override string ComponentPath
    {
        get
        {
            return "CommonBuildRecord";
        }
    }

    public override EnumUIType ComponentType
    {
        get
        {
            return EnumUIType.Camp;
        }
    }

    /// <summary>
    /// Uses an as-cast, so a controller of any other type leaves controller null.
    /// </summary>
    public override void SetController(Controller c)
    {
        controller = c as ResearchController;
    }

    /// <summary>
    /// Clears every record list so rows from the previous opening are gone before new replies fill
    /// them, then lays out the tabs.
    /// </summary>
    protected override void OnVisible()
    {
        listData.Clear();
        starListData3.Clear();
        starListData4.Clear();
        starListData5.Clear();
        collectListData.Clear();
        commonListData.Clear();
        maxCollectNum = 20;
        InitBiaoqian();

    }

    int checkType = 12;//建造12科研15
    /// <summary>
    /// Lays out the tabs 240 units apart starting at x = -460; Toggle6 appears only when an
    /// ActivityTypeConfig of checkType is currently open.
    /// </summary>
    void InitBiaoqian()
    {
        // For any other build type checkType keeps its previous value and the layout block below
        // is skipped, so the tabs stay as they were.
        if(curBuildType == EnumRecord.BuildShip)
            checkType = 12;
        else if(curBuildType == EnumRecord.Research)
            checkType = 15;

        if(curBuildType == EnumRecord.BuildShip || curBuildType == EnumRecord.Research)
        {
            bool bHuodong = false;
            // Stops at the first config of the matching type whose date range is open and
            // remembers its key in huodongID; bHuodong then decides whether Toggle6 is shown.
            List<IConfig> typeList = DataCenter.Instance.GetConfigList<ActivityTypeConfig>();
            for(int i = 0; i < typeList.Count; i++)
            {
                ActivityTypeConfig t = typeList[i] as ActivityTypeConfig;
                if(t.activityType == checkType)
                {
                    if(CheckHuodong(t.Key))
                    {
                        bHuodong = true;
                        huodongID = t.Key;
                        break;
                    }
                }
            }

            GameObject tempObj = null;
            // Worked positions: with bHuodong, Toggle6 sits at -220 and Toggle2 to Toggle5 at 20,
            // 260, 500 and 740; without it, Toggle2 to Toggle5 sit at -220, 20, 260 and 500 and
            // Toggle6 is hidden.
            for(int i = 0; i < 6; i++)
            {
                tempObj = uiNodeDic["Toggle" + (i + 1)];
                tempObj.SetActive(false);
                // Toggle1 is placed first, so Toggle6 (i == 5) reads its final position when it is
                // offset from it.
                if(i == 0)
                {
                    tempObj.SetActive(true);
                    tempObj.transform.localPosition = new Vector3(-460f,18.6f,0);
                }
                else if(bHuodong)
                {
                    if(i == 5)
                    {
                        tempObj.SetActive(true);
                        tempObj.transform.localPosition = uiNodeDic["Toggle1"].transform.localPosition + new Vector3(240,0,0);
                    }
                    else
                    {
                        tempObj.SetActive(true);
                        tempObj.transform.localPosition = new Vector3(-460+240*(i+1),18.6f,0);
                    }
                }
                else
                {
                    if(i == 5)
                    {
                        tempObj.SetActive(false);
                    }
                    else
                    {
                        tempObj.SetActive(true);
                        tempObj.transform.localPosition = new Vector3(-460 + 240 * (i),18.6f,0);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true when any of the config's date ranges contains the current server time, with
    /// both ends inclusive; a null or empty range list returns false. Example: start 100, end 200
    /// and now 200 gives true.
    /// </summary>
    public static bool CheckHuodong(int type)
    {
        ActivityTypeConfig conf = DataCenter.Instance.GetConfigData<ActivityTypeConfig>(type);

        if(conf.ActiveDataItemList != null && conf.ActiveDataItemList.Count > 0)
        {
            long t = TimeManager.Instance.GetCurServerTimeStamp();
            int itemCount = conf.ActiveDataItemList.Count;
            long s = 0;
            long e = 0;
            for(int i = 0; i < itemCount; i++)
            {
                // Each range's start and end strings are converted to timestamps on every call,
                // not cached.
                s = TimeManager.Instance.GetTimeStamp(conf.ActiveDataItemList[i].startTime);
                e = TimeManager.Instance.GetTimeStamp(conf.ActiveDataItemList[i].endTime);
                if(s <= t && e >= t)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Only the pending save-click state is cleared; the record lists survive until OnVisible or
    /// OnUnLoad.
    /// </summary>
    protected override void OnDisVisible()
    {
        curClickCollect = null;
        curClickObject = null;
    }

    /// <summary>
    /// Builds uiNodeDic and wires the click handlers that every other method depends on.
    /// </summary>
    protected override void OnLoad()
    {
        loadRecordComponent();
    }

    /// <summary>
    /// Clearing recordItemList forces CacheRecordItem to rebuild each row's widget lookup after the
    /// next load.
    /// </summary>
    protected override void OnUnLoad()
    {
        listData.Clear();
        starListData3.Clear();
        starListData4.Clear();
        starListData5.Clear();
        collectListData.Clear();
        commonListData.Clear();
        recordItemList.Clear();
        uiNodeDic.Clear();
    }


    /// <summary>
    /// The int is cast directly to EnumRecord. Resources are read before the requests so cost
    /// colours are ready when rows render. The saved-list reply redraws only on the Collect_Type
    /// tab, while the record reply resets to All_Type and draws.
    /// </summary>
    public void InitRecordUI(Transform parent, int mCurBuildType = 2)
    {
        curBuildType = (EnumRecord)mCurBuildType;
        SetVisible(true, 1);
        UIManager.Instance.SetBlurActive(true, ActType.Normal);
        curGold = UserManager.Instance.GetResouceAmount(EnumItemType.Money);
        curOil = UserManager.Instance.GetResouceAmount(EnumItemType.Oil);
        curSteel = UserManager.Instance.GetResouceAmount(EnumItemType.Steel);
        GetBuildCollectRecord_NET();
        GetBuildRecord_NET();
    }

    /// <summary>
    /// Wires the row callback and prefab, then sizes the view to at most 5 rows, fewer for short
    /// lists (3 records give 3). Recycle is called before Init with the item count.
    /// </summary>
    public void InitScrollView()
    {
        UIWarpContent scroll = uiNodeDic["ScrollView"].gameObject.GetComponent<UIWarpContent>();
        scroll.onInitializeItem = OnInitializeItem;
        scroll.goItemPrefab = ItemPrefab;
        scroll.viewCount = commonListData.Count <= 5 ? commonListData.Count : 5;
        scroll.Recycle();
        scroll.Init(commonListData.Count);
    }

    /// <summary>
    /// Uses the same sizing as InitScrollView but leaves the callback and prefab as they were, so
    /// InitScrollView must have run at least once.
    /// </summary>
    public void RefreshScrollView()
    {
        UIWarpContent scroll = uiNodeDic["ScrollView"].gameObject.GetComponent<UIWarpContent>();
        scroll.viewCount = commonListData.Count <= 5 ? commonListData.Count : 5;
        scroll.Recycle();
        scroll.Init(commonListData.Count);
    }

    /// <summary>
    /// uiNodeDic is cleared first because Dictionary.Add throws on a duplicate key if this runs a
    /// second time.
    /// </summary>
    public void loadRecordComponent()
    {
        Transform trans = thisGameObject.transform;
        uiNodeDic.Clear();
        uiNodeDic.Add("biaoqian_group", GetUIObject(trans, "biaoqian_group"));
        uiNodeDic.Add("ScrollView", GetUIObject(trans, "Table/ScrollView"));
        uiNodeDic.Add("Toggle1", GetUIObject(trans, "biaoqian_group/Toggle1"));
        uiNodeDic.Add("Toggle2", GetUIObject(trans, "biaoqian_group/Toggle2"));
        uiNodeDic.Add("Toggle3", GetUIObject(trans, "biaoqian_group/Toggle3"));
        uiNodeDic.Add("Toggle4", GetUIObject(trans, "biaoqian_group/Toggle4"));
        uiNodeDic.Add("Toggle5", GetUIObject(trans, "biaoqian_group/Toggle5"));
        uiNodeDic.Add("Toggle6", GetUIObject(trans, "biaoqian_group/Toggle6"));
        // Toggle6 starts hidden; InitBiaoqian shows it only when a matching date range is open.
        uiNodeDic["Toggle6"].SetActive(false);
        uiNodeDic.Add("close_item", GetUIObject(trans, "biaoqian_group/close_item"));
        ItemPrefab = "ItemRecord";

        // The tab toggles and the close button all share OnClick, which dispatches on the pressed
        // object's name.
        PointerEventTrigger.Get(uiNodeDic["Toggle1"]).onClick = OnClick;
        PointerEventTrigger.Get(uiNodeDic["Toggle2"]).onClick = OnClick;
        PointerEventTrigger.Get(uiNodeDic["Toggle3"]).onClick = OnClick;
        PointerEventTrigger.Get(uiNodeDic["Toggle4"]).onClick = OnClick;
        PointerEventTrigger.Get(uiNodeDic["Toggle5"]).onClick = OnClick;
        PointerEventTrigger.Get(uiNodeDic["Toggle6"]).onClick = OnClick;
        PointerEventTrigger.Get(uiNodeDic["close_item"]).onClick = OnClick;
    }

	/// <summary>
	/// Branches match data.pointerPress's name exactly, so renaming a prefab object removes it from
	/// the dispatch. Tab branches alias commonListData to a prepared list instead of copying it.
	/// </summary>
	public void OnClick(PointerEventData data)
    {
        GameObject go = data.pointerPress;
        if (go.name == "Toggle1")
        {
            curRecordType = EnumRecordType.All_Type;
            commonListData = listData;
            ShowCurUIInfo();
        }
        else if (go.name == "Toggle2")
        {
            curRecordType = EnumRecordType.Collect_Type;
            commonListData = collectListData;
            ShowCurUIInfo();
        }
        else if (go.name == "Toggle3")
        {
            curRecordType = EnumRecordType.FourStar_Type;
            // Toggle3, Toggle4 and Toggle5 show starListData3, 4 and 5, which hold the records
            // with buildStar 3, 4 and 5.
            commonListData = starListData3;
            ShowCurUIInfo();
        }
        else if (go.name == "Toggle4")
        {
            curRecordType = EnumRecordType.FiveStar_Type;
            commonListData = starListData4;
            ShowCurUIInfo();
        }
        else if (go.name == "Toggle5")
        {
            curRecordType = EnumRecordType.SixStar_Type;
            commonListData = starListData5;
            ShowCurUIInfo();
        }
        else if (go.name == "Toggle6")
        {
            // Builds a fresh list on every click: one row for each WarshipId entry of each open
            // config with the current checkType. For entry j, RewardInfoList[j] gives gold, oil
            // and steel at positions 0, 1 and 2, and WarshipScore[j] gives the probability.
            List<BuildRecordData> tempAct = new List<BuildRecordData>();
            curRecordType = EnumRecordType.Huodong_Type;
            List<IConfig> typeList = DataCenter.Instance.GetConfigList<ActivityTypeConfig>();
            for(int i = 0; i < typeList.Count; i++)
            {
                ActivityTypeConfig t = typeList[i] as ActivityTypeConfig;
                if(t.activityType == checkType)
                {
                    if(CheckHuodong(t.Key))
                    {
                        if(t.WarshipId != null)
                        {
                            int hdnum =t.WarshipId.Count;
                            for(int j = 0; j < hdnum; j++)
                            {
                                BuildRecordData single = new BuildRecordData();
                                single.uid = 0;
                                // activityName holds a TranslationConfig key as text; int.Parse
                                // throws if the text is not numeric.
                                string str = DataCenter.Instance.GetConfigData<TranslationConfig>(int.Parse(t.activityName)).text;
                                single.builderName = str;
                                // The row time is the start of the config's first date range;
                                // every row built here gets uid 0.
                                single.buildTime = TimeManager.Instance.GetTimeStamp(t.ActiveDataItemList[0].startTime);
                                single.gold = t.RewardInfoList[j][0].ParamNum;
                                single.oil = t.RewardInfoList[j][1].ParamNum;
                                single.steel = t.RewardInfoList[j][2].ParamNum;
                                single.playerIconID = t.WarshipId[j];
                                single.probability = t.WarshipScore[j];
                                tempAct.Add(single);
                            }
                        }
                    }
                }
            }
            commonListData = tempAct;
            ShowCurUIInfo();
        }
        else if (go.name == "icon_shoucang")
        {
            OnCollectClick(go);
        }
        else if (go.name == "BUTTON_tygpf")
        {
			// The row index is the name of the button's parent object, read as a number into
			// commonListData; Convert.ToInt32 throws on a non-numeric name.
			int index = System.Convert.ToInt32(go.transform.parent.name);
            // Research rows send their costs to ResearchBuild, and every other build type sends
            // them to DockBuildNumUI; the window closes afterwards.
            if (curBuildType == EnumRecord.Research)
            {
                UIBase<ResearchBuild>.Instance.OpenBuildRecordCallBack(
                commonListData[index].gold,
                commonListData[index].oil,
                commonListData[index].steel);
            }
            else
            {
                UIBase<DockBuildNumUI>.Instance.UserExmple(
                commonListData[index].gold,
                commonListData[index].oil,
                commonListData[index].steel);
            }
            CloseUI(null);
        }
        else if (go.name == "close_item")
        {
            CloseUI(go);
        }
    }
    /// <summary>
    /// 标签状态
    /// </summary>
    public void InitStarBtnState()
    {
        // Marks exactly one toggle on: the one whose number equals curRecordType's integer value
        // plus one. That toggle shows its Item2 child and hides Item1, and the others do the
        // reverse. Only the record reply calls this; tab clicks do not.
        for (int i = 1; i <= 6; i++)
        {
            if (i == (int)curRecordType + 1)
            {
                uiNodeDic["Toggle" + i].GetComponent<Toggle>().isOn = true;
                controller.FindChildSafe(uiNodeDic["Toggle" + i], "Item1").gameObject.SetActive(false);
                controller.FindChildSafe(uiNodeDic["Toggle" + i], "Item2").gameObject.SetActive(true);
            }
            else
            {
                uiNodeDic["Toggle" + i].GetComponent<Toggle>().isOn = false;
                controller.FindChildSafe(uiNodeDic["Toggle" + i], "Item1").gameObject.SetActive(true);
                controller.FindChildSafe(uiNodeDic["Toggle" + i], "Item2").gameObject.SetActive(false);
            }
        }
    }


    /// <summary>
    /// The go argument is ignored; blur is turned off before the window is hidden.
    /// </summary>
    public void CloseUI(GameObject go = null)
    {
        UIManager.Instance.SetBlurActive(false, ActType.Normal);
        SetVisible(false, 0);
    }

    /// <summary>
    /// Splits records by buildStar: 3, 4 and 5 also go into their own lists, and every record goes
    /// into listData in input order. The lists are cleared in place, so a commonListData alias
    /// stays valid; collectListData is left alone.
    /// </summary>
    public void InitBuildData(List<BuildRecordData> buildRecordDataList)
    {
        listData.Clear();
        starListData3.Clear();
        starListData4.Clear();
        starListData5.Clear();
        for (int i = 0; i < buildRecordDataList.Count; i++)
        {
            BuildRecordData single = buildRecordDataList[i];
            if (single.buildStar == 3)
            {
                starListData3.Add(single);
            }
            else if (single.buildStar == 4)
            {
                starListData4.Add(single);
            }
            else if (single.buildStar == 5)
            {
                starListData5.Add(single);
            }
            listData.Add(single);
        }
    }

    /// <summary>
    /// Copies the entries into the existing collectListData object, so an alias to it from the
    /// Collect_Type tab stays valid.
    /// </summary>
    public void InitCollectData(List<BuildRecordData> list)
    {
        collectListData.Clear();
        for (int i = 0; i < list.Count; i++)
        {
            collectListData.Add(list[i]);
        }
    }

    /// <summary>
    /// Rebuilds the view for whatever commonListData points at; every tab click ends here.
    /// </summary>
    public void ShowCurUIInfo()
    {
        UIWarpContent scroll = uiNodeDic["ScrollView"].gameObject.GetComponent<UIWarpContent>();
        scroll.viewCount = commonListData.Count <= 5 ? commonListData.Count : 5;
        scroll.goItemPrefab = ItemPrefab;
        scroll.Recycle();
        scroll.Init(commonListData.Count);
    }

    /// <summary>
    /// The +1 key matches the one InitItemInfo uses, so the two must change together. Caching runs
    /// first because InitItemInfo reads the cached widgets.
    /// </summary>
    public void OnInitializeItem(GameObject obj, int dataIndex, int realIndex)
    {
        int index = realIndex + 1;
        CacheRecordItem(obj, index, dataIndex);
        InitItemInfo(dataIndex, realIndex);
    }

    /// <summary>
    /// Handlers are assigned rather than added, so repeated binds do not stack. dataIndex indexes
    /// commonListData, so the alias must still point at the list the view was built for.
    /// </summary>
    public void InitItemInfo(int dataIndex, int realIndex)
    {
        int index = realIndex + 1;
        RecordItemComponent item = this.GetRecordItemComponent(index);
        PointerEventTrigger.Get(item.useThisNumBtnObj).onClick = OnClick;
        PointerEventTrigger.Get(item.collectItemBtn).onClick = OnClick;
        bool isCollectItem = this.IsCollectItemIndex(commonListData[dataIndex]);
        // Toggle6 rows hide both save icons, so they cannot be saved.
        if(this.curRecordType == EnumRecordType.Huodong_Type)
        {
            item.collectItemActive.SetActive(false);
            item.collectItemBtn.SetActive(false);
        }
        else
        {
            item.collectItemBtn.SetActive(true);
            if (isCollectItem)
            {
                item.collectItemActive.SetActive(true);
            }
            else
            {
                item.collectItemActive.SetActive(false);
            }
        }
        // star stays 0 when curBuildType matches neither branch, and the star widgets are then
        // left untouched.
        int star = 0;
        TranslationConfig tempRoleNameTrans = DataCenter.Instance.GetConfigData<TranslationConfig>(78092);
        TranslationConfig tempAccessorNameTrans = DataCenter.Instance.GetConfigData<TranslationConfig>(78093);
        if(curBuildType == EnumRecord.BuildShip)
        {
            item.AccessoryStar.SetActive(false);
            item.RoleStar.SetActive(true);
            WarshipConfig warConf = DataCenter.Instance.GetConfigData<WarshipConfig>(commonListData[dataIndex].playerIconID);
            ShipFigureConfig shipConf = DataCenter.Instance.GetConfigData<ShipFigureConfig>(warConf.figureId);
            if(tempRoleNameTrans != null)
                tempRoleNameTrans.SetText(item.nameText,warConf.name);
            item.roleIcon.sprite = AssetManager.LoadSpriteSync(shipConf.iconMax);
            byte shipType = warConf.type;
            star = warConf.star;
            
            controller.GetShipTypeText((ShipType)shipType, item.shipTypeText);
            // Only the star-th marker is shown; a star value outside 1 to 6 hides all six.
            for(int j = 1; j <= 6; j++)
            {
                if(j == star)
                {
                    item.roleStarList[j-1].SetActive(true);
                }
                else
                {
                    item.roleStarList[j-1].SetActive(false);
                }
            }
        }
        else if(curBuildType == EnumRecord.Research)
        {
            item.AccessoryStar.SetActive(true);
            item.RoleStar.SetActive(false);
            FittingConfig accessoryConf = DataCenter.Instance.GetConfigData<FittingConfig>(commonListData[dataIndex].playerIconID);
            if(accessoryConf != null)
            {
                star = accessoryConf.quality;
                if(tempRoleNameTrans != null)
                    tempRoleNameTrans.SetText(item.nameText,accessoryConf.name);
               
                item.accessorIcon.sprite = AssetManager.LoadSpriteSync(accessoryConf.icon);
                controller.Mediator.GetFittingDesBySize(accessoryConf.type, item.shipTypeText2,EnumUIFittingTypeId.CommonBuildRecord);
                item.shipTypeText.text = string.Empty;
            }
            else
            {
                // Without a FittingConfig, the name, icon and type text keep their previous
                // contents, and the third marker is shown.
                star = 3;
            }
            for(int k = 1; k <= 6; k++)
            {
                if(k == star)
                {
                    item.accessoryStarList[k-1].SetActive(true);
                }
                else
                {
                    item.accessoryStarList[k-1].SetActive(false);
                }
            }
        }
        
        TranslationConfig trans = DataCenter.Instance.GetConfigData<TranslationConfig>(78090);
        if(trans != null)
            trans.SetText(item.builderName, commonListData[dataIndex].builderName);
        
        // Toggle6 rows hide the time and builder fields and show the probability in the active
        // panel; a probability of 0.25 shows as 25%.
        if(this.curRecordType == EnumRecordType.Huodong_Type)
        {
            item.buildTime.gameObject.SetActive(false);
            item.builderName.gameObject.SetActive(false);
            item.buildTime.text = "建造概率:" + commonListData[dataIndex].probability * 100 + "%";
            item.active.SetActive(true);
            item.active.transform.Find("name").GetComponent<Text>().text = commonListData[dataIndex].builderName;
            item.active.transform.Find("num").GetComponent<Text>().text = commonListData[dataIndex].probability * 100 + "%";
        }
        else
        {
            item.buildTime.gameObject.SetActive(true);
            item.builderName.gameObject.SetActive(true);
            item.active.SetActive(false);
            // buildTime goes through the controller's Unix timestamp helper and is shown in
            // yyyy/MM/dd format.
            TranslationConfig chineseString2 = DataCenter.Instance.GetConfigData<TranslationConfig>(78091);
            if(chineseString2 != null)
                chineseString2.SetText(item.buildTime, this.controller.UnixTimestampToDateTime(System.Convert.ToInt64(commonListData[dataIndex].buildTime)).ToString("yyyy/MM/dd"));
        }
        
        TranslationConfig gold = DataCenter.Instance.GetConfigData<TranslationConfig>(78095);
        if(gold != null)
            gold.SetText(item.goldText, commonListData[dataIndex].gold.ToString());
        TranslationConfig oil = DataCenter.Instance.GetConfigData<TranslationConfig>(78096);
        if(oil != null)
            oil.SetText(item.oilText, commonListData[dataIndex].oil.ToString());
        TranslationConfig steel = DataCenter.Instance.GetConfigData<TranslationConfig>(78097);
        if(steel != null)
            steel.SetText(item.steelText, commonListData[dataIndex].steel.ToString());
        // Each cost turns red-orange when it is above the matching amount captured in
        // InitRecordUI.
        TextTweenColor(item.goldText, commonListData[dataIndex].gold, this.curGold);
        TextTweenColor(item.oilText, commonListData[dataIndex].oil, this.curOil);
        TextTweenColor(item.steelText, commonListData[dataIndex].steel, this.curSteel);
    }

    /// <summary>
    /// The row index is the icon's grandparent name. Whether the saved-state icon is active picks
    /// the direction, and InitItemInfo sets that icon from IsCollectItemIndex. The record and icon
    /// are stored before the request because the reply carries only a bool.
    /// </summary>
    public void OnCollectClick(GameObject go)
    {
        string parentName = go.transform.parent.parent.name;
        int index = System.Convert.ToInt32(parentName);
        GameObject collectGo = controller.FindChildSafe(go.transform.parent.gameObject, "icon_shoucang_active");
        if (!collectGo.activeInHierarchy)
        {
            // Once maxCollectNum records are saved, a TextConfig tip is shown instead and no
            // request is sent.
            if (collectListData.Count < maxCollectNum)
            {
                curClickCollect = commonListData[index];
                curClickObject = collectGo;
                AddOrRemoveCollect(commonListData[index], true);
            }
            else
            {
                string text = DataCenter.Instance.GetConfigData<TextConfig>(1127).text;
                UIBase<ShowTipsUI>.Instance.ShowTips(text);
            }
        }
        else
        {
            // Unsaving shows its tip immediately, before the server replies.
            string text = DataCenter.Instance.GetConfigData<TextConfig>(1126).text;
            UIBase<ShowTipsUI>.Instance.ShowTips(text);
            curClickCollect = commonListData[index];
            curClickObject = collectGo;
            AddOrRemoveCollect(commonListData[index], false);
        }
    }

    /// <summary>
    /// 添加或删除收藏
    /// </summary>
    /// <param name="data"></param>
    /// <param name="isCollect"></param>
    public void AddOrRemoveCollect(BuildRecordData data, bool isCollect)
    {
        // Adding checks membership with List.Contains, which uses default equality, while removing
        // matches by uid; both skip the request when the list already agrees.
        if (isCollect)
        {
            if (!collectListData.Contains(data))
            {
                controller.SendBuildCollectReq((int)curBuildType, data);
            }
        }
        else
        {
            if (IsCollectItemIndex(data))
            {
                controller.SendRemoveBuildCollectReq((int)curBuildType, data.uid);
            }
        }
    }

    /// <summary>
    /// Matches by uid only, so two records with equal uid count as the same record.
    /// </summary>
    public bool IsCollectItemIndex(BuildRecordData data)
    {
        for (int i = 0; i < collectListData.Count; i++)
        {
            if (collectListData[i].uid == data.uid)
            {
                return true;
            }
        }
        return false;
    }



    /// <summary>
    /// The comparison is inclusive: a cost of 400 with 400 owned stays nomalColor, and 401 turns
    /// notEnoughColor.
    /// </summary>
    public void TextTweenColor(Text text, int costNum, int curNum)
    {
        Color32 color = new Color32();
        if (costNum <= curNum)
        {
            color = nomalColor;
        }
        else
        {
            color = notEnoughColor;
        }
        text.color = color;
    }

    public void GetBuildRecord_NET()
    {
        controller.SendBuildRecordReq((int)curBuildType);
    }

    public void GetBuildCollectRecord_NET()
    {
        controller.SendBuildCollectRecordReq((int)curBuildType);
    }

    /// <summary>
    /// Sorts the caller's list in place, newest buildTime first: a at 100 and b at 200 compares as
    /// 1, so b goes ahead. It then returns to the All_Type tab and fully rewires the scroll view.
    /// </summary>
    public void OnGetBuildRecordSuccess(List<BuildRecordData> list)
    {
        list.Sort((BuildRecordData a, BuildRecordData b) =>
        {
            return a.buildTime < b.buildTime ? 1 : (a.buildTime > b.buildTime ? -1 : 0);
        }
            );
        InitBuildData(list);
        curRecordType = EnumRecordType.All_Type;
        commonListData = listData;
        InitStarBtnState();
        InitScrollView();
    }

    /// <summary>
    /// Uses the same newest-first sort. The view is redrawn only on the Collect_Type tab; otherwise
    /// the new list shows on the next tab click.
    /// </summary>
    public void OnReceiveCollectRecordSuccess(List<BuildRecordData> list)
    {
        list.Sort((BuildRecordData a, BuildRecordData b) =>
        {
            return a.buildTime < b.buildTime ? 1 : (a.buildTime > b.buildTime ? -1 : 0);
        }
            );
        InitCollectData(list);
        if (curRecordType == EnumRecordType.Collect_Type)
        {
            RefreshScrollView();
        }
    }


    /// <summary>
    /// Applies the reply to the stored click. Adding updates the list and icon without redrawing.
    /// Removing also redraws, so on the Collect_Type tab, which aliases collectListData, the row
    /// disappears.
    /// </summary>
    public void OnReceiveCollectAddOrRemove(bool isCollect)
    {
        if (isCollect)
        {
            if (curClickCollect != null)
            {
                if (!IsCollectItemIndex(curClickCollect))
                {
                    collectListData.Add(curClickCollect);
                }
            }
            // curClickObject is cleared in OnDisVisible. A reply that arrives after the screen is
            // hidden skips the icon update.
            if (curClickObject != null)
            {
                curClickObject.gameObject.SetActive(true);
            }
        }
        else
        {
            if (curClickCollect != null)
            {
                if (IsCollectItemIndex(curClickCollect))
                {
                    RemoveCollectRecord(curClickCollect);
                }
            }
            if (curClickObject != null)
            {
                curClickObject.gameObject.SetActive(false);
            }
            RefreshScrollView();
        }
    }

    /// <summary>
    /// Removes the first uid match only; the break ends the loop right after the list changes.
    /// </summary>
    public void RemoveCollectRecord(BuildRecordData data)
    {
        for (int i = 0; i < collectListData.Count; i++)
        {
            if (collectListData[i].uid == data.uid)
            {
                BuildRecordData temp = collectListData[i];
                collectListData.Remove(temp);
                break;
            }
        }
    }

    /// <summary>
    /// Builds a row's widget lookup only when the key exceeds the cache count, so keys are expected
    /// in order 1, 2, 3: key 1 on an empty cache is built, and key 1 again is skipped. Each row
    /// needs these child paths and message_1 to message_6 under both star groups.
    /// </summary>
    public void CacheRecordItem(GameObject objItem, int realIndex, int dataIndex)
    {
        if (realIndex > recordItemList.Count)
        {
            RecordItemComponent item = new RecordItemComponent();
            item.dataIndex = dataIndex;
            item.builderName = GetUIObject(objItem.transform, "BuilderName").GetComponent<Text>();
            item.buildTime = GetUIObject(objItem.transform, "BuildTime").GetComponent<Text>();
            item.active = GetUIObject(objItem.transform, "active");
            item.resParent = GetUIObject(objItem.transform, "Resources");
            item.goldText = GetUIObject(objItem.transform, "Resources/icon_jinbi/Text_number1").GetComponent<Text>();
            item.oilText = GetUIObject(objItem.transform, "Resources/icon_ranliao/Text_number2").GetComponent<Text>();
            item.steelText = GetUIObject(objItem.transform, "Resources/icon_gangcai/Text_number3").GetComponent<Text>();
            item.content = GetUIObject(objItem.transform, "Content");
            item.RoleStar = GetUIObject(objItem.transform, "RoleStar");
            item.AccessoryStar = GetUIObject(objItem.transform, "AccessoryStar");
            item.ship = GetUIObject(item.content.transform, "Ship");
            item.roleIcon = GetUIObject(item.RoleStar.transform, "icon_touxiang").GetComponent<Image>();
            item.shipTypeText = GetUIObject(item.ship.transform, "ShipTypeText").GetComponent<Text>();
            item.nameText = GetUIObject(item.ship.transform, "Name").GetComponent<Text>();
            item.shipTypeText2 = GetUIObject(item.AccessoryStar.transform, "ShipTypeText2").GetComponent<Text>();
            item.accessorIcon = GetUIObject(item.AccessoryStar.transform, "icon_peijian").GetComponent<Image>();
            item.useThisNumBtnObj = GetUIObject(objItem.transform, "BUTTON_tygpf");
            item.collectItemBtn = GetUIObject(item.content.transform, "icon_shoucang");
            item.collectItemActive = GetUIObject(item.content.transform, "icon_shoucang_active");
            item.collectItemImage = item.collectItemBtn.GetComponent<Image>();
            item.accessoryStarList = new List<GameObject>();
            item.accessoryStarList.Clear();
            item.roleStarList = new List<GameObject>();
            item.roleStarList.Clear();
            for (int i = 1; i <= 6; i++)
            {
                GameObject tempStar1 = GetUIObject(item.AccessoryStar.transform, "message_" + i);
                item.accessoryStarList.Add(tempStar1);
                
                GameObject tempStar = GetUIObject(item.RoleStar.transform, "message_" + i);
                item.roleStarList.Add(tempStar);
            }
            recordItemList.Add(realIndex, item);
        }
    }

    /// <summary>
    /// Returns null and logs a warning when the key has no cached row.
    /// </summary>
    public RecordItemComponent GetRecordItemComponent(int nRealIndex)
    {
        RecordItemComponent ret = null;
        if (!recordItemList.TryGetValue(nRealIndex, out ret))
        {
            UDebug.LogWarning("GetRecordItemComponent failed ,key: " + nRealIndex);
        }
        return ret;
    }
}

/// <summary>
/// Holds one scroll row's widget references; CacheRecordItem fills it and InitItemInfo reads it.
/// dataIndex keeps the index from creation and is not updated on later binds.
/// </summary>
public class RecordItemComponent
{
    public GameObject active;
    public int dataIndex;
    public Text builderName;
    public Text buildTime;
    public GameObject resParent;
    public Text goldText;
    public Text oilText;
    public Text steelText;
    public GameObject content;
    public GameObject RoleStar;
    public GameObject AccessoryStar;
    /// <summary>
    /// Six markers each; index 0 stands for one star and index 5 for six, matching the j - 1 lookup
    /// in InitItemInfo.
    /// </summary>
    public List<GameObject> accessoryStarList;
    public List<GameObject> roleStarList;
    public Text nameText;
    public GameObject ship;
    public Text shipTypeText;
    public GameObject starParent;
    public Text shipTypeText2;
    public Image accessorIcon;
    public Image roleIcon;
    public GameObject useThisNumBtnObj;
    public GameObject collectItemBtn;
    public GameObject collectItemActive;
    public Image collectItemImage;
}
