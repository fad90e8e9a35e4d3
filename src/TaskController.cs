/*
 * Keeps the player's task list in sync with the server and ranks it for display: unaccepted first,
 * then claimable, accepted and finished, each ordered by task id. Every list or claim reply
 * broadcasts the count of claimable tasks through a reused event, rebuilds `task_info_list` and
 * refreshes the per-type counts in the task UI. `GetShowListData` filters that stored list per tab
 * using prerequisites, time windows and activity availability. `TaskJump` opens other screens,
 * with most destinations gated by the function-open configs loaded in `Enter`.
 */
using NetProto;
using NetProto.Api;
using NetProto.Dispatcher;
using NetProto.Proto;
using Game.Config;
using Game.Event;
using System.Collections.Generic;
using UnityEngine;
using System;
using Summoner;

public class TaskController : Controller
{
    private CampMediator mediator;
    /// <summary>
    /// The ranked list rebuilt by `OnGetTaskInfoListSucceed`. `GetShowListData` and `GetTaskInfo`
    /// read it, so both see an empty list until a task list reply has been handled.
    /// </summary>
    private List<task_info> task_info_list = new List<task_info>();
    /// <summary>
    /// Function-open configs for the camp and dock interfaces. It is filled on `Enter`, cleared on
    /// `Exit`, and used by `TaskJump` to decide whether a destination is locked.
    /// </summary>
    private List<FunctionOpenConfig> openConfigList= new List<FunctionOpenConfig>();
    /// <summary>
    /// A single event instance reused for every count broadcast. Its `Param` is overwritten each
    /// time.
    /// </summary>
    private GameEvent newTaskNumEvent = new GameEvent();

    public override void Enter(IMediator m)
    {
        base.Enter(m);
        mediator = m as CampMediator;
        Game.UI.UIBase<TaskUI>.Instance.SetController(this);
        // Runs after the UI is bound, so `TaskJump` has its lock data from the start.
        GetFunctionOpenData();
    }

