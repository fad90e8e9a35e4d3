/// <summary>
/// Timed event: Do, Complete and IsEnd, plus delay, once and repeat settings.
/// </summary>
public interface ITimeEvent
{
    void Complete();
    void Do();
    bool IsEnd();

    float DelayTime { get; set; }

    bool IsDoOnce { get; set; }

    float RepeatInterval { get; set; }

    float RepeatTime { get; set; }
}
