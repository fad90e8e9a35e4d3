/// <summary>
/// Timer event for a random activity point. SetParm binds the point and controller, each Do lowers
/// the point's PointEndTime by one, and IsEnd is true once it reaches zero or below. Complete calls
/// PointTimeEnd and removes this event through the controller's random-point dictionary.
/// </summary>
public class ActivityRandomPointEvent : ITimeEvent
{
    private ActivityChapterController controller;
    private ActivityChapterData.PointData point;

    public ActivityRandomPointEvent()
    {

    }

    public void SetParm(ActivityChapterData.PointData data, ActivityChapterController _control)
    {
        point = data;
        controller = _control;

        RepeatInterval = 1;
        DelayTime = 1;
    }

    public void Complete()
    {
        point.PointTimeEnd();
        controller.RemoveRandomPointTimeEvent(point.nodeid);
    }

    public void Do()
    {
        point.PointEndTime -= 1;
    }

    public bool IsEnd()
    {
        return point.PointEndTime <= 0;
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
