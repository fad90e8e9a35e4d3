/// <summary>
/// Binds DormitoryBulletScreenUI to this controller on Enter and reads the current user id from
/// DormitoryController's shared static on every access.
/// </summary>
public class DormitoryBulletScreenUIController : Controller
{
    public override void Enter(IMediator m)
    {
        base.Enter(m);
        Game.UI.UIBase<DormitoryBulletScreenUI>.Instance.SetController(this);
    }

    public override void Exit()
    {
        base.Exit();
    }

    public ulong CurrentUserId
    {
        get
        {
            return DormitoryController.CurrentUserId;
        }
    }
}
