/*
 * Restores the PvP screen when an arena battle exits: the UI stack is reset to it and its page is
 * chosen from the formation screen's CurHard.
 */
using UnityEngine;
using Game.UI;
using Game.Config;
using Game.Event;
using Game.StateMachine;

public class ArenaState : StateBase {
	
	protected override void OnEnter ()
	{
		UDebug.Log ("竞技场退出");
		
		UIManager.Instance.ResetTo (UIBase<PvpUI>.Instance);
		
		PvpUI.PageState state = PvpUI.PageState.None;
		
		// CurHard 0 gives None, 1 gives Middle and 2 gives Right; any other value keeps None.
		if (UIBase<PVPFormationTeamUI>.Instance.CurHard == 0)
			state = PvpUI.PageState.None;
		else if (UIBase<PVPFormationTeamUI>.Instance.CurHard == 1)
			state = PvpUI.PageState.Middle;
		else if (UIBase<PVPFormationTeamUI>.Instance.CurHard == 2)
			state = PvpUI.PageState.Right;
		
		UIBase<PvpUI>.Instance.RestState (state);
	}
	
	protected override void OnExit ()
	{
	}
	
	protected override void OnRun ()
	{
	}
	
	protected override bool IsUnderPreCondition() { 
		return CampMediator.CampaignState == EnumCampaignState.AreanExit; 
	}
}
