/*
 * Builds per-difficulty lists of chapter config ids, both all of them and the unlocked ones, from
 * ChapterConfig data, and answers the campaign chapter UI's queries about chapters, levels, clear
 * rates and time-limited activities. It also tracks which practice ("ex") levels are waiting for a
 * reset. Most lookups read the two chapter dictionaries, so InitChapterIdDic has to run before
 * them, and InitLevelFinishRate walks those dictionaries to fill the clear-rate cache and the ex
 * reset flags. Network handlers registered in OnRegisterNetHandler clear the reset flags on
 * progress notifications and show the result of ex reward claims.
 */
using Game.Config;
using Game.UI;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using System;
using System.Collections.Generic;
public class CampaignChapterController : Controller
{
    /// <summary>
    /// Set in Enter with an "as" cast, so it is null if the entered mediator is not a CampMediator;
    /// ExRewardSuccess dereferences it.
    /// </summary>
    private CampMediator mediator;
    // 章节ID列表
    private Dictionary<byte, List<int>> allChapterIdDic = new Dictionary<byte, List<int>>();
    // 解锁章节ID列表
    private Dictionary<byte, List<int>> unlockChapterIdDic = new Dictionary<byte, List<int>>();
    // 玩家关卡通关率字典,key:关卡ID
    private Dictionary<int, float> levelFinishRateDic = new Dictionary<int, float>();
    // 下一次要重置的exlevel字典
    private Dictionary<int, bool> exWaitResetDic = new Dictionary<int, bool>();
    // 下一次要重置的exlevel列表
    private List<int> exWaitResetList = new List<int>();

    /// <summary>
    /// Number of difficulties that have at least one unlocked chapter, recomputed by
    /// InitChapterIdDic.
    /// </summary>
    private int laterDifficultyIndex;

    public Dictionary<int, bool> ExWaitResetDic
    {
        get { return exWaitResetDic;}
        // Replacing the dictionary does not update exWaitResetList, so ResetExlevel still indexes
        // the new dictionary by the old ids.
        set { exWaitResetDic = value;}
    }

    public int LaterDifficultyIndex
    {
        get { return laterDifficultyIndex; }
    }
	/// <summary>
	/// Counts difficulty keys, not individual chapters.
	/// </summary>
	public int ChapterCount{
		get{ return allChapterIdDic.Count; }
	}
    public override void Enter(IMediator m)
    {
        base.Enter(m);
        // Registers this controller with the chapter UI singleton so the UI can call its queries.
        mediator = m as CampMediator;

        UIBase<CampaignChapterUI>.Instance.SetController(this);
    }

    protected override void OnRegisterNetHandler()
    {
        // The three handlers stay registered for the controller's lifetime; request and reply
        // pairing is by message id only.
        NetCore.Instance.RegisterHandler(ENetMsgId.cycle_mission_task_update_notify, UpdateExLevelProgress);
        NetCore.Instance.RegisterHandler(ENetMsgId.mission_ex_award_success_ack, ExRewardSuccess);
        NetCore.Instance.RegisterHandler(ENetMsgId.mission_ex_award_failed_ack, ExRewardFailed);
    }

    public override void Exit()
    {
        base.Exit();
    }

    // 初始化章节ID
    private void InitChapterIdDic()
    {
        // Both dictionaries are cleared before rebuilding, so the method can be called again after
        // unlock state changes.
        allChapterIdDic.Clear();
        unlockChapterIdDic.Clear();
        List<IConfig> list = DataCenter.Instance.GetConfigList<ChapterConfig>();
        for (int i = 0; i < list.Count; i++)
        {
            ChapterConfig cfg = list[i] as ChapterConfig;
            //所有章节ID
            List<int> chapterList = null;
            if (allChapterIdDic.TryGetValue(cfg.chapterId, out chapterList))
            {
                chapterList.Add(cfg.id);
            }
            else
            {
                chapterList = new List<int>();
                chapterList.Add(cfg.id);
                allChapterIdDic.Add(cfg.chapterId, chapterList);
            }


            //解锁的章节ID
            List<int> unlockchapterList = null;
            // Chapters are grouped by the same key as allChapterIdDic, but only ids passing
            // CommonFunction.IsChapterUnlocked are kept, and a key is only created for an unlocked
            // chapter.
            if (unlockChapterIdDic.TryGetValue(cfg.chapterId, out unlockchapterList))
            {
                if (CommonFunction.IsChapterUnlocked(cfg.id))
                {
                    unlockchapterList.Add(cfg.id);
                }
            }
            else if (CommonFunction.IsChapterUnlocked(cfg.id))
            {
                unlockchapterList = new List<int>();
                unlockchapterList.Add(cfg.id);
                unlockChapterIdDic.Add(cfg.chapterId, unlockchapterList);
            }
        }
		laterDifficultyIndex = unlockChapterIdDic.Count;
    }

