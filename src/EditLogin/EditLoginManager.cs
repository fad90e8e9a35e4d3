/*
 * Implements the login-manager contract with an edit UI where a name and password are typed, then
 * hands them to the main LoginManager as third-party login data. Init must run before LoginEnd,
 * because LoginEnd uses the stored manager. OpenUI wires this instance and the controller into the
 * UI singleton before showing it.
 */
namespace EditLogin
{
    using Game.SDK.Login;
    using Game.UI;
    using System;

    /// <summary>
    /// Development login that takes a typed name and password from the edit UI.
    /// </summary>
    public class EditLoginManager : ILoginManager
    {
        private LoginManager login_manager;
        private string password = string.Empty;
        private string user_name = string.Empty;

        public void CloseUI()
        {
            UIBase<EditLoginUI>.Instance.UnLoad();
        }

        public void Exit(Action exitHandle)
        {
            if (exitHandle != null)
            {
                exitHandle();
            }
        }

        public void Init(LoginManager manager)
        {
            this.login_manager = manager;
        }

        /// <summary>
        /// Overwrites both stored fields on every call and forwards them with the Normal account
        /// type; login_manager is still null here if Init was never called.
        /// </summary>
        public void LoginEnd(string name, string pd)
        {
            this.user_name = name;
            // The password sent is the entered one plus a fixed suffix.
            this.password = pd + "YOUR_PASSWORD_SUFFIX";
            this.login_manager.SetThirdLoginData(this.user_name, this.password, LoginAccountType.Normal);
        }

        public void LogOut()
        {
            Singleton<LoginManager>.Instance.OnDisConnectCancelClick();
        }

        public void Login()
        {
        }

        public void OpenUI(LoginController controller)
        {
            UIBase<EditLoginUI>.Instance.SetController(controller);
            UIBase<EditLoginUI>.Instance.SetManager(this);
            // Controller and manager are set before SetVisible, so the UI already holds both
            // references when it appears.
            UIBase<EditLoginUI>.Instance.SetVisible(true, 0);
        }
    }
}
