/*
 * Backs CommissionTeamUI2: Enter stores the mediator as a CampMediator and registers with the UI
 * singleton. SendExecuteWarZone records the war zone, task position and team in UserManager as it
 * sends the execute request. Camera, model parent, star background and long-press wiring are
 * passed to the mediator. Here the large ship icon comes from the ship figure config. The
 * remaining helpers derive leader level, member count, level progress and an hh:mm:ss string from
 * profiles.
 */
using Game.UI;
using UnityEngine;
using Game.Config;
using Summoner;
using Game.Event;
using UnityEngine.UI;
using NetProto.Api;
using NetProto;

public class CommissionTeamController2 : Controller {
	private CampMediator mediator;
	
	public override void Enter (IMediator m)
	{
		base.Enter (m);
		// A non-CampMediator m leaves mediator null, and every forwarding method below would then
		// throw.
		mediator = m as CampMediator;
		UIBase<CommissionTeamUI2>.Instance.SetController(this);
	}

	public override void Exit ()
	{
		base.Exit ();
	}

	protected override void OnRegisterNetHandler ()
	{
	}

	public void SendExecuteWarZone(int warZoneId,int warZoneTaskPos,int teamId) {
		UserManager.Instance.CurrentWarZoneId = warZoneId;
		UserManager.Instance.CurrentWarZoneTaskPos = warZoneTaskPos;
		UserManager.Instance.CurrentCommissionTeamId = teamId;
		NetProto.Proto.execute_warzone_task proto = new NetProto.Proto.execute_warzone_task();
		proto.warzone_id = (uint)warZoneId;
		// Both values are narrowed to bytes, so they must lie within 0–255.
		proto.pos = (byte)warZoneTaskPos;
		proto.team = (byte)teamId;
		NetCore.Instance.Send(ENetMsgId.expedition_execute_warzone_task_req,proto);
	}

	
	public void SwitchToCommissionUI() {
		
		EventCenter.Instance.SendEvent(EnumEventType.GetUnlockWarZoneInfo);
	}
	
	public Camera GetShipFormationCamer() {
		return mediator.GetShipFormationCamera();
	}
	
	public GameObject GetShipModelParent() {
		return mediator.GetShipModelParent();
	}

	public void GetShipBGIconByStarts(Image gradientScript,int starNum) {
		
		mediator.GetShipBGSpriteNameByStarts(gradientScript,starNum);
	}

	public Sprite GetShipBigIconByFigureId(int figureId) {
		// The figure id is looked up in DataCenter's ShipFigureConfig, and the sprite named by its
		// iconMax is loaded synchronously.
		ShipFigureConfig shipFigureConfig = Singleton<DataCenter>.Instance.GetConfigData<ShipFigureConfig>(figureId);        
		return AssetManager.LoadSpriteSync(shipFigureConfig.iconMax);
	}

	public int GetTeamLeaderLevel(int teamId) {
		// Returns 0 when no formation exists for the byte-cast team id.
		FormationProfile fp = UserManager.Instance.GetFormationProfile((byte)teamId);
		if(fp == null)return 0;
		WarShipProfile wsp = null;
        for (int i = 0; i < fp.WarshipGroup.Count; i++)
        {
            // The first ship in pit 1 is taken as leader, and its Level is the result; without one
            // the result is 0.
            if(fp.WarshipGroup[i].PitNum == 1)
			{
				wsp = fp.WarshipGroup[i];
				break;
			}
		}
		if(wsp == null)return 0;
		return (int)wsp.Level;
	}

	/// <summary>
	/// 获取编队的舰船数
	/// </summary>
	/// <param name="teamId">编队id</param>
	public int GetTeamMemberCount(int teamId) {
		FormationProfile fp = UserManager.Instance.GetFormationProfile((byte)teamId);
		if(fp == null)return 0;
		return fp.WarshipGroup.Count;
	}

	public float GetShipExpByShip(WarShipProfile ship) {
		uint lastLevel = ship.GetThisLevelMaxExp(ship.Level-1);
		float thisLevelExp = ship.CurrentMaxExp;
		
		if (thisLevelExp != 0)
		{
			// Progress inside the level: previous cap 100, CurrentMaxExp 300 and CurrentExp 250
			// give (250−100)/(300−100) = 0.75; a zero CurrentMaxExp returns 0 unchanged.
			thisLevelExp = 1f * (ship.CurrentExp-lastLevel)/(thisLevelExp-lastLevel);
		}
		return thisLevelExp;
	}

	public string GetTimeString(int totalSeconds) {
		// For example, 59 seconds gives "00:00:59" and 3600 gives "01:00:00"; hours keep growing
		// past 24.
		int hour = totalSeconds/3600;
		int minute = (totalSeconds%3600)/60;
		int second = (totalSeconds%3600)%60; 
		return (hour < 10?"0"+hour:hour.ToString() )+ ":"  + (minute <10?"0"+minute:minute.ToString()) +":"+(second<10?"0"+second:second.ToString());
	}

	public void ButtonClickAndLongPress(GameObject go, CampMediator.OnButtonListener onLongPress) {
		mediator.ButtonClickAndLongPress(go,onLongPress);
	}

}
