/*
 * Controller lifecycle: Enter with an optional mediator, then Update, Exit and disposal.
 */
using System;

public interface IController : IDisposable
{
    void Enter(IMediator mediator = null);
    void Exit();
    void Update();
}
