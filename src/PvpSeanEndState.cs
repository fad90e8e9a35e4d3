using UnityEngine;
using Game.UI;
using Game.Event;
using Game.StateMachine;

public class PvpSeanEndState : StateBase {

	protected override void OnEnter(){
		
		// CampUI listens for the event only while it is shown, and shows the hub under the screen.
		UIManager.Instance.Backward (true, UIBase<CampUI>.Instance);
		EventCenter.Instance.SendEvent(EnumEventType.PvpSeanEnd);
	}
	
	protected override void OnExit(){}
	
	protected override void OnRun(){}
	
	protected override bool IsUnderPreCondition() { 
		// Fires the season-end event only on a new season, and only after commission rewards,
		// sign-in and unlock prompts are done.
		return (CampMediator.CampaignState == EnumCampaignState.None||CampMediator.CampaignState == 0) && 
			   (!CommissionController.IsNeedGetReward && !SignInUIController.IsOpenSignInUI () && !CampUI.CheckIsHaveUnlockFun()) && UserManager.Instance.isNewSean(); 
	}
}