    protected override void OnRegisterNetHandler()
    {
        base.OnRegisterNetHandler();

        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.task_info_list_success_ack, TaskInfoListSuccess);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.task_info_list_failed_ack, TaskInfoListFailed);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.task_get_award_success_ack, TaskGetAwardSuccess);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.task_get_award_failed_ack, TaskGetAwardFailed);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.task_finish_notify, TaskFInishNotify);
    }

    /// <summary>
    /// Only the function-open configs are dropped. `task_info_list` keeps its contents until the
    /// next reply rebuilds it.
    /// </summary>
    public override void Exit()
    {
        base.Exit();
        openConfigList.Clear();
    }

    /// <summary>
    /// The empty request body is created once and reused on later requests.
    /// </summary>
    public void SendTaskInfoListReq()
    {
        if (ns == null)
        {
            ns = new null_struct();
        }
        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.task_info_list_req, ns);
    }

    private null_struct ns;

    private task_id task_id_award;
    /// <summary>
    /// Reuses one request object, so its id is overwritten by each call. The reply arrives through
    /// `TaskGetAwardSuccess` or `TaskGetAwardFailed`.
    /// </summary>
    public void SendTaskAwardReq(uint taskid)
    {
        if(task_id_award == null)
        {
            task_id_award = new task_id();
        }
        mRewardId = taskid;
        task_id_award.id = taskid;
        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.task_get_award_req, task_id_award);
    }

    /// <summary>
    /// The claimable count is broadcast even when the task UI is not loaded. The ranked list is
    /// rebuilt only when the UI is loaded.
    /// </summary>
    private object TaskInfoListSuccess(byte[] data)
    {
        ByteArray ba = new ByteArray(data);
        task_list taskList = task_list.UnPack(ba);

        int rewardNum = 0;
        for (int i = 0; i < taskList.info.Length; i++)
        {
            if (taskList.info[i].status == (int)TaskStateType.AwardTaskStateType)
            {
                rewardNum = rewardNum + 1;
            }
        }
        UpdateTaskBtnSign(rewardNum);
        if(Game.UI.UIBase<TaskUI>.Instance.IsLoad)
        {
            OnGetTaskInfoListSucceed(taskList.info);
        }
        return null;
    }

    private object TaskInfoListFailed(byte[] data)
    {
        ByteArray ba = new ByteArray(data);
        error_info errorinfo = error_info.UnPack(ba);
        UDebug.Log("errorinfo.code: " + errorinfo.code + "errorinfo.msg" + errorinfo.msg);
        return null;
    }

    private item_change_info mItemChange;
    private List<string> mshipIdList;

    /// <summary>
    /// The reward dialog is shown from the item change before that change is applied to
    /// `UserManager`. The reply carries a fresh task list, which is then counted and rebuilt
    /// without checking whether the UI is loaded.
    /// </summary>
    private object TaskGetAwardSuccess(byte[] data)
    {
        ByteArray ba = new ByteArray(data);
        task_award_response response = task_award_response.UnPack(ba);
        mediator.ShowDrawRewardUI(response.item_change);
        Singleton<UserManager>.Instance.ChangeItemInfo(response.item_change);
        int rewardNum = 0;
        for (int i = 0; i < response.task_info.info.Length; i++)
        {
            if(response.task_info.info[i].status == (int)TaskStateType.AwardTaskStateType)
            {
                rewardNum = rewardNum + 1;
            }
        }
        UpdateTaskBtnSign(rewardNum);
        OnGetTaskInfoListSucceed(response.task_info.info);
        // A new event object is sent to advance the guide after the task list has been refreshed.
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.GuideMoveNext, new GameEvent());
        return null;
    }

    /// <summary>
    /// The error code is used as a translation id. A code with no translation entry would make the
    /// `.text` access fail before the log line runs.
    /// </summary>
    private object TaskGetAwardFailed(byte[] data)
    {
        ByteArray ba = new ByteArray(data);
        error_info errorinfo = error_info.UnPack(ba);
        TranslationConfig translationData = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(errorinfo.code);
        Game.UI.UIBase<ShowTipsUI>.Instance.ShowTips(translationData.text, 1);
        UDebug.Log("errorinfo.code: " + errorinfo.code + "errorinfo.msg" + errorinfo.msg);
        return null;
    }


    private uint mRewardId;

    private object TaskFInishNotify(byte[] data)
    {
        ByteArray ba = new ByteArray(data);
        task_id taskId = task_id.UnPack(ba);
        return null;
    }

    /// <summary>
    /// Listeners receive the shared event, so reading `Param` later gives the most recent count,
    /// not the one sent at that moment.
    /// </summary>
    private void UpdateTaskBtnSign(int count)
    {
        newTaskNumEvent.Param = count;
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.Task, newTaskNumEvent);
    }


    /// <summary>
    /// Sorts in place by ascending task id and returns the same list.
    /// </summary>
    List<task_info> SortTaskInfoList(List<task_info> list)
    {
        list.Sort((task_info a, task_info b) =>
        {
            return a.taskId.CompareTo(b.taskId);
        });
        return list;
    }

    /// <summary>
    /// Buckets the tasks by status. Tasks whose status matches none of the four checks are dropped
    /// from the list entirely.
    /// </summary>
    private void OnGetTaskInfoListSucceed(task_info[] infos)
    {
        Dictionary<uint, task_info> taskInfoDic = new Dictionary<uint, task_info>();
        task_info_list.Clear();
        List<task_info> unacceptableList = new List<task_info>();
        List<task_info> acceptList = new List<task_info>();
        List<task_info> awardList = new List<task_info>();
        List <task_info> closedList = new List<task_info>();
        for (int i = 0; i < infos.Length; i++)
        {
            if(infos[i].status == (int)TaskStateType.NewTaskStateType)//未接受
            {
                unacceptableList.Add(infos[i]);
            }
            else if(infos[i].status == (int)TaskStateType.UnFinishStateType)//已接受 未完成
            {
                acceptList.Add(infos[i]);
            }
            else if(infos[i].status == (int)TaskStateType.AwardTaskStateType)//未奖励
            {
                awardList.Add(infos[i]);
            }
            else if(infos[i].status == (int)TaskStateType.FinishTaskStateType)//关闭
            {
                closedList.Add(infos[i]);
            }
        }
        unacceptableList = SortTaskInfoList(unacceptableList);
        acceptList = SortTaskInfoList(acceptList);
        awardList = SortTaskInfoList(awardList);
        closedList = SortTaskInfoList(closedList);

        Debug.Log("-----------task number: unacceptable:" + unacceptableList.Count + " accept:" + acceptList.Count + " award:" + awardList.Count + " closed:" + closedList.Count);
        // The appended order, unaccepted then claimable then accepted then finished, is the
        // display order. Example: 9 new, 1 and 2 claimable, 5 accepted gives [9,1,2,5].
        for (int i = 0; i < unacceptableList.Count; i++)
        {
            task_info_list.Add(unacceptableList[i]);
        }
        for (int i = 0; i < awardList.Count; i++)
        {
            task_info_list.Add(awardList[i]);
        }
        for (int i = 0; i < acceptList.Count; i++)
        {
            task_info_list.Add(acceptList[i]);
        }
        for (int i = 0; i < closedList.Count; i++)
        {
            task_info_list.Add(closedList[i]);
        }

        // `Dictionary.Add` throws if the reply holds the same task id twice.
        for (int i = 0; i < task_info_list.Count; i++)
        {
            taskInfoDic.Add(task_info_list[i].taskId, task_info_list[i]);
        }
        RefreshRewardTaskNum(taskInfoDic);

        Game.UI.UIBase<TaskUI>.Instance.UpdatePanel();
    }

    /// <summary>
    /// Returns the tasks for one tab type, keeping the order of `task_info_list`, with unaccepted
    /// tasks moved after all others. Tasks tied to an activity are included only when that
    /// activity's info is found.
    /// </summary>
    public List<task_info> GetShowListData(int type)
    {
        List<task_info> unCanGetList = new List<task_info>();
        List<task_info> getList = new List<task_info>();
        for (int i = 0; i < task_info_list.Count; i++)
        {
            task_info info = task_info_list[i];
            Game.Config.TaskConfig taskConfig = Singleton<DataCenter>.Instance.GetConfigData<Game.Config.TaskConfig>((int)info.taskId);
            if (taskConfig.type == type)
            {
                // Type 6 is the only type that shows unaccepted tasks and applies prerequisites
                // and time windows. Other types show every task except unaccepted ones.
                if (taskConfig.type == 6)
                {
                    if (taskConfig.PreTaskIDList != null && taskConfig.PreTaskIDList.Count > 0)
                    {
                        int finished = 0;
                        int count = taskConfig.PreTaskIDList.Count;
                        for (int j = 0; j < count; j++)
                        {
                            // Each prerequisite id must be in the current list. `GetTaskInfo`
                            // returns null for an id that is missing, and reading its status would
                            // then throw.
                            task_info temp = GetTaskInfo(taskConfig.PreTaskIDList[j]);
                            if (temp.status == (int)TaskStateType.FinishTaskStateType)
                            {
                                finished++;
                            }
                        }
                        // All prerequisites must be finished. Example: prerequisites [3,4] with 3
                        // finished and 4 accepted give 1 of 2, so the task is hidden.
                        if(finished >= count)
                        {
                            bool isSatisfy = false;
                            if (taskConfig.TaskTime == null)
                            {
                                isSatisfy = true;
                            }
                            else
                            {
                                // Server time and both window ends are cast to int, and the window
                                // includes both its start and its end.
                                int now = (int)TimeManager.Instance.GetCurServerTimeStamp();
                                int starttime = (int)TimeManager.Instance.GetTimeStamp(taskConfig.TaskTime.start);
                                int endtime = (int)TimeManager.Instance.GetTimeStamp(taskConfig.TaskTime.end);
                                if (now >= starttime && now <= endtime)
                                {
                                    isSatisfy = true;
                                }
                            }
                            if (isSatisfy)
                            {
                                if (task_info_list[i].status == (int)TaskStateType.NewTaskStateType)
                                {
                                    unCanGetList.Add(info);
                                }
                                else
                                {
                                    getList.Add(info);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (task_info_list[i].status == (int)TaskStateType.NewTaskStateType)
                        {
                            unCanGetList.Add(info);
                        }
                        else
                        {
                            getList.Add(info);
                        }
                    }
                }
                else
                {
                    if(task_info_list[i].status != (int)TaskStateType.NewTaskStateType)
                    {
                        getList.Add(info);
                    }
                }
            }
        }
        // Unaccepted tasks are appended after all others, so they sort to the bottom of the tab.
        for (int i = 0; i < unCanGetList.Count; i++)
        {
            getList.Add(unCanGetList[i]);
        }

        List<task_info> result = new List<task_info>();
        for (int i = 0; i < getList.Count; i++)
        {
            TaskConfig task_config = Singleton<DataCenter>.Instance.GetConfigData<Game.Config.TaskConfig>((int)getList[i].taskId);
            if (task_config.ActivityId == -1 || ActivityFramUIController.GetActivityInfo(task_config.ActivityId) != null)
            {
                result.Add(getList[i]);
            }
        }
        return result;
    }

    /// <summary>
    /// A linear search by id over the ranked list. Returns null when the id is not found.
    /// </summary>
    private task_info GetTaskInfo(int id)
    {
        int count = task_info_list.Count;
        for (int i = 0; i < count; i++)
        {
            if ((int)task_info_list[i].taskId == id)
            {
                return task_info_list[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Counts claimable tasks per config type, skipping tasks whose activity info is not found.
    /// Types with no claimable task get no key. This count can be lower than the one broadcast by
    /// `UpdateTaskBtnSign`, which does not check activities.
    /// </summary>
    private void RefreshRewardTaskNum(Dictionary<uint, task_info> dic)
    {
        Dictionary<int, int> rewardNumDic = new Dictionary<int, int>();
        var enumerator = dic.GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (enumerator.Current.Value.status == (int)TaskStateType.AwardTaskStateType)
            {
                TaskConfig taskConfig = Singleton<DataCenter>.Instance.GetConfigData<Game.Config.TaskConfig>((int)enumerator.Current.Key);

                if (taskConfig.ActivityId == -1 || ActivityFramUIController.GetActivityInfo(taskConfig.ActivityId) != null)
                { 
                    if (!rewardNumDic.ContainsKey(taskConfig.type))
                    {
                        rewardNumDic.Add(taskConfig.type, 1);
                    }
                    else
                    {
                        rewardNumDic[taskConfig.type] = rewardNumDic[taskConfig.type] + 1;
                    }
                }
            }
        }
        enumerator.Dispose();
        Game.UI.UIBase<TaskUI>.Instance.RefreshRewardTaskSignNum(rewardNumDic);
    }

    void ShowShipReward()
    {
        if (mshipIdList.Count > 0)
        {
            string id = mshipIdList[0];
            mshipIdList.RemoveAt(0);
            WarshipConfig config = Singleton<DataCenter>.Instance.GetConfigData<WarshipConfig>(int.Parse(id));
            if (config.Class == ShipType.DogShip)
            {
                if (mItemChange != null)
                {
                    item_info item = new item_info();
                    item.tid = uint.Parse(id);
                    item.quanity = 1;

                    List<item_info> temp_list = new List<item_info>();
                    if (mItemChange.item == null)
                    {
                        temp_list.Add(item);
                    }
                    else
                    {
                        for (int i = 0; i < mItemChange.item.Length; i++)
                        {
                            temp_list.Add(mItemChange.item[i]);
                        }
                        temp_list.Add(item);
                    }
                    mItemChange.item = temp_list.ToArray();
                    ShowShipReward();
                }
            }
            else
            {
                bool play = (mshipIdList.Count > 0);
                Game.UI.UIBase<RecruitShipUI>.Instance.OpenUI(System.Convert.ToInt32(id), play, 1);
                if (play)
                {
                    Game.UI.UIBase<RecruitShipUI>.Instance.CloseDelegate = ShowShipReward;
                }
            }
        }
        else
        {
            if (mItemChange != null)
            {
                ShowItemReward(mItemChange);
            }
        }
    }

    private void ShowItemReward(item_change_info item_change)
    {
        List<PropData> itemList = PropIconHandle.Instance.GetItemDataList(item_change);
        List<int> newItemlist = PropIconHandle.Instance.NewItemList;
        Game.UI.UIBase<ShowRewardDialogUI>.Instance.ShowUI(itemList, newItemlist, null, EnumShowRewardTitle.GXHD);
    }

    public GameObject CreateTaskAwardItem(Transform tr)
    {
        return mediator.CreatPrefab(tr, "icon_group", EnumAssetType.Default);
    }

    /// <summary>
    /// A zero id opens the campaign at the last cleared chapter. Ids above 100, except the three
    /// matched by later branches, are treated as stage ids. The remaining ids open fixed screens,
    /// most of them only when `ShowLockTipInfo` reports the function as unlocked. Any id not
    /// matched does nothing.
    /// </summary>
    public void TaskJump(int jumpId)
    {
        UDebug.Log("jumpId:::" + jumpId);

        bool isLock = false;

        if (jumpId==0)//跳转主线最后一关的第一个出击
        {
            Game.UI.UIBase<TaskUI>.Instance.SetVisible(false);
            // The chapter is the stage id divided by 100 with integer division. Example: 305 opens
            // chapter 3 at stage 305.
            int id = mediator.GetLastOverChapter(EnumChapterSetType.Campaign);
            Game.UI.UIBase<LevelChapterUI>.Instance.OpenUI(EnumChapterSetType.Campaign, id / 100, id, false);
        }
        else if (jumpId > 100 && jumpId != 362 && jumpId != 1000 && jumpId != 3000)//进入对应关卡   
        {
            // This branch comes before the equality checks, so 362, 1000 and 3000 are excluded
            // here explicitly. Otherwise they would be opened as stages.
            Game.UI.UIBase<TaskUI>.Instance.SetVisible(false);
            Game.UI.UIBase<LevelChapterUI>.Instance.OpenUI(EnumChapterSetType.Campaign, jumpId / 100, jumpId, false);
        }
        else if (jumpId == 31)//制造
        {
            // The tip is shown only when that translation entry exists. No screen is opened.
            TranslationConfig translationConfig = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(73856);//您没有权限访问。（显示什么都行的提示）
            if (translationConfig != null)
            {
                Game.UI.UIBase<ShowTipsUI>.Instance.ShowTips(translationConfig.text, 1);
            }
        }
        else if (jumpId == 32)//舰船坞维修
        {
            // When `ShowLockTipInfo` returns true the jump is abandoned, and the task UI stays
            // visible because it is hidden only on the stage branches.
            isLock = mediator.ShowLockTipInfo(openConfigList, 5);
            if (isLock)
            {
                return;
            }
            Game.UI.UIBase<TaskUI>.Instance.JumpToDock((int)DockType.Repair);

        }
        else if (jumpId == 33)//驻港维修
        {
            Game.UI.UIBase<TaskUI>.Instance.JumpToRepair();
        }
        else if (jumpId == 34)//出击
        {
            isLock = mediator.ShowLockTipInfo(openConfigList, 3);
            if (isLock)
            {
                return;
            }
            Game.UI.UIBase<TaskUI>.Instance.JumpToDock((int)DockType.Sortie);
        }
        else if (jumpId == 1000)//演习
        {
            isLock = mediator.ShowLockTipInfo(openConfigList, 5);
            if (isLock)
            {
                return;
            }
            Game.UI.UIBase<TaskUI>.Instance.JumpToDock((int)DockType.Drill);
        }
        else if (jumpId == 35)//洗点
        {
            isLock = mediator.ShowLockTipInfo(openConfigList, 1);
            if (isLock)
            {
                return;
            }
            Game.UI.UIBase<TaskUI>.Instance.JumpToDock((int)DockType.Resetting);
        }
        else if (jumpId == 36)//装备强化
        {
            isLock = mediator.ShowLockTipInfo(openConfigList, 2);
            if (isLock)
            {
                return;
            }
            Game.UI.UIBase<TaskUI>.Instance.JumpToWarehouse();
        }
        else if (jumpId == 37)//兵装强化
        {
            isLock = mediator.ShowLockTipInfo(openConfigList, 7);
            if (isLock)
            {
                return;
            }
            Game.UI.UIBase<TaskUI>.Instance.JumpToWarehouse();
        }
        else if (jumpId == 362)//战舰强化
        {
            isLock = mediator.ShowLockTipInfo(openConfigList, 1);
            if (isLock)
            {
                return;
            }
            Game.UI.UIBase<TaskUI>.Instance.JumpToDock((int)DockType.Resetting);
        }
        else if (jumpId == 38)//母船
        {
            isLock = mediator.ShowLockTipInfo(openConfigList, 6);
            if (isLock)
            {
                return;
            }
            Game.UI.UIBase<TaskUI>.Instance.JumpToPort();
        }
        else if (jumpId == 3000)//宿舍善意礼物
        {
            Game.UI.UIBase<TaskUI>.Instance.JumpToWarehouse();
        }
    }


    /// <summary>
    /// Keeps only configs whose `interfaceType` is "CampUI" or "DockUI". Clearing first prevents
    /// duplicates if `Enter` runs again.
    /// </summary>
    private void GetFunctionOpenData()
    {
        openConfigList.Clear();

        List<IConfig> tempList = Singleton<DataCenter>.Instance.GetConfigList<FunctionOpenConfig>();
        for (int i = 0; i < tempList.Count; i++)
        {
            FunctionOpenConfig config = tempList[i] as FunctionOpenConfig;
            if (config.interfaceType == "CampUI"||
                config.interfaceType == "DockUI")
            {
                openConfigList.Add(config);
            }
        }
    }

    /// <summary>
    /// Only award ids 1, 2 and 3 are checked with `CheckResIsLimit`. The loop stops at the first
    /// one that reports a limit. A null award list, or a list without those ids, returns false.
    /// Example: [5,2,1] skips 5, checks 2, and checks 1 only if 2 is not limited.
    /// </summary>
    public bool IsResLimit(int taskId)
    {
        bool isLimit = false;
        TaskConfig taskConfig = Singleton<DataCenter>.Instance.GetConfigData<TaskConfig>(taskId);
        if (taskConfig.AwardIdList != null)
        {
            for (int i = 0; i < taskConfig.AwardIdList.Count; i++)
            {
                int id = taskConfig.AwardIdList[i];
                if(id == 1 ||
                    id == 2 ||
                    id == 3)
                {
                    isLimit = CommonFunction.CheckResIsLimit(id);
                }
                if(isLimit)
                {
                    break;
                }
            }
        }
        return isLimit;
    }
}
