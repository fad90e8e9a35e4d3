/*
 * Port building scene: Enter starts its mediator and then pushes the port UI onto the UI manager,
 * while Update and Exit simply forward to the mediator.
 */
using Game.UI;
using UnityEngine;



public class BuildingPortScene : SceneBase
{
    BuildingPortMediator mediator = new BuildingPortMediator();
    public override string SceneName
    {
        get { return "BuildingPortScene"; }
    }

    public override void Enter()
    {
        mediator.Enter();
        UIManager.Instance.Forward(UIBase<PortUI>.Instance);
    }

    public override void Update()
    {
        mediator.Update();
    }

    public override void Exit()
    {
        mediator.Exit();
    }
}
