/*
 * Drives the campaign chapter screen, made up of a chapter list, three difficulty toggles, a grid
 * of map tiles tinted by lock state, and pooled level items placed from level config. OnLoad
 * builds one chapter item per chapter and loads the four tile materials. OnVisible replays the
 * header tweens and calls RefreshMap for the selected chapter and difficulty. RefreshMap lays out
 * the level items and then starts PlayUnlock, whose CheckProgress coroutine compares older
 * progress values with the controller's current ones, animates each difference and syncs the data
 * afterwards. While that animation runs, isPlaying makes the toggles snap back and the clicks do
 * nothing, and a single coroutine field holds whichever animation is running.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Game.Config;
using Game.SDK.Analyse;
using Game.Story;
using Game.UI;
using Manager;
using NetProto.Api;
using NetProto.Proto;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Math = System.Math;
using NetProto;

/// <summary>
/// Chapter indexes in this class are 0-based, while the controller's GetChapterId takes a 1-based
/// chapter number plus a 0-based difficulty index. Mixing the two up shifts the view by one
/// chapter.
/// </summary>
public class CampaignChapterUI : UIBase<CampaignChapterUI>
{
    /// <summary>
    /// Tile tints used by GetMapColor. Each value picks a slot in materialList by the order in
    /// which OnLoad loads the materials, so adding a value means loading one more material in the
    /// same position.
    /// </summary>
    public enum EnumMapColor
    {
        Gray,
        White,
        Yellow,
        Red,
    }

    /// <summary>
    /// Pool key for one chapter list entry. OnLoad loads it once per chapter.
    /// </summary>
    private const string kChapterItemPath = "ChapterItem";
    /// <summary>
    /// Pool key for a level item on the map. GetLevelItem loads it only when the pooled list is too
    /// short.
    /// </summary>
    private const string kLevelItemPath = "LevelItem";
    /// <summary>
    /// Number of difficulties. ShowViewByChapterID searches this many difficulties, and
    /// SetDifficultyUnlock expects toggles named toggle1 to toggle3 under
    /// difficultyList/toggleGroup.
    /// </summary>
    private const int kDifficultyCount = 3;

    /// <summary>
    /// Wait between 0.01 progress steps in ShowProgress and ShowEXProgress, so a bar going from 0.5
    /// to 0.8 takes about 30 of these waits.
    /// </summary>
    private const float kPlayRateIntervalTime = 0.005f;
    /// <summary>
    /// Pause after the level-complete animation so that it can finish before the next level
    /// animates.
    /// </summary>
    private const float kPlayLevelFinshedWaitTime = 1.0f;
    /// <summary>
    /// Pause used in ShowChapterUnlock after the header tweens are played backwards and again after
    /// they restart.
    /// </summary>
    private const float kPlayWaitTime = 0.6f;

    /// <summary>
    /// Assigned in SetController. OnLoad reads ChapterCount from it, so it must be set before
    /// loading.
    /// </summary>
    private CampaignChapterController controller;
    /// <summary>
    /// The one coroutine this screen tracks. ShowEXCoroutine and PlayUnlock each stop whatever is
    /// stored here before storing their own, so an EX drain and an unlock sequence never run
    /// together.
    /// </summary>
    private IEnumerator coroutine;

    private ToggleGroupExtend chapterToggleGroupExtend;
    private ToggleGroupExtend difficultyToggleGroupExtend;
    private DOTweenAnimation titleAnimation;
    private DOTweenAnimation seasonAnimation;
    private DOTweenAnimation chapterAnimation;
    private DOTweenAnimation difficultyAnimation;
    /// <summary>
    /// Requested chapter (0-based) and difficulty, applied on the next OnVisible. They are set by
    /// ShowViewByChapterID and by OnClickLevelButton, so returning from the level info screen
    /// restores the same map.
    /// </summary>
    private int selectChapterIndex = 0;
    private int selectDifficultyIndex = 0;

    /// <summary>
    /// The chapter and difficulty the map currently shows. -1 means nothing is shown yet, which
    /// keeps RefreshMap's same-selection check from skipping the first build.
    /// </summary>
    private int currentChapterIndex = -1;
    private int currentDifficultyIndex = -1;

    /// <summary>
    /// True from PlayUnlock until CheckProgress or ShowChapterUnlock finishes. While it is set, the
    /// toggle handlers reselect the current entry and every click handler returns at once.
    /// </summary>
    private bool isPlaying = false;
    /// <summary>
    /// When true, the close button returns to TaskUI instead of CampUI. It is cleared when used.
    /// </summary>
    private bool isFormTask = false;

    private int tempLevelID;

    /// <summary>
    /// Filled by OnLoad with four one-element arrays in EnumMapColor order. Each array is assigned
    /// whole to MeshRenderer.materials.
    /// </summary>
    private List<Material[]> materialList = new List<Material[]>();
    /// <summary>
    /// Pooled level items. Entry i shows the i-th level of the shown chapter's ChildrenList. The
    /// list only grows while loaded, hidden entries are reused, and OnInit empties it.
    /// </summary>
    private List<GameObject> levelItemList = new List<GameObject>();

    /// <summary>
    /// Translation entries used as text formatters through SetText. The PerNum entry's text is a
    /// format taking one number, and the NumToNum entry's text is a format taking two values.
    /// </summary>
    private TranslationConfig font_EXPer;
    private TranslationConfig font_EXName;
    private TranslationConfig font_EXSubName;

    private TranslationConfig font_Per;
    private TranslationConfig font_Name;
    private TranslationConfig font_SubName;

    private TranslationConfig font_PerNum;
    private TranslationConfig font_NumToNum;
    
    public override string ComponentName
    {
        get { return "CampaignChapterUI"; }
    }

    protected override string ComponentPath
    {
        get { return "CampaignChapterUI"; }
    }

    public override EnumUIType ComponentType
    {
        get { return EnumUIType.Camp; }
    }

    /// <summary>
    /// The 'as' cast leaves controller null for any other controller type, and OnLoad would then
    /// fail at its first use.
    /// </summary>
    public override void SetController(Controller c)
    {
        controller = c as CampaignChapterController;
    }

    /// <summary>
    /// Resets the current selection to -1 so the first RefreshMap always builds the map, then
    /// creates the chapter entries. The order in which entries are added to content and to the
    /// toggle group makes child index, toggle index and chapter index the same, and
    /// SetChapterUnlock, ResetExlevelInfo and the toggle handlers rely on that.
    /// </summary>
    protected override void OnLoad()
    {
        currentChapterIndex = -1;
        currentDifficultyIndex = -1;
        materialList.Clear();
        font_EXPer = DataCenter.Instance.GetConfigData<TranslationConfig>(11012375); 
        font_EXName = DataCenter.Instance.GetConfigData<TranslationConfig>(11012376); 
        font_EXSubName = DataCenter.Instance.GetConfigData<TranslationConfig>(11012374); 
        font_Per = DataCenter.Instance.GetConfigData<TranslationConfig>(11012378); 
        font_Name = DataCenter.Instance.GetConfigData<TranslationConfig>(11012377); 
        font_SubName = DataCenter.Instance.GetConfigData<TranslationConfig>(11012379); 
        font_PerNum = DataCenter.Instance.GetConfigData<TranslationConfig>(11013002); 
        font_NumToNum = DataCenter.Instance.GetConfigData<TranslationConfig>(11013011); 
        // The load order must match EnumMapColor (Gray, White, Yellow, Red) because GetMapColor
        // indexes this list by position.
        Material material = Summoner.AssetManager.LoadMaterialSync("ui_map_gray_new");
        materialList.Add(new Material[] {material});
        material = Summoner.AssetManager.LoadMaterialSync("ui_map_gray_new_1");
        materialList.Add(new Material[] {material});
        material = Summoner.AssetManager.LoadMaterialSync("ui_map_yellow_new");
        materialList.Add(new Material[] {material});
        material = Summoner.AssetManager.LoadMaterialSync("ui_map_red_new");
        materialList.Add(new Material[] {material});
        titleAnimation = GetUIObject("title").GetComponent<DOTweenAnimation>();
        seasonAnimation = GetUIObject("seasonInfo").GetComponent<DOTweenAnimation>();
        chapterAnimation = GetUIObject("chapterList").GetComponent<DOTweenAnimation>();
        difficultyAnimation = GetUIObject("difficultyList").GetComponent<DOTweenAnimation>();
        Transform content = GetUIObject("chapterList/toggleGroup/scrollRect/content").transform;
        ToggleGroupExtend chapterToggleGroupExtend = GetUIObject("chapterList/toggleGroup").GetComponent<ToggleGroupExtend>();
        var chapterCount = controller.ChapterCount;
        var chapterNameTrans = DataCenter.Instance.GetConfigData<TranslationConfig>(11022506);
        var chapterSubNameTrans = DataCenter.Instance.GetConfigData<TranslationConfig>(11022507);
        // Builds the entries from difficulty 0 chapter IDs. Later lock and subtitle changes for
        // other difficulties are written onto these same objects by SetChapterUnlock.
        for (int i = 0; i < chapterCount; ++i)
        {
            // The chapter number is i + 1, so i = 0 asks for chapter 1 at difficulty 0.
            int chapterId = controller.GetChapterId(i + 1, 0);
            ChapterConfig chapter = DataCenter.Instance.GetConfigData<ChapterConfig>(chapterId);
            GameObject chapterObj = Summoner.AssetManager.LoadGameObjectPooledSync(kChapterItemPath);
            chapterObj.transform.SetParent(content, false);
            chapterObj.name = chapter.chapterId.ToString();
            Toggle toggle = GetUIObject(chapterObj.transform, "Button_group").GetComponent<Toggle>();
            // Toggles are added in chapter order, so the group's currentIndex equals the chapter
            // index.
            chapterToggleGroupExtend.AddToggle(toggle);
            var nameTrans = DataCenter.Instance.GetConfigData<TranslationConfig>(chapter.nameTrans);
            var chapterNameTransd = DataCenter.Instance.GetConfigData<TranslationConfig>(chapter.chapterTextTrans);
            Text nameText = GetUIObject(chapterObj.transform, "Button_group/Text").GetComponent<Text>();
            // When the format entry or the chapter's name entry is missing, the prefab's text
            // stays as it was.
            if (chapterNameTrans != null && nameTrans!=null)
            {
                chapterNameTrans.SetText(nameText, nameTrans.text);
            }
            Text subNameText = GetUIObject(chapterObj.transform, "Button_group/Text (1)").GetComponent<Text>();
            if (chapterSubNameTrans != null && chapterNameTransd!=null)
            {
                chapterSubNameTrans.SetText(subNameText, chapterNameTransd.text);
            }
        }
        GameObject closeButton = GetUIObject("title/closeButton");
        EventTriggerListener.Get(closeButton).onClick = OnClickCloseButton;
        // The handlers are registered only after every toggle has been added, so building the list
        // does not call OnValueChangeChapterToggle.
        this.chapterToggleGroupExtend = GetUIObject("chapterList/toggleGroup").GetComponent<ToggleGroupExtend>();
        this.chapterToggleGroupExtend.RegisterEventValueChange(OnValueChangeChapterToggle);
        difficultyToggleGroupExtend = GetUIObject("difficultyList/toggleGroup").GetComponent<ToggleGroupExtend>();
        difficultyToggleGroupExtend.RegisterEventValueChange(OnValueChangeDifficultyToggle);
    }

    /// <summary>
    /// Sets isFormTask after ShowViewByChapterID has reset it to false, so the caller's formTask
    /// value is the one that counts.
    /// </summary>
    public void ShowViewToLastChapter(bool formTask = false)
    {
        var lastChapterId = controller.GetLastChapterID();
        ShowViewByChapterID(lastChapterId, false);
        isFormTask = formTask;
    }

    /// <summary>
    /// Turns a chapter ID into the selection indexes. The chapter number gives the index, and the
    /// first difficulty whose GetChapterId returns this ID gives the difficulty. For example, an ID
    /// for chapter 3 at difficulty 1 gives selectChapterIndex 2, and the loop skips d = 0 and stops
    /// at d = 1. With no config, or no matching difficulty, the earlier values stay. Nothing is
    /// redrawn here, because the selection only takes effect on the next OnVisible.
    /// </summary>
    public void ShowViewByChapterID(int chapterID, bool formTask = false)
    {
        var chapterConfig = DataCenter.Instance.GetConfigData<ChapterConfig>(chapterID);
        if (chapterConfig != null)
        {
            selectChapterIndex = chapterConfig.chapterId - 1;
            for (int d = 0; d < kDifficultyCount; ++d)
            {
                if (controller.GetChapterId(chapterConfig.chapterId, d) == chapterID)
                {
                    selectDifficultyIndex = d;
                    break;
                }
            }
        }
        isFormTask = formTask;
    }

    /// <summary>
    /// Walks the pooled items in order, parsing each item's name as a level ID, and stops at the
    /// first whose LevelConfig has sceneId 1. A name that is not numeric makes int.Parse throw.
    /// </summary>
    public void ShowEXCompleteEffect()
    {
        int count = levelItemList.Count;
        for (int i = 0; i < count; i++)
        {
            UDebug.Log(levelItemList[i].name);
            LevelConfig currentLevelItem = DataCenter.Instance.GetConfigData<LevelConfig>(int.Parse(levelItemList[i].name));
            if (currentLevelItem != null && currentLevelItem.sceneId == 1)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Stops whatever coroutine is stored, including an unlock sequence, and stores the EX drain in
    /// its place.
    /// </summary>
    public void ShowEXCoroutine(GameObject obj)
    {
        if(coroutine != null)
        {
            CoroutineManager.Instance.StopCoroutine(coroutine);
        }
        coroutine = CheckEXProgress(obj); 
        CoroutineManager.Instance.StartCoroutine(coroutine);
    }
    /// <summary>
    /// Plays the EX finish on one level item, whose name must be its numeric level ID. Both bars
    /// start at 0.2 and lose 0.03 every 0.01 s: 0.17, 0.14, and so on down to 0.02, then the
    /// seventh step goes below zero and both are pinned at 0, which runs the finish branch. The
    /// loop condition stays true while the values are pinned at zero or more, so the break is the
    /// only way out.
    /// </summary>
    IEnumerator CheckEXProgress(GameObject obj)
    {
        Image progressEXImage = GetUIObject(obj.transform, "EX/finshRate02/textBg").GetComponent<Image>();
        progressEXImage.fillAmount = 0.2f;
        Image bloodImage = GetUIObject(obj.transform, "EX/textBg/blood/blood").GetComponent<Image>();
        bloodImage.fillAmount = 0.2f;
        Text txt = GetUIObject(obj.transform, "EX/finshRate02/finshtxt/rateText").GetComponent<Text>();
        font_EXPer.SetText(txt,string.Format(font_PerNum.text,Mathf.FloorToInt(progressEXImage.fillAmount * 100)));
        txt.text = "20" + "%";
        GameObject ex = GetUIObject(obj.transform, "EX");
        GameObject exFinshed = GetUIObject(obj.transform, "EXFinshed");
        GameObject shineLine = GetUIObject(exFinshed.transform, "1 (1)/ShineLine"); 
        ex.SetActive(true);
        exFinshed.SetActive(false);
        shineLine.SetActive(false);
        // Amount taken off both fills on each tick.
        float jianjian = 0.03f;

        while (progressEXImage.fillAmount >= 0 || bloodImage.fillAmount >= 0)
        {
            yield return new WaitForSeconds(0.01f);
            progressEXImage.fillAmount -= jianjian;
            bloodImage.fillAmount -= jianjian;
            // Keeps both fills at zero together so the finish check below sees both at or under
            // zero on the same tick.
            if (progressEXImage.fillAmount < 0 || bloodImage.fillAmount < 0)
            {
                progressEXImage.fillAmount = 0;
                bloodImage.fillAmount = 0;
            }

            font_EXPer.SetText(txt,string.Format(font_PerNum.text,Mathf.FloorToInt(progressEXImage.fillAmount * 100)));
            
            if (progressEXImage.fillAmount <= 0 && bloodImage.fillAmount <= 0)
            {
                ex.SetActive(false);
                exFinshed.SetActive(true);
                exFinshed.GetComponent<Animation>().Play("EXFinshed_01");
                UDebug.Log("EX完结动画");
                shineLine.SetActive(true);

                // Marks the level as waiting for reset before sending the award request, so a
                // RefreshMap that runs meanwhile shows the finished EX state.
                item_id param = new item_id();
                param.id = uint.Parse(obj.name);
                controller.ExWaitResetDic[int.Parse(obj.name)] = true;
                NetCore.Instance.Send(ENetMsgId.mission_ex_award_req, param);

                break;
            }
        }
        isPlaying = false;
        yield return null;
    }
    /// <summary>
    /// The header tweens restart first because CheckProgress waits until all four have completed.
    /// RefreshMap runs next and sets currentDifficultyIndex, which SetChapterUnlock then reads.
    /// After that the toggles are selected to match the map.
    /// </summary>
    protected override void OnVisible()
    {
        MusicConfig musicConfig = DataCenter.Instance.GetConfigData<MusicConfig>(1008);
        MusicInfo musicInfo = MusicInfo.Instance.GetMusicInfo(musicConfig.name, true);
        Game.Event.EventCenter.Instance.SendEvent(Game.Event.EnumEventType.PlayBGM, musicInfo);
        titleAnimation.DORestart(false);
        seasonAnimation.DORestart(false);
        chapterAnimation.DORestart(false);
        difficultyAnimation.DORestart(false);
        RefreshMap(selectChapterIndex, selectDifficultyIndex);
        // LaterDifficultyIndex is passed as a count of unlocked difficulties; see
        // SetDifficultyUnlock.
        SetDifficultyUnlock(controller.LaterDifficultyIndex);
        SetChapterUnlock(currentDifficultyIndex);
        chapterToggleGroupExtend.SelectedToggle(selectChapterIndex);
        difficultyToggleGroupExtend.SelectedToggle(selectDifficultyIndex);
        Game.Event.GameEvent e = new Game.Event.GameEvent();
        e.Param = ComponentName;
        // The guide check is sent with a short delay, carrying this screen's name as its
        // parameter.
        e.DelayTime = 0.01f;
        Game.Event.EventCenter.Instance.SendEvent(Game.Event.EnumEventType.CheckGuideCondition, e);
        Game.Event.EventCenter.Instance.SendEvent(Game.Event.EnumEventType.GuideMoveNext);
    }

    /// <summary>
    /// Stops the running animation so it does not touch hidden objects. isPlaying is cleared and
    /// the shown chapter is reset, so OnVisible rebuilds the map and replays the animation.
    /// </summary>
    protected override void OnDisVisible()
    {
        base.OnDisVisible();
        if(coroutine!=null)
            CoroutineManager.Instance.StopCoroutine(coroutine); 
        if (isPlaying)
        {
            isPlaying = false;
            currentChapterIndex = -1;
        }
    }

    /// <summary>
    /// Refreshes every chapter entry for one difficulty: the lock icon or subtitle, the EX badge
    /// and the activity badge. A chapter number with no ID at this difficulty (GetChapterId returns
    /// 0) is counted. Then that many entries at the end of the list are hidden. For example, with
    /// 10 chapters and 2 missing, children 8 and 9 are hidden, which matches when the chapters
    /// without an ID are the last ones.
    /// </summary>
    private void SetChapterUnlock(int difficutyIndex)
    {
         int missing=0;
        GameObject groupContent = GetUIObject("chapterList/toggleGroup/scrollRect/content");
        int chapterCount = controller.ChapterCount;
        var chapterSubNameTrans = DataCenter.Instance.GetConfigData<TranslationConfig>(11022507);
        for (int i = 0; i < chapterCount; ++i)
        {
            int chapterId = controller.GetChapterId(i + 1, difficutyIndex);
            if (chapterId == 0){
                missing++;
                continue;
            }
            ChapterConfig chapter = DataCenter.Instance.GetConfigData<ChapterConfig>(chapterId);
            var chapterNameTransd = DataCenter.Instance.GetConfigData<TranslationConfig>(chapter.chapterTextTrans);
            // The lock state decides between lock icon and subtitle. The activity badge is first
            // shown for any unlocked chapter and then narrowed below by activity type.
            bool isUnlocked = controller.IsChapterUnlocked(chapterId);
            Transform item = groupContent.transform.GetChild(i);
            GameObject lockObj = GetUIObject(item, "Button_group/lock");
            GameObject unlockObj = GetUIObject(item, "Button_group/Text (1)");
               GameObject activity = GetUIObject(item, "Button_group/activity");
            lockObj.SetActive(!isUnlocked);
            unlockObj.SetActive(isUnlocked);
            activity.SetActive(isUnlocked);
            if (chapterSubNameTrans != null)
            {
                chapterSubNameTrans.SetText(unlockObj.GetComponent<Text>(), chapterNameTransd.text);
            }
            // Shows the entry again in case an earlier call with fewer chapters hid it.
            item.gameObject.SetActive(true);

            GameObject exObj = GetUIObject(item, "Button_group/ex");
            // The EX badge depends only on HasEx and is shown even on locked chapters.
            exObj.SetActive(controller.HasEx(chapterId));
            if (isUnlocked)
            {
                int activityType = controller.GetChapterActivityType(chapterId);
                activity.SetActive(activityType > 0);
                if (activityType > 0)
                {
                    Image image = GetUIObject(activity.transform, "image").GetComponent<Image>();
                    image.sprite = GetChapterActivitySprite(activityType);
                }
            }
        }

        if (missing != 0){
            for (int i = chapterCount - missing; i < chapterCount; ++i)
            {
                Transform item = groupContent.transform.GetChild(i);
                item.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// difficultyIndex is a count, not an index: toggle i is unlocked when i &lt; difficultyIndex.
    /// With 2, toggle1 and toggle2 are unlocked and toggle3 is locked. Activity types are looked up
    /// by the 1-based difficulty number.
    /// </summary>
    private void SetDifficultyUnlock(int difficultyIndex)
    {
        for (int i = 0; i < kDifficultyCount; ++i)
        {

            bool isUnlocked = i < difficultyIndex;
            var toggle = GetUIObject($"difficultyList/toggleGroup/toggle{i + 1}");
            GameObject lockObj = GetUIObject(toggle.transform, "lock");
            GameObject activity = GetUIObject(toggle.transform, "activity");
            lockObj.SetActive(!isUnlocked);
            activity.SetActive(isUnlocked);
            if (isUnlocked)
            {
                int activityType = controller.GetDifficultyActivityType(i + 1);
                activity.SetActive(activityType > 0);
                if (activityType > 0)
                {
                    Image image = GetUIObject(activity.transform, "image").GetComponent<Image>();
                    image.sprite = GetDifficultyActivitySprite(activityType);
                }
            }
        }
    }

    /// <summary>
    /// The label animation plays forward when the toggle turns on and backward when it turns off.
    /// Only the turn-on call does the rest: during an animation it reselects the shown chapter.
    /// Otherwise it opens the picked chapter at the current difficulty if unlocked, or reselects
    /// the shown one and shows a tip.
    /// </summary>
    private void OnValueChangeChapterToggle(bool state, Toggle toggle)
    {
        Animation animation = toggle.transform.parent.GetComponent<Animation>();
        Util.PlayStartOrBackAnimation(animation, "Label_item", !state);
        if (state)
        {
            OldVersionVoiceInfo info = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Switch", "Ingame_Ship");
            Game.Event.EventCenter.Instance.SendEvent(Game.Event.EnumEventType.OldVersionVoice, info);
            if (isPlaying)
            {
                chapterToggleGroupExtend.SelectedToggle(currentChapterIndex);
            }
            else
            {
                // Read from the group instead of from the toggle argument, and turned into a
                // chapter ID at the difficulty the map currently shows.
                int chapterIndex = chapterToggleGroupExtend.currentIndex;
                int chapterId = controller.GetChapterId(chapterIndex + 1, currentDifficultyIndex);
                if (controller.IsChapterUnlocked(chapterId))
                {
                    // CurrentSelectChapterId is what ResetExlevelInfo later reads.
                    UserManager.Instance.CurrentSelectChapterId = chapterId;
                    RefreshMap(chapterIndex, currentDifficultyIndex);
                }
                else
                {
                    chapterToggleGroupExtend.SelectedToggle(currentChapterIndex);
                    string tips = DataCenter.Instance
                        .GetConfigData<TranslationConfig>(11013101).text;
                    UIBase<ShowTipsUI>.Instance.ShowTips(tips);
                }

                
            }
        }
    }

    /// <summary>
    /// Handles only the turn-on call, and does nothing until a map has been shown
    /// (currentChapterIndex &gt;= 0). If the shown chapter number is locked at the new difficulty,
    /// it jumps to the controller's latest chapter for that difficulty and moves the chapter toggle
    /// to it. A locked difficulty reselects the current toggle and shows a tip.
    /// </summary>
    private void OnValueChangeDifficultyToggle(bool state, Toggle toggle)
    {
        if (state)
        {
            OldVersionVoiceInfo info = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Click", "Ingame_Ship");
            Game.Event.EventCenter.Instance.SendEvent(Game.Event.EnumEventType.OldVersionVoice, info);
            if (isPlaying)
            {
                difficultyToggleGroupExtend.SelectedToggle(currentDifficultyIndex);
            }
            else
            {
                if (currentChapterIndex >= 0)
                {
                    var difficultyIndex = difficultyToggleGroupExtend.currentIndex;
                    // IsDifficultyUnlocked takes the 1-based difficulty, so index 0 is checked as
                    // 1.
                    if (controller.IsDifficultyUnlocked(difficultyIndex + 1))
                    {
                        var chapterId = controller.GetChapterId(currentChapterIndex + 1, difficultyIndex);
                        if (!controller.IsChapterUnlocked(chapterId))
                        {
                            chapterId = controller.GetLaterChapterID(difficultyIndex + 1);
                            currentChapterIndex = controller.GetLaterChapterIndex((byte)(difficultyIndex + 1));
                            chapterToggleGroupExtend.SelectedToggle(currentChapterIndex);
                        }
                        UserManager.Instance.CurrentSelectChapterId = chapterId;
                        // RefreshMap must come before SetChapterUnlock, since it is what moves
                        // currentDifficultyIndex to the new difficulty that SetChapterUnlock
                        // reads.
                        RefreshMap(currentChapterIndex, difficultyIndex);
                        SetChapterUnlock(currentDifficultyIndex);
                    }
                    else
                    {
                        difficultyToggleGroupExtend.SelectedToggle(currentDifficultyIndex);
                        TranslationConfig tips = DataCenter.Instance.GetConfigData<TranslationConfig>(11013100);
                        UIBase<ShowTipsUI>.Instance.ShowTips(tips.text);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the map for one chapter and difficulty, and does nothing if both equal what is
    /// already shown. Every tile is reset to gray with its effects hidden, and every pooled item is
    /// hidden. Then item i is laid out for the i-th level in the chapter's ChildrenList. Tiles that
    /// none of this chapter's levels use stay gray. Last of all it starts PlayUnlock unless the
    /// story screen is showing.
    /// </summary>
    private void RefreshMap(int chapterIndex, int difficultyIndex)
    {
        if (currentChapterIndex == chapterIndex && currentDifficultyIndex == difficultyIndex) return;
        currentChapterIndex = chapterIndex;
        currentDifficultyIndex = difficultyIndex;
        Transform mapParent = GetUIObject("map/maps").transform;
        int childCount = mapParent.childCount;
        for (int i = 0; i < childCount; ++i)
        {
            Transform child = mapParent.GetChild(i);
            GetUIObject(child, "animation").SetActive(false);
            GetUIObject(child, "FX_ui_ditukuai_02").SetActive(false);
            MeshRenderer renderer = GetUIObject(child, "map").GetComponent<MeshRenderer>();
            renderer.gameObject.SetActive(true);
            renderer.materials = GetMapColor(EnumMapColor.Gray);
        }

        foreach (GameObject levelItem in levelItemList)
        {
            levelItem.SetActive(false);
        }

        // If the chapter has no config, the map stays all gray and no items are shown, but
        // PlayUnlock still runs below.
        int chapterId = controller.GetChapterId(currentChapterIndex + 1, currentDifficultyIndex);
        ChapterConfig chapterConfig = DataCenter.Instance.GetConfigData<ChapterConfig>(chapterId);
        if (chapterConfig != null)
        {
            for (int i = 0; i < chapterConfig.ChildrenList.Count; ++i)
            {
                GameObject item = GetLevelItem(i);
                if (item != null)
                {
                    var levelId = chapterConfig.ChildrenList[i];
                    LevelConfig levelConfig = DataCenter.Instance.GetConfigData<LevelConfig>(levelId);
                    if (levelConfig != null)
                    {
                        UDebug.Log(item.name);
                        // Kept hidden until the lock state is known further down.
                        item.SetActive(false);
                        // The item is renamed to the level id. OnClickLevelButton, OnClickExLock
                        // and OnClickExFinishedTip parse this name, and the "levelList/{id}"
                        // lookups in the animation coroutines find the item by it. A non-numeric
                        // name would make int.Parse throw.
                        item.name = levelId.ToString();
                        Transform itemTranform = item.transform;
                        // Level config gives the item's position inside levelList in local units.
                        itemTranform.localPosition = new Vector3(levelConfig.pointX, levelConfig.pointY, 0f);

                        GameObject exObj = GetUIObject(itemTranform, "EX");
                        GameObject exFinshedObj = GetUIObject(itemTranform, "EXFinshed");
                        GameObject exFinshedObjbj = GetUIObject(itemTranform, "EXFinshed/bg01");
                        GameObject exlockObj = GetUIObject(itemTranform, "exlock");
                        GameObject exFinshtShine = GetUIObject(exFinshedObj.transform, "1 (1)/ShineLine");
                        bool isEx = controller.IsExLevel(levelId);

                        // EX levels hide the normal decorations and use their own EX panel.
                        SetNormalState(itemTranform,!isEx);
                        if (isEx)
                        {
                            EventTriggerListener.Get(exlockObj).onClick = OnClickExLock;
                            EventTriggerListener.Get(exFinshedObjbj).onClick = OnClickExFinishedTip;
                            // True means the EX reward has been claimed and the level waits for
                            // reset, so only the finished panel is shown.
                            var cha = controller.ExWaitResetDic[levelId];
                            if (cha)
                            {
                                UDebug.Log(111);
                                exlockObj.SetActive(false);
                                exObj.SetActive(false);
                                exFinshedObj.SetActive(true);
                                exFinshtShine.SetActive(false);
                               
                            }
                            else
                            {
                                UDebug.Log(222);
                                var isop = controller.IsOpenExLevel(levelId);
                                var luck = controller.UnlockExLevel(levelId);
                                // The lock icon shows when the EX level is open but not yet
                                // unlocked, and the EX panel shows only once it is unlocked.
                                exlockObj.SetActive(isop && !luck);
                              
                                exObj.SetActive(luck);
                                exFinshedObj.SetActive(false);
                                exFinshtShine.SetActive(false);                               
                            }
                        }
                        else
                        {
                            exObj.SetActive(false);
                            exlockObj.SetActive(false);
                            exFinshedObj.SetActive(false);
                            exFinshtShine.SetActive(false);
                        }
                         
                        Text levelName = GetUIObject(itemTranform, "levelName").GetComponent<Text>();
                        var nameTran = DataCenter.Instance.GetConfigData<TranslationConfig>(levelConfig.nameTrans); 
                        font_Name.SetText(levelName,nameTran.text);
                        Text levelSubname = GetUIObject(itemTranform, "levelSubname").GetComponent<Text>();
                        // The subtitle pairs the chapter number with the last digit of the level
                        // ID. For example, chapter 2 and level 10203 format (2, "3").
                        string id = levelId.ToString();
                        string sub = string.Format(font_NumToNum.text,
                            chapterConfig.chapterId,
                            id.Substring(id.Length-1, 1));
                        font_SubName.SetText(levelSubname,sub);
                        Text levelNameExP = GetUIObject(itemTranform, "EX/levelName").GetComponent<Text>();
                        font_EXName.SetText(levelNameExP,levelConfig.Name);

                        Text levelSubnameExP = GetUIObject(itemTranform, "EX/levelSubname").GetComponent<Text>();
                        font_EXSubName.SetText(levelSubnameExP,sub);
                        // A rate from 0 to 1. Normal levels fill the bar up to it, and the EX
                        // blood bar shows what is left (1 - rate).
                        float finshRate = controller.GetLevelFinishedRate(levelId);
                        Image rateBarImage = GetUIObject(itemTranform, "finshRate/rateBar").GetComponent<Image>();
                        rateBarImage.fillAmount = finshRate;

                        Image bloodImage = GetUIObject(itemTranform, "EX/textBg/blood/blood").GetComponent<Image>();
                        bloodImage.fillAmount = 1 - finshRate;

                        bool isFinshed = finshRate >= 1f;
                        GetUIObject(itemTranform, "finshedImage").SetActive(isFinshed && !isEx);
                        GetUIObject(itemTranform, "finshRate/finshedText").SetActive(isFinshed);
                        GetUIObject(itemTranform, "finshRate/finshRate").SetActive(!isFinshed);
                        if (!isFinshed)
                        {
                            Text rateText = GetUIObject(itemTranform, "finshRate/finshRate/rateText").GetComponent<Text>();
                            // Normal text floors the done part (0.337 gives 33). EX text shows the
                            // remainder rounded to two places (1 - 0.337 = 0.663 becomes 0.66,
                            // shown as 66).
                            font_EXPer.SetText(rateText,string.Format(font_PerNum.text,Mathf.Floor(finshRate * 100)));
                            Text rateText02 = GetUIObject(itemTranform, "EX/finshRate02/finshtxt/rateText").GetComponent<Text>();
                            font_Per.SetText(rateText02,string.Format(font_PerNum.text,((float)Math.Round(1- finshRate, 2))*100));
                        }

                        bool isUnlocked;

                        // An EX item is shown once it is open, even while locked, so its lock icon
                        // can be clicked. A normal item is shown only when unlocked. isUnlocked
                        // then picks the White or Red tile material.
                        if (isEx)
                        {
                            // Holds the finished state of the last EX level this loop processed.
                            isEXComplete = isFinshed;
                            var isop = controller.IsOpenExLevel(levelId);
                            var luck = controller.UnlockExLevel(levelId);
                            isUnlocked = isop && luck;
                            item.SetActive(isop);
                        }
                        else
                        {
                            isUnlocked = controller.IsLevelUnlocked(levelId);
                            item.SetActive(isUnlocked);
                        }
                        // mapResource names a child of map/maps. If none matches, that tile keeps
                        // the gray set above.
                        GameObject mapObj = GetUIObject(string.Format("map/maps/{0}/map",levelConfig.mapResource));
                        if (mapObj != null)
                        {
                            EnumMapColor enumMapColor = isUnlocked ? EnumMapColor.White : EnumMapColor.Red;
                            MeshRenderer renderer = mapObj.GetComponent<MeshRenderer>();
                            renderer.materials = GetMapColor(enumMapColor);
                        }

                        
                        GameObject activityObj = GetUIObject(itemTranform, "activity");

                        int activityType = controller.GetLevelActivityType(levelId);

                        if (isEx)
                        {
                            // The EX activity badge needs the level unlocked and not waiting for
                            // reset, on top of a positive activity type.
                            var show = controller.UnlockExLevel(levelId) && !controller.WaitResetEX(levelId);
                            activityObj.SetActive(!(activityType <= 0) && show);
                        }
                        else
                        {
                            activityObj.SetActive(activityType > 0);
                        }

                        if (activityType > 0)
                        {
                            Image image = GetUIObject(activityObj.transform, "image").GetComponent<Image>();
                            image.sprite = GetLevelActivitySprite(activityType);
                        }
                    }
                    else
                    {
                        item.SetActive(false);
                    }
                }
            }
        }

        // While the story screen is visible the unlock sequence is skipped.
        if (!StoryUI.Instance.IsVisible)
        {
            PlayUnlock();
        }

    }

    /// <summary>
    /// Returns the shared material array for a tint. The same array objects go to every renderer of
    /// that tint. Any undefined value falls back to Gray.
    /// </summary>
    private Material[] GetMapColor(EnumMapColor enumMapColor)
    {
        Material[] material = null;
        switch (enumMapColor)
        {
            case EnumMapColor.Gray:
                material = materialList[0];
                break;
            case EnumMapColor.White:
                material = materialList[1];
                break;
            case EnumMapColor.Yellow:
                material = materialList[2];
                break;
            case EnumMapColor.Red:
                material = materialList[3];
                break;
            default:
                material = materialList[0];
                break;
        }
        return material;
    }

    /// <summary>
    /// Returns pooled item 'index', creating it under levelList the first time and attaching the
    /// click handler. A reused item is switched on, gets full CanvasGroup opacity back and has its
    /// click handler assigned again. In both cases the progress particles that ShowProgress
    /// switches on are turned off.
    /// </summary>
    private GameObject GetLevelItem(int index)
    {
        GameObject levelItem = null;
        if (index >= levelItemList.Count)
        {
            levelItem = Summoner.AssetManager.LoadGameObjectPooledSync(kLevelItemPath);
            levelItemList.Add(levelItem);
            GameObject parent = GetUIObject("levelList");
            levelItem.transform.SetParent(parent.transform, false);
            EventTriggerListener.Get(levelItem).onClick = OnClickLevelButton;
        }
        else
        {
            levelItem = levelItemList[index];
            levelItem.SetActive(true);
            levelItem.GetComponent<CanvasGroup>().alpha = 1;
            EventTriggerListener.Get(levelItem).onClick = OnClickLevelButton;
        }
        GetUIObject(levelItem.transform, "finshRate/particle").SetActive(false);
        GetUIObject(levelItem.transform, "finshRate/rateBar/particle").SetActive(false);
        return levelItem;
    }

    /// <summary>
    /// Only activity types 5 and 6 have a sprite. Any other type returns null, and the callers
    /// still assign it when the type is positive.
    /// </summary>
    private Sprite GetChapterActivitySprite(int activityType)
    {
        Sprite sprite = null;
        switch (activityType)
        {
            case 5:
                sprite = Summoner.AssetManager.FetchSpriteSync("campaign", "campagin_active04");
                break;
            case 6:
                sprite = Summoner.AssetManager.FetchSpriteSync("campaign", "campagin_active03");
                break;
            default:
                break;
        }
        return sprite;
    }

    private Sprite GetDifficultyActivitySprite(int activityType)
    {
        Sprite sprite = null;
        switch (activityType)
        {
            case 5:
                sprite = Summoner.AssetManager.FetchSpriteSync("campaign", "campagin_active02");
                break;
            case 6:
                sprite = Summoner.AssetManager.FetchSpriteSync("campaign", "campagin_active01");
                break;
            default:
                break;
        }
        return sprite;
    }

    private Sprite GetLevelActivitySprite(int activityType)
    {
        Sprite sprite = null;
        switch (activityType)
        {
            case 5:
                sprite = Summoner.AssetManager.FetchSpriteSync("campaign", "campagin_active06");
                break;
            case 6:
                sprite = Summoner.AssetManager.FetchSpriteSync("campaign", "campagin_active05");
                break;
            default:
                break;
        }
        return sprite;
    }

    #region Play Unlock Animation

    /// <summary>
    /// Stops the stored coroutine even when it then returns without playing, so calling this while
    /// hidden also ends a running EX drain. It passes the 1-based chapter number, because
    /// CheckProgress hands it straight to GetChapterId.
    /// </summary>
    public void PlayUnlock()
    {
        if (coroutine != null)
        {
            CoroutineManager.Instance.StopCoroutine(coroutine);
        }
        if (!isLoaded || !isVisible)
        {
            Debug.Log("<color=#00ff44ff>因为未加载关卡ui不播放解锁动画</color>");
            return;
        }
        isPlaying = true;
        Debug.Log("<color=#00ff44ff>播放解锁动画</color>");
        coroutine = CheckProgress(currentChapterIndex + 1, currentDifficultyIndex);
        CoroutineManager.Instance.StartCoroutine(coroutine);
    }

    /// <summary>
    /// Waits until the four header tweens have completed. Then, for each level in order, it
    /// animates an unlock when CommonFunction's lock state differs from the controller's, and a
    /// progress change when UserManager's rate differs from the controller's. After that it looks
    /// for the first difficulty 0 chapter whose lock state differs, calls SyncLevelData for each
    /// level, and plays a chapter unlock if one was found.
    /// </summary>
    private IEnumerator CheckProgress(int chapterIndex, int difficultyIndex)
    {
        yield return new WaitUntil(() => { return titleAnimation.tween.IsComplete() && seasonAnimation.tween.IsComplete() && chapterAnimation.tween.IsComplete() && difficultyAnimation.tween.IsComplete(); });
        int chapterId = controller.GetChapterId(chapterIndex, difficultyIndex);
        ChapterConfig chapterConfig = DataCenter.Instance.GetConfigData<ChapterConfig>(chapterId);
        if (chapterConfig != null)
        {
            for (int i = 0; i < chapterConfig.ChildrenList.Count; ++i)
            {
                int levelId = chapterConfig.ChildrenList[i];
                bool isUnlocked1;
                bool isUnlocked2;
                bool isUnlocked01 = CommonFunction.IsLevelUnlocked(levelId);
                bool isUnlocked02 = controller.IsLevelUnlocked(levelId);
                var isEx = controller.IsExLevel(levelId);
                // For EX levels both lock states also require the EX level to be unlocked and not
                // waiting for reset, so a claimed EX level never animates an unlock.
                if (isEx)
                { 
                    var exAvailable = controller.UnlockExLevel(levelId) && !controller.ExWaitResetDic[levelId];
                    isUnlocked1 =exAvailable && isUnlocked01;
                    isUnlocked2 =exAvailable && isUnlocked02;
                }
                else
                {
                    isUnlocked1 = isUnlocked01;
                    isUnlocked2 = isUnlocked02;
                }

                if (isUnlocked1 != isUnlocked2)
                {
                    yield return ShowLevelUnlock(levelId);
                }

                float rate1 = UserManager.Instance.GetLevelRate(levelId);
                float rate2 = controller.GetLevelFinishedRate(levelId);
                Debug.Log("rate1:::" + rate1 + "rate2:::" + rate2);
                // The bar climbs from the controller's rate (rate2) toward UserManager's (rate1).
                // For example, 0.5 to 0.8 animates upward, while rate1 below rate2 skips the climb
                // and only the 100% check runs.
                if (rate1 != rate2)
                {
                    if (isEx)
                    {
                        yield return ShowEXProgress(levelId, rate1, rate2);
                    }
                    else
                    {
                        yield return ShowProgress(levelId, rate1, rate2);
                    }
                    
                }
            }

            // Only difficulty 0 chapter IDs are compared, and the first mismatch wins.
            int unlockChapterId = 0;
            for (int i = 0; i < controller.ChapterCount; ++i)
            {
                int id = controller.GetChapterId(i + 1, 0);
                bool isUnlocked1 = CommonFunction.IsChapterUnlocked(id);
                bool isUnlocked2 = controller.IsChapterUnlocked(id);
                if (isUnlocked1 != isUnlocked2)
                {
                    unlockChapterId = id;
                    break;
                }
            }
            // SyncLevelData is called for each level of this chapter once all of its level
            // animations have played.
            for (int i = 0; i < chapterConfig.ChildrenList.Count; ++i)
            {
                int levelId = chapterConfig.ChildrenList[i];
                controller.SyncLevelData(levelId);
            }
            if (unlockChapterId > 0)
            {
                yield return ShowChapterUnlock(unlockChapterId);
            }
        }
        // Not reached until ShowChapterUnlock has returned, so isPlaying stays set through the
        // whole chapter sequence.
        isPlaying = false;
        yield return null;
    }

    /// <summary>
    /// Hides the static tile, plays the tile's open animation together with the item's
    /// CampaginLevel01, and polls once per frame until neither is playing. Then it shows the tile
    /// again in the White material. The item is found by the levelList/{levelId} path, which
    /// depends on the name RefreshMap gives it.
    /// </summary>
    private IEnumerator ShowLevelUnlock(int levelId)
    {
        LevelConfig levelConfig = DataCenter.Instance.GetConfigData<LevelConfig>(levelId);
        MeshRenderer mapMeshRenderer = GetUIObject(string.Format("map/maps/{0}/map", levelConfig.mapResource))
            .GetComponent<MeshRenderer>();
        Animation mapAnimation = GetUIObject(string.Format("map/maps/{0}/animation", levelConfig.mapResource))
            .GetComponent<Animation>();
        mapMeshRenderer.gameObject.SetActive(false);
        mapAnimation.gameObject.SetActive(true);
        mapAnimation.Play("Map_OpenNew");
        Animation levelItemAnimation = GetUIObject(string.Format("levelList/{0}", levelId)).GetComponent<Animation>();
        levelItemAnimation.gameObject.SetActive(true); 
        levelItemAnimation.Play("CampaginLevel01");

        while ((mapAnimation != null && mapAnimation.IsPlaying("Map_OpenNew")) ||
               (levelItemAnimation != null && levelItemAnimation.IsPlaying("CampaginLevel01")))
        {
            yield return StaticCoroutine.waitForFrame;
        }
        mapAnimation.gameObject.SetActive(false);
        if (mapMeshRenderer != null)
        {
            mapMeshRenderer.gameObject.SetActive(true);
            mapMeshRenderer.materials = GetMapColor(EnumMapColor.White);
        }
    }

    /// <summary>
    /// Steps the bar by 0.01 from rate2 until it reaches rate1, floors the text at each step and
    /// turns the particle to 360 × rate, so a full bar means one full turn. Float addition can need
    /// one step more than the exact difference suggests. On reaching 1 or more it plays
    /// CampaginLevel02 and waits kPlayLevelFinshedWaitTime.
    /// </summary>
    private IEnumerator ShowProgress(int levelId, float rate1, float rate2)
    {
        GameObject levelItemObj = GetUIObject(string.Format("levelList/{0}", levelId));
        Image rateBarImage = GetUIObject(levelItemObj.transform, "finshRate/rateBar").GetComponent<Image>();
        Text rateText = GetUIObject(levelItemObj.transform, "finshRate/finshRate/rateText").GetComponent<Text>();
        Transform particleTransform = GetUIObject(levelItemObj.transform, "finshRate/rateBar/particle").transform;
        particleTransform.gameObject.SetActive(true);
        Vector3 eulerAngles = Vector3.zero;

        float currentRate = rate2;
        while (currentRate < rate1)
        {
            currentRate += 0.01f;
            rateBarImage.fillAmount = currentRate;
            font_Per.SetText(rateText,string.Format(font_PerNum.text,Mathf.Floor(currentRate * 100)));
            eulerAngles.z = 360 * currentRate;
            particleTransform.localEulerAngles = eulerAngles;
            yield return StaticCoroutine.WaitForSecond(kPlayRateIntervalTime);
        }
        particleTransform.gameObject.SetActive(false);
        if (rate1 >= 1)
        {
            Animation levelItemAnimation = levelItemObj.GetComponent<Animation>();
            levelItemAnimation.Play("CampaginLevel02");
            yield return StaticCoroutine.WaitForSecond(kPlayLevelFinshedWaitTime);
        }
    }

    /// <summary>
    /// EX version of ShowProgress. The blood bar and text show the remainder 1 - rate. After the
    /// loop the text is set from rate1 itself, because the 0.01 steps can stop off the exact value.
    /// On completion it swaps the percentage text for the done text, plays the finish animation,
    /// waits 1 s, shows the lock icon, marks the level as waiting for reset and requests the reward
    /// through the controller.
    /// </summary>
    private IEnumerator ShowEXProgress(int levelId, float rate1, float rate2)
    {
        GameObject levelItemObj = GetUIObject(string.Format("levelList/{0}", levelId));
        Image rateBarImage = GetUIObject(levelItemObj.transform, "EX/textBg/blood/blood").GetComponent<Image>();
        Text rateText = GetUIObject(levelItemObj.transform, "EX/finshRate02/finshtxt/rateText").GetComponent<Text>();

        float currentRate = rate2;
        while (currentRate < rate1)
        {
            currentRate += 0.01f;
            rateBarImage.fillAmount = 1 - currentRate;
            font_Per.SetText(rateText,string.Format(font_PerNum.text,(Math.Round(1 - currentRate, 2) * 100)));
            yield return StaticCoroutine.WaitForSecond(kPlayRateIntervalTime);
        }
        font_Per.SetText(rateText,string.Format(font_PerNum.text,(Math.Round(1 - rate1, 2) * 100)));
        if (rate1 >= 1)
        {
            GetUIObject(levelItemObj.transform, "EX/finshRate02/finshtxt/rateText").SetActive(false);
            GetUIObject(levelItemObj.transform, "EX/finshRate02/finshtxt/text").SetActive(true);
            Animation levelItemAnimation = levelItemObj.GetComponent<Animation>();
            levelItemAnimation.Play("CampaginLevel02");
            yield return StaticCoroutine.WaitForSecond(1f);

            GetUIObject(levelItemObj.transform, "EX").SetActive(false);
            GetUIObject(levelItemObj.transform, "exlock").SetActive(true);
            controller.ExWaitResetDic[levelId] = true;
            controller.SendExRewardReq(levelId);
        }
    }

    /// <summary>
    /// Full-screen chapter unlock that takes about 0.6 + 1 + 8 + 0.5 per level + 4.5 + 0.6 seconds,
    /// so 5 levels take about 17.2 s. The header tweens play backwards, the overlay appears, and
    /// the current map's tiles and items play their change animations. The overlay particles get
    /// the new chapter's materials. Then the new chapter's tiles turn Red one by one, and finally
    /// the header returns and the new chapter's toggle is selected.
    /// </summary>
    private IEnumerator ShowChapterUnlock(int chapterId)
    {
        titleAnimation.DOPlayBackwards();
        seasonAnimation.DOPlayBackwards();
        chapterAnimation.DOPlayBackwards();
        difficultyAnimation.DOPlayBackwards();

        yield return StaticCoroutine.WaitForSecond(kPlayWaitTime);

        Animation chapterUnlockAni = GetUIObject("chapterUnlockAnimation").GetComponent<Animation>();
        chapterUnlockAni.gameObject.SetActive(true);

        yield return StaticCoroutine.WaitForSecond(1f);

        // These tiles and items belong to the map still on screen, not to the chapter being
        // unlocked.
        int currentChapterId = controller.GetChapterId(currentChapterIndex + 1, currentDifficultyIndex);
        ChapterConfig chapterConfig = DataCenter.Instance.GetConfigData<ChapterConfig>(currentChapterId);
        foreach (int levelId in chapterConfig.ChildrenList)
        {
            LevelConfig levelConfig = DataCenter.Instance.GetConfigData<LevelConfig>(levelId);
            Transform mapTrans = GetUIObject(string.Format("map/maps/{0}", levelConfig.mapResource)).transform;
            GetUIObject(mapTrans, "map").SetActive(false);
            Animation animation = GetUIObject(mapTrans, "animation").GetComponent<Animation>();
            animation.gameObject.SetActive(true);
            animation.Play("Map_ChangeColou");
        }

        foreach (GameObject levelItem in levelItemList)
        {
            Animation animation = levelItem.GetComponent<Animation>();
            animation.Play("CampaginLevel03");
        }

        chapterConfig = DataCenter.Instance.GetConfigData<ChapterConfig>(chapterId);
        int chapterIndex = chapterConfig.chapterId - 1;
        int difficultyIndex = chapterConfig.chapterId - 1;
        // Material names are built from the unlocked chapter's number, so chapter 4 loads
        // chapterUnlock_1_4, _2_4 and _3_4.
        Material material = Summoner.AssetManager.LoadMaterialSync(string.Format("chapterUnlock_1_{0}", chapterConfig.chapterId));
        ParticleSystemRenderer particle = GetUIObject("chapterUnlockAnimation/FX_shuaping_01/1").GetComponent<ParticleSystemRenderer>();
        particle.material = material;
        material = Summoner.AssetManager.LoadMaterialSync(string.Format("chapterUnlock_2_{0}", chapterConfig.chapterId));
        particle = GetUIObject("chapterUnlockAnimation/FX_shuaping_01/2").GetComponent<ParticleSystemRenderer>();
        particle.material = material;
        particle = GetUIObject("chapterUnlockAnimation/FX_shuaping_01/2_copy").GetComponent<ParticleSystemRenderer>();
        particle.material = material;
        material = Summoner.AssetManager.LoadMaterialSync(string.Format("chapterUnlock_3_{0}", chapterConfig.chapterId));
        particle = GetUIObject("chapterUnlockAnimation/zi").GetComponent<ParticleSystemRenderer>();
        particle.material = material;


        yield return StaticCoroutine.WaitForSecond(8f);
        for (int i = 0; i < chapterConfig.ChildrenList.Count; ++i)
        {
            int levelId = chapterConfig.ChildrenList[i];
            LevelConfig levelConfig = DataCenter.Instance.GetConfigData<LevelConfig>(levelId);
            if (levelConfig != null)
            {
                Transform mapTrans = GetUIObject(string.Format("map/maps/{0}", levelConfig.mapResource))
                    .transform;
                // Each tile in the new chapter's list is set to the Red material, with a 0.5 s
                // wait after each one.
                mapTrans.GetComponent<Animation>().Play("FX_ui_ditukuai_02");
                GetUIObject(mapTrans, "animation").SetActive(false);
                MeshRenderer renderer = GetUIObject(mapTrans, "map").GetComponent<MeshRenderer>();
                renderer.gameObject.SetActive(true);
                renderer.materials = GetMapColor(EnumMapColor.Red);
                yield return StaticCoroutine.WaitForSecond(0.5f);
            }
        }

        yield return StaticCoroutine.WaitForSecond(4.5f);
        SetChapterUnlock(currentDifficultyIndex);
        titleAnimation.DORestart(false);
        seasonAnimation.DORestart(false);
        chapterAnimation.DORestart(false);
        difficultyAnimation.DORestart(false);
        chapterUnlockAni.gameObject.SetActive(false);
        yield return StaticCoroutine.WaitForSecond(kPlayWaitTime);
        // isPlaying is cleared before selecting the toggle. While it is still set,
        // OnValueChangeChapterToggle reselects currentChapterIndex instead of opening the chosen
        // chapter.
        isPlaying = false;
        chapterToggleGroupExtend.SelectedToggle(chapterIndex);
    }
    #endregion

    /// <summary>
    /// Ignored during animations. It copies the shown selection into the select fields so the next
    /// OnVisible reopens this map. The pressed object's name is the level ID set in RefreshMap,
    /// which is passed to the level info screen and sent as an analytics key with the level's
    /// UserManager rate.
    /// </summary>
    private void OnClickLevelButton(PointerEventData eventData)
    {
        if (isPlaying)
        {
            return;
        }
        selectChapterIndex = currentChapterIndex;
        selectDifficultyIndex = currentDifficultyIndex;
        var chapterId = controller.GetChapterId(currentChapterIndex + 1, currentDifficultyIndex);
        var levelId = int.Parse(eventData.pointerPress.name);
        UIBase<ChapterLevelInfoUI>.Instance.OpenUI(chapterId, levelId);
        UIManager.Instance.Forward(UIBase<ChapterLevelInfoUI>.Instance);
        Dictionary<string, object> para = new Dictionary<string, object>();
        para.Add(levelId.ToString(),UserManager.Instance.GetLevelRate(levelId));
        AnalyseManager.OnEvent("MainPVE",para);
    }


    /// <summary>
    /// Ignored during animations. The back target depends on isFormTask, and the flag is reset so a
    /// later close from the camp path goes to CampUI.
    /// </summary>
    private void OnClickCloseButton(PointerEventData eventData)
    {
        if (isPlaying)
        {
            return;
        }
        if (isFormTask)
        {
            isFormTask = false;
            UIManager.Instance.Backward(true, UIBase<TaskUI>.Instance);
        }
        else
        {
            UIManager.Instance.Backward(true, UIBase<CampUI>.Instance);
        }
        
        Game.Event.EventCenter.Instance.SendEvent(Game.Event.EnumEventType.GuideMoveNext);
    }
    private bool isEXComplete = false;

    /// <summary>
    /// 点击EX飘字
    /// </summary>
    /// <param name="eventData"></param>
    private void OnClickExFinishedTip(PointerEventData eventData)
    {
        Debug.Log("OnClickEXOFinshbj222");
        if (isPlaying)
        {
            return;
        }
        // The pressed bg01 sits under EXFinshed under the level item, so the item's numeric name
        // is two parents up.
        uint id = uint.Parse(eventData.pointerPress.transform.parent.parent.name);
        // The tip text comes from miscellaneous entry 43. Its itemId is added to one fixed base to
        // get the format entry, and its first condition value to another base to get the item
        // name. With itemId 1 the format takes only the name; otherwise it also takes the second
        // condition value.
        MiscellaneousConfig miscConfig = DataCenter.Instance.GetConfigData<MiscellaneousConfig>(43);
        string format = DataCenter.Instance.GetConfigData<TranslationConfig>(16000 + miscConfig.itemId).text;
        string itemName = DataCenter.Instance.GetConfigData<TranslationConfig>(16004 + miscConfig.Condition2List[0]).text;
        if (miscConfig.itemId == 1)
        {
            UIBase<ShowTipsUI>.Instance.ShowTips(string.Format(format, itemName));
        }
        else
        {
            UIBase<ShowTipsUI>.Instance.ShowTips(string.Format(format, itemName, miscConfig.Condition2List[1]));
        }
    }

    /// <summary>
    /// 点击EX图标
    /// </summary>
    /// <param name="eventData"></param>
    private void OnClickExLock(PointerEventData eventData)
    {
        if (isPlaying)
        {
            return;
        }

        int levelId = int.Parse(eventData.pointerPress.transform.parent.name);

        var isfinsh = controller.WaitResetEX(levelId);
        if (isfinsh)
        {
            MiscellaneousConfig miscConfig = DataCenter.Instance.GetConfigData<MiscellaneousConfig>(43);
            string format = DataCenter.Instance.GetConfigData<TranslationConfig>(16000 + miscConfig.itemId).text;
            string itemName = DataCenter.Instance.GetConfigData<TranslationConfig>(16004 + miscConfig.Condition2List[0]).text;
            if (miscConfig.itemId == 1)
            {
                UIBase<ShowTipsUI>.Instance.ShowTips(string.Format(format, itemName));
            }
            else
            {
                UIBase<ShowTipsUI>.Instance.ShowTips(string.Format(format, itemName, miscConfig.Condition2List[1]));
            }

            return;
        }
        LevelConfig lv = DataCenter.Instance.GetConfigData<LevelConfig>(levelId);
        int lockmainLvl = 0;
        int lockmainlvs = 0;
        // If several conditions are LevelComplete, the last one wins. With none, both values stay
        // 0.
        for (int i = 0; i < lv.UnLockCondition.Count; i++)
        {
            if (lv.UnLockCondition[i].ConditionType() == EnumLockAndShowType.LevelComplete)
            {
                lockmainLvl = lv.UnLockCondition[i].key;
                lockmainlvs = lv.UnLockCondition[i].value;
            }
        }

        TranslationConfig tran1 = DataCenter.Instance.GetConfigData<TranslationConfig>(80000);
        // The condition key is split into two numbers: key / 100 % 100 and key % 100. For example,
        // 10305 gives 3 and 5, which fill the NumToNum format, and the condition value fills the
        // second slot.
        string content = string.Format(tran1.text, string.Format(font_NumToNum.text, lockmainLvl/100%100,lockmainLvl%100),lockmainlvs);
        UIBase<ShowTipsUI>.Instance.ShowTips(content);
    }

    /// <summary>
    /// Puts every EX level of the chapter stored in CurrentSelectChapterId back to its playable
    /// look: EX panel on, lock off, and the percentage text showing the remainder from
    /// UserManager's rate. It also hides the EX badge on every chapter entry. Items are found by
    /// their level ID names, and ExWaitResetDic is not changed here.
    /// </summary>
    public void ResetExlevelInfo()
    {
        int chapterId = UserManager.Instance.CurrentSelectChapterId;
        ChapterConfig chapterConfig = DataCenter.Instance.GetConfigData<ChapterConfig>(chapterId);
        for (int i = 0; i < chapterConfig.ChildrenList.Count; ++i)
        {
            int levelId = chapterConfig.ChildrenList[i];
            var isEx = controller.IsExLevel(levelId);
            if (isEx)
            {
                GameObject item = GetUIObject("levelList/"+levelId + "/EX");
                GameObject itemlock = GetUIObject("levelList/" + levelId + "/exlock");
                GameObject exFinshedObjtxt = GetUIObject("levelList/" + levelId + "/EX/finshRate02/finshtxt/rateText");
                GameObject exFinshedObjtxt2 = GetUIObject("levelList/" + levelId + "/EX/finshRate02/finshtxt/text");
                item.SetActive(true);
                itemlock.SetActive(false);
                exFinshedObjtxt.SetActive(true);
                exFinshedObjtxt2.SetActive(false);
                font_EXPer.SetText(exFinshedObjtxt.GetComponent<Text>(),string.Format(font_PerNum.text,((1- UserManager.Instance.GetLevelRate(levelId))*100)));
            }
            
        }

        GameObject groupContent = GetUIObject("chapterList/toggleGroup/scrollRect/content");
        int chapterCount = controller.ChapterCount;
        for (int i = 0; i < chapterCount; ++i)
        { 
            Transform item = groupContent.transform.GetChild(i);
            GameObject exObj = GetUIObject(item, "Button_group/ex");
            exObj.SetActive(false);
        }
    }

    /// <summary>
    /// Switches the normal-level decorations as a group. RefreshMap passes false for EX levels so
    /// that only the EX panel shows.
    /// </summary>
    private void SetNormalState(Transform itemTranform,bool isShow)
    {
        GetUIObject(itemTranform, "textBg").SetActive((isShow));
        GetUIObject(itemTranform, "itemBg").SetActive((isShow));
        GetUIObject(itemTranform, "finshRate").SetActive((isShow));
        GetUIObject(itemTranform, "levelName").SetActive((isShow));
        GetUIObject(itemTranform, "levelSubname").SetActive((isShow));
    }

    /// <summary>
    /// Empties the pooled item list, so GetLevelItem loads fresh items from the pool after the next
    /// init.
    /// </summary>
    protected override void OnInit()
    {
        base.OnInit();
        levelItemList.Clear();
    }
}
