/*
 * Timed event that fills a building's resource store one unit per Do until it reaches
 * HarvestLimit, then removes itself from the controller.
 */
using Game.Event;

public class BuildingHarvestEvent : ITimeEvent
{
	private BuildingProfile building;
	private BuildingController controller;

	public bool IsEnd ()
	{
		return building.StoredResource >= building.HarvestLimit;
	}
	
	public void SetParam(BuildingProfile build, BuildingController c)
	{
		this.building = build;
		this.controller = c;
	}
	
	public void Do ()
	{
		// HarvestResource is sent only when the store goes from empty to one.
		if (building.StoredResource == 0)
		{
			EventCenter.Instance.SendEvent(EnumEventType.HarvestResource, building);
		}
		building.StoredResource += 1;
	}
	
	public void Complete ()
	{
		controller.RemoveHarvestEvent(building);
	}

	public float DelayTime {get;set;}
	public float RepeatInterval {get;set;}
	public float RepeatTime {get;set;}
	public bool IsDoOnce {get;set;}
}
