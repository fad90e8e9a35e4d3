/*
 * Counts down a building's upgrade as a timed event: each Do call takes one from the profile's
 * UpgradeLeftTime, and IsEnd reports done once it reaches exactly zero. SetParam must run before
 * the other methods, since they all read the stored profile and controller. Complete reads the
 * figure's model name before LevelUp, so BuildingUpgradeDone listeners get the old model name,
 * then it removes the event from the controller and sends two notifications.
 */
using UnityEngine;
using Game.Event;
using Game.GridObject;
using Game.Battle;

public class BuildingUpgradeEvent : ITimeEvent
{
    private BuildingProfile building;
    private BuildingController controller;

    public BuildingUpgradeEvent()
    {

    }

    public BuildingProfile Building
    {
        get
        {
            return building;
        }
    }

    public bool IsEnd()
    {
        // Uses exact equality, so a count that starts at 3 ends after three Do calls.
        return building.UpgradeLeftTime == 0;
    }

    public void SetParam(BuildingProfile build, BuildingController c)
    {
        building = build;
        controller = c;
    }

    public void Do()
    {
        building.UpgradeLeftTime -= 1;
    }

    public void Complete()
    {
        Game.Config.ConstructionFigureConfig configData = Game.Config.DataCenter.Instance.GetConfigData<Game.Config.ConstructionFigureConfig>(building.FigureID);
        string oldModelName = configData.model;
        building.LevelUp();

        controller.RemoveBuildingEvent(building);

        
        BuildingUpgradeInfo info = new BuildingUpgradeInfo();
        info.building =  building;
        info.modelName = oldModelName;
        EventCenter.Instance.SendEvent(EnumEventType.BuildingUpgradeDone, info);

        EventCenter.Instance.SendEvent(EnumEventType.UpdateEngineerBayNum, default(GameEvent));
    }

    public float DelayTime
    {
        get;set;
    }

    public float RepeatInterval
    {
        get;set;
    }

    public float RepeatTime
    {
        get;set;
    }

    public bool IsDoOnce
    {
        get;set;
    }
}
