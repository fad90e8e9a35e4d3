/*
 * Drives the login scene. The server controller is entered before the login controller and exited
 * before it, and there is no per-frame work.
 */
using Game.UI;
using UnityEngine;

public class LoginMediator:IMediator 
{
	LoginController loginController 	= new LoginController ();
    ServerController serverController = new ServerController();
    public LoginMediator()
	{
	}

    public void Enter ()
	{
        serverController.Enter(this);
        loginController.Enter (this);
	}

	public void Update()
	{}

	public void Exit()
	{
        serverController.Exit();
        loginController.Exit();    
    }
}
