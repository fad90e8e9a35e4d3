/*
 * Contract for a login backend: initialised with a LoginManager, then login, logout, UI and exit.
 */
using System;
using UnityEngine;

namespace Game.SDK.Login
{
    public interface ILoginManager
    {
        void Init(LoginManager manager);

        void Login();

        void LogOut();

        void OpenUI(LoginController controller);

        void CloseUI();

        void Exit(Action exitHandle);
    }
}