    //初始化玩家通关率
    private Dictionary<int,float> InitLevelFinishRate()
    {
        // For every chapter of every difficulty, refreshes each child level's clear rate and, for
        // ex levels, records whether that level is waiting for a reset; the cached dictionary is
        // returned for convenience.
        foreach (var item in allChapterIdDic)
        {
            List<int> list = item.Value;
            for (int j = 0; j < list.Count; j++)
            {
                ChapterConfig cpt = DataCenter.Instance.GetConfigData<ChapterConfig>(list[j]);
                List<int> levelIdList = cpt.ChildrenList;
                for (int k = 0; k < levelIdList.Count; k++)
                {
                    int levelId = levelIdList[k];
                    SyncLevelData(levelId);
                    if (IsExLevel(levelId))
                    {
                        //初始化练习关重置字典，并存储到重置列表中
                        bool waitReset = WaitResetEX(levelId);
                        // New ex levels are added to both the dictionary and the list; levels seen
                        // before only get their flag updated, so the list holds no duplicates.
                        if (!exWaitResetDic.ContainsKey(levelId))
                        {
                            exWaitResetDic.Add(levelId, waitReset);
                            exWaitResetList.Add(levelId);
                        }
                        else
                        {
                            exWaitResetDic[levelId] = waitReset;
                        }
                    }
                }
            }
        }
        return levelFinishRateDic;
    }

   //更新玩家每一关的通关率
    public void SyncLevelData( int levelId)
    {
        // Caches the rate UserManager reports, overwriting any older value for the level.
        float rate=Singleton<UserManager>.Instance.GetLevelRate(levelId);
        if (levelFinishRateDic.ContainsKey(levelId))
        {
            levelFinishRateDic[levelId] = rate;
        }
        else
        {
            levelFinishRateDic.Add(levelId, rate);
        }
    }


    //从tab类型获取章节ID
    public int GetChapterId(int chapterIndex, int type)
    {
        int chapterId = 0;
        List<int> list = null;
        if (allChapterIdDic.TryGetValue((byte)chapterIndex, out list))
        {
            // Tabs are numbered from 1, so type 2 selects list index 1. A type below 1 makes the
            // index negative, so callers must pass at least 1.
            int index = type - 1;//转成数组下标
            if (index < list.Count)
            {
                chapterId = list[index];
            }
        }
        return chapterId;
    }

    //获取最后一个解锁章节ID
    public int GetLaterChapterID(int difficultyIndex)
    {
        int chapterId = 0;
        List<int> list = null;
        if (unlockChapterIdDic.TryGetValue((byte)difficultyIndex, out list))
        {
            // Lists here are never empty, and the last entry is the last unlocked chapter in
            // config order.
            chapterId = list[list.Count - 1];
        }
        return chapterId;
    }

    //获取最后一个解锁章节Index 从0开始
    public int GetLaterChapterIndex(byte difficultyIndex)
    {
        // The indexer throws if the difficulty has no unlocked chapters, so callers should check
        // IsDifficultyUnlocked first.
        int chaterIndex = this.unlockChapterIdDic[difficultyIndex].Count-1;
        return chaterIndex;
    }

    //根据关卡获取地图通关率
    public float GetLevelFinishedRate(int levelId)
    {
        // Logs every lookup; missing levels read as a rate of 0.
        UDebug.Log("levelId:::" + levelId);
        if (levelFinishRateDic.ContainsKey(levelId))
        {
            return levelFinishRateDic[levelId];
        }

        return 0;
    }
    //章节是否解锁
    public bool IsChapterUnlocked(int chapterID)
    {
        return CommonFunction.IsChapterUnlocked(chapterID);
    }
    //难度是否解锁
    public bool IsDifficultyUnlocked(int difficultyIndex)
    {
        // True exactly when the difficulty has at least one unlocked chapter.
        return unlockChapterIdDic.ContainsKey((byte)difficultyIndex);
    }
    //关卡是否解锁
    public bool IsLevelUnlocked(int levelID)
    {
        return CommonFunction.IsLevelUnlocked(levelID);
    }

