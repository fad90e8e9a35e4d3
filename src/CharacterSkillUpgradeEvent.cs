/*
 * Counts down a ship's skill slot upgrade as a timed event. SetParam must come first and records
 * whether upgrade time remained. Each Do subtracts 1, and IsEnd holds once the time reaches 0 or
 * less. Complete levels up SkillSlotUpID only if time remained at SetParam, and it always clears
 * IsSkillSlotUpping.
 */
using Game.Config;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using UnityEngine;

public class CharacterSkillUpgradeEvent : ITimeEvent
{
    private WarShipProfile profile;

    private bool upSkillLevel;

    #region ITimeEvent 成员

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

    #endregion

    #region 逻辑
    public void SetParam(WarShipProfile profile)
    {
        this.profile = profile;
        upSkillLevel = profile.SkillSlotUpTime > 0;
    }

    public bool IsEnd()
    {
        return profile.SkillSlotUpTime <= 0;
    }

    public void Do()
    {
        // Example: starting at 3, three calls reach 0 and IsEnd turns true.
        profile.SkillSlotUpTime = profile.SkillSlotUpTime - 1;
    }

    public void Complete()
    {
        if (upSkillLevel)
        {
            profile.UpSkillLevel(profile.SkillSlotUpID);
        }
        profile.IsSkillSlotUpping = false;
    }
    #endregion
}
