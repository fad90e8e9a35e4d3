/*
 * Drives the research screen: six tab buttons on the left and a content area that shows one
 * sub-panel, build or dismantle, at a time. OnLoad caches the title, back button, tab group and
 * content nodes. It wires every tab and the back button to one OnClick handler, which routes by
 * the pressed object's name. A tab press goes through ClickLeftBtn to SetBtnStatus, which swaps
 * tab animations, locks input until the new tab's animation ends, and has InitUIByResearchType
 * hide the open sub-panel before showing the new one. OnVisible starts background music and opens
 * the build tab.
 */
using Game.Config;
using Game.Event;
using Game.UI;
using Newtonsoft.Json;
using Summoner;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class ResearchUI : UIBase<ResearchUI>
{
    #region 内部类
    /// <summary>
    /// Enum values double as indexes into selectBtnList and as the digit read from a tab's name
    /// minus one, so Building is tab 1 and Dismantle is tab 2.
    /// </summary>
    public enum EnumResearchType
    {
        Building = 0, //建造枢舰
        Dismantle,    //拆解
        WeaponArm,    //武装模块
        ShipFix       //船修
    };
    #endregion

    #region 变量
    /// <summary>
    /// Cached UI nodes keyed by their path name; filled in OnLoad and read for the back-button
    /// toggle and for placing sub-panels under Content.
    /// </summary>
    private Dictionary<string, GameObject> uiNodeDic = new Dictionary<string, GameObject>();
    /// <summary>
    /// One entry per left tab, in tab order, so index i holds the tab whose name ends in i+1.
    /// </summary>
    private List<BtnChildObjData> selectBtnList = new List<BtnChildObjData>();
    /// <summary>
    /// Input lock: cleared when a tab switch starts, and set again when the new tab's animation
    /// reports completion or when the screen is hidden.
    /// </summary>
    private bool isCanClick = true;
    /// <summary>
    /// Index of the highlighted tab; SetBtnStatus reads it to play the old tab's back animation
    /// before replacing it.
    /// </summary>
    private EnumResearchType curResearchType = EnumResearchType.Building;

    private ResearchController controller;
    private GameObject buildChildObj;
    private GameObject dismantleChildObj;
    private GameObject assemblyChildObj;
    #endregion

    #region 属性
    public override string ComponentName
    {
        get { return "ResearchUI"; }
    }

    protected override string ComponentPath
    {
        get { return "ResearchUI"; }
    }

    public override EnumUIType ComponentType
    {
        get { return EnumUIType.Camp; }
    }
    #endregion

    public override void SetController(Controller c)
    {
        controller = c as ResearchController;
    }

    public ResearchController GetController()
    {
        return controller;
    }

    protected override void OnUnLoad()
    {
        uiNodeDic.Clear();
        selectBtnList.Clear();
    }

    protected override void OnVisible()
    {
        // Music config entry 1003 names the track, and its resolved info is sent as a PlayBGM
        // event rather than played here.
        MusicConfig config = DataCenter.Instance.GetConfigData<MusicConfig>(1003);
        MusicInfo musicInfo = MusicInfo.Instance.GetMusicInfo(config.name);
        EventCenter.Instance.SendEvent(EnumEventType.PlayBGM, musicInfo);


        //初始化建造选项列表
        controller.InitBuildList();

        //可以设置左侧锚点
        SetBtnStatus((int)EnumResearchType.Building);
    }

    //隐藏时
    protected override void OnDisVisible()
    {
        controller.SelectedList.Clear();
        //开启中的UI全部关掉
        ResetAllUI();
        // Unlocks input in case the screen was hidden before a tab animation reported completion.
        isCanClick = true;
    }

    protected override void OnLoad()
    {
        uiNodeDic.Clear();
        // Every node is looked up from the parent of Title_noclose, so all four paths are relative
        // to that shared root.
        Transform parent = GetUIObject("Title_noclose").transform.parent;
        uiNodeDic.Add("Title_noclose", GetUIObject(parent, "Title_noclose"));
        uiNodeDic.Add("But_back", GetUIObject(parent, "Title_noclose/But_back"));
        uiNodeDic.Add("Label_group", GetUIObject(parent, "Label_group"));
        uiNodeDic.Add("Content", GetUIObject(parent, "Content"));

        // Builds the tab entries from Label_group/Label_item1 through Label_item6.
        GetLeftSelectBtnGroup(parent, "Label_group/Label_item");
        PointerEventTrigger.Get(uiNodeDic["But_back"]).onClick = OnClick;

        // The three sub-panel prefabs are loaded synchronously and kept inactive; the build and
        // dismantle references are later replaced by the instances found under Content.
        buildChildObj = AssetManager.LoadGameObjectSync("ResearchBuild");
        buildChildObj.SetActive(false);

        dismantleChildObj = AssetManager.LoadGameObjectSync("ResearchDismantle");
        dismantleChildObj.SetActive(false);

        assemblyChildObj = AssetManager.LoadGameObjectSync("ResearchAssembly");
        assemblyChildObj.SetActive(false);
        RefreshCreateNum();
    }

    private void GetLeftSelectBtnGroup(Transform root, string path)
    {
        GameObject btnLabel = null;
        GameObject blackLabel = null;
        selectBtnList.Clear();

        // Tab numbers are 1-based in the hierarchy, so list entry i-1 holds tab i. Only But_Label
        // gets a click handler; the black label is stored as it is.
        for (int i = 1; i <= 6; i++)
        {
            Animation anim = GetUIObject(root, path + i).transform.GetComponent<Animation>();
            AnimationCallUI animCallUI = GetUIObject(root, path + i).transform.GetComponent<AnimationCallUI>();
            btnLabel = GetUIObject(root, path + i + "/Button_group/But_Label");
            blackLabel = GetUIObject(root, path + i + "/Button_group/But_Label_black");
            BtnChildObjData btnData = new BtnChildObjData(btnLabel, blackLabel, animCallUI, anim);
            selectBtnList.Add(btnData);
            PointerEventTrigger.Get(btnLabel).onClick = OnClick;
        }
    }

    public void RefreshCreateNum()
    {
    }

    /// <summary>
    /// 设置造船类型
    /// </summary>
    public void SetCurResearchType(int index)
    {
        curResearchType = (EnumResearchType)index;
    }

    /// <summary>
    /// 回调用
    /// </summary>
    /// <param name="data"></param>
    private void OnClick(PointerEventData data)
    {
        // Handlers are told apart only by the pressed object's name, so renaming a button in the
        // prefab disconnects it from this method.
        GameObject go = data.pointerPress;
        if (go != null)
        {
            if (go.name == "But_Label")
            {
                OldVersionVoiceInfo info = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Switch", "Ingame_Ship");
                EventCenter.Instance.SendEvent(EnumEventType.OldVersionVoice, info);

                ClickLeftBtn(go);
            }
            else if (go.name == "But_back")
            {
                // The back button is ignored while a tab animation is running.
                if (!isCanClick)
                {
                    return;
                }

                // Before stepping back in the UI stack, the harvest-access check result is
                // broadcast as a ResearchFlag event.
                bool isShowHighBtn = ResearchController.CheckCanHarvestAccesst();
                EventCenter.Instance.SendEvent(EnumEventType.ResearchFlag, isShowHighBtn);

                UIManager.Instance.Backward();
            }
            else
            {
                UDebug.Log("Click object is exist ,object name = " + go.name);
            }
        }
    }

    private void ClickLeftBtn(GameObject obj)
    {
        // The tab number is the single character at position 10 of the button's grandparent name,
        // read as 1-based; a name with 2 there gives newIndex 1, which is Dismantle.
        string objName = obj.transform.parent.parent.name;//Label1~4
        string index = objName.Substring(10, 1);

        int newIndex = Convert.ToInt32(index) - 1;
        int curIndex = (int)curResearchType;

        if (newIndex == curIndex)
        {//当前已经点击打造，返回
            return;
        }

        // Tabs 3 to 6 (WeaponArm, ShipFix and the two tabs without an enum value) only show a
        // not-available tip and never become the current tab.
        if (newIndex >= (int)EnumResearchType.WeaponArm)
        {
            TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(7112);
            UIBase<ShowTipsUI>.Instance.ShowTips(config.text, 1);
            return;
        }

        SetBtnStatus(newIndex);
    }

    /// <summary>
    /// 设置左侧按钮
    /// </summary>
    /// <param name="index">当前点击的条目</param>
    private void SetBtnStatus(int index)
    {
        // Rejects switches while locked, including the one OnVisible requests.
        if (!isCanClick)
        {
            return;
        }

        isCanClick = false;
        // The current tab plays its back animation and the chosen tab its start animation; the
        // chosen tab's completion callback is what unlocks input again.
        Util.PlayStartOrBackAnimation(selectBtnList[(int)curResearchType].Anim, "Label_item", true);
        Util.PlayStartOrBackAnimation(selectBtnList[index].Anim, "Label_item", false);

        selectBtnList[index].AnimCallUI.onItemPlayAnimationComplete = (GameObject obj) =>
        {
            isCanClick = true;
        };

        // The sub-panel swaps at once, without waiting for the animation; the new index is stored
        // afterwards.
        InitUIByResearchType((index));
        curResearchType = (EnumResearchType)index;
    }

    /// <summary>
    /// 设置左侧选项按钮显示
    /// </summary>
    /// <param name="isFirst"></param>
    public void IsShowFirstUI(bool isFirst)
    {
        // true shows the back button and unmasks every tab; false hides the back button and masks
        // every tab except the current one.
        uiNodeDic["But_back"].SetActive(isFirst);

        if (isFirst)
        {//显示左侧选项界面
            for (int i = 0; i < selectBtnList.Count; i++)
            {
                selectBtnList[i].Mask.SetActive(false);
            }
        }
        else
        {
            for (int i = 0; i < selectBtnList.Count; i++)
            {
                if (i != (int)curResearchType)
                {
                    selectBtnList[i].Mask.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// 根据类型切换界面
    /// </summary>
    /// <param name="index"></param>
    public void InitUIByResearchType(int index)
    {
        // Building and Dismantle each open a sub-panel under Content.
        if (index == (int)EnumResearchType.Building)
        {//打造
            InitBuildingUI();
        }
        else if (index == (int)EnumResearchType.Dismantle)
        {//拆解
            InitDismantleUI();
        }
        else if (index == (int)EnumResearchType.WeaponArm)
        {//武装模块
        }
    }

    #region 打造界面
    private void InitBuildingUI()
    {
        ResetAllUI();

        // The instance placed under Content replaces the reference loaded in OnLoad, and
        // ResetAllUI checks that instance the next time.
        UIBase<ResearchBuild>.Instance.ShowUI(uiNodeDic["Content"].transform);
        buildChildObj = GetUIObject(uiNodeDic["Content"].transform, "ResearchBuild");
    }
    #endregion

    #region 拆解
    private void InitDismantleUI()
    {
        ResetAllUI();

        UIBase<ResearchDismantle>.Instance.OpenUI(uiNodeDic["Content"].transform);
        dismantleChildObj = GetUIObject(uiNodeDic["Content"].transform, "ResearchDismantle");
    }
    #endregion

    //重置打开的界面，左侧按钮更换的时候用
    private void ResetAllUI()
    {
        //建造
        if (buildChildObj != null && buildChildObj.activeInHierarchy)
        {
            // Each sub-panel is hidden only if its tracked object is non-null and active in the
            // hierarchy.
            UIBase<ResearchBuild>.Instance.SetVisible(false);
        }

        if (dismantleChildObj != null && dismantleChildObj.activeInHierarchy)
        {
            UIBase<ResearchDismantle>.Instance.SetVisible(false);
        }
    }
}
