/*
 * Runs a build screen with two views. One is a scroll list of slot cards, each drawn as empty,
 * building, finished or locked. The other is a three-row digit panel where the gold, fuel and
 * material amounts are chosen before a build request is sent. ShowUI stores the mode and
 * callbacks, then ShowBuildUI either opens the digit panel straight away (dock mode) or reloads
 * slot data and refills the list. Arrow clicks go through GetResNum into ShowResourceNum, which
 * range-checks the amount and mirrors it into resNumDic, whose values the per-mode lists copy.
 * curShipBuildUIState gates requests: 1 lets a build or speed-up start, and 2 blocks until an ack
 * handler sets it back to 1.
 */
using System.Collections;
using System.Collections.Generic;
using Game.Config;
using Game.Event;
using Game.SDK.Analyse;
using Game.UI;
using Summoner;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Other screens reach it through UIBase&lt;ResearchBuild&gt;.Instance. SetController casts the
/// given controller, so anything other than a ResearchController leaves controller null, and almost
/// every method here calls through it.
/// </summary>
public class ResearchBuild : UIBase<ResearchBuild>
{
    /// <summary>
    /// An inclusive min..max range for one resource amount, read from ConstConfig in OnLoad.
    /// ShowResourceNum ignores amounts below min and lowers amounts above max to max.
    /// </summary>
    public struct ResourceNumLimit
    {
        public int max;
        public int min;
    }
    /// <summary>
    /// shipResLimit applies when isDockBuild is true and accessResLimit applies otherwise.
    /// ShowResourceNum chooses between them on each call.
    /// </summary>
    public ResourceNumLimit shipResLimit ;
    public ResourceNumLimit accessResLimit;

    private ResearchController controller;
    /// <summary>
    /// The count of unlocked slots, read from SlotInfo.fitslotnum in InitPitData. Cards whose
    /// 1-based number is above it are drawn locked. OnClickDeBlock compares the card's 0-based name
    /// against it, and the unlock price is looked up at miscList[curLevelPitNum - 2].
    /// </summary>
    private int curLevelPitNum;

    /// <summary>
    /// Cached scene nodes keyed by short names. InitBuildUI refills it and OnUnLoad empties it,
    /// which is why SetCountDown checks for the "ItemParent" key before touching any card.
    /// </summary>
    private Dictionary<string, GameObject> uiNodeDic = new Dictionary<string, GameObject>();
    /// <summary>
    /// Card parts keyed by realIndex + 1, so the first card is key 1. CacheItemComponent fills it
    /// and GetItemComponent reads it.
    /// </summary>
    private Dictionary<int, BuildItemComponent> buildItemList = new Dictionary<int, BuildItemComponent>();

    /// <summary>
    /// Digit-row widgets in the order gold, fuel, material. ShowPutProduction and ShowResourceNum
    /// read indices 0..2 only.
    /// </summary>
    private List<ConsumerInfo> costMaterial = new List<ConsumerInfo>();
    /// <summary>
    /// Only element 0 is read, as the total number of slot cards to build. It comes from
    /// controller.BuildList in InitPitData.
    /// </summary>
    private List<int> buildList = new List<int>();
    private int curLevel = 1;

    /// <summary>
    /// One ItemData per slot card, indexed by data index (0-based). BuildCellInfo, the click
    /// handlers and OnBuildClearcdAckSucceed all index into it.
    /// </summary>
    private List<ItemData> ItemDataList = new List<ItemData>();
    /// <summary>
    /// -1 before the first ShowBuildUI, 1 when a build or speed-up may start, and 2 while a request
    /// is outstanding. Only the ack handlers and ShowBuildUI set it back to 1.
    /// </summary>
    private int curShipBuildUIState = -1;
    private Transform curParent;

    /// <summary>
    /// The data index of the slot last clicked. SureSpeedAll and OnBuildClearcdAckSucceed use it
    /// after the dialog or server round trip, so another click in between changes which slot they
    /// act on.
    /// </summary>
    private int curDataIndex = 0;
    /// <summary>
    /// These hold the amounts currently shown in the digit rows. ShowResourceNum and
    /// OpenBuildRecordCallBack write them, and OnClickBuildBtn sends them.
    /// </summary>
    private int curGlodConsume = 1;
    private int curfuelConsume = 1;
    private int curmaterialConsume = 1;

    /// <summary>
    /// Set by ShowUI. True means dock mode: the slot list is skipped, the ship limits and item 5001
    /// apply, and DockBuildUI sends the request.
    /// </summary>
    private bool isDockBuild = false;
    private DockUI.ShowFristUIDele showFistCall = null;
    private GameObject panelOneParent = null;
    private GameObject panelTwoParent = null;
    /// <summary>
    /// Item entries from MiscellaneousConfig 14. OnClickDeBlock reads the itemcnt of entry
    /// curLevelPitNum - 2 as the figure shown in the unlock dialog.
    /// </summary>
    private List<Game.Config.Item> miscList = new List<Game.Config.Item>();

    /// <summary>
    /// A total plus its three decimal digits. UpdateResNum derives the digits from the total, while
    /// CalculateNum steps a digit alone and leaves num as it was.
    /// </summary>
    class ResNum
    {
        public int hundredNum;
        public int decadeNum;
        public int unitNum;
        public int num;
    }
    private ResNum curResNum;
    /// <summary>
    /// Keys 0, 1 and 2 hold gold, fuel and material. OnLoad creates them, ShowResourceNum and
    /// OpenBuildRecordCallBack rewrite them, and the Update*ResNum methods copy their num values.
    /// </summary>
    private Dictionary<int, ResNum> resNumDic = new Dictionary<int, ResNum>();

    public override string ComponentName
    {
        get
        {
            return "ResearchBuild";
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
            return "ResearchBuild";
        }
    }

    /// <summary>
    /// Uses an as-cast, so a controller of another type gives null instead of throwing.
    /// </summary>
    public override void SetController(Controller c)
    {
        controller = c as ResearchController;
    }

    /// <summary>
    /// Runs last in OnLoad, after the limits have been read.
    /// </summary>
    protected override void OnInit()
    {

    }

    /// <summary>
    /// Every resource starts at 30 (digits 0, 3, 0). The per-mode lists are filled from these
    /// values before the limits are loaded, which ShowPutProduction relies on when indexing them.
    /// </summary>
    protected override void OnLoad()
    {
        // The first InitBuildUI call fills uiNodeDic and adds the first three costMaterial rows.
        // Both must exist before any show path indexes them.
        InitBuildUI(thisGameObject.transform);
        for (int i = 0; i < 3; i++)
        {
            ResNum resNum = new ResNum();
            resNum.num = 30;
            resNum.hundredNum = 0;
            resNum.decadeNum = 3;
            resNum.unitNum = 0;
            resNumDic.Add(i, resNum);
        }
        // Both lists must have three entries before ShowPutProduction reads index 0..2.
        UpdateAccessResNum();
        UpdateShipResNum();
        // Each ConstConfig value is cast to int. The ship pair applies in dock mode and the
        // fitting pair otherwise.
        shipResLimit.max =(int)DataCenter.Instance.GetConfigData<ConstConfig>("ConstShipResourceMax").value;
        shipResLimit.min = (int)DataCenter.Instance.GetConfigData<ConstConfig>("ConstShipResourceMin").value;
        accessResLimit.max = (int)DataCenter.Instance.GetConfigData<ConstConfig>("ConstFittingResourceMax").value;
        accessResLimit.min = (int)DataCenter.Instance.GetConfigData<ConstConfig>("ConstFittingResourceMin").value;
        OnInit();
    }

    protected override void OnUnLoad()
    {
        // resNumDic is emptied here, so OnLoad has to run again before ShowResourceNum or
        // OpenBuildRecordCallBack, which index resNumDic[0..2].
        costMaterial.Clear();
        ItemDataList.Clear();
        buildItemList.Clear();
        curDataIndex = 0;
        resNumDic.Clear();
        uiNodeDic.Clear();
    }

    /// <summary>
    /// The consumption amounts reset to 1 here, but ShowPutProduction replaces them with the
    /// remembered per-mode values.
    /// </summary>
    protected override void OnVisible()
    {
        curGlodConsume = 1;
        curfuelConsume = 1;
        curmaterialConsume = 1;
        // Each show starts on the slot list with the digit panel hidden. ShowBuildUI may switch
        // this afterwards.
        uiNodeDic["BuildList"].SetActive(true);
        uiNodeDic["BuildInfo"].SetActive(false);

        // Asks the controller to prepare its build list before the nodes are cached again.
        // InitPitData later reads the result through controller.BuildList.
        controller.InitBuildList();

        // Transform.Find returns null when no child has that name, so the record panel is hidden
        // only if it has been created under this object.
        var commonBuildRcord = thisGameObject.transform.Find("CommonBuildRecord");
        if (commonBuildRcord != null)
        {
            commonBuildRcord.gameObject.SetActive(false);
        }

        // InitBuildUI clears and rebuilds uiNodeDic on every show. costMaterial is not cleared
        // there, so it grows by three entries per call, while only indices 0..2 are used.
        InitBuildUI(thisGameObject.transform);
        // Runs after InitBuildUI because it looks up the notice image under
        // BuildInfo/PutIntoInfo/Button_data.
        CheckNoticeShow();
    }

    /// <summary>
    /// The notice dot shows when any activity of type 12 is active, according to CommonBuildRecord.
    /// </summary>
    void CheckNoticeShow()
    {
        bool isShow = false;
        var activityType = DataCenter.Instance.GetConfigList<ActivityTypeConfig>();
        for (int i = 0; i < activityType.Count; i++)
        {
            var huoJalvelorType = activityType[i] as ActivityTypeConfig;
            // Only configs whose activityType is 12 are checked. The first one that
            // CommonBuildRecord reports ends the loop, so at most one check succeeds.
            if (huoJalvelorType.activityType == 12
                && CommonBuildRecord.CheckHuodong(huoJalvelorType.Key))
            {
                isShow = true;
                break;
            }
        }
        GetUIObject("BuildInfo/PutIntoInfo/Button_data/img_notice").SetActive(isShow);
    }

