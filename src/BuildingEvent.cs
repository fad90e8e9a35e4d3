/*
 * Timed event that counts down a building's construction: each Do removes one unit from
 * BuildTLeftime and IsEnd reports completion at exactly zero. Complete finishes the build on the
 * controller and profile, starts harvesting for resource buildings, then notifies listeners and
 * refreshes the resource bar.
 */
using Game.Event;
using Game.UI;
using Manager;

public class BuildingEvent : ITimeEvent
{
	private BuildingProfile building;
	private BuildingController controller;
	private GameEvent mEvent = new GameEvent ();

	public BuildingProfile Building {get{return building;}}

	public bool IsEnd ()
	{
		return building.BuildTLeftime == 0 ? true : false;
	}

	public void SetParam(BuildingProfile build, BuildingController c)
	{
		this.building = build;
		this.controller = c;
	}

	public void Do ()
	{
		building.BuildTLeftime -= 1;
	}

	public void Complete ()
	{
		controller.CheckCanUpgrade();
		controller.RemoveBuildingEvent(building);
		building.OnBuildDone();
		//新版:获取资源只有三个建筑能：金属矿、钛矿和汽矿
		//旧版:原来所有建筑建立时就开始生产资源
		for (int i = 0; i < building.Characteristic.Count; i++)
		{
			// A characteristic containing res starts harvesting, but only while stored resources
			// are below the harvest limit.
			if (building.Characteristic[i].Contains("res") && building.StoredResource < building.HarvestLimit)
			{
				controller.StartHarvestEvent(building, true);
			}
		}
		//这个地方抛出通知会出现先通知建造没资源，后面生成事件才给建造工厂增加的可能
		EventCenter.Instance.SendEvent(EnumEventType.UpdateEngineerBayNum);
		//刷新资源栏
		UIBase<ResourceItemUI>.Instance.UpdateResource();
		// mEvent is one reused GameEvent, so each completion overwrites its Param.
		mEvent.Param = building;
		EventCenter.Instance.SendEvent(EnumEventType.BuildingDone, mEvent);
	}

	public float DelayTime {get;set;}
	public float RepeatInterval {get;set;}
	public float RepeatTime {get;set;}
	public bool IsDoOnce {get;set;}
}
