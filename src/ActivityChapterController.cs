/*
 * Keeps activity-chapter points in sync with the server and manages their countdown timer events.
 * Enter requests all activity expeditions. The replies are unpacked and handed to UserManager by
 * AnalysisActivityChapter and AnalysisCommissioningChapter, which then create a timer event for
 * each expedition point and, for war-zone data, each random point. Two dictionaries keyed by point
 * nodeid hold at most one timer event per point. Each event's Complete calls back into the
 * matching Remove method, which takes the event out of both TimeManager and the dictionary.
 */
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using System.Collections.Generic;
using Game.Event;
using System;

public class ActivityChapterController : Controller
{
    /// <summary>
    /// Set by the as-cast in Enter, so it is null if the mediator passed in is not a CampMediator.
    /// </summary>
    private CampMediator mediator;

    public Action refreshUIAction;

    /// <summary>
    /// Keyed by PointData.nodeid; an entry lives from the moment its timer is added until
    /// RemoveExpeditionTimeEvent drops it, which is what stops a repeated reply from scheduling a
    /// second timer for the same point.
    /// </summary>
    private Dictionary<int, ActivityChapterEvent> expeditionTimeEventDic = new Dictionary<int, ActivityChapterEvent>();
    private Dictionary<int, ActivityRandomPointEvent> randomPointTimeEventDic = new Dictionary<int, ActivityRandomPointEvent>();

    public override void Enter(IMediator mediator)
    {
        base.Enter(mediator);
        this.mediator = mediator as CampMediator;

        Game.UI.UIBase<ActivityChapterUI>.Instance.SetController(this);
        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.get_all_activity_expedition_req);

        // The flag keeps repeated Enter calls from registering the ActivityExpedition listener
        // more than once; nothing in this class clears it or unregisters the listener.
        if (!register)
        {
            Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.ActivityExpedition, AddExpeditionTimeEvent);
            register = true;
        }
    }

    private bool register = false;

    //网络监听
    protected override void OnRegisterNetHandler()
    {
        base.OnRegisterNetHandler();
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.get_all_activity_expedition_success_ack, AnalysisCommissioningChapter);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.Get_WarZone_info_Success_ack, AnalysisActivityChapter);
    }

    //请求获取活动章节信息
    public void GetActivityChapterInfo()
    {
        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.Get_WarZone_info_req);
    }

    //接受获取活动章节数据
    public object AnalysisActivityChapter(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);

        team_warzones msg = team_warzones.UnPack(byteArray);

        Singleton<UserManager>.Instance.AnalysisActivityChapter(msg);

        // Called after the data is handed to UserManager; points that already have a timer are
        // skipped, so receiving this reply again does not double up events.
        AddExpeditionTimeEvent();
        AddRandomPointTimeEvent();

        if (refreshUIAction != null)
        {
            refreshUIAction();
        }

        return null;
    }

    //接受获取委托章节数据
    public object AnalysisCommissioningChapter(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);

        activity_expeditions msg = activity_expeditions.UnPack(byteArray);

        // Same UserManager method as the war-zone reply, here given the expedition message; only
        // expedition timers are added and refreshUIAction is not invoked.
        Singleton<UserManager>.Instance.AnalysisActivityChapter(msg);

        AddExpeditionTimeEvent();

        return null;
    }

    //获得活动章节点信息
    public List<ActivityChapterData.PointData> GetActivityChapterData(int chapterID)
    {
        return Singleton<UserManager>.Instance.GetActivityChapterData(chapterID);
    }

    public ActivityChapterData.PointData GetActivityPointData(int levelID)
    {
        return Singleton<UserManager>.Instance.GetActivityPointData(levelID);
    }

    /// <summary>
    /// Adapter with the GameEvent signature used for the EventCenter listener; the event argument
    /// is ignored.
    /// </summary>
    private void AddExpeditionTimeEvent(GameEvent obj)
    {
        AddExpeditionTimeEvent();
    }

    public void AddExpeditionTimeEvent()
    {
        List<ActivityChapterData.PointData> pointDatas = Singleton<UserManager>.Instance.GetAllExpeditionPoint();
        for(int i = 0; i < pointDatas.Count; i++)
        {
            // Only adds; a timer whose point no longer appears in the list stays until
            // RemoveExpeditionTimeEvent is called for it.
            if (!expeditionTimeEventDic.ContainsKey(pointDatas[i].nodeid))
            {
                ActivityChapterEvent tempEvent = new ActivityChapterEvent();
                tempEvent.SetParm(pointDatas[i], this);
                expeditionTimeEventDic[pointDatas[i].nodeid] = tempEvent;
                TimeManager.Instance.AddTimeEvent(tempEvent);
            }
        }
    }

    public void RemoveExpeditionTimeEvent(int levelID)
    {
        if (expeditionTimeEventDic.ContainsKey(levelID))
        {
            TimeManager.Instance.RemoveTimeEvent(expeditionTimeEventDic[levelID]);
            expeditionTimeEventDic.Remove(levelID);
        }
    }


    public void AddRandomPointTimeEvent()
    {
        List<ActivityChapterData.PointData> pointDatas = Singleton<UserManager>.Instance.GetAllRandomPoint();
        for (int i = 0; i < pointDatas.Count; i++)
        {
            if (!randomPointTimeEventDic.ContainsKey(pointDatas[i].nodeid))
            {
                ActivityRandomPointEvent tempEvent = new ActivityRandomPointEvent();
                tempEvent.SetParm(pointDatas[i], this);
                randomPointTimeEventDic[pointDatas[i].nodeid] = tempEvent;
                TimeManager.Instance.AddTimeEvent(tempEvent);
            }
        }
    }

    public void RemoveRandomPointTimeEvent(int levelID)
    {
        if (randomPointTimeEventDic.ContainsKey(levelID))
        {
            TimeManager.Instance.RemoveTimeEvent(randomPointTimeEventDic[levelID]);
            randomPointTimeEventDic.Remove(levelID);
        }
    }

    public override void Update()
    {
        base.Update();
    }
}
