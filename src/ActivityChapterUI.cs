/*
 * Drives the activity sea-area map screen. A chapter toggle cycles through the chapters of the
 * selected mode. Each chapter loads its 3D background and spawns one point item per level, pinned
 * to markers on that map, and a detail panel shows the chosen level with its rewards and a
 * dispatch button. Selecting a chapter through OnChapterClick tears down the old points, swaps the
 * background if needed, rebuilds the points and asks the activity controller for data; RefreshUI,
 * registered on that controller while the screen is visible, then sets each point's state from
 * that data. Selection ids live on the UserManager singleton, where the battle and formation flows
 * read them, and a battle starts through ReadyToBattle, ChooseBattleFormation and OpenUI(byte).
 */
using System.Collections.Generic;
using DG.Tweening;
using Game.Config;
using Game.Event;
using Game.UI;
using Summoner;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 活动事件海域界面
/// </summary>
public class ActivityChapterUI : BaseLevelUI<ActivityChapterUI>
{
    #region 基本方法
    /// <summary>
    /// Story checks in ChooseBattleFormation and RefreshUI pass this name as their key;
    /// ComponentPath returns the same asset name for loading.
    /// </summary>
    public override string ComponentName
    {
        get { return "ActivityBreakIceMap"; }
    }
    protected override string ComponentPath
    {
        get { return "ActivityBreakIceMap"; }
    }

    /// <summary>
    /// Routes each controller to its own field by runtime type, and a controller of any other type
    /// is ignored. All four are read without null checks in OnLoad, DoVisible and the click
    /// handlers. LevelChapter supplies lists and unlock checks, ActivityChapter supplies data,
    /// ScientificResearch supplies the points label and BattleReadyNet supplies battle requests.
    /// </summary>
    public override void SetController(Controller c)
    {
        if (c is LevelChapterController)
        {
            controller = c as LevelChapterController;
        }
        else if (c is ActivityChapterController)
        {
            activityController = c as ActivityChapterController;
        }
        else if (c is ScientificResearchController)
        {
            scientificController = c as ScientificResearchController;
        }
        else if (c is BattleReadyNetController)
        {
            battleNetController = c as BattleReadyNetController;
        }
    }

    /// <summary>
    /// With a set type given, it stores type, mode and chapter as the current selection. With None
    /// it only marks the type as Additional and keeps the mode and chapter ids already stored. If
    /// the screen is already in the UI stack the manager goes backward to it, otherwise it is
    /// pushed forward.
    /// </summary>
    public void OpenUI(EnumChapterSetType type = EnumChapterSetType.None, int modelID = 4, int chapterID = 401)
    {
        if (type != EnumChapterSetType.None)
        {
            Singleton<UserManager>.Instance.CurrentSelectChapterSetType = type;
            Singleton<UserManager>.Instance.CurrentSelectModelId = modelID;
            Singleton<UserManager>.Instance.CurrentSelectChapterId = chapterID;
        }
        else
        {
            Singleton<UserManager>.Instance.CurrentSelectChapterSetType = EnumChapterSetType.Additional;
        }

        if (UIManager.Instance.HasUI(this))
            UIManager.Instance.Backward(true, this);
        else
            UIManager.Instance.Forward(this);
    }

    /// <summary>
    /// Reopens the map after a team is picked and launches the attack for the stored chapter, level
    /// and team. goBattle makes the next RefreshUI play the ship animation toward the chosen point
    /// instead of running the chapter story check.
    /// </summary>
    public void OpenUI(byte chooseTeamID)
    {
        goBattle = true;
        if (myShip != null)
        {
            PointItem item = itemDic[metaDic[Point].prefabName][Singleton<UserManager>.Instance.CurrentSelectPointId.ToString()] as PointItem;
            // Random points skip the ship animation: the attack request goes out at once and the
            // method returns without navigating or touching canClick.
            if (item.config.PointType == EnumLevelPointType.Random)
            {
                battleNetController.SendActivityBattleAttackReq(Singleton<UserManager>.Instance.CurrentSelectChapterId, Singleton<UserManager>.Instance.CurrentSelectLevelId, chooseTeamID);
                goBattle = false;
                return;
            }
            else
            {
                AnimationCallUI anim = myShip.GetComponent<AnimationCallUI>();
                // For other points the request waits until the ship's AnimationCallUI reports the
                // animation finished; the callback then clears goBattle and re-enables clicks.
                anim.onItemPlayAnimationComplete = (GameObject go) =>
                    {
                        battleNetController.SendActivityBattleAttackReq(Singleton<UserManager>.Instance.CurrentSelectChapterId, Singleton<UserManager>.Instance.CurrentSelectLevelId, chooseTeamID);
                        goBattle = false;
                        canClick = true;
                    };
            }
        }
        if (UIManager.Instance.HasUI(this))
            UIManager.Instance.Backward(true, this);
        else
            UIManager.Instance.Forward(this);
        // Blocks chapter and point clicks; on this path it is the ship animation callback above
        // that sets canClick back to true.
        canClick = false;
    }

    #region 加载UI

