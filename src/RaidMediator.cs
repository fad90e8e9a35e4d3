/*
 * Runs a live PvP battle. Enter sets up the camp grids and points BattleTool and BattleUI at one
 * shared RaidController. It then shows BattleUI and the enemy port UI, starts frame events with
 * true, and enters the input, point-select, battle-start, battle-ending, battle and enemy port
 * controllers. Exit leaves them and clears frame events. BattleEnd hides BattleUI and hands the
 * result to the ending controller.
 */
using Game.Battle;
using Game.UI;
using System.Runtime.Serialization.Formatters.Binary;
using Game.Event;
using Game.Config;

public class RaidMediator : BattleMediator
{
	EnemyPortController enemyPortController = new EnemyPortController();
	PvpSelectPointController pvpSelectPointController = new PvpSelectPointController();
	PvpBattleStartController pvpBattleStartController= new PvpBattleStartController ();
	PvpBattleEndingController pvpBattleEndingController = new PvpBattleEndingController ();


	/// <summary>
	/// The controller is created on first access and reused afterwards, so Enter, Exit and
	/// BattleEnd all work on the same RaidController.
	/// </summary>
	protected override BattleController BattleController {
		get {
			if (battleController == null) {
				battleController = new RaidController ();
			}
            return battleController;
		}
	}

	/// <summary>
	/// The input controller is also created lazily, as a plain BattleInputController.
	/// </summary>
	protected override BattleInputController InputController {
		get {
			if (inputController == null) {
				inputController = new BattleInputController ();
			}
			return inputController;
		}
	}

	public override void Enter ()
	{
		CampGridsManager.Instance.Init();
		BattleTool.Controller = BattleController;
		UIBase<BattleUI>.Instance.BattleType = EnumBattleType.PVP;
		UIBase<BattleUI>.Instance.SetController (BattleController);
		UIManager.Instance.Forward (UIBase<BattleUI>.Instance);
		UIBase<BattleUI>.Instance.SetPvpShowInfo(false);
		// The enemy port UI is shown and its events are registered before any controller enters.
		UIBase<EnemyPortUI>.Instance.SetVisible (true);
		UIBase<EnemyPortUI>.Instance.RegisterEvent ();
		FrameEventCenter.Instance.Init (true);
		InputController.Enter (this);
		pvpSelectPointController.Enter (this);
		pvpBattleStartController.Enter (this);
		pvpBattleEndingController.Enter (this);
		BattleController.Enter (this);
		enemyPortController.Enter (this);
	}

	public override void Exit ()
	{
		BattleController.Exit ();
		InputController.Exit ();
		pvpSelectPointController.Exit();
		pvpBattleStartController.Exit ();
		pvpBattleEndingController.Exit ();
		enemyPortController.Exit ();
		FrameEventCenter.Instance.Clear (); 
	}
	
	public override void BattleEnd (int resultType)
	{
		UIBase<BattleUI>.Instance.SetVisible (false);
		pvpBattleEndingController.BattleEnd (resultType);
	}

	public override void ShowDialog()
	{
	}
}
