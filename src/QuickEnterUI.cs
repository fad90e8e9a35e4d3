/*
 * Shows a camp panel that summarizes three activities from UserManager data: harvesting the
 * resource buildings, the production queue of the building of type 15000, and one slot per
 * expedition task. OnLoad finds the child objects and wires the click handlers. It then runs
 * GetData and the three Fresh methods, which all read the caches GetData fills. OnVisible and the
 * public IsShowTips fetch the data again, recompute the three tip flags and redraw the expedition
 * slots. About once a second OnUpdate advances the production and expedition countdowns. Clicks
 * send harvest or cancel requests, and PlayerGetSecEff plays the harvest effect next to the icon
 * last clicked in SendRes.
 */
using Game.UI;
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Game.Event;
using Game.Config;
using NetProto;

public class QuickEnterUI : UIBase<QuickEnterUI>
{
    QuickEnterController controller;
    //三种资源
    GameObject Res1;
    GameObject Res2;
    GameObject Res3;


    //关闭按钮
    GameObject closeBtn;
    /// <summary>
    /// Countdown texts of the filled expedition slots, kept index-aligned with ExpedList.
    /// </summary>
    private List<Text> CommTextList = new List<Text>();
    //飞机数量
    Text AirNum;
    Transform AirParent;
    Transform ExpeditionParent;

    /// <summary>
    /// Time text of the first production row only; the once-a-second countdown writes just this
    /// one.
    /// </summary>
    Text DjsTime;
    /// <summary>
    /// One request message is reused for every cancel; SureCall overwrites all three of its fields
    /// before each send.
    /// </summary>
    private Proto.cancel_expedition_task cancelWarZoneTaskInfo = new Proto.cancel_expedition_task();
    Image Bg;
    /// <summary>
    /// 背景图
    /// </summary>
    public Texture2D _bgImg;
    #region cache
    /// <summary>
    /// 收集资源的房屋的缓存
    /// </summary>
    Dictionary<int, BuildingProfile> ResBuildList = new Dictionary<int, BuildingProfile>(); 
    /// <summary>
    /// Expedition tasks in slot order: entry i belongs to expedition slot i and to CommTextList[i].
    /// UpdateCommissonTime removes entries as they expire.
    /// </summary>
    List<WarZoneTaskDate> ExpedList = new List<WarZoneTaskDate>();
    /// <summary>
    /// Maps each filled expedition slot root to its task, so the cancel button, which only knows
    /// its own object, can find the task to cancel.
    /// </summary>
    private Dictionary<GameObject, WarZoneTaskDate> mTaskDate = new Dictionary<GameObject, WarZoneTaskDate>();
    
    /// <summary>
    /// Maps each shown resource icon to the building whose output it represents; SendRes and
    /// PlayerGetSecEff look buildings up in both directions through it.
    /// </summary>
    Dictionary<GameObject, BuildingProfile> ResData = new Dictionary<GameObject, BuildingProfile>();
   
    /// <summary>
    /// Set by SendRes and read later by PlayerGetSecEff to place the reward bubble, so it stays
    /// null until the first harvest click.
    /// </summary>
    GameObject selectRes;//选择哪个建筑
    #endregion
    #region tips
    /// <summary>
    /// Tip markers for the resource, production and expedition sections, toggled only by SetTipsUI.
    /// </summary>
    GameObject topTips;
    GameObject midTips;
    GameObject downTips;
    #endregion
    /// <summary>
    /// 保存下载指挥官信息的对象
    /// </summary>
    GameObject keyObj;
    #region 接口方法
    public override string ComponentName
    {
        get { return "QuickEnterUI"; }
    }

    public override EnumUIType ComponentType
    {
        get { return EnumUIType.Camp; }
    }

    protected override string ComponentPath
    {
        get { return "QuickEnterUI"; }
    }

    public override void SetController(Controller c)
    {
        // The "as" cast leaves the field null if a different controller type is passed.
        controller = c as QuickEnterController;
    }