    /// <summary>
    /// Keys into metaDic: Chapter for the chapter toggle items, Point for the level point items.
    /// </summary>
    private const string Chapter = "C";
    private const string Point = "P";
    /// <summary>
    /// Asset name of the background now instantiated. OnChapterClick compares against it so
    /// chapters sharing a background reuse it, and OnUnLoad empties it so the next load
    /// instantiates one again.
    /// </summary>
    private string BGAsset = string.Empty;
    private ActivityChapterController activityController;
    private ScientificResearchController scientificController;
    private BattleReadyNetController battleNetController;
    /// <summary>
    /// Gate for chapter and point clicks, lowered while a chapter is being rebuilt or while a
    /// battle launch waits on the ship animation.
    /// </summary>
    private bool canClick = true;
    /// <summary>
    /// Set by OpenUI(byte) so that RefreshUI animates the ship toward the chosen point; cleared
    /// once the attack request is sent.
    /// </summary>
    private bool goBattle = false;
    private DOTweenAnimation titleAnimation; //标题动画
    private DOTweenAnimation difficultyAnimation; //地图难度动画
    private DOTweenAnimation scienceAnimation; //科研动画

    /// <summary>
    /// Caches every widget the screen uses, wires the click handlers, then builds the chapter
    /// toggle items. The metaDic prefab names come from the selected mode's ChapterSetConfig.button
    /// and from the first level of the selected chapter, so all point items share that level's
    /// prefab. The mode's current chapter is recorded before CreateChapter, which is why DoVisible
    /// must force its first OnChapterClick with newRefresh.
    /// </summary>
    protected override void OnLoad()
    {
        MusicConfig config = DataCenter.Instance.GetConfigData<MusicConfig>(1008);
        musicInfo = global::MusicInfo.Instance.GetMusicInfo(config.name);
        titleAnimation = GetUIObject("title").GetComponent<DOTweenAnimation>();
        difficultyAnimation = GetUIObject("difficultyList").GetComponent<DOTweenAnimation>();
        scienceAnimation = GetUIObject("sciencePoint").GetComponent<DOTweenAnimation>();

        info_Button = GetUIObject("levelInfo").transform;
        info_Root = GetUIObject(info_Button, "activityLevelInfo").transform;
        info_Name = GetUIObject(info_Root, "title/name").GetComponent<Text>();
        info_Time = GetUIObject(info_Root, "info/time").GetComponent<Text>();
        info_Des = GetUIObject(info_Root, "info/mianinfo").GetComponent<Text>();
        info_Reward = GetUIObject(info_Root, "reward").transform;
        info_RewardList = new List<Transform>();
        // Reward slots are children named 1 to 3 under the reward node; OnPointClick fills them in
        // order.
        for (int i = 1; i <= 3; i++)
        {
            Transform go_root = GetUIObject(info_Reward, i.ToString()).transform;
            info_RewardList.Add(go_root);
        }

        info_BtnNone = GetUIObject(info_Root, "btn/name").transform;
        info_BtnPaiQian = GetUIObject(info_Root, "btn/btnPaiQian").transform;
        PointerEventTrigger.Get(info_Button.gameObject).onClick = LevelInfoMaskClick;
        PointerEventTrigger.Get(info_BtnPaiQian.gameObject).onClick = ReadyToBattle;

        science_Root = GetUIObject("sciencePoint").transform;
        science_Name = GetUIObject(science_Root, "name").GetComponent<Text>();
        science_Num = GetUIObject(science_Root, "num").GetComponent<Text>();
        PointerEventTrigger.Get(science_Root.gameObject).onClick = OnScienceClick;
        closeButton = GetUIObject("title/closeButton").transform;

        // These lookups rely on the mode and chapter ids already stored on UserManager, as OpenUI
        // sets them.
        ChapterSetConfig ChapterSetConfig = DataCenter.Instance.GetConfigData<ChapterSetConfig>(Singleton<UserManager>.Instance.CurrentSelectModelId);
        ChapterConfig chapterConfig = DataCenter.Instance.GetConfigData<ChapterConfig>(Singleton<UserManager>.Instance.CurrentSelectChapterId);
        LevelConfig levelConfig = DataCenter.Instance.GetConfigData<LevelConfig>(chapterConfig.ChildrenList[0]);
        metaDic[Chapter] = new MetaData(ChapterSetConfig.button, GetUIObject("difficultyList/toggleGroup").transform);
        metaDic[Point] = new MetaData(levelConfig.button, GetUIObject("levelList").transform);
        metaDic[Chapter].currentId[Singleton<UserManager>.Instance.CurrentSelectModelId] = Singleton<UserManager>.Instance.CurrentSelectChapterId;
        List<int> chapterList = controller.GetChapterList(Singleton<UserManager>.Instance.CurrentSelectModelId);
        CreateChapter(chapterList);
        base.OnLoad();
    }


    protected override void OnUnLoad()
    {
        BGAsset = string.Empty;
        canClick = true;
        base.OnUnLoad();
    }

