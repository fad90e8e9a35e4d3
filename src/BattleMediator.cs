/*
 * Links the battle UI, input handling and the battle controller for a battle scene. Enter wires
 * the lazily created controllers together, shows the battle UI and sets its InitOver flag; Update
 * ticks input and then battle each frame; Exit undoes these steps and clears InitOver. The other
 * public methods forward requests such as ship selection, converge targets, fleet moves and skills
 * to the input or battle controller, and some also update tips on the battle UI. Subclasses change
 * behaviour by overriding the controller properties and Enter, Exit and BattleEnd.
 */
using System;
using UnityEngine;
using Game.UI;
using Game.Battle;

public class BattleMediator : IMediator
{
    protected BattleEndingController endingController;
    protected Game.Battle.BattleInputController inputController;

    protected BattleController battleController;

    public BattleMediator()
    {
    }

    /// <summary>
    /// Created on first access and then reused, so Enter, Update and Exit all act on one input
    /// controller.
    /// </summary>
    protected virtual Game.Battle.BattleInputController InputController { 
        get 
        {
            if (inputController == null)
            {
                inputController = new Game.Battle.BattleInputController();
            }
            return inputController; 
        } 
    }
    /// <summary>
    /// Created on first access and then reused. Every method here goes through this property rather
    /// than the field, so an override replaces the controller everywhere.
    /// </summary>
    protected virtual BattleController BattleController {
        get { 
            if (battleController == null)
            {
                battleController = new BattleController();
            }
            return battleController;
        } 
    }
    /// <summary>
    /// Always returns the ending controller built with the object; the first access also copies it
    /// into endingController.
    /// </summary>
    protected virtual BattleEndingController EndingController { 
        get { 
            if (endingController == null)
            {
                endingController = battleEndingController;
            }
            return battleEndingController; 
        } 
    }

    protected Game.Battle.BattleEndingController battleEndingController = new Game.Battle.BattleEndingController();

    /// <summary>
    /// BattleTool.Controller is set before the UI receives the controller and before any controller
    /// enters. InitOver is set last, once all controllers have entered.
    /// </summary>
    public virtual void Enter()
    {
        Game.Battle.BattleTool.Controller = this.BattleController;
        UIBase<BattleUI>.Instance.BattleType = EnumBattleType.PVE;


        UIBase<BattleUI>.Instance.SetController(this.BattleController);
        UIManager.Instance.Forward(UIBase<BattleUI>.Instance);
        FrameEventCenter.Instance.Init(false);
        InputController.Enter(this);
        this.BattleController.Enter(this);
        EndingController.Enter(this);
        UIBase<BattleUI>.Instance.InitOver = true;
    }

    /// <summary>
    /// Each frame, input is processed before the battle controller updates, so the battle
    /// controller sees this frame's input.
    /// </summary>
    public void Update()
    {
        InputController.Update();
        this.BattleController.Update();
    }

    /// <summary>
    /// Controllers exit in the order battle, ending, input. Clearing InitOver leaves the UI marked
    /// uninitialised until the next Enter.
    /// </summary>
    public virtual void Exit()
    {
        this.BattleController.Exit();
        EndingController.Exit();
        InputController.Exit();
        FrameEventCenter.Instance.Clear();
        UIBase<BattleUI>.Instance.InitOver = false;
    }

    public void OnSelectShip(Game.Battle.IUnitController unit)
    {
        InputController.OnSelectShip(unit);
    }

    public Game.Battle.IUnitController CurSelectShip()
    {
        return InputController.CurSelectShip();
    }

    public void OnCancelSelectShip(Game.Battle.IUnitController unit)
    {
        InputController.OnCancelSelectShip();
    }

    public void OnCancelConvertShip()
    {
        InputController.OnUnselectConvergeTarget();
    }

    public virtual void BattleEnd(int resultType)
    {
        EndingController.BattleEnd(resultType);
        UIBase<BattleUI>.Instance.SetVisible(false, 0);
    }

    public void UseSkill(Game.Battle.ISkill skill)
    {
        InputController.UseSkill(skill);
    }

    public void SetSelectShip(Game.Battle.IUnitController ship)
    {
        this.BattleController.SelectedShip = ship;
    }

    public void SetConvergeTarget(Game.Battle.IUnitController ship)
    {
        // The same ship goes to the battle controller and to the UI tip, so the tip shows the unit
        // that was just set as target.
        this.BattleController.SetConvergeTarget(ship);
        UIBase<BattleUI>.Instance.ShowConverageTip(ship);
    }

    public bool CanSetConvergeTarget()
    {
        return this.BattleController.CanSetConvergeTarget();
    }

    public void SetFleetMovePosition(Vector3 position, Action calback)
    {
        this.BattleController.SetMovePosition(position, calback);
    }

    /// <summary>
    /// Counterpart of SetConvergeTarget: it clears the target on the battle controller and hides
    /// that ship's tip.
    /// </summary>
    internal void CancelConvergeTarget(IUnitController ship)
    {
        this.BattleController.CancelConvergeTarget(ship);
        UIBase<BattleUI>.Instance.HideConverageTip(ship);
    }

    public virtual void ShowDialog()
    {
        UIBase<BattleUI>.Instance.TiggerOpenDialog();
    }

}