    /// <summary>
    /// The order matters: GetCompent fills the fields that both the click registration and InitUI
    /// dereference.
    /// </summary>
    protected override void OnLoad()
    {
        GetCompent();
        RegisteredClick();
        InitUI();
    }
    #endregion
    /// <summary>
    /// Looks up fixed child paths under the panel, so the paths must match the panel's hierarchy
    /// exactly.
    /// </summary>
    void GetCompent()
    {
        //三种资源
        Res1 = GetUIObject("left/top/res/1");
        Res2 = GetUIObject("left/top/res/2");
        Res3 = GetUIObject("left/top/res/3");

        //飞机数量
        AirNum = GetUIObject("left/mid/airnum/CurAir").GetComponent<Text>();
       
        //制造飞机的父物體
        AirParent = GetUIObject("left/mid/res").transform;
       
        //探险队父物體   
        ExpeditionParent = GetUIObject("left/buttom/Scroll View/Viewport/Content").transform;

        //制造飞机的剩余时间
        DjsTime = AirParent.GetChild(0).Find("Time").GetComponent<Text>();
        
        // 关闭按钮
        closeBtn = GetUIObject("bg1");
       
        // The close target is the full-panel background, so its Image is also kept as Bg.
        Bg = closeBtn.GetComponent<Image>();

        topTips=GetUIObject("left/top/tishi");
        midTips = GetUIObject("left/mid/tishi");
        downTips = GetUIObject("left/buttom/tishi");
    }
    /// <summary>
    /// 面板打开
    /// </summary>
    protected override void OnVisible()
    {
        base.OnVisible();
        // The dormitory root and its camera are switched back on whenever this panel becomes
        // visible, but only if they exist.
        if (DormitoryController.DormitoryRoot != null)
        {
            DormitoryController.DormitoryRoot.SetActive(true);
            if (DormitoryController.CameraChar != null)
            {
                DormitoryController.CameraChar.enabled = true;
            }
           
        }
        // Refreshes the data and the tip markers on every show, not only at load.
        IsShowTips();
    }
    /// <summary>
    /// 注册Ui点击事件
    /// </summary>
    void RegisteredClick()
    {
        PointerEventTrigger.Get(Res1).onClick = SendRes;
        PointerEventTrigger.Get(Res2).onClick = SendRes;
        PointerEventTrigger.Get(Res3).onClick = SendRes;
        
        //飞机父物体下的飞机点击事件的初始化
        for (int i = 0; i < AirParent.childCount; i++)
        {
            // Every production row's background opens the production panel, including rows that
            // FreshAirUI later hides.
            PointerEventTrigger.Get(AirParent.GetChild(i).Find("bg1").gameObject).onClick = gotoMakePanelUI;
        }
        //委派任务父物体下的委派任务点击事件的初始化
        for (int i = 0; i < ExpeditionParent.childCount; i++)
        {
            // Each slot has two states: the back button lives under entrust and the go button
            // under notentrust. Both are wired once for every slot, whether or not it has a task.
            PointerEventTrigger.Get(ExpeditionParent.GetChild(i).Find("entrust/backBtn").gameObject).onClick = cancleCommisson;
            PointerEventTrigger.Get(ExpeditionParent.GetChild(i).Find("notentrust/gobtn").gameObject).onClick = gotoCommissionUI;
        }
        //关闭按钮的注册
        PointerEventTrigger.Get(closeBtn).onClick = CloseUI;
       
    }

