/*
 * Drives the campaign map screen where the player picks a mode, then a chapter, then a level. Each
 * row is built from pooled prefabs wrapped in the nested ModelItem, ChapterItem and LevelItem
 * classes. OpenUI stores the selection in UserManager, and OnLoad builds the background and the
 * mode row from it. Each time the screen becomes visible, DoVisible calls OnModelClick, which
 * rebuilds the chapter row and chains into OnChapterClick; that method's animation callback
 * rebuilds the levels, recolors the map tiles and sets canClick, the only place it becomes true.
 * SetOldLevelRate animates progress that differs from the cached values in UserManager and starts
 * ChapterUnlockAnim when a chapter has newly unlocked; coroutines are kept in animCorList so
 * OnUnLoad can stop them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using DG.Tweening;
using Game.Config;
using Game.Event;
using Game.SDK.Analyse;
using Game.Story;
using Game.UI;
using Manager;
using NetProto;
using NetProto.Proto;
using Summoner;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LevelChapterUI : BaseLevelUI<LevelChapterUI>
{
    //地图颜色
    public enum EnumMapColor
    {
        /// <summary>
        /// The values are single bits, but the code only uses them as keys of materialDic.
        /// ConvertState picks one of them for each item state.
        /// </summary>
        None = 0,
        Gray = 1 << 0,  //灰色
        Blue = 1 << 1,  //蓝色
        Red = 1 << 2    //红色		
    }

    /// <summary>
    /// Translation entries loaded once in OnLoad and copied into every LevelItem. An EX level reads
    /// the font_EX fields and any other level reads the plain ones.
    /// </summary>
    public struct LevelTrans
    {
        //普通任务的进度百分比
        public TranslationConfig font_Per;
        //普通任务的名称
        public TranslationConfig font_Name;
        //普通任务的副名称
        public TranslationConfig font_SubName;
        //EX的进度百分比
        public TranslationConfig font_EXPer;
        //EX的名称
        public TranslationConfig font_EXName;
        //EX的副名称
        public TranslationConfig font_EXSubName;
        /// <summary>
        /// font_PerNum is formatted with one integer percent, for example 45 for a bar at 0.45.
        /// font_NumToNum is formatted with a chapter number and a level number.
        /// </summary>
        public string font_PerNum;
        public string font_NumToNum;
    }

    //任务等级地图材质变换
    private Dictionary<EnumMapColor, Material[]> materialDic;

    /// <summary>
    /// Caches the "map" child under mapsTrans for each level, keyed by the level id as a string.
    /// ChangeMap fills an entry the first time it sees a level, and ChapterUnlockAnim reads entries
    /// right after ChangeMap has filled them.
    /// </summary>
    private Dictionary<string, Transform> mapDic; //地图
    private Transform mapsTrans; //地图父物体

    private Animation chapterUnlockAnim;
    private DOTweenAnimation titleAnimation;
    private DOTweenAnimation seasonAnimation;
    private DOTweenAnimation chapterAnimation;
    private DOTweenAnimation difficultyAnimation;

    protected Dictionary<string, BaseItem> modelDic;

    /// <summary>
    /// Starts false and becomes true only in the callback set by OnChapterClick. Until then,
    /// CloseClick and the three PointerEventData click handlers return at once.
    /// </summary>
    private bool canClick;

    /// <summary>
    /// Keys into metaDic for the mode, chapter and level rows. Each MetaData holds the prefab name,
    /// the parent transform and a currentId map.
    /// </summary>
    private string Model = "M";
    private string Chapter = "C";
    private string Level = "L";

    private LevelTrans levelTrans;
    private TranslationConfig modelTrans;

    /// <summary>
    /// Coroutines started through CheckState and SetOldLevelRate. ChapterUnlockAnim waits on
    /// earlier entries, and CloseAnimCor stops and clears them all.
    /// </summary>
    private List<Coroutine> animCorList = new List<Coroutine>();

    public LevelChapterUI()
    {
    }

    public override string ComponentName
    {
        get { return "LevelChapterUI"; }
    }

    protected override string ComponentPath
    {
        get { return "LevelChapterUI"; }
    }

    /// <summary>
    /// Asks the guide system to check its conditions for this screen after 0.01 s, then sends
    /// GuideMoveNext. CreateLevel calls this after every rebuild of the level row.
    /// </summary>
    void GuideSend()
    {
        GameEvent gameEvent = new GameEvent();
        gameEvent.Param = ComponentName;
        gameEvent.DelayTime = 0.01f;
        EventCenter.Instance.SendEvent(EnumEventType.CheckGuideCondition, gameEvent);

        EventCenter.Instance.SendEvent(EnumEventType.GuideMoveNext);
    }

    //更新关卡界面自律的显示
    private void UpdateZilvLeftShow()
    {
        // First hides the label on every level currently under levelList, so only levels found to
        // be running or finished below show it.
        Transform _levelList = GetUIObject("levelList/").transform;
        for (int i = 0; i < _levelList.childCount; i++)
        {
            _levelList.transform.GetChild(i).Find("levelItem/text_zilv").gameObject.SetActive(false);
        }

        GameObject _chapterList = GetUIObject("chapterList/toggleGroup/scrollRect/content");
        int chapterListCount = _chapterList.transform.childCount;
        Transform tempTransform = null;
        for (int i = 0; i < chapterListCount; i++)
        {
            tempTransform = _chapterList.transform.GetChild(i);
            Debug.Log("name:::" + tempTransform.name);
            // Each chapter button's object name must parse as a ChapterConfig id; int.Parse throws
            // on any other name.
            ChapterConfig chapterConfig = DataCenter.Instance.GetConfigData<ChapterConfig>(int.Parse(tempTransform.name));
            bool chapterIsOver = false;
            for (int j = 0; j < chapterConfig.ChildrenList.Count; j++)
            {
                disciplineData_info disciplineData_info =
                    CommonFunction.GetOlddisciplineData_info(
                        chapterConfig.ChildrenList[j]); //得到关卡中计划任务的Info
                // Only levels of the selected chapter have items under levelList, so for other
                // chapters this can be null. The null checks below then skip the label, but
                // chapterIsOver is still updated.
                var levelItem =
                    GetUIObject("levelList/" + chapterConfig.ChildrenList[j]);

                //已经开始自律或完成了自律都走这里面
                if (disciplineData_info != null)
                {
                    // A record with a zero end time is skipped, so its level label stays hidden
                    // and it does not count toward chapterIsOver.
                    if (disciplineData_info.DisciplineEndTime == 0)
                    {
                        continue;
                    }

                    // A level counts as finished once its end time is at or before the current
                    // server timestamp; otherwise it is still running.
                    if (disciplineData_info.DisciplineEndTime != 0 &&
                        disciplineData_info.DisciplineEndTime <= TimeManager.Instance.GetCurServerTimeStamp())
                    {
                        Debug.Log("这个完成了" + disciplineData_info.DisciplineLevelid);
                        chapterIsOver = true;
                        if (levelItem != null)
                        {
                            Text text = levelItem.transform.Find("levelItem/text_zilv").GetComponent<Text>();
                            text.gameObject.SetActive(true);
                            text.text = "自律战斗完成!!!!!!!!!!";
                            text.color = Color.green;
                        }
                    }
                    else
                    {
                        if (levelItem != null)
                        {
                            Text text = levelItem.transform.Find("levelItem/text_zilv").GetComponent<Text>();
                            text.gameObject.SetActive(true);
                            text.text = "自律进行中........";
                            text.color = Color.yellow;
                        }
                    }
                }
            }

            // The chapter button's label is shown when at least one of its levels has a passed end
            // time.
            tempTransform.Find("Button_group/text_zilv").gameObject.SetActive(chapterIsOver);
        }
    }

    //没启用
    private void UpdateZilvCenterShow()
    {
    }

    /// <summary>
    /// Writes the mode, chapter and chapter-set type to UserManager, which OnLoad and DoVisible
    /// later read. A zero modelID or chapterID means keep the stored value if it still fits, else
    /// pick a default. The screen is then replaced, brought back or pushed through UIManager.
    /// </summary>
    public void OpenUI(EnumChapterSetType type = EnumChapterSetType.None, int modelID = 0, int chapterID = 0,
        bool replace = false)
    {
        Debug.Log("CurrentSelectChapterSetType" + UserManager.Instance.CurrentSelectChapterSetType);
        Debug.Log("CurrentSelectModelId" + UserManager.Instance.CurrentSelectModelId);
        Debug.Log("CurrentSelectChapterId" + UserManager.Instance.CurrentSelectChapterId);
        if (type != EnumChapterSetType.None)
        {
            UserManager.Instance.CurrentSelectChapterSetType = type;
            // With modelID 0, the stored mode is kept when it appears in the Campaign mode list.
            // Otherwise the first mode of the chosen type is used, which throws if that list is
            // empty.
            if (modelID == 0)
            {
                if (!controller.GetModelList(EnumChapterSetType.Campaign).Contains(UserManager.Instance.CurrentSelectModelId))
                {
                    UserManager.Instance.CurrentSelectModelId =
                        controller.GetModelList(UserManager.Instance.CurrentSelectChapterSetType)[0];
                }
            }
            else
            {
                UserManager.Instance.CurrentSelectModelId = modelID;
            }

            // With chapterID 0, the stored chapter is kept when it belongs to the selected mode.
            // Otherwise it becomes controller.GetLastOverChapter for the chosen type.
            if (chapterID == 0)
            {
                if (!controller.GetChapterList(UserManager.Instance.CurrentSelectModelId).Contains(UserManager.Instance.CurrentSelectChapterId))
                {
                    UserManager.Instance.CurrentSelectChapterId =
                        controller.GetLastOverChapter(UserManager.Instance.CurrentSelectChapterSetType);
                }
            }
            else
            {
                UserManager.Instance.CurrentSelectChapterId = chapterID;
            }
        }
        else
        {
            // With no type given, the type falls back to Campaign, and only zero ids are filled
            // in. Non-zero stored ids are kept as they are.
            UserManager.Instance.CurrentSelectChapterSetType = EnumChapterSetType.Campaign;
            if (UserManager.Instance.CurrentSelectModelId == 0)
            {
                UserManager.Instance.CurrentSelectModelId =
                    controller.GetModelList(UserManager.Instance.CurrentSelectChapterSetType)[0];
            }

            if (UserManager.Instance.CurrentSelectChapterId == 0)
            {
                UserManager.Instance.CurrentSelectChapterId =
                    controller.GetLastOverChapter(UserManager.Instance.CurrentSelectChapterSetType);
            }
        }

        // replace swaps this screen in with Replace. If UIManager already holds this screen,
        // Backward(true, this) is used; otherwise Forward pushes it.
        if (replace)
        {
            UIManager.Instance.Replace(this);
        }
        else if (UIManager.Instance.HasUI(this))
        {
            UIManager.Instance.Backward(true, this);
        }
        else
        {
            UIManager.Instance.Forward(this);
        }
    }

    #region Load UnLoad

    /// <summary>
    /// Reads CurrentSelectModelId and CurrentSelectChapterId from UserManager, so these must be
    /// valid before this runs; OpenUI sets them. The order matters: materials must exist before
    /// ResetMap, and metaDic[Model] must exist before CreateModel.
    /// </summary>
    protected override void OnLoad()
    {
        MusicConfig mc = DataCenter.Instance.GetConfigData<MusicConfig>(1008);
        musicInfo = MusicInfo.Instance.GetMusicInfo(mc.name, true, 1f, true);

        levelTrans = new LevelTrans();
        levelTrans.font_EXPer = DataCenter.Instance.GetConfigData<TranslationConfig>(11012375);
        levelTrans.font_EXName = DataCenter.Instance.GetConfigData<TranslationConfig>(11012376);
        levelTrans.font_EXSubName = DataCenter.Instance.GetConfigData<TranslationConfig>(11012374);
        levelTrans.font_Per = DataCenter.Instance.GetConfigData<TranslationConfig>(11012378);
        levelTrans.font_Name = DataCenter.Instance.GetConfigData<TranslationConfig>(11012377);
        levelTrans.font_SubName = DataCenter.Instance.GetConfigData<TranslationConfig>(11012379);
        levelTrans.font_PerNum = DataCenter.Instance.GetConfigData<TranslationConfig>(11013002).text;
        levelTrans.font_NumToNum = DataCenter.Instance.GetConfigData<TranslationConfig>(11013011).text;

        modelTrans = DataCenter.Instance.GetConfigData<TranslationConfig>(11012422);

        // Loads the gray, blue and red map materials; ResetMap below needs the gray entry.
        CreateMaterialList();

        titleAnimation = GetUIObject("title").GetComponent<DOTweenAnimation>();
        seasonAnimation = GetUIObject("seasonInfo").GetComponent<DOTweenAnimation>();
        chapterAnimation = GetUIObject("chapterList").GetComponent<DOTweenAnimation>();
        difficultyAnimation = GetUIObject("difficultyList").GetComponent<DOTweenAnimation>();

        chapterUnlockAnim = GetUIObject("chapterUnlockAnimation").GetComponent<Animation>();

        closeButton = this.GetUIObject("title/closeButton").transform;

        ChapterSetConfig setConfig = DataCenter.Instance.GetConfigData<ChapterSetConfig>(UserManager.Instance.CurrentSelectModelId);
        ChapterConfig cc = DataCenter.Instance.GetConfigData<ChapterConfig>(UserManager.Instance.CurrentSelectChapterId);
        // The first level of the selected chapter supplies the level prefab name, so a chapter
        // with an empty ChildrenList throws here.
        LevelConfig lc = DataCenter.Instance.GetConfigData<LevelConfig>(cc.ChildrenList[0]);

        mapDic = new Dictionary<string, Transform>();

        // The button field of each config names the prefab for that row, and the UI object given
        // is the parent the items are placed under.
        metaDic[Model] = new MetaData(setConfig.button, GetUIObject("difficultyList/toggleGroup").transform);
        metaDic[Chapter] = new MetaData(cc.button, GetUIObject("chapterList/toggleGroup/scrollRect/content").transform);
        metaDic[Level] = new MetaData(lc.button, GetUIObject("levelList").transform);
        // Seeds the selected mode for the current chapter-set type. Later code indexes currentId
        // with this type without checking, for example in OnModelClick and OnChapterClick.
        metaDic[Model].currentId[(int) UserManager.Instance.CurrentSelectChapterSetType] =
            UserManager.Instance.CurrentSelectModelId;

        // The background prefab comes from the selected chapter's backgroundAsset and must contain
        // a "maps" child holding one object per map tile.
        GameObject bgo = AssetManager.LoadGameObjectSync(cc.backgroundAsset);
        bgo.transform.SetParent(thisTransform, false);
        backGround = bgo.transform;
        mapsTrans = GetUIObject(backGround, "maps").transform;

        // Puts every map tile into its gray starting state before any level exists.
        ResetMap();

        List<int> modelList = controller.GetModelList(UserManager.Instance.CurrentSelectChapterSetType);
        CreateModel(modelList);

        base.OnLoad();
    }

    /// <summary>
    /// Stops running coroutines first, so none touches the dictionaries and objects that are
    /// cleared and nulled below.
    /// </summary>
    protected override void OnUnLoad()
    {
        CloseAnimCor();
        // Clears the object pools of all three prefab names, which were filled by the
        // LoadGameObjectPooledSync calls in the Create methods.
        AssetManager.ClearObjectPool(metaDic[Model].prefabName);
        AssetManager.ClearObjectPool(metaDic[Chapter].prefabName);
        AssetManager.ClearObjectPool(metaDic[Level].prefabName);

        materialDic.Clear();
        materialDic = null;
        mapDic.Clear();
        mapDic = null;

        titleAnimation = null;
        seasonAnimation = null;
        chapterAnimation = null;
        difficultyAnimation = null;
        closeButton = null;

        backGround = null;
        mapsTrans = null;

        base.OnUnLoad();
    }

    #endregion

    #region Button Events

    /// <summary>
    /// On each show, restarts the four panel tweens and forces a full rebuild of the chapter and
    /// level rows through OnModelClick with newRefresh true.
    /// </summary>
    protected override void DoVisible(bool mVisible)
    {
        base.DoVisible(mVisible);

        if (mVisible)
        {
            titleAnimation.DORestart();
            seasonAnimation.DORestart();
            chapterAnimation.DORestart();
            difficultyAnimation.DORestart();
            List<int> modelList = controller.GetModelList(UserManager.Instance.CurrentSelectChapterSetType);
            int firstID;
            // Falls back to the first mode of the current type when the stored mode is not in that
            // list, for example after the type changes.
            if (modelList.Contains(UserManager.Instance.CurrentSelectModelId))
            {
                firstID = UserManager.Instance.CurrentSelectModelId;
            }
            else
            {
                firstID = modelList[0];
            }

            OnModelClick(firstID, true);
        }
    }

    /// <summary>
    /// Ignored while a transition has canClick false. Otherwise it goes back to the CampUI screen.
    /// </summary>
    public override void CloseClick(PointerEventData data)
    {
        if (!canClick) return;
        UIManager.Instance.Backward(true, UIBase<CampUI>.Instance);
    }

    #endregion

    #region Internal Methods

    /// <summary>
    /// Each entry is a one-element array because MeshRenderer.materials takes an array and replaces
    /// the renderer's whole material list. Gray is used by ResetMap and by ConvertState for the
    /// None state.
    /// </summary>
    private void CreateMaterialList()
    {
        if (materialDic == null)
        {
            materialDic = new Dictionary<EnumMapColor, Material[]>();
        }
        else
        {
            materialDic.Clear();
        }

        materialDic[EnumMapColor.Gray] = new[]
        {
            AssetManager.LoadMaterialSync("ui_map_gray_new")
        };
        materialDic[EnumMapColor.Blue] = new[]
        {
            AssetManager.LoadMaterialSync("ui_map_gray_new_1")
        };
        materialDic[EnumMapColor.Red] = new[]
        {
            AssetManager.LoadMaterialSync("ui_map_red_new")
        };
    }

    /// <summary>
    /// 开启界面之后，会把改变过的等级数值变回到之前的数值，然后播放动画改变成新的数值
    /// </summary>
    public void SetOldLevelRate()
    {
        if (musicInfo != null)
            EventCenter.Instance.SendEvent(EnumEventType.PlayBGM, musicInfo);
        // Reads the currently recorded mode and, through it, the recorded chapter from metaDic. If
        // either is missing, its list stays empty and that part of the pass does nothing.
        List<int> modelList = controller.GetModelList(UserManager.Instance.CurrentSelectChapterSetType);

        List<int> chapterIDs = new List<int>();
        int tempModelID;
        if (metaDic[Model].currentId.ContainsKey((int) UserManager.Instance.CurrentSelectChapterSetType))
        {
            tempModelID = metaDic[Model].currentId[(int) UserManager.Instance.CurrentSelectChapterSetType];
            chapterIDs = controller.GetChapterList(tempModelID);
        }

        List<int> levelIDs = new List<int>();
        int tempChapterID;
        if (metaDic[Model].currentId.ContainsKey((int) UserManager.Instance.CurrentSelectChapterSetType) &&
            metaDic[Chapter].currentId.ContainsKey(metaDic[Model].currentId[(int) UserManager.Instance.CurrentSelectChapterSetType]))
        {
            tempChapterID = metaDic[Chapter].currentId[metaDic[Model].currentId[(int) UserManager.Instance.CurrentSelectChapterSetType]];
            levelIDs = controller.GetLevelList(tempChapterID);
        }

        int replaceChapterId = 0;
        // Unlocks mode buttons whose recorded state is Lock but which the controller now reports
        // as unlocked. A missing item dictionary ends the loop, and a missing item skips only that
        // mode.
        for (int i = 0; i < modelList.Count; i++)
        {
            string testName = metaDic[Model].prefabName;
            if (!itemDic.ContainsKey(testName))
            {
                break;
            }

            if (!itemDic[testName].ContainsKey(modelList[i].ToString()))
            {
                continue;
            }

            ModelItem mi = itemDic[testName][modelList[i].ToString()] as ModelItem;
            // itemMeta is read for the mode id, so a mode item without an entry in itemMeta throws
            // here; CreateModel adds one for each mode it builds.
            if (itemMeta[modelList[i]].state != ItemState.Lock)
            {
                continue;
            }

            if (!controller.IsUnlockModel(modelList[i]))
            {
                continue;
            }

            mi.ChangeState(ItemState.Normal, true);
        }

        // Same pass for chapters of the recorded mode. Each newly unlocked chapter is switched to
        // Normal without animation and its meta state is updated.
        for (int i = 0; i < chapterIDs.Count; i++)
        {
            string testName = metaDic[Chapter].prefabName;
            if (!itemDic.ContainsKey(testName))
            {
                break;
            }

            if (!itemDic[testName].ContainsKey(chapterIDs[i].ToString()))
            {
                continue;
            }

            ChapterItem ci = itemDic[testName][chapterIDs[i].ToString()] as ChapterItem;
            if (itemMeta[chapterIDs[i]].state != ItemState.Lock)
            {
                continue;
            }

            if (!controller.IsUnlockChapter(chapterIDs[i]))
            {
                continue;
            }

            ci.ChangeState(ItemState.Normal, false);
            // When several chapters unlock at once, the last one in the list is the one whose
            // unlock animation is played.
            replaceChapterId = chapterIDs[i];
            itemMeta[chapterIDs[i]].state = ItemState.Normal;
        }

        // For levels, CheckState decides whether to animate progress, unlock, or just redraw,
        // based on each item's current state.
        for (int i = 0; i < levelIDs.Count; i++)
        {
            string testName = metaDic[Level].prefabName;
            if (!itemDic.ContainsKey(testName))
            {
                break;
            }

            if (!itemDic[testName].ContainsKey(levelIDs[i].ToString()))
            {
                continue;
            }

            LevelItem li = itemDic[testName][levelIDs[i].ToString()] as LevelItem;

            CheckState(li.CurrentState, li);
        }

        // ChapterUnlockAnim is started after the level pass, so the rate coroutines added by
        // CheckState are already in animCorList for it to wait on.
        if (replaceChapterId != 0)
        {
            animCorList.Add(Manager.CoroutineManager.Instance.StartCoroutine(ChapterUnlockAnim(replaceChapterId)));
        }
    }

    /// <summary>
    /// Brings one level item from its shown state to the current progress, calling itself again
    /// from the item's animation callback. For example, a Lock item whose level is now unlocked,
    /// with real progress 0.4, becomes Normal with cache 0; the callback then sees 0 against 0.4,
    /// animates the bar to 0.4 and caches 0.4.
    /// </summary>
    private void CheckState(ItemState state, LevelItem item)
    {
        switch (state)
        {
            case ItemState.None:
                break;
            case ItemState.Normal:
                float rate = controller.GetLevelRate(item.ID);
                // The cached rate is the value shown last time. A difference means progress
                // changed since then, so the change is shown as an animation.
                float cacheRate = Singleton<UserManager>.Instance.GetCacheLevelRate(item.ID);

                //如果缓存的数值和当前最新数值不相同
                if (cacheRate != rate)
                {
                    //用动画的形式显示改变后的数值
                    animCorList.Add(item.SetRate(rate));
                    Singleton<UserManager>.Instance.RefreshCacheLevelRate(item.ID, rate);

                    // After the bar animation, the state is checked again, since SetRate may have
                    // switched the item to Finished at full progress.
                    item.SetAnimCallBack(go => { CheckState(item.CurrentState, item); });
                }
                else
                {
                    //直接显示最新的数值
                    item.ChangeState(item.CurrentState, true);
                }

                break;
            case ItemState.Lock:
                if (controller.IsUnlockLevel(item.ID))
                {
                    item.ChangeState(ItemState.Normal, true);
                    // Caching 0 makes the next CheckState call see a difference and animate the
                    // bar up from empty to the real rate.
                    Singleton<UserManager>.Instance.RefreshCacheLevelRate(item.ID, 0);
                    item.SetAnimCallBack(go => { CheckState(item.CurrentState, item); });
                }

                break;
            case ItemState.Finshed:
                item.ChangeState(item.CurrentState, true);
                break;
        }
    }

    /// <summary>
    /// Builds one ModelItem per mode id from the pooled mode prefab. Locked modes get the Lock
    /// look; unlocked ones get Normal plus the activity badge and sprite from the controller.
    /// </summary>
    private void CreateModel(List<int> modelList)
    {
        for (int i = 0; i < modelList.Count; i++)
        {
            ChapterSetConfig csc = DataCenter.Instance.GetConfigData<ChapterSetConfig>(modelList[i]);

            string key = metaDic[Model].prefabName;
            Transform parent = metaDic[Model].parentTrans;

            GameObject item = AssetManager.LoadGameObjectPooledSync(key, true);
            ModelItem mi = new ModelItem(key, item.transform, parent, csc, modelTrans);
            mi.AddClickPointEvent(OnModelClick);
            AddItem(mi);
            if (!controller.IsUnlockModel(modelList[i]))
            {
                mi.ChangeState(ItemState.Lock, false);
            }
            else
            {
                mi.ChangeState(ItemState.Normal, false);
                mi.SetSpecial(controller.ModeOnActivityTime(modelList[i]), controller.GetModeActivitySprite(modelList[i]));
            }

            // The meta entry is only added the first time, so a rebuild keeps any state already
            // recorded for that mode.
            if (!itemMeta.ContainsKey(modelList[i]))
            {
                itemMeta[modelList[i]] = mi.GetItemMeta();
            }
        }
    }

    /// <summary>
    /// Same as CreateModel for the chapters of one mode. Unlocked chapters also get the EX marker
    /// and the activity badge from the controller.
    /// </summary>
    private void CreateChapter(List<int> chapterList)
    {
        for (int i = 0; i < chapterList.Count; i++)
        {
            ChapterConfig cc = DataCenter.Instance.GetConfigData<ChapterConfig>(chapterList[i]);

            string key = metaDic[Chapter].prefabName;
            Transform parent = metaDic[Chapter].parentTrans;

            GameObject item = AssetManager.LoadGameObjectPooledSync(key, true);

            ChapterItem ci = new ChapterItem(key, item.transform, parent, cc);
            AddItem(ci);
            ci.AddClickPointEvent(OnChapterClick);
            if (!controller.IsUnlockChapter(chapterList[i]))
            {
                ci.ChangeState(ItemState.Lock, false);
            }
            else
            {
                ci.ChangeState(ItemState.Normal, false);
                ci.SetSpecial(controller.IsChapterEx(chapterList[i]));
                ci.SetSpecial(controller.ChapterOnActivityTime(chapterList[i]), controller.GetChapterActivitySprite(chapterList[i]));
            }

            if (!itemMeta.ContainsKey(chapterList[i]))
            {
                itemMeta[chapterList[i]] = ci.GetItemMeta();
            }
        }
    }

    /// <summary>
    /// Builds the level items for one chapter, sets their state and bar from the cached progress,
    /// then notifies the guide system once all are in place.
    /// </summary>
    private void CreateLevel(List<int> levelList)
    {
        for (int i = 0; i < levelList.Count; i++)
        {
            LevelConfig lc = DataCenter.Instance.GetConfigData<LevelConfig>(levelList[i]);
            GameObject item = AssetManager.LoadGameObjectPooledSync(metaDic[Level].prefabName, true);
            LevelItem li = new LevelItem(metaDic[Level].prefabName, item.transform, metaDic[Level].parentTrans, lc,
                levelTrans);
            li.AddClickPointEvent(OnLevelClick);
            AddItem(li);

            // State and bar come from UserManager's cached rate, not the live rate, so
            // SetOldLevelRate can later animate the change.
            RefreshLevelItem(levelList[i], li);
            li.SetSpecial(controller.LevelOnActivityTime(levelList[i]), controller.GetLevelActivitySprite(levelList[i]));
        }

        GuideSend();
    }

    /// <summary>
    /// Maps a cached rate to a starting state without animation: below 0 gives Lock with an empty
    /// bar, 1 or more gives Finished with a full bar, and anything else gives Normal. For example,
    /// 0.45 gives Normal with the bar at 0.45. For an EX level, SetRate inverts this, so the same
    /// cache fills its bar to 0.55.
    /// </summary>
    private void RefreshLevelItem(int levelID, LevelItem level)
    {
        float cacheLevelRate = Singleton<UserManager>.Instance.GetCacheLevelRate(levelID);
        if (cacheLevelRate < 0f)
        {
            level.ChangeState(ItemState.Lock, false);
            level.SetRate(0f, false);
        }
        else if (cacheLevelRate >= 1f)
        {
            level.ChangeState(ItemState.Finshed, false);
            level.SetRate(1, false);
        }
        else
        {
            level.ChangeState(ItemState.Normal, false);
            level.SetRate(cacheLevelRate, false);
        }
    }

    /// <summary>
    /// For every tile under mapsTrans, hides its "animation" and FX_ui_ditukuai_02 children and
    /// shows the "map" mesh with the gray material.
    /// </summary>
    private void ResetMap()
    {
        for (int i = 0; i < mapsTrans.childCount; i++)
        {
            var tempMap = mapsTrans.GetChild(i);
            GetUIObject(tempMap, "animation").SetActive(false);
            GetUIObject(tempMap, "FX_ui_ditukuai_02").SetActive(false);
            MeshRenderer mr = GetUIObject(tempMap, "map").GetComponent<MeshRenderer>();
            mr.gameObject.SetActive(true);
            mr.materials = materialDic[EnumMapColor.Gray];
        }
    }

    /// <summary>
    /// Colors the map tile of one level by its current state through ConvertState: None gives gray,
    /// Lock gives red, and Normal or Finished gives blue.
    /// </summary>
    private void ChangeMap(LevelItem item)
    {
        if (!mapDic.ContainsKey(item.id.ToString()))
        {
            // The tile path is the level config's mapResource followed by "/map" under mapsTrans.
            // The lookup is cached in mapDic on first use.
            mapDic[item.id.ToString()] = GetUIObject(mapsTrans, string.Format("{0}/map", item.Config.mapResource)).transform;
        }

        mapDic[item.id.ToString()].GetComponent<MeshRenderer>().materials = materialDic[ConvertState(item.CurrentState)];
    }

    /// <summary>
    /// Every id must already have a LevelItem in itemDic, so this is only called after CreateLevel
    /// has built the row.
    /// </summary>
    private void ChangeMap(List<int> levelList)
    {
        for (int i = 0; i < levelList.Count; i++)
        {
            var tempItem = itemDic[metaDic[Level].prefabName][levelList[i].ToString()];
            ChangeMap(tempItem as LevelItem);
        }
    }


    /// <summary>
    /// Plays the chapter unlock sequence, which takes roughly 13 s plus 0.3 s per old level and 0.5
    /// s per new one. It fades out the current levels, shows the unlock effect with materials for
    /// the new chapter, builds the new chapter's levels as locked red tiles, then unlocks the
    /// playable ones. Input stays off until OnChapterClick's callback sets canClick again.
    /// </summary>
    IEnumerator ChapterUnlockAnim(int chapterId)
    {
        canClick = false;
        // Waits on each tracked coroutine from index Count-2 down to 0 and removes each one after
        // it ends; the last entry in the list is not waited on here.
        for (int i = animCorList.Count - 2; i >= 0; i--)
        {
            yield return animCorList[i];
            animCorList.RemoveAt(i);
        }

        yield return new WaitForSeconds(0.5f);
        titleAnimation.DOPlayBackwards();
        seasonAnimation.DOPlayBackwards();
        chapterAnimation.DOPlayBackwards();
        difficultyAnimation.DOPlayBackwards();

        yield return new WaitForSeconds(1.5f);
        chapterUnlockAnim.gameObject.SetActive(true);
        AnimationState state = chapterUnlockAnim["FX_shuaping_01_p"];

        // The levels faded out are those of the chapter still recorded in metaDic, which is the
        // previously shown chapter, not chapterId.
        List<int> levelIDs = controller.GetLevelList(metaDic[Chapter].currentId[metaDic[Model].currentId[(int) UserManager.Instance.CurrentSelectChapterSetType]]);
        for (int i = levelIDs.Count - 1; i >= 0; i--)
        {
            LevelItem level = itemDic[metaDic[Level].prefabName][levelIDs[i].ToString()] as LevelItem;
            // Handled in reverse order with 0.3 s between items; each one goes to the None state
            // and its tile turns gray.
            level.ChangeState(ItemState.None, true);
            yield return new WaitForSeconds(0.3f);
            ChangeMap(level);
        }

        ChapterConfig chapter = DataCenter.Instance.GetConfigData<ChapterConfig>(chapterId);
        Transform parent = GetUIObject("chapterUnlockAnimation/FX_shuaping_01").transform;
        // The three effect materials are loaded by name from the chapter config's chapterId, for
        // example chapterUnlock_1_ followed by that value.
        Material mat = AssetManager.LoadMaterialSync(string.Format("chapterUnlock_1_{0}", chapter.chapterId));
        GetUIObject(parent, "1").GetComponent<ParticleSystemRenderer>().material = mat;

        mat = AssetManager.LoadMaterialSync(string.Format("chapterUnlock_2_{0}", chapter.chapterId));
        GetUIObject(parent, "2").GetComponent<ParticleSystemRenderer>().material = mat;
        GetUIObject(parent, "2_copy").GetComponent<ParticleSystemRenderer>().material = mat;

        mat = AssetManager.LoadMaterialSync(string.Format("chapterUnlock_3_{0}", chapter.chapterId));
        GetUIObject("chapterUnlockAnimation/zi").GetComponent<ParticleSystemRenderer>().material = mat;

        yield return new WaitForSeconds(7f);
        // Removes the old level items after the 7 s effect, before the new chapter's items are
        // created in the same parent.
        DeleteItem(metaDic[Level].prefabName);

        levelIDs = controller.GetLevelList(chapter.id);
        chapterUnlockAnim.gameObject.SetActive(false);
        for (int i = 0; i < levelIDs.Count; i++)
        {
            LevelConfig lvConfig = DataCenter.Instance.GetConfigData<LevelConfig>(levelIDs[i]);
            GameObject levelItem = AssetManager.LoadGameObjectPooledSync(metaDic[Level].prefabName, true);
            LevelItem level = new LevelItem(metaDic[Level].prefabName, levelItem.transform, metaDic[Level].parentTrans, lvConfig, levelTrans);
            level.AddClickPointEvent(OnLevelClick);
            AddItem(level);
            level.ChangeState(ItemState.Lock, false);
            level.SetRate(controller.GetLevelRate(levelIDs[i]), false);
            level.SetSpecial(controller.LevelOnActivityTime(levelIDs[i]), controller.GetLevelActivitySprite(levelIDs[i]));
            ChangeMap(level);
            // ChangeMap on the line above has just cached this level's tile in mapDic, so this
            // lookup is safe; the tile's parent plays the FX_ui_ditukuai_02 clip.
            mapDic[levelIDs[i].ToString()].parent.GetComponent<Animation>().Play("FX_ui_ditukuai_02");
            yield return new WaitForSeconds(0.5f);
        }

        yield return new WaitForSeconds(4f);

        // Levels now playable become Normal with animation, and their live rate is written to the
        // cache so CheckState later sees no change. Levels still locked stay Lock, and every tile
        // is recolored.
        for (int i = 0; i < levelIDs.Count; i++)
        {
            LevelItem level = itemDic[metaDic[Level].prefabName][levelIDs[i].ToString()] as LevelItem;
            if (controller.IsUnlockLevel(levelIDs[i]))
            {
                level.ChangeState(ItemState.Normal, true);
                // When a level's Normal animation ends, OnChapterClick selects the new chapter;
                // its callback rebuilds the levels and turns input back on.
                level.SetAnimCallBack(go => { OnChapterClick(chapterId, false); });
                Singleton<UserManager>.Instance
                    .RefreshCacheLevelRate(levelIDs[i], controller.GetLevelRate(levelIDs[i]));
            }
            else
            {
                level.ChangeState(ItemState.Lock, false);
            }

            ChangeMap(level);
        }

        titleAnimation.DORestart();
        seasonAnimation.DORestart();
        chapterAnimation.DORestart();
        difficultyAnimation.DORestart();
    }

    /// <summary>
    /// Stops every tracked coroutine through CoroutineManager and empties the list.
    /// </summary>
    private void CloseAnimCor()
    {
        for (int i = 0; i < animCorList.Count; i++)
        {
            Manager.CoroutineManager.Instance.StopCoroutine(animCorList[i]);
        }

        animCorList.Clear();
    }

    /// <summary>
    /// Both Normal and Finished map to Blue, so a tile does not change color when its level is
    /// completed. Any state not listed maps to Gray.
    /// </summary>
    private EnumMapColor ConvertState(ItemState state)
    {
        EnumMapColor color = EnumMapColor.None;
        switch (state)
        {
            case ItemState.None:
                color = EnumMapColor.Gray;
                break;
            case ItemState.Normal:
                color = EnumMapColor.Blue;
                break;
            case ItemState.Lock:
                color = EnumMapColor.Red;
                break;
            case ItemState.Finshed:
                color = EnumMapColor.Blue;
                break;
            default:
                color = EnumMapColor.Gray;
                break;
        }

        return color;
    }

    /// <summary>
    /// Handles a press on a mode button. The button's object name is parsed as the mode id, so it
    /// must be numeric. Locked modes only show their unlock condition through the controller.
    /// </summary>
    private void OnModelClick(PointerEventData data)
    {
        UDebug.Log("<Color=#FF4444FF><<<LevelChapterUI:OnModelClick>>></Color>点击");
        if (!canClick)
        {
            return;
        }

        int modelID = int.Parse(data.selectedObject.name);
        UDebug.Log("<Color=#FF4444FF><<<LevelChapterUI:OnModelClick>>></Color>" + modelID);
        if (controller.IsUnlockModel(modelID))
        {
            OnModelClick(modelID);
        }
        else
        {
            ChapterSetConfig mc = DataCenter.Instance.GetConfigData<ChapterSetConfig>(modelID);
            controller.ShowConditionTip(mc.UnLockCondition);
        }
    }

    /// <summary>
    /// Selects a mode: restores the previously selected mode button, marks this one as Finished,
    /// rebuilds the chapter row, then selects a chapter in it. Pressing the mode that is already
    /// selected does nothing unless newRefresh is true.
    /// </summary>
    private void OnModelClick(int modelID, bool newRefresh = false)
    {
        if (metaDic[Model].currentId.ContainsKey((int) UserManager.Instance.CurrentSelectChapterSetType) &&
            metaDic[Model].currentId[(int) UserManager.Instance.CurrentSelectChapterSetType] == modelID && !newRefresh)
        {
            return;
        }

        canClick = false;
        UserManager.Instance.CurrentSelectModelId = modelID;

        string tempName = metaDic[Model].prefabName;
        // The previous mode is restored to Normal only if it still has an item and is not locked;
        // a locked one keeps its Lock look.
        if (itemDic[tempName].ContainsKey(metaDic[Model].currentId[(int) UserManager.Instance.CurrentSelectChapterSetType].ToString()))
        {
            ModelItem tempModel = itemDic[tempName][metaDic[Model].currentId[(int) UserManager.Instance.CurrentSelectChapterSetType].ToString()] as ModelItem;
            if (tempModel.CurrentState != ItemState.Lock)
            {
                tempModel.ChangeState(ItemState.Normal, false);
                itemMeta[metaDic[Model].currentId[(int) UserManager.Instance.CurrentSelectChapterSetType]].state =
                    tempModel.CurrentState;
            }
        }

        ModelItem mi = itemDic[tempName][modelID.ToString()] as ModelItem;
        // Finished is the "on" look in ModelItem, used here to mark the selected mode.
        mi.ChangeState(ItemState.Finshed, false);
        itemMeta[modelID].state = mi.CurrentState;
        metaDic[Model].currentId[(int) UserManager.Instance.CurrentSelectChapterSetType] = modelID;

        string rmName = metaDic[Chapter].prefabName;

        // Removes the chapter items and their meta entries before CreateChapter builds the new
        // row.
        DeleteItem(rmName);
        DeleteItemMeta(rmName);

        List<int> cptList = controller.GetChapterList(modelID);
        CreateChapter(cptList);

        // Picks the chapter to open: the one stored in UserManager if this mode has it, else the
        // one last recorded for this mode, else the first chapter. This throws if the mode has no
        // chapters.
        int firstID = 0;
        if (cptList.Contains(UserManager.Instance.CurrentSelectChapterId))
        {
            firstID = UserManager.Instance.CurrentSelectChapterId;
        }
        else if (metaDic[Chapter].currentId.ContainsKey(modelID))
        {
            firstID = metaDic[Chapter].currentId[modelID];
        }
        else
        {
            firstID = cptList[0];
        }

        OnChapterClick(firstID, true);
    }

    /// <summary>
    /// Same pattern as the mode handler: the object name gives the chapter id, and a locked chapter
    /// only shows its unlock condition.
    /// </summary>
    private void OnChapterClick(PointerEventData data)
    {
        UDebug.Log("<Color=#FF4444FF><<<LevelChapterUI:OnChapterClick>>></Color>点击");
        if (!canClick)
        {
            return;
        }

        int chapterId = int.Parse(data.selectedObject.name);
        UDebug.Log("<Color=#FF4444FF><<<LevelChapterUI:OnChapterClick>>></Color>" + chapterId);
        if (controller.IsUnlockChapter(chapterId))
        {
            OnChapterClick(chapterId);
        }
        else
        {
            ChapterConfig cc = DataCenter.Instance.GetConfigData<ChapterConfig>(chapterId);
            controller.ShowConditionTip(cc.UnLockCondition);
        }
    }

    /// <summary>
    /// Selects a chapter. The old button goes back to Normal, the new one plays its Finished
    /// animation, and the level row and map are cleared; the level row itself is rebuilt in the
    /// animation callback. The early return skips the chapter already recorded for the current mode
    /// unless newRefresh is true.
    /// </summary>
    private void OnChapterClick(int tempSelet, bool newRefresh = false)
    {
        Debug.Log("tempSelet" + tempSelet);
        if (metaDic[Chapter].currentId.ContainsKey(metaDic[Model].currentId[(int) UserManager.Instance.CurrentSelectChapterSetType]) && metaDic[Chapter]
                .currentId[metaDic[Model].currentId[(int) UserManager.Instance.CurrentSelectChapterSetType]] == tempSelet && !newRefresh)
        {
            return;
        }

        canClick = false;
        UserManager.Instance.CurrentSelectChapterId = tempSelet;

        string tempRemoveName = metaDic[Chapter].prefabName;

        if (metaDic[Chapter].currentId.ContainsKey(metaDic[Model].currentId[(int) UserManager.Instance.CurrentSelectChapterSetType]))
        {
            if (itemDic[tempRemoveName]
                .ContainsKey(metaDic[Chapter].currentId[metaDic[Model].currentId[(int) UserManager.Instance.CurrentSelectChapterSetType]].ToString()))
            {
                ChapterItem tempChapter = itemDic[tempRemoveName][metaDic[Chapter]
                    .currentId[metaDic[Model].currentId[(int) UserManager.Instance.CurrentSelectChapterSetType]].ToString()] as ChapterItem;
                if (tempChapter.CurrentState != ItemState.Lock)
                {
                    tempChapter.ChangeState(ItemState.Normal, true);
                    itemMeta[metaDic[Chapter].currentId[metaDic[Model].currentId[(int) UserManager.Instance.CurrentSelectChapterSetType]]].state =
                        tempChapter.CurrentState;
                }
            }
        }

        ChapterItem ci = itemDic[tempRemoveName][tempSelet.ToString()] as ChapterItem;
        ci.ChangeState(ItemState.Finshed, true);
        itemMeta[tempSelet].state = ci.CurrentState;

        // Old levels are removed and the map tiles grayed now, while the chapter button animation
        // plays; nothing is rebuilt until the callback runs.
        DeleteItem(metaDic[Level].prefabName);
        DeleteItemMeta(metaDic[Level].prefabName);
        ResetMap();

        itemDic[tempRemoveName][tempSelet.ToString()].SetAnimCallBack(go =>
        {
            // The chapter is recorded for the current mode only inside the callback, so
            // SetOldLevelRate below reads the new chapter.
            metaDic[Chapter].currentId[metaDic[Model].currentId[(int) UserManager.Instance.CurrentSelectChapterSetType]] =
                UserManager.Instance.CurrentSelectChapterId;
            CreateLevel(controller.GetLevelList(UserManager.Instance.CurrentSelectChapterId));
            // While StoryUI is visible, the progress and unlock animations are skipped, and the
            // levels keep their cached look.
            if (!Game.UI.UIBase<Game.Story.StoryUI>.Instance.IsVisible)
            {
                SetOldLevelRate();
            }

            // Colors the tiles after the levels exist, because ChangeMap looks each level up in
            // itemDic.
            ChangeMap(controller.GetLevelList(UserManager.Instance.CurrentSelectChapterId));
            canClick = true;
            UpdateZilvLeftShow(); //更新关卡界面自律的显示 
        });
    }

    /// <summary>
    /// Parses the level id from the object name, which LevelItem sets to the config id. Locked
    /// levels only show their unlock condition.
    /// </summary>
    private void OnLevelClick(PointerEventData data)
    {
        UDebug.Log("<Color=#FF4444FF><<<LevelChapterUI:OnLevelClick>>></Color>点击");
        if (!canClick)
        {
            return;
        }

        int levelID = int.Parse(data.selectedObject.name);
        UDebug.Log("<Color=#FF4444FF><<<LevelChapterUI:OnLevelClick>>></Color>" + levelID);
        if (controller.IsUnlockLevel(levelID))
        {
            OnLevelClick(levelID);
        }
        else
        {
            LevelConfig lc = DataCenter.Instance.GetConfigData<LevelConfig>(levelID);
            controller.ShowConditionTip(lc.UnLockCondition);
        }
    }

    /// <summary>
    /// Records the level for the current chapter in both UserManager and metaDic, opens
    /// ChapterLevelInfoUI for it, and sends an analytics event.
    /// </summary>
    private void OnLevelClick(int tempSelet)
    {
        UserManager.Instance.CurrentSelectLevelId = tempSelet;
        metaDic[Level].currentId[metaDic[Chapter].currentId[metaDic[Model].currentId[(int) UserManager.Instance.CurrentSelectChapterSetType]]] =
            tempSelet;
        int tempID = metaDic[Chapter].currentId[metaDic[Model].currentId[(int) UserManager.Instance.CurrentSelectChapterSetType]];
        UIBase<ChapterLevelInfoUI>.Instance.OpenUI(tempID, tempSelet);
        UIManager.Instance.Forward(UIBase<ChapterLevelInfoUI>.Instance);

        //-添加关卡打开埋点
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add(tempSelet.ToString(), UserManager.Instance.GetLevelRate(tempSelet));
        AnalyseManager.OnEvent("MainPVE", dict);
    }

    #endregion

    #region Item

    /// <summary>
    /// Mode button with an "on" child for the selected look, an "off" child for the unselected
    /// look, a lock marker and an activity badge. Both name texts get the mode name.
    /// </summary>
    public class ModelItem : BaseItem
    {
        private Transform locking;
        private Transform activity;

        private Transform on;
        private Transform off;

        private Text name1;
        private Text name2;

        private Image onBottomImg;
        private Image onSideImg;

        private Image offBottomImg;
        private Image offSideImg;

        private Image activitySprite;

        public ModelItem(string assetName, Transform go, Transform parent, ChapterSetConfig config, TranslationConfig _trans) : base(assetName, go, parent, config.id.ToString())
        {
            Button = go;

            locking = root.Find("lock");
            activity = root.Find("activity");
            activitySprite = activity.Find("image").GetComponent<Image>();

            on = root.Find("on");
            off = root.Find("off");

            name1 = on.Find("Text").GetComponent<Text>();
            name2 = off.Find("Text").GetComponent<Text>();

            onBottomImg = on.GetComponent<Image>();
            offBottomImg = off.GetComponent<Image>();

            onSideImg = on.Find("Image").GetComponent<Image>();
            offSideImg = off.Find("Image").GetComponent<Image>();

            activity.gameObject.SetActive(false);

            TranslationConfig tc = DataCenter.Instance.GetConfigData<TranslationConfig>(config.modeName);
            _trans.SetText(name1, tc.text);
            _trans.SetText(name2, tc.text);
        }

        /// <summary>
        /// Finished is the selected look: only "on" is shown. Normal shows "off", and Lock shows
        /// "off" plus the lock marker.
        /// </summary>
        protected override void FinshedState(bool playAnim)
        {
            on.gameObject.SetActive(true);
            off.gameObject.SetActive(false);
            locking.gameObject.SetActive(false);
        }

        protected override void LockState(bool playAnim)
        {
            on.gameObject.SetActive(false);
            off.gameObject.SetActive(true);
            locking.gameObject.SetActive(true);
        }

        protected override void NoneState(bool playAnim)
        {
            on.gameObject.SetActive(false);
            off.gameObject.SetActive(false);
            activity.gameObject.SetActive(false);
            locking.gameObject.SetActive(false);
        }

        protected override void NormalState(bool playAnim)
        {
            on.gameObject.SetActive(false);
            off.gameObject.SetActive(true);
            locking.gameObject.SetActive(false);
        }

        public override void SetSpecial(bool isActivity, Sprite sprite)
        {
            activity.gameObject.SetActive(isActivity);
            activitySprite.sprite = sprite;
        }

        /// <summary>
        /// Fixes dark grey for the off bottom, the on side and the on text, and light grey for the
        /// off text; only the off side and on bottom take the given color.
        /// </summary>
        public void SetSpecial(Color color)
        {
            offBottomImg.color = new Color32(53, 57, 57, 255);
            onSideImg.color = new Color32(53, 57, 57, 255);
            name1.color = new Color32(53, 57, 57, 255);

            name2.color = new Color32(235, 235, 235, 255);

            offSideImg.color = color;
            onBottomImg.color = color;
        }

        public override ItemMeta GetItemMeta()
        {
            return base.GetItemMeta();
        }
    }

    /// <summary>
    /// Chapter button with name and subtitle texts, a lock marker, an EX marker and an activity
    /// badge. Normal and Finished either play the Label_item clip or, with no animation, set colors
    /// and the second label directly.
    /// </summary>
    public class ChapterItem : BaseItem
    {
        private Text nameText;
        private Text subNameText;

        private Transform but_Label2;

        private Transform activity;
        private Transform locking;

        private Transform exTip;

        private Image activityImg;

        private Animation anim;
        private Text text_zilv;

        public ChapterItem(string assetName, Transform go, Transform parent, ChapterConfig config) : base(assetName, go, parent, config.id.ToString())
        {
            Button = go;

            nameText = root.Find("Button_group/Text").GetComponent<Text>();
            subNameText = root.Find("Button_group/Text (1)").GetComponent<Text>();
            text_zilv = root.Find("Button_group/text_zilv").GetComponent<Text>();
            but_Label2 = root.Find("Button_group/But_Label2");

            activity = root.Find("Button_group/activity");
            locking = root.Find("Button_group/lock");

            exTip = root.Find("Button_group/ex");

            activityImg = activity.Find("image").GetComponent<Image>();

            anim = root.GetComponent<Animation>();
            // OnChapterClick hangs its rebuild callback on this component, so the level row
            // appears only after this button's animation reports back.
            animCallBack = root.GetComponent<AnimationCallUI>();

            activity.gameObject.SetActive(false);

            TranslationConfig nameTrans = DataCenter.Instance.GetConfigData<TranslationConfig>(config.nameTrans);
            TranslationConfig subNameTrans = DataCenter.Instance.GetConfigData<TranslationConfig>(config.chapterTextTrans);
            nameTrans.SetText(nameText);
            subNameTrans.SetText(subNameText);
        }

        protected override void NoneState(bool playAnim)
        {
            Button.gameObject.SetActive(false);
        }

        protected override void NormalState(bool playAnim)
        {
            Button.gameObject.SetActive(true);
            nameText.gameObject.SetActive(true);
            subNameText.gameObject.SetActive(true);
            locking.gameObject.SetActive(false);
            // With animation, Normal and Finished both call
            // CommonFunction.PlayStartOrBackAnimation on the Label_item clip, Normal with true and
            // Finished with false. Without animation, Normal uses pale text and hides But_Label2,
            // while Finished uses yellow text and shows it.
            if (playAnim)
            {
                CommonFunction.PlayStartOrBackAnimation(anim, "Label_item", true);
            }
            else
            {
                but_Label2.gameObject.SetActive(false);
                nameText.color = new Color32(234, 236, 251, 255);
                subNameText.color = new Color32(234, 236, 251, 255);
            }
        }

        protected override void LockState(bool playAnim)
        {
            Button.gameObject.SetActive(true);
            nameText.gameObject.SetActive(true);
            subNameText.gameObject.SetActive(false);
            locking.gameObject.SetActive(true);
            but_Label2.gameObject.SetActive(false);
            nameText.color = new Color32(234, 236, 251, 255);
            subNameText.color = new Color32(234, 236, 251, 255);
        }

        protected override void FinshedState(bool playAnim)
        {
            Button.gameObject.SetActive(true);
            nameText.gameObject.SetActive(true);
            subNameText.gameObject.SetActive(true);
            locking.gameObject.SetActive(false);
            if (playAnim)
            {
                CommonFunction.PlayStartOrBackAnimation(anim, "Label_item", false);
            }
            else
            {
                but_Label2.gameObject.SetActive(true);
                nameText.color = new Color32(255, 252, 117, 255);
                subNameText.color = new Color32(255, 252, 117, 255);
            }
        }

        public override void SetSpecial(bool isActivity, Sprite sprite)
        {
            activity.gameObject.SetActive(isActivity);
            activityImg.sprite = sprite;
        }

        public void SetSpecial(bool isEX)
        {
            exTip.gameObject.SetActive(isEX);
        }

        public override ItemMeta GetItemMeta()
        {
            return base.GetItemMeta();
        }

        /// <summary>
        /// Samples the default clip at time 0 before base.Destroy, so the object is left at the
        /// clip's first frame.
        /// </summary>
        public override void Destroy()
        {
            anim.clip.SampleAnimation(anim.gameObject, 0);
            base.Destroy();
        }
    }

    /// <summary>
    /// One level marker on the map, built from either the normal sub-tree or the EX sub-tree
    /// depending on the level type. The rate bar, texts and animation callback all come from the
    /// chosen sub-tree.
    /// </summary>
    public class LevelItem : BaseItem
    {
        private LevelConfig _config;

        private Transform normal;
        private Transform finshRate;
        private Transform bag;
        private Transform activity;
        private Image actTitle;
        private Transform finshed;
        private Transform finshedText;
        private Transform finshedPartical;

        private Transform exNormal;
        private Transform exLock;
        private Transform exFinshed;

        private Image rateBar;
        private Text progressText;
        private Text levelName;
        private Text levelSubName;

        private Transform mapObj;
        private Text text_zilv;

        private LevelTrans levelTrans;
        private TranslationConfig perTrans;
        private TranslationConfig nameTrans;
        private TranslationConfig subnameTrans;

        public LevelItem(string assetName, Transform go, Transform parent, LevelConfig config, LevelTrans _trans) : base(assetName, go, parent, config.id.ToString())
        {
            levelTrans = _trans;

            normal = go.Find("levelItem");
            text_zilv = normal.Find("text_zilv").GetComponent<Text>();
            exNormal = go.Find("EX");
            exLock = go.Find("exlock");
            exFinshed = go.Find("EXFinshed");

            activity = normal.Find("activity");
            activity.gameObject.SetActive(false);
            actTitle = activity.Find("image").GetComponent<Image>();

            finshed = normal.Find("finshedImage");
            finshRate = normal.Find("finshRate/finshRate");
            finshedText = normal.Find("finshRate/finshedText");
            finshedPartical = normal.Find("finshRate/particle");
            bag = normal.Find("bag");

            // Non-EX levels use the levelItem child and the plain translations; EX levels use the
            // EX child and the font_EX translations.
            if (config.LevelType != EnumBattleLevelType.EX)
            {
                perTrans = levelTrans.font_Per;
                nameTrans = levelTrans.font_Name;
                subnameTrans = levelTrans.font_SubName;

                rateBar = normal.Find("finshRate/rateBar").GetComponent<Image>();
                progressText = normal.Find("finshRate/finshRate/rateText").GetComponent<Text>();
                levelName = normal.Find("levelName").GetComponent<Text>();
                levelSubName = normal.Find("levelSubname").GetComponent<Text>();

                animCallBack = normal.GetComponent<AnimationCallUI>();
            }
            else
            {
                perTrans = levelTrans.font_EXPer;
                nameTrans = levelTrans.font_EXName;
                subnameTrans = levelTrans.font_EXSubName;

                rateBar = exNormal.Find("textBg/blood/blood").GetComponent<Image>();
                progressText = exNormal.Find("finshRate02/finshtxt/rateText").GetComponent<Text>();
                levelName = exNormal.Find("levelName").GetComponent<Text>();
                levelSubName = exNormal.Find("levelSubname").GetComponent<Text>();
                animCallBack = exNormal.GetComponent<AnimationCallUI>();
            }

            Button = root;
            // The object name is set to the level id, which OnLevelClick parses, and the marker is
            // placed at the config's pointX and pointY.
            root.name = config.id.ToString();
            root.localPosition = new Vector3(config.pointX, config.pointY, 0);
            _config = config;

            rateBar.fillAmount = 0f;
            StringBuilder sb = new StringBuilder();
            // Starts with an empty bar and a 0 percent text; SetRate or RefreshLevelItem fills in
            // the real value.
            perTrans.SetText(progressText, sb.AppendFormat(levelTrans.font_PerNum, 0));

            TranslationConfig nc = DataCenter.Instance.GetConfigData<TranslationConfig>(config.nameTrans);
            nameTrans.SetText(levelName, nc.text);

            // Takes two digits at offsets 1 and 3 of the level id as the chapter and level
            // numbers. For example, id 10203 gives chapter 2 and level 3. The id must have at
            // least five digits, or Substring throws.
            int chapter = int.Parse(config.id.ToString().Substring(1, 2));
            int level = int.Parse(config.id.ToString().Substring(3, 2));
            sb = new StringBuilder();
            subnameTrans.SetText(levelSubName, sb.AppendFormat(levelTrans.font_NumToNum, chapter, level));
        }

        /// <summary>
        /// With playAnim true, this starts CaculateLerp on CoroutineManager and returns it so
        /// callers can track it. Otherwise it sets the bar and text at once and returns null.
        /// </summary>
        public Coroutine SetRate(float rate, bool playAnim = true)
        {
            if (playAnim)
            {
                var coroutine = CaculateLerp(rateBar, rate, playAnim);
                var cr = Singleton<Manager.CoroutineManager>.Instance.StartCoroutine(coroutine);
                return cr;
            }

            // EX levels show the inverse of the progress; for example, rate 0.3 gives a bar of 0.7
            // and text 70. A Normal level is finished at a bar of 1 or more, an EX level at 0 or
            // less, which is a rate of 1.
            float temp = _config.LevelType != EnumBattleLevelType.EX ? rate : 1 - rate;
            rateBar.fillAmount = temp;
            StringBuilder sb = new StringBuilder();
            perTrans.SetText(progressText, sb.AppendFormat(levelTrans.font_PerNum, Mathf.FloorToInt(temp * 100)));

            if (temp >= 1 && _config.LevelType == EnumBattleLevelType.Normal)
            {
                ChangeState(ItemState.Finshed, playAnim);
            }
            else if (temp <= 0 && _config.LevelType == EnumBattleLevelType.EX)
            {
                ChangeState(ItemState.Finshed, playAnim);
            }

            return null;
        }

        /// <summary>
        /// Each 0.05 s step lerps from the current fill toward the target by a factor that grows by
        /// 0.05. The motion eases, and the loop ends once the fill equals the target or the factor
        /// passes 1, after about a second. For example, going from 0.2 to 0.8, the second step
        /// gives 0.23.
        /// </summary>
        public IEnumerator CaculateLerp(Image img, float rate, bool playAnim)
        {
            float temp = _config.LevelType != EnumBattleLevelType.EX ? rate : 1 - rate;
            float time = 0f;
            float cd = 0.05f;
            while (img != null && (temp != img.fillAmount && time <= 1f))
            {
                float start = img.fillAmount;
                float nowRate = Mathf.Lerp(start, temp, time);
                img.fillAmount = nowRate;
                perTrans.SetText(progressText, string.Format(levelTrans.font_PerNum, Mathf.FloorToInt(nowRate * 100)));
                time += cd;
                yield return new WaitForSeconds(cd);
            }

            // Waits for the frame to end, then applies the same Finished rule as the instant path
            // in SetRate.
            yield return new WaitForEndOfFrame();
            if (temp >= 1 && _config.LevelType == EnumBattleLevelType.Normal)
            {
                ChangeState(ItemState.Finshed, playAnim);
            }
            else if (temp <= 0 && _config.LevelType == EnumBattleLevelType.EX)
            {
                ChangeState(ItemState.Finshed, playAnim);
            }
        }

        public override void ChangeState(ItemState state, bool playAnim = false)
        {
            base.ChangeState(state, playAnim);
        }

        /// <summary>
        /// Hides the marker, either by playing CampaginLevel03 or, without animation, by setting
        /// the CanvasGroup alpha to 0. ChapterUnlockAnim uses this state to fade old levels out.
        /// </summary>
        protected override void NoneState(bool playAnim)
        {
            bag.gameObject.SetActive(false);

            if (playAnim)
            {
                root.GetComponent<Animation>().Play("CampaginLevel03");
            }
            else
            {
                root.GetComponent<CanvasGroup>().alpha = 0;
            }
        }

        protected override void NormalState(bool playAnim)
        {
            bag.gameObject.SetActive(false);
            root.GetComponent<CanvasGroup>().alpha = 1;
            if (_config.LevelType == EnumBattleLevelType.EX)
            {
                normal.gameObject.SetActive(false);
                exNormal.gameObject.SetActive(true);
                exLock.gameObject.SetActive(false);
                exFinshed.gameObject.SetActive(false);
            }
            else
            {
                normal.gameObject.SetActive(true);
                exNormal.gameObject.SetActive(false);
                exLock.gameObject.SetActive(false);
                exFinshed.gameObject.SetActive(false);
                finshRate.gameObject.SetActive(true);
                finshedText.gameObject.SetActive(false);
                finshed.gameObject.SetActive(false);
            }

            if (playAnim)
            {
                if (_config.LevelType == EnumBattleLevelType.EX)
                {
                    exNormal.GetComponent<Animation>().Play("CampaginLevel01");
                }
                else
                {
                    normal.GetComponent<Animation>().Play("CampaginLevel01");
                }
            }
            else
            {
                // Without animation, the clip is started at its last frame, so the marker shows
                // the end pose right away.
                Animation anim;
                if (_config.LevelType == EnumBattleLevelType.EX)
                {
                    anim = exNormal.GetComponent<Animation>();
                }
                else
                {
                    anim = normal.GetComponent<Animation>();
                }

                anim["CampaginLevel01"].time = anim["CampaginLevel01"].length;
                anim.Play();
            }
        }

        /// <summary>
        /// For a non-EX level, every sub-tree is hidden, so only what sits directly under the root
        /// stays visible. An EX level shows its lock sub-tree.
        /// </summary>
        protected override void LockState(bool playAnim)
        {
            bag.gameObject.SetActive(false);
            root.GetComponent<CanvasGroup>().alpha = 1;
            if (_config.LevelType == EnumBattleLevelType.EX)
            {
                normal.gameObject.SetActive(false);
                exNormal.gameObject.SetActive(false);
                exLock.gameObject.SetActive(true);
                exFinshed.gameObject.SetActive(false);
            }
            else
            {
                normal.gameObject.SetActive(false);
                exNormal.gameObject.SetActive(false);
                exLock.gameObject.SetActive(false);
                exFinshed.gameObject.SetActive(false);
            }


            if (_config.LevelType == EnumBattleLevelType.EX)
            {
                root.GetComponent<CanvasGroup>().alpha = 1;
                if (playAnim)
                {
                    exLock.GetComponent<DOTweenAnimation>().tween.PlayForward();
                }
                else
                {
                    // Kill with true completes the tween before killing it, so the lock appears in
                    // its final pose without playing.
                    exLock.GetComponent<DOTweenAnimation>().tween.Kill(true);
                }
            }
        }

        /// <summary>
        /// Normal levels show the finished image and text in place of the rate bar and hide the
        /// particle. EX levels switch to their finished sub-tree.
        /// </summary>
        protected override void FinshedState(bool playAnim)
        {
            root.GetComponent<CanvasGroup>().alpha = 1;
            if (_config.LevelType == EnumBattleLevelType.EX)
            {
                normal.gameObject.SetActive(false);
                exNormal.gameObject.SetActive(false);
                exLock.gameObject.SetActive(false);
                exFinshed.gameObject.SetActive(true);
            }
            else
            {
                normal.gameObject.SetActive(true);
                exNormal.gameObject.SetActive(false);
                exLock.gameObject.SetActive(false);
                exFinshed.gameObject.SetActive(false);
                finshRate.gameObject.SetActive(false);
                finshedPartical.gameObject.SetActive(false);
                finshedText.gameObject.SetActive(true);
                finshed.gameObject.SetActive(true);
            }

            if (playAnim)
            {
                if (_config.LevelType == EnumBattleLevelType.EX)
                {
                    exFinshed.GetComponent<Animation>().Play("EXFinshed_01");
                }
                else
                {
                    normal.GetComponent<Animation>().Play("CampaginLevel02");
                }
            }
            else
            {
                // As in NormalState, the clip is played and then moved to its end, so the finished
                // pose shows without the animation.
                Animation anim;
                AnimationState state;
                if (_config.LevelType == EnumBattleLevelType.EX)
                {
                    anim = exFinshed.GetComponent<Animation>();
                    anim.Play("EXFinshed_01");
                    state = anim["EXFinshed_01"];
                    state.time = state.length;
                }
                else
                {
                    anim = normal.GetComponent<Animation>();
                    anim.Play("CampaginLevel02");
                    state = anim["CampaginLevel02"];
                    state.time = state.length;
                }
            }
        }

        public override void SetSpecial(bool isActivity, Sprite sprite)
        {
            activity.gameObject.SetActive(isActivity);
            actTitle.sprite = sprite;
        }


        /// <summary>
        /// Returns the shown fill, which for EX levels is the inverse of the progress.
        /// </summary>
        public float GetRate()
        {
            return rateBar.fillAmount;
        }

        /// <summary>
        /// Adds the shown fill as the rate to the base meta.
        /// </summary>
        public override ItemMeta GetItemMeta()
        {
            ItemMeta meta = base.GetItemMeta();
            meta.rate = GetRate();
            return meta;
        }

        public LevelConfig Config
        {
            get { return _config; }
        }
    }

    #endregion
}
