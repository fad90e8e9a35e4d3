/*
 * Binds the PvpAnimationUI singleton to this controller in Enter and keeps the RaidMediator. It
 * registers no network handlers. Its one action moves to BattleUI and opens that screen's dialog.
 */
using UnityEngine;
using Game.UI;
using NetProto;

public class PvpAnimationUIController : Controller
{
	/// <summary>
	/// The mediator.
	/// </summary>
	private RaidMediator mediator;
    private PvpAnimationUI uiInstance;

	public PvpAnimationUIController()
	{

	}

	/// <summary>
	/// 进入controller
	/// </summary>
	/// <param name="m">M.</param>
	public override void Enter(IMediator m)
	{		
		base.Enter(m);
		mediator = m as RaidMediator;
        uiInstance = UIBase<PvpAnimationUI>.Instance;
        //注册ui与controller消息
        uiInstance.SetController(this);
	}

		
	public override void Exit()
	{
		base.Exit();
	}

	protected override void OnRegisterNetHandler()
	{
        
	}


    /// <summary>
    /// 发送进入战斗场景事件
    /// </summary>
    public void SendBattleStartEvent()
    {
        // Forward runs before the dialog trigger, so the dialog opens on the BattleUI that has
        // just become current.
        UIManager.Instance.Forward(UIBase<BattleUI>.Instance);
        UIBase<BattleUI>.Instance.TiggerOpenDialog();
    }
       
}