    protected override void OnDisVisible()
    {
        // Hiding returns the screen to the list view with the record panel closed and PutIntoInfo
        // enabled, so the next show does not start inside the digit panel.
        UDebug.Log("BuildList");
        uiNodeDic["BuildList"].SetActive(true);
        uiNodeDic["BuildInfo"].SetActive(false);
        var commonBuildRcord = thisGameObject.transform.Find("CommonBuildRecord");
        if (commonBuildRcord != null)
        {
            commonBuildRcord.gameObject.SetActive(false);
        }
        uiNodeDic["PutIntoInfo"].SetActive(true);

    }

    /// <summary>
    /// The mode, callback and panel fields are stored before SetVisible and ShowBuildUI, so both
    /// already see the new mode. The object is then reparented under root before the views are
    /// filled.
    /// </summary>
    public void ShowUI(Transform root, bool mIsDockBuild = false, DockUI.ShowFristUIDele mShowFistCall = null, GameObject mPaneOne = null, GameObject mPanelTwo = null)
    {
        curParent = root;
        isDockBuild = mIsDockBuild;
        showFistCall = mShowFistCall;
        panelOneParent = mPaneOne;
        panelTwoParent = mPanelTwo;
        SetVisible(true);
        thisGameObject.transform.SetParent(root);
        ShowBuildUI();     
    }

    /// <summary>
    /// Caches the UI nodes by name and builds the three ConsumerInfo rows in order gold, fuel,
    /// material. Keys are added after uiNodeDic.Clear, so a duplicate key would throw.
    /// </summary>
    public void InitBuildUI(Transform root)
    {
        // The cache is emptied first because every show calls this again, and Dictionary.Add would
        // throw on a key left from the previous call.
        uiNodeDic.Clear();

        uiNodeDic.Add("HelpBtn", GetUIObject(root, "HelpBtn"));
        uiNodeDic.Add("BuildList", GetUIObject(root, "BuildList"));
        uiNodeDic.Add("Text_CreateNum", GetUIObject(root, "inform_item/Text_CreateNum"));
        uiNodeDic.Add("Text_PaPerNum", GetUIObject(root, "inform_item/Text_PaPerNum"));
        uiNodeDic.Add("Text_kuaisujianzhu1", GetUIObject(root, "inform_item/Text_kuaisujianzhu1"));
        uiNodeDic.Add("Text_kuaisujianzhu2", GetUIObject(root, "inform_item/Text_kuaisujianzhu2"));
        uiNodeDic.Add("icon1", GetUIObject(root, "inform_item/icon1"));
        uiNodeDic.Add("icon2", GetUIObject(root, "inform_item/icon2"));
        uiNodeDic.Add("ScrollView", GetUIObject(root, "BuildList/ScrollView"));
        uiNodeDic.Add("ItemParent", GetUIObject(root, "BuildList/ScrollView/ScrollRect/ItemParent"));

        //putproduction
        uiNodeDic.Add("BuildInfo", GetUIObject(root, "BuildInfo"));
        uiNodeDic.Add("Button_Cancel", GetUIObject(root, "BuildInfo/PutIntoInfo/Button_Cancel"));
        uiNodeDic.Add("PutIntoInfo", GetUIObject(root, "BuildInfo/PutIntoInfo"));
        uiNodeDic.Add("consume_item_group", GetUIObject(root, "BuildInfo/PutIntoInfo/consume_item_group"));
        // Row i comes from the node consume_groupi, so row 0 is consume_group1 (gold), row 1 is
        // fuel and row 2 is material. ClickAddorDownJinBi uses the same node names to pick the
        // resource.
        for (int i = 1; i <= 3; i++)
        {
            Transform nodeGroup = GetUIObject(uiNodeDic["consume_item_group"].transform, "consume_group" + i).transform;
            ConsumerInfo info = new ConsumerInfo();
            info.icon_resource = GetUIObject(nodeGroup, "icon_resource").GetComponent<Image>();
            info.MaterialName = GetUIObject(nodeGroup, "icon_resource/Text").GetComponent<Text>();

            info.HundredsDigit = GetUIObject(nodeGroup, "number_group1/Text").GetComponent<Text>();
            info.up1 = GetUIObject(nodeGroup, "number_group1/up").GetComponent<Image>();
            info.down1 = GetUIObject(nodeGroup, "number_group1/down").GetComponent<Image>();

            info.TensDigit = GetUIObject(nodeGroup, "number_group2/Text").GetComponent<Text>();
            info.up2 = GetUIObject(nodeGroup, "number_group2/up").GetComponent<Image>();
            info.down2 = GetUIObject(nodeGroup, "number_group2/down").GetComponent<Image>();

            info.UnitsDigit = GetUIObject(nodeGroup, "number_group3/Text").GetComponent<Text>();
            info.up3 = GetUIObject(nodeGroup, "number_group3/up").GetComponent<Image>();
            info.down3 = GetUIObject(nodeGroup, "number_group3/down").GetComponent<Image>();

            costMaterial.Add(info);
        }
        uiNodeDic.Add("Button_data", GetUIObject(root, "BuildInfo/PutIntoInfo/Button_data"));
        uiNodeDic.Add("Button_build", GetUIObject(root, "BuildInfo/PutIntoInfo/Button_build"));
        uiNodeDic.Add("inform_item", GetUIObject(root, "BuildInfo/inform_item"));

        // Every button gets the same OnClick handler, which tells them apart by GameObject name.
        // Renaming these nodes in the scene changes which branch runs.
        PointerEventTrigger.Get(uiNodeDic["Button_Cancel"]).onClick = OnClick;
        PointerEventTrigger.Get(uiNodeDic["Button_data"]).onClick = OnClick;
        PointerEventTrigger.Get(uiNodeDic["Button_build"]).onClick = OnClick;

        PointerEventTrigger.Get(uiNodeDic["HelpBtn"]).onClick = OnClick;
        // Reloaded on every InitBuildUI call, so a config change takes effect at the next show.
        miscList = DataCenter.Instance.GetConfigData<MiscellaneousConfig>(14).itemList;
    }

    /// <summary>
    /// Sets the state to 1, meaning idle and ready, which OnClickBuildBtn and OnClickDoingBtn
    /// require. The dock mode skips the slot list and goes straight to the resource input.
    /// </summary>
    public void ShowBuildUI()
    {
        // Setting 1 here also releases any state left at 2, since ShowBuildUI runs again after a
        // successful build ack.
        curShipBuildUIState = 1;
        if (isDockBuild)
        {
            // The record panel is closed first so it does not stay over the digit panel that opens
            // next.
            if (CommonBuildRecord.Instance.IsVisible)
            {
                CommonBuildRecord.Instance.CloseUI();
            }

            ShowPutProduction();
            if (showFistCall != null)
            {
                // The callback receives false and the two panels given to ShowUI. Its effect is up
                // to whoever supplied it.
                showFistCall(false, panelOneParent, panelTwoParent);
            }
        }
        else
        {
            uiNodeDic["BuildList"].SetActive(true);
            uiNodeDic["BuildInfo"].SetActive(false);
            uiNodeDic["HelpBtn"].SetActive(true);
            // The order matters: InitPitData fills buildList and ItemDataList, InitScrollView
            // sizes the list from buildList[0], and the card callbacks read ItemDataList.
            InitPitData();
            InitScrollView();
            SetMaterailNum();
        }
    }


