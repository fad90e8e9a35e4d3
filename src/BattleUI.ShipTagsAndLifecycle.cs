/*
 * Builds and tears down the battle screen and drives the small ship-count tag dots for both
 * fleets. OnLoad reads the level config through the controller, caches UI nodes in uiNodeDic,
 * wires click handlers and spawns the player's formation. OnVisible and OnDisVisible switch parts
 * of the HUD by battle type and guide progress. OnUnLoad stops every coroutine registered through
 * AddCoroutine, releases loaded assets, unregisters event listeners and resets state so the next
 * OnLoad starts clean. Blood bars live in bloodManageDic, which the lookup and coverage-tip
 * methods read and which OnLoad and OnUnLoad empty.
 */
using DG.Tweening;
using Game.Battle;
using Game.Config;
using Game.Event;
using Game.UI;
using Manager;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Animation = UnityEngine.Animation;
using Object = UnityEngine.Object;

public partial class BattleUI : UIBase<BattleUI>
{
    #region 舰队船警示标志初始化函数
    /// <summary>
    /// 设置敌人数量
    /// </summary>
    private void SetEnemyTagNum()
    {
        // Adds up the monsters in every formation of the level, e.g. two formations with 3 and 4
        // monsters give EnemyTagNum = 7; mLevelConfig must already be set by OnLoad.
        int sum = 0;
        for (int i = 0; i < mLevelConfig.MonsterList.Count; i++)
        {
            // Each entry of the level's MonsterList is a formation id, and each formation holds
            // its own MonsterList.
            MonsterFormationConfig battleConfig = DataCenter.Instance.GetConfigData<MonsterFormationConfig>(mLevelConfig.MonsterList[i]);
            sum += battleConfig.MonsterList.Count;
        }
        // An empty level list gives 0, so LoadShipTag then creates no enemy tags.
        EnemyTagNum = sum;
    }