    /// <summary>
    /// 获取数据
    /// </summary>
    void GetData()
    {
        // Cleared first, so buildings that no longer qualify drop out of the cache.
        ResBuildList.Clear();
        List<BuildingProfile> ConstructionList = UserManager.Instance.GetConstructionList();
        for (int i = 0; i < ConstructionList.Count; i++)
        {
            for (int j = 0; j < ConstructionList[i].Characteristic.Count; j++)
            {
                // Substring match: any characteristic containing "res" marks the building. A
                // building with several matching entries is simply stored again under the same
                // key.
                if (ConstructionList[i].Characteristic[j].Contains("res"))
                {
                    // Keyed by the output item id, so if two buildings produce the same item, the
                    // later one in the list replaces the earlier.
                    ResBuildList[ConstructionList[i].ResourceOutput.ItemId] = ConstructionList[i];
                }
            }
        }
        // Null when the user has no building of this type; the production methods return early in
        // that case.
        AirBuild = UserManager.Instance.GetBuildingByType(15000);
        ExpedList = UserManager.Instance.GetAllExpedList();
    }
    BuildingProfile AirBuild;
    /// <summary>
    /// 初始化UI
    /// </summary>
    void InitUI()
    {
        GetData();
        FreshResUI();
        FreshAirUI();
        FreshExpeditionUI();
    }
    /// <summary>
    /// 初始化收集资源场界面
    /// </summary>
     void FreshResUI()
    {
        //三种类型
        Dictionary<int, GameObject> ResObj = new Dictionary<int, GameObject>();
        // Icons are keyed 1 to 3 by output item id; resource buildings with any other id get no
        // icon and no ResData entry.
        ResObj[1] = Res1;
        ResObj[2] = Res2;
        ResObj[3] = Res3;
        ResData.Clear();
        foreach (var item in ResBuildList)
        {
            // An icon is shown only while its building has something stored; StoredResource 0
            // hides it.
            if (item.Value.StoredResource>0)
            {
                if (ResObj.ContainsKey(item.Key))
                {
                    ResObj[item.Key].SetActive(true);
                }
            }else
            {
                if (ResObj.ContainsKey(item.Key))
                {
                    ResObj[item.Key].SetActive(false);
                }
            }
            if (ResObj.ContainsKey(item.Key))
            {
                // Mapped even when hidden, so a later click or effect can still find the building.
                ResData[ResObj[item.Key]] = item.Value;
            }
           
        }
    }
    /// <summary>
    /// 初始化制造飞机界面
    /// </summary>
    void FreshAirUI()
    {
        //游戏表里拿到总的飞机数
        int maxAirNum = (int)DataCenter.Instance.GetConfigData<ConstConfig>("Planenum").value;
        // Without the production building, the rows keep whatever state they had.
        if (AirBuild == null)
            return;
        //游戏表里拿到飞机建造厂的配表
        ConstructionConfig AirConfig = DataCenter.Instance.GetConfigData<ConstructionConfig>(AirBuild.ConfigId);
        //当前持有的子弹数
        int CurrentCount = UserManager.Instance.GetResouceAmount((uint)18);
        //限制子弹数量
        int stroe = AirConfig.storeLimit;
        //飞机制造厂的信息
        TranslationConfig tc = DataCenter.Instance.GetConfigData<TranslationConfig>(13071098);
        // Writes the current amount and the store limit into the counter text through a
        // translation template.
        if (tc != null)
            tc.SetText(AirNum, CurrentCount, stroe);

        //子弹的位置数
        int index = (int)AirConfig.harvestLimit / maxAirNum;
        //将飞机制造厂最多的排数显示出来
        for (int i = 0; i < AirParent.childCount; i++)
        {
            // Integer division above sets how many rows are shown. For example, harvestLimit 150
            // with Planenum 50 gives 3, so rows 0 to 2 are active and the rest hidden; any
            // remainder is dropped.
            if (i<index)
            {
                AirParent.GetChild(i).gameObject.SetActive(true);
            }else
            {
                AirParent.GetChild(i).gameObject.SetActive(false);
            }
            
        }
        //将飞机制造厂容量多少的排数制造飞机的信息显示出来（子弹制造厂下所有东西的激活状态）
        Proto.construction_info AirInfo = AirBuild.Getconstruction_info();
        TranslationConfig tc1 = DataCenter.Instance.GetConfigData<TranslationConfig>(13071096);
        TranslationConfig tc2 = DataCenter.Instance.GetConfigData<TranslationConfig>(13071097);
        for (int i = 0; i < AirParent.childCount; i++)
        {
            Transform air = AirParent.GetChild(i).Find("air");
            //当飞机的数量大于等于0
            if (i == 0 && AirInfo.bulletendtimes != null && AirInfo.bulletendtimes.Length != 0)
            {
                
               
                    // Row 0 shows the running job: its count, its progress bar and the time left
                    // to the first end time. The plain icon is hidden.
                    AirParent.GetChild(i).Find("Num").gameObject.SetActive(true);
                AirParent.GetChild(i).Find("airmakeing").gameObject.SetActive(true);
                air.gameObject.SetActive(false);
                if (tc1 != null)
                {
                    tc1.SetText(AirParent.GetChild(i).Find("Num").GetComponent<Text>(), AirInfo.bulletlist[i]);
                }
                AirParent.GetChild(i).Find("slider").gameObject.SetActive(true);
                // Remaining time is formatted from the current server timestamp to the first job's
                // end time.
                string time = CommonFunction.GetSYTime((int)TimeManager.Instance.GetCurServerTimeStamp(), (int)AirInfo.bulletendtimes[0], false, 0);
                if (tc2 != null)
                {
                    tc2.SetText(AirParent.GetChild(i).Find("Time").GetComponent<Text>(), time);
                }
                
                AirParent.GetChild(i).Find("Time").gameObject.SetActive(true);
                // The fill is remaining seconds over total job time. For example, 60 s left with
                // Productivity 10 and a count of 12 gives 60 / 120 = 0.5.
                AirParent.GetChild(i).Find("slider").GetComponent<Image>().fillAmount =(float)((int)AirInfo.bulletendtimes[i] - (int)TimeManager.Instance.GetCurServerTimeStamp()) / (AirConfig.Productivity * AirInfo.bulletlist[i]);
            }
            //飞机不大于0使用以下方式显示
            else
            {
                // This branch is also reached when bulletendtimes is null, so it is checked before
                // its Length is read.
                if (AirInfo.bulletendtimes != null && i<AirInfo.bulletendtimes.Length)
                {
                    // Queued jobs after the first show only an icon and an hourglass. With three
                    // end times, rows 1 and 2 get them; row 0 also lands here when the queue is
                    // empty and is then cleared.
                    air.gameObject.SetActive(true);
                    air.GetComponent<Image>().sprite = Summoner.AssetManager.FetchSpriteSync("mainSlideUI", "plane2");
                    AirParent.GetChild(i).Find("sandyClock").gameObject.SetActive(true);
                }else
                {
                    air.gameObject.SetActive(false);
                    AirParent.GetChild(i).Find("sandyClock").gameObject.SetActive(false);
                }
              
                // The progress widgets are used only by row 0 while a job runs, so they are hidden
                // in every other case.
                AirParent.GetChild(i).Find("Num").gameObject.SetActive(false);
                AirParent.GetChild(i).Find("slider").gameObject.SetActive(false);
                AirParent.GetChild(i).Find("Time").gameObject.SetActive(false);
                AirParent.GetChild(i).Find("airmakeing").gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// 初始化委派界面
    /// </summary>
    void FreshExpeditionUI()
    {
        //委派任务对于的表里的编号
        TranslationConfig tc = DataCenter.Instance.GetConfigData<TranslationConfig>(13070000);
        // Both caches are rebuilt from ExpedList. mTaskDate.Add would throw on a slot key left
        // over from a previous fill.
        CommTextList.Clear();
        mTaskDate.Clear();
        //初始化委派任务界面的数据
        for (int i = 0; i < ExpeditionParent.childCount; i++)
        {
            // Slot i takes task i; tasks beyond the number of slots get no slot and no countdown
            // text.
            if (i<ExpedList.Count)
            {
                //任务界面
                GameObject key = ExpeditionParent.GetChild(i).gameObject;
                
                mTaskDate.Add(key, ExpedList[i]);
                CommTextList.Add(ExpeditionParent.GetChild(i).Find("entrust/time").GetComponent<Text>());
            }
       }
        for (int i = 0; i < ExpeditionParent.childCount; i++)
        {
            if (i < ExpedList.Count)
            {
                ExpeditionParent.GetChild(i).Find("entrust").gameObject.SetActive(true);
                ExpeditionParent.GetChild(i).Find("notentrust").gameObject.SetActive(false);
                Text IdText = ExpeditionParent.GetChild(i).Find("entrust/Text").GetComponent<Text>();
                // The task's Name is itself a translation id, whose text is inserted into the
                // slot's template.
                if (IdText && tc != null)
                {
                    TranslationConfig tc1 = DataCenter.Instance.GetConfigData<TranslationConfig>(ExpedList[i].Name);
                    tc.SetText(IdText, tc1.text);
                }
            }else
            {
                // Slots without a task show the go button instead.
                ExpeditionParent.GetChild(i).Find("entrust").gameObject.SetActive(false);
                ExpeditionParent.GetChild(i).Find("notentrust").gameObject.SetActive(true);
            }
           
        }
    }
    /// <summary>
    /// 判断是否需要显示提示
    /// </summary>
    /// <returns>The is show tips.</returns>
    public bool IsShowTips()
    {
        GetData();
        // GetData replaces ExpedList, so the expedition slots and their texts are rebuilt from it.
        if (isLoaded)
        {
            FreshExpeditionUI();
        }
        // Each check reads live UserManager data itself rather than the panel caches.
        bool getRes = isGetRes();
        bool isAir=IsFreePlane();
        bool dlFree = isFree();
        SetTipsUI(getRes, isAir, dlFree);
        // Equivalent to getRes || isAir || dlFree: any one true flag asks for a tip.
        return (getRes || isAir) ? true : dlFree;
    }
    /// <summary>
    /// 提示Ui用于主界面
    /// </summary>
    /// <param name="top">If set to <c>true</c> top.</param>
    /// <param name="mid">If set to <c>true</c> mid.</param>
    /// <param name="down">If set to <c>true</c> down.</param>
    void SetTipsUI(bool top,bool mid,bool down)
    {
        // Before load or while hidden, the markers are left untouched, but IsShowTips still
        // returns the combined flag.
        if (!isLoaded || !IsVisible)
        {
            return;
        }
        if (topTips==null|| midTips == null || downTips == null)
        {
            return;
        }
        topTips.SetActive(top);
        midTips.SetActive(mid);
        downTips.SetActive(down);
       
    }
    /// <summary>
    /// True only when the amount of resource 18 is below 50 and the building of type 15000 has
    /// nothing queued. With no such building it is false. The building is fetched fresh rather than
    /// taken from AirBuild.
    /// </summary>
    bool IsFreePlane()
    {
        //子弹数量是否为不满
        int ZiDan = UserManager.Instance.GetResouceAmount((uint)18);
        BuildingProfile b = UserManager.Instance.GetBuildingByType(15000);
        if (b == null)
            return false;
        Proto.construction_info aa = b.Getconstruction_info();
        //判断能不能制造飞机
        bool a = (ZiDan < 50&&(aa.bulletendtimes == null||aa.bulletendtimes.Length==0));
        return a;
    }
    /// <summary>
    /// Any formation on expedition makes the result false at once. Otherwise, formations under
    /// repair are skipped and the rest counted. Three formations with one repairing count 2 and
    /// give true; one usable formation or an empty list gives false.
    /// </summary>
    bool isFree()
    {
        List<FormationProfile> FormationList = UserManager.Instance.GetFormationList();
        int count = 0;
        for (int i = 0; i < FormationList.Count; i++)
        {
            if (FormationList[i].Expedition == true)
            {
                return false;
            }
            else
            {
                if (FormationList[i].isRepair())
                {
                    continue;
                }
                count++;
            }
        }
        if (count < 2)
        {
            return false;
        }
        return true;
    }
    bool isGetRes()
    {

        // A local map shadows the field, so this check leaves the panel's cache untouched while
        // using the same selection rule as GetData.
        Dictionary<int, BuildingProfile> ResBuildList = new Dictionary<int, BuildingProfile>();
        ResBuildList.Clear();
        List<BuildingProfile> ConstructionList = UserManager.Instance.GetConstructionList();
        for (int i = 0; i < ConstructionList.Count; i++)
        {
            for (int j = 0; j < ConstructionList[i].Characteristic.Count; j++)
            {
                if (ConstructionList[i].Characteristic[j].Contains("res"))
                {
                    ResBuildList[ConstructionList[i].ResourceOutput.ItemId] = ConstructionList[i];
                }
            }
        }
        foreach (var item in ResBuildList)
        {
            // True as soon as any resource building's store has reached its harvest limit, for
            // example stored 500 with limit 500.
            if (item.Value.StoredResource>= item.Value.HarvestLimit)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 每帧调用方法
    /// </summary>
    float time = 0;
    /// <summary>
    /// Queue length seen on the last tick; a change makes UpdateTimeAndSlider redraw the production
    /// rows. It starts at 0, so the first non-empty queue triggers a redraw.
    /// </summary>
    int length;
    protected override void OnUpdate()
    {
        base.OnUpdate();
        time += Time.deltaTime;
        // Runs the countdowns roughly once a second. The accumulator is reset to 0 rather than
        // reduced by 1, so the leftover fraction is dropped and each tick lasts slightly over a
        // second.
        if (time>1)
        {
            if (DjsTime != null)
            {
                UpdateTimeAndSlider(DjsTime);
            }
            
            UpdateCommissonTime(CommTextList);
            time = 0;
        }
    }
    /// <summary>
    /// 制造飞机隐藏状态
    /// </summary>
    /// <param name="text">Text.</param>
    void UpdateTimeAndSlider(Text text)
    {
        if (AirBuild == null)
            return;
        Proto.construction_info AirInfo = AirBuild.Getconstruction_info();
        int curLength = AirInfo.bulletendtimes == null ? 0 : AirInfo.bulletendtimes.Length;
        // Rows are rebuilt only when the queue length changes, that is, when a job is added or
        // finishes, not on every tick.
        if (curLength!=length)
        {
            // The building is fetched again so FreshAirUI and later clicks use current data.
            AirBuild = UserManager.Instance.GetBuildingByType(15000);
            FreshAirUI();
            length = curLength;
        }
        if (AirInfo.bulletendtimes != null && AirInfo.bulletendtimes.Length != 0)
        {
            // Once the end time has passed, the text keeps its last value until the queue shrinks.
            if ((int)AirInfo.bulletendtimes[0] - (int)TimeManager.Instance.GetCurServerTimeStamp() > 0)
                text.text = CommonFunction.GetSYTime((int)TimeManager.Instance.GetCurServerTimeStamp(), (int)AirInfo.bulletendtimes[0], false, 0);
        }
        else
        {
            // Hides only while the time text is still active, so the hiding runs once.
            if (text.gameObject.activeSelf)
            {
                HideAirPanel(text);
            }
        }
    }
    /// <summary>
    /// 隐藏制造飞机的显示
    /// </summary>
    /// <param name="text">Text.</param>
    void HideAirPanel(Text text)
    {
        // The text's parent is the row, so this clears row 0's widgets.
        Transform tran = text.transform.parent;
        tran.Find("Time").gameObject.SetActive(false);
        tran.Find("slider").gameObject.SetActive(false);
        tran.Find("airmakeing").gameObject.SetActive(false);
        tran.Find("Num").gameObject.SetActive(false);
        tran.Find("air").gameObject.SetActive(false);
    }
    private void UpdateCommissonTime(List<Text> allComm)
    {
        // Task times count seconds from the epoch built here and are compared with ServerTime.
        System.DateTime defaultTime = new System.DateTime(1970, 1, 1);

        System.TimeSpan temp;
        TranslationConfig tc = DataCenter.Instance.GetConfigData<TranslationConfig>(13071095);
        // An expired entry is removed together with its text slot, so allComm stays paired with
        // ExpedList, and the index steps back so the shifted entry is checked in the same tick.
        for (int i = 0; i < ExpedList.Count; i++)
        {
            // Negative once the task has ended, for example -1 s one second past its end.
            temp = defaultTime.AddSeconds(ExpedList[i].Time) - TimeManager.Instance.ServerTime;

            if (temp.TotalSeconds >= 0)
            {
                if (tc != null)
                {
                    tc.SetText(allComm[i], CommonFunction.GetDifferentTimeString(ExpedList[i]));
                }
            }
            else
            {
                ExpedList.Remove(ExpedList[i]);
                // The text sits at entrust/time, so its parent's parent is the slot root, which is
                // switched back to the empty state.
                Timecompted(allComm[i].transform.parent.parent);
                allComm.RemoveAt(i);
                i--;
            }
        }
    }
    /// <summary>
    /// 委派任务时间到UI消失方法位置
    /// </summary>
    /// <param name="tran">Tran.</param>
    void Timecompted(Transform tran)
    {
        // Switches a slot to the empty state; used both on expiry and after a cancel.
        tran.Find("entrust").gameObject.SetActive(false);
        tran.Find("notentrust").gameObject.SetActive(true);
    }
    /// <summary>
    /// GotoMakePanelUI方法
    /// </summary>
    /// <param name="data">Data.</param>
    void gotoMakePanelUI(UnityEngine.EventSystems.PointerEventData data)
    {
        // The production panel opens only in the callback, after the port scene has loaded behind
        // the loading scene.
        GameSceneManager.Instance.LoadSceneAsync("BuildingPortScene", true, OpenMakenPanel, "LoadingScene");
    }
    /// <summary>
    /// OpenMakenPanel方法
    /// </summary>
    void OpenMakenPanel()
    {
        // Passes the building cached by the last GetData or tick refresh.
        MakePlaneUI.Instance.ShowDescriptionInfo(AirBuild);
    }
    /// <summary>
    /// GotoCommissionUI方法
    /// </summary>
    /// <param name="data">Data.</param>
    void gotoCommissionUI(UnityEngine.EventSystems.PointerEventData data)
    {
        // Only raises an event; this panel does nothing more on the click.
        EventCenter.Instance.SendEvent(EnumEventType.GetUnlockWarZoneInfo);
       
    }
    /// <summary>
    /// 关闭委派方法
    /// </summary>
    /// <param name="data">Data.</param>
    void cancleCommisson(UnityEngine.EventSystems.PointerEventData data)
    {
        // The back button is at entrust/backBtn, so two parents up is the slot root used as the
        // mTaskDate key. It is kept in a field because the confirm callback takes no arguments.
        keyObj = data.selectedObject.transform.parent.parent.gameObject;
        TranslationConfig firsttc = DataCenter.Instance.GetConfigData<TranslationConfig>(67994);
        TranslationConfig thirdtc = DataCenter.Instance.GetConfigData<TranslationConfig>(73080);
        TranslationConfig lasttc = DataCenter.Instance.GetConfigData<TranslationConfig>(73079);
        // The confirm box appears only if all three texts are found; otherwise the click does
        // nothing.
        if (firsttc != null && thirdtc != null && lasttc != null)
            UIBase<ToolTipBoxUI>.Instance.Show(EnumContentTipsType.BigChara, EnumBtnTipsType.TwoBtn, firsttc.text, string.Empty,
            thirdtc.text, lasttc.text, null, SureCall);
    }
    private void SureCall()
    {
        WarZoneTaskDate temp = null;
        // A slot that was never filled has no entry, which leads to the error path.
        if (mTaskDate.ContainsKey(keyObj))
        {
            temp = mTaskDate[keyObj];
        }

        if (temp == null)
        {
            UDebug.LogError("temp date is null  key" + keyObj.name);
            return;
        }
        cancelWarZoneTaskInfo.warzone_id = (uint)temp.warZoneId;
        cancelWarZoneTaskInfo.pos = temp.PosId;
        cancelWarZoneTaskInfo.team_id = temp.TeamId;
        NetCore.Instance.Send(NetProto.Api.ENetMsgId.cancel_expedition_task_req, cancelWarZoneTaskInfo);
        // The slot is reset right after sending, without waiting for a reply.
        Timecompted(keyObj.transform);
    }
    /// <summary>
    /// 关闭按钮触发方法
    /// </summary>
    /// <param name="data">Data.</param>
    void CloseUI(UnityEngine.EventSystems.PointerEventData data)
    {
        // Closing is left to the UI manager's back navigation.
        UIManager.Instance.Backward();
    }
    /// <summary>
    /// 领取方法
    /// </summary>
    /// <param name="data">Data.</param>
    void SendRes(UnityEngine.EventSystems.PointerEventData data)
    {
        BuildingProfile pro = null;
        // Clicks are matched by the selected object, which must be one of the icons in ResData.
        if (ResData.ContainsKey(data.selectedObject))
        {
            pro = ResData[data.selectedObject];
            // Remembered so the reward bubble can be placed when PlayerGetSecEff runs.
            selectRes = data.selectedObject;
        }
        if (pro == null)
        {
            Debug.LogError("data is null");
            return;
        }

        int owned = UserManager.Instance.GetResouceAmount((uint)pro.ResourceOutput.ItemId);
        // Only the three listed item types get a limit from UserManager.
        int maxnum = 0;
        if (pro.ResourceOutput.ItemId == (int)EnumItemType.Money)
        {
            maxnum = UserManager.Instance.GetGoldNumLimit();
        } else if (pro.ResourceOutput.ItemId == (int)EnumItemType.Oil)
        {
            maxnum = UserManager.Instance.GetFuelNumLimit();
        } else if (pro.ResourceOutput.ItemId == (int)EnumItemType.Steel)
        {
            maxnum = UserManager.Instance.GetMaterialNumLimit();
        }
        // At or above the limit, a tip is shown and no request is sent; for example, 1000 owned
        // with a 1000 limit.
        if (owned >= maxnum)
        {
            TranslationConfig tc = DataCenter.Instance.GetConfigData<TranslationConfig>(50093);
            UIBase<ShowTipsUI>.Instance.ShowTips(tc.text);

            return;
        }
        Proto.construction_id_info p = new Proto.construction_id_info();
        p.id = ResData[data.selectedObject].InstanceId;
        NetCore.Instance.Send(NetProto.Api.ENetMsgId.construction_harvest_req, p);
        
    }
    /// <summary>
    /// 通过NET给我发来数据做一些特效处理
    /// </summary>
    /// <param name="building">Building.</param>
    /// <param name="reRchange">Re rchange.</param>
    public void PlayerGetSecEff(BuildingProfile building,Proto.res_change reRchange)
    {
        Transform tran =null;
        if (building.ResourceOutput.ItemId==(int)EnumItemType.Money)
        {
            tran = GetUIObject("left/top/res/FX_GetResource_jinbi").transform;
        }
        else if (building.ResourceOutput.ItemId==(int)EnumItemType.Oil)
        {
            tran = GetUIObject("left/top/res/FX_GetResource_ranyou").transform;
        } 
        else if(building.ResourceOutput.ItemId==(int)EnumItemType.Steel)
        {
            tran = GetUIObject("left/top/res/FX_GetResource_gangcai").transform;
        }
        // Turning the effect off and then on restarts it, even if it is still playing.
        tran.gameObject.SetActive(false);
        tran.gameObject.SetActive(true);
        string path = "BubbleResourceGet";
        // A pooled bubble is restarted, labelled with "+" and the gained quantity, and given the
        // item's icon.
        GameObject bubble = Summoner.AssetManager.LoadGameObjectPooledSync(path);
        DG.Tweening.DOTweenAnimation ctp = GetUIObject(bubble.transform, "root").GetComponent<DG.Tweening.DOTweenAnimation>();
        ctp.DORestart(false);
        Text text = GetUIObject(bubble.transform, "root/Text").GetComponent<Text>();
        TranslationConfig tc = DataCenter.Instance.GetConfigData<TranslationConfig>(11019105);
        tc.SetText(text, "+" + reRchange.quanity);
        Image image = GetUIObject(bubble.transform, "root/Image").GetComponent<Image>();//国家数备材燃油
        ItemConfig itc = DataCenter.Instance.GetConfigData<ItemConfig>((int)reRchange.tid);
        image.sprite = Summoner.AssetManager.FetchSpriteSync("material", itc.icon);

        // Placed beside the icon last clicked in SendRes, so this relies on selectRes having been
        // set.
        bubble.transform.SetParent(selectRes.transform.parent);
        bubble.transform.localScale = Vector3.one;
        bubble.transform.localPosition = selectRes.transform.localPosition;
        // Handed back to the pool after half a second.
        Singleton<Manager.CoroutineManager>.Instance.StartCoroutine(RecycleObject(0.5f, path, bubble));
        // Every icon mapped to the harvested building is hidden.
        foreach (var item in ResData)
        {
            if (item.Value==building)
            {
                item.Key.SetActive(false);
            }
        }
       
    }
    private IEnumerator RecycleObject(float delay, string name, GameObject obj)
    {
        yield return StaticCoroutine.WaitForSecond(delay);
        // The name is reset to the asset path before the object is handed back.
        obj.name = name;
        Summoner.AssetManager.DeleteAsset(obj);
    }
}