    /// <summary>
    /// Shows the three-digit input panel. The arrow handlers are rebound each time. Starting
    /// amounts come from the remembered per-mode list, and the cost of the build item shown is
    /// parsed from text config, defaulting to 1 when it is missing or unparsable.
    /// </summary>
    public void ShowPutProduction()
    {
        uiNodeDic["BuildList"].SetActive(false);
        uiNodeDic["BuildInfo"].SetActive(true);

        // Handlers are set by assignment to onClick, so rebinding on every open replaces the old
        // handler and does not stack a second call.
        for (int i = 0; i < 3; i++)
        {
            PointerEventTrigger.Get(costMaterial[i].up1.gameObject).onClick = OnClick;
            PointerEventTrigger.Get(costMaterial[i].up2.gameObject).onClick = OnClick;
            PointerEventTrigger.Get(costMaterial[i].up3.gameObject).onClick = OnClick;

            PointerEventTrigger.Get(costMaterial[i].down1.gameObject).onClick = OnClick;
            PointerEventTrigger.Get(costMaterial[i].down2.gameObject).onClick = OnClick;
            PointerEventTrigger.Get(costMaterial[i].down3.gameObject).onClick = OnClick;
        }
        // The resource bar is placed under inform_item at a fixed local position. Its look and
        // contents are set by ResourceItemUI.
        ResourceItemUI.Instance.ShowUI(uiNodeDic["inform_item"].transform, new Vector3(-445.75f, 34.73f, 0));
        controller.SetPaperUI(uiNodeDic["inform_item"], isDockBuild);

        // The remembered lists are filled in OnLoad and refreshed on cancel or build, so the panel
        // reopens with the last amounts used in the same mode.
        if (isDockBuild)
        {
            // Index order matches resNumDic: 0 gold, 1 fuel, 2 material.
            curGlodConsume = shipResNumList[0];
            curfuelConsume = shipResNumList[1];
            curmaterialConsume = shipResNumList[2];
        }
        else
        {
            curGlodConsume = accessResNumList[0];
            curfuelConsume = accessResNumList[1];
            curmaterialConsume = accessResNumList[2];
        }

        // These calls go through the min/max check, so a remembered value outside the range leaves
        // the previous digits on screen.
        ShowResourceNum(curGlodConsume, 1);
        // Rows 2 and 3 follow the same rule: an amount under 1 or under min leaves that row and
        // its field unchanged.
        ShowResourceNum(curfuelConsume, 2);
        ShowResourceNum(curmaterialConsume, 3);
        var timenum = DataCenter.Instance.GetConfigData<TranslationConfig>(78254);
        var tempbuildTimeConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(74428);
        int buildtTempTime = 1;
        // buildtTempTime stays 1 only when the config is missing. When the config exists, TryParse
        // overwrites the value with the parsed number, or with 0 if the text is not an integer.
        if (tempbuildTimeConfig != null)
        {
            int.TryParse(tempbuildTimeConfig.text, out buildtTempTime);
        }

        var buildnum7 = DataCenter.Instance.GetConfigData<TranslationConfig>(11022023);
        var buildnum8 = DataCenter.Instance.GetConfigData<TranslationConfig>(11022022);
        // The dock branch reads item 5001 with text 1025. The other branch reads item 5002 with
        // texts 1026 and 1029 and also fills the quick-build label, so both the shown count and
        // the button cost depend on the mode.
        if (isDockBuild)
        {
            uiNodeDic["HelpBtn"].SetActive(false);
            int paperCount = UserManager.Instance.GetResouceAmount(5001);

            string paperName = DataCenter.Instance.GetConfigData<TextConfig>(1025).text;
            string paperIcon = DataCenter.Instance.GetConfigData<ItemConfig>(5001).icon;
            if (timenum != null)
                timenum.SetText(uiNodeDic["Text_PaPerNum"].GetComponent<Text>(), paperCount.ToString());
            // Colours the count against buildtTempTime, the amount one build takes. The controller
            // decides what colour each case gets.
            controller.SetResNumColor(uiNodeDic["Text_PaPerNum"].GetComponent<Text>(), paperCount, buildtTempTime);
            uiNodeDic["icon1"].GetComponent<Image>().sprite = AssetManager.FetchSpriteSync("material", paperIcon);
            GetUIObject(uiNodeDic["Button_build"].transform, "Image").GetComponent<Image>().sprite = AssetManager.FetchSpriteSync("material", paperIcon);

            if (buildnum7 != null)
                buildnum7.SetText(GetUIObject(uiNodeDic["Button_build"].transform, "Text2"), paperName);

            // The build button shows the per-build amount in Text and the item name in Text2, and
            // its Image uses the item icon.
            var buildnum = GetUIObject(uiNodeDic["Button_build"].transform, "Text").GetComponent<Text>();
            if (buildnum8 != null)
                buildnum8.SetText(buildnum, buildtTempTime.ToString());
            controller.SetResNumColor(buildnum, paperCount, buildtTempTime);
        }
        else
        {
            // The help button is hidden in dock mode and shown here, matching the non-dock list
            // view where ShowBuildUI also shows it.
            uiNodeDic["HelpBtn"].SetActive(true);
            int paperCount = UserManager.Instance.GetResouceAmount(5002);

            string paperName = DataCenter.Instance.GetConfigData<TextConfig>(1026).text;
            string paperInTimeName = DataCenter.Instance.GetConfigData<TextConfig>(1029).text;
            string paperIcon = DataCenter.Instance.GetConfigData<ItemConfig>(5002).icon;
            if (timenum != null)
                timenum.SetText(uiNodeDic["Text_PaPerNum"].GetComponent<Text>(), paperCount.ToString());
            controller.SetResNumColor(uiNodeDic["Text_PaPerNum"].GetComponent<Text>(), paperCount, buildtTempTime);
            uiNodeDic["icon1"].GetComponent<Image>().sprite = AssetManager.FetchSpriteSync("material", paperIcon);
            GetUIObject(uiNodeDic["Button_build"].transform, "Image").GetComponent<Image>().sprite = AssetManager.FetchSpriteSync("material", paperIcon);

            if (buildnum7 != null)
                buildnum7.SetText(GetUIObject(uiNodeDic["Button_build"].transform, "Text2"), paperName);
            var buildnum = GetUIObject(uiNodeDic["Button_build"].transform, "Text").GetComponent<Text>();
            if (buildnum8 != null)
                buildnum8.SetText(buildnum, buildtTempTime.ToString());
            controller.SetResNumColor(buildnum, paperCount, buildtTempTime);

            var fitbuildspeedinfo = DataCenter.Instance.GetConfigData<TranslationConfig>(78977);
            if (fitbuildspeedinfo != null)
                fitbuildspeedinfo.SetText(uiNodeDic["Text_kuaisujianzhu1"].GetComponent<Text>(), paperInTimeName);
        }

    }

    /// <summary>
    /// Rebuilds ItemDataList, one entry per slot up to buildList[0]. Slots within the unlocked
    /// count take the state of the matching profile, or 0 (empty) when there is none. Slots beyond
    /// the unlocked count get state 3 (locked). buildList must not be empty after InitBuildList, or
    /// indexing [0] throws.
    /// </summary>
    public void InitPitData()
    {
        // Only an empty or null list triggers InitBuildList. A non-empty list is reread from
        // controller.BuildList either way.
        if (null == buildList || buildList.Count == 0)
        {
            controller.InitBuildList();
        }

        buildList = controller.BuildList;
        // Read again on every call, so an unlock that the server has acknowledged shows up at the
        // next RefreshSlotNum.
        curLevelPitNum = UserManager.Instance.SlotInfo.fitslotnum;
        List<AccessoriesProfile> profileList = UserManager.Instance.GetAccesoriesProfileBuildingList();
        // The list is rebuilt from scratch each time, so a state is never carried over between
        // refreshes.
        ItemDataList.Clear();

        UnityEngine.Debug.Log(buildList.Count);
        // Slot i maps to profile i-1, so the order of profiles decides which card shows which
        // build.
        for (int i = 1; i <= buildList[0]; i++)
        {
            ItemData data = new ItemData();
            // Example: buildList[0] = 6, curLevelPitNum = 4, two profiles. Slots 1 and 2 take the
            // profile states, slots 3 and 4 get 0, and slots 5 and 6 get 3.
            if (i <= curLevelPitNum)
            {
                if (i <= profileList.Count)
                {
                    data.curState = profileList[i - 1].CurrentState;
                    data.profile = profileList[i - 1];
                    data.InstanceID = profileList[i - 1].InstanceID;
                }
                else
                {
                    data.curState = 0;
                }
            }
            else
            {
                data.curState = 3;
            }

            ItemDataList.Add(data);
        }
    }

