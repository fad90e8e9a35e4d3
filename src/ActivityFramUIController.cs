/*
 * Keeps a shared, static snapshot of the server's running and finished activities and, for each
 * running activity, which reward slots have been claimed, then uses it to decide whether any
 * reward can be claimed now. PS_NET_GetActivityInfo asks for the full list.
 * ReceiveActivityInfoSuccess replaces both lists, rebuilds the claim cache through
 * InitActivityList, runs the one-shot ReLoadActivityUI callback and broadcasts the ActiveFlag
 * event computed by ActivityNotice. Single-activity replies replace or append one entry in
 * runningList without rebuilding the cache. A change notification or a failed single-activity
 * request triggers a new full-list request. The full-list handlers are static and are registered
 * by LoginRegisterNetHandler, apart from the per-controller handlers.
 */
using System.Collections.Generic;
using Game.Config;
using Game.Event;
using Game.UI;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using UnityEngine;

public class ActivityFramUIController : Controller {
    private CampMediator mediator;
    /// <summary>
    /// These collections are static, so every controller instance shares them and they outlive
    /// Enter and Exit; only the full-list reply clears and refills finishedList and runningList.
    /// </summary>
    private static List<activity> finishedList = new List<activity>();
    private static List<activity> runningList = new List<activity>();
    /// <summary>
    /// Keyed by activity id, with one DrawStatus per entry of that activity's config ItemList; an
    /// activity with no config or no ItemList still gets an entry, holding an empty list.
    /// </summary>
    private static Dictionary<int, List<DrawStatus>> activityStatusList = new Dictionary<int, List<DrawStatus>>();
    /// <summary>
    /// Invoked with each single-activity reply, after runningList has already been updated.
    /// </summary>
    public System.Action<activity> receiveActivityInfo;
    /// <summary>
    /// Passed to the reward dialog after a successful claim, so it runs once that dialog is done
    /// with it.
    /// </summary>
    public System.Action RefreshActivity;
    /// <summary>
    /// One-shot hook: ReceiveActivityInfoSuccess calls it after the lists and cache are rebuilt,
    /// then sets it back to null.
    /// </summary>
    public static System.Action ReLoadActivityUI;

