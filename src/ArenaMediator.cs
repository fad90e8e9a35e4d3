/*
 * Runs an arena battle on top of the shared battle mediator, swapping in an ArenaController and
 * adding an arena ending controller and a PvP animation controller. Enter marks the battle UI as
 * arena and starts everything. Exit tears down the battle, input and animation controllers and
 * clears frame events. BattleEnd hides the battle UI before passing the result code to the arena
 * ending controller.
 */
using UnityEngine;

using Game.UI;

public class ArenaMediator : BattleMediator
{

    private AreanEndingController areanEndingController = new AreanEndingController();
    private PvpAnimationUIController pvpAnimationUIController = new PvpAnimationUIController();
    public ArenaMediator()
    {
    }

    /// <summary>
    /// Creates an ArenaController on first access and stores it in the base field, so every
    /// inherited method that goes through BattleController drives the arena controller.
    /// </summary>
    protected override BattleController BattleController
    {
        get
        {
            if (battleController == null)
            {
                battleController = new ArenaController();
            }
            return battleController; ;
        }
    }
    protected override Game.Battle.BattleInputController InputController
    {
        get
        {
            if (inputController == null)
            {
                inputController = new Game.Battle.BattleInputController();
            }
            return inputController;
        }
    }

    public override void Enter()
    {
        UIBase<BattleUI>.Instance.BattleType = EnumBattleType.ARENA;
        StartBattle();
    }

    /// <summary>
    /// The grids and BattleTool.Controller are set before any controller enters. Frame events are
    /// initialised with true, where the base Enter passes false. The UI is forwarded only after
    /// every controller has entered.
    /// </summary>
    private void StartBattle()
    {
        CampGridsManager.Instance.Init();
        Game.Battle.BattleTool.Controller = this.BattleController;
        FrameEventCenter.Instance.Init(true);
        InputController.Enter(this);
        this.BattleController.Enter(this);
        areanEndingController.Enter(this);
        pvpAnimationUIController.Enter(this);
        UIManager.Instance.Forward(UIBase<BattleUI>.Instance);
    }

    public override void Exit()
    {
        this.BattleController.Exit();
        InputController.Exit();
        pvpAnimationUIController.Exit();
        FrameEventCenter.Instance.Clear();
    }

    /// <summary>
    /// The order is the reverse of the base: the UI is hidden first, then the arena ending
    /// controller gets the result.
    /// </summary>
    public override void BattleEnd(int resultType)
    {
        UIBase<BattleUI>.Instance.SetVisible(false, 0);
        areanEndingController.BattleEnd(resultType);
    }
}
