/// <summary>
/// Binds the dormitory talk UI to this controller on entry; Exit only runs the base controller's
/// exit.
/// </summary>
public class DormitoryTalkUIController : Controller
{
    public override void Enter(IMediator m)
    {
        base.Enter(m);
        Game.UI.UIBase<DormitoryTalkUI>.Instance.SetController(this);
    }

    public override void Exit()
    {
        base.Exit();
    }
}
