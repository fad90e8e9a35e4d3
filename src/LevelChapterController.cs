/*
 * Supplies LevelChapterUI and ActivityChapterUI with data walked out of a config tree.
 * ChapterSetConfig modes are grouped by UIRegionType and list chapter ids, each ChapterConfig
 * lists level ids, and each LevelConfig lists point ids. The remaining methods answer questions
 * over that tree: whether a node is in an activity, unlocked or of EX type, and which activity
 * sprite to show. They do this by calling GetChapterList and GetLevelList and checking each
 * LevelConfig's ActivityIdList. Unlock tests and condition tips are delegated to CommonFunction.
 */
using Game.Config;
using Game.UI;
using Summoner;
using System.Collections.Generic;
using UnityEngine;

public class LevelChapterController : Controller
{
    CampMediator mediator;
    /// <summary>
    /// Cache of mode ids keyed by UIRegionType, filled lazily by GetModelList.
    /// </summary>
    Dictionary<EnumChapterSetType, List<int>> model = new Dictionary<EnumChapterSetType, List<int>>();

    bool isLevelInfoReady;

    public override void Enter(IMediator mediator)
    {
        // The same controller is registered with both UIs before base.Enter runs.
        this.mediator = mediator as CampMediator;

        UIBase<LevelChapterUI>.Instance.SetController(this);
        UIBase<ActivityChapterUI>.Instance.SetController(this);
        base.Enter(mediator);
    }

    /// <summary>
    /// On the first request for a missing type, fills the cache by grouping every ChapterSetConfig
    /// id under its UIRegionType, in config-list order. GetLastOverChapter's [0] is therefore the
    /// first such mode.
    /// </summary>
    public List<int> GetModelList(EnumChapterSetType type)
    {
        if (!model.ContainsKey(type))
        {
            List<IConfig> list = DataCenter.Instance.GetConfigList<ChapterSetConfig>();

            for (int i = 0; i < list.Count; i++)
            {
                ChapterSetConfig config = list[i] as ChapterSetConfig;

                if (!model.ContainsKey(config.UIRegionType))
                {
                    model[config.UIRegionType] = new List<int>();
                }

                model[config.UIRegionType].Add(config.id);
            }
        }

        return model[type];
    }

    public List<int> GetChapterList(int modelId)
    {
        List<int> list = new List<int>();
        UDebug.Log("<Color=#FF4444FF><<<LevelChapterUI>>></Color>读取模式子节点" + modelId);
        list = DataCenter.Instance.GetConfigData<ChapterSetConfig>(modelId).ChildrenList;

        return list;
    }

    public List<int> GetLevelList(int chapterId)
    {
        List<int> list = new List<int>();
        UDebug.Log("<Color=#FF4444FF><<<LevelChapterUI>>></Color>读取章节子节点" + chapterId);
        list = DataCenter.Instance.GetConfigData<ChapterConfig>(chapterId).ChildrenList;

        return list;
    }

    public List<int> GetPointList(int levelId)
    {
        List<int> list = new List<int>();

        UDebug.Log("<Color=#FF4444FF><<<LevelChapterUI>>></Color>读取关卡子节点" + levelId);
        list = DataCenter.Instance.GetConfigData<LevelConfig>(levelId).ChildrenList;

        return list;

    }

    /// <summary>
    /// Flattens mode to chapters to levels to points. The chapter list is copied from GetChapterList,
    /// and this method clears and refills that copy.
    /// </summary>
    public List<int> GetPointsList(int modelId)
    {
        List<int> list = new List<int>(GetChapterList(modelId));
        List<int> tmp = new List<int>();

        for (int i = 0; i < list.Count; i++)
        {
            // Level ids are gathered chapter by chapter, so points come out in chapter, then
            // level, then point order.
            tmp.AddRange(GetLevelList(list[i]));
        }

        // Clearing here empties only the local copy of the chapter list, which is then
        // refilled with point ids.
        list.Clear();

        for (int i = 0; i < tmp.Count; i++)
        {
            list.AddRange(GetPointList(tmp[i]));
        }

        return list;
    }

    public float GetLevelRate(int levelID)
    {
        return UserManager.Instance.GetLevelRate(levelID);
    }

