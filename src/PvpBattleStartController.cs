/*
 * Binds PvpBattleStartUI on Enter and registers no network handlers. When asked, it switches to
 * BattleUI in PvP mode, hides the enemy port UI, broadcasts BattleStartReady and opens the battle
 * dialog.
 */
using Game.Battle;
using Game.Config;
using Game.Event;
using Game.UI;
using NetProto;
using NetProto.Api;
using NetProto.Dispatcher;
using NetProto.Proto;
using UnityEngine;

public class PvpBattleStartController : Controller
{
    RaidMediator mediator;
    PvpBattleStartUI uiInstance;

    public PvpBattleStartController()
    {

    }

    public override void Enter(IMediator m)
    {
        base.Enter(m);
        mediator = m as RaidMediator;
        uiInstance = UIBase<PvpBattleStartUI>.Instance;
    
        uiInstance.SetController(this);
    }

    public override void Exit()
    {
        base.Exit();
    }

    protected override void OnRegisterNetHandler()
    {

    }

    public void SendBattleStartEvent()
    {
        UIBase<BattleUI>.Instance.isStartPvpBattle = true;
        UIManager.Instance.Forward(UIBase<BattleUI>.Instance);
        UIBase<EnemyPortUI>.Instance.SetVisible(false, 0);
        // RaidController.OnStartBattle listens for this event to spawn fleets and unpause. It
        // fires before the dialog opens.
        Game.Event.EventCenter.Instance.SendEvent(EnumEventType.BattleStartReady, new GameEvent());

        UIBase<BattleUI>.Instance.TiggerOpenDialog();
    }


}
