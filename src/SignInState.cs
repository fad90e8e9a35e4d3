/*
 * Opens the sign-in activity page, hiding the camp screen first. This happens at the idle camp
 * screen when sign-in should open, with no forced guide, no unlock pending and the sally screen
 * hidden.
 */
using UnityEngine;
using Game.UI;
using Game.StateMachine;

public class SignInState : StateBase {

	protected override void OnEnter(){
		
		UIBase<CampUI>.Instance.SetVisible(false);
		UIBase<ActivityFramUI>.Instance.EnterActivityFramUI(1);
	}
	
	protected override void OnExit(){}
	
	protected override void OnRun(){}
	
	protected override bool IsUnderPreCondition() {
		return  (CampMediator.CampaignState == EnumCampaignState.None||CampMediator.CampaignState == 0) 
				&& !GuideController.Instance.IsInForceGuide && UIBase<CampUI>.Instance.IsVisible 
				&& SignInUIController.IsOpenSignInUI ()&& !CampUI.CheckIsHaveUnlockFun() && !UIBase<SallyUI>.Instance.IsVisible; 
	}
}
