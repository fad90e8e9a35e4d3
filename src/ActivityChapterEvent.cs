/*
 * Counts down one expedition point's remaining time and mirrors it onto the team's formation.
 * SetParm binds the point and controller, marks the formation as on expedition and seeds the
 * remaining seconds. Do recomputes the remaining seconds from server time instead of decrementing
 * them, and IsEnd reports when they reach zero or below. Complete clears the formation, tells the
 * point it is done and removes this event through the controller.
 */
using System;

public class ActivityChapterEvent : ITimeEvent
{
    private ActivityChapterController controller;
    private ActivityChapterData.PointData point;
    private FormationProfile formation;

    public ActivityChapterEvent()
    {
        
    }

    public void SetParm(ActivityChapterData.PointData data, ActivityChapterController _control)
    {
        point = data;
        controller = _control;

        formation = Singleton<UserManager>.Instance.GetFormationProfile(data.teamid);

        long tendTime = GetExpeditionTime();

        formation.ExpeditionTime = tendTime;
        point.ExpeditionTimeRemaining = tendTime;
        formation.Expedition = true;

        RepeatInterval = 1;
        DelayTime = 1;
    }

    public void Complete()
    {
        formation.ExpeditionTime = 0;
        formation.Expedition = false;
        point.ExpeditionComplete();
        controller.RemoveExpeditionTimeEvent(point.nodeid);
    }

    public void Do()
    {
        long tendTime = GetExpeditionTime();
        formation.ExpeditionTime = tendTime;
        point.ExpeditionTimeRemaining = tendTime;
    }

    public bool IsEnd()
    {
        return point.ExpeditionTimeRemaining <= 0;
    }

    private long GetExpeditionTime()
    {
        // expeditiontime is read as seconds after the Unix epoch; e.g. an end at 1000 s with
        // ServerTime at 940 s yields 60, and a past end yields a negative value, which IsEnd
        // treats as finished.
        DateTime t0 = new DateTime(1970, 1, 1);
        DateTime t1 = t0.AddSeconds(point.expeditiontime);
        return Convert.ToInt64((t1 - TimeManager.Instance.ServerTime).TotalSeconds);
    }


    public float DelayTime
    {
        get;
        set;
    }
    public float RepeatInterval
    {
        get;
        set;
    }
    public float RepeatTime
    {
        get;
        set;
    }
    public bool IsDoOnce
    {
        get;
        set;
    }
}
