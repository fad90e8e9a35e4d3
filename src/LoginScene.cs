/*
 * Login scene: entry makes the update UI visible and shows login info before starting the login
 * mediator; exit stops the mediator, then hides and unloads that UI.
 */
using UnityEngine;

public class LoginScene : SceneBase
{
    private LoginMediator mediator = new LoginMediator();

    public override string SceneName
    {
        get { return "LoginScene"; }
    }
    public override void Enter()
    {
        if (!UpdateUI.Instance.IsVisible)
        {
            UpdateUI.Instance.SetVisible(true);
        }
        UpdateUI.Instance.ShowLoginInfo();
        mediator.Enter();
    }

    public override void Exit()
    {
        mediator.Exit();

        UpdateUI.Instance.SetVisible(false);
        UpdateUI.Instance.UnLoad();
    }
}