    /// <summary>
    /// True only when the point lists at least one activity and every listed activity has started.
    /// An empty list gives false, and one started activity plus one unstarted gives false. The loop
    /// doesn't stop early; once isOpen is false it stays false.
    /// </summary>
    public bool PointOnActivityTime(int pointId)
    {
        LevelPointConfig levelPointConfig = DataCenter.Instance.GetConfigData<LevelPointConfig>(pointId);
        bool isOpen = levelPointConfig.ActivityIdList.Count == 0 ? false : true;

        if (isOpen)
        {
            for (int i = 0; i < levelPointConfig.ActivityIdList.Count; i++)
            {
                isOpen = !CommonFunction.CheckActivityIsStart(levelPointConfig.ActivityIdList[i]) ? false : isOpen;
            }
        }

        return isOpen;
    }

    public void CloseDormitory()
    {
        mediator.CloseDormitory();
    }

    /// <summary>
    /// Same rule as PointOnActivityTime, applied to the level's own ActivityIdList.
    /// </summary>
    public bool LevelOnActivityTime(int levelId)
    {
        LevelConfig levelConfig = DataCenter.Instance.GetConfigData<LevelConfig>(levelId);
        bool isOpen = levelConfig.ActivityIdList.Count == 0 ? false : true;

        if (isOpen)
        {
            for (int i = 0; i < levelConfig.ActivityIdList.Count; i++)
            {
                isOpen = !CommonFunction.CheckActivityIsStart(levelConfig.ActivityIdList[i]) ? false : isOpen;
            }
        }

        return isOpen;
    }