    /// <summary>
    /// Callbacks on the activity and battle controllers are attached only while the screen is
    /// visible and detached on hide, so data refreshes and battle-ready replies reach this screen
    /// only while it is shown.
    /// </summary>
    protected override void DoVisible(bool mVisible)
    {
        base.DoVisible(mVisible);
        if (mVisible)
        {
            //播放音乐
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.PlayBGM, musicInfo);
            //刷新活动数据监听
            activityController.refreshUIAction = RefreshUI;
            battleNetController.ReadyToResultAction = ChooseBattleFormation;

            info_Button.gameObject.SetActive(false);
            CameraController.Instance.ResetCommissionCameraPos();

            // The stored chapter is kept if it belongs to the current mode, otherwise the mode's
            // first chapter is used, so the list must hold at least one id.
            List<int> chapterList = controller.GetChapterList(Singleton<UserManager>.Instance.CurrentSelectModelId);
            int tempSelect;
            if (chapterList.Contains(Singleton<UserManager>.Instance.CurrentSelectChapterId))
                tempSelect = Singleton<UserManager>.Instance.CurrentSelectChapterId;
            else
                tempSelect = chapterList[0];
            // newRefresh forces a full rebuild even when the chapter matches the one recorded in
            // metaDic, which it always does after OnLoad.
            OnChapterClick(tempSelect, true);

            // Research level prefixed with Lv; level 3 gives Lv3.
            science_Name.text = "Lv" + Singleton<UserManager>.Instance.GetScientificLevel();
            science_Num.text = scientificController.GetPlayerScientificNum().ToString();

            //播入场动画

            titleAnimation.DORestart();
            difficultyAnimation.DORestart();
            scienceAnimation.DORestart();
        }
        else
        {
            //取消活动数据的监听
            activityController.refreshUIAction = null;
            battleNetController.ReadyToResultAction = null;
        }
    }


    /// <summary>
    /// Builds one toggle item per chapter. Each item is named after its chapter but shows and opens
    /// the next chapter in the list, wrapping from last to first. With chapters 401, 402 and 403,
    /// the items named 401, 402 and 403 open 402, 403 and 401. Each item starts in None, which
    /// hides it, and OnChapterClick shows only the current chapter's item, so the one visible
    /// button steps to the following chapter.
    /// </summary>
    private void CreateChapter(List<int> chapterList)
    {
        for (int i = 0; i < chapterList.Count; i++)
        {
            ChapterConfig openConfig = DataCenter.Instance.GetConfigData<ChapterConfig>(chapterList[i]);
            int tempIndex = 0;
            if (i + 1 < chapterList.Count)
                tempIndex = i + 1;
            ChapterConfig chapterConfig = DataCenter.Instance.GetConfigData<ChapterConfig>(chapterList[tempIndex]);
            GameObject ChaChapterItemGo = AssetManager.LoadGameObjectPooledSync(metaDic[Chapter].prefabName);
            ChapterItem item = new ChapterItem(metaDic[Chapter].prefabName, ChaChapterItemGo.transform, metaDic[Chapter].parentTrans, openConfig, chapterConfig);
            item.AddClickPointEvent(OnChapterClick);
            AddItem(item);
            item.ChangeState(ItemState.None);
            // itemMeta keeps the first meta recorded for an id; a repeated id does not overwrite
            // it.
            if (!itemMeta.ContainsKey(chapterList[i]))
            {
                itemMeta[chapterList[i]] = item.GetItemMeta();
            }
        }
    }
    /// <summary>
    /// Creates one point item per level, keyed by the id of the level's first LevelPointConfig
    /// child. Each item is parented under the levelList UI node but follows the Point child of the
    /// marker named by the level's mapResource inside the current background. backGround must
    /// therefore already be loaded for the chapter, as OnChapterClick ensures before calling this.
    /// </summary>
    private void CreatePoint(List<int> levelList)
    {
        for (int i = 0; i < levelList.Count; i++)
        {

            LevelConfig config = DataCenter.Instance.GetConfigData<LevelConfig>(levelList[i]);
            LevelPointConfig pointConfig = DataCenter.Instance.GetConfigData<LevelPointConfig>(config.ChildrenList[0]);

            GameObject go = AssetManager.LoadGameObjectPooledSync(metaDic[Point].prefabName);
            Transform jianTouGo = backGround.Find("map_p/map/levelpoint/" + config.mapResource).transform;
            PointItem item = new PointItem(metaDic[Point].prefabName, go.transform, metaDic[Point].parentTrans, jianTouGo, pointConfig, config);
            item.SetFollow(jianTouGo.Find("Point"));
            item.AddClickPointEvent(OnPointClick);
            AddItem(item);
            if (!itemMeta.ContainsKey(levelList[i]))
            {
                itemMeta[levelList[i]] = item.GetItemMeta();
            }

        }
    }
    #endregion
    #region 点击事件
    /// <summary>
    /// Item names are chapter ids, so the clicked object's name finds its ChapterItem. The switch
    /// goes to item.openID, the next chapter, not to the clicked one; a locked target only shows
    /// its unlock condition.
    /// </summary>
    private void OnChapterClick(PointerEventData data)
    {
        UDebug.Log("<Color=#FF4444FF><<<ActivityChapterUI:OnChapterClick>>></Color>点击");
        if (!canClick) return;
        int id = int.Parse(data.selectedObject.name);
        UDebug.Log("<Color=#FF4444FF><<<ActivityChapterUI:OnChapterClick>>></Color>" + id);
        ChapterItem item = itemDic[metaDic[Chapter].prefabName][data.selectedObject.name] as ChapterItem;
        if (controller.IsUnlockChapter(item.openID))
        {
            OnChapterClick(item.openID, false);
        }
        else
        {
            ChapterConfig config = DataCenter.Instance.GetConfigData<ChapterConfig>(item.openID);
            controller.ShowConditionTip(config.UnLockCondition);
        }
    }
    /// <summary>
    /// Switches the map to chapter tempSelet, returning early when it is already current for this
    /// mode unless newRefresh is set. It hides the previous chapter's item by moving it to Finshed
    /// (locked items are left as they are), shows the new one and mirrors both states into
    /// itemMeta. It then destroys all point items, loads a background only if the asset name
    /// differs, rebuilds points for the chapter's levels and requests activity data.
    /// </summary>
    private void OnChapterClick(int tempSelet, bool newRefresh = false)
    {
        if (metaDic[Chapter].currentId.ContainsKey(Singleton<UserManager>.Instance.CurrentSelectModelId) && metaDic[Chapter].currentId[Singleton<UserManager>.Instance.CurrentSelectModelId] == tempSelet && !newRefresh) return;
        canClick = false;
        Singleton<UserManager>.Instance.CurrentSelectChapterId = tempSelet;
        string prefabName = metaDic[Chapter].prefabName;
        if (metaDic[Chapter].currentId.ContainsKey(Singleton<UserManager>.Instance.CurrentSelectModelId))
        {
            if (itemDic[prefabName].ContainsKey(metaDic[Chapter].currentId[Singleton<UserManager>.Instance.CurrentSelectModelId].ToString()))
            {
                ChapterItem lastItem = itemDic[prefabName][metaDic[Chapter].currentId[Singleton<UserManager>.Instance.CurrentSelectModelId].ToString()] as ChapterItem;
                if (lastItem.CurrentState != ItemState.Lock)
                {
                    lastItem.ChangeState(ItemState.Finshed, true);
                    itemMeta[metaDic[Chapter].currentId[Singleton<UserManager>.Instance.CurrentSelectModelId]].state = lastItem.CurrentState;
                }
            }
        }
        ChapterItem currentItem = itemDic[prefabName][tempSelet.ToString()] as ChapterItem;
        currentItem.ChangeState(ItemState.Normal, true);
        itemMeta[tempSelet].state = currentItem.CurrentState;

        // 点击后关卡移除
        DeleteItem(metaDic[Point].prefabName);
        DeleteItemMeta(metaDic[Point].prefabName);

        ChapterConfig config = DataCenter.Instance.GetConfigData<ChapterConfig>(tempSelet);
        //背景不相同则删除上一个
        if (!config.backgroundAsset.Equals(BGAsset))
        {
            if (backGround != null)
                GameObject.Destroy(backGround.gameObject);
            var bgGo = AssetManager.LoadGameObjectSync(config.backgroundAsset);
            bgGo.transform.SetParent(thisTransform, false);
            // The background prefab sits under this UI's transform, scaled by 50 on every axis.
            bgGo.transform.localScale = new Vector3(50, 50, 50);
            backGround = bgGo.transform;
            BGAsset = config.backgroundAsset;
            // The ship road and both ship animations are looked up again whenever the background
            // changes; RefreshUI and OpenUI(byte) use myShip.
            shipParent = bgGo.transform.Find("map_p/shipRoad").transform;
            myShip = shipParent.transform.Find("myship").GetComponent<Animation>();
            otherShip = shipParent.transform.Find("othership").GetComponent<Animation>();
        }

        // Updated only after the old item was hidden, because the lookups above read the previous
        // chapter id from this entry.
        metaDic[Chapter].currentId[Singleton<UserManager>.Instance.CurrentSelectModelId] = tempSelet;
        CreatePoint(controller.GetLevelList(tempSelet));

        activityController.GetActivityChapterInfo();
        canClick = true;
    }

    /// <summary>
    /// Point item names are point config ids. The lock check uses the item's level id, and a locked
    /// level only shows its unlock condition.
    /// </summary>
    private void OnPointClick(PointerEventData data)
    {
        UDebug.Log("<Color=#FF4444FF><<<ActivityChapterUI:OnPointClick>>></Color>点击");
        if (!canClick) return;
        int id = int.Parse(data.selectedObject.name);
        UDebug.Log("<Color=#FF4444FF><<<ActivityChapterUI:OnPointClick>>></Color>" + id);
        PointItem item = itemDic[metaDic[Point].prefabName][id.ToString()] as PointItem;
        if (controller.IsUnlockLevel(item.levelConfig.id))
        {
            OnPointClick(id);
        }
        else
        {
            controller.ShowConditionTip(item.levelConfig.UnLockCondition);
        }

    }
    /// <summary>
    /// 选择关卡
    /// </summary>
    private void OnPointClick(int tempSelet)
    {
        // Opens the detail panel for point tempSelet and stores its point and level ids as the
        // current selection, which ReadyToBattle, ChooseBattleFormation and OpenUI(byte) read
        // later.
        info_Button.gameObject.SetActive(true);

        PointItem item = itemDic[metaDic[Point].prefabName][tempSelet.ToString()] as PointItem;
        chooseItem = item;
        Singleton<UserManager>.Instance.CurrentSelectPointId = item.config.id;
        Singleton<UserManager>.Instance.CurrentSelectLevelId = item.levelConfig.id;
        info_Name.text = item.levelConfig.Name;
        info_Des.text = item.levelConfig.PassDes;
        item.SetChoose();
        // Only EX levels get a live countdown: the item forwards expedition ticks to GetTimeSpan
        // until UnChoose clears the callback. Other levels show a placeholder.
        if (item.levelConfig.LevelType == EnumBattleLevelType.EX)
            item.SetExpeditionTimeAction(GetTimeSpan);
        else
            info_Time.text = "--:--";
        // Slots beyond the loot count are hidden; with two loot entries, slots 1 and 2 are filled
        // and slot 3 is hidden.
        for (int l = 0; l < info_RewardList.Count; l++)
        {
            if (item.levelConfig.Loot.Count > l)
            {
                info_RewardList[l].gameObject.SetActive(true);
                CommonFunction.SetItemTransform(info_RewardList[l], (int)item.levelConfig.Loot[l]);
            }
            else
            {
                info_RewardList[l].gameObject.SetActive(false);
            }

        }

        // Shows the dispatch button only for unlocked levels, and the plain label otherwise.
        bool isUnLock = controller.IsUnlockLevel(item.levelConfig.id);
        info_BtnPaiQian.gameObject.SetActive(isUnLock);
        info_BtnNone.gameObject.SetActive(!isUnLock);

    }

    /// <summary>
    /// 关闭按钮点击返回
    /// </summary>
    /// <param name="data"></param>
    public override void CloseClick(PointerEventData data)
    {
        UIManager.Instance.Backward(true);
    }

    /// <summary>
    /// Closing the panel deselects the point and resets both selection ids to -1. UnChoose also
    /// drops the countdown callback, so GetTimeSpan stops writing to the panel.
    /// </summary>
    public void LevelInfoMaskClick(PointerEventData data)
    {
        info_Button.gameObject.SetActive(false);
        if (chooseItem != null)
        {
            chooseItem.UnChoose();
            chooseItem = null;
            Singleton<UserManager>.Instance.CurrentSelectPointId = -1;
            Singleton<UserManager>.Instance.CurrentSelectLevelId = -1;
        }
    }
    /// <summary>
    /// 查看科研
    /// </summary>
    private void OnScienceClick(PointerEventData go)
    {
        UIManager.Instance.Forward(UIBase<ScientificResearchUI>.Instance);
    }
    /// <summary>
    /// 开始战斗
    /// </summary>
    private void ReadyToBattle(PointerEventData go)
    {
        // ChooseBattleFormation is registered as ReadyToResultAction on this controller in
        // DoVisible.
        battleNetController.ReadyToBattle(EnumBattleType.ACTIVITYBATTLE);
    }
    /// <summary>
    /// Runs any story tied to this screen before opening the formation screen for the stored point
    /// id.
    /// </summary>
    private void ChooseBattleFormation()
    {
        CampaignFunction.CheckPointStory(ComponentName,() =>
        {
            Game.UI.UIBase<BattleFormationUI>.Instance.ShowUI(Singleton<UserManager>.Instance.CurrentSelectPointId);
        });
    }

    /// <summary>
    /// Chapter toggle button. Every state but Normal hides it, so only the current chapter's button
    /// is visible. openID is the chapter it opens, and its number sprite comes from that chapter's
    /// button field.
    /// </summary>
    public class ChapterItem : BaseItem
    {
        private ChapterConfig config;
        public int openID;
        Image num;

        public ChapterItem(string assetName, Transform go, Transform parent, ChapterConfig _config, ChapterConfig openConfig) :
            base(assetName, go, parent, _config.id.ToString())
        {
            config = _config;
            num = go.Find("num").GetComponent<Image>();
            Button = root;
            root.name = _config.id.ToString();
            openID = openConfig.id;
            num.sprite = AssetManager.FetchSpriteSync("ActiveBreakIceUI", openConfig.button);
        }
        protected override void NoneState(bool playAnim)
        {
            root.gameObject.SetActive(false);
        }

        protected override void NormalState(bool playAnim)
        {
            root.gameObject.SetActive(true);
        }

        protected override void LockState(bool playAnim)
        {
            root.gameObject.SetActive(false);
        }

        protected override void FinshedState(bool playAnim)
        {
            root.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Map marker for one level point. It wraps the UI widget and the 3D marker go_Jiantou, which
    /// the Root setter shows and hides together, and it turns PointData into a state, a status
    /// badge and a bar.
    /// </summary>
    public class PointItem : BaseItem
    {
        #region 页面initUI

        Image timebg;
        Text time;

        public LevelPointConfig config;
        public LevelConfig levelConfig;
        /// <summary>
        /// Taken from the first entries of TimeLimitShowList and limitLoot; both stay 0 when the
        /// lists are missing or empty.
        /// </summary>
        int maxGlobalNum = 0; //总血量
        int maxKillNum = 0; //击杀数量

        private ActivityChapterData.PointData data;
        Image icon;
        Image locking;
        Text levelName;
        Image boss;
        Image bloodbg = null;
        Image blood = null;
        Image state;
        Image choose;
        Transform go_Jiantou;
        System.Action<long> expeditionAction;
        Follow3DObject follow;

        public PointItem(string assetName, Transform go, Transform parent, Transform jiantou, LevelPointConfig _config, LevelConfig _level) :
            base(assetName, go, parent, _config.id.ToString())
        {
            root = go;
            config = _config;
            levelConfig = _level;
            go_Jiantou = jiantou;
            follow = Follow3DObject.Get(root.gameObject);
            icon = go.Find("icon").GetComponent<Image>();
            locking = go.Find("lock").GetComponent<Image>();
            levelName = go.Find("name").GetComponent<Text>();
            boss = go.Find("nameBoss").GetComponent<Image>();
            bloodbg = go.Find("bloodBg").GetComponent<Image>();
            blood = go.Find("blood").GetComponent<Image>();
            state = go.Find("situation").GetComponent<Image>();
            choose = go.Find("choose").GetComponent<Image>();
            timebg = go.Find("bg1").GetComponent<Image>();
            time = go.Find("time").GetComponent<Text>();
            Button = root;

            if (levelConfig.TimeLimitShowList != null && levelConfig.TimeLimitShowList.Count > 0)
            {
                maxGlobalNum = System.Convert.ToInt32(levelConfig.TimeLimitShowList[0]);
            }
            else
                maxGlobalNum = 0;

            if (levelConfig.limitLoot != null && levelConfig.limitLoot.Count > 0)
                maxKillNum = System.Convert.ToInt32(levelConfig.limitLoot[0]);
            else
                maxKillNum = 0;

            TranslationConfig transConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(levelConfig.nameTrans);
            transConfig.SetText(levelName);

            bloodbg.gameObject.SetActive(false);
            blood.gameObject.SetActive(false);
            choose.gameObject.SetActive(false);

            // The countdown widgets appear only on Random points.
            timebg.gameObject.SetActive(config.PointType == EnumLevelPointType.Random);
            time.gameObject.SetActive(config.PointType == EnumLevelPointType.Random);

        }

        /// <summary>
        /// Pins the UI widget to a 3D transform; Destroy clears the target again.
        /// </summary>
        public void SetFollow(Transform jiantou)
        {
            follow.SetTarget(jiantou, true, false);
        }

        /// <summary>
        /// Hooks the data's expedition and random-point timers to this item, then picks the badge
        /// in priority order. zhanShaTimes at or above maxKillNum finishes the point, an active
        /// expedition shows the Normal badge, and nodeidHurt at or above maxGlobalNum shows the
        /// Lock badge; otherwise there is no badge. With no data, non-random points are hidden.
        /// </summary>
        public void SetData(ActivityChapterData.PointData pointData)
        {
            data = pointData;
            if (data != null)
            {
                data.expeditionTimeAction = TimeAction;
                if (config.PointType == EnumLevelPointType.Random)
                {
                    data.randomPointTimeAction = SetRandomPointTimeEvent;
                    if (data.IsShow)
                    {
                        ChangeState(ItemState.Normal);
                    }
                }
                if (data.zhanShaTimes >= maxKillNum)//当击杀数量大于最大击杀数量视为彻底完成
                {
                    ChangeState(ItemState.Finshed);
                }
                else if (data.isExpedition)//在远征状态
                {
                    SetLevelPointState(ItemState.Normal);
                }
                else if (data.nodeidHurt >= maxGlobalNum)
                {
                    SetLevelPointState(ItemState.Lock);
                }
                else
                {
                    state.gameObject.SetActive(false);
                }

                // The bar is hidden on Random points. Its fill is max((G - min(H, G - (K - Z))) /
                // G, 0), with G maxGlobalNum, H nodeidHurt, K maxKillNum and Z zhanShaTimes. With
                // G 100, K 3, Z 1 and H 40, the cap G - (K - Z) is 98, min(40, 98) is 40 and the
                // fill is 0.6. With H 120 the cap applies and the fill is 0.02, so the fill floors
                // at (K - Z) / G.
                bloodbg.gameObject.SetActive(config.PointType != EnumLevelPointType.Random);
                blood.gameObject.SetActive(config.PointType != EnumLevelPointType.Random);

                //公式：Max(总显示数 - Min(服务器返回显示数, 总显示数 - (总击破数量 - 今日击破数量)))
                blood.fillAmount = Mathf.Max((maxGlobalNum - Mathf.Min(data.nodeidHurt, maxGlobalNum - (maxKillNum - pointData.zhanShaTimes))) / (float)maxGlobalNum, 0);
            }
            else
            {
                bloodbg.gameObject.SetActive(false);
                blood.gameObject.SetActive(false);
                if (config.PointType != EnumLevelPointType.Random)
                {
                    ChangeState(ItemState.None);
                }
            }

        }
        /// <summary>
        /// 远征计时
        /// </summary>
        /// <param name="time"></param>
        public void TimeAction(long time)
        {
            // Each expedition tick goes to the panel countdown while this point is chosen. When
            // the time runs out, SetData re-evaluates the same data so the expedition badge can
            // give way to the next state.
            if (expeditionAction != null)
            {
                expeditionAction(time);
            }
            if (time <= 0)
            {
                SetData(data);
            }
        }
        /// <summary>
        /// Set by OnPointClick for EX levels and cleared by UnChoose.
        /// </summary>
        public void SetExpeditionTimeAction(System.Action<long> action)
        {
            expeditionAction = action;
        }
        /// <summary>
        /// 设置随机海域计时
        /// </summary>
        public void SetRandomPointTimeEvent(long seconds)
        {
            // When the random point's time runs out, the point and its marker are hidden; the
            // label is still updated.
            if (seconds <= 0)
            {
                Root = false;
            }
            time.text = CommonFunction.GetTimeByFormat(seconds, false, true);
        }
        public override void ChangeState(ItemState state, bool playAnim = false)
        {
            base.ChangeState(state, playAnim);
        }
        public void SetChoose()
        {
            choose.gameObject.SetActive(true);
        }
        public void UnChoose()
        {
            choose.gameObject.SetActive(false);
            expeditionAction = null;
        }
        #endregion

        #region 页面工具
        /// <summary>
        /// Visible state with the normal icon. Boss-type points show the boss tag instead of the
        /// name, the bar shows except on Random points, and the badge is hidden.
        /// </summary>
        protected override void NormalState(bool playAnim)
        {
            Root = true;
            icon.sprite = AssetManager.FetchSpriteSync("ActiveBreakIceUI", config.icon); //判定Boss图
            locking.gameObject.SetActive(false);
            if (config.BattleType == EnumPointBattleType.NormalBoss || config.BattleType == EnumPointBattleType.PutShipBoss)
            {
                boss.gameObject.SetActive(true);
                levelName.gameObject.SetActive(false);

            }
            else
            {
                boss.gameObject.SetActive(false);
                levelName.gameObject.SetActive(true);
            }

            bloodbg.gameObject.SetActive(config.PointType != EnumLevelPointType.Random);
            blood.gameObject.SetActive(config.PointType != EnumLevelPointType.Random);

            state.gameObject.SetActive(false);
        }

        /// <summary>
        /// Locked state: visible with the lock overlay and the icon from config.name rather than
        /// config.icon, with no bar and no badge.
        /// </summary>
        protected override void LockState(bool playAnim)
        {
            Root = true;
            icon.sprite = AssetManager.FetchSpriteSync("ActiveBreakIceUI", config.name); //判定Boss图
            locking.gameObject.SetActive(true);
            if (config.BattleType == EnumPointBattleType.NormalBoss || config.BattleType == EnumPointBattleType.PutShipBoss)
            {
                boss.gameObject.SetActive(true);
                levelName.gameObject.SetActive(false);

            }
            else
            {
                boss.gameObject.SetActive(false);
                levelName.gameObject.SetActive(true);
            }


            bloodbg.gameObject.SetActive(false);
            blood.gameObject.SetActive(false);
            state.gameObject.SetActive(false);
        }

        /// <summary>
        /// Finished state: visible without lock or bar, with the Finshed badge set through
        /// SetLevelPointState.
        /// </summary>
        protected override void FinshedState(bool playAnim)
        {
            Root = true;
            icon.sprite = AssetManager.FetchSpriteSync("ActiveBreakIceUI", config.name); //判定Boss图
            locking.gameObject.SetActive(false);
            if (config.BattleType == EnumPointBattleType.NormalBoss || config.BattleType == EnumPointBattleType.PutShipBoss)
            {

                boss.gameObject.SetActive(true);
                levelName.gameObject.SetActive(false);
            }
            else
            {
                boss.gameObject.SetActive(false);
                levelName.gameObject.SetActive(true);
            }
            bloodbg.gameObject.SetActive(false);
            blood.gameObject.SetActive(false);
            SetLevelPointState(ItemState.Finshed);
        }

        /// <summary>
        /// 设置海域状态
        /// </summary>
        public void SetLevelPointState(ItemState pState)
        {
            // Maps Normal, Lock and Finshed to their badge sprites; the badge object is switched
            // on for whichever state is passed.
            state.gameObject.SetActive(true);
            var temp = string.Empty;
            switch (pState)
            {
                case ItemState.Normal:
                    temp = "BreakMap_point_jiaozhan";
                    break;
                case ItemState.Lock:
                    temp = "BreakMap_point_warning";
                    break;
                case ItemState.Finshed:
                    temp = "BreakMap_point_yazhi";
                    break;
            }
            state.sprite = AssetManager.FetchSpriteSync("ActiveBreakIceUI", temp);
        }

        protected override void NoneState(bool playAnim)
        {
            Root = false;
        }
        /// <summary>
        /// Setter only. It toggles the widget and its 3D marker together, so a hidden point leaves
        /// no marker on the map.
        /// </summary>
        bool Root
        {
            set
            {
                root.gameObject.SetActive(value);
                go_Jiantou.gameObject.SetActive(value);
            }
        }
        #endregion

        #region 工具
        /// <summary>
        /// 把秒数转化成时分秒
        /// </summary>
        /// <param name="seconds">秒数</param>
        /// <param name="isMin">是否显示分钟</param>
        /// <param name="isSec">是否显示秒</param>
        public static string GetTimeByFormat(int seconds, bool isMin, bool isSec)
        {
            // Splits seconds into minutes and seconds, each padded to two digits; minutes are not
            // folded into hours. 125 gives 02 and 05. The result is 02:05 only when both isMin and
            // isSec are set, and any other flag combination returns the seconds part alone, 05.
            int _showMinute = (seconds) / 60;
            int _showSecond = seconds - _showMinute * 60;
            string showMinute = string.Empty;
            string showSecond = string.Empty;
            if (_showMinute < 10)
                showMinute = "0" + _showMinute;
            else
                showMinute = _showMinute.ToString();
            if (_showSecond < 10)
                showSecond = "0" + _showSecond;
            else
                showSecond = _showSecond.ToString();
            if (isMin)
                if (isSec)
                    return showMinute + ":" + showSecond;
            return showSecond;
        }

        #endregion
        /// <summary>
        /// Unhooks this item from the PointData timers so ticks stop reaching a removed item, hides
        /// the selection frame and drops the follow target before the base teardown.
        /// </summary>
        public override void Destroy()
        {
            if (data != null)
            {
                data.randomPointTimeAction = null;
                data.expeditionTimeAction = null;
            }
            choose.gameObject.SetActive(false);
            follow.SetTarget(null, false, true);
            base.Destroy();
        }
    }
    #endregion

    /// <summary>
    /// Detail panel widgets, filled by OnPointClick and closed by LevelInfoMaskClick; info_Button
    /// is the panel's clickable root.
    /// </summary>
    Transform info_Button; //海域详细
    Transform info_Root; //海域详细
    Text info_Name;
    Text info_Time;
    Text info_Des;
    Transform info_Reward;
    List<Transform> info_RewardList = new List<Transform>();
    Transform info_BtnNone;
    Transform info_BtnPaiQian;
    Transform science_Root; //科研节点
    Text science_Name;
    Text science_Num;

    /// <summary>
    /// Point shown in the detail panel, or null while the panel is closed.
    /// </summary>
    PointItem chooseItem;

    #region 关卡详细信息及奖励

    /// <summary>
    /// Countdown for the detail panel; zero or negative time shows the placeholder instead of a
    /// value.
    /// </summary>
    public void GetTimeSpan(long seconds)
    {
        if (seconds <= 0)
            info_Time.text = "--:--";
        else
            info_Time.text = CommonFunction.GetTimeByFormat(seconds, false, true);
    }
    #endregion

    #endregion
    #region 检测Unit移动后的船移动

    /// <summary>
    /// Found in the current background by OnChapterClick.
    /// </summary>
    Transform shipParent;
    Animation myShip; //guide的移动
    Animation otherShip; //不是guide的移动
    private static System.Action ckp;

    #endregion

    /// <summary>
    /// Reapplies state to every point of the current chapter. Random and FakeEnd points are shown
    /// only when their data exists with IsShow set, and other points follow the unlock check.
    /// SetData runs afterwards, so its badge and finished state override what was just set. Points
    /// are looked up by their level's first child id, the same key CreatePoint used.
    /// </summary>
    private void RefreshUI()
    {
        Singleton<UserManager>.Instance.UpdateLimitBoss();
        List<int> levelList = controller.GetLevelList(Singleton<UserManager>.Instance.CurrentSelectChapterId);
        PointItem pointItem;
        for (int i = 0; i < levelList.Count; i++)
        {
            LevelConfig config = DataCenter.Instance.GetConfigData<LevelConfig>(levelList[i]);
            ActivityChapterData.PointData activityPointData = activityController.GetActivityPointData(levelList[i]);
            pointItem = itemDic[metaDic[Point].prefabName][config.ChildrenList[0].ToString()] as PointItem;
            //判断是否是随机节点
            if (pointItem.config.PointType == EnumLevelPointType.Random)
            {
                if (activityPointData == null || !activityPointData.IsShow)
                {
                    pointItem.ChangeState(ItemState.None);
                }
                else if (activityPointData.IsShow)
                {
                    pointItem.ChangeState(ItemState.Normal);
                }
            }
            else if (pointItem.config.PointType == EnumLevelPointType.FakeEnd)
            {
                if (activityPointData == null || !activityPointData.IsShow)
                {
                    pointItem.ChangeState(ItemState.None);
                }
                else if (activityPointData.IsShow)
                {
                    pointItem.ChangeState(ItemState.Normal);
                }
            }
            //判断是否解锁
            else if (controller.IsUnlockLevel(levelList[i]))
            {
                pointItem.ChangeState(ItemState.Normal);
            }
            else
            {
                pointItem.ChangeState(ItemState.Lock);
            }
            pointItem.SetData(activityPointData);
        }
        // During a battle launch the ship plays the clip named by the background asset, an
        // underscore and the target's mapResource. Otherwise the chapter story is checked with the
        // chapter id times 100, so 401 gives 40100.
        if (goBattle)
        {
            pointItem = itemDic[metaDic[Point].prefabName][Singleton<UserManager>.Instance.CurrentSelectPointId.ToString()] as PointItem;
            myShip.Play(BGAsset + "_" + pointItem.levelConfig.mapResource);
        }
        else
        {
            CampaignFunction.CheckChapterStory(Singleton<UserManager>.Instance.CurrentSelectChapterId * 100, ComponentName, null);
        }
    }
}
