/*
 * Counts down the arena season time, one tick per second. When network handlers are registered,
 * the controller reads the arena info from UserManager and schedules a PvpTimeEvent with
 * TimeManager, but only if that info exists and its seasontime is not -1. Each tick of the event
 * decrements seasontime on UserManager's arena data. The event reports its end once that value
 * reaches 0 or less, and Complete then sets it to -1.
 */
#region

using Game;
using Game.Config;
using Game.Event;
using Game.UI;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using UnityEngine;

#endregion

public class PvpTimeController : Controller
{
    bool register;

    public PvpTimeController()
    {
    }

    public override void Enter(IMediator mediator)
    {
        base.Enter(mediator);
    }

    protected override void OnRegisterNetHandler()
    {
        var arenaInfo = Singleton<UserManager>.Instance.GetArenaInfo();
        if (arenaInfo == null)
        {
            return;
        }
        // The value -1 is what Complete writes after a finished countdown, so no new countdown is
        // scheduled for it.
        if (arenaInfo.seasontime == -1)
        {
            return;
        }
        PvpTimeEvent timeEvent = new PvpTimeEvent();
        timeEvent.pvp = arenaInfo;
        timeEvent.DelayTime = 1f;
        timeEvent.RepeatInterval = 1;
        TimeManager.Instance.AddTimeEvent(timeEvent);
    }

    public override void Exit()
    {
        base.Exit();
    }
}
/// <summary>
/// 竞技场赛季倒计时
/// </summary>
public class PvpTimeEvent : ITimeEvent
{
    public arena_basic_info pvp;

    public float DelayTime
    {
        get; set;
    }

    public float RepeatInterval
    {
        get; set;
    }

    public float RepeatTime
    {
        get; set;
    }

    public bool IsDoOnce
    {
        get; set;
    }

    public void Complete()
    {
        Singleton<UserManager>.Instance.Arenadata.AremaInfo.seasontime = -1;
    }

    public void Do()
    {
        Singleton<UserManager>.Instance.Arenadata.AremaInfo.seasontime--;
    }

    public bool IsEnd()
    {
        // With seasontime 3, three Do calls bring it to 0, and the event then reports its end.
        if (Singleton<UserManager>.Instance.Arenadata.AremaInfo.seasontime <= 0)
        {
            return true;
        }
        return false;
    }
}
