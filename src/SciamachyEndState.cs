/*
 * When a simulated battle exits, goes back to the simulation screen if it is on the UI stack, or
 * pushes it otherwise.
 */
using UnityEngine;
using Game.UI;
using Game.StateMachine;

public class SciamachyEndState : StateBase {

	protected override void OnEnter ()
	{
		UDebug.Log ("模拟战退出");
		if (UIManager.Instance.HasUI (UIBase<SciamachyUI>.Instance))
			UIManager.Instance.Backward (true, UIBase<SciamachyUI>.Instance);
		else
			UIManager.Instance.Forward (UIBase<SciamachyUI>.Instance);
	}

	protected override void OnExit ()
	{
	}

	protected override void OnRun ()
	{
	}

	protected override bool IsUnderPreCondition() { 
		return CampMediator.CampaignState == EnumCampaignState.SciamachyExit; 
	}
}