    public override void Enter(IMediator m) {
        base.Enter(m);
        UIBase<ActivityFramUI>.Instance.SetController(this);
        UIBase<SevenLoginUI>.Instance.SetController(this);
        UIBase<NoticeUI>.Instance.SetController(this);
        UIBase<Huodong6UI>.Instance.SetController(this);
        UIBase<FirstPayUI>.Instance.SetController(this);
        UIBase<CumulateResourceUI>.Instance.SetController(this);
        UIBase<ExpendTaskUI>.Instance.SetController(this);
        UIBase<PlayerLevelUI>.Instance.SetController(this);
        UIBase<LronGullSevenLoginUI>.Instance.SetController(this);
        UIBase<IceActionUI>.Instance.SetController(this);
        UIBase<LimitedTimeConstructionUI>.Instance.SetController(this);
        UIBase<LimitedTimeConstructionLianJalvelorUI>.Instance.SetController(this);
        // The flag is computed from whatever static state exists at this moment; before the first
        // full-list reply the running list is empty, so only the sign-in check can make it true.
        // The mediator field is assigned only after this event is sent.
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.ActiveFlag, ActivityNotice(), 0);
        mediator = m as CampMediator;
    }


    public override void Exit() {
        base.Exit();
    }


    protected override void OnRegisterNetHandler() {
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.receive_activity_success_ack, ReceiveSevenDrawRewardSuccess);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.receive_activity_failed_ack, ReceiveSevenDrawRewardFailed);
        //某一活动信息
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.get_one_activity_success_ack, ReceiveActivityInfo);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.get_one_activity_failed_ack, ReceiveOneInfoFailed);
        // A change notification carries no data that is used here; it only re-requests the whole
        // list, which then rebuilds all shared state.
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.actvity_change_notify, RefreshActivityRunningList);
    }

    /// <summary> 登录完成后加在的协议 </summary>
    public static void LoginRegisterNetHandler() {
        //当前活动信息
        NetCore.Instance.RegisterHandler(ENetMsgId.get_activity_info_success_ack, ReceiveActivityInfoSuccess);
        // The handlers are static methods, so a list reply updates the shared state whether or not
        // a controller instance has entered.
        NetCore.Instance.RegisterHandler(ENetMsgId.get_activity_info_failed_ack, ReceiveActivityInfoFailed);
    }

    public CampMediator Mediator {
        get { return mediator; }
    }

    /// <summary>
    /// Returns the shared list itself rather than a copy, so changes made by callers alter the
    /// state used by every check in this class.
    /// </summary>
    public List<activity> RunningList {
        get { return runningList; }
    }

    public static List<activity> GetRunningList {
        get { return runningList; }
    }

    public List<activity> FinishedList {
        get { return finishedList; }
    }
    /// <summary> 检查是否是限时资源 </summary>
    public bool CheckIsResLimit(List<ActivityTypeConfig.QItem2> list) {
        bool _result = false;
        for (int i = 0; i < list.Count; i++) {
            if (list[i].itemid != 1 && list[i].itemid != 2 && list[i].itemid != 3) {
                continue;
            }
            if (CommonFunction.CheckResIsLimit(list[i].itemid)) {
                _result = true;
                break;
            }
        }
        return _result;
    }
    /// <summary> 获取当前活动是否已完成 </summary>
    public static bool CheckActivityIsFinished(int activityId) {
        if (GetActivityDrawStatusList(activityId) == null) {
            return true;
        }
        for (int i = 0; i < GetActivityDrawStatusList(activityId).Count; i++) {
            if (!GetActivityDrawStatusList(activityId)[i].status) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns null when the id is not in the cache, which happens when it was not running at the
    /// last full-list reply.
    /// </summary>
    public static List<DrawStatus> GetActivityDrawStatusList(int activityId) {
        List<DrawStatus> list;
        if (activityStatusList.TryGetValue(activityId, out list)) {
            return list;
        } else {
            return null;
        }
    }

    /// <summary>
    /// Decides per template whether at least one reward can be claimed now. An id with no
    /// ActivityTypeConfig gives false.
    /// Templates not listed always give false.
    /// </summary>
    public static bool CheckActivityIsCanDraw(int activityId) {
        bool isCanDraw = false;
        // Null when the id is not in runningList; the template branches that read activity data
        // then leave the result false.
        activity ac_info = GetActivityInfo(activityId);
        ActivityTypeConfig config = DataCenter.Instance.GetConfigData<ActivityTypeConfig>(activityId);
        if (config == null) {
            return false;
        }

        switch ((EnumBtnType)config.template) {
            case EnumBtnType.LimitActivity_Type:
            case EnumBtnType.LronGullSevenLogin_Type:
                config = DataCenter.Instance.GetConfigData<ActivityTypeConfig>(activityId);
                if (ac_info != null && config != null) {
                    List<int> completeList = new List<int>(ac_info.activityCompleteRecord);
                    for (int i = 0; i < ac_info.activityParams.Length; i++) {
                        // Progress slots with no matching reward entry in the config are skipped
                        // instead of indexed.
                        if (i >= config.RewardInfoList.Count) {
                            continue;
                        }
                        // Only the first parameter of the slot and the first condition of its
                        // reward are compared. Example: progress 5 against a threshold of 3, with
                        // index 2 absent from the completion record, makes the activity claimable.
                        int curParam = ac_info.activityParams[i].paraminfo[0].paramNum;
                        int times = config.RewardInfoList[i][0].ParamNum;
                        if (curParam >= times && !completeList.Contains(i)) {
                            isCanDraw = true;
                            break;
                        }
                    }
                }
                break;
            case EnumBtnType.FirstPay_Type:
                config = DataCenter.Instance.GetConfigData<ActivityTypeConfig>(activityId);
                // Uses only the player's total prepaid amount against the first reward's ParamNum;
                // the activity's completion record is not consulted.
                if (UserManager.Instance.PrepaidNum >= config.RewardInfoList[0][0].ParamNum) {
                    isCanDraw = true;
                }
                break;
            case EnumBtnType.Huodong6:
                // Reads the cache built by InitActivityList, so slots already marked as drawn are
                // skipped without looking at the server data again.
                List<DrawStatus> drawStatus = GetActivityDrawStatusList(activityId);
                config = DataCenter.Instance.GetConfigData<ActivityTypeConfig>(activityId);
                if (ac_info != null && config != null && drawStatus != null) {
                    for (int i = 0; i < drawStatus.Count; i++) {
                        if (drawStatus[i].status) {
                            continue;
                        }
                        if (i >= config.ItemList.Count) {
                            continue;
                        }
                        List<ActivityTypeConfig.QItem3> condition = config.RewardInfoList[i];
                        // The amount is read before the RewardCondition test, so ParamId is parsed
                        // even when RewardCondition is the text "null", and in that case any
                        // undrawn slot makes the activity claimable.
                        int PlayerAmount = UserManager.Instance.GetResouceAmount(uint.Parse(condition[0].ParamId));
                        if (config.RewardCondition == "null") {
                            isCanDraw = true;
                            break;
                        } else if (PlayerAmount >= condition[0].ParamNum) {
                            isCanDraw = true;
                            break;
                        }
                    }
                }

                break;
            case EnumBtnType.AcquireDiamond_Type:
            case EnumBtnType.ConsumeDiamond_Type:

                config = DataCenter.Instance.GetConfigData<ActivityTypeConfig>(activityId);
                //要求的钻石数
                if (ac_info != null && config != null) {
                    for (int i = 0; i < ac_info.activityParams.Length; i++) {
                        // A slot index found in activityCompleteRecord means that reward has
                        // already been claimed.
                        int index = System.Array.IndexOf(ac_info.activityCompleteRecord, i);
                        if (index == -1) {
                            //可领取剩余值
                            int remainCount = ac_info.activityParams[i].paraminfo[0].paramNum - config.RewardInfoList[i][0].ParamNum;
                            if (remainCount >= 0) {
                                isCanDraw = true;
                                break;
                            }
                        }
                    }
                }
                break;
            case EnumBtnType.ExpendTask_Type:
                config = DataCenter.Instance.GetConfigData<ActivityTypeConfig>(activityId);
                if (ac_info != null && config != null) {
                    for (int i = 0; i < ac_info.activityParams.Length; i++) {
                        int index = System.Array.IndexOf(ac_info.activityCompleteRecord, i);
                        if (index == -1) {
                            // Integer division, so 250 / 100 = 2 passes and 99 / 100 = 0 does not;
                            // a ParamNum of zero throws DivideByZeroException.
                            int reachCount = ac_info.activityParams[i].paraminfo[0].paramNum / config.RewardInfoList[i][0].ParamNum;
                            if (reachCount >= 1) {
                                isCanDraw = true;
                                break;
                            }
                        }
                    }
                }
                break;
            case EnumBtnType.PlayerLevel_Type:
                config = DataCenter.Instance.GetConfigData<ActivityTypeConfig>(activityId);
                if (ac_info != null && config != null) {
                    for (int i = 0; i < ac_info.activityParams.Length; i++) {
                        int index = System.Array.IndexOf(ac_info.activityCompleteRecord, i);
                        if (index == -1) {
                            // Works like the previous template but uses the player's level; for
                            // example level 9 against a requirement of 10 gives 9 / 10 = 0, so
                            // that slot cannot be claimed.
                            int reachCount = (int)UserManager.Instance.PlayerLevel / config.RewardInfoList[i][0].ParamNum;
                            if (reachCount >= 1) {
                                isCanDraw = true;
                                break;
                            }
                        }
                    }
                }
                break;
            default:
                break;
        }

        return isCanDraw;
    }

    /// <summary> 初始化各个活动的领取状态 </summary>
    private static void InitActivityList() {
        // The cache is rebuilt from scratch after each full-list reply; if an activity id appears
        // twice in runningList, Dictionary.Add throws ArgumentException.
        activityStatusList.Clear();
        for (int i = 0; i < runningList.Count; i++) {
            if (runningList[i].activityId == 6) {
                Debug.Log("有活动");
            }
            ActivityTypeConfig config = DataCenter.Instance.GetConfigData<ActivityTypeConfig>((int)runningList[i].activityId);
            List<DrawStatus> drawStatus = new List<DrawStatus>();
            activity ac_info = GetActivityInfo((int)runningList[i].activityId);
            if (config != null && config.ItemList != null) {
                for (int j = 0; j < config.ItemList.Count; j++) {
                    DrawStatus status = new DrawStatus();
                    status.activityId = (int)runningList[i].activityId;
                    status.index = j;
                    // Each slot's drawn flag comes from CheckRewardIsDraw; for templates that
                    // method does not handle, every flag stays false.
                    status.status = CheckRewardIsDraw(ac_info, config, j);
                    drawStatus.Add(status);
                }
            }
            activityStatusList.Add((int)runningList[i].activityId, drawStatus);
        }
    }
    /// <summary>
    /// A linear search that returns the first entry with the id, or null when the activity is not
    /// running.
    /// </summary>
    public static activity GetActivityInfo(int activityId) {
        for (int i = 0; i < runningList.Count; i++) {
            if (runningList[i].activityId == activityId) {
                return runningList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Marks a slot as drawn when its index appears in the completion record. The first two
    /// templates also require the progress check to pass, and every other template always gives
    /// false.
    /// </summary>
    private static bool CheckRewardIsDraw(activity ac_info, ActivityTypeConfig config, int index) {
        bool isGetReward = false;
        switch ((EnumBtnType)config.template) {
            case EnumBtnType.LimitActivity_Type:
            case EnumBtnType.LronGullSevenLogin_Type:
                if (ac_info != null && config != null) {
                    List<int> drawRecord = new List<int>(ac_info.activityCompleteRecord);
                    if (index < config.RewardInfoList.Count) {
                        int needTimes = ac_info.activityParams[index].paraminfo[0].paramNum;
                        int curTimes = config.RewardInfoList[index][0].ParamNum;
                        if (needTimes >= curTimes && drawRecord.Contains(index)) {
                            isGetReward = true;
                        }
                    }
                }
                break;
            case EnumBtnType.Huodong6:
                if (ac_info != null && config != null) {
                    List<int> drawRecord = new List<int>(ac_info.activityCompleteRecord);
                    if (drawRecord.Contains(index)) {
                        isGetReward = true;
                    }
                }
                break;
            default:
                break;
        }
        return isGetReward;
    }

    /// <summary> 某一个活动信息 </summary>
    public void NET_GetActivityInfo(int activityID) {
        auto_id req = new auto_id();
        req.id = activityID;
        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.get_one_activity_req, req);
    }
    /// <summary> 接收到某一个活动信息 </summary>
    private object ReceiveActivityInfo(byte[] data) {
        ByteArray ba = new ByteArray(data);
        activity ac = activity.UnPack(ba);
        // A matching entry is replaced in place and the method returns at once; otherwise the
        // activity is appended. In both cases activityStatusList keeps the statuses from the last
        // full-list reply.
        for (int i = runningList.Count - 1; i >= 0; i--) {
            if (runningList[i].activityId == ac.activityId) {
                runningList[i] = ac;
                if (receiveActivityInfo != null) {
                    receiveActivityInfo(ac);
                }
                return null;
            }
        }
        runningList.Add(ac);
        if (receiveActivityInfo != null) {
            receiveActivityInfo(ac);
        }
        return null;
    }

    private object ReceiveOneInfoFailed(byte[] data) {
        // Stores a callback that reopens the activity frame on the first running activity's id, or
        // on 0 if none are running. It runs only after the full-list request below succeeds.
        ReLoadActivityUI = delegate {
            int activityID = 0;
            if (runningList != null && runningList.Count > 0) {
                activityID = System.Convert.ToInt32(runningList[0].activityId);
            }
            UIBase<ActivityFramUI>.Instance.EnterActivityFramUI(activityID);
        };
        PS_NET_GetActivityInfo();
        return null;
    }

    /// <summary> 领取活动内某项任务的奖励 </summary>
    public void NET_OverActivityTask(uint activityId, byte index = 0) {
        activity_info req = new activity_info();
        req.activityId = activityId;
        req.index = index;
        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.receive_activity_req, req);
    }

    /// <summary> 获取当前活动列表 </summary>
    public static void PS_NET_GetActivityInfo() {
        null_struct req = new null_struct();
        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.get_activity_info_req, req);
    }


    private static object ReceiveActivityInfoSuccess(byte[] data) {
        ByteArray ba = new ByteArray(data);
        activityinfo al = activityinfo.UnPack(ba);
        // The order matters here. The lists must be refilled before InitActivityList reads them,
        // and the reload hook and ActivityNotice must run after that, so they see the new state.
        finishedList.Clear();
        runningList.Clear();
        for (int i = 0; i < al.finishactivityinfo.Length; i++) {
            finishedList.Add(al.finishactivityinfo[i]);
        }
        for (int i = 0; i < al.runningactivityinfo.Length; i++) {
            runningList.Add(al.runningactivityinfo[i]);
        }
        InitActivityList();
        if (ReLoadActivityUI != null) {
            ReLoadActivityUI();
            // Cleared after one call, so a later list refresh does not reopen the UI again.
            ReLoadActivityUI = null;
        }

        bool isShow = ActivityNotice();
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.ActiveFlag, isShow, 0);
        return null;
    }

    private static object ReceiveActivityInfoFailed(byte[] data) {
        ByteArray ba = new ByteArray(data);
        error_index err = error_index.UnPack(ba);
        // The error code is used directly as the TranslationConfig key for the tip text.
        TranslationConfig translationConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(err.code);
        Debug.Log("errorindex.code:::" + err.code);
        UIBase<ShowTipsUI>.Instance.ShowTips(translationConfig.text, 1);
        return null;
    }
    private object ReceiveSevenDrawRewardSuccess(byte[] data) {
        ByteArray ba = new ByteArray(data);
        item_change_info item_change = item_change_info.UnPack(ba);
        // The item changes are applied to the player's data before the reward dialog opens, and
        // RefreshActivity is passed to that dialog as its callback.
        UserManager.Instance.ChangeItemInfo(item_change);
        mediator.ShowDrawRewardUI(item_change, RefreshActivity);
        return null;
    }

    private object ReceiveSevenDrawRewardFailed(byte[] data) {
        ByteArray ba = new ByteArray(data);
        error_index err = error_index.UnPack(ba);
        TranslationConfig translationConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(err.code);
        Debug.Log("errorindex.code:::" + err.code);
        UIBase<ShowTipsUI>.Instance.ShowTips(translationConfig.text, 1);
        return null;
    }


    /// <summary>活动中有变化则刷新活动列表 </summary>
    private object RefreshActivityRunningList(byte[] data) {
        PS_NET_GetActivityInfo();
        return null;
    }

    /// <summary>
    /// True when any running activity has a claimable reward or the sign-in controller reports one;
    /// the loop stops at the first claimable activity.
    /// </summary>
    public static bool ActivityNotice() {
        bool isShow = false;
        for (int i = 0; i < runningList.Count; i++) {
            if (CheckActivityIsCanDraw((int)runningList[i].activityId)) {
                isShow = true;
                break;
            }
        }
        if (isShow || SignInUIController.CheckCanDrawReward()) {
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Returns the first running event whose template matches, or -1. Running ids without a
    /// config are skipped.
    /// </summary>
    public static int GetActicityIdByType(EnumBtnType type) {
        ActivityTypeConfig _Config = null;
        for (int i = 0; i < runningList.Count; i++) {
            _Config = DataCenter.Instance.GetConfigData<ActivityTypeConfig>((int)runningList[i].activityId);
            if (_Config != null && _Config.template == (int)type) {
                return (int)runningList[i].activityId;
            }
        }
        return -1;
    }

    /// <summary>
    /// One entry per reward slot of an activity; status true means that slot's reward has been
    /// drawn.
    /// </summary>
    public class DrawStatus {
        public int activityId;
        public int index;
        public bool status;
    }

    public struct ItemData {
        public List<ActivityTypeConfig.QItem2> itemList;
        public List<ActivityTypeConfig.QItem3> condition;
        public List<ActivityTypeConfig.RewardDisPlay> rewardDisplay;
    }
}
