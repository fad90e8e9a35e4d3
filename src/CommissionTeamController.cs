/*
 * Backs CommissionTeamUI: Enter keeps the mediator as a CampMediator and registers this controller
 * with the UI singleton, and the forwarding methods later depend on that mediator.
 * SendExecuteWarZone stores the chosen war zone, task position and team in UserManager and sends
 * the execute request in the same call. The other methods turn formation and ship profiles into
 * display values: leader level, member count, progress within the current level and an hh:mm:ss
 * string.
 */
using Game.UI;
using UnityEngine;
using Game.Config;
using Summoner;
using Game.Event;
using UnityEngine.UI;
using NetProto.Api;
using NetProto;

public class CommissionTeamController : Controller {
	private CampMediator mediator;
	
	public override void Enter (IMediator m)
	{
		base.Enter (m);
		// The as-cast gives null when m is not a CampMediator, and the methods that forward to
		// mediator would then throw.
		mediator = m as CampMediator;
		UIBase<CommissionTeamUI>.Instance.SetController(this);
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
		// Position and team go out as bytes, so callers must keep both within 0–255.
		proto.pos = (byte)warZoneTaskPos;
		proto.team = (byte)teamId;
		NetCore.Instance.Send(ENetMsgId.expedition_execute_warzone_task_req,proto);
	}

	
	public void SwitchToCommissionUI() {
		
		EventCenter.Instance.SendEvent(EnumEventType.GetUnlockWarZoneInfo);
	}
	
	public void GetShipBGIconByStarts(Image gradientScript,int starNum) {
		
		mediator.GetShipBGSpriteNameByStarts(gradientScript,starNum);
	}

	public Sprite GetShipBigIconByFigureId(WarShipProfile profile) {
		return AssetManager.LoadSpriteSync(profile.SkinIconMax);
	}

	public int GetTeamLeaderLevel(int teamId) {
		// The team id is cast to byte for the lookup. A missing formation returns 0.
		FormationProfile fp = UserManager.Instance.GetFormationProfile((byte)teamId);
		if(fp == null)return 0;
		WarShipProfile wsp = null;
        for (int i = 0; i < fp.WarshipGroup.Count; i++)
        {
            // The leader is the first ship in pit 1; with no ship in that pit the method returns
            // 0.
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
			// Gives the fraction of the current level already earned; with 100 at the previous
			// cap, CurrentMaxExp 300 and CurrentExp 250, it returns 150/200 = 0.75. A
			// CurrentMaxExp of 0 returns 0.
			thisLevelExp = 1f * (ship.CurrentExp-lastLevel)/(thisLevelExp-lastLevel);
		}
		return thisLevelExp;
	}

	public string GetTimeString(int totalSeconds) {
		// 3725 gives 1 hour, 2 minutes and 5 seconds, formatted "01:02:05"; hours are not capped,
		// so 90000 gives "25:00:00".
		int hour = totalSeconds/3600;
		int minute = (totalSeconds%3600)/60;
		int second = (totalSeconds%3600)%60; 
		return (hour < 10?"0"+hour:hour.ToString() )+ ":"  + (minute <10?"0"+minute:minute.ToString()) +":"+(second<10?"0"+second:second.ToString());
	}

	public void ButtonClickAndLongPress(GameObject go, CampMediator.OnButtonListener onLongPress) {
		mediator.ButtonClickAndLongPress(go,onLongPress);
	}

	
}