    /// <summary>
    /// Linear search over the current building profiles. It returns the first one whose InstanceID
    /// matches, or null if none does.
    /// </summary>
    AccessoriesProfile GetAccessoriesProfileByInstanceID(ulong insID)
    {
        List<AccessoriesProfile> profileList = UserManager.Instance.GetAccesoriesProfileBuildingList();
        for (int i = 0; i < profileList.Count; i++)
        {
            if (insID == profileList[i].InstanceID)
            {
                return profileList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Dispatch is by object name, so every up and down arrow shares one branch and the digit is
    /// resolved from its parents.
    /// </summary>
    public void OnClick(UnityEngine.EventSystems.PointerEventData data)
    {

        // pointerPress is the object that received the press, so its name selects the branch
        // below.
        GameObject go = data.pointerPress;
        if (go.name == "Button_Cancel")
        {
            // Cancel saves the current amounts into the per-mode list before leaving. In dock mode
            // DockBuildUI is told through BuildSuccess, and otherwise the view returns to the slot
            // list.
            if (isDockBuild)
            {
                UpdateShipResNum();
                UIBase<DockBuildUI>.Instance.BuildSuccess();
            }
            else
            {
                UpdateAccessResNum();
                uiNodeDic["BuildList"].SetActive(true);
                uiNodeDic["BuildInfo"].SetActive(false);
            }
        }
        else if (go.name == "Button_data")
        {
            if (isDockBuild)
            {
                // The mode flag passed to InitRecordUI is 1 for dock builds and 2 otherwise, so
                // the record panel knows which kind of record to show.
                CommonBuildRecord.Instance.InitRecordUI(thisGameObject.transform, 1);
            }
            else
            {
                CommonBuildRecord.Instance.InitRecordUI(thisGameObject.transform, 2);
            }
        }
        else if (go.name == "Button_build")
        {
            // The voice event is sent before OnClickBuildBtn checks anything, so it plays even
            // when the build is refused.
            NewVersionVoiceInfo newVersionVoice = NewVersionVoiceInfo.Instance.GetNewVersionVoiceInfo(EnumUIVoice.ResearchBuildClickBtnVoice);
            EventCenter.Instance.SendEvent(EnumEventType.NewVersionVoice, newVersionVoice);
            OnClickBuildBtn(go);
        }
        else if (go.name == "up")
        {
            // Both arrow directions go to the same method, which reads go.name again to get the
            // sign.
            ClickAddorDownJinBi(go);
        }
        else if (go.name == "down")
        {
            ClickAddorDownJinBi(go);
        }
        else if (go.name == "HelpBtn")
        {
            var tempText = DataCenter.Instance.GetConfigData<TextConfig>(1157);
            Game.UI.UIBase<HelpTipsUI>.Instance.ShowUI(thisTransform, tempText.text);
        }
        else
        {
            // Any other name only logs. Arrows whose name is neither "up" nor "down" never reach
            // this point because their branches match first.
            UDebug.Log("Click object is exist ,object name = " + go.name);
        }
    }

    private void InitScrollView()
    {
        // The prefab name and both callbacks must be set before RefreshScrollView calls Init,
        // which creates or reuses cards through them.
        UIWarpContent warpContent = uiNodeDic["ScrollView"].gameObject.GetComponent<UIWarpContent>();
        warpContent.goItemPrefab = "ItemBuild";
        warpContent.onFirstInitializeItem = OnFirstItem;
        warpContent.onInitializeItem = InitBuidList;
        RefreshScrollView();
    }

    /// <summary>
    /// Hides every card (alpha 0) before reinit, so that PlayAnimation can fade them back in one by
    /// one.
    /// </summary>
    private void RefreshScrollView()
    {
        UIWarpContent warpContent = uiNodeDic["ScrollView"].gameObject.GetComponent<UIWarpContent>();

        // Only cards that already exist under ItemParent are faded out here. New cards take their
        // alpha from the prefab.
        int childCount = uiNodeDic["ItemParent"].transform.childCount;
        for (int j = 0; j < childCount; j++)
        {
            var child = uiNodeDic["ItemParent"].transform.GetChild(j).gameObject;
            var kapai_button_item = GetUIObject(child.transform, "Bigkapai_group1").transform;

            kapai_button_item.GetComponent<CanvasGroup>().alpha = 0.0f;
        }

        // Recycles the current cards before Init(buildList[0]) lays out one card per slot.
        warpContent.RecycleItemAnimation();
        warpContent.Init(buildList[0]);
    }

    /// <summary>
    /// 首次初始化item 播放列表滑动的动画消除闪烁的问题
    /// </summary>
    private void OnFirstItem()
    {
        // The coroutine runs on CoroutineManager and not on this component, so deactivating this
        // screen does not stop it.
        Singleton<Manager.CoroutineManager>.Instance.StartCoroutine(PlayAnimation());
    }

    /// <summary>
    /// Reveals cards at 0.05 second intervals and resets each position to its index slot. Cards are
    /// looked up by their index name under ItemParent.
    /// </summary>
    private IEnumerator PlayAnimation()
    {
        // The loop runs to buildItemList.Count + 1 but skips any i beyond childCount. Example: 5
        // cached cards and 4 children process cards "0" to "3".
        int childCount = uiNodeDic["ItemParent"].transform.childCount;

        var content = uiNodeDic["ScrollView"].gameObject.GetComponent<UIWarpContent>();
        for (int i = 1; i <= buildItemList.Count + 1; i++)
        {
            if (i <= childCount)
            {
                var itemObj = GetUIObject(uiNodeDic["ItemParent"].transform, (i - 1).ToString());
                var kapai_button_item = GetUIObject(itemObj.transform, "Bigkapai_group1").transform;
                // Each card waits 0.05 s before it appears, so the fourth card shows about 0.2 s
                // after the first. Toggling active around the alpha change refreshes the card at
                // full opacity.
                yield return StaticCoroutine.WaitForSecond(0.05f);
                itemObj.SetActive(false);
                kapai_button_item.GetComponent<CanvasGroup>().alpha = 1.0f;
                itemObj.SetActive(true);
                // Puts the card back at the position UIWarpContent gives for its index, which
                // keeps it in its slot during the reveal.
                itemObj.transform.localPosition = content.getLocalPositionByIndex(i - 1);
            }
        }
    }

    private void InitBuidList(GameObject objItem, int nDataIndex, int nRealIndex)
    {
        // The cache key is realIndex + 1, the same convention that GetItemComponent callers use
        // elsewhere, so index 0 maps to key 1.
        int index = nRealIndex + 1;
        CacheItemComponent(objItem, index, nDataIndex);
        BuildItemComponent item = GetItemComponent(index);
        // The unlock handler is rebound on every initialisation because recycled cards may now
        // show a different slot.
        PointerEventTrigger.Get(item.unlock.gameObject).onClick = OnClickDeBlock;
        BuildCellInfo(nDataIndex, nRealIndex);
    }

    /// <summary>
    /// Paints a slot card for its state: 0 is empty, 1 is building, 2 is finished, and anything
    /// else is locked. The button names carry nDataIndex as text, which the click handlers parse
    /// back.
    /// </summary>
    private void BuildCellInfo(int nDataIndex, int nRealIndex)
    {
        int index = nRealIndex + 1;
        BuildItemComponent item = GetItemComponent(index);
        // The button names carry the data index, while the card objects themselves are named by
        // index. OnClickStartOrYanShouBtn and OnClickDoingBtn read the name of the parent of the
        // pressed object.
        item.startBtn.name = nDataIndex.ToString();
        item.doingBtn.name = nDataIndex.ToString();

        var TextConfig0866_1 = DataCenter.Instance.GetConfigData<TranslationConfig>(78260);
        if (TextConfig0866_1 != null)
        {
            // topNum gets the 0-based index as text, while the two sprite digits below show the
            // 1-based number.
            TextConfig0866_1.SetText(item.topNum, (nDataIndex).ToString());
            // The two sprite digits show the 1-based slot number. Example: index 11 shows 1 and 2.
            // Numbers of 100 or more would ask for a sprite outside 0..9.
            int curTenthPos = (nDataIndex + 1) / 10;
            int curTenthUnits = (nDataIndex + 1) % 10;
            item.topNum.transform.parent.Find("Image_numbb/numbb1").GetComponent<Image>().sprite =
                AssetManager.FetchSpriteSync("CreatCharacter3", "TXT_Character" + curTenthPos);
            item.topNum.transform.parent.Find("Image_numbb/numbb2").GetComponent<Image>().sprite =
                AssetManager.FetchSpriteSync("CreatCharacter3", "TXT_Character" + curTenthUnits);
        }
        var showLockTextConfi = DataCenter.Instance.GetConfigData<TranslationConfig>(78264);
        var startText1 = DataCenter.Instance.GetConfigData<TranslationConfig>(78265);
        // The state comes from ItemDataList, so InitPitData must have run for at least nDataIndex
        // + 1 slots before a card is drawn.
        int state = ItemDataList[nDataIndex].curState;
        item.imgLock.SetActive(false);

        // These defaults are reset on every call because recycled cards keep whatever the previous
        // state drew. Each branch then overrides only what it needs.
        item.startBtn.transform.Find("Image/Text").GetComponent<Text>().color = new Color32(103, 233, 173, 255);
        item.startBtn.transform.Find("Image/line").GetComponent<Image>().color = new Color32(103, 233, 173, 255);
        item.startBtn.transform.Find("Image/bg").gameObject.SetActive(true);
        item.startBtn.transform.Find("Image/yunguan_2").gameObject.SetActive(false);
        item.canvasGroup.transform.Find("kapai1").gameObject.SetActive(true);
        // State 0 draws an empty unlocked slot: the start button group with its lock icon, no
        // animation, and a tap that opens the digit panel.
        if (state == 0)
        {
            item.startBtn.transform.Find("Image/Text").GetComponent<Text>().color = new Color32(58, 161, 163, 255);
            item.startBtn.transform.Find("Image/line").GetComponent<Image>().color = new Color32(58, 161, 163, 255);
            item.startBtn.transform.Find("Image/bg").gameObject.SetActive(false);
            item.skeleObj.SetActive(false);
            item.BuildBG.SetActive(true);
            item.butGroup1.SetActive(true);
            item.imgLock.SetActive(true);
            item.butGroup2.SetActive(false);
            item.content1.SetActive(false);
            item.content2.SetActive(false);
            item.TopParent.SetActive(true);
            item.unlock.SetActive(false);
            string startLabelText = DataCenter.Instance.GetConfigData<TextConfig>(1033).text;
            string contentText = DataCenter.Instance.GetConfigData<TextConfig>(1034).text;
            if (startText1 != null)
                startText1.SetText(item.startLable, startLabelText);
            if (showLockTextConfi != null)
                showLockTextConfi.SetText(item.showContent, contentText);
            TextTweenColor(item.top1, new Color32(139, 187, 30, 255));
            item.top2.color = new Color32(139, 187, 30, 255);
            item.TopParent.GetComponent<Image>().sprite = AssetManager.FetchSpriteSync("dockResearch", "shengchan_title_light02");
            item.TopParent.GetComponent<Image>().color = Color.white;
            item.num1.GetComponent<Image>().color = new Color32(93, 255, 235, 255);
            item.num2.GetComponent<Image>().color = new Color32(93, 255, 235, 255);
            item.slot.GetComponent<Image>().color = new Color32(93, 255, 235, 255);
            // Empty and finished cards share this handler, which checks the state again to tell
            // open from collect.
            PointerEventTrigger.Get(item.ani.gameObject).onClick = OnClickStartOrYanShouBtn;
        }
        else if (state == 1)
        {
            // State 1 draws a building slot: the speed-up group with the cost of item 5004, a
            // looping building animation and a countdown driven by the controller.
            string str = DataCenter.Instance.GetConfigData<ItemConfig>(5004).icon;
            item.skeleObj.SetActive(true);
            item.BuildBG.SetActive(true);
            item.butGroup2.SetActive(true);
            item.butGroup1.SetActive(false);
            item.content1.SetActive(false);
            item.content2.SetActive(true);
            item.TopParent.SetActive(true);
            item.unlock.SetActive(false);
            item.top1.color = new Color32(255, 161, 35, 255);
            item.top2.color = new Color32(255, 161, 35, 255);
            item.TopParent.GetComponent<Image>().sprite = AssetManager.FetchSpriteSync("dockResearch", "shengchan_title_light01");
            item.TopParent.GetComponent<Image>().color = Color.white;
            item.num1.GetComponent<Image>().color = new Color32(255, 250, 115, 255);
            item.num2.GetComponent<Image>().color = new Color32(255, 250, 115, 255);
            item.slot.GetComponent<Image>().color = new Color32(255, 250, 115, 255);
            item.speedIconImage.sprite = AssetManager.FetchSpriteSync("material", str);
            var tempConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(74428);
            var speedNumConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(78261);
            // The speed cost is taken from text 74428 without parsing and shown only when both
            // configs exist.
            if (speedNumConfig != null && tempConfig != null)
                speedNumConfig.SetText(item.speedResNumText, tempConfig.text);
            item.skeleAnimation.startingAnimation = "building_weapon";
            item.skeleAnimation.Initialize(true);
            var timenum2 = DataCenter.Instance.GetConfigData<TranslationConfig>(78262);
            if (timenum2 != null)
                timenum2.SetText(item.timeDown, CommonFunction.GetTimeByFormat(ItemDataList[nDataIndex].profile.ProduceTime));

            // Any running countdown for this slot is stopped before a new one starts, so recycled
            // cards never run two timers.
            controller.StopCorotine(ItemDataList[nDataIndex]);
            controller.StartBuild(ItemDataList[nDataIndex], nDataIndex);
            PointerEventTrigger.Get(item.ani.gameObject).onClick = OnClickDoingBtn;
        }
        else if (state == 2)
        {
            // State 2 draws a finished slot with the finish animation, and a tap collects the item
            // through OnClickStartOrYanShouBtn.
            item.startBtn.transform.Find("Image/yunguan_2").gameObject.SetActive(true);
            item.skeleObj.SetActive(true);
            item.BuildBG.SetActive(true);
            item.butGroup1.SetActive(true);
            item.butGroup2.SetActive(false);
            item.content1.SetActive(true);
            item.content2.SetActive(false);
            item.TopParent.SetActive(true);
            item.unlock.SetActive(false);
            string str = DataCenter.Instance.GetConfigData<TextConfig>(1010).text;
            if (startText1 != null)
                startText1.SetText(item.startLable, str);
            item.top1.color = new Color32(139, 187, 30, 255);
            item.top2.color = new Color32(139, 187, 30, 255);
            item.TopParent.GetComponent<Image>().sprite = AssetManager.FetchSpriteSync("dockResearch", "shengchan_title_light02");
            item.TopParent.GetComponent<Image>().color = Color.white;
            item.num1.GetComponent<Image>().color = new Color32(93, 255, 235, 255);
            item.num2.GetComponent<Image>().color = new Color32(93, 255, 235, 255);
            item.slot.GetComponent<Image>().color = new Color32(93, 255, 235, 255);
            PointerEventTrigger.Get(item.ani.gameObject).onClick = OnClickStartOrYanShouBtn;
            item.skeleAnimation.startingAnimation = "finish_weapon";
            item.skeleAnimation.Initialize(true);
            var contentText = DataCenter.Instance.GetConfigData<TextConfig>(1032).text;
            if (showLockTextConfi != null)
                showLockTextConfi.SetText(item.showContent, contentText);
        }
        else
        {
            // Any state other than 0, 1 or 2 is drawn locked: the content groups are hidden, the
            // all_shadow overlay is shown and its tap goes to OnClickDeBlock.
            item.skeleObj.SetActive(false);
            item.BuildBG.SetActive(false);
            item.butGroup1.SetActive(false);
            item.butGroup2.SetActive(false);
            item.content1.SetActive(false);
            item.content2.SetActive(false);
            item.TopParent.SetActive(true);
            item.unlock.SetActive(true);

            // The lock hint text comes from TextConfig 1821 and is used as it stands, with no
            // slot-specific value inserted.
            var sTextConfig_1821 = DataCenter.Instance.GetConfigData<TextConfig>(1821);
            string sTranStr = sTextConfig_1821.text;

            string sNewText = sTranStr;
            // The unlock hint is only filled when curLevelPitNum - 2 is at most 6. Other cards
            // keep whatever text they had.
            if (curLevelPitNum - 2 <= 6)
            {
                showLockTextConfi = DataCenter.Instance.GetConfigData<TranslationConfig>(78263);
                if (showLockTextConfi != null)
                    showLockTextConfi.SetText(item.showLockContent, sNewText);
            }
            item.top1.color = new Color32(40, 40, 45, 255);
            item.top2.color = new Color32(65, 70, 80, 255);
            item.TopParent.GetComponent<Image>().sprite = AssetManager.FetchSpriteSync("dockResearch", "shengchan_title_light02");
            item.TopParent.GetComponent<Image>().color = new Color32(172, 84, 84, 255);
            item.num1.GetComponent<Image>().color = new Color32(131, 140, 146, 255);
            item.num2.GetComponent<Image>().color = new Color32(131, 140, 146, 255);
            item.slot.GetComponent<Image>().color = new Color32(131, 140, 146, 255);
            // Hiding kapai1 is the one locked-only change to the card frame, and the reset at the
            // top of this method turns it back on for other states.
            item.canvasGroup.transform.Find("kapai1").gameObject.SetActive(false);

        }


    }

    /// <summary>
    /// Assigns the colour at once, with no animation.
    /// </summary>
    public void TextTweenColor(Text text, Color col)
    {
        text.color = col;
    }

    /// <summary>
    /// Called by each countdown tick. Returns early if the list nodes are gone. Once time reaches 0
    /// it reloads slot data and redraws the card as finished without a full list refresh.
    /// </summary>
    public void SetCountDown(ItemData itemData, int nDataIndex)
    {
        // ProduceTime is read as the remaining seconds, formatted with GetTimeByFormat, and 0 or
        // less means finished.
        int time = itemData.profile.ProduceTime;
        if (!uiNodeDic.ContainsKey("ItemParent"))
        {
            return;
        }
        // The card is found by its index name, so a slot scrolled out of view returns null and
        // only the data side is skipped.
        GameObject go = controller.FindChildSafe(uiNodeDic["ItemParent"], nDataIndex.ToString());
        if (go != null)
        {
            // itemData.profile is already dereferenced above, so this null check never protects
            // that read.
            if (itemData.profile != null && time <= 0)
            {
                // The count on DockUI is refreshed when the timer reaches zero, so it changes even
                // before the card is redrawn.
                UIBase<DockUI>.Instance.RefreshCreateNum();
            }

            // The card's realIndex + 1 is used as the cache key, the same convention as
            // InitBuidList.
            int index = go.GetComponent<UIWarpContentItem>().realIndex + 1;
            BuildItemComponent item = GetItemComponent(index);

            var timestringConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(78262);
            if (timestringConfig != null)
                timestringConfig.SetText(item.timeDown, CommonFunction.GetTimeByFormat(time));

            if (time <= 0)
            {
                // InitPitData reloads ItemDataList from the profile list, so later clicks see the
                // state the server now reports. This card is repainted by hand below without
                // rebuilding the list.
                InitPitData();
                item.skeleObj.SetActive(true);
                item.BuildBG.SetActive(true);
                item.butGroup1.SetActive(true);
                item.butGroup2.SetActive(false);
                item.content1.SetActive(true);
                item.content2.SetActive(false);
                item.TopParent.SetActive(true);
                item.unlock.SetActive(false);
                PointerEventTrigger.Get(item.ani.gameObject).onClick = OnClickStartOrYanShouBtn;
                string str = DataCenter.Instance.GetConfigData<TextConfig>(1010).text;
                var startLable = DataCenter.Instance.GetConfigData<TranslationConfig>(78265);
                if (startLable != null)
                    startLable.SetText(item.startLable, str);
                TextTweenColor(item.top1, new Color32(139, 187, 30, 255));
                item.top2.color = new Color32(139, 187, 30, 255);
                item.TopParent.GetComponent<Image>().sprite = AssetManager.FetchSpriteSync("dockResearch", "shengchan_title_light01");
                item.TopParent.GetComponent<Image>().color = Color.white;
                item.num1.GetComponent<Image>().color = new Color32(255, 250, 115, 255);
                item.num2.GetComponent<Image>().color = new Color32(255, 250, 115, 255);
                item.slot.GetComponent<Image>().color = new Color32(255, 250, 115, 255);
                item.skeleAnimation.startingAnimation = "finish_weapon";
                item.skeleAnimation.Initialize(true);

                var showLockTextConfigFresh = DataCenter.Instance.GetConfigData<TranslationConfig>(78264);

                var contentText = DataCenter.Instance.GetConfigData<TextConfig>(1032).text;
                if (showLockTextConfigFresh != null)
                    showLockTextConfigFresh.SetText(item.showContent, contentText);
            }
        }
    }

    private void OnRecycle_Build(GameObject go)
    {
        // Plays the normal state from time 0 on layer -1, so a recycled card starts without
        // leftover animation.
        Animator canvasGroup = controller.FindChildSafe(go, "Bigkapai_group1").GetComponent<Animator>();
        canvasGroup.Play("Bigkapai_group1_normal", -1, 0f);
    }

    private void SetMaterailNum()
    {
        // The non-dock list header shows item 5002 and item 5004 counts with their icons. The dock
        // view fills the same nodes in ShowPutProduction.
        string icon1 = DataCenter.Instance.GetConfigData<ItemConfig>(5002).icon;
        string icon2 = DataCenter.Instance.GetConfigData<ItemConfig>(5004).icon;

        uiNodeDic["icon1"].GetComponent<Image>().sprite = AssetManager.FetchSpriteSync("material", icon1);
        uiNodeDic["icon2"].GetComponent<Image>().sprite = AssetManager.FetchSpriteSync("material", icon2);

        var createNum = DataCenter.Instance.GetConfigData<TranslationConfig>(78254);
        var paperNum = DataCenter.Instance.GetConfigData<TranslationConfig>(78255);

        if (createNum != null)
            createNum.SetText(uiNodeDic["Text_CreateNum"].GetComponent<Text>(), UserManager.Instance.GetResouceAmount(5004).ToString());
        if (paperNum != null)
            paperNum.SetText(uiNodeDic["Text_PaPerNum"].GetComponent<Text>(), UserManager.Instance.GetResouceAmount(5002).ToString());
        var quickBuild = DataCenter.Instance.GetConfigData<TranslationConfig>(78976);
        var quickBuild2 = DataCenter.Instance.GetConfigData<TranslationConfig>(78977);
        if (quickBuild != null)
            quickBuild.SetText(uiNodeDic["Text_kuaisujianzhu2"].GetComponent<Text>(), DataCenter.Instance.GetConfigData<TextConfig>(1030).text);
        if (quickBuild2 != null)
            quickBuild2.SetText(uiNodeDic["Text_kuaisujianzhu1"].GetComponent<Text>(), DataCenter.Instance.GetConfigData<TextConfig>(1029).text);

        // As in ShowPutProduction, 1 is kept only when the config is missing. Otherwise TryParse
        // writes the parsed value or 0.
        var tempbuildTimeConfigStart = DataCenter.Instance.GetConfigData<TranslationConfig>(74428);
        int buildtTempTimeStart = 1;
        if (tempbuildTimeConfigStart != null)
        {
            int.TryParse(tempbuildTimeConfigStart.text, out buildtTempTimeStart);
        }

        // Both counts are coloured against the same per-build amount, so a count below it is
        // marked in the colour the controller picks.
        controller.SetResNumColor(uiNodeDic["Text_PaPerNum"].GetComponent<Text>(), UserManager.Instance.GetResouceAmount(5002), buildtTempTimeStart);
        controller.SetResNumColor(uiNodeDic["Text_CreateNum"].GetComponent<Text>(), UserManager.Instance.GetResouceAmount(5004), buildtTempTimeStart);
    }

    /// <summary>
    /// Reads the slot index from the card's object name. State 0 opens the input panel. State 2
    /// collects the item only if the owned count is below the configured capacity.
    /// </summary>
    private void OnClickStartOrYanShouBtn(UnityEngine.EventSystems.PointerEventData data)
    {
        GameObject go = data.pointerPress;
        // Convert.ToInt32 throws a FormatException if the parent name is not an integer, so the
        // card objects must keep their index names.
        int curDataIndex = System.Convert.ToInt32(go.transform.parent.name);
        this.curDataIndex = curDataIndex;
        if (ItemDataList[curDataIndex].curState == 0)
        {
            uiNodeDic["BuildList"].SetActive(false);
            ShowPutProduction();
        }
        else if (ItemDataList[curDataIndex].curState == 2)
        {
            // Capacity comes from the itemId field of MiscellaneousConfig 36. Example: capacity 50
            // with 50 profiles owned shows the tip and sends no request.
            int capacity = DataCenter.Instance.GetConfigData<MiscellaneousConfig>(36).itemId;
            int value = UserManager.Instance.GetAllAccesoriesProfileList().Count;
            if (value < capacity)
            {
                controller.SendAccessoriesRecieveReq(ItemDataList[curDataIndex].InstanceID);
            }
            else
            {
                string readyTodestryShip = DataCenter.Instance.GetConfigData<TranslationConfig>(50600).text;
                ShowTipsUI.Instance.ShowTips(readyTodestryShip);
            }
        }
    }

    /// <summary>
    /// The state moves to 2 until the clear-cooldown ack resets it.
    /// </summary>
    private void SureSpeedAll()
    {
        // Set to 2 so the doing button is refused while the clear-cooldown request is in flight.
        curShipBuildUIState = 2;
        controller.SendAccessoriesClearcdReq(ItemDataList[curDataIndex].InstanceID);
    }

    /// <summary>
    /// Speed-up works only in state 1 and needs at least one item 5004 and free capacity. The
    /// confirmation dialog calls SureSpeedAll, which uses the index stored here.
    /// </summary>
    private void OnClickDoingBtn(UnityEngine.EventSystems.PointerEventData data)
    {
        GameObject go = data.pointerPress;

        // Only state 1 allows a speed-up. A pending request gives the same tip as lacking item
        // 5004, plus an error voice.
        if (curShipBuildUIState == 1)
        {
            int curDataIndex = System.Convert.ToInt32(go.transform.parent.name);
            this.curDataIndex = curDataIndex;

            int curMoney = 0;
            curMoney = UserManager.Instance.GetResouceAmount(5004);
            // One item 5004 is the minimum checked here. The cost shown in the dialog comes from
            // text 74428.
            if (curMoney >= 1)
            {
                int capacity = DataCenter.Instance.GetConfigData<MiscellaneousConfig>(36).itemId;
                int value = UserManager.Instance.GetAllAccesoriesProfileList().Count;
                if (value < capacity)
                {
                    string boolValue = DataCenter.Instance.GetConfigData<TextConfig>(1177).text;
                    string text = DataCenter.Instance.GetConfigData<TextConfig>(1178).text;


                    string c1 = DataCenter.Instance.GetConfigData<TextConfig>(1226).text;
                    var pathA = DataCenter.Instance.GetConfigData<TextConfig>(1227).text;

                    string cancelBtn = DataCenter.Instance.GetConfigData<TextConfig>(1177).text;
                    string okBtn = DataCenter.Instance.GetConfigData<TextConfig>(1178).text;

                    string iconPath = DataCenter.Instance.GetConfigData<ItemConfig>(5004).icon;
                    // SureSpeedAll is the confirm callback and null is the cancel callback, so
                    // cancelling leaves the state at 1.
                    ToolTipBoxUI.Instance.Show(EnumContentTipsType.TwoLineWithImage, EnumBtnTipsType.TwoBtn, string.Empty, string.Empty, okBtn, cancelBtn, null,
                     SureSpeedAll, false, false, iconPath);
                    TranslationConfig tempConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(74428);
                    int buildtTempTime = 1;
                    if (tempConfig != null)
                    {
                        int.TryParse(tempConfig.text, out buildtTempTime);
                    }
                    // The icon and amount are set after Show, so they draw on the dialog that is
                    // now open.
                    ToolTipBoxUI.Instance.SetIconAndNum(iconPath, buildtTempTime, "material");
                }
                else
                {
                    string readyTodestryShip = DataCenter.Instance.GetConfigData<TranslationConfig>(50600).text;
                    ShowTipsUI.Instance.ShowTips(readyTodestryShip);
                }
            }
            else
            {
                string content = DataCenter.Instance.GetConfigData<TextConfig>(1006).text;
                ShowTipsUI.Instance.ShowTips(content);
            }
        }
        else
        {
            string content = DataCenter.Instance.GetConfigData<TextConfig>(1006).text;
            ShowTipsUI.Instance.ShowTips(content);
            OldVersionVoiceInfo oldVersionVoice = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Error");
            EventCenter.Instance.SendEvent(EnumEventType.OldVersionVoice, oldVersionVoice);
        }
    }

    private void OnClickBuildBtn(GameObject go)
    {
        if (curShipBuildUIState == 1)
        {
            // Stock of the three base resources, compared with the chosen amounts by IsEnough.
            int curGold = UserManager.Instance.GetResouceAmount(EnumItemType.Money);
            int curFuel = UserManager.Instance.GetResouceAmount(EnumItemType.Oil);
            int curMaterial = UserManager.Instance.GetResouceAmount(EnumItemType.Steel);

            int curRes;

            // Dock builds need item 5001 and other builds need item 5002, matching the counts
            // ShowPutProduction displays.
            if (isDockBuild)
            {
                curRes = UserManager.Instance.GetResouceAmount(5001);
            }
            else
            {
                curRes = UserManager.Instance.GetResouceAmount(5002);
            }

            // At least one unit of the build item (5001 for dock, 5002 otherwise) is required,
            // unless a forced guide is running.
            if (curRes >= 1 || GuideController.Instance.IsInForceGuide)
            {
                // Each amount must be at least 30 and no more than the player's stock. During a
                // forced guide the check is bypassed.
                bool glodEnough = IsEnough(curGlodConsume, curGold, 30);
                bool fuelEnough = IsEnough(curfuelConsume, curFuel, 30);
                bool materialEnough = IsEnough(curmaterialConsume, curMaterial, 30);


                // Example: gold 200 with 500 owned passes, but fuel 25 fails the floor of 30, so
                // tip 1005 is shown and no request is sent.
                if ((glodEnough && fuelEnough && materialEnough) || GuideController.Instance.IsInForceGuide)
                {
                    // The state moves to 2 before the request is sent, so repeated taps are
                    // rejected by the state check until an ack callback sets it back to 1.
                    curShipBuildUIState = 2;
                    // The chosen amounts are saved in the per-mode list before sending, so a
                    // failed ack still reopens with them.
                    if (isDockBuild)
                    {
                        // The chosen amounts are copied into the per-mode list so the next
                        // ShowPutProduction reopens with the same values.
                        UpdateShipResNum();
                        UIBase<DockBuildUI>.Instance.SendWarShipBuildReq(curGlodConsume, curfuelConsume, curmaterialConsume, 0);
                    }
                    else
                    {
                        UpdateAccessResNum();
                        controller.SendAccessoriesMakeReq(curGlodConsume, curfuelConsume, curmaterialConsume);
                    }
                }
                else
                {
                    string text = DataCenter.Instance.GetConfigData<TextConfig>(1005).text;
                    UIBase<ShowTipsUI>.Instance.ShowTips(text);
                    OldVersionVoiceInfo oldVersionVoice = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Error");
                    EventCenter.Instance.SendEvent(EnumEventType.OldVersionVoice, oldVersionVoice);
                }
            }
            else
            {
                // The tip text differs by mode: 1224 for dock builds and 1225 otherwise.
                string text = null;
                if (isDockBuild)
                {
                    text = DataCenter.Instance.GetConfigData<TextConfig>(1224).text;
                }
                else
                {
                    text = DataCenter.Instance.GetConfigData<TextConfig>(1225).text;
                }
                UIBase<ShowTipsUI>.Instance.ShowTips(text);

                //这个值在无法满足要求时显示，及播放语音
                OldVersionVoiceInfo oldVersionVoice = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Error");
                EventCenter.Instance.SendEvent(EnumEventType.OldVersionVoice, oldVersionVoice);
            }
        }
        else
        {
            // Reached while a request is outstanding (state 2) or before the first ShowBuildUI
            // (-1).
            UDebug.LogWarning("status is error" + curShipBuildUIState);
        }
    }

    /// <summary>
    /// Remembered amounts for each mode. They are filled from resNumDic, whose keys 0..2 mean gold,
    /// fuel and material.
    /// </summary>
    List<int> shipResNumList = new List<int>();
    List<int> accessResNumList = new List<int>();
    /// <summary>
    /// Copies resNumDic[0..Count-1] in key order, so it depends on the keys being exactly 0, 1 and
    /// 2. After OnUnLoad it produces an empty list.
    /// </summary>
    private void UpdateShipResNum()
    {
        shipResNumList.Clear();
        for (int i = 0; i < resNumDic.Count; i++)
        {
            shipResNumList.Add(resNumDic[i].num);
        }
    }

    private void UpdateAccessResNum()
    {
        accessResNumList.Clear();
        for (int i = 0; i < resNumDic.Count; i++)
        {
            accessResNumList.Add(resNumDic[i].num);
        }
    }

    /// <summary>
    /// True only when cur lies in the range limit..max inclusive. Here max is the player's stock
    /// and limit is the fixed floor of 30.
    /// </summary>
    private bool IsEnough(int cur, int max, int limit)
    {
        // Example: cur 30, max 100, limit 30 gives true, while cur 101 or cur 29 gives false.
        if ((cur > max || cur < limit))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Wraps one digit of a ResNum in place, 9 up to 0 and 0 down to 9, without carrying. It only
    /// changes the digit fields and never recomputes num.
    /// </summary>
    private void CalculateNum(ResNum curResNum, string str, string parent)
    {
        // The parent name picks the digit and any other name changes nothing. Any str other than
        // "up" is treated as down.
        if (parent == "number_group1")
        {
            if (str == "up")
            {
                if (curResNum.hundredNum == 9)
                {
                    curResNum.hundredNum = 0;
                }
                else
                {
                    curResNum.hundredNum++;
                }
            }
            else
            {
                if (curResNum.hundredNum == 0)
                {
                    curResNum.hundredNum = 9;
                }
                else
                {
                    curResNum.hundredNum--;
                }
            }
        }
        else if (parent == "number_group2")
        {
            if (str == "up")
            {
                if (curResNum.decadeNum == 9)
                {
                    curResNum.decadeNum = 0;
                }
                else
                {
                    curResNum.decadeNum++;
                }
            }
            else
            {
                if (curResNum.decadeNum == 0)
                {
                    curResNum.decadeNum = 9;
                }
                else
                {
                    curResNum.decadeNum--;
                }
            }
        }
        else if (parent == "number_group3")
        {
            if (str == "up")
            {
                if (curResNum.unitNum == 9)
                {
                    curResNum.unitNum = 0;
                }
                else
                {
                    curResNum.unitNum++;
                }
            }
            else
            {
                if (curResNum.unitNum == 0)
                {
                    curResNum.unitNum = 9;
                }
                else
                {
                    curResNum.unitNum--;
                }
            }
        }
    }

    /// <summary>
    /// 数值加减
    /// </summary>
    /// <param name="go">当前组游戏物体</param>
    private void ClickAddorDownJinBi(GameObject go)
    {
        // The step size comes from which number_group the arrow sits under, and the resource comes
        // from the consume_group two levels up, so the hierarchy names must stay as they are.
        string parentName = go.transform.parent.name;
        // Example: "up" under number_group2 gives +10, and "down" under number_group3 gives -1.
        // Unknown names leave 0, which GetResNum treats as no change.
        int curTotalNum = 0;
        if (parentName == "number_group1")
        {
            if (go.name == "up")
            {
                curTotalNum = 100;
            }
            else if (go.name == "down")
            {
                curTotalNum = -100;
            }
        }
        else if (parentName == "number_group2")
        {
            if (go.name == "up")
            {
                curTotalNum = 10;
            }
            else if (go.name == "down")
            {
                curTotalNum = -10;
            }
        }
        else if (parentName == "number_group3")
        {
            if (go.name == "up")
            {
                curTotalNum = 1;
            }
            else if (go.name == "down")
            {
                curTotalNum = -1;
            }
        }

        // The new value still goes through ShowResourceNum, so a wrapped result that falls outside
        // the min/max range is rejected or clamped there.
        string curParent = go.transform.parent.parent.name;

        // The row is chosen from the consume_group name two levels above the arrow, and the
        // matching current field is stepped.
        if (curParent == "consume_group1")
        {
            var goldNum = GetResNum(curGlodConsume, curTotalNum);
            ShowResourceNum(goldNum, 1);
        }
        else if (curParent == "consume_group2")
        {
            var fuelNum = GetResNum(curfuelConsume, curTotalNum);
            ShowResourceNum(fuelNum, 2);
        }
        else if (curParent == "consume_group3")
        {
            var materialNum = GetResNum(curmaterialConsume, curTotalNum);
            ShowResourceNum(materialNum, 3);

        }


    }

    /// <summary>
    /// Steps a single digit of a three-digit amount and wraps it within 0..9 without carrying into
    /// the next digit. Example: 195 with +10 gives 105, and 100 with -100 gives 900. Any num other
    /// than ±1, ±10 or ±100 returns curRes unchanged apart from dropping digits above hundreds.
    /// </summary>
    private int GetResNum(int curRes, int num)
    {
        // For curRes 1234, hundredNum is 12 because nothing limits the quotient, so a num of 5
        // rebuilds and returns 1234. A +100 step makes it 13 and gives 1334.
        int hundredNum = curRes / 100;
        int tenthNum = (curRes % 100) / 10;
        int unitNum = curRes % 10;

        if (num == 100)
        {
            if (hundredNum == 9)
            {
                hundredNum = 0;
            }
            else
            {
                hundredNum++;
            }
        }
        else if (num == -100)
        {
            if (hundredNum == 0)
            {
                hundredNum = 9;
            }
            else
            {
                hundredNum--;
            }
        }
        else if (num == 10)
        {
            if (tenthNum == 9)
            {
                tenthNum = 0;
            }
            else
            {
                tenthNum++;
            }
        }
        else if (num == -10)
        {
            if (tenthNum == 0)
            {
                tenthNum = 9;
            }
            else
            {
                tenthNum--;
            }
        }
        else if (num == 1)
        {
            if (unitNum == 9)
            {
                unitNum = 0;
            }
            else
            {
                unitNum++;
            }
        }
        else if (num == -1)
        {
            if (unitNum == 0)
            {
                unitNum = 9;
            }
            else
            {
                unitNum--;
            }
        }
        // The three digits are joined back together. Example: 5, 0, 9 gives 509.
        int curTotalNum = hundredNum * 100 + tenthNum * 10 + unitNum;
        return curTotalNum;
    }

    //解锁栏位
    private void OnClickDeBlock(UnityEngine.EventSystems.PointerEventData data)
    {
        // pointerPress is the all_shadow overlay, so its parent's parent is the card, named by its
        // 0-based index.
        string parentStr = data.pointerPress.transform.parent.parent.name;
        int curIndex = int.Parse(parentStr);
        // Example: curLevelPitNum 3 opens the dialog for the card named "3", the fourth slot, and
        // for any later card.
        if (curIndex >= curLevelPitNum)
        {
            var getclick = DataCenter.Instance.GetConfigData<TextConfig>(1802).text;
            var a1 = DataCenter.Instance.GetConfigData<TranslationConfig>(50041).text;
            var a2 = DataCenter.Instance.GetConfigData<TranslationConfig>(50042).text;
            // The price lookup uses miscList[curLevelPitNum - 2], so at least two unlocked slots
            // are needed for a valid index.
            ToolTipBoxUI.Instance.Show(EnumContentTipsType.BigChara, EnumBtnTipsType.TwoBtn, string.Format(getclick, miscList[curLevelPitNum - 2].itemcnt), null, a2, a1,
                null, BeSureBuy, false, false, string.Empty);
        }
    }

    /// <summary>
    /// Sends the unlock request only. The list is refreshed later, for example through
    /// RefreshSlotNum.
    /// </summary>
    private void BeSureBuy()
    {
        controller.SendAccessoriesUnLockReq();
    }

    /// <summary>
    /// Reloads slot data, then rebuilds the list, in that order, because the cards read
    /// ItemDataList.
    /// </summary>
    public void RefreshSlotNum()
    {
        InitPitData();
        RefreshScrollView();
    }

    /// <summary>
    /// Applies a resource amount to one of the three digit rows (resID 1, 2 or 3) and to its stored
    /// state. Values below 1 or below the current limit's min are ignored, so nothing on screen or
    /// in memory changes; values above max are clamped to max.
    /// </summary>
    public void ShowResourceNum(int costNum, int resID)
    {
        //获取金币资源数量
        int haveRes = UserManager.Instance.GetResouceAmount(System.Convert.ToUInt32(resID));
        // The stock is read before this check, but an amount under 1 returns without touching the
        // display.
        if (costNum < 1) return;

        // A struct copy of the chosen limit, so changes here never touch the fields.
        ResourceNumLimit curResLimit;
        //计算最大值
        if (isDockBuild)
        {
            curResLimit = shipResLimit;
        }
        else
        {
            curResLimit = accessResLimit;
        }
        // An amount under the limit's min leaves the display and resNumDic untouched, so the
        // previous value stays in effect.
        if (costNum >= curResLimit.min)
        {
            // Example: if max is 500, a request for 730 is shown and stored as 500.
            if (costNum > curResLimit.max)
            {
                costNum = curResLimit.max;
            }

            Color32 tempColor;
            // The digits turn red when the chosen amount exceeds what the player owns; this only
            // colours them and does not block the build.
            if (costNum <= haveRes)
            {
                // Digits use one colour while the amount is within stock and another when it is
                // above.
                tempColor = new Color32(255, 250, 245, 255);
            }
            else
            {
                tempColor = new Color32(210, 45, 10, 255);
            }
            // Defaults to row 0, so a resID outside 1..3 still recolours the gold row without
            // changing any amount.
            int i = 0;
            if (resID == 1)
            {
                //金币
                curGlodConsume = costNum;
                i = 0;
                SetResourceTextNum(costMaterial[0], costNum);
            }
            else if (resID == 2)
            {
                //油料
                curfuelConsume = costNum;
                i = 1;
                SetResourceTextNum(costMaterial[1], costNum);
            }
            else if (resID == 3)
            {
                //材质
                curmaterialConsume = costNum;
                i = 2;
                SetResourceTextNum(costMaterial[2], costNum);
            }

            TextTweenColor(costMaterial[i].HundredsDigit, tempColor);
            TextTweenColor(costMaterial[i].TensDigit, tempColor);
            TextTweenColor(costMaterial[i].UnitsDigit, tempColor);
            // All three ResNum entries are rewritten from the current fields, not just the one for
            // resID, so resNumDic always mirrors curGlodConsume, curfuelConsume and
            // curmaterialConsume after an accepted change.
            UpdateResNum(resNumDic[0], curGlodConsume);
            UpdateResNum(resNumDic[1], curfuelConsume);
            UpdateResNum(resNumDic[2], curmaterialConsume);
        }
    }

    /// <summary>
    /// 控制竖线上的数字 传入configNumInfo中该控制的text
    /// </summary>
    /// <param name="info"></param>
    /// <param name="curNum"></param>
    public void SetResourceTextNum(ConsumerInfo info, int curNum)
    {
        // Splits curNum into three display digits. Example: 275 gives 2, 7 and 5.
        int hundredsDigit = curNum / 100;
        int tensDigits = (curNum - (hundredsDigit * 100)) / 10;
        int unitsDigit = (curNum - (hundredsDigit * 100) - (tensDigits * 10));
        TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(78256);
        TranslationConfig config1 = DataCenter.Instance.GetConfigData<TranslationConfig>(78257);
        TranslationConfig config2 = DataCenter.Instance.GetConfigData<TranslationConfig>(78258);
        // Each digit is written only if its own config exists, so a missing config leaves that
        // digit's previous text.
        if (config != null)
        {
            config.SetText(info.HundredsDigit, hundredsDigit.ToString());
        }

        if (config1 != null)
        {
            config1.SetText(info.TensDigit, tensDigits.ToString());
        }

        if (config2 != null)
        {
            config2.SetText(info.UnitsDigit, unitsDigit.ToString());
        }

    }

    #region 建造反馈
    /// <summary>
    /// ShowBuildUI runs again to return to the list (or reopen the dock panel) with fresh data,
    /// then the analytics event is logged.
    /// </summary>
    public void OnBuildConsumeAckSucceed()
    {
        curShipBuildUIState = 1;
        uiNodeDic["BuildInfo"].SetActive(false);
        ShowBuildUI();
        AnalyseManager.OnEvent("AccessoryBuild");
    }

    /// <summary>
    /// A failed ack only releases the state. The panel and amounts stay as they were for another
    /// try.
    /// </summary>
    public void OnBuildConsumeAckFailed()
    {
        curShipBuildUIState = 1;
    }

    /// <summary>
    /// tid is passed to RecruitShipUI as an int, then the dock count and the slot list are
    /// refreshed.
    /// </summary>
    public void OnBuildAccetAckSucceed(uint tid)
    {
        curShipBuildUIState = 1;
        UIBase<RecruitShipUI>.Instance.OpenUI((int)tid, false, 2, true);
        UIBase<DockUI>.Instance.RefreshCreateNum();
        InitPitData();
        RefreshScrollView();
    }

    public void OnBuildAccetAckFailed()
    {
        curShipBuildUIState = 1;
    }

    /// <summary>
    /// On success, the finished item is requested right away and the slot timer is stopped.
    /// curDataIndex must still point to the slot that was sped up.
    /// </summary>
    public void OnBuildClearcdAckSucceed(ulong InsId)
    {
        // Sends the collect request, stops the countdown of the slot at curDataIndex, then updates
        // the header counts.
        controller.SendAccessoriesRecieveReq(InsId);
        controller.StopCorotine(ItemDataList[curDataIndex]);
        SetMaterailNum();
    }

    public void OnBuildClearcdAckFailed()
    {
        curShipBuildUIState = 1;
    }
    #endregion

    public void OpenBuildRecordCallBack(int gold, int oil, int steel)
    {
        // The fields and resNumDic are written before ShowResourceNum, so an amount under 1 or
        // under min stays in them while the digits on screen keep the old value. An amount above
        // max is lowered back to max there.
        curGlodConsume = gold;
        curfuelConsume = oil;
        curmaterialConsume = steel;

        UpdateResNum(resNumDic[0], curGlodConsume);
        UpdateResNum(resNumDic[1], curfuelConsume);
        UpdateResNum(resNumDic[2], curmaterialConsume);

        ShowResourceNum(curGlodConsume, 1);
        ShowResourceNum(curfuelConsume, 2);
        ShowResourceNum(curmaterialConsume, 3);
    }

    /// <summary>
    /// Keeps the digit fields consistent with total. Example: 347 gives hundreds 3, tens 4, units
    /// 7. Totals of 1000 or more would put a two-digit value in hundredNum.
    /// </summary>
    private void UpdateResNum(ResNum resNum, int total)
    {
        // The digits are derived by integer division and remainder. Example: 58 gives hundreds 0,
        // tens 5, units 8.
        resNum.num = total;
        resNum.hundredNum = total / 100;
        resNum.decadeNum = (total % 100) / 10;
        resNum.unitNum = (total % 10);
    }

    #region god item
    /// <summary>
    /// Caches the card references once per realIndex. A key is added only when realIndex is past
    /// the current count, which assumes realIndex values arrive in increasing order from 1.
    /// </summary>
    public void CacheItemComponent(GameObject objItem, int realIndex, int dataIndex)
    {
        //是否已经缓存过此索引对应的对象,下面的脚本可用于判断点击的对象
        if (realIndex > buildItemList.Count)
        {
            BuildItemComponent data = new BuildItemComponent();
            data.dataIndex = dataIndex;
            data.butGroup1 = GetUIObject(objItem.transform, "Bigkapai_group1/But_group1").gameObject;
            data.butGroup2 = GetUIObject(objItem.transform, "Bigkapai_group1/But_group2").gameObject;
            data.content1 = GetUIObject(objItem.transform, "Bigkapai_group1/xianshi_group1").gameObject;
            data.content2 = GetUIObject(objItem.transform, "Bigkapai_group1/xianshi_group2").gameObject;
            data.unlock = GetUIObject(objItem.transform, "Bigkapai_group1/all_shadow").gameObject;

            // The start and doing buttons are looked up under their groups, and the text and icon
            // widgets under those buttons.
            data.startBtn = GetUIObject(data.butGroup1.transform, "button_new").gameObject;
            data.imgLock = GetUIObject(data.butGroup1.transform, "lockicon02_linshi").gameObject;
            data.doingBtn = GetUIObject(data.butGroup2.transform, "button_doing").gameObject;
            data.speedIconImage = GetUIObject(data.butGroup2.transform, "button_doing/Image/resource_di/resource_icon").GetComponent<Image>();
            data.speedResNumText = GetUIObject(data.butGroup2.transform, "button_doing/Image/resource_di/Text_numb").GetComponent<Text>();

            data.startLable = GetUIObject(data.startBtn.transform, "Image/Text").GetComponent<Text>();
            data.timeDown = GetUIObject(data.content2.transform, "kp_view_9/Text").GetComponent<Text>();

            data.TopParent = GetUIObject(objItem.transform, "Bigkapai_group1/slot_diban").gameObject;
            data.top1 = GetUIObject(data.TopParent.transform, "Text_SLOT").GetComponent<Text>();
            data.top2 = GetUIObject(data.TopParent.transform, "numb_kuang").GetComponent<Image>();
            data.num1 = GetUIObject(data.TopParent.transform, "Image_numbb/numbb1").GetComponent<Image>();
            data.num2 = GetUIObject(data.TopParent.transform, "Image_numbb/numbb2").GetComponent<Image>();
            data.slot = GetUIObject(data.TopParent.transform, "Image_SLOT").GetComponent<Image>();
            data.topNum = GetUIObject(data.TopParent.transform, "Text_numb").GetComponent<Text>();

            data.showContent = GetUIObject(data.content1.transform, "Text").GetComponent<Text>();
            data.showLockContent = GetUIObject(data.unlock.transform, "Text").GetComponent<Text>();
            data.BuildBG = GetUIObject(objItem.transform, "Bigkapai_group1/BuildBG").gameObject;
            data.skeleObj = GetUIObject(objItem.transform, "Bigkapai_group1/anim_group").gameObject;
            data.skeleAnimation = GetUIObject(data.skeleObj.transform, "build_SkeletonRenderer").GetComponent<Spine.Unity.SkeletonGraphic>();
            // ani and canvasGroup both point at Bigkapai_group1, the card root. Its click handler
            // is reassigned by BuildCellInfo and SetCountDown.
            data.ani = GetUIObject(objItem.transform, "Bigkapai_group1");
            data.canvasGroup = GetUIObject(objItem.transform, "Bigkapai_group1").GetComponent<CanvasGroup>();
            buildItemList.Add(realIndex, data);
        }
    }

    /// <summary>
    /// Returns null and logs when the index was never cached, and callers then dereference the
    /// result.
    /// </summary>
    public BuildItemComponent GetItemComponent(int nRealIndex)
    {
        BuildItemComponent result = null;
        if (!buildItemList.TryGetValue(nRealIndex, out result))
        {
            UDebug.LogError("GetBuildItemComponent failed ,key: " + nRealIndex);
        }
        return result;
    }

    #endregion
}   
