/*
 * Drives the task panel: up to five left tabs pick a task category, and a recycling scroll list
 * shows that category's tasks with buttons and reward icons that depend on each task's status.
 * OnLoad builds the tabs and wires the scroll list callbacks. OnVisible selects tab 3 on a fresh
 * entry, hides all rows and asks the controller for the task list. UpdatePanel, also reached
 * through BtnChange, takes the filtered list from the controller and re-inits the scroll list. On
 * first init a coroutine fills the first rows and plays their entry animations while a mask blocks
 * input; canClick separately blocks tab switching and closing while a tab animation plays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using JetBrains.Annotations;
using NetProto;
using NetProto.Proto;
using Game.Event;
using Game.Config;
using Game.UI;
using Summoner;
using Manager;
using Game.SDK.Analyse;

public class TaskUI : UIBase<TaskUI>
{
    
    /// <summary>
    /// c must be a TaskController: otherwise the as-cast leaves controller null and every later
    /// controller call throws.
    /// </summary>
    public override void SetController(Controller c)
    {
        this.controller = (c as TaskController);
    }

    public override string ComponentName
    {
        get
        {
            return "TaskUI";
        }
    }

    protected override string ComponentPath
    {
        get
        {
            return "Task";
        }
    }

    public override EnumUIType ComponentType
    {
        get
        {
            return EnumUIType.Camp;
        }
    }

    /// <summary>
    /// True from the end of OnLoad until OnUnLoad.
    /// </summary>
    public bool IsLoad
    {
        get
        {
            return this.isLoad;
        }
    }

    protected override void OnLoad()
    {
        UDebug.Log("TaskUI:OnLoad");
        // leftGroupParent must be found before AddLeft, which looks up the tabs under it.
        leftGroupParent = GetUIObject("Label_group");
        warpContent = GetUIObject("ScrollView").GetComponent<UIWarpContent>();
        itemParent = GetUIObject("ScrollView/ScrollRect/ItemParent");
        mMask = GetUIObject("Mask");
        this.AddLeft();
        isLoad = true;


        EventTriggerListener.Get(GetUIObject("Title_noclose/But_back")).onClick = new EventTriggerListener.VoidDelegate(this.OnClickClose);
        warpContent.goItemPrefab = "task_tiao_group";
        warpContent.onFirstInitializeItem = new UIWarpContent.OnFirstInitializeItem(this.OnFirstInitItem);
        warpContent.onInitializeItemInfo = new UIWarpContent.OnInitializeItemInfo(this.RefreshCardInfo);
        // maxNum caps how many rows the entry coroutine fills and animates; for example, viewCount
        // 5 and maxPerLine 1 give rows 0 to 4.
        maxNum = warpContent.viewCount * warpContent.maxPerLine;
    }

    protected override void OnVisible()
    {
        AnalyseManager.OnEvent("DailyMission");
        base.OnVisible();

        canClick = true;
        bClick = true;
        // Only a fresh entry plays the row entry animation; returning to the panel shows the rows
        // at once.
        bPlayShipAni = !IsReturn;
        CameraController.Instance.IsAllowMove = false;

        if (!IsReturn)//初次进入播放动画
        {
            // curLeftBtnIndex is 1-based and 0 means no tab has been chosen yet, so a back
            // animation only plays when a previous tab exists.
            if (curLeftBtnIndex != 0)
            {
                Util.PlayStartOrBackAnimation(leftBtnObjList[curLeftBtnIndex - 1].ani, "Label_item", true);
            }

            curLeftBtnIndex = 3;

            Util.PlayStartOrBackAnimation(leftBtnObjList[curLeftBtnIndex - 1].ani, "Label_item", false);
        }

        // Zeroing every row's alpha keeps stale rows invisible until they are refreshed for the
        // new list.
        HideItems();
        controller.SendTaskInfoListReq();
    }

    protected override void OnDisVisible()
    {
        base.OnDisVisible();
    }

    protected override void OnUnLoad()
    {
        base.OnUnLoad();
        // AddLeft rebuilds the list on the next load.
        leftBtnObjList.Clear();
        isLoad = false;
    }
    /// <summary>
    /// 初始化左侧五个Button
    /// </summary>
    private void AddLeft()
    {
        // Tab i is stored at index i-1. If tab 5 is skipped the list holds four entries, and
        // RefreshRewardTaskSignNum, which loops over the list count, never reaches its tab-5
        // branch.
        this.leftBtnObjList = new List<TaskUI.LeftBtnObj>();
        for (int i = 1; i <= 5; i++)
        {
            GameObject tab = this.GetUIObject(this.leftGroupParent.transform, "Label_item" + i);
            // Tab 5 is shown only when GetActivityInfo(6) returns an entry; otherwise it is hidden
            // and gets no entry or click listener.
            if (i == 5)
            {
                //活动获取的任务
                var ai = ActivityFramUIController.GetActivityInfo(6);
                if (ai == null)//没有此活动禁用任务面板内活动界面
                {
                    tab.SetActive(false);
                    continue;
                }
                else
                {
                    tab.SetActive(true);
                }
            }
            GameObject numGroup = this.GetUIObject(tab.transform, "Button_group/num_group");
            Text countText = this.GetUIObject(tab.transform, "Button_group/Text_biaoji").GetComponent<Text>();
            Animation anim = tab.GetComponent<Animation>();

            LeftBtnObj leftBtnObj = new LeftBtnObj(tab, anim, numGroup, countText);
            leftBtnObj.animCallUI = tab.GetComponent<AnimationCallUI>();

            this.leftBtnObjList.Add(leftBtnObj);

            // The listener sits on Button_group, so OnClickLeftBtn reads the tab number from the
            // parent's name.
            EventTriggerListener.Get(this.GetUIObject(tab.transform, "Button_group")).onClick = new EventTriggerListener.VoidDelegate(this.OnClickLeftBtn);
        }
    }

    /// <summary>
    /// Registered by BtnChange on the new tab's animation; it reopens tab switching and closing.
    /// </summary>
    private void PlayAnimationFinish(GameObject obj)
    {
        canClick = true;
    }

    /// <summary>
    /// Reached either when the last entry-animated row finishes or directly from the coroutine when
    /// no animation plays; it lifts the input mask.
    /// </summary>
    private void ItemPlayAnimationFinish(GameObject obj)
    {
        bClick = true;
        mMask.SetActive(false);
    }

    private void OnClickLeftBtn(PointerEventData data)
    {
        string btnName = data.pointerPress.transform.parent.name;
        // "Label_item" is 10 characters long, so "Label_item4".Substring(10) gives "4" and tab 4.
        int tabIndex = int.Parse(btnName.Substring(10));
        this.BtnChange(tabIndex);
    }
    /// <summary>
    /// 改变左侧按钮显示
    /// </summary>
    /// <param name="index"></param>
    public void BtnChange(int index)
    {
        // Reselecting the current tab and clicking while a tab animation runs are both ignored;
        // canClick stays false until PlayAnimationFinish.
        if (curLeftBtnIndex == index)
        {
            return;
        }

        if (canClick == false)
        {
            return;
        }

        canClick = false;

        // The old tab's back animation must play before curLeftBtnIndex is overwritten. This needs
        // curLeftBtnIndex ≥ 1, which the fresh entry in OnVisible ensures.
        Util.PlayStartOrBackAnimation(leftBtnObjList[curLeftBtnIndex - 1].ani, "Label_item", true);
        curLeftBtnIndex = index;

        OldVersionVoiceInfo info = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Switch", "Ingame_Ship");
        EventCenter.Instance.SendEvent(EnumEventType.OldVersionVoice, info);

        // The completion callback is set before the animation starts, so its end re-enables
        // clicks.
        leftBtnObjList[curLeftBtnIndex - 1].animCallUI.onItemPlayAnimationComplete = new AnimationCallUI.OnItemPlayAnimationComplete(PlayAnimationFinish);
        Util.PlayStartOrBackAnimation(leftBtnObjList[curLeftBtnIndex - 1].ani, "Label_item", false);

        UpdatePanel();
    }

    private void HideItems()
    {
        foreach (CanvasGroup canvas in itemParent.transform.GetComponentsInChildren<CanvasGroup>())
        {
            canvas.alpha = 0f;
        }
    }
    /// <summary>
    /// 更新面板
    /// </summary>
    public void UpdatePanel()
    {
        HideItems();
        // Tab 5 requests list key 6; tabs 1 to 4 pass their own number.
        if (curLeftBtnIndex == 5)//活动任务
        {
            showTaskDataList = controller.GetShowListData(6);
        }
        else
        {
            showTaskDataList = controller.GetShowListData(curLeftBtnIndex);
        }

        Debug.Log("showTaskDataList:::" + showTaskDataList.Count);
        // The old rows are recycled before Init is given the new count.
        warpContent.Recycle();

        Debug.Log("curLeftBtnIndex:::" + curLeftBtnIndex);
        GameObject noItemImage = GetUIObject("No_item");
        Text noItemText = GetUIObject("No_item/Text").GetComponent<Text>();
        // With no tasks, the placeholder text is built by formatting config 50181 with the
        // tab-specific text from GetNoItemText, and the picture for the current tab is shown.
        if (showTaskDataList.Count <= 0)
        {
            noItemImage.SetActive(true);
            if (noItemText != null)
            {
                TranslationConfig tc = DataCenter.Instance.GetConfigData<TranslationConfig>(11019034);
                tc.SetText(noItemText, string.Format(DataCenter.Instance.GetConfigData<TranslationConfig>(50181).text, DataCenter.Instance.GetConfigData<TranslationConfig>(GetNoItemText()).text));
            }
            else
            {
                noItemText.text = string.Format(DataCenter.Instance.GetConfigData<TranslationConfig>(50181).text, DataCenter.Instance.GetConfigData<TranslationConfig>(GetNoItemText()).text);
            }

            CheckShowNoItemImage();
        }
        else
        {
            noItemImage.SetActive(false);
        }

        warpContent.Init(showTaskDataList.Count);
    }
    //检测并显示图象
    private void CheckShowNoItemImage()
    {
        // Only Img_i matching the current tab stays active; on tab 2, Img_2 is on and Img_1,
        // Img_3, Img_4 and Img_5 are off.
        for (int i = 1; i < 6; i++)
        {
            GameObject imgObj = GetUIObject("No_item/Img_" + i);
            imgObj.SetActive(i == curLeftBtnIndex);
        }
    }

    /// <summary>
    /// Maps the current tab to a translation id; any unexpected tab falls back to tab 3's id.
    /// </summary>
    private int GetNoItemText()
    {
        if (curLeftBtnIndex == 3)
        {
            return 50182;
        }
        if (curLeftBtnIndex == 4)
        {
            return 50183;
        }
        if (curLeftBtnIndex == 1)
        {
            return 50184;
        }
        if (curLeftBtnIndex == 2)
        {
            return 50185;
        }
        if (curLeftBtnIndex == 5)
        {
            return 50186;
        }

        return 50182;
    }

    void OnFirstInitItem()
    {
        mMask.SetActive(true);
        // This is the last row that gets the entry animation; for example, 8 tasks and maxNum 5
        // give row 4, whose completion lifts the mask.
        int index = Mathf.Min(showTaskDataList.Count - 1, maxNum - 1);
        if (showTaskDataList.Count >= 1)
        {
            bClick = false;
            AnimationCallUI animCallUI = GetUIObject(itemParent.transform, index + "/task_tiao").GetComponent<AnimationCallUI>();
            animCallUI.onItemPlayAnimationComplete = new AnimationCallUI.OnItemPlayAnimationComplete(ItemPlayAnimationFinish);
        }
        else
        {
            // With no tasks nothing will animate, so the mask is removed immediately.
            bClick = true;
            mMask.SetActive(false);
        }

        CoroutineManager.Instance.StartCoroutine(ShowItemInfoPlayAnim());
    }

    /// <summary>
    /// Builds the status text for a not-yet-open task from server time.
    /// </summary>
    private string GetTimeText(TaskConfig tc)
    {
        if (tc.TaskTime == null)//表示没有开启时间
        {
            return DataCenter.Instance.GetConfigData<TranslationConfig>(74444).text;
        }

        long curTimeStamp = TimeManager.Instance.GetCurServerTimeStamp();
        long startTime = TimeManager.Instance.GetTimeStamp(tc.TaskTime.start);
        long endTime = TimeManager.Instance.GetTimeStamp(tc.TaskTime.end);

        if (curTimeStamp < startTime)
        {
            // Before the start, the remaining seconds are turned into whole hours. For example,
            // 7200 s gives "2" plus text 74445, while 90000 s gives 25 h, which shows as "1" plus
            // text 74446 (whole days, truncated).
            long surTime = startTime - curTimeStamp;
            int surHour = Mathf.FloorToInt(surTime / 3600);
            if (surHour < 24)
            {
                return surHour + DataCenter.Instance.GetConfigData<TranslationConfig>(74445).text;
            }
            else
            {
                return surHour / 24 + DataCenter.Instance.GetConfigData<TranslationConfig>(74446).text;
            }
        }
        else if (curTimeStamp >= startTime && curTimeStamp <= endTime)
        {
            return DataCenter.Instance.GetConfigData<TranslationConfig>(74447).text;
        }
        else
        {
            return DataCenter.Instance.GetConfigData<TranslationConfig>(74448).text;
        }
    }

    void RefreshCardInfo(GameObject obj, int dataIndex, int realIndex, bool play_animation = false)
    {
        // The scroll list may ask for more rows than there are tasks, and those extra rows are
        // skipped.
        if (dataIndex >= showTaskDataList.Count)
        {
            return;
        }

        // Calls from the scroll list force the row visible; the coroutine passes true and sets
        // visibility itself.
        if (play_animation != true)
        {
            CanvasGroup canvas = GetUIObject(obj.transform, "task_tiao").GetComponent<CanvasGroup>();
            if (canvas != null)
            {
                canvas.alpha = 1;
            }
        }
        task_info taskInfo = showTaskDataList[dataIndex];
        TaskConfig tc = DataCenter.Instance.GetConfigData<TaskConfig>((int)taskInfo.taskId);
        Text taskName = GetUIObject(obj.transform, "task_tiao/Text_1").GetComponent<Text>();
        if (taskName != null)
        {
            TranslationConfig taskNameTc = DataCenter.Instance.GetConfigData<TranslationConfig>(11019035);
            taskNameTc.SetText(taskName, tc.name);
        }
        else
        {
            taskName.text = tc.name;
        }

        Text taskDesc = GetUIObject(obj.transform, "task_tiao/Text_2").GetComponent<Text>();
        if (taskDesc != null)
        {
            TranslationConfig taskDescTc = DataCenter.Instance.GetConfigData<TranslationConfig>(11019036);
            taskDescTc.SetText(taskDesc, tc.desc);
        }
        else
        {
            taskDesc.text = tc.desc;
        }

        GameObject buttonObj1 = GetUIObject(obj.transform, "task_tiao/button_group1");
        GameObject buttonObj2 = GetUIObject(obj.transform, "task_tiao/button_group2");
        GameObject buttonObj3 = GetUIObject(obj.transform, "task_tiao/button_group3");
        GameObject mask = GetUIObject(obj.transform, "task_tiao/black");

        GameObject buttonAward = GetUIObject(obj.transform, "task_tiao/button_group1/button_linqu");
        GameObject buttonGoTo = GetUIObject(obj.transform, "task_tiao/button_group2/button_qianwang");

        // Plain assignment replaces any earlier handler, so refreshing a reused row doesn't stack
        // click handlers.
        EventTriggerListener.Get(buttonAward).onClick = OnClickButtonAward;
        EventTriggerListener.Get(buttonGoTo).onClick = OnClickButtonGoto;

        // Status picks what is shown. New shows group 3 with timing text, unfinished shows group 2
        // with progress, award shows group 1, and finished shows only the black mask.
        if (taskInfo.status == (int)TaskStateType.NewTaskStateType)
        {
            buttonObj1.SetActive(false);
            mask.SetActive(false);
            buttonObj2.SetActive(false);
            buttonObj3.SetActive(true);
            Text textTime = GetUIObject(buttonObj3.transform, "button_kaifang/Text").GetComponent<Text>();
            if (textTime != null)
            {
                TranslationConfig timeTc = DataCenter.Instance.GetConfigData<TranslationConfig>(11019037);
                timeTc.SetText(textTime, GetTimeText(tc));
            }
            else
            {
                textTime.text = GetTimeText(tc);
            }

            // When the text holds the day suffix or the after-end text, the progress bar and its
            // text are hidden.
            if (textTime.text.Contains(DataCenter.Instance.GetConfigData<TranslationConfig>(74446).text) || textTime.text.Contains(DataCenter.Instance.GetConfigData<TranslationConfig>(74448).text))
            {
                GetUIObject(buttonObj3.transform, "jindu").gameObject.SetActive(false);
                GetUIObject(buttonObj3.transform, "Text").gameObject.SetActive(false);
            }
        }
        else if (taskInfo.status == (int)TaskStateType.UnFinishStateType)
        {
            buttonObj1.SetActive(false);
            mask.SetActive(false);
            buttonObj2.SetActive(true);
            buttonObj3.SetActive(false);
            Text taskProgressText = GetUIObject(buttonObj2.transform, "Text").GetComponent<Text>();
            // Keeps the label's existing prefix up to and including the first ':' and appends
            // progress, giving "X:3/10". Without a colon, IndexOf gives -1, so the prefix is
            // empty.
            string sbceverNumber = taskProgressText.text.Substring(0, taskProgressText.text.IndexOf(":") + 1);
            if (taskProgressText != null)
            {
                TranslationConfig taskProgressTc = DataCenter.Instance.GetConfigData<TranslationConfig>(11019038);
                taskProgressTc.SetText(taskProgressText, sbceverNumber + taskInfo.taskParams[0] + "/" + tc.conditionParam1);
            }
            else
            {
                taskProgressText.text = sbceverNumber + taskInfo.taskParams[0] + "/" + tc.conditionParam1;
            }
            // A jumpId of -1 means there is no destination, so the go-to button is hidden.
            buttonGoTo.SetActive(!(tc.jumpId == -1));//是否有跳转按钮

        }
        else if (taskInfo.status == (int)TaskStateType.AwardTaskStateType)
        {
            buttonObj2.SetActive(false);
            mask.SetActive(false);
            buttonObj1.SetActive(true);
            buttonObj3.SetActive(false);
        }
        else if (taskInfo.status == (int)TaskStateType.FinishTaskStateType)
        {
            buttonObj1.SetActive(false);
            buttonObj2.SetActive(false);
            mask.SetActive(true);
            buttonObj3.SetActive(false);
        }

        //奖励
        Transform rewardTrs = GetUIObject(obj.transform, "task_tiao/Rewards").transform;

        // Destroy takes effect at the end of the frame, so GetChild(i) stays valid while every old
        // reward icon is removed.
        int count = rewardTrs.childCount;
        for (int i = 0; i < count; i++)
        {
            GameObject.Destroy(rewardTrs.GetChild(i).gameObject);
        }

        // AwardNumList is read with the same index, so it must be at least as long as AwardIdList.
        for (int i = 0; i < tc.AwardIdList.Count; i++)
        {
            GameObject awardObj = this.controller.CreateTaskAwardItem(rewardTrs);
            Image image = base.GetUIObject(awardObj.transform, "icon_ziyuan").GetComponent<Image>();
            Image image2 = base.GetUIObject(awardObj.transform, "icon_bag").GetComponent<Image>();
            Image sp = base.GetUIObject(awardObj.transform, "icon_bag/Image").GetComponent<Image>();
            bool isShip = false;
            ItemConfig itemConfigData = DataCenter.Instance.GetConfigData<ItemConfig>(tc.AwardIdList[i]);
            Sprite itemSmallIcon = CommonFunction.GetItemSmallIcon(tc.AwardIdList[i], out isShip);
            if (itemConfigData != null)
            {
                // Usable items show the bag frame with the material icon on its child; other items
                // show the plain icon.
                if (itemConfigData.UseType.Count > 0 && itemConfigData.UseType.Contains(EnumItemUseType.Use))
                {
                    image2.gameObject.SetActive(true);
                    image.gameObject.SetActive(false);
                    image2.sprite = itemSmallIcon;

                    sp.sprite = AssetManager.FetchSpriteSync("material", itemConfigData.icon);
                }
                else
                {
                    image2.gameObject.SetActive(false);
                    image.gameObject.SetActive(true);
                    image.sprite = itemSmallIcon;
                }
            }

            Text textComponent = base.GetUIObject(awardObj.transform, "Text_number").GetComponent<Text>();
            if (textComponent != null)
            {
                TranslationConfig tc2 = DataCenter.Instance.GetConfigData<TranslationConfig>(11019039);
                tc2.SetText(textComponent, tc.AwardNumList[i].ToString());
            }
            else
            {
                textComponent.text = tc.AwardNumList[i].ToString();
            }

            PointerEventTrigger pointer = PointerEventTrigger.Get(image.gameObject);
            pointer.onDown = this.OnShowItemTip;
            pointer.onUp = this.OnCloseItemTip;
            // The icon's name carries the award id, which OnShowItemTip parses back with
            // uint.Parse.
            image.name = tc.AwardIdList[i].ToString();
            image.raycastTarget = true;
            image.transform.localScale = Vector3.one;

            // Warship rewards swap in the ship figure's small icon at native size, scaled to 0.75.
            if (itemConfigData != null && itemConfigData.itemType == "Warship")
            {
                string iconMin = DataCenter.Instance.GetConfigData<ShipFigureConfig>(tc.AwardIdList[i]).iconMin;
                image.sprite = AssetManager.LoadSpriteSync(iconMin);
                image.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
                image.SetNativeSize();
            }
            if (image2.gameObject.activeSelf && itemConfigData != null)
            {
                // OnShowItemTip2 parses the name of icon_bag's first child, so "Image" must be
                // that first child and must carry the id.
                sp.name = image.name;
                sp.sprite = AssetManager.FetchSpriteSync("material", itemConfigData.icon);
            }
             

            PointerEventTrigger pointer2 = PointerEventTrigger.Get(image2.gameObject);
            pointer2.onDown = this.OnShowItemTip2;
            pointer2.onUp = this.OnCloseItemTip;
            image2.raycastTarget = true;
        }
    }

    /// <summary>
    /// Rows are found by their names "0", "1" and so on, up to maxNum. With animation, each row
    /// waits 0.02 s, is positioned and plays task_tiao_jinru, so 5 rows stagger over about 0.1 s.
    /// </summary>
    IEnumerator ShowItemInfoPlayAnim()
    {
        for (int i = 0; i < showTaskDataList.Count; i++)
        {
            if (i >= maxNum)
            {
                continue;
            }
            GameObject itemObj = GetUIObject(itemParent.transform, i.ToString());
            RefreshCardInfo(itemObj, i, i, true);
            if (bPlayShipAni)
            {
                yield return new WaitForSeconds(0.02f);
                itemObj.transform.localPosition = warpContent.getLocalPositionByIndex(i);
                Animation anim = GetUIObject(itemObj.transform, "task_tiao").GetComponent<Animation>();
                anim.Play("task_tiao_jinru");
                itemObj.SetActive(true);
            }
            else
            {
                itemObj.SetActive(false);
                GetUIObject(itemObj.transform, "task_tiao").GetComponent<CanvasGroup>().alpha = 1;
                itemObj.SetActive(true);
            }
        }

        // Without animation no row calls back, so the mask is lifted here once all rows are
        // filled.
        if (bPlayShipAni != true)
        {
            ItemPlayAnimationFinish(null);
        }

        yield return null;
    }

    /// <summary>
    /// 刷新小红点
    /// </summary>
    /// <param name="stateDic"></param>
    public void RefreshRewardTaskSignNum(Dictionary<int, int> stateDic)
    {
        // Called before OnLoad the list doesn't exist yet, so there is nothing to update.
        if (leftBtnObjList == null)
            return;
        for (int i = 0; i < leftBtnObjList.Count; i++)
        {
            if (i + 1 == 5)//活动任务
            {
                if (stateDic.ContainsKey(6))
                {
                    leftBtnObjList[i].numBg.SetActive(true);
                    leftBtnObjList[i].num.gameObject.SetActive(true);
                    int badgeCount = Mathf.Min(stateDic[6], 99);
                    if (leftBtnObjList[i].num != null)
                    {
                        TranslationConfig numTc = DataCenter.Instance.GetConfigData<TranslationConfig>(11019040);
                        numTc.SetText(leftBtnObjList[i].num, badgeCount.ToString());
                    }
                    else
                    {
                        leftBtnObjList[i].num.text = badgeCount.ToString();
                    }
                }
                else
                {
                    leftBtnObjList[i].numBg.SetActive(false);
                    leftBtnObjList[i].num.gameObject.SetActive(false);
                    if (leftBtnObjList[i].num != null)
                    {
                        TranslationConfig numTc = DataCenter.Instance.GetConfigData<TranslationConfig>(11019041);
                        numTc.SetText(leftBtnObjList[i].num, "0");
                    }
                    else
                    {
                        leftBtnObjList[i].num.text = "0";
                    }
                }
                continue;
            }
            if (stateDic.ContainsKey(i + 1))
            {
                leftBtnObjList[i].numBg.SetActive(true);
                leftBtnObjList[i].num.gameObject.SetActive(true);
                int badgeCount = Mathf.Min(stateDic[i + 1], 99);
                if (leftBtnObjList[i].num != null)
                {
                    TranslationConfig numTc = DataCenter.Instance.GetConfigData<TranslationConfig>(11019042);
                    numTc.SetText(leftBtnObjList[i].num, badgeCount.ToString());
                }
                else
                {
                    leftBtnObjList[i].num.text = badgeCount.ToString();
                }
            }
            else
            {
                leftBtnObjList[i].numBg.SetActive(false);
                leftBtnObjList[i].num.gameObject.SetActive(false);
                if (leftBtnObjList[i].num != null)
                {
                    TranslationConfig numTc = DataCenter.Instance.GetConfigData<TranslationConfig>(11019043);
                    numTc.SetText(leftBtnObjList[i].num, "0");
                }
                else
                {
                    leftBtnObjList[i].num.text = "0";
                }
            }
        }
    }

    /// <summary>
    /// 跳转至船库
    /// </summary>
    /// <param name="index"></param>
    public void JumpToDock(int index)
    {
        // Dock and research jumps hide this panel before moving forward; repair and warehouse
        // jumps move forward without hiding it.
        SetVisible(false);
        DockUI.Instance.CurBtnIndex = index;
        UIManager.Instance.Forward(DockUI.Instance);
    }

    /// <summary>
    /// 跳转至船坞维修页面
    /// </summary>
    public void JumpToRepair()
    {
        UIManager.Instance.Forward(DockRepairUI.Instance);
    }

    /// <summary>
    /// 跳转至研发
    /// </summary>
    /// <param name="index"></param>
    public void JumpToResearch(int index)
    {
        SetVisible(false);
        // The research type must be set before ResearchUI is shown.
        ResearchUI.Instance.SetCurResearchType(index);
        UIManager.Instance.Forward(ResearchUI.Instance);
    }

    /// <summary>
    /// 跳转至仓库
    /// </summary>
    public void JumpToWarehouse()
    {
        UIManager.Instance.Forward(WarehouseUI.Instance);
    }

    public void JumpToPort()
    {
        GameSceneManager.Instance.LoadSceneAsync(GameSceneManager.BuildingPortScene);
    }

    void OnClickButtonAward(PointerEventData data)
    {
        // Debounces claims across sessions: the claim time is stored in PlayerPrefs, and a click
        // within 1 s is ignored. With 1000 stored, a click at 1001 gives |−1| ≤ 1 and is dropped.
        if (PlayerPrefs.HasKey("OnClickButtonAward") && Mathf.Abs(PlayerPrefs.GetInt("OnClickButtonAward") -
                                                                  (int)TimeManager.Instance.GetCurServerTimeStamp()) <= 1)
            return;
        PlayerPrefs.SetInt("OnClickButtonAward", (int)TimeManager.Instance.GetCurServerTimeStamp());
        // button_linqu sits three levels below the row object, whose name is its index into
        // showTaskDataList.
        int dataIndex = int.Parse(data.pointerPress.transform.parent.parent.parent.name);
        // When the controller reports a resource limit, no award request is sent.
        if (controller.IsResLimit((int)showTaskDataList[dataIndex].taskId))
        {
            return;
        }

        controller.SendTaskAwardReq(showTaskDataList[dataIndex].taskId);
    }

    void OnClickButtonGoto(PointerEventData data)
    {
        int dataIndex = int.Parse(data.pointerPress.transform.parent.parent.parent.name);
        TaskConfig tc = DataCenter.Instance.GetConfigData<TaskConfig>((int)showTaskDataList[dataIndex].taskId);

        if (tc.jumpId != -1)
        {
            controller.TaskJump(tc.jumpId);
        }
        Debug.Log("dataIndex:::" + dataIndex);
        Debug.Log("jumpId:::" + tc.jumpId);
    }

    void OnShowItemTip(PointerEventData data)
    {
        OldVersionVoiceInfo info = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Click", "Ingame_Ship");
        EventCenter.Instance.SendEvent(EnumEventType.OldVersionVoice, info);
        // selectedObject is the pressed icon, whose name is the item id. The tip is placed 30
        // units above the icon in its parent's space.
        GameObject icon = data.selectedObject;
        uint dataIndex = uint.Parse(icon.name);
        Vector3 localPosition;
        Vector3 location = icon.transform.localPosition;
        localPosition = new Vector3(location.x, icon.transform.localPosition.y + 30f, 0);
        AccessoriesTipsUI.Instance.ShowTipsInfo((int)dataIndex, icon.transform.parent, localPosition, false);

    }

    void OnShowItemTip2(PointerEventData data)
    {
        OldVersionVoiceInfo info = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Click", "Ingame_Ship");
        EventCenter.Instance.SendEvent(EnumEventType.OldVersionVoice, info);
        // The id lives on the bag frame's first child, not on the pressed frame.
        GameObject icon = data.selectedObject.transform.GetChild(0).gameObject;
        uint dataIndex = uint.Parse(icon.name);
        Vector3 localPosition;
        Vector3 location = icon.transform.localPosition;
        localPosition = new Vector3(location.x, icon.transform.localPosition.y + 30f, 0);
        AccessoriesTipsUI.Instance.ShowTipsInfo((int)dataIndex, icon.transform.parent, localPosition, false);

    }

    void OnCloseItemTip(PointerEventData data)
    {
        AccessoriesTipsUI.Instance.SetVisible(false);
    }

    private void OnClickClose(PointerEventData data)
    {
        // Closing is blocked during a tab animation. It allows camera movement again, which
        // OnVisible had turned off, and resets the UI stack to CampUI.
        if (canClick == false)
        {
            return;
        }

        CameraController.Instance.IsAllowMove = true;
        UIManager.Instance.ResetTo(CampUI.Instance);
    }
    /// <summary>
    /// 左侧Button 的Group组件
    /// </summary>
    public class LeftBtnObj
    {
        public GameObject obj;
        public Animation ani;
        public GameObject numBg;
        public Text num;
        public AnimationCallUI animCallUI;

        public LeftBtnObj(GameObject tObj, Animation tAni, GameObject tNumBg, Text tNum)
        {
            obj = tObj;
            ani = tAni;
            numBg = tNumBg;
            num = tNum;
        }
    }

    private TaskController controller;
    private GameObject leftGroupParent;
    private List<TaskUI.LeftBtnObj> leftBtnObjList;

    private UIWarpContent warpContent;
    /// <summary>
    /// 1-based tab number; 0 until the first fresh OnVisible picks tab 3.
    /// </summary>
    private int curLeftBtnIndex = 0;
    /// <summary>
    /// Row i shows element i, and click handlers recover i from the row's name.
    /// </summary>
    private List<task_info> showTaskDataList = new List<task_info>();

    private bool isLoad = false;
    /// <summary>
    /// Stays false until OnVisible; it is cleared during tab animations to block switching and
    /// closing.
    /// </summary>
    private bool canClick = false;
    /// <summary>
    /// False while the row entry animation runs.
    /// </summary>
    private bool bClick;
    private bool bPlayShipAni;
    private int maxNum;
    private GameObject itemParent;
    /// <summary>
    /// Full-panel mask that blocks input during row entry animations.
    /// </summary>
    private GameObject mMask;

}
