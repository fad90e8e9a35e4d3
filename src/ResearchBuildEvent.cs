/*
 * Counts down an accessory's build as a timed event. Each Do takes one from ProduceTime, and IsEnd
 * reports true once it reaches zero or below. SetParam must be called first to supply the profile
 * and the ResearchController. Complete sets the time to -1, removes the event from the controller
 * and moves a Building accessory to NeedConfirm. It then sends the dock flag, which is true when
 * anything can be harvested or confirmed.
 */
using Game.Event;
using UnityEngine;

public class ResearchBuildEvent : ITimeEvent
{
    private AccessoriesProfile Profile;
    private ResearchController controller;
    Game.Event.GameEvent mEvent = new GameEvent();

    #region 属性访问器
    public AccessoriesProfile Accessories
    {
        get { return Profile; }
    }
    #endregion

    #region 公共方法
    public bool IsEnd()
    {
        return Profile.ProduceTime <= 0;
    }

    public void SetParam(AccessoriesProfile mshipProfile, ResearchController mController)
    {
        Profile = mshipProfile;
        this.controller = mController;
    }

    public void Do()
    {
        Profile.ProduceTime = Profile.ProduceTime - 1;
    }

    public void Complete()
    {
        Profile.ProduceTime = -1;
        controller.RemoveBuildingEvent(Profile);
        mEvent.Param = true;
        if (Profile.CurrentState == (int)AccessoriesProfile.State.Building)
        {
            Profile.CurrentState = (int)AccessoriesProfile.State.NeedConfirm;

        }
        bool isHasStation = ResearchController.CheckCanHarvestAccesst() || DockBuildController.IsShipConfirm();
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.DockFlag, isHasStation, 0f);
    }
    #endregion

    #region ITimeEvent
    public float DelayTime { get; set; }
    public float RepeatInterval { get; set; }
    public float RepeatTime { get; set; }
    public bool IsDoOnce { get; set; }
    #endregion
}
