using UnityEngine;
using Game.Config;
using Game.UI;
using Game.StateMachine;

/// <summary>
/// Opens the battle log when the camp scene enters with ShowBattleLog.
/// </summary>
public class BattleLogState : StateBase {
	
	protected override void OnEnter ()
	{
		GuideController.Instance.Enter(null);
		UIManager.Instance.Forward (UIBase<BattleLogUI>.Instance);
	}
	
	protected override void OnExit ()
	{
	}
	
	protected override void OnRun ()
	{
	}
	
	protected override bool IsUnderPreCondition() { 
		return CampMediator.CampaignState == EnumCampaignState.ShowBattleLog; 
	}
}
