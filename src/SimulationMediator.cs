/*
 * Runs a simulation battle whose controller depends on SciamachyController.SimulationType. Defend,
 * Drag and Boss each get a controller that is created on first use, cached per type and written
 * into the inherited battleController field on every read. Enter wires that controller into
 * BattleTool and the battle UI, shows the UI, then starts frame events and the input, battle and
 * ending controllers in that order. BattleEnd passes the result to the ending controller and hides
 * the battle UI.
 */
using Game.Battle;
using Game.UI;

public class SimulationMediator : BattleMediator
{
    SimulationDragController dragController;
    SimulationDefendController defendController;
    SimulationBossController bossController;
    private SimulationEndingController simulationEndingController = new SimulationEndingController();

    public SimulationMediator()
    {
    }

    protected override BattleController BattleController
    {
        get
        {
            // A type outside the three cases leaves battleController unchanged, so the getter
            // returns the last chosen controller, or null.
            switch (SciamachyController.SimulationType)
            {
                case Game.Config.EnumSciamachyType.Defend:
                    if (defendController == null)
                    {
                        defendController = new SimulationDefendController();
                    }
                    battleController = defendController;
                    break;
                case Game.Config.EnumSciamachyType.Drag:
                    if (dragController == null)
                    {
                        dragController = new SimulationDragController();
                    }
                    battleController = dragController;
                    break;
                case Game.Config.EnumSciamachyType.Boss:
                    if (bossController == null)
                    {
                        bossController = new SimulationBossController();
                    }
                    battleController = bossController;
                    break;
            }

            return battleController;
        }
    }

    protected override BattleEndingController EndingController
    {
        get
        {
            // The simulation ending controller is installed only while the inherited field is
            // still null.
            if (endingController == null)
            {
                endingController = simulationEndingController;
            }

            return endingController;
        }
    }

    private EnumBattleType GetUIBattleType()
    {
        switch (SciamachyController.SimulationType)
        {
            case Game.Config.EnumSciamachyType.Defend:
                return EnumBattleType.SIMULATIONDEFEND;
            case Game.Config.EnumSciamachyType.Drag:
                return EnumBattleType.SIMULATIONDRAG;
            case Game.Config.EnumSciamachyType.Boss:
                return EnumBattleType.SIMULATIONBOSS;
        }

        // Unmatched types fall back to the Defend UI layout.
        return EnumBattleType.SIMULATIONDEFEND;
    }

    public override void Enter()
    {
        BattleTool.Controller = BattleController;

        UIBase<BattleUI>.Instance.BattleType = GetUIBattleType();

        UIBase<BattleUI>.Instance.SetController(BattleController);

        // If the battle UI is already open, Backward returns to it instead of pushing it again
        // with Forward.
        if (UIManager.Instance.HasUI(UIBase<BattleUI>.Instance))
        {
            UIManager.Instance.Backward(true, UIBase<BattleUI>.Instance);
        }
        else
        {
            UIManager.Instance.Forward(UIBase<BattleUI>.Instance);
        }

        FrameEventCenter.Instance.Init();
        InputController.Enter(this);
        BattleController.Enter(this);
        EndingController.Enter(this);
    }

    public override void BattleEnd(int resultType)
    {
        EndingController.BattleEnd(resultType);
        UIBase<BattleUI>.Instance.SetVisible(false);
    }
}
