/*
 * After losing a destination point battle, reopens the level chapter screen with no chapter set
 * type and zero for its other two arguments.
 */
using UnityEngine;
using Game.UI;
using Game.StateMachine;

public class PivotalLoseState : StateBase {
	
	protected override void OnEnter()
	{
		UDebug.Log("PivotalLoseState");
		UIBase<LevelChapterUI>.Instance.OpenUI( EnumChapterSetType.None,0, 0);
	}
	
	
	protected override void OnExit()
	{
	}
	
	
	protected override void OnRun()
	{}
	
	protected override bool IsUnderPreCondition() { 
		return CampMediator.CampaignState == EnumCampaignState.DestinationLose; 
	}
}
