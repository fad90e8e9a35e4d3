/*
 * Central clock and scheduler driven by Update each frame. It keeps a server clock by storing the
 * last known server time and advancing it by local elapsed time on every read, with conversions to
 * Unix seconds and local time. Timed ITimeEvent objects get absolute realtimeSinceStartup
 * deadlines and are run or repeated in EventLogic, with removals deferred to a stack. Once a
 * second it asks the server to complete the first queued entry of the type-15000 building when
 * due. It also saves and restores Time.timeScale and reports short app pauses to registered
 * callbacks.
 */
using System;
using System.Collections.Generic;
using NetProto.Proto;
using Game.Config;
using Game.UI;
using NetProto;
using NetProto.Api;
public class TimeManager
{
    public enum airCreatType
    {
        creat = 1,//表示建造
        cancel = 2,//表示取消
        complete = 3,//表示完成
        speed = 4,//表示加速
    }
    #region 单利



    public List<ITimeEvent> EventList
    {
        get
        {
            return eventList;
        }
    }
    /// <summary>
    /// Local wall-clock time of the last pause; OnApplicationPause measures the pause length from
    /// it.
    /// </summary>
    private DateTime pauseTime;
    /// <summary>
    /// Local time at which serverTime was last brought up to date; each ServerTime read advances
    /// serverTime by the time since this point and then moves it to now.
    /// </summary>
    private DateTime localRecordTime;
    private DateTime serverTime;
    private float timeDiffer;
    /// <summary>
    /// Whole hours that ServerTimeWithTimeZone adds and ServerTimeToLocalTime removes.
    /// </summary>
    private short server_timezone_offset;
    private bool isPaused;
    private static TimeManager instance = new TimeManager();
    public static TimeManager Instance { get { return instance; } }
    #endregion

    /// <summary>
    /// Stays null until RegisterPauseTimeCallBack creates it; OnApplicationPause returns early
    /// while it is null.
    /// </summary>
    List<Action<uint>> actionList;//暂停回调方法

