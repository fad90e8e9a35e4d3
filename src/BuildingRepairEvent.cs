/*
 * Timed event that counts RepairLeftTime down by one per Do and, at zero, restores full HP and
 * removes itself from the controller.
 */
using Game.Event;

public class BuildingRepairEvent : ITimeEvent
{
	private BuildingProfile building;
	private BuildingController controller;
	
	public bool IsEnd ()
	{
		return building.RepairLeftTime == 0 ? true : false;
	}
	
	public void SetParam(BuildingProfile build, BuildingController c)
	{
		this.building = build;
		this.controller = c;
	}
	
	public void Do ()
	{
		//每秒加1血，那么满血时间就出来了
		building.RepairLeftTime -= 1;
	}
	
	public void Complete ()
	{
		building.CurrentHp = building.MaxHp;
		controller.RemoveBuildingEvent(building);

		// Sending BuildingHurt at full HP makes BuildingEffect clear the building's smoke; the
		// can-upgrade notice follows only if the controller allows it.
		EventCenter.Instance.SendEvent(EnumEventType.BuildingHurt, building);

		if(controller.IsCanUpgrade(building))
		{
			EventCenter.Instance.SendEvent(EnumEventType.BuildingCanUpgrade, building);
		}
	}
	
	public float DelayTime {get;set;}
	public float RepeatInterval {get;set;}
	public float RepeatTime {get;set;}
	public bool IsDoOnce {get;set;}
}
