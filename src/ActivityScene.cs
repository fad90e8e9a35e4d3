/*
 * Reuses the PVE scene's camera setup, update and exit handling, but always drives it with the
 * activity mediator.
 */
using UnityEngine;

public class ActivityScene : PVEScene
{
    private ActivityMediator activityMediator = new ActivityMediator(); //协调模块

    public override string SceneName
    {
        get { return "ActivityScene"; }
    }

    public override void SetMediator()
    {
        mediator = activityMediator;
    }
}