    /// <summary>
    /// 加载舰船标识
    /// </summary>
    private void LoadShipTag()
    {
        //我方
        sefShipTagList.Clear();
        // One pooled dot per allied ship, all starting in the not-yet-born state.
        for (int i = 0; i < SelfTagNum; i++)
        {
            // The loaded object is not parented here, so position and scale are reset by hand
            // below.
            GameObject tagObj = Summoner.AssetManager.LoadGameObjectPooledSync("TCBItem");
            tagObj.transform.localPosition = Vector3.zero;
            tagObj.transform.localScale = Vector3.one;
            // The index becomes the object name; StoreShipTag later renames it back to the prefab
            // name before releasing it.
            tagObj.name = i.ToString();
            ShipTagDot dot = new ShipTagDot(tagObj);
            // Team 0 selects the allied sprite set in SetShipTagDot.
            SetShipTagDot(dot, 0, EnumShipAliveStatus.notBorth);
            sefShipTagList.Add(dot);
        }
        //敌方
        enemyShipTagList.Clear();
        // EnemyTagNum must be computed by SetEnemyTagNum first, or this loop uses whatever value
        // the field already holds.
        for (int i = 0; i < EnemyTagNum; i++)
        {
            GameObject tagObj = Summoner.AssetManager.LoadGameObjectPooledSync("TCBItem");
            tagObj.transform.localPosition = Vector3.zero;
            tagObj.transform.localScale = Vector3.one;
            tagObj.name = i.ToString();
            ShipTagDot dot = new ShipTagDot(tagObj);
            // Any team id other than 0 selects the enemy sprite set.
            SetShipTagDot(dot, 1, EnumShipAliveStatus.notBorth);
            enemyShipTagList.Add(dot);
        }
    }
    /// <summary>
    /// Picks the dot's sprite from team and alive status. Allied dots always end at scale (1,1,1).
    /// Enemy dots that are unborn or dead are mirrored with x = -1, and only a living enemy is
    /// unmirrored. A status outside the three handled values leaves the sprite unchanged.
    /// </summary>
    private void SetShipTagDot(ShipTagDot dot, int teamId, EnumShipAliveStatus status)
    {
        // Team 0 is the player's side, as in LoadShipTag.
        if (teamId == 0)//我方
        {
            if (status == EnumShipAliveStatus.notBorth)
            {
                dot.img.sprite = Summoner.AssetManager.FetchSpriteSync("SP_and_Card", "blood_liveno2");
            }
            else if (status == EnumShipAliveStatus.isBorth)
            {
                // A living allied ship gets its own sprite, which differs from the enemy's living
                // sprite.
                dot.img.sprite = Summoner.AssetManager.FetchSpriteSync("SP_and_Card", "blood_live3");
            }
            else if (status == EnumShipAliveStatus.death)
            {
                dot.img.sprite = Summoner.AssetManager.FetchSpriteSync("SP_and_Card", "blood_liveno2");
            }
            // Reset on every call, so a dot reused from the pool never keeps a mirrored scale.
            dot.img.transform.localScale = new Vector3(1, 1, 1);
        }
        else//敌方
        {
            if (status == EnumShipAliveStatus.notBorth)
            {
                dot.img.sprite = Summoner.AssetManager.FetchSpriteSync("SP_and_Card", "blood_liveno2");
                // The shared "no ship" sprite is flipped for the enemy side, so it faces the other
                // way.
                dot.img.transform.localScale = new Vector3(-1, 1, 1);
            }
            else if (status == EnumShipAliveStatus.isBorth)
            {
                dot.img.sprite = Summoner.AssetManager.FetchSpriteSync("SP_and_Card", "blood_live2");
                // Scale is restored here because an earlier unborn or dead state may have left it
                // at -1.
                dot.img.transform.localScale = new Vector3(1, 1, 1);
            }
            else if (status == EnumShipAliveStatus.death)
            {
                dot.img.sprite = Summoner.AssetManager.FetchSpriteSync("SP_and_Card", "blood_liveno2");
                dot.img.transform.localScale = new Vector3(-1, 1, 1);
            }
        }
    }
    /// <summary>
    /// 清理舰船标识
    /// </summary>
    private void StoreShipTag()
    {
        // Walks every child of leftShips and then of rightShips and hands each one back to the
        // asset manager.
        for (int i = 0; i < leftShips.transform.childCount; i++)
        {
            // Restores the name the pooled object was loaded under, undoing the index name set in
            // LoadShipTag.
            leftShips.transform.GetChild(i).gameObject.name = "TCBItem";
            Summoner.AssetManager.DeleteAsset(leftShips.transform.GetChild(i).gameObject);
        }
        for (int i = 0; i < rightShips.transform.childCount; i++)
        {
            rightShips.transform.GetChild(i).gameObject.name = "TCBItem";
            Summoner.AssetManager.DeleteAsset(rightShips.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Fires the view node's click handler with null event data, the same path a real tap takes; it
    /// needs OnLoad to have added "view" to uiNodeDic.
    /// </summary>
    internal void ClickView()
    {
        PointerEventTrigger.Get(uiNodeDic["view"]).OnPointerClick(null);
    }
    #endregion
    /// <summary>
    /// Same string as ComponentPath below.
    /// </summary>
    public override string ComponentName
    {
        get { return "BattleUI"; }
    }

    /// <summary>
    /// Read-only from outside; OnDisVisible resets the backing field to false.
    /// </summary>
    public bool IsCardShown
    {
        get { return _isCardShown; }
    }

    /// <summary>
    /// The as cast leaves controller null for any other Controller type, and OnLoad then fails when
    /// it asks the controller for the level point.
    /// </summary>
    public override void SetController(Controller c)
    {
        controller = c as BattleController;
    }

    protected override string ComponentPath
    {
        get { return "BattleUI"; }
    }

    /// <summary>
    /// Reports PVE no matter what BattleType is set to.
    /// </summary>
    public override EnumUIType ComponentType
    {
        get { return EnumUIType.PVE; }
    }

    /// <summary>
    /// Plain pass-through to isFreezeBtn, which OnUnLoad resets to false.
    /// </summary>
    public bool IsFreezeBtn
    {
        get { return isFreezeBtn; }
        set { isFreezeBtn = value; }
    }


    /// <summary>
    /// Read by OnVisible and OnLoad to switch PVP, PVE and simulation layouts; OnUnLoad resets it
    /// to PVE.
    /// </summary>
    public EnumBattleType BattleType
    {
        get { return battleType; }
        set { battleType = value; }
    }

    public bool InitOver
    {
        get { return initOver; }
        set { initOver = value; }
    }

    /// <summary>
    /// Cleared to false by both OnLoad and OnUnLoad.
    /// </summary>
    public bool isStartPvpBattle { get; set; }

    /// <summary>
    /// Read from PlayerPrefs on every access, so a changed setting takes effect at once.
    /// </summary>
    private bool isSkipSpineAni
    {
        get
        {
            // The stored "skipRole" value defaults to 0 when the key is absent, and only a stored
            // 1 gives true; any other number gives false.
            int isSkipAni = 0;
            isSkipAni = PlayerPrefs.GetInt("skipRole", isSkipAni);
            return isSkipAni == 1;
        }
    }

    protected override void OnVisible()
    {
        // Clears blood bars left from earlier showings before building any new ones.
        ClearShipBlood();

        // Only in PVP are buildings given blood bars, one per entry in the battle controller's
        // building list.
        if (battleType == EnumBattleType.PVP)
        {
            List<IUnitController> buildingList = Game.Battle.BattleTool.Controller.buildingList;
            for (int i = 0; i < buildingList.Count; i++)
            {
                InitBloodUI(buildingList[i]);
            }
        }

        if (combat_rightup != null)
        {
            // While guide progress is at node 113 or below and the guide is not skipped, the
            // top-right panel and the auto-battle button stay hidden.
            if (UserManager.Instance.GuideNode <= 113u && !Setting.SkipGuide)
            {
                combat_rightup.gameObject.SetActive(false);
                automateAni.gameObject.SetActive(false);
            }
        }
        // Drag simulation shows only the third hint text.
        if (BattleType == EnumBattleType.SIMULATIONDRAG)
        {
            simulationInfo.SetActive(true);
            simulationInfo.transform.Find("txt1").gameObject.SetActive(false);
            simulationInfo.transform.Find("txt2").gameObject.SetActive(false);
            simulationInfo.transform.Find("txt3").gameObject.SetActive(true);
        }
        else if (BattleType == EnumBattleType.SIMULATIONDEFEND)
        {
            simulationInfo.SetActive(true);
            simulationInfo.transform.Find("txt1").gameObject.SetActive(true);
            simulationInfo.transform.Find("txt2").gameObject.SetActive(true);
            simulationInfo.transform.Find("txt3").gameObject.SetActive(false);
        }
        else
        {
            simulationInfo.SetActive(false);
            simulationInfo.transform.Find("txt1").gameObject.SetActive(false);
            simulationInfo.transform.Find("txt2").gameObject.SetActive(false);
            simulationInfo.transform.Find("txt3").gameObject.SetActive(false);
        }
    }

    protected override void OnDisVisible()
    {
        // Stops a camera change still in progress, so it cannot keep running while the screen is
        // hidden.
        if (changeCameraCoroutine != null)
        {
            CoroutineManager.Instance.StopCoroutine(changeCameraCoroutine);
        }
        changeCameraCoroutine = null;
        ClearShipBlood();
        // Resets the card-shown flag that IsCardShown reports.
        if (_isCardShown)
            _isCardShown = false;
        // Both nodes are null-checked because they are assigned only in OnLoad.
        if (backReplay != null)
        {
            backReplay.gameObject.SetActive(false);
        }
        if (CardGroup != null)
        {
            CardGroup.gameObject.SetActive(false);
        }
    }

    protected override void OnUnLoad()
    {
        // Closes and unloads the enemy port screen first if it is loaded.
        if (EnemyPortUI.Instance.IsLoad)
        {
            EnemyPortUI.Instance.SetVisible(false);
            EnemyPortUI.Instance.UnLoad();
        }

        // Stops every coroutine registered through AddCoroutine, including the delayed unload of
        // the start animation from OnLoad.
        for (int i = 0; i < coroutineList.Count; i++)
        {
            CoroutineManager.Instance.StopCoroutine(coroutineList[i]);
        }
        coroutineList.Clear();
        warShipTipOutScreenDic.Clear();
        cardGroupList.Clear();
        shipControllerDic.Clear();
        bossIndexDic.Clear();
        skillList.Clear();
        skillTarget_Que.Clear();
        enemyShipMarkingList.Clear();
        enemyShipMarkingDic.Clear();

        // Resets battle flags to their starting values for the next OnLoad.
        OnlyTimes = false;
        isPlaying = false;
        curSelectState = true;
        isAddMarkingByEvent = false;
        isStartPvpBattle = false;
        isMoveTarget = true;
        tacticsAutoModel = false;
        firstPerson = false;
        tacticsAutoModel = false;
        curShowWindowShip = null;
        maxBoss1HP = 0;
        maxBoss2HP = 0;
        currentSelectCard = null;
        curSelectTarget = null;
        cameraFollowBoss = null;
        maxDistanceShip = null;
        spineFigureConfig = null;

        StoreShipMarking();
        // Unpauses battle logic so a pause left from this battle does not carry over.
        Game.Battle.BattleTool.Controller.PauseLogic = false;
        FirstOnFire = true;
        isFreezeBtn = false;
        // Makes buttons clickable again after any freeze events.
        SetButtonIsClick(true, false);

        //获取资源相关
        foreach (KeyValuePair<string, List<GameObject>> kvp in _loadObjDict)
        {
            // Deletes each object instantiated under a loaded asset key, skipping null entries,
            // before unloading that key.
            for (int i = 0; i < kvp.Value.Count; i++)
            {
                if (kvp.Value[i] != null)
                {
                    Summoner.AssetManager.DeleteAsset(kvp.Value[i]);
                }
            }
            kvp.Value.Clear();
            // Each key is unloaded with false after its instances are gone; the list is emptied
            // first and the dictionary is cleared after the loop.
            Summoner.AssetManager.Unload(kvp.Key, false);
        }

        _loadObjDict.Clear();

        // Each handler registered during load is removed here so events from a later battle do not
        // reach this screen.
        EventCenter.Instance.UnRegisterListener(EnumEventType.AttackInfo, ReciveAttackDamage);
        EventCenter.Instance.UnRegisterListener(EnumEventType.ShipBorn, ReciveAddEnemy);
        EventCenter.Instance.UnRegisterListener(EnumEventType.ShipSelect, ReciveShipSelectEvent);
        EventCenter.Instance.UnRegisterListener(EnumEventType.BattleTime, ReciveBattleTimeEvent);
        EventCenter.Instance.UnRegisterListener(EnumEventType.ShipRemove, ReciveRemoveShipEvent);
        EventCenter.Instance.UnRegisterListener(EnumEventType.SkillCD, ReciveSkillCDEvent);
        EventCenter.Instance.UnRegisterListener(EnumEventType.SkillUse, ReciveSkillUseEvent);
        EventCenter.Instance.UnRegisterListener(EnumEventType.SkillInfo, ReciveSkillDamageEvent);
        EventCenter.Instance.UnRegisterListener(EnumEventType.CancelSelect, ReciveCancelSelected);
        EventCenter.Instance.UnRegisterListener(EnumEventType.ConstantDamage, ReciveBuffDamageEvent);

        EventCenter.Instance.UnRegisterListener(EnumEventType.BuffAdd, AddBuffIcon);
        EventCenter.Instance.UnRegisterListener(EnumEventType.BuffRemove, RemoveBuffIcon);
        EventCenter.Instance.UnRegisterListener(EnumEventType.BattleEndFollowCamera, BattleEndFollowCamera);
        EventCenter.Instance.UnRegisterListener(EnumEventType.FireStart, SpeedUpEvent);
        EventCenter.Instance.UnRegisterListener(EnumEventType.FreezeAllBattleUI, CloseAllButtonEvent);
        EventCenter.Instance.UnRegisterListener(EnumEventType.FreezeAllBattleUIOnSkill, CloseAllButtonOnSkillEvent);
        EventCenter.Instance.UnRegisterListener(EnumEventType.FreezeRetreatUI, ClosePartButttonEvent);
        EventCenter.Instance.UnRegisterListener(EnumEventType.BattleDialogAni, ReceivePlayAnimation); //收到后开始剧情播放
        EventCenter.Instance.UnRegisterListener(EnumEventType.FreezeAutoAndRetreat, CloseAutoAndRetreat); //取消战术与退出
        EventCenter.Instance.UnRegisterListener(EnumEventType.ApChange, AddApEvent);
        EventCenter.Instance.UnRegisterListener(EnumEventType.OnSkillHasTempTarget, OnSkillHasTempTarget);

        // 航空战消息
        EventCenter.Instance.UnRegisterListener(EnumEventType.RefreshPlanesNumber, ShowAirBattleUI);


        // 模拟战功能相关消息
        EventCenter.Instance.UnRegisterListener(EnumEventType.SimulationScore, OnSimuScoreChange); //模拟战分值改变


        // Unloads the dialogue and tools screens, which OnLoad loads or uses.
        BattleDialogueUI.Instance.UnLoad();
        BattleUITools.Instance.UnLoad();

        // Undoes OnSecondLoad, which OnLoad calls.
        UnSecondLoad();

        // Resets to PVE, the same value ComponentType reports.
        battleType = EnumBattleType.PVE;
        mLevelConfig = null;
        bloodManageDic.Clear();
        damageEffectDic.Clear();
        uiNodeDic.Clear();
        fpBloodList.Clear();
        AirState = BattleAirState.None;
        isPlay = false;
        isDown = false;
        isEnemyDown = false;
        secondShipMarkingList.Clear();

        // Checked again after the earlier unload, in case the port screen is still visible.
        if (EnemyPortUI.Instance.IsVisible)
        {
            EnemyPortUI.Instance.UnLoad();
        }
    }

    protected override void OnLoad()
    {
        // Emptied first so a repeat load does not add duplicate entries.
        fpBloodList.Clear();
        shipControllerDic.Clear();
        bloodManageDic.Clear();
        OnlyTimes = false;
        MusicConfig playconfig = DataCenter.Instance.GetConfigData<MusicConfig>(1005);
        isStartPvpBattle = false;
        // Needs controller from SetController; the level config read here is used later by
        // SetEnemyTagNum.
        mLevelConfig = DataCenter.Instance.GetConfigData<LevelPointConfig>(controller.GetCurrentLevelPoint());
        // Background music comes from music config entry 1005 and is sent as a PlayBGM event.
        MusicInfo musicInfo = MusicInfo.Instance.GetMusicInfo(playconfig.name, true, 1);
        EventCenter.Instance.SendEvent(EnumEventType.PlayBGM, musicInfo);

        //播放“战斗开始” 动画
        GameObject startBattle = Summoner.AssetManager.LoadGameObjectSync("StartWar");
        // The start animation object is released after 5 seconds; registering the coroutine lets
        // OnUnLoad stop it if the screen closes sooner.
        AddCoroutine(CoroutineManager.Instance.StartCoroutine(DelayUnloadObj(startBattle, 5f, "StartWar", EnumAssetType.BattleUIPrefab)));

        Transform fpBlood = GetUIObject("myBlood").transform;
        int index = 0;
        // Wraps each child of myBlood in a FirstPersonBlood in child order, so list index i
        // matches child i; all start hidden.
        for (; index < fpBlood.childCount; index++)
        {
            fpBloodList.Add(new FirstPersonBlood(fpBlood.GetChild(index).gameObject));
            fpBloodList[index].root.SetActive(false);
        }
        // Loads the first-person tip texts from translation entries 53002 and 53003.
        enterFPTip = DataCenter.Instance.GetConfigData<TranslationConfig>(53002).text;
        FPAutoTip = DataCenter.Instance.GetConfigData<TranslationConfig>(53003).text;

        // Looked up by name in the scene; if CampRoot is missing this is null and the BossDebut
        // lookups below throw.
        GameObject bossDebut = GameObject.Find("CampRoot");

        BattleDialogueUI.Instance.Load();

        // Cleared first because Add throws on a duplicate key.
        uiNodeDic.Clear();
        Transform trans = thisGameObject.transform;
        uiNodeDic.Add("countdown", GetUIObject(trans, "combat_rightup/rightup_diwen1/countdown"));
        uiNodeDic.Add("time", GetUIObject(trans, "combat_rightup/rightup_diwen1/countdown/time"));
        uiNodeDic.Add("Text_:", GetUIObject(trans, "combat_rightup/rightup_diwen1/countdown/Text_:"));
        uiNodeDic.Add("min1", GetUIObject(trans, "combat_rightup/rightup_diwen1/countdown/Text1"));
        uiNodeDic.Add("min2", GetUIObject(trans, "combat_rightup/rightup_diwen1/countdown/Text2"));
        uiNodeDic.Add("sec1", GetUIObject(trans, "combat_rightup/rightup_diwen1/countdown/Text3"));
        uiNodeDic.Add("sec2", GetUIObject(trans, "combat_rightup/rightup_diwen1/countdown/Text4"));
        uiNodeDic.Add("pauseBtn", GetUIObject(trans, "combat_rightup/Pause/pauseBtn"));
        uiNodeDic.Add("automate", GetUIObject(trans, "automateBattle"));
        uiNodeDic.Add("automateBattle", GetUIObject(trans, "automateBattle/Pause/automateBtn"));
        uiNodeDic.Add("automateState1", GetUIObject(trans, "automateBattle/Pause/automateBtn/img"));
        uiNodeDic.Add("automateState", GetUIObject(trans, "automateBattle/Pause/automateBtn/img02"));
        uiNodeDic.Add("autoTip", GetUIObject(trans, "automateBattle/tip"));
        uiNodeDic.Add("role", GetUIObject(trans, "left/rightup_diwen1/role_mask/role"));
        uiNodeDic.Add("retreatBtn", GetUIObject(trans, "left/Pause/retreatBtn"));
        uiNodeDic.Add("backReplayBtn", GetUIObject(trans, "backReplay/Pause/automateBtn"));
        uiNodeDic.Add("cardGroup", GetUIObject(trans, "combat_leftdown/CardGroup"));
        uiNodeDic.Add("fankui2_group", GetUIObject(trans, "billboard/fankui2_group"));
        uiNodeDic.Add("fankui1_group", GetUIObject(trans, "billboard/fankui1_group"));
        uiNodeDic.Add("blood01", GetUIObject(trans, "boss_blood/blood01"));
        uiNodeDic.Add("HUDText", GetUIObject(trans, "HUDText"));
        uiNodeDic.Add("BloodNode", GetUIObject(trans, "BloodNode"));
        uiNodeDic.Add("FxTargetNode", GetUIObject(trans, "FxTargetNode"));

        // The range and formation buttons are cached, but only the left group (formation) is shown
        // at first.
        uiNodeDic.Add("showRange", GetUIObject(trans, "combat_leftdown/CardGroup/btnright/automateBtn"));
        uiNodeDic.Add("formationModel", GetUIObject(trans, "combat_leftdown/CardGroup/btnLeft/automateBtn"));
        GetUIObject(trans, "combat_leftdown/CardGroup/btnright").SetActive(false);
        GetUIObject(trans, "combat_leftdown/CardGroup/btnLeft").SetActive(true);

        uiNodeDic.Add("view", GetUIObject(trans, "view/Image"));
        uiNodeDic.Add("combat_leftdown", GetUIObject(trans, "combat_leftdown"));
        uiNodeDic.Add("myBlood", GetUIObject(trans, "myBlood"));
        // The role portrait starts hidden.
        uiNodeDic["role"].SetActive(false);
        uiNodeDic.Add("blood02", GetUIObject(trans, "boss_blood/blood02"));
        uiNodeDic.Add("cornerNode", GetUIObject(trans, "cornerNode"));
        uiNodeDic.Add("shuaping_R", GetUIObject(trans, "BossWarn/shuaping_R"));
        uiNodeDic.Add("PVPContent", GetUIObject(trans, "PVPContent"));
        //我方卡组
        cardGroupList.Clear();
        // Builds six card slots named "1" through "6" under the card group node.
        for (int i = 1; i <= 6; i++)
        {
            BattleShipCard cardGroup = new BattleShipCard(uiNodeDic["cardGroup"].transform, i.ToString());
            cardGroupList.Add(cardGroup);
        }

        automateAni = uiNodeDic["automate"].GetComponent<Animation>();
        // The retreat animation sits two levels above the button.
        retreatAni = uiNodeDic["retreatBtn"].transform.parent.parent.GetComponent<Animation>();

        combat_rightup = GetUIObject(trans, "combat_rightup").GetComponent<Animation>();
        backReplay = GetUIObject(trans, "backReplay").GetComponent<Animation>();
        jixie = GetUIObject(trans, "combat_leftdown/jixie").GetComponent<DOTweenAnimation>();
        CardGroup = GetUIObject(trans, "combat_leftdown/CardGroup").GetComponent<DOTweenAnimation>();
        view = GetUIObject(trans, "view").GetComponent<DOTweenAnimation>();
        skills = GetUIObject(trans, "skills").GetComponent<Animator>();
        skillSkeletonRenderer = GetUIObject(trans, "skills/skill SkeletonRenderer").GetComponent<Spine.Unity.SkeletonAnimation>();
        nameSkeletonRenderer = GetUIObject(trans, "skills/name SkeletonRenderer").GetComponent<Spine.Unity.SkeletonAnimation>();
        BossWarn = GetUIObject(trans, "BossWarn/BossWarn").GetComponent<Animation>();
        bossName = GetUIObject(trans, "BossWarn/bossName").GetComponent<Animation>();
        bgbiantiao = GetUIObject(trans, "bgbiantiao").GetComponent<Animation>();

        // Boss debut nodes belong to the scene's CampRoot, not to this UI.
        BossDebut = GetUIObject(bossDebut.transform, "BossDebut");
        BossDebut_Boss = GetUIObject(bossDebut.transform, "BossDebut/Ship/Boss").transform;
        BossDebut_Enemy = GetUIObject(bossDebut.transform, "BossDebut/Ship/Enemy").transform;

        bossShadow0 = GetUIObject(trans, "BossWarn/bossName/renSkeleton/boss").GetComponent<Image>();
        bossShadow1 = GetUIObject(trans, "BossWarn/bossName/bossShadow1").GetComponent<Image>();
        bossShadow2 = GetUIObject(trans, "BossWarn/bossName/bossShadow2").GetComponent<Image>();

        //BOSS标记
        markingGrid = GetUIObject(trans, "bossMarking/markingGrid");
        simulationInfo = GetUIObject(trans, "bossMarking/info");
        simulationInfo_Text1 = simulationInfo.transform.Find("txt1").GetComponent<Text>();
        simulationInfo_Text2 = simulationInfo.transform.Find("txt2").GetComponent<Text>();
        simulationInfo_Text3 = simulationInfo.transform.Find("txt3").GetComponent<Text>();

        messageRes = GetUIObject(trans, "messageRes").transform;
        messageName = GetUIObject(trans, "messageRes/name").GetComponent<Text>();
        messageVictory = GetUIObject(trans, "messageRes/victory").GetComponent<Text>();
        messageNeed = GetUIObject(trans, "messageRes/need").GetComponent<Text>();
        messageRes_effect = GetUIObject(trans, "messageRes_effect");

        anim_touchuanhou = GetUIObject(trans, "combat_leftdown/anim_touchuanhou").GetComponent<Animation>();
        anim_touchuanhouCallUI = anim_touchuanhou.GetComponent<AnimationCallUI>();
        anim_touchuanhouTans = anim_touchuanhou.transform.GetComponentsInChildren<Transform>();
        // Runs after every node above is cached and before click handlers are wired.
        OnSecondLoad();
        // Each handler is assigned with =, so reloading replaces it rather than adding a second
        // one.
        PointerEventTrigger.Get(uiNodeDic["pauseBtn"]).onClick = PauseBtn;
        PointerEventTrigger.Get(uiNodeDic["automateBattle"]).onClick = AutoBattle;
        PointerEventTrigger.Get(uiNodeDic["showRange"]).onClick = ShowRange;
        PointerEventTrigger.Get(uiNodeDic["formationModel"]).onClick = FormationMode;
        PointerEventTrigger.Get(uiNodeDic["view"]).onClick = FirstPlayerShotMode;
        PointerEventTrigger.Get(uiNodeDic["backReplayBtn"]).onClick = BackReplayBtn;
        BattleUITools.Instance.SetFollow();
        // The formation is set up before the player's ships are spawned.
        InitSelfFormation();

        SelfShipBorn();

        if (battleType == EnumBattleType.PVE)
        {
            bgbiantiao.gameObject.SetActive(true);
        }
        // The auto-battle button reflects the controller's static AutoBattle flag.
        SetAutoBattleBtnState(BattleController.AutoBattle);
        // Runs after nodes are cached so guide freezes can reach the retreat button.
        GuideFreezeRetreatUI();
        tempSkillTargetEffects.Clear();
        tempSkillTargetEffects0.Clear();

        enemy_airplane_num_object = GetUIObject("ForceCanvas/airBattleEnemy");
        my_airplane_num_object = GetUIObject("ForceCanvas/airBattleMy");

        PointerEventTrigger.Get(GetUIObject(my_airplane_num_object.transform, "click")).onClick = HideAirNumClick;
        PointerEventTrigger.Get(GetUIObject(enemy_airplane_num_object.transform, "click")).onClick = HideAirNumClickEnemy;

        airwar_speed_obj = GetUIObject("ForceCanvas/airBattleSpeed");
        airwar_speed_text = GetUIObject(airwar_speed_obj.transform, "x/num").GetComponent<Text>();

        // Tapping the speed panel changes the air battle speed.
        PointerEventTrigger.Get(airwar_speed_obj).onClick = ChangeAirwarSpeed;

        totle_hurt_object = GetUIObject("totalDamage");

        // The total-damage panel is optional; missing child nodes leave the animation or text
        // field null instead of throwing.
        if (totle_hurt_object != null)
        {
            GameObject animated_totle_hurt_object = GetUIObject(totle_hurt_object.transform, "totalDamage");
            totle_hurt_animation = animated_totle_hurt_object != null
                ? animated_totle_hurt_object.GetComponent<Animation>()
                : null;
            GameObject totle_hurt_number_obj = GetUIObject(totle_hurt_object.transform, "totalDamage/nums/Text");
            totle_hurt_text = totle_hurt_number_obj != null ? totle_hurt_number_obj.GetComponent<Text>() : null;
        }
    }
    /// <summary>
    /// Shows or hides the auto-battle button and the top-right panel together.
    /// </summary>
    public void SetPvpShowInfo(bool inBattle)
    {
        if (inBattle)
        {
            uiNodeDic["automate"].SetActive(true);
            combat_rightup.gameObject.SetActive(true);
        }
        else
        {
            uiNodeDic["automate"].SetActive(false);
            combat_rightup.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns null for a unit with no blood bar instead of throwing.
    /// </summary>
    public ShipBlood GetShipBlood(IUnitController go)
    {
        if (bloodManageDic.ContainsKey(go))
        {
            return bloodManageDic[go];
        }
        return null;
    }

    /// <summary>
    /// Shows the coverage tip on one unit at a time. The first call only records the unit; a call
    /// for a different unit hides the old tip before recording the new one. The unit must be a
    /// UnitControllerBase, or the cast throws.
    /// </summary>
    public void ShowConverageTip(IUnitController go)
    {
        if (_lastTargetShip == null)
        {
            _lastTargetShip = (UnitControllerBase)go;
        }

        if (_lastTargetShip != (UnitControllerBase)go)
        {
            HideConverageTip(_lastTargetShip);
            _lastTargetShip = (UnitControllerBase)go;
        }

        // Units without a blood bar are tracked but get no tip.
        if (bloodManageDic.ContainsKey(go) && !bloodManageDic[go].converageTip.gameObject.activeSelf)
        {
            bloodManageDic[go].converageTip.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Does nothing for units without a blood bar or with the tip already hidden.
    /// </summary>
    public void HideConverageTip(IUnitController go)
    {
        if (bloodManageDic.ContainsKey(go) && bloodManageDic[go].converageTip.gameObject.activeSelf)
        {
            bloodManageDic[go].converageTip.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Skips null and already-listed coroutines so OnUnLoad stops each one exactly once.
    /// </summary>
    public void AddCoroutine(Coroutine cor)
    {
        if (!coroutineList.Contains(cor) && cor != null)
        {
            coroutineList.Add(cor);
        }
    }
}
