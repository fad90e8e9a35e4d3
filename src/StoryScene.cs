/// <summary>
/// Two scenes with fixed names: SimulationScene installs its own mediator, and StoryScene forwards
/// Enter and Exit to a controller.
/// </summary>
public class SimulationScene : PVEScene
{
    private SimulationMediator simMediator = new SimulationMediator();
    public SimulationScene()
    {

    }

    public override void SetMediator()
    {
        // Each call installs the same mediator instance created with the scene.
        mediator = simMediator;
    }

    public override string SceneName
    {
        get { return "SimulationScene"; }
    }
}
public class StoryScene : SceneBase
{
    private StoryContoller controller = new StoryContoller();

    public StoryScene()
    {

    }

    public override string SceneName
    {
        get { return "StoryScene"; }
    }

    public override void Enter()
    {
        controller.Enter(null);
    }

    public override void Exit()
    {
        controller.Exit();
    }
}
