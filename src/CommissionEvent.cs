/*
 * Keeps one formation's expedition countdown in line with server time. SetParam must run first: it
 * stores the task and controller, looks up the formation by the task's team id and seeds
 * ExpeditionTime. Each Do recomputes the remaining seconds, IsEnd reports true once that value
 * reaches zero or below, and Complete asks the controller to drop the event for this task.
 */
using NetProto.Proto;
using System;
public class CommissionEvent : ITimeEvent {

	private CommissionController controller;
	private WarZoneTaskDate warZoneTask;
	public FormationProfile formation;

	public void SetParam(WarZoneTaskDate warZoneTask,CommissionController controller)
	{
		this.warZoneTask = warZoneTask;
		this.controller = controller;
		formation = UserManager.Instance.GetFormationProfile (warZoneTask.TeamId);
		formation.ExpeditionTime = GetExpeditionTime ();
	}

	#region implemented abstract members of ITimeEvent
	public float DelayTime {
		get;
		set;
	}
	public bool IsDoOnce {
		get;
		set;
	}
	public float RepeatInterval {
		get;
		set;
	}
	public float RepeatTime {
		get;
		set;
	}
	public void Complete ()
	{
		controller.RemoveTimeEvent (warZoneTask);
	}
	public void Do ()
	{
		formation.ExpeditionTime = GetExpeditionTime ();
	}

	private float GetExpeditionTime()
	{
		DateTime time = new DateTime(1970,1,1);
		DateTime end = time.AddSeconds(warZoneTask.Time);
		// warZoneTask.Time is read as seconds since 1970-01-01, so an end 90 seconds after
		// ServerTime gives 90.0, and an end already passed gives a negative number.
		return (float)(end - TimeManager.Instance.ServerTime).TotalSeconds;
	}
	
	public bool IsEnd ()
	{
		return formation.ExpeditionTime <= 0;
	}
	#endregion
}
