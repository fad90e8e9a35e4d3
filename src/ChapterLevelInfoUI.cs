/*
 * Shows the detail panel for one level in a chapter: title, animated description, completion bar,
 * up to three task rows, a map of the level's points and lines, a grid of possible drops, and
 * buttons for a normal sortie or a timed auto-sortie. Callers must supply both controllers through
 * SetController and call OpenUI with the chapter and level ids before the panel becomes visible,
 * because OnVisible reads levelId and both controllers. OnVisible then rebuilds everything from
 * LevelConfig and local user data. Task progress arrives later through TaskInfo, and auto-sortie
 * results arrive through ZilvJiesuanSuccess and SetZilvResPop. Several coroutines run on the
 * shared CoroutineManager, and OnDisVisible stops the countdown and the popup coroutines.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Game;
using Game.Config;
using Game.Event;
using Game.UI;
using Summoner;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using NetProto;
using NetProto.Api;
using System.Text;
using NetProto.Proto;
using Newtonsoft.Json;
using Spine.Unity;
using Manager;


public class ChapterLevelInfoUI : UIBase<ChapterLevelInfoUI>
{
    private ChapterLevelInfoController controller;
    private BattleReadyNetController battleNetController;

    /// <summary>
    /// Each controller type goes into its own field, so this is called once per controller. Any
    /// other Controller subtype is ignored and leaves both fields unchanged.
    /// </summary>
    public override void SetController(Controller c)
    {
        if (c is ChapterLevelInfoController)
        {
            controller = c as ChapterLevelInfoController;
        }
        else if (c is BattleReadyNetController)
        {
            battleNetController = c as BattleReadyNetController;
        }
    }

    public override string ComponentName => "ChapterLevelInfoUI";
    protected override string ComponentPath => "ChapterLevelInfoUI";
    public override EnumUIType ComponentType => EnumUIType.Camp;

    private Transform mTransform;
    private GameObject infoTipObj;

    private LevelConfig levelConfig;
    private Text levelName;
    private Image mapImage;
    private GameObject pointObj;
    private GameObject pointListObj;
    private GameObject pointLineListObj;
    private GameObject lineLightObj;
    private Material lineMaterial;
    private Text levelDes;
    private Text finishText;
    private Text finishDes;
    private Image finishSliderImage;
    private Slider finishSlider;
    private Text strengthNum;
    private GameObject itemCont;
    private GameObject exTip;

    private int chapterId;
    private int levelId;
    private bool isActivity;

    private GameObject bag;
    private GameObject missionCompleteDig;
    private GameObject missionCompleteClose;
    private GameObject completeContent;
    private List<LevelRewardItem> completeRewardList;

    
  
    private List<LevelGoal> levelGoalList = new List<LevelGoal>();
    private List<PointItem> pointItemList = new List<PointItem>();
    private List<GameObject> pointLineList = new List<GameObject>();

    private List<LevelRewardItem> levelRewardItemList = new List<LevelRewardItem>();

    private TranslationConfig font_LevelName;
    private TranslationConfig font_PassTrans;
    private TranslationConfig font_FightValue;
    private TranslationConfig font_FinshedText;
    private TranslationConfig font_TaskNum;
    private TranslationConfig font_EXRestart;
    private TranslationConfig font_WeaponName;
    private TranslationConfig font_ShipName;
    private TranslationConfig font_EXGetName;
    private TranslationConfig font_PerNum;
    private TranslationConfig font_NumSlashNum;
    private RewardTrans rewardTrans;

    /// <summary>
    /// Runs once when the prefab loads. It caches translation configs and child lookups that
    /// OnVisible and the handlers use on every showing. The three task rows are built here from
    /// "Left/Goals/1" to "Left/Goals/3", so the panel can never show more than three task rows.
    /// </summary>
    protected override void OnLoad()
    {
        font_LevelName = DataCenter.Instance.GetConfigData<TranslationConfig>(11012281);
        font_PassTrans = DataCenter.Instance.GetConfigData<TranslationConfig>(11012274);
        font_FightValue = DataCenter.Instance.GetConfigData<TranslationConfig>(11012272);
        font_FinshedText = DataCenter.Instance.GetConfigData<TranslationConfig>(11012275);
        font_TaskNum = DataCenter.Instance.GetConfigData<TranslationConfig>(11012282);
        font_EXRestart = DataCenter.Instance.GetConfigData<TranslationConfig>(11012273);
        font_WeaponName = DataCenter.Instance.GetConfigData<TranslationConfig>(11012287);
        font_ShipName = DataCenter.Instance.GetConfigData<TranslationConfig>(11012290);
        font_EXGetName = DataCenter.Instance.GetConfigData<TranslationConfig>(11012288);
        font_PerNum = DataCenter.Instance.GetConfigData<TranslationConfig>(11013002);
        font_NumSlashNum = DataCenter.Instance.GetConfigData<TranslationConfig>(11013004);
        rewardTrans = new RewardTrans();
        rewardTrans.nameFont = DataCenter.Instance.GetConfigData<TranslationConfig>(11012279);
        rewardTrans.numFont = DataCenter.Instance.GetConfigData<TranslationConfig>(11012280);

        btn_go = GetUIObject("Btns/btn_go");
        btn_start_zl = GetUIObject("Btns/btn_start_zl");
        btn_stop_zl = GetUIObject("Btns/btn_stop_zl");
        text_time = GetUIObject("Btns/btn_stop_zl/btnZilv/time").GetComponent<Text>();

        levelName = GetUIObject("Left/Title/text").GetComponent<Text>();
        levelDes = GetUIObject("Left/Info/Scroll View/Viewport/txt").GetComponent<Text>();
        finishDes = GetUIObject("Left/Blood/wcd").GetComponent<Text>();
        finishText = GetUIObject("Left/Blood/txt").GetComponent<Text>();

        finishSliderImage = GetUIObject("Left/Blood/Slider/FillArea/Fill").GetComponent<Image>();
        mapImage = GetUIObject("Left/Map/map").GetComponent<Image>();


        finishSlider = GetUIObject("Left/Blood/Slider").GetComponent<Slider>();
        pointObj = GetUIObject("Point");
        pointListObj = GetUIObject("Left/Map/PointList");
        pointLineListObj = GetUIObject("Left/Map/PointLineList");
        lineLightObj = GetUIObject("Left/Map/line_light");
        exTip = GetUIObject("Left/tip");
        lineMaterial = GetUIObject("LineMaterial").GetComponent<Image>().material;

        // The list is initialised at its declaration, so this Clear only matters if the load runs
        // again on the same instance. It stops duplicate goal rows from piling up.
        if (levelGoalList != null)
            levelGoalList.Clear();

        for (int i = 0; i < 3; i++)
        {
            GameObject goalObj = GetUIObject("Left/Goals/" + (i + 1));
            Image tSign = GetUIObject(goalObj.transform, "img").GetComponent<Image>();
            Text tText = GetUIObject(goalObj.transform, "txt").GetComponent<Text>();
            Text tNum = GetUIObject(goalObj.transform, "num").GetComponent<Text>();
            LevelGoal levelGoal = new LevelGoal(tSign, tText, tNum);
            levelGoal.obj = goalObj;
            levelGoalList.Add(levelGoal);
        }

       

        itemCont = GetUIObject("Right/Items");
        infoTipObj = GetUIObject("InfoTip");

        strengthNum = GetUIObject("Right/Title01/Text").GetComponent<Text>();
        bag = GetUIObject("Left/Blood/bag");
        missionCompleteDig = GetUIObject("prizeBaoxiang");
        missionCompleteClose = GetUIObject("prizeBaoxiang/btnSure");
        completeContent = GetUIObject("prizeBaoxiang/crads");
        EventTriggerListener.Get(GetUIObject("Title/CloseBtn")).onClick = OnClickClose;
        EventTriggerListener.Get(GetUIObject("HelpBtn")).onClick = OnClickHelpBtn;
        EventTriggerListener.Get(btn_go).onClick = OnClickGo;
        EventTriggerListener.Get(btn_start_zl).onClick = OnClickStartZl;
        EventTriggerListener.Get(GetUIObject("Btns/btn_stop_zl/btn")).onClick = OnClickStopZl;

        // A value of -1 means no team has been chosen for an auto-sortie. OpenZilv overwrites it.
        teamid = -1;
    }
    /// <summary>
    /// Stops the countdown coroutine and the resource-popup coroutine so they don't keep touching
    /// this panel's objects while it is hidden. The settlement-effect coroutine jishiqi is stopped
    /// on the next OnVisible instead.
    /// </summary>
    protected override void OnDisVisible()
    {
        base.OnDisVisible();
        teamid = -1;
 
        if (jishiqiCoroutine2 != null)
        {
            Singleton< CoroutineManager>.Instance.StopCoroutine(jishiqiCoroutine2 );
        }
        if (jishiqiCoroutine3 != null)
        {
            Singleton<CoroutineManager>.Instance.StopCoroutine(jishiqiCoroutine3);
        }

    }


    protected override void OnVisible()
    {
        base.OnVisible();
        // Hooking this here means that once the battle controller finishes its ready step, GoEnter
        // runs for the level currently shown. This line assumes SetController has already supplied
        // a BattleReadyNetController.
        battleNetController.ReadyToResultAction = GoEnter;

        if (jishiqiCoroutine != null)
        {
            Singleton<CoroutineManager>.Instance.StopCoroutine(jishiqiCoroutine);
        }
        // The countdown starts on every showing. If no auto-sortie record exists for the level, it
        // only idles once per second.
        jishiqiCoroutine2 = Singleton<CoroutineManager>.Instance.StartCoroutine(jishiqi2());

        StringBuilder sb = new StringBuilder();
        levelConfig = Singleton<DataCenter>.Instance.GetConfigData<LevelConfig>(levelId);


        ShowEXRestartTip();
        InitExInfo();

        // levelRate is treated as a fraction from 0 to 1. For EX levels the bar shows what
        // remains: a rate of 0.25 gives a bar at 0.75 with text formatted from 75. Normal levels
        // show the rate directly.
        float levelRate = Singleton<UserManager>.Instance.GetLevelRate(levelId);
        if (controller.IsExLevel(levelId))
        {
            TranslationConfig t = DataCenter.Instance.GetConfigData<TranslationConfig>(36005);
            t.SetText(finishDes);
            font_FinshedText.SetText(finishText, string.Format(font_PerNum.text, (1 - levelRate) * 100f));
            finishSlider.value = 1 - levelRate;
            finishSliderImage.color = new Color32(227, 28, 64, 255);
        }
        else
        {
            TranslationConfig t = DataCenter.Instance.GetConfigData<TranslationConfig>(36004);
            t.SetText(finishDes);
            font_FinshedText.SetText(finishText, string.Format(font_PerNum.text, levelRate * 100f));
            finishSlider.value = levelRate;
            // Normal levels use one fill color below full completion and another at a rate of 1 or
            // more.
            if (levelRate < 1)
            {
                finishSliderImage.color = new Color32(255, 181, 65, 255);

            }
            else {
                finishSliderImage.color = new Color32(120, 227, 49, 255);
            }
        }

        font_LevelName.SetText(levelName, levelConfig.Name);
        // The text is cleared before DoText starts, so the typing animation doesn't start from the
        // previous level's description.
        font_PassTrans.SetText(levelDes, string.Empty);
        // The duration grows with the description length at 0.3 seconds per 8 characters. For
        // example, an 80-character description types out in 3 seconds.
        font_PassTrans.DoText(levelDes, levelConfig.PassDes.Length * 0.3f / 8f, levelConfig.PassDes);
        font_FightValue.SetText(strengthNum, levelConfig.capacity);

        // The task rows stay as they were until TaskInfo is called with progress for this level.
        controller.SendLevelTaskReq(levelId);
        // isActivity must be set before ShowDrop, because ShowDrop uses it to include the
        // time-limited list and the chance-up markers.
        isActivity = controller.IsActivity(levelConfig);
        controller.InitDropDic(levelConfig);
        ShowDrop();
        MapInfo();
        ShowEXGuideTip();

        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.GuideMoveNext);

        // This resets the buttons to "go" plus start (a level with an idle auto-sortie record) or
        // stop (one under way), and hides the run effect. The countdown may reset them again later.
        CheckZilvJiesuan();

        // This runs after CheckZilvJiesuan so the remaining time is computed from the same record
        // that set the buttons.
        SetZilvTime1();

        
    }

    /// <summary>
    /// Works out the remaining auto-sortie seconds as end time minus current server time, clamped
    /// at zero. For example, an end of 1000 and a current time of 940 give 60. Only a positive
    /// remainder restarts jishiqi2, so the countdown text refreshes from a fresh one-second tick.
    /// Records with an end time of 0 are left alone.
    /// </summary>
    public void SetZilvTime1()
    {


        disciplineData_info info111 = CommonFunction.GetOlddisciplineData_info(levelId);
        if (info111 != null)
        {
            if (info111.DisciplineEndTime != 0)
            {

                int time1 = (int)(info111.DisciplineEndTime - TimeManager.Instance.GetCurServerTimeStamp());
                Debug.Log("time::" + info111.DisciplineEndTime);
                Debug.Log("time222::" + TimeManager.Instance.GetCurServerTimeStamp());
                zilvSyTime1 = time1 < 0 ? 0 : time1;
                if (zilvSyTime1 > 0)
                {
                    if (jishiqiCoroutine2 != null)
                    {
                        Singleton<CoroutineManager>.Instance.StopCoroutine(jishiqiCoroutine2);
                    }
                    jishiqiCoroutine2 = Singleton<CoroutineManager>.Instance.StartCoroutine(jishiqi2());
                }



            }
        }

    }

    /// <summary>
    /// Stores the resource changes and starts a coroutine that shows one floating popup per entry.
    /// OnDisVisible stops this coroutine if it is still running.
    /// </summary>
    public void SetZilvResPop(item_change_info resInfo)
    {
        itemInfoChange = resInfo;
        jishiqiCoroutine3 = Singleton<CoroutineManager>.Instance.StartCoroutine(jishiqi3());
        }
        private item_change_info itemInfoChange;
    Coroutine jishiqiCoroutine;
    Coroutine jishiqiCoroutine3;
    /// <summary>
    /// Shows the popups 0.2 seconds apart. Each one is reset to the container origin and full
    /// scale, tweened 120 units up over 0.5 seconds, and then PopEnd hides one active popup. With
    /// three entries, popups appear at 0.2, 0.4 and 0.6 seconds.
    /// </summary>
    System.Collections.IEnumerator jishiqi3()
    {
        for (int i = 0; i < itemInfoChange.res.Length; i++)
        {
            yield return new WaitForSeconds(0.2f);
            GameObject gb = GetRes();
            gb.SetActive(true);
            gb.transform.localPosition = Vector3.zero;
            gb.transform.localScale = Vector3.one;


            bool isship = false;
            Sprite iconSprite = CommonFunction.GetItemBigIcon((int)(itemInfoChange.res[i].tid), out isship);
            gb.transform.Find("img_icon").GetComponent<Image>().sprite = iconSprite;

            int cost = itemInfoChange.res[i].quanity;
            Text text_cost = gb.transform.Find("text_num").GetComponent<Text>();
            // A positive quantity is shown with a plus sign in green. Zero or negative quantities
            // take the other branch.
            if (cost > 0)
            {
                text_cost.text = "+" + cost;
                text_cost.color = Color.green;
            }
            else
            {
                text_cost.text = "-" + cost;
                text_cost.color = Color.yellow;
            }
            gb.transform.DOLocalMove(new Vector3(0, 120, 0), 0.5f).SetEase(Ease.Linear).OnComplete(delegate ()
            {
                PopEnd();
            });

        }
    }
    /// <summary>
    /// Hides the first active child of ResPop in sibling order, which frees a slot that GetRes can
    /// reuse.
    /// </summary>
    void PopEnd()
    {
        Transform tPopObj = GetUIObject("ResPop").transform;
        GameObject child = null;
        for (int i = 0; i < tPopObj.childCount; i++)
        {
            child = tPopObj.GetChild(i).gameObject;
            if (child.activeSelf)
            {
                child.gameObject.SetActive(false);
                break;
            }
        }
    }
    /// <summary>
    /// Pools popups under ResPop. It returns the first inactive child, or clones child 0 when every
    /// child is in use. The clone is named after the child count at clone time, so with 3 children
    /// it is named "3". This needs at least one child under ResPop as a template.
    /// </summary>
    GameObject GetRes()
    {
        Transform tPopObj = GetUIObject("ResPop").transform;
        GameObject child = null;
        for (int i = 0; i < tPopObj.childCount; i++)
        {
            child = tPopObj.GetChild(i).gameObject;
            if (!child.activeSelf)
            {
                return child;
            }
        }

        GameObject ins = GameObject.Instantiate(tPopObj.GetChild(0).gameObject);
        ins.name = tPopObj.childCount.ToString();
        ins.transform.SetParent(tPopObj);
        return ins;
    }

    /// <summary>
    /// Destroys the goal rows and the pooled reward cells built by OnLoad and ShowDrop, then
    /// unloads the shared tips UI those cells open.
    /// </summary>
    protected override void OnUnLoad()
    {
        for (int i = 0; i < levelGoalList.Count; i++)
        {
            GameObject.Destroy(levelGoalList[i].obj);
        }

        for (int i = 0; i < levelRewardItemList.Count; i++)
        {
            GameObject.Destroy(levelRewardItemList[i].obj);
        }

        levelGoalList.Clear();
        levelRewardItemList.Clear();

        UIBase<AccessoriesTipsUI>.Instance.UnLoad();
        base.OnUnLoad();
    }

    /// <summary>
    /// Only stores the ids and marks the level as the user's current selection. The panel content
    /// is built later in OnVisible, so this must be called before the panel is shown.
    /// </summary>
    public void OpenUI(int chapterID, int levelID)
    {
        Debug.Log("chapterID:::" + chapterID);
        Debug.Log("levelID:::" + levelID);
        levelId = levelID;
        Singleton<UserManager>.Instance.CurrentSelectLevelId = levelID;
        chapterId = chapterID;
    }

    GameObject btn_go;
    GameObject btn_start_zl;
    GameObject btn_stop_zl;
    Text text_time;

    //自律结算的东西
    public void CheckZilvJiesuan()
    {
        // The effect object is looked up here rather than in OnLoad. ZilvJiesuanSuccess depends on
        // this method having run at least once, which OnVisible makes sure of.
        effectZilv = GetUIObject("Effect_zilv");
        effectZilv.SetActive(false);
        btn_go.SetActive(true);
        disciplineData_info record = CommonFunction.GetOlddisciplineData_info(levelId);
        // Start is offered only when a record exists with an end time of 0. Stop is offered only
        // while a record's end time is still ahead of server time. A level with no record shows
        // neither button.
        btn_start_zl.SetActive(record != null && record.DisciplineEndTime == 0);
        btn_stop_zl.SetActive(record != null && record.DisciplineEndTime > TimeManager.Instance.GetCurServerTimeStamp());
    }

    /// <summary>
    /// Keeps the report for jishiqi and plays the effect. The coroutine handle is kept so the next
    /// OnVisible can stop a settlement that is still pending.
    /// </summary>
    public void ZilvJiesuanSuccess(report_discipline data)
    {
       
        m_data = data;
        effectZilv.SetActive(true);
        jishiqiCoroutine = Singleton<CoroutineManager>.Instance.StartCoroutine(jishiqi());

    }
    report_discipline m_data;
    GameObject effectZilv;

    /// <summary>
    /// Set by OpenZilv. It is reset to -1 on load and whenever the panel is hidden.
    /// </summary>
    public int teamid = -1;

    /// <summary>
    /// 特效播放完毕,播放结算界面
    /// </summary>
    /// <returns></returns>
    System.Collections.IEnumerator jishiqi()
    {
        // The settlement UI opens 3 seconds after the effect starts. The stored m_data is what it
        // receives.
        yield return new WaitForSeconds(3);
        effectZilv.SetActive(false);

        Debug.Log("打开自律结算界面");
        UIBase<ZilvEndingUI>.Instance.ShowUI(m_data);

    }

    //结算上面的数据
    Coroutine jishiqiCoroutine2;
    int zilvSyTime1, zilvSyTime2;
    System.Collections.IEnumerator jishiqi2()
    {


        // Ticks once per second for as long as the coroutine runs. It ends only through
        // StopCoroutine, either here, in SetZilvTime1, or in OnDisVisible.
        while (true)
        {
            yield return new WaitForSeconds(1);
            Debug.Log("倒计时2");

            disciplineData_info oldInfo = CommonFunction.GetOlddisciplineData_info(levelId);
            if (oldInfo != null)
            {
                if (oldInfo.DisciplineEndTime != 0)
                {
                    // This is elapsed time since the end, the opposite of SetZilvTime1. It stays
                    // negative or zero while the auto-sortie is still running.
                    int time1 = (int)(TimeManager.Instance.GetCurServerTimeStamp() - oldInfo.DisciplineEndTime);
                    zilvSyTime2 = time1 < 0 ? 0 : time1;

                    // Once the end time is reached, and only if SetZilvTime1 saw a positive
                    // remainder on this showing, the buttons are recomputed so Stop disappears.
                    if (zilvSyTime1 > 0 && time1 >= 0)
                    {
                        CheckZilvJiesuan();

                    }
                    // With an end time of 1000, the text is refreshed every second up to 1000 and
                    // updated once more at exactly 1000. On the first tick after that, the
                    // coroutine stops itself.
                    if (zilvSyTime2 <= 0)
                    {
                        text_time.text = CommonFunction.GetSYTime((int)TimeManager.Instance.GetCurServerTimeStamp(), (int)oldInfo.DisciplineEndTime, false, 1);


                    }
                    else            //现在的剩余时间小于0
                    {
                        //停止协程,结算界面的逻辑出来自己显示
                        if (jishiqiCoroutine2 != null)
                        {
                            Singleton<CoroutineManager>.Instance.StopCoroutine(jishiqiCoroutine2);
                        }
                    }

                }
            }


        }


    }

    /// <summary>
    /// 显示关卡提示
    /// </summary>
    private void ShowEXRestartTip()
    {
        // The tip text is a format string picked by the config's itemId, filled with a translation
        // picked by the first Condition2List entry. When itemId is 1 the format takes one
        // argument. Otherwise a second argument is passed from Condition2List[1], so that list
        // needs two entries in that case.
        MiscellaneousConfig tConfig = DataCenter.Instance.GetConfigData<MiscellaneousConfig>(43);
        string val1 = DataCenter.Instance.GetConfigData<TranslationConfig>(16000 + tConfig.itemId).text;
        string val2 = DataCenter.Instance.GetConfigData<TranslationConfig>(16004 + tConfig.Condition2List[0]).text;
        if (tConfig.itemId == 1)
        {
            font_EXRestart.SetText(exTip.transform.Find("text").GetComponent<Text>(), string.Format(val1, val2));
        }
        else
        {
            font_EXRestart.SetText(exTip.transform.Find("text").GetComponent<Text>(), string.Format(val1, val2, tConfig.Condition2List[1]));
        }
    }

    private void ShowEXGuideTip()
    {
        // The guide opens only on the first EX level entered under each nickname. The PlayerPrefs
        // key holds that flag on this device.
        if (controller.IsExLevel(levelId) && !PlayerPrefs.HasKey("EnterEX" + Singleton<UserManager>.Instance.NickName))
        {
            UIBase<GuideTipUI>.Instance.OpenUI(EnumTipPlane.EXLevel, null);
            PlayerPrefs.SetInt("EnterEX" + Singleton<UserManager>.Instance.NickName, 1);
        }
    }

    /// <summary>
    /// 显示关卡挑战信息.
    /// </summary>
    public void TaskInfo(Dictionary<uint, uint> taskDic)
    {
        // Expects at most three task ids, one for each goal row built in OnLoad. A fourth id would
        // index past levelGoalList.
        List<int> levelTask = levelConfig.LevelTaskId;

        for (int i = 0; i < levelTask.Count; i++)
        {
            LevelTaskConfig task = DataCenter.Instance.GetConfigData<LevelTaskConfig>(levelTask[i]);
            levelGoalList[i].obj.SetActive(true);
            levelGoalList[i].sign.sprite = controller.GetTaskIcon(task.type);
            TranslationConfig t = DataCenter.Instance.GetConfigData<TranslationConfig>(task.desTrans);
            t.SetText(levelGoalList[i].msgText);
            // Tasks with a requireNum of 0 or less show no counter, only the description.
            if (task.requireNum > 0)
            {
                levelGoalList[i].numText.gameObject.SetActive(true);
                uint progress = 0;
                // Progress is looked up by task id. An id missing from the dictionary counts as 0
                // progress.
                if (taskDic.Count > 0 && taskDic.ContainsKey(Convert.ToUInt32(levelTask[i])))
                {
                    progress = taskDic[(uint)levelTask[i]];
                }
                font_TaskNum.SetText(levelGoalList[i].numText, string.Format(font_NumSlashNum.text, progress, task.requireNum));
                if (progress >= task.requireNum)
                {
                    levelGoalList[i].numText.color = new Color32(0, 255, 21, 255);
                }
                else
                {
                    levelGoalList[i].numText.color = new Color32(219, 219, 219, 255);
                }

                // For EX levels the counter is rewritten to show what is still needed. For
                // example, requireNum 5 with progress 2 shows 3 over 5. The color set above still
                // reflects the raw progress.
                if (controller.IsExLevel(levelId))
                {
                    int nums = task.requireNum - Convert.ToInt32(progress);
                    font_TaskNum.SetText(levelGoalList[i].numText, string.Format(font_NumSlashNum.text, nums, task.requireNum));
                }

            }
            else
            {
                levelGoalList[i].numText.gameObject.SetActive(false);
            }

        }

        // Rows beyond the level's task count are hidden, so a level with one task shows only row
        // 1.
        if (levelGoalList.Count > levelTask.Count)
        {
            for (int i = levelTask.Count; i < levelGoalList.Count; i++)
            {
                levelGoalList[i].obj.SetActive(false);
            }
        }
        // The EX restart tip built in ShowEXRestartTip is visible only for levels whose sceneId is
        // 1.
        exTip.SetActive(levelConfig.sceneId==1);
    }

    /// <summary>
    /// Points must exist before lines. CloneLevelPoint also clears the previous level's lines.
    /// </summary>
    private void MapInfo()
    {
        CloneLevelPoint();
        CreateLine();
    }

    private void CloneLevelPoint()
    {
        ClearPoints();
        // Each child id of the level is a LevelPointConfig. Its id becomes the clone's name, and
        // its PointPos becomes the local position inside PointList.
        List<int> pointArr = Singleton<DataCenter>.Instance.GetConfigData<LevelConfig>(levelId).ChildrenList;
        for (int i = 0; i < pointArr.Count; i++)
        {
            PointItem pItem = new PointItem();
            LevelPointConfig pointConfig = Singleton<DataCenter>.Instance.GetConfigData<LevelPointConfig>(pointArr[i]);
            GameObject point = GameObject.Instantiate(pointObj);
            point.SetActive(true);
            point.name = pointConfig.id.ToString();
            point.transform.SetParent(pointListObj.transform);
            point.transform.localScale = Vector3.one;
            point.transform.localPosition = pointConfig.PointPos;
            pItem.obj = point;
            pItem.image = GetUIObject(point.transform, "Image").GetComponent<Image>();
            pItem.startLight = GetUIObject(point.transform, "Start").GetComponent<Image>();
            // The start highlight is turned on only for Start points. RealEnd points get a
            // different sprite, and every other type keeps the template's sprite.
            pItem.startLight.gameObject.SetActive(pointConfig.PointType == EnumLevelPointType.Start);
            if (pointConfig.PointType == EnumLevelPointType.RealEnd)
            {
                pItem.image.sprite = Summoner.AssetManager.FetchSpriteSync("campaign", "Battle_MapPoint02");
            }
            pointItemList.Add(pItem);
        }
    }
    private void CreateLine()
    {
        List<int> pointArr = Singleton<DataCenter>.Instance.GetConfigData<LevelConfig>(levelId).ChildrenList;
        // The controller builds the line objects under PointLineList and returns them. The list
        // replaces the one ClearPoints just emptied, so the next rebuild can destroy them.
        pointLineList = controller.DrawPoint(pointArr, pointLineListObj);
        for (int i = 0; i < pointLineList.Count; i++)
        {
            LineRenderer l = pointLineList[i].GetComponent<LineRenderer>();
            l.material.SetFloat("_Length", 426);
            l.material.SetColor("_SecondColor", new Color32(141, 206, 201, 255));
        }

    }

    /// <summary>
    /// Called at the start of each map rebuild so that reopening the panel for another level
    /// doesn't stack the old points and lines under the new ones.
    /// </summary>
    private void ClearPoints()
    {
        for (int i = 0; i < pointItemList.Count; i++)
        {
            GameObject.Destroy(pointItemList[i].obj);
        }

        for (int i = 0; i < pointLineList.Count; i++)
        {
            GameObject.Destroy(pointLineList[i]);
        }
        pointItemList.Clear();
        pointLineList.Clear();
    }
    List<int> exShowIdList = new List<int>();

    /// <summary>
    /// Splits item ids into warships, looked up again as WarshipConfig by the same id, and
    /// everything else. Each group is then sorted in place. Warships go by star descending, then
    /// type descending. Items go by quality descending, then id descending. For example, items of
    /// quality 3 with ids 10 and 12, and one of quality 4, come out as the quality 4 item, then 12,
    /// then 10.
    /// </summary>
    private void SortType(List<uint> list, ref List<WarshipConfig> warshipList, ref List<ItemConfig> itemList)
    {
        for (int i = 0; i < list.Count; i++)
        {
            ItemConfig tItem = DataCenter.Instance.GetConfigData<ItemConfig>((int)list[i]);

            if (tItem.itemType == "Warship")
            {
                WarshipConfig tConfig = Singleton<DataCenter>.Instance.GetConfigData<WarshipConfig>((int)tItem.id);
                warshipList.Add(tConfig);
            }
            else
            {
                itemList.Add(tItem);
            }

        }
        warshipList.Sort((a, b) =>
        {
            int compareNum = b.star.CompareTo(a.star);

            if (compareNum == 0)
            {
                compareNum = b.type.CompareTo(a.type);
            }
            return compareNum;
        });
        itemList.Sort((a, b) =>
        {
            int compareNum = b.quality.CompareTo(a.quality);

            if (compareNum == 0)
            {
                compareNum = b.id.CompareTo(a.id);
            }
            return compareNum;
        });
    }


    /// <summary>
    /// Builds the drop id list in display order. Activity levels put the time-limited list first,
    /// then limitLoot, then Loot. Within each source, warships come before other items, each group
    /// in SortType order. An id that appears in more than one source is added once per source.
    /// </summary>
    private void ShowDrop()
    {
        List<uint> dropIdList = new List<uint>();

        List<WarshipConfig> warshipConfigList_ = new List<WarshipConfig>();
        List<WarshipConfig> warshipConfigList = new List<WarshipConfig>();
        List<ItemConfig> itemConfigList_ = new List<ItemConfig>();
        List<ItemConfig> itemConfigList = new List<ItemConfig>();
        if (levelConfig.limitLoot != null)
        {
            SortType(levelConfig.limitLoot, ref warshipConfigList_, ref itemConfigList_);
        }
        if (levelConfig.Loot != null)
        {
            if (levelConfig.Loot.Count > 0)
            {
                SortType(levelConfig.Loot, ref warshipConfigList, ref itemConfigList);
            }
        }
        List<uint> showList = null;
        if (isActivity)
        {
            showList = levelConfig.DropUpShowList;
            List<WarshipConfig> limitWarshipList = new List<WarshipConfig>();
            List<ItemConfig> limitItemList = new List<ItemConfig>();
            if (levelConfig.TimeLimitShowList != null)
            {
                SortType(levelConfig.TimeLimitShowList, ref limitWarshipList, ref limitItemList);
            }
            for (int i = 0; i < limitWarshipList.Count; i++)
            {
                dropIdList.Add((uint)limitWarshipList[i].id);
            }
            for (int i = 0; i < limitItemList.Count; i++)
            {
                dropIdList.Add(limitItemList[i].id);
            }
        }
        for (int i = 0; i < warshipConfigList_.Count; i++)
		{
            dropIdList.Add((uint)warshipConfigList_[i].id);
        }
        for (int i = 0; i < itemConfigList_.Count; i++)
		{
			dropIdList.Add(itemConfigList_[i].id);
		}
		for (int i = 0; i < warshipConfigList.Count; i++) 
		{
            dropIdList.Add((uint)warshipConfigList[i].id);
        }
		for (int i = 0; i< itemConfigList.Count; i++)
		{
			dropIdList.Add(itemConfigList[i].id);
		}
		
        // Reward cells are pooled and only grow. Each new cell is named with its index, which the
        // press handlers parse back from the cell name to find its LevelRewardItem.
        if (dropIdList.Count > levelRewardItemList.Count)
        {
            for (int i = levelRewardItemList.Count; i < dropIdList.Count; i++)
            {
                GameObject item = controller.CreatDropItem(itemCont.transform, "LevelInfoItem");
                item.name = i.ToString();
                LevelRewardItem reItem = new LevelRewardItem(item);
                levelRewardItemList.Add(reItem);
                EventTriggerListener.Get(GetUIObject(item.transform, "Item/BG")).onDown = ItemBtnDown;
                EventTriggerListener.Get(GetUIObject(item.transform, "Item/BG")).onUp = ItemBtnUp;
                EventTriggerListener.Get(GetUIObject(item.transform, "Item/exGet")).onUp = ExItemClick;
            }
        }

        UDebug.Log("dropIdList::"+ dropIdList.Count);
        ItemConfig tItem;
        for (int i = 0; i < dropIdList.Count; i++)
        {
            int itemID = (int)dropIdList[i];
            // Ids 1, 2 and 3 are not item configs. They mark entries that open the exGet panel.
            // exType keeps the id so ExItemClick and SetExShadowState know which kind it is.
            if (itemID == 1 || itemID == 2 || itemID == 3)
            {
                levelRewardItemList[i].exType = itemID;
                levelRewardItemList[i].exObj.SetActive(true);
                Text tName = GetUIObject(levelRewardItemList[i].exObj.transform, "name").GetComponent<Text>();
                font_EXGetName.SetText(tName, GetDropName(itemID));
                levelRewardItemList[i].roleObj.SetActive(false);
                levelRewardItemList[i].weaponObj.SetActive(false);
                levelRewardItemList[i].SetExShadowState();

                levelRewardItemList[i].starList[0].transform.parent.gameObject.SetActive(false);
                controller.GetShipBGSpriteNameByStarts(levelRewardItemList[i].bgImage, 1);
            }
            else
            {
                levelRewardItemList[i].exObj.SetActive(false);
                tItem = DataCenter.Instance.GetConfigData<ItemConfig>((int)dropIdList[i]);

                if (tItem.itemType == "Warship")
                {
                    levelRewardItemList[i].config = DataCenter.Instance.GetConfigData<WarshipConfig>((int)dropIdList[i]);
                    string showPath = DataCenter.Instance.GetConfigData<ShipFigureConfig>((int)dropIdList[i]).iconMax;
                    Text shipName = GetUIObject(levelRewardItemList[i].roleObj.transform, "name").GetComponent<Text>();
                    font_ShipName.SetText(shipName, levelRewardItemList[i].config.name);
                    levelRewardItemList[i].shipImg.sprite = Summoner.AssetManager.LoadSpriteSync(showPath);
                    controller.GetShipBGSpriteNameByStarts(levelRewardItemList[i].bgImage, levelRewardItemList[i].config.star);
                    CommonFunction.GetShipTypeIconNameByType(levelRewardItemList[i].shipType, levelRewardItemList[i].config.Class);

                    SetStar(levelRewardItemList[i].starList, levelRewardItemList[i].config.star);


                    levelRewardItemList[i].roleObj.SetActive(true);
                    levelRewardItemList[i].starList[0].transform.parent.gameObject.SetActive(true);
                    levelRewardItemList[i].weaponObj.SetActive(false);
                    levelRewardItemList[i].isRole = true;
                    // The chance-up marker appears only on activity levels whose DropUpShowList
                    // contains this id.
                    bool isShow = isActivity && showList != null && showList.Contains(dropIdList[i]);
                    levelRewardItemList[i].roleChanceUpObj.SetActive(isShow);
                }
                else
                {
                    levelRewardItemList[i].itemConfig = tItem;
                    // Items whose UseType includes Use are drawn as a box, with a quality-based
                    // frame and the item icon. Other items use a single icon image.
                    if (tItem.UseType.Count > 0 && tItem.UseType.Contains(EnumItemUseType.Use))
                    {
                        levelRewardItemList[i].boxBGImg.sprite =
                            Summoner.AssetManager.FetchSpriteSync("ShopBox", "box_colour" + tItem.quality);
                        levelRewardItemList[i].bgImage.sprite = Summoner.AssetManager.FetchSpriteSync("ShopBox", tItem.icon);
                        levelRewardItemList[i].boxBGImg.gameObject.SetActive(true);
                        levelRewardItemList[i].weaponImg.gameObject.SetActive(false);
                    }
                    else
                    {

                        Sprite image = null;
                        image = Summoner.AssetManager.FetchSpriteSync("OutCombat_all", tItem.icon);
                        levelRewardItemList[i].weaponImg.sprite = image;
                        levelRewardItemList[i].boxBGImg.gameObject.SetActive(false);
                        levelRewardItemList[i].weaponImg.gameObject.SetActive(true);
                    }
                    controller.GetShipBGSpriteNameByStarts(levelRewardItemList[i].bgImage, tItem.quality);
                    font_WeaponName.SetText(levelRewardItemList[i].weaponName, controller.SetSubString(tItem.itemName, 7));
                    SetStar(levelRewardItemList[i].starList, tItem.quality);
                    levelRewardItemList[i].starList[0].transform.parent.gameObject.SetActive(false);

                    levelRewardItemList[i].roleObj.SetActive(false);
                    levelRewardItemList[i].weaponObj.SetActive(true);
                    levelRewardItemList[i].isRole = false;

                    GameObject airtypeObj = GetUIObject(levelRewardItemList[i].weaponObj.transform, "airtypeBg/airtype");
                    Image airtypeImg = airtypeObj.GetComponent<Image>();
                    Sprite airtpeSprite = CommonFunction.GetAirTypeSprite((int)tItem.id);
                    if (airtpeSprite != null)
                    {
                        airtypeImg.transform.parent.gameObject.SetActive(true);
                        airtypeImg.sprite = airtpeSprite;
                    }
                    else
                    {
                        airtypeImg.transform.parent.gameObject.SetActive(false);
                    }

                    bool isShow = isActivity && showList != null && showList.Contains(dropIdList[i]);
                    levelRewardItemList[i].itemChanceUpObj.SetActive(isShow);
                }
            }
            // The two markers are independent. The time-limited one needs an activity level, while
            // the limitLoot marker does not.
            bool isLimitTime = isActivity && levelConfig.TimeLimitShowList != null && levelConfig.TimeLimitShowList.Contains(dropIdList[i]);
            levelRewardItemList[i].limitTimeImage.gameObject.SetActive(isLimitTime);

            bool isLimit = levelConfig.limitLoot != null && levelConfig.limitLoot.Contains(dropIdList[i]);
            levelRewardItemList[i].limitImage.gameObject.SetActive(isLimit);
            levelRewardItemList[i].obj.SetActive(true);
        }

        // Every entry in the list is filled and activated above, but at most ten stay visible. For
        // example, 12 drops leave cells 10 and 11 hidden. With 5 drops and 8 pooled cells, cells 5
        // to 7 are hidden.
        int dropCount = Mathf.Min(dropIdList.Count, 10);
        if (levelRewardItemList.Count > dropCount)
        {
            for (int i = dropCount; i < levelRewardItemList.Count; i++)
            {
                levelRewardItemList[i].obj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Maps the special drop ids 1 to 3 to their translation ids. Any other value looks up id 0 and
    /// returns an empty string when no translation is found.
    /// </summary>
    private string GetDropName(int num)
    {
        int id = 0;
        if (num == 1)
        {
            id = 50174;
        }
        else if (num == 2)
        {
            id = 50173;
        }
        else if (num == 3)
        {
            id = 50172;
        }

        TranslationConfig t = DataCenter.Instance.GetConfigData<TranslationConfig>(id);
        if (t != null)
        {
            return t.text;
        }
        return string.Empty;
    }

    /// <summary>
    /// Shows the first starNum stars and hides the rest. A starNum of 3 with six stars shows stars
    /// 0 to 2. A value of 0 or below hides all of them, and a value above the count shows all of
    /// them.
    /// </summary>
    private void SetStar(List<GameObject> starList, int starNum)
    {
        if (starList.Count > 0)
        {
            for (int i = 0; i < starList.Count; i++)
            {
                if (i < starNum)
                {
                    starList[i].SetActive(true);
                }
                else
                {
                    starList[i].SetActive(false);
                }
            }

        }
    }
    /// <summary>
    /// Bundles the two translation configs that LevelRewardItem.SetData uses for the name and the
    /// number labels.
    /// </summary>
    public struct RewardTrans
    {
        public TranslationConfig nameFont;
        public TranslationConfig numFont;
    }

    /// <summary>
    /// Sets up the completion box. It is visible only when the level has completion rewards. Once
    /// the reward is drawn, the box shows its closed sprite and no longer responds to clicks.
    /// Otherwise it is clickable, and its glow is on only when the level rate has reached 1. The
    /// list for preview cells is recreated here, so OnClickProgessBag and OnCloseProgessBag depend
    /// on this having run.
    /// </summary>
    private void ShowBagState()
    {
        completeRewardList = new List<LevelRewardItem>();
        bag.SetActive(levelConfig.CompleteReward.Count > 0);
        UDebug.Log("<Color=#FF4444FF><<<ChapterLevelInfoUI:ShowBagState>>></Color>" + levelId + "的奖励领取状态为" + Singleton<UserManager>.Instance.IsMissionRewardDraw(levelId));
        GameObject lightObj = GetUIObject(bag.transform, "light");
        if (Singleton<UserManager>.Instance.IsMissionRewardDraw(levelId))
        {
            bag.GetComponent<Image>().sprite = AssetManager.FetchSpriteSync("campaign02", "box_off");
            EventTriggerListener.Get(bag).onClick = null;
            lightObj.gameObject.SetActive(false);
        }
        else
        {
            bag.GetComponent<Image>().sprite = AssetManager.FetchSpriteSync("campaign02", "box_on");
            EventTriggerListener.Get(bag).onClick = OnClickProgessBag;
            lightObj.SetActive(Singleton<UserManager>.Instance.GetLevelRate(levelId) >= 1);
        }
        EventTriggerListener.Get(missionCompleteClose).onClick = OnCloseProgessBag;
    }
    private void OnClickProgessBag(PointerEventData eventData)
    {
        UDebug.Log("<Color=#FF4444FF><<<ChapterLevelInfoUI:OnClickProgessBag>>></Color>" + "关卡进度为" + Singleton<UserManager>.Instance.GetLevelRate(levelId));
        // At full completion the click sends the claim request. The callback stored on the
        // controller marks the reward as drawn locally and redraws the box.
        if (Singleton<UserManager>.Instance.GetLevelRate(levelId) >= 1)
        {
            UDebug.Log("<Color=#FF4444FF><<<ChapterLevelInfoUI:OnClickProgessBag>>></Color>" + "发送奖励领取请求");
            auto_id data = new auto_id();
            data.id = levelId;
            controller.completeCallBack = () =>
            {
                Singleton<UserManager>.Instance.SetMissionRewardDraw(levelId);
                ShowBagState();
            };
            NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.receive_level_completion_bonus_req, data);
        }
        else
        {
            // Below full completion the click only previews the rewards. Each call loads new cells
            // into the dialog, and OnCloseProgessBag destroys them.
            for (int i = 0; i < levelConfig.CompleteReward.Count; i++)
            {
                GameObject itemObj = AssetManager.LoadGameObjectSync("LevelInfoItem");
                itemObj.transform.SetParent(completeContent.transform);
                LevelRewardItem reItem = new LevelRewardItem(itemObj);
                TaskAward tAward = levelConfig.CompleteReward[i];
                reItem.SetData(tAward.itemId, tAward.itemQuantity, rewardTrans);
                completeRewardList.Add(reItem);
            }
            missionCompleteDig.SetActive(true);
        }
    }
    private void OnCloseProgessBag(PointerEventData eventData)
    {
        for (int i = 0; i < completeRewardList.Count; i++)
        {
            GameObject.Destroy(completeRewardList[i].obj);
        }
        completeRewardList.Clear();
        missionCompleteDig.SetActive(false);
    }
    private void OnClickClose(PointerEventData eventData)
    {
        UIManager.Instance.Backward();
    }

    private void ItemBtnDown(PointerEventData eventData)
    {
        // The press target is the cell's Item/BG object. Its parent's exGet child decides whether
        // this is a special entry, which ExItemClick handles instead of a tip.
        GameObject hitObj = eventData.pointerEnter;
        if (hitObj != null)
        {
            GameObject exGet = hitObj.transform.parent.Find("exGet").gameObject;
            if (exGet!=null&&exGet.activeSelf)
            {
                return;
            }
            OldVersionVoiceInfo info = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Click", "Ingame_Ship");
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.OldVersionVoice, info);
            // Item/BG's parent is Item, and Item's parent is the pooled cell named with its index
            // in ShowDrop.
            int id = int.Parse(hitObj.transform.parent.parent.name);
            ItemConfig item = null;
            if (levelRewardItemList[id].isRole)
            {
                item = DataCenter.Instance.GetConfigData<ItemConfig>(levelRewardItemList[id].config.id);
            }
            else
            {
                item = levelRewardItemList[id].itemConfig;
            }
            // Places the tip on a grid five cells wide. For example, index 7 sits in column 2 and
            // row 1, giving x = -250 + 480 = 230 and y = -330 + 200 = -130.
            Vector3 offSet = new Vector3((-250 + 240 * (id % 5)), -330 * (id / 5) + 200, 0); ;
            UIBase<AccessoriesTipsUI>.Instance.ShowTipsInfo((int)item.id, infoTipObj.transform, offSet);
        }
    }

    private void ItemBtnUp(PointerEventData eventData)
    {
        UIBase<AccessoriesTipsUI>.Instance.HideTipsInfo();
    }

    private void ExItemClick(PointerEventData eventData)
    {
        UDebug.Log("ExItemClick");
        GameObject hitObj = eventData.pointerEnter;
        if (hitObj != null)
        {
            // Only a press on the exGet overlay itself opens the panel. Presses on the cell
            // background go to ItemBtnDown.
            if (hitObj.name == "exGet")
            {
                exInfoObj.SetActive(true);
                lineLightObj.SetActive(false);
                OldVersionVoiceInfo info = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Click", "Ingame_Ship");
                Singleton<EventCenter>.Instance.SendEvent(EnumEventType.OldVersionVoice, info);
                int id = int.Parse(hitObj.transform.parent.parent.name);
                curExType = levelRewardItemList[id].exType;
                SetTitle();
                UDebug.Log("curExtype:::" + curExType);
                // Old cards are recycled before the new list is loaded. When the controller
                // returns null, the view stays empty and exShowIdList becomes null.
                warpContent.Recycle();
                exShowIdList = controller.GetDropListFromPackage(curExType);
                if (exShowIdList != null)
                {
                    warpContent.Init(exShowIdList.Count);
                }
            }
        }
    }
    private void OnClickExInfo(PointerEventData eventData)
    {
        exInfoObj.SetActive(false);
        lineLightObj.SetActive(true);
    }
    private void OnClickGo(PointerEventData eventData)
    {
        battleNetController.ReadyToBattle(EnumBattleType.PVE);
    }

    private void OnClickStartZl(PointerEventData eventData)
    {
        Debug.Log("OnClickStartZl");
        OpenZilv();
    }

    /// <summary>
    /// Remembers the team chosen for the auto-sortie, or -1 when started from the button, and opens
    /// the setup UI for the current level.
    /// </summary>
    public void OpenZilv(int id = -1)
    {
        teamid = id;
        UIBase<ZiLvUI>.Instance.ShowUI(levelId, id);
    }

        private void OnClickStopZl(PointerEventData eventData)
        {
           Debug.Log ("OnClickStopZl");

        disciplineData_info oldInfo = CommonFunction.GetOlddisciplineData_info(levelId);

        // The cancel request is sent only for an auto-sortie that is still running, using the
        // level and team stored in the record.
        if (oldInfo != null && oldInfo.DisciplineEndTime > TimeManager.Instance.GetCurServerTimeStamp())
        {
            discipline_info der = new discipline_info();
            der.levelid = oldInfo.DisciplineLevelid;
            der.teamid = oldInfo.DisciplineTeamId;
            NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.cancel_discipline_req, der);

        }
        else
        {
            Debug.Log("没有旧的自律数据或不是ing");
        }

    }

    private void OnClickHelpBtn(PointerEventData eventData)
    {

        if (controller.IsExLevel(levelId))
        {
            UIBase<GuideTipUI>.Instance.OpenUI(EnumTipPlane.EXLevel, null);
        }
        else
        {
            UIBase<GuideTipUI>.Instance.OpenUI(EnumTipPlane.ShipMove, null);
        }
    }


    /// <summary>
    /// Runs as the battle controller's ReadyToResultAction. CheckLevelStory decides when the
    /// callback runs, and the callback opens the point map for the chapter and level stored by
    /// OpenUI.
    /// </summary>
    public void GoEnter()
    {
        CampaignFunction.CheckLevelStory(ComponentName, () =>
        {
            UIBase<CampaignPointUI>.Instance.OpenUI(chapterId, levelId, PointUIEnterType.Normal, false);

        }
        );
    }

    GameObject exInfoObj;
    Text titleText;
    UIWarpContent warpContent;
    GameObject itemParent;
    int maxNum;
    int curExType;


    /// <summary>
    /// Called on each OnVisible. It rebinds the exGet panel's close button and the warp content
    /// callbacks, and sets the cell prefab the warp content builds from.
    /// </summary>
    private void InitExInfo()
    {
        exInfoObj = GetUIObject("exGetInfo");
        titleText = GetUIObject(exInfoObj.transform, "title/txt").GetComponent<Text>();
        EventTriggerListener.Get(GetUIObject(exInfoObj.transform, "btnSure")).onClick = OnClickExInfo;
        warpContent = GetUIObject(exInfoObj.transform, "ScrollView").GetComponent<UIWarpContent>();
        itemParent = GetUIObject(warpContent.transform, "ScrollRect/ItemParent");
        warpContent.goItemPrefab = "LevelInfoItem";
        warpContent.onFirstInitializeItem = OnFirstInitItem;
        warpContent.onInitializeItem = RefreshCardInfo;

        // The number of cards the warp content keeps on screen at once, for example 3 rows of 4
        // gives 12. OnFirstInitItem fills only this many cards.
        maxNum = warpContent.viewCount * warpContent.maxPerLine;
    }

    /// <summary>
    /// Fills the first visible cards by looking them up under ItemParent by index name. This
    /// assumes the warp content created cards named "0", "1" and so on. Later cards are filled
    /// through RefreshCardInfo as the view scrolls.
    /// </summary>
    private void OnFirstInitItem()
    {
        for (int i = 0; i < exShowIdList.Count; i++)
        {
            if (i >= maxNum)
            {
                continue;
            }
            GameObject card = GetUIObject(itemParent.transform, i.ToString());
            RefreshCardInfo(card, i, i);
            card.transform.localPosition = warpContent.getLocalPositionByIndex(i);
            card.SetActive(true);
        }
    }

    private void RefreshCardInfo(GameObject obj, int dataIndex, int realIndex)
    {
        int itemID = exShowIdList[dataIndex];

        GameObject roleObj = GetUIObject(obj.transform, "Item/role");
        GameObject weaponObj = GetUIObject(obj.transform, "Item/weapon");

        // The list is all warships when the drop id was 3, and items for 1 or 2, so the card
        // layout follows curExType rather than each id.
        bool isRole = curExType == 3;

        roleObj.SetActive(isRole);
        weaponObj.SetActive(!isRole);

        Image imageBg = GetUIObject(obj.transform, "Item/BG").GetComponent<Image>();

        // The handlers are set again on every refresh, so a recycled card always points to the
        // current ExItemBtnDown and ExItemBtnUp.
        PointerEventTrigger.Get(imageBg.gameObject).onDown = ExItemBtnDown;
        PointerEventTrigger.Get(imageBg.gameObject).onUp = ExItemBtnUp;

        List<GameObject> starGroup = new List<GameObject>();

        for (int i = 1; i <= 6; i++)
        {
            GameObject starObj = GetUIObject(obj.transform, "Item/StarGroup/star" + i);
            starGroup.Add(starObj);
        }

        if (isRole)
        {
            Image imageShip = GetUIObject(obj.transform, "Item/role/shipImg").GetComponent<Image>();
            Image imageType = GetUIObject(obj.transform, "Item/role/TypeImg").GetComponent<Image>();
            Text textShip = GetUIObject(obj.transform, "Item/role/name").GetComponent<Text>();
            WarshipConfig warshipConfig = DataCenter.Instance.GetConfigData<WarshipConfig>(itemID);
            font_ShipName.SetText(textShip, warshipConfig.name);
            imageShip.sprite = controller.GetItemIcon(itemID, true);
            controller.GetShipBGSpriteNameByStarts(imageBg, warshipConfig.star);
            CommonFunction.GetShipTypeIconNameByType(imageType, warshipConfig.Class);
            SetStar(starGroup, warshipConfig.star);
            starGroup[0].transform.parent.gameObject.SetActive(true);
        }
        else
        {
            ItemConfig itemConfig = DataCenter.Instance.GetConfigData<ItemConfig>(itemID);
            Image imageWeapon = GetUIObject(obj.transform, "Item/weapon/icon").GetComponent<Image>();
            Text textWeapon = GetUIObject(obj.transform, "Item/weapon/name").GetComponent<Text>();
            Image imageWeaponBox = GetUIObject(obj.transform, "Item/weapon/ICONBag").GetComponent<Image>();
            Image imageImgBox = GetUIObject(obj.transform, "Item/weapon/ICONBag/img").GetComponent<Image>();

            // Items with the Use type show the box frame with the config icon inside. Other items
            // show the plain icon. Both branches below fill whichever image is active.
            imageWeapon.gameObject.SetActive(!itemConfig.UseType.Contains(EnumItemUseType.Use));
            imageWeaponBox.gameObject.SetActive(itemConfig.UseType.Contains(EnumItemUseType.Use));

            bool useCap;
            Sprite sprite = CommonFunction.GetItemBigIcon(itemID, out useCap);

            controller.GetShipBGSpriteNameByStarts(imageBg, itemConfig.quality);
            font_WeaponName.SetText(textWeapon, controller.SetSubString(itemConfig.itemName, 7));
            SetStar(starGroup, itemConfig.quality);
            starGroup[0].transform.parent.gameObject.SetActive(true);
            GetUIObject(obj.transform, "Item/weapon/number").gameObject.SetActive(false);

            GameObject tagObj = GetUIObject(obj.transform, "Item/weapon/T");
            Sprite tagSprite = CommonFunction.GetWeaponTagSprite((int)itemConfig.id);

            if (!itemConfig.UseType.Contains(EnumItemUseType.Use))
            {
                imageWeapon.sprite = sprite;
            }
            else
            {
                imageWeaponBox.sprite = sprite;
                imageImgBox.sprite= Summoner.AssetManager.FetchSpriteSync("ShopBox", itemConfig.icon);
            }

            tagObj.SetActive(tagSprite != null);

            Image imageTag = GetUIObject(obj.transform, "Item/weapon/T/num").GetComponent<Image>();
            Image imageAir = GetUIObject(obj.transform, "Item/weapon/airtypeBg/airtype").GetComponent<Image>();
            Sprite spriteAir = CommonFunction.GetAirTypeSprite((int)itemConfig.id);
            imageTag.sprite = tagSprite;
            if (spriteAir!=null)
            {
                imageAir.gameObject.transform.parent.gameObject.SetActive(true);
                imageAir.sprite = spriteAir;
            }
            else
            {
                imageAir.gameObject.transform.parent.gameObject.SetActive(false);
            }
        }
    }


    /// <summary>
    /// The title's translation id is offset by the ex type: type 1 uses 52000 and type 3 uses
    /// 52002.
    /// </summary>
    private void SetTitle()
    {
        int index = 52000 + (curExType - 1);
        TranslationConfig t = DataCenter.Instance.GetConfigData<TranslationConfig>(index);
        t.SetText(titleText);
    }
    Coroutine corTi;
    /// <summary>
    /// Cancels any pending delayed hide from ExItemBtnUp, so a hide timer left from the previous
    /// release can't close this new tip.
    /// </summary>
    private void ExItemBtnDown(PointerEventData eventData)
    {
        GameObject hitObj = eventData.pointerEnter;
        if (corTi != null)
        {
            Singleton<CoroutineManager>.Instance.StopCoroutine(corTi);
        }
        if (hitObj != null && hitObj.name == "BG")
        {
            OldVersionVoiceInfo info = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Click", "Ingame_Ship");
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.OldVersionVoice, info);


            int index = int.Parse(hitObj.transform.parent.parent.name);
            int itemID = exShowIdList[index];
            ItemConfig item = DataCenter.Instance.GetConfigData<ItemConfig>(itemID);
            float posY = itemParent.transform.localPosition.y;
            // Same idea as ItemBtnDown, but with four columns and offset by the scroll content's
            // current y. For example, index 5 gives x = -100 + 240 = 140 and y = -330 + posY.
            Vector3 offSet = new Vector3((-100 + 240 * (index % 4)), -330 * (index / 4) + posY, 0); ;
            UIBase<AccessoriesTipsUI>.Instance.ShowTipsInfo((int)item.id, infoTipObj.transform, offSet);
        }
    }
    /// <summary>
    /// The tip stays up for 2 seconds after release. The handle is kept so a new press can cancel
    /// it.
    /// </summary>
    private void ExItemBtnUp(PointerEventData eventData)
    {
        float delayTime = 2;
        corTi = Singleton<CoroutineManager>.Instance.StartCoroutine(HideTipsInfo(delayTime));
    }

    System.Collections.IEnumerator HideTipsInfo(float delay)
    {
        yield return StaticCoroutine.WaitForSecond(delay);
        UIBase<AccessoriesTipsUI>.Instance.HideTipsInfo();

    }

    /// <summary>
    /// 关卡任务.
    /// </summary>
    public class LevelGoal
    {
        public GameObject obj;
        public Image sign;
        public Text msgText;
        public Text numText;
        /// <summary>
        /// Holds the icon, description and counter of one of the three task rows built in OnLoad.
        /// obj is set by the caller after construction.
        /// </summary>
        public LevelGoal(Image tSign, Text msg, Text num)
        {
            this.sign = tSign;
            this.msgText = msg;
            this.numText = num;
        }
    }


    /// <summary>
    /// Wraps one instance of the LevelInfoItem prefab. The constructor caches its child parts, and
    /// ShowDrop or SetData fills them for either a warship (role) or another item (weapon).
    /// </summary>
    public class LevelRewardItem
    {
        public bool isRole;
        public GameObject obj;
        public GameObject item, roleObj, weaponObj, roleChanceUpObj, itemChanceUpObj;
        public Image bgImage, limitImage, limitTimeImage;
        public List<GameObject> starList;
        public Image shipImg;
        public Image shipType;
        public Text roleName;
        public Image weaponImg;
        public Image boxBGImg;
        public Image boxImg;
        public Text weaponName;
        public Text weaponNum;
        public WarshipConfig config;
        public ItemConfig itemConfig;
        public GameObject exObj;
        public List<GameObject> exShadowList;
        public int exType;
        public LevelRewardItem(GameObject tObj)
        {
            obj = tObj;
            // Cells are shrunk to 0.8 scale when wrapped, whether they come from ShowDrop or the
            // completion preview.
            obj.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            item = tObj.transform.Find("Item").gameObject;
            roleObj = tObj.transform.Find("Item/role").gameObject;
            weaponObj = tObj.transform.Find("Item/weapon").gameObject;
            bgImage = tObj.transform.Find("Item/BG").GetComponent<Image>();
            limitImage = tObj.transform.Find("Item/limitImg").GetComponent<Image>();
            limitTimeImage = tObj.transform.Find("Item/limitTimeImg").GetComponent<Image>();
            starList = new List<GameObject>();
            for (int i = 0; i < 6; i++)
            {
                GameObject starObj = tObj.transform.Find("Item/StarGroup/star"+(i+1)).gameObject;
                starList.Add(starObj);
            }
            shipImg = tObj.transform.Find("Item/role/shipImg").GetComponent<Image>();
            weaponImg = tObj.transform.Find("Item/weapon/icon").GetComponent<Image>();
            shipType = tObj.transform.Find("Item/role/TypeImg").GetComponent<Image>();
            roleName = tObj.transform.Find("Item/role/name").GetComponent<Text>();
            weaponName = tObj.transform.Find("Item/weapon/name").GetComponent<Text>();
            boxBGImg = tObj.transform.Find("Item/weapon/ICONBag").GetComponent<Image>();
            boxImg = tObj.transform.Find("Item/weapon/ICONBag/img").GetComponent<Image>();
            roleChanceUpObj = tObj.transform.Find("Item/role/chanceUp").gameObject;
            itemChanceUpObj = tObj.transform.Find("Item/weapon/chanceUp").gameObject;
            weaponNum = tObj.transform.Find("Item/weapon/number").GetComponent<Text>();
            exObj = tObj.transform.Find("Item/exGet").gameObject;
            exShadowList = new List<GameObject>();
            // The shadows are children named "1" to "3" under exGet, which matches the special
            // drop ids that SetExShadowState selects from.
            for (int i = 1; i <= 3; i++)
            {
                GameObject exShadow = tObj.transform.Find("Item/exGet/"+i).gameObject;
                exShadowList.Add(exShadow);
            }
        }

        /// <summary>
        /// Fills a completion-reward preview cell. It hides the exGet and limit markers, shows one
        /// star per item star, and sets role or item parts depending on GetItemSmallIcon's out
        /// flag. The second argument is written into the number text, which is hidden for items of
        /// type "Weapon".
        /// </summary>
        public void SetData(int itemID, int itemQuality, RewardTrans _trans)
        {
            ItemConfig itemConfig = DataCenter.Instance.GetConfigData<ItemConfig>(itemID);
            exObj.gameObject.SetActive(false);
            limitImage.gameObject.SetActive(false);
            limitTimeImage.gameObject.SetActive(false);
            bool isRole = false;
            Sprite sprite = CommonFunction.GetItemSmallIcon(itemID, out isRole);
            int stars = CommonFunction.GetItemStars(itemID);
            for (int i = 0; i < starList.Count; i++)
            {
                starList[i].gameObject.SetActive(i < stars);
            }

            weaponNum.gameObject.SetActive(!itemConfig.itemType.Equals("Weapon"));
            CommonFunction.GetBigBGSpriteNameByStarts(bgImage, stars);

            if (isRole)
            {
                roleObj.gameObject.SetActive(true);
                weaponObj.gameObject.SetActive(false);
                roleChanceUpObj.gameObject.SetActive(false);
                WarshipConfig wConfig = DataCenter.Instance.GetConfigData<WarshipConfig>(itemID);
                shipImg.sprite = sprite;

                CommonFunction.GetShipTypeIconNameByType(shipType, wConfig.Class);
                _trans.nameFont.SetText(roleName, wConfig.name);
            }
            else
            {
                roleObj.gameObject.SetActive(false);
                weaponObj.gameObject.SetActive(true);
                itemChanceUpObj.gameObject.SetActive(false);
                if (itemConfig.UseType.Contains(EnumItemUseType.Use))
                {
                    weaponImg.gameObject.SetActive(false);
                    boxBGImg.gameObject.SetActive(true);
                    boxBGImg.sprite = sprite;
                    boxImg.sprite = Summoner.AssetManager.FetchSpriteSync("material", itemConfig.icon);
                }
                else
                {
                    weaponImg.gameObject.SetActive(true);
                    boxBGImg.gameObject.SetActive(false);
                    weaponImg.sprite = sprite;
                }

                _trans.numFont.SetText(weaponNum, itemQuality);
                _trans.nameFont.SetText(weaponName, itemConfig.itemName);
                CommonFunction.SetWeaponType(weaponObj.transform, itemID);
            }
            // Pressing the cell shows the item's tip just above it, and releasing hides it. These
            // handlers replace any set earlier on the same Item object.
            EventTriggerListener.Get(item).onDown = (go) =>
            {
                UIBase<AccessoriesTipsUI>.Instance.ShowTipsInfo(itemID, obj.transform, new Vector3(0, 50, 0));

            };
            EventTriggerListener.Get(item).onUp = (go) =>
            {
                UIBase<AccessoriesTipsUI>.Instance.HideTipsInfo();
            };
        }

        /// <summary>
        /// Shows only the shadow at exType minus 1. For example, exType 2 shows child "2". An
        /// exType outside 1 to 3 hides all three.
        /// </summary>
        public void SetExShadowState()
        {
            for (int i = 0; i < exShadowList.Count; i++)
            {
                exShadowList[i].SetActive(i == exType - 1);
            }
        }
    }
    /// <summary>
    /// Keeps the clone and its images for one map point so ClearPoints can destroy it on the next
    /// rebuild.
    /// </summary>
    public class PointItem
    {
        public GameObject obj;
        public Image image;
        public Image startLight;
    }
}
