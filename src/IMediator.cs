/// <summary>
/// Mediator lifecycle with parameterless Enter, Update and Exit methods.
/// </summary>
public interface IMediator
{
    void Enter();
    void Exit();
    void Update();
}