    /// <summary>
    /// The two air bullet handlers receive replies only after this has run.
    /// </summary>
    public void Init()
    {

        Singleton<Game.Event.EventCenter>.Instance.RegisterListener(Game.Event.EnumEventType.PlayerLogin, OnRefreshData);

        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.air_bullet_success_ack, GetAirBulletSucced);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.air_bullet_failed_ack, GetAirBulletFailed);
    }
    /// <summary>
    /// Applies a successful reply: updates the building named in it, applies the item changes, and
    /// refreshes MakePlaneUI only if it is loaded and visible.
    /// </summary>
    object GetAirBulletSucced(Byte[] data)
    {
        UnityEngine.Debug.Log("建造申请成功");
        ByteArray ba = new ByteArray(data);
        construction_succeed_info info = construction_succeed_info.UnPack(ba);

        BuildingProfile mbuilding = Singleton<UserManager>.Instance.GetConstruction(info.construction.constructionId);
        mbuilding.SetInfo(info.construction);

        Singleton<UserManager>.Instance.ChangeItemInfo(info.itemchange);
        if (UIBase<MakePlaneUI>.Instance.IsLoad && UIBase<MakePlaneUI>.Instance.IsVisible)
        {
            UIBase<MakePlaneUI>.Instance.RefreshBulletInfo(info.construction);
        }
        UnityEngine.Debug.Log("返回飞机队列个数:::" + info.construction.bulletlist.Length);
        return null;
    }

    object GetAirBulletFailed(Byte[] data)
    {
        UnityEngine.Debug.Log("建造申请失败");
        ByteArray ba = new ByteArray(data);
        error_index info = error_index.UnPack(ba);
        // The error code is used directly as the TranslationConfig key for the tip text.
        string text = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(info.code).text;
        UIBase<ShowTipsUI>.Instance.ShowTips(text);
        return null;
    }
    void OnRefreshData(Game.Event.GameEvent mEvent)
    {

    }
    public float BattleTime { get; set; }
    public static float DeltaTime
    {
        get
        {
            return UnityEngine.Time.deltaTime;
        }
    }
    public static float FixedTime
    {
        get
        {
            return UnityEngine.Time.fixedDeltaTime;
        }
    }
    /// <summary>
    /// 当前服务端时间
    /// </summary>
    public DateTime ServerTime
    {
        get
        {
            // Reading this changes state. Example: set to 1000 s after the epoch and read 2.5 s
            // later, it gives 1002.5 s; a read 1 s after that gives 1003.5 s.
            TimeSpan d = DateTime.Now - localRecordTime;

            serverTime = serverTime.AddMilliseconds(d.TotalMilliseconds);
            localRecordTime = DateTime.Now;

            return serverTime;
        }
    }
    /// <summary>
    /// 时区修正时间
    /// </summary>
    public DateTime ServerTimeWithTimeZone
    {
        get
        {
            // The offset is in whole hours, e.g. offset 8 turns 04:00 into 12:00.
            DateTime time = ServerTime.AddHours(server_timezone_offset);
            return time;
        }
    }
    public long GetCurServerTimeStamp()
    {
        DateTime time = ServerTime;
        return GetTimeStamp(time);
    }
    public long GetTimeStamp(DateTime sTime)
    {
        DateTime startdt = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        // Ticks are 100 ns, so dividing by 10,000,000 gives whole seconds since the Unix epoch,
        // truncated; 1.9 s after the epoch gives 1.
        return (sTime.Ticks - startdt.Ticks) / 10000000;
    }
    /// <summary>
    /// 设置服务器时间
    /// </summary>
    public void SetServerTime(long timeSecond, short timezone_offset = 0)
    {
        // Stores the server time as the epoch plus the given seconds and restarts elapsed-time
        // tracking from now.
        serverTime = ToLocalTime(timeSecond);
        localRecordTime = DateTime.Now;
        server_timezone_offset = timezone_offset;
    }
    public DateTime ToLocalTime(long timeSecond)
    {
        // Adds the seconds to the Unix epoch with no zone shift.
        DateTime time = new DateTime(1970, 1, 1);
        time = time.AddSeconds(timeSecond);
        return time;
    }


    /// <summary>
    /// Seconds between the building queue checks in Update.
    /// </summary>
    float delay = 1;

    float timeSinceLastCalled;
    List<ITimeEvent> eventList = new List<ITimeEvent>();
    Stack<ITimeEvent> removeStack = new Stack<ITimeEvent>();

    float deltaTime = 0.05f;
    airCreatType airType = airCreatType.creat;
    public void AddTimeEvent(ITimeEvent mEvent)
    {
        // DelayTime arrives as seconds from now and is stored as an absolute realtimeSinceStartup
        // value. Example: DelayTime 3 at realtime 100 becomes 103, and with RepeatInterval 2 the
        // first repeat is due at 105.
        mEvent.DelayTime += UnityEngine.Time.realtimeSinceStartup;
        if (mEvent.RepeatInterval != 0f)
        {
            mEvent.RepeatTime = mEvent.DelayTime + mEvent.RepeatInterval;
        }
        eventList.Add(mEvent);
    }

    public void RemoveTimeEvent(ITimeEvent mEvent)
    {
        if (eventList.Contains(mEvent))
        {
            eventList.Remove(mEvent);
        }
    }

    public void Update()
    {
        timeSinceLastCalled += UnityEngine.Time.deltaTime;
        // The counter is zeroed rather than reduced, so checks run at most about once per second
        // and any leftover time is dropped.
        if (timeSinceLastCalled > delay)
        {
            timeSinceLastCalled = 0;
            int build_index = UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex;
            // Checks run only in scenes whose build index is above 1.
            if (build_index > 1)
            {
                BuildingProfile airProduct = Singleton<UserManager>.Instance.GetBuildingByType(15000);
                if (airProduct != null)
                {
                    construction_info info = airProduct.Getconstruction_info();
                    // Completion is requested once the current stamp reaches the first
                    // queued end time.
                    if (info.bulletendtimes != null && info.bulletendtimes.Length > 0 && info.bulletendtimes[0] <= TimeManager.Instance.GetCurServerTimeStamp())
                    {
                        construction_air_bullet bullet = new construction_air_bullet();
                        bullet.type = (int)airCreatType.complete;
                        bullet.constructionid = Singleton<UserManager>.Instance.GetBuildingByType(15000).Getconstruction_info().constructionId;
                        airType = airCreatType.complete;
                        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.air_bullet_req, bullet);
                    }
                }
            }

        }

        // Removals queued during EventLogic are applied after its loop, so the index-based walk is
        // not shifted partway through.
        EventLogic();
        while (removeStack.Count > 0)
        {
            ITimeEvent mEvent = removeStack.Pop();
            eventList.Remove(mEvent);
        }
    }

    /// <summary>
    /// For each event, an ended event is completed and queued for removal. Once its delay passes,
    /// the event runs once: a one-shot (interval 0) is then removed, and a repeating one is flagged
    /// IsDoOnce so later frames use the catch-up loop.
    /// </summary>
    private void EventLogic()
    {
        float curTime = UnityEngine.Time.realtimeSinceStartup;
        for (int i = 0; i < eventList.Count; i++)
        {
            ITimeEvent mEvent = eventList[i];

            if (mEvent.IsEnd())
            {
                mEvent.Complete();
                this.removeStack.Push(mEvent);
                continue;
            }

            if (curTime >= mEvent.DelayTime && !mEvent.IsDoOnce)
            {
                if (mEvent != null)
                {
                    mEvent.Do();

                    if (mEvent.RepeatInterval == 0)
                    {
                        removeStack.Push(mEvent);
                    }
                    else
                    {
                        mEvent.IsDoOnce = true;
                    }
                }
                else
                {
                    UDebug.LogError(mEvent.ToString());
                }
                continue;
            }
            else if (mEvent.RepeatInterval != 0f)
            {
                // Fires every missed repeat in the same frame. Example: interval 1, RepeatTime 10
                // and current time 12.5 run Do at 10, 11 and 12, leaving RepeatTime at 13.
                while (curTime > mEvent.RepeatTime)
                {
                    if (mEvent.IsEnd())
                    {
                        mEvent.Complete();
                        this.removeStack.Push(mEvent);
                        break;
                    }
                    mEvent.Do();
                    mEvent.RepeatTime += mEvent.RepeatInterval;
                }
            }
        }
    }

    /// <summary>
    /// On resume after a pause of at least 60 s, it sets LoginController.NeedReLogin to false and
    /// skips the callbacks. Shorter pauses pass the paused milliseconds to each registered
    /// callback, e.g. 5.2 s gives 5200.
    /// </summary>
    public void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            pauseTime = DateTime.Now;
            isPaused = true;
        }
        else
        {
            if (isPaused)
            {
                TimeSpan d = DateTime.Now - pauseTime;
                var pauseTimeSec = ((float)d.TotalMilliseconds) / 1000;
                if (pauseTimeSec >= 60f)
                {
                    LoginController.NeedReLogin = false;
                    return;
                }

                UnityEngine.Debug.Log("TimeManager!!!!暂停时间为:" + pauseTimeSec);
                //方法回调
                if (actionList == null)
                {
                    return;
                }

                for (int i = 0; i < actionList.Count; i++)
                {
                    actionList[i]((uint)d.TotalMilliseconds);
                }
            }
        }
    }

    /// <summary>
    /// Duplicate registrations are refused with an error log, so each callback runs at most once
    /// per resume.
    /// </summary>
    public void RegisterPauseTimeCallBack(Action<uint> call)
    {
        if (actionList == null)
        {
            actionList = new List<Action<uint>>();
        }

        if (actionList.Contains(call))
        {
            UDebug.LogError("Pause time callback is already exist!");
            return;
        }

        actionList.Add(call);
    }

    /// <summary>
    /// Logs an error instead of throwing when the callback was never registered.
    /// </summary>
    public void UnRegisterPauseTimeCallBack(Action<uint> call)
    {
        if (actionList == null || !actionList.Contains(call))
        {
            UDebug.LogError("Pause time callback is not exist!");
            return;
        }

        actionList.Remove(call);
    }

    float last_time_scale = 1.0f;
    /// <summary>
    /// Only one previous scale is kept: after two calls in a row, RebackTimeScale restores the
    /// value set by the first call, not the original.
    /// </summary>
    public void SetTimeScale(float scale = 1.0f)
    {
        last_time_scale = UnityEngine.Time.timeScale;
        UnityEngine.Time.timeScale = scale;
    }

    public void RebackTimeScale()
    {
        UnityEngine.Time.timeScale = last_time_scale;
    }

    /// <summary>
    /// Also sets the remembered scale to 1, so a later RebackTimeScale keeps 1.
    /// </summary>
    public void ResetTimeScale()
    {
        SetTimeScale(1);
        last_time_scale = 1.0f;
    }
    /// <summary>
    /// 服务器时间转换为当前客户端的时间
    /// </summary>
    public DateTime ServerTimeToLocalTime(DateTime server_time)
    {
        // Example: offset 8 turns a 20:00 server time into 12:00 zone-0 time; adding the local UTC
        // difference then gives 13:00 on a UTC+1 device.
        DateTime zero_time = server_time.AddHours(server_timezone_offset * (-1));//转换为0时区时间
        TimeSpan timeSpan = DateTime.Now - DateTime.UtcNow;
        DateTime local_time = zero_time.Add(timeSpan);
        return local_time;
    }

    public DateTime UTCTimeToLocalTime(DateTime utc_time)
    {
        // The device's UTC offset is measured from two successive clock reads.
        TimeSpan timeSpan = DateTime.Now - DateTime.UtcNow;
        DateTime local_time = utc_time.Add(timeSpan);
        return local_time;
    }

    /// <summary>
    /// Treats the seconds as UTC since the epoch and shifts the result by the device's current UTC
    /// offset.
    /// </summary>
    public DateTime ServerSecondToLocalTime(long second)
    {
        DateTime ut_time = ToLocalTime(second);
        DateTime local_time = UTCTimeToLocalTime(ut_time);
        return local_time;
    }



}
