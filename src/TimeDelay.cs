/*
 * Runs delayed callbacks on a single lazily created TimeDelay object. Registered adds a timer to
 * All and its three arguments to use; these two lists are parallel, index i in each belonging to
 * the same registration. Timers only count down when TimedelyUpdata is called with the elapsed
 * time; an expired timer invokes its callback with its stored arguments and is removed from both
 * lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class TimeDelay : MonoBehaviour
{
    private static TimeDelay mInstance = null;

    public delegate void TimeCallBack(object pram1, object pram2, object pram3);

    List<TimerManger> All = new List<TimerManger>();

    List<TimeUse> use = new List<TimeUse>();

    /// <summary>
    /// 实例化dely
    /// </summary>
    /// <returns>返回实例</returns>
    public static TimeDelay GetInstance()
    {
        // The first call creates a GameObject named "Dely" to hold the component; later calls
        // return the same instance.
        if (mInstance == null)
        {
            GameObject DelyObj = new GameObject("Dely");
            mInstance = DelyObj.AddComponent<TimeDelay>();
        }

        return mInstance;
    }

    /// <summary>
    /// 数据,需要传入update的每帧事件1s传1次
    /// </summary>
    /// <param name="dt">每帧时间</param>
    public void TimedelyUpdata(float dt)
    {
        if (All.Count > 0)
        {
            for (int i = 0; i < All.Count; i++)
            {
                All[i].Time = All[i].Time - dt;
                if (All[i].Time <= 0)
                {
                    // Arguments come from use[i], which relies on both lists staying in step.
                    All[i].mTimeCall(use[i].pram1, use[i].pram2, use[i].pram3);
                    All.Remove(All[i]);
                    use.Remove(use[i]);
                }
            }
        }
    }
    /// <summary>
    /// 定时操作 
    /// </summary>
    /// <param name="time">时间，秒为单位</param>
    /// <param name="call">回调false</param>
    public void Registered(float time, TimeDelay.TimeCallBack call, object parm1, object parm2, object parm3)
    {
        //去重
        if (All.Count > 0)
        {
            // If a timer with the same callback and the same first argument (compared with ==,
            // reference equality for object) exists, it is removed and nothing is added, so a
            // repeat registration cancels the earlier one.
            for (int i = 0; i < All.Count; i++)
            {
                if (use[i].pram1 == parm1 && All[i].mTimeCall == call)
                {
                    All.Remove(All[i]);
                    use.Remove(use[i]);
                    return;
                }
            }
        }

        var timerManger = new TimerManger();
        timerManger.Time = time;
        timerManger.mTimeCall = call;

        TimeUse tus = new TimeUse();
        tus.pram1 = parm1;
        tus.pram2 = parm2;
        tus.pram3 = parm3;
        use.Add(tus);

        All.Add(timerManger);
    }


    public class TimerManger
    {
        public TimeCallBack mTimeCall;

        public float Time;
    }

    public class TimeUse
    {
        public object pram1;
        public object pram2;
        public object pram3;
    }
}
