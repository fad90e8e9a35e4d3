/*
 * Binds the WarShipDetailUI singleton to this controller on entry and keeps the camp mediator;
 * exit runs only the base cleanup.
 */
using Game;
using UI = Game.UI;

public class WarShipDetailController : Controller
{
    private CampMediator mediator;
    public override void Enter(IMediator m)
    {
        base.Enter(m);
        mediator = m as CampMediator;
        UI.UIBase<WarShipDetailUI>.Instance.SetController(this);
    }

    public override void Exit()
    {
        base.Exit();
    }
}
