/*
 * A timed event that waits until the server time reaches a set moment, then sets
 * SignInUIController.IsClickCloseBtn and marks itself ended.
 */
using UnityEngine;
using Game.UI;
using System;

public class SignInSecondDayRefEvent : ITimeEvent
{
    private TimeSpan offset;
    private DateTime lTime;

    private bool isEnd;
    public bool IsEnd()
    {
        return isEnd;
    }

    public void SetParam(DateTime time)
    {
        lTime = time;
        isEnd = false;

    }

    public void Do()
    {
        // A non-positive offset means the target time has passed; the target then moves to
        // 23:59:59 of the current server day.
        offset = lTime - TimeManager.Instance.ServerTime;
        if (offset.TotalSeconds <= 0)
        {
            SignInUIController.IsClickCloseBtn = true;

            isEnd = true;
            DateTime curTime = TimeManager.Instance.ServerTime;
            lTime = new DateTime(curTime.Year, curTime.Month, curTime.Day, 23, 59, 59);
        }
    }

    public void Complete()
    {

    }

    public float DelayTime { get; set; }
    public float RepeatInterval { get; set; }
    public float RepeatTime { get; set; }
    public bool IsDoOnce { get; set; }
}
