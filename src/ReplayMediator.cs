/*
 * Plays back a recorded PvP battle. It uses the same RaidController type as live PvP, but input
 * comes from a ReplayInputController and BattleUI runs in replay mode with all four buttons
 * disabled. When the battle ends, CampaignState is set to ShowBattleLog and the camp scene is
 * loaded, where BattleLogState applies.
 */
using Game.Battle;
using Game.UI;
using Game.Event;
using Game.Config;

public class ReplayMediator : BattleMediator
{
	EnemyPortController enemyPortController = new EnemyPortController();
	PvpSelectPointController pvpSelectPointController = new PvpSelectPointController();
	PvpBattleStartController pvpBattleStartController= new PvpBattleStartController ();
	PvpBattleEndingController pvpBattleEndingController = new PvpBattleEndingController ();

	ReplayInputController replayInput = new ReplayInputController();

	protected override BattleController BattleController
	{
		get {
			if (battleController == null) {
				battleController = new RaidController ();
			}
			return battleController;
		}
	}

	/// <summary>
	/// Always returns the single replayInput instance, so the base lazy inputController field is
	/// not used here.
	/// </summary>
	protected override BattleInputController InputController
	{
		get {
			return replayInput;
		}
	}

	public override void Enter ()
	{
		CampGridsManager.Instance.Init();
		BattleTool.Controller = BattleController;
		UIBase<BattleUI>.Instance.BattleType = EnumBattleType.PVP_Replay;
		UIBase<BattleUI>.Instance.SetController (BattleController);

        // If BattleUI is already the current screen, it is only made visible. Otherwise it
        // replaces the current screen rather than being pushed on top.
        if (UIManager.Instance.CurrentUI == UIBase<BattleUI>.Instance)
        {
            UIBase<BattleUI>.Instance.SetVisible(true);
        }
        else
        {
            UIManager.Instance.Replace(UIBase<BattleUI>.Instance);
        }
		// Frame events start with false here, where live PvP passes true.
		FrameEventCenter.Instance.Init (false);
		InputController.Enter (this);
		UIBase<BattleUI>.Instance.SetButtonIsClick (false, false, false, false);
		BattleController.Enter (this);

	}
	
	/// <summary>
	/// The select, start and ending controllers are never entered here, so Exit leaves only the
	/// battle and enemy port controllers.
	/// </summary>
	public override void Exit ()
	{
		BattleController.Exit ();
		// The record's weapons, fitted to the replay's ships, leave the viewer's store with them.
		UserManager.Instance.GetWeaponProfileList ().FindAll (w => w.Slot != null && w.Slot.Owner is ReplayShipProfile)
			.ForEach (w => UserManager.Instance.RemoveWeapon (w.InstanceId));
		enemyPortController.Exit ();
		FrameEventCenter.Instance.Clear (); 
	}
	
	public override void BattleEnd (int resultType)
	{
		UIBase<BattleUI>.Instance.SetVisible (false);
		// The state must be set before the scene load, because the camp scene's BattleLogState
		// checks for ShowBattleLog.
		CampMediator.CampaignState = EnumCampaignState.ShowBattleLog;
		GameSceneManager.Instance.LoadSceneAsync(GameSceneManager.CampScene, false, null, "LoadingScene");
	}
}
