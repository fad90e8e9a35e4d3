/*
 * Default camp state: it re-enters the guide and goes back on the UI stack to the camp screen.
 */
using UnityEngine;
using Game.UI;
using Game.StateMachine;

public class NoneState : StateBase {
	
	protected override void OnEnter ()
	{
		GuideController.Instance.Enter(null);
		UIManager.Instance.Backward (true,UIBase<CampUI>.Instance);
	}
	
	protected override void OnExit ()
	{
	}
	
	protected override void OnRun ()
	{
	}
	
	protected override bool IsUnderPreCondition() { 
		return CampMediator.CampaignState == EnumCampaignState.None; 
	}
}
