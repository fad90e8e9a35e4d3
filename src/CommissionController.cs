/*
 * Runs the commission screen: it binds itself to CommissionUI, listens for three game events and
 * starts by asking the server which war zones are unlocked. Each server reply first updates the
 * shared UserManager state and then picks a UI action by checking which screens are visible. When
 * no commission screen is involved, the unlock reply turns into one task request per unlocked
 * zone. A task reply, or a successful dispatch, that has a team assigned starts a CommissionEvent
 * that repeats every second. timeEventDictionary keys these events by task so a task gets no
 * second event while its entry exists. Formatting and sprite helpers for the UI sit at the end.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Collections;
using Game;
using Game.UI;
using Game.Event;
using Game.Config;
using Summoner;
using NetProto;

public class CommissionController : Controller
{
    public CampMediator mediator;
    /// <summary>
    /// Maps each dispatched task to its countdown event. The network handlers add and remove
    /// entries together with the TimeManager registration. AddTimeEvent and RemoveTimeEvent change
    /// only this map.
    /// </summary>
    Dictionary<WarZoneTaskDate, CommissionEvent> timeEventDictionary = new Dictionary<WarZoneTaskDate, CommissionEvent>();
    /// <summary>
    /// Static flags read and reset by CommissionFinishController once every pending reward has been
    /// collected. IsFirstCanDo starts true and is cleared on that controller's Exit.
    /// </summary>
    public static bool IsFirstCanDo = true;
    public static bool IsFirstDoing = false;

    public CommissionController()
        : base()
    {
    }

    /// <summary>
    /// base.Enter runs first, then the mediator is cast. With "as", a mediator that is not a
    /// CampMediator leaves the field null, and ButtonClickAndLongPress depends on that field.
    /// </summary>
    public override void Enter(IMediator m)
    {
        base.Enter(m);

        mediator = m as CampMediator;

        UIBase<CommissionUI>.Instance.SetController(this);
        Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.GetUnlockWarZoneInfo, GetUnlockWarZoneInfo);
        Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.RefeshWarZoneTaskInfo, RefeshWarZoneTaskInfo);
        Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.ResourceChange, UpdateResource);

        // Starts the load chain: the unlock reply either switches screens or sends one task
        // request per unlocked zone.
        SendGetUnLockWarZoneStates();
    }

    /// <summary>
    /// Every request below except the unlock query has a separate success ack and failure ack, and
    /// each ack gets its own handler.
    /// </summary>
    protected override void OnRegisterNetHandler()
    {
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(NetProto.Api.ENetMsgId.expedition_unlock_info_ack, ReceiveGetUnLockWarZoneStates);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(NetProto.Api.ENetMsgId.expedition_warzone_task_success_ack, ReceiveGetWarZoneTaskInfosSuccess);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(NetProto.Api.ENetMsgId.expedition_warzone_task_failed_ack, ReceiveGetWarZoneTaskInfosFailure);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(NetProto.Api.ENetMsgId.cancel_expedition_task_success_ack, ReceiveCancelWarZoneTaskSuccess);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(NetProto.Api.ENetMsgId.cancel_expedition_task_failed_ack, ReceiveCancelWarZoneTaskFailure);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(NetProto.Api.ENetMsgId.expedition_execute_warzone_task_success_ack, ReceiveExecuteWarZoneTaskSuccess);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(NetProto.Api.ENetMsgId.expedition_execute_warzone_task_failed_ack, ReceiveExecuteWarZoneTaskFailure);
    }

    /// <summary>
    /// Removes exactly the three listeners that Enter added, so a later Enter does not register
    /// them twice.
    /// </summary>
    public override void Exit()
    {
        base.Exit();

        Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.GetUnlockWarZoneInfo, GetUnlockWarZoneInfo);
        Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.RefeshWarZoneTaskInfo, RefeshWarZoneTaskInfo);
        Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.ResourceChange, UpdateResource);
    }

    /// <summary>
    /// True while at least one finished team still waits for its reward to be collected.
    /// </summary>
    public static bool IsNeedGetReward
    {
        get
        {
            return Singleton<UserManager>.Instance.CommissionCompleteTeamList.Count > 0;
        }
    }

    /// <summary>
    /// True while the camp screen, the commission screen or the commission team screen is showing.
    /// </summary>
    public static bool IsInCorrectUI
    {
        get
        {
            return UIBase<CampUI>.Instance.IsVisible || UIBase<CommissionUI>.Instance.IsVisible || UIBase<CommissionTeamUI>.Instance.IsVisible;
        }
    }

    private void GetUnlockWarZoneInfo(GameEvent gameEvent)
    {
        SendGetUnLockWarZoneStates();
    }
    private void RefeshWarZoneTaskInfo(GameEvent gameEvent)
    {
        UIBase<CommissionUI>.Instance.RefeshWarZoneTaskInfo();
    }
    private void UpdateResource(GameEvent gameEvent)
    {
        UIBase<CommissionUI>.Instance.UpdateResource();
    }

    /// <summary>
    /// Touches only the local map; the TimeManager registration for the event is left as it is.
    /// </summary>
    public void RemoveTimeEvent(WarZoneTaskDate warZoneTaskData)
    {
        if (timeEventDictionary.ContainsKey(warZoneTaskData))
        {
            timeEventDictionary.Remove(warZoneTaskData);
        }
    }

    /// <summary>
    /// A duplicate key is ignored, so the first event stored for a task is kept.
    /// </summary>
    public void AddTimeEvent(WarZoneTaskDate warZoneTaskData, CommissionEvent commissionEvent)
    {
        if (!timeEventDictionary.ContainsKey(warZoneTaskData))
        {
            timeEventDictionary.Add(warZoneTaskData, commissionEvent);
        }
    }

    #region 获取军团战解锁状态
    public void SendGetUnLockWarZoneStates()
    {
        NetProto.Singleton<NetCore>.Instance.Send(NetProto.Api.ENetMsgId.expedition_unlock_info_req, new NetProto.Proto.null_struct());
    }

    /// <summary>
    /// The unlock ids are stored before any branch runs. Only the final branch requests task
    /// details.
    /// </summary>
    private object ReceiveGetUnLockWarZoneStates(byte[] data)
    {
        NetProto.Proto.ByteArray packet = new NetProto.Proto.ByteArray(data);
        NetProto.Proto.warzone_unlock msgData = NetProto.Proto.warzone_unlock.UnPack(packet);
        uint[] unlockList = msgData.id;
        Singleton<UserManager>.Instance.SetWarZoneDataByUnLockIds(unlockList);

        // Coming from the sortie or quick-enter screen: the current zone, task position and team
        // selection are reset to -1, and the camp view is replaced by CommissionUI with First set
        // to true.
        if (UIBase<SallyUI>.Instance.IsVisible || UIBase<QuickEnterUI>.Instance.IsVisible)
        {
            UIBase<SallyUI>.Instance.SetVisible(false);
            UIBase<CommissionUI>.Instance.First = true;
            Singleton<UserManager>.Instance.CurrentWarZoneId = -1;
            Singleton<UserManager>.Instance.CurrentWarZoneTaskPos = -1;
            Singleton<UserManager>.Instance.CurrentCommissionTeamId = -1;
            Singleton<UserManager>.Instance.LastWarZoneTaskPos = -1;
            UIBase<CampUI>.Instance.SetVisible(false);
            UIManager.Instance.Replace(UIBase<CommissionUI>.Instance);
        }
        else if (UIBase<CommissionTeamUI>.Instance.IsVisible)
        {
            UIBase<CommissionTeamUI>.Instance.SetVisible(false);
            UIBase<CommissionUI>.Instance.First = false;
            UIManager.Instance.Backward();
        }
        else
        {
            // One request per unlocked zone. An empty unlock list sends nothing.
            for (int i = 0; i < unlockList.Length; i++)
            {
                SendGetWarZoneTaskInfos((int)unlockList[i]);
            }
        }
        return null;
    }
    #endregion

    /// <summary>
    /// 检测并且添加已经完成的军团
    /// </summary>
    void CheckCommissionFinish()
    {
        // Adds to CommissionCompleteTeamList any team flagged as on expedition that no task record
        // references by TeamId. For example, team 2 flagged Expedition with no task holding TeamId
        // 2 is added once. The Contains check prevents duplicates.
        List<WarZoneTaskDate> allWarZoneTaskDatas = Singleton<UserManager>.Instance.GetAllWarZoneTaskDatas();
        List<FormationProfile> formationProfileList = Singleton<UserManager>.Instance.GetFormationList();
        for (int i = 0; i < formationProfileList.Count; i++)
        {
            if (formationProfileList[i].Expedition)
            {
                //军团还在远征
                WarZoneTaskDate warZoneTaskData = null;
                for (int j = 0; j < allWarZoneTaskDatas.Count; j++)
                {
                    if (allWarZoneTaskDatas[j].TeamId == formationProfileList[i].FormationId)
                    {
                        warZoneTaskData = allWarZoneTaskDatas[j];
                        break;
                    }
                }
                if (warZoneTaskData != null)
                {
                    continue;
                }
                else
                {
                    if (!Singleton<UserManager>.Instance.CommissionCompleteTeamList.Contains(formationProfileList[i].FormationId))
                    {
                        Singleton<UserManager>.Instance.CommissionCompleteTeamList.Add(formationProfileList[i].FormationId);
                    }
                }
            }
            else
            {
                continue;
            }
        }
    }

    #region 获取军团地区任务信息
    public void SendGetWarZoneTaskInfos(int id)
    {
        NetProto.Proto.warzone_id packet = new NetProto.Proto.warzone_id();
        // The zone id is sent as uint.
        packet.id = (uint)id;
        NetProto.Singleton<NetCore>.Instance.Send(NetProto.Api.ENetMsgId.expedition_warzone_task_req, packet);
    }

    /// <summary>
    /// The tasks are stored first. If CommissionUI is open, it switches to this zone and no
    /// countdown events are created here. Otherwise every task with a team above 0 gets a
    /// one-second repeating CommissionEvent unless the map already has one.
    /// </summary>
    private object ReceiveGetWarZoneTaskInfosSuccess(byte[] data)
    {
        NetProto.Proto.ByteArray byteArray = new NetProto.Proto.ByteArray(data);
        NetProto.Proto.warzone_info msgData = NetProto.Proto.warzone_info.UnPack(byteArray);
        NetProto.Proto.warzone_task[] warZoneTaskInfos = msgData.task_info;
        int warZoneId = (int)msgData.warzone_id;
        Singleton<UserManager>.Instance.SetWarZoneTaskDatas(warZoneId, warZoneTaskInfos);

        if (UIBase<CommissionUI>.Instance.IsVisible)
        {
            UIBase<CommissionUI>.Instance.OnSwitchWarZone(warZoneId);
        }
        else
        {
            for (int i = 0; i < warZoneTaskInfos.Length; i++)
            {
                if (warZoneTaskInfos[i].team > 0)
                {
                    // The task record is looked up by zone and slot position, so that same object
                    // serves as the dictionary key.
                    WarZoneTaskDate warZoneTaskData = Singleton<UserManager>.Instance.GetWarZoneTaskDataById((int)msgData.warzone_id, warZoneTaskInfos[i].pos);
                    if (!timeEventDictionary.ContainsKey(warZoneTaskData))
                    {
                        CommissionEvent commissionTimeEvent = new CommissionEvent();
                        // Same timing as the event created in ReceiveExecuteWarZoneTaskSuccess.
                        commissionTimeEvent.RepeatInterval = 1;
                        commissionTimeEvent.DelayTime = 1;
                        commissionTimeEvent.SetParam(warZoneTaskData, this);

                        timeEventDictionary.Add(warZoneTaskData, commissionTimeEvent);
                        TimeManager.Instance.AddTimeEvent(commissionTimeEvent);
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// The error packet is unpacked, but no state or UI is changed.
    /// </summary>
    private object ReceiveGetWarZoneTaskInfosFailure(byte[] data)
    {
        NetProto.Proto.ByteArray byteArray = new NetProto.Proto.ByteArray(data);
        NetProto.Proto.error_index msgData = NetProto.Proto.error_index.UnPack(byteArray);
        return null;
    }
    #endregion

    #region 召回远征任务
    /// <summary>
    /// pos and teamId are narrowed to byte, so a value such as 256 wraps to 0 on the wire.
    /// </summary>
    public void SendCancelWarZoneTask(int warZoneId, int pos, int teamId)
    {
        NetProto.Proto.cancel_expedition_task cancel_expedition_task = new NetProto.Proto.cancel_expedition_task();
        cancel_expedition_task.warzone_id = (uint)warZoneId;
        cancel_expedition_task.pos = (byte)pos;
        cancel_expedition_task.team_id = (byte)teamId;
        NetProto.Singleton<NetCore>.Instance.Send(NetProto.Api.ENetMsgId.cancel_expedition_task_req, cancel_expedition_task);
    }

    /// <summary>
    /// On a successful recall the task slot is reset, the team's ships are freed and the task's
    /// countdown event is removed.
    /// </summary>
    private object ReceiveCancelWarZoneTaskSuccess(byte[] data)
    {
        NetProto.Proto.ByteArray packet = new NetProto.Proto.ByteArray(data);
        NetProto.Proto.cancel_expedition_task msgData = NetProto.Proto.cancel_expedition_task.UnPack(packet);
        int warZoneId = (int)msgData.warzone_id;
        int pos = msgData.pos;
        int teamId = msgData.team_id;
        //设置该任务为原始任务
        Singleton<UserManager>.Instance.CancelWarZoneTask(warZoneId, pos);
        if (UIBase<CommissionUI>.Instance.IsVisible)
        {
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.RefeshWarZoneTaskInfo);
        }
        // Every ship in the recalled team goes back to the None state and the team loses its
        // Expedition flag.
        FormationProfile formationProfile = Singleton<UserManager>.Instance.GetFormationProfile((byte)teamId);
        formationProfile.Expedition = false;
        for (int i = 0; i < formationProfile.WarshipGroup.Count; i++)
        {
            formationProfile.WarshipGroup[i].CurrentSelfState = EnumOwnedShipState.None;
        }

        WarZoneTaskDate warZoneTaskData = Singleton<UserManager>.Instance.GetWarZoneTaskDataById(warZoneId, pos);
        // The event is removed from TimeManager and from the map together, so a later dispatch of
        // this task can create a fresh one.
        if (timeEventDictionary.ContainsKey(warZoneTaskData))
        {
            TimeManager.Instance.RemoveTimeEvent(timeEventDictionary[warZoneTaskData]);
            timeEventDictionary.Remove(warZoneTaskData);
        }
        UIBase<QuickEnterUI>.Instance.IsShowTips();
        return null;
    }

    private object ReceiveCancelWarZoneTaskFailure(byte[] data)
    {
        NetProto.Proto.ByteArray packet = new NetProto.Proto.ByteArray(data);
        NetProto.Proto.error_index msgData = NetProto.Proto.error_index.UnPack(packet);

        // The event is raised even when CommissionUI is hidden; its listener calls CommissionUI's
        // refresh.
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.RefeshWarZoneTaskInfo);
        return null;
    }
    #endregion

    #region 执行远征任务
    /// <summary>
    /// The Last* fields are written before ExecuteWarZoneTask, and the timer lookup below reads
    /// them back. The failure handler resets them to -1.
    /// </summary>
    private object ReceiveExecuteWarZoneTaskSuccess(byte[] data)
    {
        NetProto.Proto.ByteArray packet = new NetProto.Proto.ByteArray(data);
        NetProto.Proto.execute_warzone_task_success msgData = NetProto.Proto.execute_warzone_task_success.UnPack(packet);

        int warZoneId = (int)msgData.warzone_id;
        int pos = msgData.pos;
        int teamId = msgData.team;
        long time = msgData.time;

        // 上一次执行的军团/战区信息。
        Singleton<UserManager>.Instance.LastCommissionTeamId = teamId;
        Singleton<UserManager>.Instance.LastWarZoneId = warZoneId;
        Singleton<UserManager>.Instance.LastWarZoneTaskPos = pos;

        Singleton<UserManager>.Instance.ExecuteWarZoneTask(warZoneId, pos, teamId, time);
        // CommissionUI takes priority. If it is hidden, the team screen gets its completion
        // callback instead.
        if (UIBase<CommissionUI>.Instance.IsVisible)
        {
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.RefeshWarZoneTaskInfo);
        }
        else
        {
            if (UIBase<CommissionTeamUI>.Instance.IsVisible)
            {
                UIBase<CommissionTeamUI>.Instance.OnExecuteWarZoneTaskComplete();
            }
        }

        // Marks the team as on expedition and every one of its ships as in the Expedition state,
        // the reverse of what a recall does.
        FormationProfile formationProfile = Singleton<UserManager>.Instance.GetFormationProfile(msgData.team);
        formationProfile.Expedition = true;
        for (int i = 0; i < formationProfile.WarshipGroup.Count; i++)
        {
            formationProfile.WarshipGroup[i].CurrentSelfState = EnumOwnedShipState.Expedition;
        }


        // Uses the Last* values just set, which equal warZoneId and pos from this reply. A missing
        // task record skips the timer.
        WarZoneTaskDate warZoneTaskData = Singleton<UserManager>.Instance.GetWarZoneTaskDataById(Singleton<UserManager>.Instance.LastWarZoneId, Singleton<UserManager>.Instance.LastWarZoneTaskPos);
        if (warZoneTaskData != null)
        {
            if (!timeEventDictionary.ContainsKey(warZoneTaskData))
            {
                CommissionEvent commissionTimeEvent = new CommissionEvent();
                commissionTimeEvent.RepeatInterval = 1;
                commissionTimeEvent.DelayTime = 1;
                commissionTimeEvent.SetParam(warZoneTaskData, this);

                timeEventDictionary.Add(warZoneTaskData, commissionTimeEvent);
                TimeManager.Instance.AddTimeEvent(commissionTimeEvent);
            }
        }

        // 统计服务：执行军团任务
        Game.SDK.Analyse.AnalyseManager.OnEvent("Commission", null);

        return null;
    }

    /// <summary>
    /// The server's error code doubles as a translation id for the tip text.
    /// </summary>
    private object ReceiveExecuteWarZoneTaskFailure(byte[] data)
    {
        NetProto.Proto.ByteArray packet = new NetProto.Proto.ByteArray(data);
        NetProto.Proto.error_index msgData = NetProto.Proto.error_index.UnPack(packet);

        if (UIBase<CommissionUI>.Instance.IsVisible)
        {
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.RefeshWarZoneTaskInfo);
        }

        var taskConfig = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(msgData.code);
        UIBase<ShowTipsUI>.Instance.ShowTips(taskConfig.text, 1);

        Singleton<UserManager>.Instance.LastCommissionTeamId = -1;
        Singleton<UserManager>.Instance.LastWarZoneId = -1;
        Singleton<UserManager>.Instance.LastWarZoneTaskPos = -1;

        return null;
    }
    #endregion

    #region 公共方法
    /// <summary>
    /// Star counts 1 to 6 each pick their own background sprite name. Any other value leaves the
    /// name as string.Empty, which is still passed to the loader.
    /// </summary>
    public Sprite GetShipBGIconByStarts(int starNum)
    {
        string bgSpriteName = string.Empty;
        switch (starNum)
        {
            case 1:
                bgSpriteName = "com_6sebg01";
                break;
            case 2:
                bgSpriteName = "com_6sebg02";
                break;
            case 3:
                bgSpriteName = "com_6sebg03";
                break;
            case 4:
                bgSpriteName = "com_6sebg04";
                break;
            case 5:
                bgSpriteName = "com_6sebg05";
                break;
            case 6:
                bgSpriteName = "com_6sebg06";
                break;
            default:
                break;
        }

        return AssetManager.LoadSpriteSync(bgSpriteName);
    }
    /// <summary>
    /// Forwards to the mediator and depends on Enter having set it.
    /// </summary>
    public void ButtonClickAndLongPress(GameObject go, CampMediator.OnButtonListener onLongPress)
    {
        mediator.ButtonClickAndLongPress(go, onLongPress);
    }
    /// <summary>
    /// 获取倒计时时间字符串
    /// </summary>
    public string GetDifferentTimeString(WarZoneTaskDate warZoneTaskData)
    {
        // Returns "00:00:00" once the end time has passed.
        string time = "00:00:00";
        string timeHour = "00";
        string timeMinutes = "00";
        string timeSeconds = "00";

        // Time is read as seconds since 1970-01-01 and compared with the server clock. Each part
        // is padded to two digits, so 3725 seconds left gives "01:02:05". Only the Hours, Minutes
        // and Seconds parts of the span are used.
        DateTime sTime = new DateTime(1970, 1, 1);
        DateTime eTime = sTime.AddSeconds(warZoneTaskData.Time);

        TimeSpan ts = eTime - TimeManager.Instance.ServerTime;

        //尚有剩余时间
        if (ts.TotalSeconds >= 0)
        {
            if (ts.Hours > 0)
            {
                if (ts.Hours > 9)
                    timeHour = ts.Hours.ToString();
                else
                    timeHour = "0" + ts.Hours.ToString();
            }
            if (ts.Minutes > 0)
            {
                if (ts.Minutes > 9)
                    timeMinutes = ts.Minutes.ToString();
                else
                    timeMinutes = "0" + ts.Minutes.ToString();
            }
            if (ts.Seconds > 0)
            {
                if (ts.Seconds > 9)
                    timeSeconds = ts.Seconds.ToString();
                else
                    timeSeconds = "0" + ts.Seconds.ToString();
            }
            time = timeHour + ":" + timeMinutes + ":" + timeSeconds;
        }

        return time;
    }

    public string GetTimeString(WarZoneTaskDate warZoneTaskData)
    {
        string time = "00:00:00";
        string timeHour = "00";
        string timeMinutes = "00";
        string timeSeconds = "00";

        // Formats the task's full configured length in seconds rather than the time left. For
        // example, 5400 gives "01:30:00".
        TimeSpan ts = new TimeSpan(0, 0, warZoneTaskData.Config.time);
        //尚有剩余时间
        if (ts.TotalSeconds >= 0)
        {
            if (ts.Hours > 0)
            {
                if (ts.Hours > 9)
                    timeHour = ts.Hours.ToString();
                else
                    timeHour = "0" + ts.Hours.ToString();
            }
            if (ts.Minutes > 0)
            {
                if (ts.Minutes > 9)
                    timeMinutes = ts.Minutes.ToString();
                else
                    timeMinutes = "0" + ts.Minutes.ToString();
            }
            if (ts.Seconds > 0)
            {
                if (ts.Seconds > 9)
                    timeSeconds = ts.Seconds.ToString();
                else
                    timeSeconds = "0" + ts.Seconds.ToString();
            }
            time = timeHour + ":" + timeMinutes + ":" + timeSeconds;
        }

        return time;
    }

    public string GetWarZoneName(WarZoneTaskDate warZoneTaskData)
    {
        // Resolves the task's Name id through the translation table.
        IConfig warZoneConfigData = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(warZoneTaskData.Name);
        TranslationConfig warZoneTranslationConfig = warZoneConfigData as TranslationConfig;
        return warZoneTranslationConfig.text;
    }

    public string GetWarZoneTaskName(WarZoneTaskDate warZoneTaskData)
    {
        // Uses the same Name id and lookup as GetWarZoneName.
        IConfig warZoneConfigData = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(warZoneTaskData.Name);
        TranslationConfig warZoneTranslationConfig = warZoneConfigData as TranslationConfig;
        return warZoneTranslationConfig.text;
    }

    /// <summary>
    /// Returns null when the team is missing, has no ships, has no ship in pit 1, or that ship's
    /// figure config is missing. Otherwise it loads the pit-1 ship's SkinIconMax sprite.
    /// </summary>
    public Sprite GetWarZoneTaskTeamLeaderSprite(WarZoneTaskDate warZoneTaskData)
    {
        FormationProfile teamData = Singleton<UserManager>.Instance.GetFormationProfile(warZoneTaskData.TeamId);
        if (teamData == null)
        {
            return null;
        }

        if (teamData.WarshipGroup.Count == 0)
        {
            return null;
        }

        WarShipProfile mainShip = null;
        for (int i = 0; i < teamData.WarshipGroup.Count; i++)
        {
            if (teamData.WarshipGroup[i].PitNum == 1)
            {
                mainShip = teamData.WarshipGroup[i];
                break;
            }
        }

        if (mainShip == null)
        {
            return null;
        }

        // The figure config only gates the result; the sprite comes from the ship's own skin icon.
        ShipFigureConfig figureCofig = Singleton<DataCenter>.Instance.GetConfigData<ShipFigureConfig>(mainShip.FigureID);
        if (figureCofig == null)
        {
            return null;
        }

        Sprite icon = AssetManager.LoadSpriteSync(mainShip.SkinIconMax);
        return icon;
    }

    /// <summary>
    /// Recomputes the time left every frame, so a change to the task's Time shows on the next
    /// frame. When the time runs out, every Text gets "00:00:00" and the loop ends. With refesh
    /// set, CommissionUI is then refreshed.
    /// </summary>
    public IEnumerator CountDownCoroutine(WarZoneData warZoneData, WarZoneTaskDate warZoneTaskData, List<Text> countDownText, TranslationConfig font_Time, bool refesh = false)
    {
        DateTime sTime = new DateTime(1970, 1, 1);
        while (true)
        {
            DateTime eTime = sTime.AddSeconds(warZoneTaskData.Time);
            TimeSpan ts = eTime - TimeManager.Instance.ServerTime;
            if (ts.TotalSeconds >= 0)
            {
                for (int i = 0; i < countDownText.Count; i++)
                {
                    font_Time.SetText(countDownText[i], GetDifferentTimeString(warZoneTaskData));
                }
                yield return null;
            }
            else
            {
                for (int i = 0; i < countDownText.Count; i++)
                {
                    font_Time.SetText(countDownText[i], "00:00:00");
                }
                break;
            }
        }
        if (refesh)
            UIBase<CommissionUI>.Instance.RefeshWarZoneTaskInfo();
    }
    #endregion
}
