/*
 * Unity component whose public string handlers route each payload to the callback registered for
 * that outcome. Login and logout callbacks are registered separately into five fields. Each
 * handler invokes its callback only when one is set, so a result arriving before registration, or
 * with no handler given, is dropped.
 */
namespace Game.SDK.Login
{
    using System;
    using UnityEngine;

    public class DorteVikLoginListener : MonoBehaviour
    {
        private Action<string> loginCancelCall;
        private Action<string> loginfailCall;
        private Action<string> loginSuccessCall;
        private Action<string> logOutfailCall;
        private Action<string> logOutSuccessCall;

        public void OnLoginCanceled(string data)
        {
            if (this.loginCancelCall != null)
            {
                this.loginCancelCall(data);
            }
        }

        public void OnLoginFailed(string data)
        {
            if (this.loginfailCall != null)
            {
                this.loginfailCall(data);
            }
        }

        public void OnLoginSucceed(string data)
        {
            if (this.loginSuccessCall != null)
            {
                this.loginSuccessCall(data);
            }
        }

        public void OnLogOutFailed(string data)
        {
            if (this.logOutfailCall != null)
            {
                this.logOutfailCall(data);
            }
        }

        public void OnLogOutSucceed(string data)
        {
            if (this.logOutSuccessCall != null)
            {
                this.logOutSuccessCall(data);
            }
        }

        /// <summary>
        /// Each call replaces all three login callbacks, so omitted optional ones are reset to
        /// null.
        /// </summary>
        public void RegisterLoginCallBack(Action<string> successCallBack, Action<string> failedCallBack = null, Action<string> cancelCallBack = null)
        {
            this.loginSuccessCall = successCallBack;
            this.loginfailCall = failedCallBack;
            this.loginCancelCall = cancelCallBack;
        }

        /// <summary>
        /// Replaces both logout callbacks the same way; passing only a success handler clears the
        /// failure handler.
        /// </summary>
        public void RegisterLogOutCallBack(Action<string> successCallBack, Action<string> failedCallBack = null)
        {
            this.logOutSuccessCall = successCallBack;
            this.logOutfailCall = failedCallBack;
        }
    }
}