    //获取最后一个解锁的章节ID
    public int GetLastChapterID()
    {
        int result = 0;
        // Takes the first non-empty list the dictionary enumerates and returns its last id, so the
        // result depends on which difficulty the dictionary yields first; 0 when nothing is
        // unlocked.
        foreach (List<int> list in unlockChapterIdDic.Values)
        {
            if (list != null && list.Count > 0)
            {
                result =list[list.Count - 1];
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// 获取关卡活动类型
    /// </summary>
    /// <param name="levelId"></param>
    /// <returns></returns>
    public int GetLevelActivityType(int levelId)
    {
        List<int> activityTypeIdList = new List<int>();
        long now = TimeManager.Instance.ServerTime.Ticks;
        {
            // Collects the ids of ExpUp and ItemUp activity configs whose time window contains the
            // server time, with the start inclusive and the end exclusive. An id is added once for
            // each matching window, which only causes repeated comparisons.
            List<IConfig> activityTypeCfgList = DataCenter.Instance.GetConfigList<ActivityTypeConfig>();
            for (int i = 0; i < activityTypeCfgList.Count; i++)
            {
                ActivityTypeConfig cfg = activityTypeCfgList[i] as ActivityTypeConfig;
                if (cfg.activityType==(int)EnumActivityType.ExpUp || cfg.activityType == (int)EnumActivityType.ItemUp)
                {
                    for (int j = 0; j < cfg.ActiveDataItemList.Count; j++)
                    {
                        ActiveDataItem item = cfg.ActiveDataItemList[j];
                        if (now >= item.startTime.Ticks && now < item.endTime.Ticks)
                        {
                            activityTypeIdList.Add( (int)cfg.id);
                        }
                    }
                }
            }

            // Walks the level's points in config order and returns the activityType of the first
            // point activity that is currently active; 0 if none matches or the level has no
            // config.
            if (activityTypeIdList.Count > 0)
            {
                LevelConfig cfg = DataCenter.Instance.GetConfigData<LevelConfig>(levelId);
                if (cfg != null)
                {
                    foreach (int levelPointId in cfg.ChildrenList)
                    {
                        LevelPointConfig levelPointCfg = DataCenter.Instance.GetConfigData<LevelPointConfig>(levelPointId);
                        if (levelPointCfg != null)
                        {
                            foreach (var achaityId in levelPointCfg.ActivityIdList)
                            {
                                foreach (var item in activityTypeIdList)
                                {
                                    if(item==achaityId)
                                    {
                                        ActivityTypeConfig activityType= DataCenter.Instance.GetConfigData<ActivityTypeConfig>(achaityId);
                                        return activityType.activityType;
                                    }
                                }
                            }
                        }
                    }
                }
            }
           
            return 0;
        }
    }

    //返回章节上的活动
    public int GetChapterActivityType( int chapterId)
    {
        ChapterConfig chapterCfg = DataCenter.Instance.GetConfigData<ChapterConfig>(chapterId);
        // Returns the first non-zero activity type found among the chapter's levels in order.
        for (int i = 0; i < chapterCfg.ChildrenList.Count; i++)
        {
            int levelId = chapterCfg.ChildrenList[i];
            int type= GetLevelActivityType(levelId);
            if (type>0)
            {
                return type;
            }
        }
        return 0;
    }

    public int GetDifficultyActivityType(int index)
    {
        int result = 0;
        List<int> chapterIds = null;
		// Only unlocked chapters of the difficulty are checked; the loop stops at the first
		// chapter with an activity, otherwise the result stays 0.
		if (unlockChapterIdDic.TryGetValue((byte)index, out chapterIds))
		{
           for (int i = 0; i < chapterIds.Count; i++)
           {
            int chapterId = chapterIds[i];
         result= GetChapterActivityType( chapterId);
            if (result > 0)
            {
                break;
            }
           }
		}
        return result;
    }

    // 关卡是否是练习关
    public bool IsExLevel(int levelId)
    {
        bool result = false;
        LevelConfig levelConfig = DataCenter.Instance.GetConfigData<LevelConfig>(levelId);
        if (levelConfig != null)
        {
            // A level counts as a practice level only when its config sceneId equals 1. Unknown
            // level ids return false.
            result = levelConfig.sceneId == 1;
        }
        return result;
    }

    // 对应的章节是否已经开启练习关
    public bool IsOpenExLevel(int levelId)
    {
        // The chapter id is derived by integer division, e.g. level 10203 gives chapter 102.
        int chapterId = levelId / 100;
        ChapterConfig chapterConfig = DataCenter.Instance.GetConfigData<ChapterConfig>(chapterId);
        for (int i = 0; i < chapterConfig.ChildrenList.Count; i++)
        {
            LevelConfig item = DataCenter.Instance.GetConfigData<LevelConfig>(chapterConfig.ChildrenList[i]);
            if (IsExLevel(item.id))
            {
                // Practice levels are skipped, so only regular levels gate the practice content.
                continue;
            }
            else
            {
                float rate = 0;
                bool unlocked = IsLevelUnlocked(item.id);
                if (unlocked)
                {
                    rate = Singleton<UserManager>.Instance.GetLevelRate(item.id);
                }
                // The threshold is a percentage in config, e.g. a value of 80 gives a limit of
                // 0.8. A locked level counts as failing, so one locked or under-threshold regular
                // level returns false; a chapter with no regular levels returns true.
                float limit = DataCenter.Instance.GetConfigData<ConstConfig>("ConstExFinish").value * 0.01f;
                if (!unlocked || rate < limit)
                {
                    return false;
                }
            }
        }
        return true;
    }

    // 练习关是否解锁
    public bool UnlockExLevel(int levelId)
    {
        // Needs both the chapter's regular levels cleared to the threshold and the practice level
        // itself unlocked.
        return IsOpenExLevel(levelId) && IsLevelUnlocked(levelId);
    }

    // 练习关是否等待重置
    public bool WaitResetEX(int levelId)
    {
        if (UnlockExLevel(levelId))
        {
            float rate = Singleton<UserManager>.Instance.GetLevelRate(levelId);
            // Only a fully cleared practice level, with a rate of exactly 1, counts as waiting for
            // a reset.
            if (rate == 1)
            {
                return true;
            }
        }
        return false;
    }

    // 章节中是否包含练习关
    public bool HasEx(int chapterId)
    {
        ChapterConfig chapterConfig = DataCenter.Instance.GetConfigData<ChapterConfig>(chapterId);
        if (chapterConfig != null)
        {
            for (int i = 0; i < chapterConfig.ChildrenList.Count; i++)
            {
                int levelId = chapterConfig.ChildrenList[i];
                // True if the chapter has a practice level that is available and not yet fully
                // cleared.
                if (IsExLevel(levelId) && UnlockExLevel(levelId) && !WaitResetEX(levelId))
                {
                    return true;
                }
            }
        }
        return false;
    }

    // 重置练习关信息
    private void ResetExlevel()
    {
        for (int i = 0; i < exWaitResetList.Count; i++)
        {
            // Every tracked practice level is marked as no longer waiting, whatever the
            // notification contained.
            exWaitResetDic[exWaitResetList[i]] = false;
        }
    }

    // 练习关通关信息同步更新
    private object UpdateExLevelProgress(byte[] data)
    {
        ByteArray ba = new ByteArray(data);
        // UserManager is updated before the flags are cleared and the UI is refreshed, so a redraw
        // reads the new progress.
        battle_mission_task missionTask = battle_mission_task.UnPack(ba);
        Singleton<UserManager>.Instance.UpdateExLevelProgress(missionTask);
        ResetExlevel();
        if (UIBase<CampaignChapterUI>.Instance.IsVisible)
        {
            // A hidden UI is not refreshed here and relies on its own setup to read current state.
            UIBase<CampaignChapterUI>.Instance.ResetExlevelInfo();
        }
        return null;
    }

    // 发送练习关领取请求
    public void SendExRewardReq(int exLevelId)
    {
        item_id request = new item_id();
        // Convert.ToUInt32 throws OverflowException for a negative id, so the id must be
        // non-negative.
        request.id = Convert.ToUInt32(exLevelId);
        NetCore.Instance.Send(ENetMsgId.mission_ex_award_req, request);
    }

    // 练习关奖励成功
    private object ExRewardSuccess(byte[] data)
    {
        ByteArray ba = new ByteArray(data);
        item_change_info drawRewardInfo = item_change_info.UnPack(ba);
        // The reward popup comes from the mediator; this handler passes null as its second
        // argument.
        mediator.ShowDrawRewardUI(drawRewardInfo, null);
        return null;
    }

    // 练习关奖励失败
    private object ExRewardFailed(byte[] data)
    {
        ByteArray ba = new ByteArray(data);
        error_index errorIndex = error_index.UnPack(ba);
        // The error code is used directly as a TranslationConfig id; codes without a translation
        // show no tip.
        TranslationConfig mTranslationConfig = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(errorIndex.code);
        if (mTranslationConfig != null)
        {
            UIBase<ShowTipsUI>.Instance.ShowTips(mTranslationConfig.text, 1);
        }
        return null;
    }
}
