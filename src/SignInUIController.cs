/*
 * Drives the daily sign-in. Today's index in the CheckInConfig table is worked out from the days
 * since account creation, and the day list is built for that day's group. The controller also
 * handles the server's acks for sign-in, retroactive sign-in and the cumulative reward. CurrentDay
 * and IsClickCloseBtn are static and shared with the static helpers, so CalculateCurrentDay must
 * run before GetTypeByDay or GetCurTypeRewardList give today's data. Signed days and drawn rewards
 * are read from UserManager lists. Enter sets up the UI, the mediator, the day and signList; Exit
 * clears signList.
 */
using Game.Config;
using Game.Event;
using Game.UI;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SignInUIController : Controller
{
    private CampMediator mediator;
    public List<SignInInfo> signList = new List<SignInInfo>();
    //关闭按钮状态
    public static bool IsClickCloseBtn = false;
    //当前签到天数数字
    public static int CurrentDay = 1;
    //初始化进入函数
    public override void Enter(IMediator m)
    {
        // base.Enter registers the six sign-in handlers, once per controller instance.
        base.Enter(m);
        UIBase<SignInUI>.Instance.SetController(this);
        // mediator is null if m is not a CampMediator, and the success handlers call
        // mediator.ShowDrawRewardUI.
        mediator = m as CampMediator;
        //计算今天签到第几天
         CalculateCurrentDay();
        //初始化签到数据List
        InitSignList();
    }

    public override void Exit()
    {
        base.Exit();
        signList.Clear();
    }
    /// <summary>
    /// 注册网络消息
    /// </summary>
    protected override void OnRegisterNetHandler()
    {
        NetCore.Instance.RegisterHandler(ENetMsgId.user_check_in_success_ack, ReceiveSignInSuccess);
        NetCore.Instance.RegisterHandler(ENetMsgId.user_check_in_fail_ack, ReceiveSignInFailed);
        NetCore.Instance.RegisterHandler(ENetMsgId.get_checkin_item_success_ack, ReceiveDrawRewardSuccess);
        NetCore.Instance.RegisterHandler(ENetMsgId.get_checkin_item_failed_ack, ReceiveDrawRewardFailed);
        NetCore.Instance.RegisterHandler(ENetMsgId.retroactive_success_ack, ReceiveSupSignInSuccess);
        NetCore.Instance.RegisterHandler(ENetMsgId.retroactive_failed_ack, ReceiveSupSignInFailed);
    }

    public List<SignInInfo> SignInList { get { return signList; } }

    public CampMediator Mediator { get { return mediator; } }
    //根据签到类型组装组装逻辑
    public List<IConfig> GetShowItemList(int type)
    {
        List<IConfig> SignInCongfigList = new List<IConfig>();
        SignInCongfigList.Clear();
        List<IConfig> ConfigList = DataCenter.Instance.GetConfigList<CheckInConfig>();
        for (int i = 0; i < ConfigList.Count; i++)
        {
            CheckInConfig config = ConfigList[i] as CheckInConfig;
            // Entries are matched on groupId and keep their config-table order.
            if (config.groupId == type)
            {
                SignInCongfigList.Add(ConfigList[i]);
            }
        }
        return SignInCongfigList;
    }
    //获取可签到的累计配置表数据
    public static List<IConfig> GetCurTypeRewardList()
    {
        // Uses the static CurrentDay, so the result follows the last CalculateCurrentDay call.
        int currentType = GetTypeByDay(CurrentDay);
        List<IConfig> signInCongfigList = new List<IConfig>();
        signInCongfigList.Clear();
        List<IConfig> configList = DataCenter.Instance.GetConfigList<CheckInRewardConfig>();
        for (int i = 0; i < configList.Count; i++)
        {
            CheckInRewardConfig config = configList[i] as CheckInRewardConfig;
            // Reward entries are matched on their type field against the day's groupId.
            if (config.type == currentType)
            {
                signInCongfigList.Add(configList[i]);
            }
        }
        return signInCongfigList;
    }
    //根据今签到日期获取数据签到类型
    public static int GetTypeByDay(int day)
    {
        List<IConfig> SignInCongfigList = DataCenter.Instance.GetConfigList<CheckInConfig>();
        for (int i = 0; i < SignInCongfigList.Count; i++)
        {
            // Returns the groupId of the entry at index day, or -1 when day is negative or past
            // the end; day 3 in a 7-entry table gives entry 3's groupId.
            if (i == day)
            {
                return (SignInCongfigList[i] as CheckInConfig).groupId;
            }

        }
        return -1;
    }
    //获取某天签到数据
    public static CheckInConfig GetSomeDayData(int day)
    {
        List<IConfig> SignInCongfigList = DataCenter.Instance.GetConfigList<CheckInConfig>();
        for (int i = 0; i < SignInCongfigList.Count; i++)
        {
            // Same index lookup as GetTypeByDay, returning null when day is out of range.
            if (i == day)
            {
                return (SignInCongfigList[i] as CheckInConfig);
            }

        }
        return null;
    }
    public void InitSignList()
    {
        signList.Clear();
        int groupType = GetTypeByDay(CurrentDay);
        // Both the loop bound and each item come from GetShowItemList(groupType), which rebuilds
        // the list from config on every call; its order sets the order of signList.
        for (int i = 0; i < GetShowItemList(groupType).Count; i++)
        {
            SignInInfo si = new SignInInfo();
            CheckInConfig config = GetShowItemList(groupType)[i] as CheckInConfig;
            si.id = config.id;
            si.isSignIn = GetDayIsSignIn(config.id);
            // Only the first item of each day is kept as the reward, so every config's itemList
            // must be non-empty.
            si.reward = config.itemList[0];
            signList.Add(si);
        }
    }
    //计算签到第几天0为下标
    public static void CalculateCurrentDay()
    {
        List<IConfig> SignInCongfigList = DataCenter.Instance.GetConfigList<CheckInConfig>();
        DateTime currentTime = TimeManager.Instance.ServerTimeWithTimeZone;//当前时间
        long time = Singleton<UserManager>.Instance.CreateUserTime;//玩家创建时间
        DateTime createTime = TimeManager.Instance.ServerSecondToLocalTime(time);
        // Creation time is cut to midnight, so any hour on the creation day counts as day 0.
        DateTime playerCreateTime = new DateTime(createTime.Year, createTime.Month, createTime.Day, 0, 0, 0);
        TimeSpan ts = currentTime - playerCreateTime;
        int constantNum = SignInCongfigList.Count;
        int currentNum = 0;//循环规则
        if (constantNum != 0)
        {
            // The index cycles through the table: created 10 days ago with 7 entries gives 10 % 7
            // = 3, the fourth entry. With an empty table it stays 0.
            currentNum = ts.Days % constantNum;
        }
        CurrentDay = currentNum;//从0开始对应签到表下标
    }
    //检查当天未签到的情况
    public static bool IsCurrentDaySignIn()
    {
        CalculateCurrentDay();
        // GetSomeDayData returns null out of range; with a non-empty table CurrentDay is always a
        // valid index here.
        int id = GetSomeDayData(CurrentDay).id;
        bool res = GetDayIsSignIn(id);
        return res;
    }
    //检查签到界面是否开启过
    public static bool IsOpenSignInUI()
    {
        return IsClickCloseBtn;
    }
    //检查某天是否签到过
    public static bool GetDayIsSignIn(int signId)
    {
        ArrayList signInList = Singleton<UserManager>.Instance.SignInDaysArrayList;
        for (int j = 0; j < signInList.Count; j++)
        {
            // The ArrayList holds objects, so each entry is converted before being compared with
            // the id by value.
            int signedId = System.Convert.ToInt32(signInList[j]);
            if (signedId == signId)
            {
                return true;
            }
        }
        return false;
    }
    //检查累计对应的箱子是否领取对应箱子
    public static bool CheckIsDrawReward(int id)
    {
        ArrayList DrawRewardList = Singleton<UserManager>.Instance.DrawStatusArrayList;
        for (int j = 0; j < DrawRewardList.Count; j++)
        {
            int drawnId = System.Convert.ToInt32(DrawRewardList[j]);
            if (drawnId == id)
            {
                return true;
            }
        }
        return false;
    }
    //检查累计对应的箱子是否领取
    public static bool CheckIsDrawReward()
    {
        List<IConfig> ConfigList = GetCurTypeRewardList();
        // Only the first reward entry of the current type is checked, and the list must hold at
        // least one entry.
        CheckInRewardConfig config = ConfigList[0] as CheckInRewardConfig;
        return CheckIsDrawReward(config.id);
    }
    //检查能否领取累计签到奖励
    public static bool CheckCanDrawReward()
    {
        // The cumulative condition is compared with the count of signed days: condition 5 with 4
        // days signed gives false.
        int signReward = Singleton<UserManager>.Instance.SignInDaysArrayList.Count;
        List<IConfig> ConfigList = GetCurTypeRewardList();
        CheckInRewardConfig config = ConfigList[0] as CheckInRewardConfig;
        if (config != null)
        {
            return !CheckIsDrawReward(config.id) && config.condition <= (signReward); ;
        }
        return false;
    }
    /// <summary>
    /// Returns -1 when too few days are signed, -2 when already drawn, -3 when the reward item id
    /// is 1, 2 or 3 and CheckResIsLimit reports a limit, else 1. Only -1 and -2 show a tip here.
    /// </summary>
    public int CheckIsCanDrawReward()
    {
        int signReward = Singleton<UserManager>.Instance.SignInDaysArrayList.Count;
        List<IConfig> ConfigList = GetCurTypeRewardList();
        CheckInRewardConfig config = ConfigList[0] as CheckInRewardConfig;
        int rewardResType = config.itemList[0].itemid;
        TranslationConfig translate;
        if (signReward < config.condition)
        {
            translate = DataCenter.Instance.GetConfigData<TranslationConfig>(66104);//科研不足领取失败
            UIBase<ShowTipsUI>.Instance.ShowTips(translate.text, 1);
            return -1;
        }
        else if (CheckIsDrawReward(config.id))
        {
            translate = DataCenter.Instance.GetConfigData<TranslationConfig>(66105);//已领取
            UIBase<ShowTipsUI>.Instance.ShowTips(translate.text, 1);
            return -2;
        }
        else if (rewardResType == 1 || rewardResType == 2 || rewardResType == 3)
        {
            if (CommonFunction.CheckResIsLimit(rewardResType))
            {
                return -3;
            }
        }
        return 1;
    }
    ///已签到消息
    public object ReceiveSignInSuccess(byte[] data)
    {
        ByteArray ba = new ByteArray(data);
        item_change_info itemInfo = item_change_info.UnPack(ba);
         Singleton<UserManager>.Instance.ChangeItemInfo(itemInfo);
        // After the reward UI, the cumulative reward at index 0 is requested automatically only
        // when both checks pass. CheckCanDrawReward short-circuits first, so the tip-showing
        // branches of CheckIsCanDrawReward are not reached. SignSuccessfull is sent either way.
        mediator.ShowDrawRewardUI(itemInfo, () =>
        {
            if (CheckCanDrawReward() && CheckIsCanDrawReward() > 0)//签到成功自动提示领取科研
            {
                PS_NET_DrawReward(0);
            }
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.SignSuccessfull);
        });
        // SignInUI is refreshed right away, without waiting for the reward UI callback.
        UIBase<SignInUI>.Instance.ReceiveSignIn();
        return null;
    }

    public object ReceiveSignInFailed(byte[] data)
    {
        ByteArray ba = new ByteArray(data);
        error_index index = error_index.UnPack(ba);
        // The server error code is used directly as the TranslationConfig key for the tip text.
        TranslationConfig text = DataCenter.Instance.GetConfigData<TranslationConfig>(index.code);
        Debug.Log("errorindex.code:::" + index.code);
        UIBase<ShowTipsUI>.Instance.ShowTips(text.text, 1);
        return null;
    }
    ///补签到			83305
    public object ReceiveSupSignInSuccess(byte[] data)
    {
        ByteArray ba = new ByteArray(data);
        item_change_info itemInfo = item_change_info.UnPack(ba);
        Singleton<UserManager>.Instance.ChangeItemInfo(itemInfo);
        // With a null callback, a retroactive sign-in neither requests the cumulative reward nor
        // sends SignSuccessfull.
        mediator.ShowDrawRewardUI(itemInfo, null);
        return null;
    }

    public object ReceiveSupSignInFailed(byte[] data)
    {
        ByteArray ba = new ByteArray(data);
        error_index index = error_index.UnPack(ba);
        TranslationConfig text = DataCenter.Instance.GetConfigData<TranslationConfig>(index.code);
        Debug.Log("errorindex.code:::" + index.code);
        UIBase<ShowTipsUI>.Instance.ShowTips(text.text, 1);
        return null;
    }

    ///签到领取奖励 83307
    private void PS_NET_DrawReward(int index)
    {
        List<IConfig> ConfigList = GetCurTypeRewardList();
        CheckInRewardConfig config = ConfigList[index] as CheckInRewardConfig;
        byte_id byteId = new byte_id();
        // The reward id is sent as a byte, so ids above 255 would wrap.
        byteId.id = (byte)config.id;
        NetCore.Instance.Send(ENetMsgId.get_checkin_item_req, byteId);
    }

    public object ReceiveDrawRewardSuccess(byte[] data)
    {
        ByteArray ba = new ByteArray(data);
        item_change_info itemInfo = item_change_info.UnPack(ba);
             Singleton<UserManager>.Instance.ChangeItemInfo(itemInfo);
        mediator.ShowDrawRewardUI(itemInfo, null);
        List<IConfig> ConfigList = GetCurTypeRewardList();
        CheckInRewardConfig config = ConfigList[0] as CheckInRewardConfig;
        // Entry 0 is recorded as drawn locally, the same entry PS_NET_DrawReward(0) requested, so
        // CheckIsDrawReward reports it without a server refresh.
        Singleton<UserManager>.Instance.DrawStatusArrayList.Add(config.id);
                  int result = ActivityFramUIController.GetActicityIdByType(EnumBtnType.SignIns_Type);
            UIBase<ActivityFramUI>.Instance.SetBtnRedPot(result);
        UIBase<SignInUI>.Instance.InitRewardUI();//刷新领取状态
        return null;
    }

    public object ReceiveDrawRewardFailed(byte[] data)
    {
        ByteArray ba = new ByteArray(data);
        error_index index = error_index.UnPack(ba);
        TranslationConfig text = DataCenter.Instance.GetConfigData<TranslationConfig>(index.code);
        Debug.Log("errorindex.code:::" + index.code);
        UIBase<ShowTipsUI>.Instance.ShowTips(text.text, 1);
        return null;
    }
}
/// <summary>
/// 签到列表
/// </summary>
public class SignInInfo
{
    /// <summary>
    /// id
    /// </summary>
    public int id;
    /// <summary>
    /// 是否签到
    /// </summary>
    public bool isSignIn;
    /// <summary>
    /// 奖励
    /// </summary>
    public Item reward;
}
