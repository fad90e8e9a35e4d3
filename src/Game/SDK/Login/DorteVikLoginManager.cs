/*
 * Implements the login-manager contract on Android by calling methods on a Java SDK singleton and
 * reacting to its results. Init must run first: it attaches the listener to the SDKListener
 * object, registers this class's handlers, then calls the SDK's init. Login and LogOut only
 * trigger the SDK, and results return through the listener, where a successful login is parsed and
 * sent to the server.
 */
namespace Game.SDK.Login
{
    using NetProto;
    using NetProto.Api;
    using NetProto.Proto;
    using System;
    using UnityEngine;

    public class DorteVikLoginManager : ILoginManager
    {
        private DorteVikLoginListener listener;

        public void CloseUI()
        {
        }

        public void Exit(Action exitHandle)
        {
            // Each call looks up the Java class and its static instance afresh, the same pattern
            // Init, Login and LogOut use.
            new AndroidJavaClass("com.lansavex.warship.sdk.Main").GetStatic<AndroidJavaObject>("instance").Call("exit", new object[0]);
        }

        public void Init(LoginManager manager)
        {
            // Needs a scene object named SDKListener; if none exists, Find returns null and this
            // line throws.
            this.listener = GameObject.Find("SDKListener").AddComponent<DorteVikLoginListener>();
            this.listener.RegisterLoginCallBack(new Action<string>(this.OnLoginSucceed), new Action<string>(this.OnLoginFailed), new Action<string>(this.OnLoginCancel));
            this.listener.RegisterLogOutCallBack(new Action<string>(this.OnLogOutSucceed), new Action<string>(this.OnLogOutFailed));
            // Handlers are registered before the SDK init call, so any result raised afterwards
            // already has a handler.
            new AndroidJavaClass("com.lansavex.warship.sdk.Main").GetStatic<AndroidJavaObject>("instance").Call("init", new object[0]);
        }

        public void LogOut()
        {
            new AndroidJavaClass("com.lansavex.warship.sdk.Main").GetStatic<AndroidJavaObject>("instance").Call("loginOut", new object[0]);
        }

        public void Login()
        {
            new AndroidJavaClass("com.lansavex.warship.sdk.Main").GetStatic<AndroidJavaObject>("instance").Call("login", new object[0]);
        }

        private void OnLoginCancel(string data)
        {
            UDebug.Log("CCLogin canceled");
        }

        private void OnLoginFailed(string data)
        {
            UDebug.Log("CCLogin failed");
        }

        private void OnLoginSucceed(string data)
        {
            UDebug.Log("CCLogin succeed:" + data);
            // Fields 0, 2 and 3 are name, token and visitor flag; fewer than four fields throws.
            // Example: "abc|x|tok|1" gives userName abc, gameToken tok, visitor true.
            string[] strArray = data.Split(new char[] { '|' });
            string userName = strArray[0];
            string secondField = strArray[1];
            string gameToken = strArray[2];
            // Any non-zero integer becomes true and 0 becomes false; a non-numeric flag makes
            // int.Parse throw.
            bool visitor = Convert.ToBoolean(int.Parse(strArray[3]));
            this.SendUserLoginRequest(userName, gameToken, visitor);
        }

        private void OnLogOutFailed(string data)
        {
            UDebug.Log("CCLogout failed");
        }

        private void OnLogOutSucceed(string data)
        {
            string[] strArray = data.Split(new char[] { '|' });
            string userName = strArray[0];
            string secondField = strArray[1];
            string gameToken = strArray[2];
            int visitorFlag = int.Parse(strArray[3]);
            UDebug.Log("CCLogout succeed:" + data);
        }

        public void OpenUI(LoginController controller)
        {
        }

        public void SendUserLoginRequest(string userName, string gameToken, bool visitor)
        {
            lansavex_use_login_info proto = new lansavex_use_login_info {
                userName = userName,
                gameToken = gameToken,
                visitor = visitor
            };
            NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.lansavex_use_login_req, proto);
        }
    }
}