    /// <summary>
    /// True as soon as any level in the chapter passes LevelOnActivityTime; point activities are
    /// not consulted.
    /// </summary>
    public bool ChapterOnActivityTime(int chapterId)
    {
        List<int> list = GetLevelList(chapterId);

        for (int i = 0; i < list.Count; i++)
        {
            if (LevelOnActivityTime(list[i]))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Same any-level test, run across every chapter of the mode.
    /// </summary>
    public bool ModeOnActivityTime(int modeId)
    {
        List<int> list = GetChapterList(modeId);

        for (int i = 0; i < list.Count; i++)
        {
            List<int> levelList = GetLevelList(list[i]);

            for (int j = 0; j < levelList.Count; j++)
            {
                if (LevelOnActivityTime(levelList[j]))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// The three unlock checks delegate to CommonFunction, and GetLastOverChapter and IsChapterEx
    /// build on them.
    /// </summary>
    public bool IsUnlockLevel(int levelId)
    {
        return CommonFunction.IsLevelUnlocked(levelId);
    }

    public bool IsUnlockChapter(int chapterId)
    {
        return CommonFunction.IsChapterUnlocked(chapterId);
    }

    public bool IsUnlockModel(int modelId)
    {
        return CommonFunction.IsModelUnlocked(modelId);
    }

    /// <summary>
    /// Calls MeetAllCondition with its flag set to true and ignores anything it returns, so it is
    /// used only for its side effects.
    /// </summary>
    public void ShowConditionTip(List<UnlockOrShowCondition> condition)
    {
        CommonFunction.MeetAllCondition(condition, true);
    }

    /// <summary>
    /// True when the chapter holds at least one EX level that is also unlocked; a locked EX level
    /// alone doesn't count.
    /// </summary>
    public bool IsChapterEx(int chapterId)
    {
        List<int> list = GetLevelList(chapterId);

        for (int i = 0; i < list.Count; i++)
        {
            LevelConfig config = DataCenter.Instance.GetConfigData<LevelConfig>(list[i]);
            if (config.LevelType == EnumBattleLevelType.EX)
            {
                if (IsUnlockLevel(list[i]))
                {
                    return true;
                }
            }
        }

        return false;
    }

    public bool IsLevelEx(int levelID)
    {
        LevelConfig levelConfig = DataCenter.Instance.GetConfigData<LevelConfig>(levelID);

        return levelConfig.LevelType == EnumBattleLevelType.EX ? true : false;
    }

    /// <summary>
    /// Looks only at the first mode of the type and walks its chapters in order. It returns the
    /// last unlocked chapter before the first locked one, or 0 if the first is locked or there are
    /// none. For chapters 101, 102 and 103 with 101 and 102 unlocked, the result is 102; with only
    /// 101 and 103 unlocked, the walk stops at 102 and returns 101.
    /// </summary>
    public int GetLastOverChapter(EnumChapterSetType type)
    {
        List<int> chapters = GetChapterList(GetModelList(type)[0]);
        int value = 0;

        for (int i = 0; i < chapters.Count; i++)
        {
            if (IsUnlockChapter(chapters[i]))
            {
                value = chapters[i];
            }
            else
            {
                break;
            }
        }

        return value;
    }

    /// <summary>
    /// Walks chapters, levels and their ActivityIdList in order and returns the sprite for the
    /// first ExpUp or ItemUp activity found. Other activity types are skipped, null means none was
    /// found, and whether the activity has started is not checked.
    /// </summary>
    public Sprite GetModeActivitySprite(int modeID)
    {
        Sprite spt = null;

        List<int> chapters = GetChapterList(modeID);

        for (int i = 0; i < chapters.Count; i++)
        {
            List<int> levels = GetLevelList(chapters[i]);

            for (int j = 0; j < levels.Count; j++)
            {
                LevelConfig levelConfig = DataCenter.Instance.GetConfigData<LevelConfig>(levels[j]);

                for (int m = 0; m < levelConfig.ActivityIdList.Count; m++)
                {
                    ActivityTypeConfig config = DataCenter.Instance.GetConfigData<ActivityTypeConfig>(levelConfig.ActivityIdList[m]);

                    EnumActivityType activityType = (EnumActivityType)config.activityType;

                    switch (activityType)
                    {
                        case EnumActivityType.ExpUp:
                            spt = AssetManager.FetchSpriteSync("campaign", "campagin_active02");
                            break;

                        case EnumActivityType.ItemUp:
                            spt = AssetManager.FetchSpriteSync("campaign", "campagin_active01");
                            break;
                    }

                    if (spt != null)
                    {
                        return spt;
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Same search over one chapter's levels, using the chapter's own pair of sprite names.
    /// </summary>
    public Sprite GetChapterActivitySprite(int chapterID)
    {
        Sprite spt = null;

        List<int> levels = GetLevelList(chapterID);

        for (int i = 0; i < levels.Count; i++)
        {
            LevelConfig levelConfig = DataCenter.Instance.GetConfigData<LevelConfig>(levels[i]);

            for (int m = 0; m < levelConfig.ActivityIdList.Count; m++)
            {
                ActivityTypeConfig config = DataCenter.Instance.GetConfigData<ActivityTypeConfig>(levelConfig.ActivityIdList[m]);

                EnumActivityType activityType = (EnumActivityType)config.activityType;

                switch (activityType)
                {
                    case EnumActivityType.ExpUp:
                        spt = AssetManager.FetchSpriteSync("campaign", "campagin_active04");
                        break;

                    case EnumActivityType.ItemUp:
                        spt = AssetManager.FetchSpriteSync("campaign", "campagin_active03");
                        break;
                }

                if (spt != null)
                {
                    return spt;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Same search over a single level's ActivityIdList, using the level's own sprite pair.
    /// </summary>
    public Sprite GetLevelActivitySprite(int levelID)
    {
        Sprite spt = null;

        LevelConfig levelConfig = DataCenter.Instance.GetConfigData<LevelConfig>(levelID);

        for (int m = 0; m < levelConfig.ActivityIdList.Count; m++)
        {
            ActivityTypeConfig config = DataCenter.Instance.GetConfigData<ActivityTypeConfig>(levelConfig.ActivityIdList[m]);

            EnumActivityType activityType = (EnumActivityType)config.activityType;

            switch (activityType)
            {
                case EnumActivityType.ExpUp:
                    spt = AssetManager.FetchSpriteSync("campaign", "campagin_active06");
                    break;

                case EnumActivityType.ItemUp:
                    spt = AssetManager.FetchSpriteSync("campaign", "campagin_active05");
                    break;
            }

            if (spt != null)
            {
                return spt;
            }
        }

        return null;
    }
}
