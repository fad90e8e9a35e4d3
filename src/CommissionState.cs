/*
 * Requests war-zone task reward info when the commission flow may start at the idle camp screen.
 */
using UnityEngine;
using Game.UI;
using Game.Event;
using Game.StateMachine;

public class CommissionState : StateBase {

	protected override void OnEnter(){
		EventCenter.Instance.SendEvent(EnumEventType.GetWarZoneTaskRewardInfo);
	}
	
	protected override void OnExit(){}
	
	protected override void OnRun(){ }
	
	protected override bool IsUnderPreCondition() { 
		if (CommissionController.IsFirstCanDo) 
		{
			if(GuideController.Instance.IsInForceGuide || !CommissionController.IsInCorrectUI) return false;

			if(CampMediator.CampaignState == EnumCampaignState.None||CampMediator.CampaignState == 0)
			{
				if(CommissionController.IsNeedGetReward && !SignInUIController.IsOpenSignInUI () && !CampUI.CheckIsHaveUnlockFun() && !UserManager.Instance.isNewSean())
				{
					CommissionController.IsFirstDoing = true;
					return true;
				}
			}
			
			// IsFirstDoing stays set once the checks pass, so later checks stay true even after
			// the screen state changes. If it never got set, IsFirstCanDo is cleared and later
			// checks return false.
			if(CommissionController.IsFirstDoing)
			{
				return true;
			}
			else
			{
				CommissionController.IsFirstCanDo = false;
				return false;
			}
		}
		else
		{
			return false;
		}
	}
}
