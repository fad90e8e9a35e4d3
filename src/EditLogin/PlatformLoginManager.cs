/*
 * Manages third-party login for the login screen. It picks the login type, starts the matching
 * login SDK and hands the resulting uid and token to LoginManager.SetThirdLoginData. OpenUI calls
 * OpenInit to restore the type, from PlayerPrefs when the server lists login SDK types and from
 * the server's loginType otherwise, and then shows PlatformLoginUI with this manager.
 * LoginPlatform sends GooglePlay, AppleAppStore and Twitter through GameLoginManager and
 * LoginPlatformCallBack, and sends Tourist with the uid and token saved by SaveLoginType. The
 * QuickSDK handlers pass the SDK user's uid and token the same way.
 */
using System;
using UnityEngine;
using System.Collections;
using Game.SDK.Login;
using Game.UI;
using Game.Config;
using Game.Event;

namespace EditLogin
{
	/// <summary>
	/// Platform login manager.
	/// 三方登录(google 苹果 twitter 登录流程管理)
	/// </summary>
	class PlatformLoginManager : ILoginManager
	{
		/// <summary>
		/// Set by Init; the login paths call it, so Init must run before Login or any SDK callback.
		/// </summary>
		private LoginManager login_manager;

		private PlatformLoginType lastLoginType;



		private PlatformLoginType _currentLoginType;
		/// <summary>
		/// PlayerPrefs keys for the saved login type and for the tourist uid and token;
		/// ClearPlatFormLogin deletes all three.
		/// </summary>
		private string lastLogin = "lastLoginType";
		private string lastLoginUid = "lastLoginType_Uid";
		private string lastLoginToken = "lastLoginType_Token";
		string TouristUid = string.Empty;
        string TouristToken = string.Empty;

		public PlatformLoginManager()
		{
		}

		public PlatformLoginType CurrentLoginType 
        {
			get
			{
				return _currentLoginType;
			}
			set 
			{
				_currentLoginType = value;
			}
		}

		public void OpenInit(){
            if (Singleton<LoginManager>.Instance.baseServerInfo.LoginSdkTypes != null) {
				// Enum.Parse throws if the stored name is not a PlatformLoginType member; when
				// nothing is stored, the type falls back to Normal.
				this.lastLoginType = (PlatformLoginType)Enum.Parse (typeof(PlatformLoginType), PlayerPrefs.GetString (lastLogin, "Normal"));
				this.CurrentLoginType = this.lastLoginType;
			} else {
                this.CurrentLoginType = Singleton<LoginManager>.Instance.baseServerInfo.loginType;
            }

			switch (CurrentLoginType) {
			case PlatformLoginType.Normal:
                  break;
            case PlatformLoginType.GooglePlay:
			case PlatformLoginType.AppleAppStore:
				 break;
			case PlatformLoginType.Tourist:
				 // Only the tourist path restores the saved uid and token, which LoginPlatform
				 // later sends.
				 TouristUid = PlayerPrefs.GetString (lastLoginUid, string.Empty);
                 TouristToken = PlayerPrefs.GetString (lastLoginToken, string.Empty);
                 break;
			case PlatformLoginType.QuickSDK:
                 break;
			}
		}

		public void ClearPlatFormLogin()
		{
			PlayerPrefs.DeleteKey (lastLogin);
			PlayerPrefs.DeleteKey (lastLoginUid);
			PlayerPrefs.DeleteKey (lastLoginToken);

		}
			
		public void Init(LoginManager manager)
		{
			login_manager = manager;
		}

		public void SaveLoginType(PlatformLoginType loginType, string userUid = "", string token = "")
		{
			// The in-memory uid and token are replaced for every type, but only the Tourist type
			// writes them to PlayerPrefs.
			this.TouristUid = userUid;
			this.TouristToken = token;
			if (loginType == PlatformLoginType.Tourist) {
                
                PlayerPrefs.SetString (lastLogin, loginType.ToString());
                PlayerPrefs.SetString (lastLoginUid, userUid);
                PlayerPrefs.SetString (lastLoginToken, token);

			} else {
				PlayerPrefs.SetString (lastLogin, loginType.ToString());
			}
		}

		public void Login() 
        {
				LoginPlatform ();
        }

		public void InitPlatForm()
		{
			switch(CurrentLoginType) 
			{
				case PlatformLoginType.GooglePlay:
                    {
                        GameLoginManager.Intance.InitGameLogin(LoginType.GooglePlayGames);
                        break;
                    }
				case PlatformLoginType.AppleAppStore:
                    {
                        GameLoginManager.Intance.InitGameLogin(LoginType.AppleGameCenter);
                        break;
                    }
				case PlatformLoginType.Twitter:
                    {
                        GameLoginManager.Intance.InitGameLogin(LoginType.Twitter);
                        break;
                    }
                case PlatformLoginType.QuickSDK:
                    {
                        break;
                    }
			}
		}
		public void LogOut()
		{
			switch(CurrentLoginType) 
			{
				case PlatformLoginType.GooglePlay:
				case PlatformLoginType.AppleAppStore:
					break;
				case PlatformLoginType.QuickSDK:
					break;
			}
		}

