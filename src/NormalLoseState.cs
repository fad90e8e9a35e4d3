/*
 * After losing a normal point battle, reopens the level chapter screen with no chapter set type
 * and zero for its other two arguments.
 */
using UnityEngine;
using Game.UI;
using Game.StateMachine;

public class NormalLoseState : StateBase {

	protected override void OnEnter()
	{
		UDebug.Log("NormalLoseState");
		UIBase<LevelChapterUI>.Instance.OpenUI( EnumChapterSetType.None,0, 0);
	}


	protected override void OnExit()
	{
	}

	
	protected override void OnRun()
	{
	}

	protected override bool IsUnderPreCondition() { 
		return CampMediator.CampaignState == EnumCampaignState.PointLose; 
	}
}
