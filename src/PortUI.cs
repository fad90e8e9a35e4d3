/*
 * Drives the port screen: it wires its buttons on load, refreshes counters, badges and button
 * states each time it becomes visible, and tears down the panels it opened when unloaded.
 * SetController must already have supplied the port, building, battle-log and match controllers,
 * because OnLoad and OnVisible call into them directly. While the screen is visible, a coroutine
 * started in OnVisible keeps the guide button placed over the airport building, and OnDisVisible
 * stops it. The DefendShips event, registered on load and removed on unload, updates the defend
 * button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Game.Config;
using Game.Event;
using Game.UI;
using Manager;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PortUI : UIBase<PortUI>
{
    /// <summary>
    /// Handle of the polling coroutine, kept so OnDisVisible can stop the same instance that
    /// OnVisible started.
    /// </summary>
    private Coroutine jishiqiCoroutine;
    private PortController portController;
    private BuildingController buildingController;
    private BattleLogController battleLogController;
    private MatchController matchController;
    private Text diamondText;
    private Transform resParent;
    /// <summary>
    /// Remembered build-badge state, so UpdateFlag can apply it again after the screen loads or
    /// reappears.
    /// </summary>
    private bool hasCanBuild;
    private GameEvent mEvent;
    private GameObject guideButton;
    private GameObject defendButton;
    /// <summary>
    /// Function-open configs whose interfaceType equals this screen's ComponentName, rebuilt on
    /// each load and cleared on unload.
    /// </summary>
    private List<FunctionOpenConfig> openConfigList = new List<FunctionOpenConfig>();

    public override string ComponentName
    {
        get { return "Port_UI"; }
    }

    protected override string ComponentPath
    {
        get { return "Port_UI"; }
    }

    public override EnumUIType ComponentType
    {
        get { return EnumUIType.Camp; }
    }

    public override void SetController(Controller c)
    {
        // The match uses the exact runtime type, so an instance of a subclass of any of these
        // controllers is ignored.
        Type type = c.GetType();
        if (type == typeof (PortController))
        {
            this.portController = c as PortController;
        }
        else if (type == typeof (BuildingController))
        {
            this.buildingController = c as BuildingController;
        }
        else if (type == typeof(BattleLogController))
        {
            this.battleLogController = c as BattleLogController;
        }
        else if (type == typeof(MatchController))
        {
            this.matchController = c as MatchController;
        }
    }

    protected override void OnLoad()
    {
        //根据事件进行界面刷新
        EventCenter.Instance.RegisterListener(EnumEventType.DefendShips, UpdateDefend);
        this.resParent = GetUIObject("R_resource/Res").transform;
        this.diamondText = GetUIObject("R_resource/floor_Diamonds/Text_in").GetComponent<Text>();
        PointerEventTrigger.Get(GetUIObject("R_resource/floor_Diamonds")).onDown = CommonFunction.OnClickShowTips;
        PointerEventTrigger.Get(GetUIObject("R_resource/floor_Diamonds")).onUp = CommonFunction.OnClickCloseTips;
        this.guideButton = GetUIObject("aaa/button");
        EventTriggerListener.Get(guideButton).onClick = OnClickGuideButton;
        var buildingBtn = GetUIObject("buildingButton/button");
        EventTriggerListener.Get(buildingBtn).onClick = OnClickBuildingButton;
        var BackBtn = GetUIObject("Title_noclose/CloseBtn");
        EventTriggerListener.Get(BackBtn).onClick = OnClickBackButton;
        var battleLogBtn = GetUIObject("rightBtns/battleLogBtn");
        EventTriggerListener.Get(battleLogBtn).onClick = OnClickBattleLogBtn;
        this.defendButton = GetUIObject("rightBtns/defend");
        EventTriggerListener.Get(defendButton).onClick = OnClickDefendButton;
        var repairButton = GetUIObject("rightBtns/repair");
        EventTriggerListener.Get(repairButton).onClick = OnClickRepairButton;
        var battleButton = GetUIObject("battleButton/icon");
        EventTriggerListener.Get(battleButton).onClick = OnClickBattleButton;
        // This must run before ShowLockTipInfo, which reads openConfigList. The battle-log button
        // is hidden when that check returns true with its flag set to false.
        GetFunctionOpenData();
        var isClosed = portController.ShowLockTipInfo(openConfigList, 8, false);
        battleLogBtn.SetActive(!isClosed);
        SetPvpNum();
    }

    public void SetPvpNum()
    {
        var someSomeText = GetUIObject("battleButton/num/txt").GetComponent<Text>();
        if (someSomeText != null)
        {
            var site = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11019100);
            // The remaining and added match counts are summed and shown over a fixed 5, so 3
            // remaining plus 1 added shows "4/5".
            site.SetText(someSomeText, (matchController.RemainTimes+matchController.AddTimes)+ "/5");
        }
        else
        {
            someSomeText.text = (matchController.RemainTimes + matchController.AddTimes) + "/5";
        }
    }

    protected override void OnUnLoad()
    {
        // ResourceItemUI and BuildingUI are shown by OnVisible, so they are unloaded here together
        // with this screen.
        if (ResourceItemUI.Instance.IsLoad)
        {
            ResourceItemUI.Instance.SetVisible(false);
            ResourceItemUI.Instance.UnLoad();
        }
        EventCenter.Instance.UnRegisterListener(EnumEventType.DefendShips, UpdateDefend);
        if (BuildingUI.Instance.IsLoad)
        {
            BuildingUI.Instance.UnLoad();
        }
        base.OnUnLoad();
        this.openConfigList.Clear();
    }

    /// <summary>
    /// Runs until OnDisVisible stops it, repositioning the guide button every 0.1 seconds.
    /// </summary>
    IEnumerator jishiqi()
    {
        while (true)
        {
            UpdateGuideButton();
            yield return new WaitForSeconds(0.1f);
        }
    }

    private void UpdateGuideButton()
    {
        // Hiding is done by scaling to zero instead of deactivating, so the polling keeps running
        // and the button reappears on the next tick once the guide is visible.
        if (GuideUI.Instance.IsVisible && guideButton.transform.childCount > 0)
        {
            GameObject airport  = GameObject.Find("CampRoot/SceneRoot/MapNode/BuildNode/airport_01");
            if (airport != null)
            {
                // Projects the airport's world position to main-camera viewport coordinates, then
                // back into the world through the UI camera. This pins the button over the
                // building as the main camera moves.
                Vector3 worldPos = Camera.main.WorldToViewportPoint(airport.transform.position);
                var c = thisTransform.parent.Find("UICamera").GetComponent<Camera>();
                guideButton.transform.position = c.ViewportToWorldPoint(worldPos);
            }
            guideButton.transform.localScale = Vector3.one;
        }
        else
        {
            guideButton.transform.localScale = Vector3.zero;
        }
    }


    protected override void OnVisible()
    {
        // A new coroutine starts on every show. It is stopped in OnDisVisible.
        this.jishiqiCoroutine = CoroutineManager.Instance.StartCoroutine(this.jishiqi());
        BuildingUI.Instance.SetVisible(true);
        ResourceItemUI.Instance.ShowUI(this.resParent, true);
 
        GetUIObject("R_resource").GetComponent<DOTweenAnimation>().DORestart();
        CameraController.Instance.IsAllowMove = true;
        UpdateDiamond();
        UpdateEngineeringBay();
        UpdateFlag();
        UpdateLogTiShi();
        this.buildingController.HideEffectUI();
        // The same event object carries true here and false in OnDisVisible, so listeners can tell
        // show from hide.
        this.mEvent.Param = true;
        EventCenter.Instance.SendEvent(EnumEventType.TransportShip, this.mEvent);
        EventCenter.Instance.SendEvent(EnumEventType.DefendShips, this.mEvent);
        UpdateFunctionBtn();
        // This is a direct refresh with a fresh event whose contents UpdateDefend does not read.
        UpdateDefend(new GameEvent());
        UpdateRepairBtn();
        if (DormitoryController.DormitoryRoot)
        {
            DormitoryController.DormitoryRoot.SetActive(false);
        }
        EventCenter.Instance.SendEvent(EnumEventType.GuideMoveNext);
    }

    public void UpdateRepairBtn()
    {
        List<BuildingProfile> BProfileList = UserManager.Instance.GetConstructionList();
        Dictionary<int, long> dict = new Dictionary<int, long>();
        bool isrepair = false;
        foreach (var t in BProfileList)
        {
                if (t.CurrentHp < t.MaxHp)
                {
                    isrepair = true;
                    break;
                }

        }
        GameObject repair = GetUIObject("rightBtns/repair");
        repair.SetActive(false);
    }

    /// <summary>
    /// A hide request while already hidden returns before base.SetVisible, so a repeated hide does
    /// not reach the base class again.
    /// </summary>
    public override void SetVisible(bool mVisible, int layer = 0)
    {
        if (mVisible == false && IsVisible == false)
        {
            return;
        }
        base.SetVisible(mVisible, layer);
    }

    protected override void OnDisVisible()
    {
        if (this.jishiqiCoroutine != null)
        {
            CoroutineManager.Instance.StopCoroutine(this.jishiqiCoroutine);
        }
        BuildingUI.Instance.SetVisible(false);
        EnemyPortController.isRetreat = false;
        this.mEvent.Param = false;
        EventCenter.Instance.SendEvent(EnumEventType.TransportShip, this.mEvent);
    }

    private void GetFunctionOpenData()
    {
        // The list is cleared first so that loading again does not add duplicate configs.
        this.openConfigList.Clear();
        var eachData = Singleton<DataCenter>.Instance.GetConfigList<FunctionOpenConfig>();
        for (int i = 0; i < eachData.Count; i++)
        {
            var config = eachData[i] as FunctionOpenConfig;
            if (config.interfaceType == this.ComponentName)
            {
                this.openConfigList.Add(config);
            }
        }
    }
    
    /// <summary>
    /// This is called both by the DefendShips event and from OnVisible. When the player has no
    /// building of type 14000, or one of that type still has build time left, the defend button is
    /// hidden.
    /// </summary>
    public void UpdateDefend(GameEvent e)
    {
        bool ishave = UserManager.Instance.IsHaveTypeConstruction(14000);
        if (ishave)
        {
            var construction = UserManager.Instance.GetConstructionList();
            foreach (var VARIABLE in construction)
            {
                if (VARIABLE.Type == 14000 && VARIABLE.BuildTLeftime >0)
                {
                    defendButton.SetActive(false);
                    return;
                }
            }
            defendButton.SetActive(true);

            FormationProfile profile =
                UserManager.Instance.GetFormationProfileWithDefend();
            // Without a defend formation, the button stays visible but its counter text is left
            // unchanged.
            if (profile == null)
            {
                return;
            }
            var misconfig = Singleton<DataCenter>.Instance.GetConfigData<MiscellaneousConfig>(49);
            var defendlevel = UserManager.Instance.GetBuildingLevel(14000);
            int count = 0;
            // Counts the thresholds the defend building's level has reached. With itemids 1, 5 and
            // 10 and level 6, count is 2, so a formation of 3 ships shows "3/2".
            for (int i = 0; i < misconfig.itemList.Count; i++)
            {
                if (defendlevel >= misconfig.itemList[i].itemid)
                {
                    count++;
                }
            }
            if (GetUIObject("rightBtns/defend/num").GetComponent<Text>() != null)
            {
                var someSite = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11019101);
                someSite.SetText(GetUIObject("rightBtns/defend/num").GetComponent<Text>(), profile.WarshipGroup.Count + "/" + count);
            }
            else
            {
                GetUIObject("rightBtns/defend/num").GetComponent<Text>().text = profile.WarshipGroup.Count + "/" + count;
            }
        }
        else
        {
            defendButton.SetActive(false);
        }
    }

    public void UpdateFunctionBtn()
    {
        // This is public and may run before the UI objects exist, so it does nothing until the
        // screen is loaded.
        if (this.isLoaded == false)
        {
            return;
        }

        for (int i = 0; i < openConfigList.Count; i++)
        {
            portController.GetFunctionOpenBtnState(thisTransform, openConfigList[i]);
        }
    }

    public void SetBuildRedFlag(bool show)
    {
        // The flag is stored even when the screen is not loaded, and UpdateFlag in OnVisible
        // applies it later.
        this.hasCanBuild = show;
        UpdateFlag();
    }

    public void CheckEnemyStatus(bool result)
    {
        // The result argument is not read. This always switches from the port screen to the match
        // screen.
        MatchUI.Instance.SetVisible(true);
        PortUI.Instance.SetVisible(false);
    }

    private void UpdateFlag()
    {
        if (this.isLoaded == false)
        {
            return;
        }
        GetUIObject("buildingButton/button/tishi").SetActive(this.hasCanBuild);
    }

    private void UpdateLogTiShi()
    {
        // The badge starts hidden, and it stays hidden when no battle-log controller has been set.
        GetUIObject("rightBtns/battleLogBtn/tishi").SetActive(false);
        if (this.battleLogController == null)
        {
            return;
        }

        int LogCount = (this.battleLogController.AttackLogInfoList == null
            ? 0
            : this.battleLogController.AttackLogInfoList.Count);
        LogCount += (this.battleLogController.DefenceLogInfoList == null
            ? 0
            : this.battleLogController.DefenceLogInfoList.Count);
        bool UnLook = false;
        // Gathers the distinct log ids from both the attack and defence lists, each cast to int.
        List<int> IdList = new List<int>();
        if (this.battleLogController.AttackLogInfoList != null)
        {
            for (int i = 0; i < this.battleLogController.AttackLogInfoList.Count; i++)
            {
                if (!IdList.Contains((int) this.battleLogController.AttackLogInfoList[i].id))
                {
                    IdList.Add((int) this.battleLogController.AttackLogInfoList[i].id);
                }
            }
        }
        if (this.battleLogController.DefenceLogInfoList != null)
        {
            for (int i = 0; i < this.battleLogController.DefenceLogInfoList.Count; i++)
            {
                if (!IdList.Contains((int) this.battleLogController.DefenceLogInfoList[i].id))
                {
                    IdList.Add((int) this.battleLogController.DefenceLogInfoList[i].id);
                }
            }
        }

        // With no stored value yet, any log id at all turns the badge on.
        if (!PlayerPrefs.HasKey("gwzb"))
        {
            if (IdList.Count > 0)
            {
                GetUIObject("rightBtns/battleLogBtn/tishi").SetActive(true);
            }

        }
        else
        {
            string State = PlayerPrefs.GetString("gwzb");
            if (IdList.Count == 0)
            {
                GetUIObject("rightBtns/battleLogBtn/tishi").SetActive(false);
            }
            else
            {
                for (int i = 0; i < IdList.Count; i++)
                {
                    // Contains is a substring test on the whole stored string. For example, id 12
                    // counts as already seen when the stored value is "123_5".
                    if (!State.Contains(IdList[i] + string.Empty))
                    {
                        GetUIObject("rightBtns/battleLogBtn/tishi").SetActive(true);
                        break;
                    }
                }
            }
        }
        // Whenever the badge is shown, the current ids are saved, so the next refresh hides it
        // unless a new id has arrived.
        if (GetUIObject("rightBtns/battleLogBtn/tishi").activeSelf)
        {
            string State = string.Empty;
            for (int i = 0; i < IdList.Count; i++)
            {
                // Joins the ids with underscores, so [3, 7, 9] becomes "3_7_9".
                if (State == string.Empty)
                {
                    State += IdList[i];
                }
                else
                {
                    State += "_" + IdList[i];
                }
            }
            PlayerPrefs.SetString("gwzb", State);
        }
    }

    public void UpdateDiamond()
    {
        if (diamondText != null)
        {
            var diamondsite = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11019102);
            diamondsite.SetText(this.diamondText, UserManager.Instance.GetAllDiamond().ToString());
        }
        else
        {
            this.diamondText.text = UserManager.Instance.GetAllDiamond().ToString();
        }
    }

    public void UpdateEngineeringBay()
    {
        uint amount = UserManager.Instance.GetEngineeringAmount();
        // Both values are unsigned, so an under-building count larger than the amount wraps to a
        // very large number instead of going negative. With an amount of 3 and 1 under building,
        // the text shows "2/3".
        uint inuseamount = amount - UserManager.Instance.GetUnderBuildingCount();
        Text m_Text = GetUIObject("LeftBtns/EngineeringBay/Text").GetComponent<Text>();
        if (m_Text != null)
        {
            var someSite = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11019103);
            someSite.SetText(m_Text, inuseamount + "/" + amount);
        }
        else
        {
            m_Text.text = inuseamount + "/" + amount;
        }
    }

    void OnClickBuildingButton(PointerEventData eventData)
    {
        UIManager.Instance.Forward(BuildingListUI.Instance);
    }
    private void OnClickGuideButton(PointerEventData eventData)
    {
        Debug.Log("碘酒");
        buildingController.OtherClick();
    }

    void OnClickBackButton(PointerEventData eventData)
    {
        // Leaves the port by loading the camp scene asynchronously, with "LoadingScene" passed as
        // the loading scene name.
        GameSceneManager.Instance.LoadSceneAsync(GameSceneManager.CampScene, false, null,
            "LoadingScene");
    }

    void OnClickBattleLogBtn(PointerEventData data)
    {
       
        UIManager.Instance.Forward(BattleLogUI.Instance);

    }

    void OnClickBattleButton(PointerEventData eventData)
    {
     
        // This is the same lock check used in OnLoad, here with the flag set to true. When it
        // reports the function closed, no selection-cancel event or enemy-status request is sent.
        bool isClosed = portController.ShowLockTipInfo(openConfigList, 8, true);
        if (isClosed)
        {
            return;
        }
        EventCenter.Instance.SendEvent(EnumEventType.PortCancelSelect);
        portController.CheckEnemyStatus_Req();
    }

    void OnClickDefendButton(PointerEventData eventData)
    {
        UIManager.Instance.Forward(GuideTeamUI.Instance);
    }

    void OnClickRepairButton(PointerEventData eventData)
    {
        buildingController.SendRepairAllRequest();
    }
}
