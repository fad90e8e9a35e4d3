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

	/// <summary>
	/// Replays use the same RaidController type as live PvP.
	/// </summary>
	protected override BattleController BattleController
	{
		get {
			if (battleController == null) {
				battleController = new RaidController ();
			}
			return battleController;
		}
	}

	protected override BattleInputController InputController
	{
		get {
			// Input always comes from the replay controller, not a new BattleInputController.
			return replayInput;
		}
	}

	public override void Enter ()
	{
		CampGridsManager.Instance.Init();
		BattleTool.Controller = BattleController;
		UIBase<BattleUI>.Instance.BattleType = EnumBattleType.PVP_Replay;
		UIBase<BattleUI>.Instance.SetController (BattleController);

        // An earlier replay's battle UI still on the stack is gone back to instead of being replaced.
        if (UIManager.Instance.HasUI(UIBase<BattleUI>.Instance))
        {
            UIManager.Instance.Backward(true, UIBase<BattleUI>.Instance);
        }
        else
        {
            UIManager.Instance.Replace(UIBase<BattleUI>.Instance);
        }
		FrameEventCenter.Instance.Init (false);
		InputController.Enter (this);
		// All four battle buttons are disabled while a replay plays.
		UIBase<BattleUI>.Instance.SetButtonIsClick (false, false, false, false);
		BattleController.Enter (this);

	}
	
	/// <summary>
	/// The replay input controller is not exited here.
	/// </summary>
	public override void Exit ()
	{
		BattleController.Exit ();
		enemyPortController.Exit ();
		FrameEventCenter.Instance.Clear (); 
	}
	
	public override void BattleEnd (int resultType)
	{
		UIBase<BattleUI>.Instance.SetVisible (false);
		// Back to the port the log was opened from, in its view, with the log open over it again.
		GameSceneManager.Instance.LoadSceneAsync(GameSceneManager.BuildingPortScene, false, () =>
		{
			CameraController.Instance.ResetCampCameraPos();
			UIManager.Instance.Forward(UIBase<BattleLogUI>.Instance);
		}, "LoadingScene");
	}

	public override void ShowDialog()
	{
	}
}
