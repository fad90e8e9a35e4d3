/*
 * Adds no state, UI binding or network handlers; Enter, Exit and handler registration only call
 * the base Controller.
 */
using UnityEngine;

using Game;

using NetProto;
using NetProto.Api;
using NetProto.Dispatcher;
using NetProto.Proto;

using Game.Config;
using Game.UI;

public class PvpArenaEndingController : Controller
{

	/// <summary>
	/// 进入controller
	/// </summary>
	/// <param name="m">M.</param>
	public override void Enter(IMediator m)
	{			
		base.Enter(m);
	}

		
	public override void Exit()
	{
		base.Exit();
	}

	protected override void OnRegisterNetHandler()
	{
		base.OnRegisterNetHandler();
	}

}
