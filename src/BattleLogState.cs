using UnityEngine;
using Game.Config;
using Game.UI;
using Game.StateMachine;

/// <summary>
/// Opens the battle log. ReplayMediator sets ShowBattleLog when a replay ends.
/// </summary>
public class BattleLogState : StateBase {
	
	protected override void OnEnter ()
	{
		GuideController.Instance.Enter(null);
		// The log opens over the camp screen, not over the replay's battle UI left on the stack.
		UIManager.Instance.Backward (true,UIBase<CampUI>.Instance);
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