		public void Exit(Action exitHandle)
		{
			switch(CurrentLoginType) 
			{
				case PlatformLoginType.GooglePlay:
				case PlatformLoginType.AppleAppStore:
					 break;
				case PlatformLoginType.QuickSDK:
					 break;
			}
		}

		public void OpenUI(LoginController controller)
		{
			OpenInit ();
			Game.UI.UIBase<PlatformLoginUI>.Instance.SetController(controller);
			Game.UI.UIBase<PlatformLoginUI>.Instance.SetManager (this);
			Game.UI.UIBase<PlatformLoginUI>.Instance.SetVisible (true,0);
		}

		public PlatformPlayInfo LoginPlayInfo
		{
			get;
			private set;
		}

		public void LoginPlatform()
		{
		    Debug.LogError("登录 CurrentLoginType =" + this.CurrentLoginType.ToString());
			switch (CurrentLoginType) {
			case PlatformLoginType.GooglePlay:
			case PlatformLoginType.AppleAppStore:
			case PlatformLoginType.Twitter:
				// The type is saved before the SDK call, so the next OpenInit restores it whether
				// or not this login succeeds.
				PlayerPrefs.SetString (lastLogin, CurrentLoginType.ToString());
				if (GameLoginManager.Intance.IsInitSuccess () == false) {
					// When GameLoginManager is not ready, the access call moves to a coroutine on
					// CoroutineManager, because this class is not a MonoBehaviour.
					Singleton<Manager.CoroutineManager>.Instance.StartCoroutine(WaitForInitSuccess (CurrentLoginType));

				}else {
					GameLoginManager.Intance.AccessGameCenter (LoginPlatformCallBack);
				}
				break;
			case PlatformLoginType.Tourist:
				login_manager.SetThirdLoginData (TouristUid, TouristToken, LoginAccountType.Tourist);
				break;
			case PlatformLoginType.QuickSDK:
					break;
			}
		}

		IEnumerator WaitForInitSuccess(PlatformLoginType type)
		{
			// Only FaceBook waits a frame at a time until initialization finishes; every other
			// type calls AccessGameCenter on the coroutine's first step.
			switch (type) {
			case PlatformLoginType.FaceBook:
				while (GameLoginManager.Intance.IsInitSuccess () == false) {
					yield return 0;
				}
				if (GameLoginManager.Intance.IsInitSuccess () == true) {
					GameLoginManager.Intance.AccessGameCenter (LoginPlatformCallBack);
				}
				break;
			default:
				GameLoginManager.Intance.AccessGameCenter (LoginPlatformCallBack);
				break;
			}
		}

		public void LoginPlatformCallBack(bool login,PlatformPlayInfo age)
		{
            Debug.LogError("login " + (login ? "success" : "fail"));
			if (login) {
				LoginPlayInfo = age;
                // Third-party logins pass the platform player id with an empty token.
                login_manager.SetThirdLoginData(LoginPlayInfo.id, string.Empty ,LoginAccountType.ThirdParty);
			} else {
				// On failure the UI goes back to platform selection, and the tip is shown only
				// when the translation entry exists.
				Game.UI.UIBase<PlatformLoginUI>.Instance.SetStatus (PlatformLoginUI.LoginStatus.SelectPlatform);
				TranslationConfig config = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(13080021);
				if (config != null) {
					UIBase<ShowTipsUI>.Instance.ShowTips (config.text, 1);
				}
			}

		}

		public void CloseUI()
		{
			Game.UI.UIBase<PlatformLoginUI>.Instance.UnLoad ();
		}

		public void onInitFailedHandler(string msg ) {
			Debug.LogError ("初始化失败   err="+msg);
		}
		
		public void onLoginSuccessHandler(QuickUserInfo userinfo ) {
			string csURL = "YOUR_CUSTOMER_SERVICE_APP_ID";
			string email = string.Empty;
			string uid = Singleton<LoginManager>.Instance.GetThirdLoginUid();
			string nickName = Singleton<UserManager>.Instance.NickName;
			string roleID = Singleton<UserManager>.Instance.UserId.ToString();
			string agentID = Singleton<UserManager>.Instance.NickName;
			string serverID = Singleton<UserManager>.Instance.ServerId;
			string extrasParams = string.Empty;
			string gameRank = string.Empty;
            
			// Customer service starts with the current user's data before the QuickSDK uid and
			// token are handed to LoginManager.
			QuickSdkManager.Instance.StartCustomerService(csURL, email, uid, nickName, roleID, agentID, serverID, extrasParams, gameRank);
			login_manager.SetThirdLoginData (userinfo.uid, userinfo.token, LoginAccountType.ThirdParty);
		}
		
		public void onLoginFailedHandler(string errorMsg) {
			// Retries LoginPlatform with the current login type.
			LoginPlatform ();
		}
		
		public void onInitSuccessHandler() {
			Debug.Log ("初始化成功");
        }
		
		public void onLogoutSuccessHandler() {
			
		}
		
		public void onSwitchAccountSuccessHandler(QuickUserInfo userinfo ) {
		}
		
		public void onExitSuccessHandler() {
			// Closes the application once the SDK reports that exit succeeded.
			Application.Quit();
		}

		public void CreateRole()
        {
        }

		public void EnterGame() 
        {
        }

		public void UpdateRole() 
        {
		}
	}
}
