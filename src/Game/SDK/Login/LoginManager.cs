/*
 * Runs the client's login and connection lifecycle. It picks a login-manager implementation,
 * tracks a small connection state machine, and turns TCP connect events into either a fresh login
 * or a reconnect request. Credentials arrive through SetThirdLoginData and stay in fields until
 * the socket connects; OnTcpConnect then sends user_login_req when the state is Wait, or
 * reconnection_req carrying the stored reconnect key when the state is DisConnect. A login or
 * reconnect success stores the server uid and reconnect key, then requests user data, mission
 * progress, plots and arena info, and the handlers registered in Init unpack those replies into
 * UserManager. Network errors switch the state to DisConnect and show a dialog that either
 * reconnects or returns to the login scene.
 */
namespace Game.SDK.Login
{
    using Game.Config;
    using Game.Event;
    using Game.SDK.Purchase;
    using Game.Story;
    using Game.UI;
    using Manager;
    using NetProto;
    using NetProto.Api;
    using NetProto.Proto;
    using System;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.SceneManagement;

    /// <summary>
    /// Init must run before any other member that touches the login manager, because it creates the
    /// static manager and registers every network and event handler this class relies on.
    /// </summary>
    public class LoginManager : Singleton<LoginManager>
    {
        /// <summary>
        /// Static, so every LoginManager instance forwards UI, logout and exit calls to the same
        /// implementation chosen in Init.
        /// </summary>
        private static ILoginManager manager;
        public Action OnLoginEnd;
        public Action<string, string> getTouristCallBack;
        private string touristPassword = string.Empty;
        private string Url = "http://passport.example/commonlogin/UserRegHandler.ashx";
        /// <summary>
        /// Starts at the enum default, Ready. OnTcpConnect reads it to decide between login,
        /// reconnect or nothing, and then always sets it to Connected.
        /// </summary>
        private GameConnectState current_state;
        /// <summary>
        /// The third_* fields hold the credentials from SetThirdLoginData; the parameterless
        /// UserLoginReq sends them once the socket connects, and LogOff checks the account type.
        /// </summary>
        private LoginAccountType third_type;
        private string third_uid = string.Empty;
        private string third_token = string.Empty;
        /// <summary>
        /// Server-side uid taken from the login or reconnect snapshot. It stays empty until the
        /// first success ack arrives.
        /// </summary>
        private string game_server_uid = string.Empty;
        /// <summary>
        /// Key from the last successful login snapshot. UserReconnect sends it as the only filled
        /// field, so a reconnect before any successful login sends an empty key.
        /// </summary>
        private string reconnectK = string.Empty;
        /// <summary>
        /// Set by UserNewSuccess. GetUserDataSucceed checks it so that the SDK registration call is
        /// made for an account created in this session.
        /// </summary>
        private bool newUser;
        private bool isLogin;
        public BaseServerInfo baseServerInfo;

        public LoginManager()
        {
        }

        public string GetGameServerUID
        {
            get
            {
                return this.game_server_uid;
            }
        }

        public void Init()
        {
            // Server info decides which implementation is created. EditLoginManager is used only
            // when LoginSdkTypes is null and loginType is Normal; in every other case
            // PlatformLoginManager is used.
            this.baseServerInfo = GameInit.Instance.GetCurrentServerInfo();
            if (Singleton<LoginManager>.Instance.baseServerInfo.LoginSdkTypes == null)
            {
                if (Singleton<LoginManager>.Instance.baseServerInfo.loginType == PlatformLoginType.Normal)
                {
                    manager = new EditLogin.EditLoginManager();
                }
                else
                {
                    manager = new EditLogin.PlatformLoginManager();
                }
            }
            else
            {
                manager = new EditLogin.PlatformLoginManager();
            }
            // The implementation receives this instance so it can call back into it, for example
            // through SetThirdLoginData.
            manager.Init(this);
            Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.ConnectSuccess, new Action<GameEvent>(this.OnTcpConnect));
            Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.NetworkError, new Action<GameEvent>(this.OnNetworkError));
            Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.NetworkTimeOut, new Action<GameEvent>(this.OnNetworkTimeOut));
            // Reconnection success is routed to the same handler as login success, so both paths
            // refresh the uid, the reconnect key and all player data.
            NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.user_login_succeed_ack, new NetProto.Dispatcher.MsgHandler(this.UserLoginSucceedAck));
            NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.user_login_faild_ack, new NetProto.Dispatcher.MsgHandler(this.UserLoginFaildAck));
            NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.reconnection_success_ack, new NetProto.Dispatcher.MsgHandler(this.UserLoginSucceedAck));
            NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.reconnection_failed_ack, new NetProto.Dispatcher.MsgHandler(this.UserReconnectionFaildAck));
            NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.user_reg_succeed_ack, new NetProto.Dispatcher.MsgHandler(this.UserNewSuccess));
            NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.user_reg_faild_ack, new NetProto.Dispatcher.MsgHandler(this.UserNewFaied));
            // The handlers below answer the requests sent from UserLoginSucceedAck and
            // GetUserDataSucceed. They must be registered before the socket connects, or the
            // replies would have no handler.
            NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.user_data_succeed_ack, new NetProto.Dispatcher.MsgHandler(this.GetUserDataSucceed));
            NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.user_data_faild_ack, new NetProto.Dispatcher.MsgHandler(this.GetUserDataFailed));
            NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.battle_mission_task_success_ack, new NetProto.Dispatcher.MsgHandler(this.LevelProgressSucces));
            NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.query_plot_success_ack, new NetProto.Dispatcher.MsgHandler(this.GetPlotSuccessed));
            NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.arena_basicinfo_success_ack, new NetProto.Dispatcher.MsgHandler(this.GetArenaInfoSucced));
            NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.arena_basicinfo_fail_ack, new NetProto.Dispatcher.MsgHandler(this.GetArenaInfoFailed));
            NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.get_all_discipline_info_success_ack, new NetProto.Dispatcher.MsgHandler(this.GetZiLvDataSucceed));
        }

        public void Update()
        {
            // Polls reachability each frame. Only while the state is Connected does a lost network
            // report the connection as lost to NetCore, which moves things into the error path.
            if (((this.current_state == GameConnectState.GameConnectState_Connected) && (Application.internetReachability == NetworkReachability.NotReachable)) && (Application.internetReachability == NetworkReachability.NotReachable))
            {
                NetProto.Singleton<NetCore>.Instance.Handle.ConnectLosted();
            }
        }

        /// <summary>
        /// Closes reward and error popups and resets the time scale before the dialog shows.
        /// Setting the state to DisConnect makes the next successful TCP connect send a reconnect
        /// request instead of a login.
        /// </summary>
        public void OnDisConnect()
        {
            UIBase<ErrorTipsUI>.Instance.SetVisible(false, 0);
            UIBase<ShowRewardDialogUI>.Instance.DisConnectCloseUI();
            UIBase<ShowRewardTenUI>.Instance.DisConnectCloseUI();
            TimeManager.Instance.ResetTimeScale();
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.NetErrorToPauseGame);
            this.current_state = GameConnectState.GameConnectState_DisConnect;
            string message = string.Empty;
            string leftLabel = string.Empty;
            string rightLabel = string.Empty;
            // Dialog texts come from translation config keys. Each lookup falls back to an empty
            // string when its entry is missing, so the dialog still opens.
            TranslationConfig configData = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(76007);
            if (configData != null)
            {
                message = configData.text;
            }
            configData = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(76008);
            if (configData != null)
            {
                leftLabel = configData.text;
            }
            configData = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(76009);
            if (configData != null)
            {
                rightLabel = configData.text;
            }
            // OnDisConnectCancelClick and OnDisConnectSureClick are passed as the dialog's two
            // button callbacks.
            UIBase<ToolTipBoxUI>.Instance.Show(EnumContentTipsType.SmallChara, EnumBtnTipsType.TwoBtn, message, string.Empty, leftLabel, rightLabel, new Action(this.OnDisConnectCancelClick), new Action(this.OnDisConnectSureClick), false, false, string.Empty, 1);
        }

        /// <summary>
        /// Quitting is the only way out when already on the login scene. From any other scene the
        /// player is sent back to the login scene instead.
        /// </summary>
        public void OnDisConnectCancelClick()
        {
            if (SceneManager.GetActiveScene().name == "LoginScene")
            {
                Application.Quit();
            }
            else
            {
                this.RebackToLogin();
            }
        }

        /// <summary>
        /// Tears down in-game state before the scene change. Guide, story and guide-tip UIs are
        /// unloaded only if both loaded and visible, then all UI is cleared, the socket is closed,
        /// the guide is exited and the camera is reset.
        /// </summary>
        public void RebackToLogin()
        {
            if ((UIBase<GuideUI>.Instance.IsLoad && UIBase<GuideUI>.Instance.IsVisible))
            {
                UIBase<GuideUI>.Instance.UnLoad();
            }
            if ((UIBase<StoryUI>.Instance.IsLoad && UIBase<StoryUI>.Instance.IsVisible))
            {
                UIBase<StoryUI>.Instance.UnLoad();
            }
            if ((UIBase<GuideTipUI>.Instance.IsLoad && UIBase<GuideTipUI>.Instance.IsVisible))
            {
                UIBase<GuideTipUI>.Instance.UnLoad();
            }
            UIManager.Instance.ClearAll();
            TcpManager.Instance.CloseSocket();
            GuideController.Instance.Exit();
            CameraController.Instance.Init();
            // Loads the login scene asynchronously, passing "LoadingScene" as the transition
            // scene.
            GameSceneManager.Instance.LoadSceneAsync(GameSceneManager.LoginScene, true, null, "LoadingScene");
        }

        /// <summary>
        /// Reconnects over the same TcpManager. Because OnDisConnect left the state at DisConnect,
        /// the resulting connect event sends reconnection_req with the stored key.
        /// </summary>
        public void OnDisConnectSureClick()
        {
            TcpManager.Instance.ReConnect();
            UIManager.Instance.Forward(UIBase<ErrorTipsUI>.Instance);
        }

        /// <summary>
        /// Resets the state to Ready before the login UI opens, so a TCP connect that happens while
        /// the UI is up sends no login request.
        /// </summary>
        public void OpenUI(LoginController controller)
        {
            this.ChangeToReadyState();
            manager.OpenUI(controller);
        }

        public void CloseUI()
        {
            manager.CloseUI();
        }

        public void GameLogOut()
        {
            manager.LogOut();
        }

        /// <summary>
        /// Must be called before connecting when a fresh login is wanted, since only the Wait state
        /// makes OnTcpConnect send user_login_req.
        /// </summary>
        public void ChangeToWaitState()
        {
            this.current_state = GameConnectState.GameConnectState_Wait;
        }

        public void ChangeToReadyState()
        {
            this.current_state = GameConnectState.GameConnectState_Ready;
        }

        /// <summary>
        /// Returns true for Ready and for DisConnect, and false for Wait, Connected and
        /// ReConnected.
        /// </summary>
        public bool CurrentStateIsReady()
        {
            bool ready = false;
            switch (this.current_state)
            {
                case GameConnectState.GameConnectState_Ready:
                case GameConnectState.GameConnectState_DisConnect:
                    ready = true;
                    break;
            }
            return ready;
        }

        /// <summary>
        /// Stores the credentials, then notifies the SDK, closes the login UI, fires OnLoginEnd and
        /// broadcasts LoginSuccess with the uid. It sends nothing to the game server itself; the
        /// stored values are sent later by UserLoginReq.
        /// </summary>
        public void SetThirdLoginData(string uid, string token, LoginAccountType accountType)
        {
            this.third_uid = uid;
            this.third_token = token;
            this.third_type = accountType;
            SDKManager.Instance.Login(uid);
            manager.CloseUI();
            this.LoginEnd();
            GameEvent ev = new GameEvent();
            ev.Param = this.third_uid;
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.LoginSuccess, ev);
        }

        /// <summary>
        /// Safe to call with no subscribers, since the null check skips the invoke.
        /// </summary>
        public void LoginEnd()
        {
            if (this.OnLoginEnd != null)
            {
                this.OnLoginEnd();
            }
        }

        public string GetThirdLoginUid()
        {
            return this.third_uid;
        }

        /// <summary>
        /// Falls back to "1" when there is no current server info; otherwise it uses that server's
        /// platformId.
        /// </summary>
        public string GetOperatorId()
        {
            string platformId = "1";
            BaseServerInfo currentServerInfo = GameInit.Instance.GetCurrentServerInfo();
            if (currentServerInfo != null)
            {
                platformId = currentServerInfo.platformId;
            }
            return platformId;
        }

        public string GetDeviceUniqueIdentifier()
        {
            return DeviceInfoBinding.GetSystemUUID();
        }

        public void UserLoginReq()
        {
            this.UserLoginReq(this.third_uid, this.third_token, this.third_type);
        }

        /// <summary>
        /// For a tourist the account string is sent as the device field and the userid is left
        /// empty. For every other account type the account is the userid and the device field is
        /// filled with the local device UUID. The reconnect key is always cleared here, because
        /// this is a fresh login.
        /// </summary>
        private void UserLoginReq(string accout, string pass, LoginAccountType loginAccountType)
        {
            Debug.Log("登陆账号accout=" + accout);
            user_login_info info = new user_login_info();
            if (loginAccountType != LoginAccountType.Tourist)
            {

                info.userid = accout;
                info.device = GetDeviceUniqueIdentifier();
            }
            else
            {
                info.userid = string.Empty;
                info.device = accout;
            }
            info.token = pass;
            info.packname = Application.identifier;
            info.operatorId = GetOperatorId();
            info.channel = GetChannel();
            info.reconnectK = string.Empty;
            Debug.Log(info.device);
            NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.user_login_req, info);
        }

        /// <summary>
        /// Every field except reconnectK is blanked, so the server has to identify the session from
        /// the key saved by UserLoginSucceedAck alone.
        /// </summary>
        public void UserReconnect()
        {
            user_login_info info = new user_login_info();
            info.userid = string.Empty;
            info.packname = string.Empty;
            info.channel = string.Empty;
            info.token = string.Empty;
            info.device = string.Empty;
            info.operatorId = string.Empty;
            info.reconnectK = this.reconnectK;
            NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.reconnection_req, info);
        }

        /// <summary>
        /// Chooses a follow-up from the state held before the connect: Wait sends a login,
        /// DisConnect sends a reconnect, and Ready, Connected or ReConnected send nothing. The
        /// state becomes Connected in every case, so the Update reachability check is active
        /// afterwards.
        /// </summary>
        private void OnTcpConnect(GameEvent ev)
        {
            switch (this.current_state)
            {
                case GameConnectState.GameConnectState_Wait:
                    this.UserLoginReq();
                    break;

                case GameConnectState.GameConnectState_DisConnect:
                    this.UserReconnect();
                    break;
            }
            UIBase<ErrorTipsUI>.Instance.SetVisible(false, 0);
            this.current_state = GameConnectState.GameConnectState_Connected;
        }

        private void OnNetworkError(GameEvent mEvent)
        {
            this.OnDisConnect();
        }

        /// <summary>
        /// Shows only a short tip using the same translation key as the disconnect dialog; the
        /// connection state is left unchanged.
        /// </summary>
        private void OnNetworkTimeOut(GameEvent mEvent)
        {
            string message = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(76007).text;
            UIBase<ShowTipsUI>.Instance.ShowTips(message, 1);
        }

        /// <summary>
        /// Also handles reconnection_success_ack. It saves the uid and the new reconnect key, then
        /// sends four data requests and the activity query; their replies reach the handlers
        /// registered in Init.
        /// </summary>
        private object UserLoginSucceedAck(byte[] data)
        {
            Debug.Log("11111111111111111111:UserLoginSucceedAck");
            ByteArray buffer = new ByteArray(data);
            user_snapshot snapshot = user_snapshot.UnPack(buffer);
            buffer.Dispose();
            this.game_server_uid = snapshot.uid;
            this.reconnectK = snapshot.reconnectK;
            NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.user_data_req);
            NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.battle_mission_task_req);
            NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.query_plot_req);
            NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.arena_basicinfo_req);
            ActivityFramUIController.PS_NET_GetActivityInfo();
            isLogin = true;
            return null;
        }

        /// <summary>
        /// Resets to Ready so a later TCP connect does not resend the failed login automatically.
        /// The tip text comes from the translation entry whose key is the error code.
        /// </summary>
        private object UserLoginFaildAck(byte[] data)
        {
            Debug.Log("22222222222222222222222:UserLoginFaildAck");
            this.ChangeToReadyState();
            ByteArray buffer = new ByteArray(data);
            error_info info = error_info.UnPack(buffer);
            string tip = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(info.code).text;
            // For this code, msg is parsed as server seconds, so a non-numeric msg makes
            // long.Parse throw. The formatted tip gets year, month, day and hour as its four
            // placeholders.
            if (info.code == 76001)
            {
                long seconds = long.Parse(info.msg);
                DateTime time = TimeManager.Instance.ServerSecondToLocalTime(seconds);
                UDebug.LogWarning(time.ToString("yyyy-MM-dd HH:mm:ss"));
                // Rounds the hour up when there are any minutes. For example, 14:20 is shown as 15
                // and 14:00 stays 14. Seconds are ignored, so 14:00:30 also stays 14.
                if (time.Minute > 0)
                {
                    time = time.AddHours(1.0);
                }
                string message = string.Format(tip, new object[] { time.Year, time.Month, time.Day, time.Hour });
                UIBase<ShowTipsUI>.Instance.ShowTips(message, 1);
            }
            else
            {
                // Every other code shows the translated text with the raw server message appended.
                UIBase<ShowTipsUI>.Instance.ShowTips(tip + info.msg, 1);
            }
            UDebug.Log("errorinfo.code: " + info.code + "errorinfo.msg: " + info.msg);
            return null;
        }

        /// <summary>
        /// Returns to the login scene first, then reports. Only code 76001 shows a tip; every other
        /// code is only logged.
        /// </summary>
        private object UserReconnectionFaildAck(byte[] data)
        {
            this.RebackToLogin();
            ByteArray buffer = new ByteArray(data);
            error_info info = error_info.UnPack(buffer);
            string tip = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(info.code).text;
            if (info.code == 76001)
            {
                long seconds = long.Parse(info.msg);
                DateTime time = TimeManager.Instance.ToLocalTime(seconds);
                UDebug.LogWarning(time.ToString("yyyy-MM-dd HH:mm:ss"));
                if (time.Minute > 0)
                {
                    time = time.AddHours(1.0);
                }
                string message = string.Format(tip, new object[] { time.Year, time.Month, time.Day, time.Hour });
                UIBase<ShowTipsUI>.Instance.ShowTips(message, 1);
            }
            UDebug.Log("errorinfo.code: " + info.code + "errorinfo.msg: " + info.msg);
            return null;
        }

        /// <summary>
        /// Marks the session as a new user. With SkipLoginAnim set it requests user data
        /// immediately; otherwise it starts the role-creation animation coroutine on the shared
        /// coroutine manager.
        /// </summary>
        private object UserNewSuccess(byte[] data)
        {
            this.newUser = true;
            NewVersionVoiceInfo newVersionVoiceInfo = NewVersionVoiceInfo.Instance.GetNewVersionVoiceInfo(EnumUIVoice.Openging_nameSuccess, null);
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.NewVersionVoice, newVersionVoiceInfo);
            if (Setting.SkipLoginAnim)
            {
                NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.user_data_req);
                return null;
            }
            Singleton<CoroutineManager>.Instance.StartCoroutine(UIBase<CreatRoleUI>.Instance.ShowAnimPanel());
            return null;
        }

        /// <summary>
        /// Plays the error voice, then shows the translated text for the returned error code.
        /// </summary>
        private object UserNewFaied(byte[] data)
        {
            OldVersionVoiceInfo oldVersionVoiceInfo = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Error", "Ingame_Ship", null, null, null, false, false, 1);
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.OldVersionVoice, oldVersionVoiceInfo);
            ByteArray buffer = new ByteArray(data);
            error_info errInfo = error_info.UnPack(buffer);
            TranslationConfig configData = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(errInfo.code);
            UIBase<ShowTipsUI>.Instance.ShowTips(configData.text, 1);
            return null;
        }

        /// <summary>
        /// Reply to user_data_req. Existing user data is cleared first, then rebuilt from the
        /// snapshot, so a reconnect replaces the stored data.
        /// </summary>
        private object GetUserDataSucceed(byte[] data)
        {
            Debug.Log("44444444444444:GetUserDataSucceed");
            ByteArray buffer = new ByteArray(data);
            user_info userInfo = user_info.UnPack(buffer);
            Singleton<UserManager>.Instance.ClearUsersData();
            Singleton<UserManager>.Instance.SetPlayerBaseInfo(userInfo.pvpbase);
            Singleton<UserManager>.Instance.UserId = userInfo.basic.id;
            Singleton<UserManager>.Instance.PlayerExp = (uint)userInfo.basic.playerRiseExp;
            Singleton<UserManager>.Instance.PlayerLevel = (uint)userInfo.basic.playerRiseLevel;
            Singleton<UserManager>.Instance.PortScore = userInfo.basic.baseRating;
            Singleton<UserManager>.Instance.PvpTicket = userInfo.basic.nPvPTicket;
            Singleton<UserManager>.Instance.PvpTicketRestore = userInfo.basic.nPvPTicketRestore;
            Singleton<UserManager>.Instance.PvpTimes = userInfo.basic.nPvPTimes;
            Singleton<UserManager>.Instance.PvpScore = userInfo.basic.nPvpScore;
            Singleton<UserManager>.Instance.AttackTime = userInfo.basic.attackedTime;
            Singleton<UserManager>.Instance.CreateUserTime = userInfo.basic.creatPlayerTime;
            Singleton<UserManager>.Instance.FunctionClipPlayState = (long)userInfo.basic.functionunlock;
            Singleton<UserManager>.Instance.SetBasePlayerInfo(userInfo.basic.nickName, userInfo.basic.headIcon, userInfo.basic.headIconSkin);
            Singleton<UserManager>.Instance.ShareInfo.sharenums = userInfo.basic.sharenums;
            Singleton<UserManager>.Instance.ShareInfo.sharetime = userInfo.basic.sharetime;
            Singleton<UserManager>.Instance.SlotInfo = userInfo.slot;
            Singleton<UserManager>.Instance.SelfDefaultDormId = userInfo.basic.defaultRoom;
            Singleton<UserManager>.Instance.PrepaidNum = userInfo.basic.rechangeTimes;
            Singleton<UserManager>.Instance.AddHandbookRewardBtnInfo(userInfo.basic.pickingStatus);
            Singleton<UserManager>.Instance.MonthcardTime = (int)userInfo.basic.monthcardTime;
            Singleton<UserManager>.Instance.MountThirdUID = userInfo.basic.thirdAccount;
            // The waiting queue is cleared and refilled, and the sign-in and draw-status lists are
            // replaced with fresh ArrayLists, so entries from a previous login do not accumulate.
            Singleton<UserManager>.Instance.waitingQueue.Clear();
            int index = 0;
            int length = userInfo.basic.waitingQueue.Length;
            while (index < length)
            {
                Singleton<UserManager>.Instance.waitingQueue.Add(userInfo.basic.waitingQueue[index]);
                index++;
            }
            Singleton<UserManager>.Instance.SignInDaysArrayList = new ArrayList();
            index = 0;
            while (index < userInfo.check_info.checkInDays.Length)
            {
                Singleton<UserManager>.Instance.SignInDaysArrayList.Add(userInfo.check_info.checkInDays[index]);
                index++;
            }
            Singleton<UserManager>.Instance.DrawStatusArrayList = new ArrayList();
            index = 0;
            while (index < userInfo.check_info.accumulatedcheckInSatatus.Length)
            {
                Singleton<UserManager>.Instance.DrawStatusArrayList.Add(userInfo.check_info.accumulatedcheckInSatatus[index]);
                index++;
            }
            // Skins, accessories, ships, formations, missions and shop entries are added one by
            // one through UserManager's add methods, in snapshot order.
            index = 0;
            while (index < userInfo.girlskin.Length)
            {
                Singleton<UserManager>.Instance.AddGirlSkin(userInfo.girlskin[index]);
                index++;
            }
            index = 0;
            while (index < userInfo.shipskin.Length)
            {
                Singleton<UserManager>.Instance.AddShipSkin(userInfo.shipskin[index]);
                index++;
            }
            index = 0;
            while (index < userInfo.weaponskin.Length)
            {
                Singleton<UserManager>.Instance.AddWeaponSkin(userInfo.weaponskin[index]);
                index++;
            }
            index = 0;
            while (index < userInfo.accessories.Length)
            {
                Singleton<UserManager>.Instance.AddAccessories(userInfo.accessories[index]);
                index++;
            }
            index = 0;
            while (index < userInfo.warships.Length)
            {
                Singleton<UserManager>.Instance.AddWarShip(userInfo.warships[index], false, true);
                index++;
            }
            Singleton<UserManager>.Instance.AddHandbookShipID(userInfo.basic.shiphandbook);
            index = 0;
            while (index < userInfo.teams.Length)
            {
                Singleton<UserManager>.Instance.AddFormation(userInfo.teams[index]);
                index++;
            }
            index = 0;
            while (index < userInfo.missions.Length)
            {
                Singleton<UserManager>.Instance.AddMissionInfo(userInfo.missions[index]);
                index++;
            }
            index = 0;
            int shopCount = userInfo.shopInfos.infos.Length;
            while (index < shopCount)
            {
                Singleton<UserManager>.Instance.AddShopData(userInfo.shopInfos.infos[index]);
                index++;
            }
            // IsClickCloseBtn is set to false when today's sign-in is already done, and to true
            // when it is not.
            SignInUIController.CalculateCurrentDay();
            if (SignInUIController.IsCurrentDaySignIn())
            {
                SignInUIController.IsClickCloseBtn = false;
            }
            else
            {
                SignInUIController.IsClickCloseBtn = true;
            }
            // Fixed resource ids hold the currencies in the same dictionary as items: gold 1, fuel
            // 2, material 3, diamondtoken 5, diamond 6, arc 15, merit 16, bullet 18,
            // tacticalKernel 20.
            Singleton<UserManager>.Instance.AddResDic(1, userInfo.res.gold);
            Singleton<UserManager>.Instance.AddResDic(2, userInfo.res.fuel);
            Singleton<UserManager>.Instance.AddResDic(3, userInfo.res.material);
            Singleton<UserManager>.Instance.AddResDic(6, userInfo.res.diamond);
            Singleton<UserManager>.Instance.AddResDic(5, userInfo.res.diamondtoken);
            Singleton<UserManager>.Instance.AddResDic(15, userInfo.res.arc);
            Singleton<UserManager>.Instance.AddResDic(0x10, userInfo.res.merit);
            Singleton<UserManager>.Instance.AddResDic(18, userInfo.res.bullet);
            Singleton<UserManager>.Instance.AddResDic(20, userInfo.res.tacticalKernel);
            Singleton<UserManager>.Instance.sciamachyDatainfo.SciamachyNum = userInfo.basic.sciamachyTimes;
            // Items, gifts and dorm gifts are stored by their tid in the same resource dictionary
            // as the currencies.
            index = 0;
            while (index < userInfo.items.Length)
            {
                Singleton<UserManager>.Instance.AddResDic(userInfo.items[index].tid, userInfo.items[index].quanity);
                index++;
            }
            index = 0;
            while (index < userInfo.gift.Length)
            {
                Singleton<UserManager>.Instance.AddResDic(userInfo.gift[index].tid, userInfo.gift[index].quanity);
                index++;
            }
            index = 0;
            while (index < userInfo.dormgift.Length)
            {
                Singleton<UserManager>.Instance.AddResDic(userInfo.dormgift[index].tid, userInfo.dormgift[index].quanity);
                index++;
            }
            Debug.Log("引导:::" + userInfo.basic.guide_node.Length);
            // Replaces the list of completed guide nodes with the server's list.
            Setting.ArrGuide.Clear();
            for (int i = 0; i < userInfo.basic.guide_node.Length; i++)
            {
                Setting.ArrGuide.Add(userInfo.basic.guide_node[i]);
                Debug.Log(userInfo.basic.guide_node[i]);
            }
            // A locally saved guide point takes priority. When none is saved (-1), the last server
            // node is used, or 1 for an empty list. For example, with server nodes [3, 7, 12] and
            // no saved point, GuideNode becomes 12; with a saved point of 5 it becomes 5.
            int lastPoint = GuideController.Instance.GetLastPoint();
            if (lastPoint == -1)
            {
                if (Setting.ArrGuide.Count == 0)
                {
                    Singleton<UserManager>.Instance.GuideNode = 1;
                    Debug.Log("GuideNode==1");
                }
                else
                {
                    Singleton<UserManager>.Instance.GuideNode = Setting.ArrGuide[Setting.ArrGuide.Count - 1];
                }
            }
            else
            {
                Singleton<UserManager>.Instance.GuideNode = (uint)lastPoint;
            }
            EnemyPortController.isRetreat = false;
            // weapon_info is the only collection here checked for null before iterating.
            if (userInfo.weapon_info != null)
            {
                for (int j = 0; j < userInfo.weapon_info.Length; j++)
                {
                    newWeapon_info nwi = userInfo.weapon_info[j];
                    Singleton<UserManager>.Instance.AddWeapon(nwi);
                }
            }
            // These steps run only after all player data is loaded: the building request, the
            // PlayerLogin event, hiding the role-creation UI, purchase verification with the
            // server uid, and SDK registration when this session created the account.
            Singleton<CommonNetMessageManager>.Instance.SendBuildingInfoRequest();
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.PlayerLogin);
            UIBase<CreatRoleUI>.Instance.SetVisible(false, 0);
            GamePurchaseManager.Instance.LoginVerification(this.GetGameServerUID);
            if (this.newUser)
            {
                SDKManager.Instance.Register(this.third_uid);
            }
            // The reply is handled by GetZiLvDataSucceed, which stores the whole message on
            // UserManager.
            NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.get_all_discipline_info_req);
            return null;
        }

        private object GetZiLvDataSucceed(byte[] data)
        {
            ByteArray buffer = new ByteArray(data);
            all_discipline_info info = all_discipline_info.UnPack(buffer);
            Singleton<UserManager>.Instance.Get_all_discipline_info = info;
            return null;
        }

        private object GetUserDataFailed(byte[] data)
        {
            Debug.Log("5555555555555555:GetUserDataFailed");
            ByteArray buffer = new ByteArray(data);
            error_info info = error_info.UnPack(buffer);
            buffer.Dispose();
            UDebug.LogWarning(info.msg);
            return null;
        }

        /// <summary>
        /// Reply to battle_mission_task_req sent after login. The unpacked task data initialises
        /// the camp data in UserManager.
        /// </summary>
        public object LevelProgressSucces(byte[] data)
        {
            ByteArray buffer = new ByteArray(data);
            battle_mission_task theTask = battle_mission_task.UnPack(buffer);
            Singleton<UserManager>.Instance.InitCampData(theTask);
            return null;
        }

        /// <summary>
        /// Reply to query_plot_req. Each plot entry is added to UserManager in order; an empty list
        /// adds nothing.
        /// </summary>
        private object GetPlotSuccessed(byte[] data)
        {
            ByteArray buffer = new ByteArray(data);
            plot_list plots = plot_list.UnPack(buffer);
            for (int i = 0; i < plots.id.Length; i++)
            {
                plot_info arg = plots.id[i];
                Singleton<UserManager>.Instance.AddPlotInfo(arg);
            }
            return null;
        }

        /// <summary>
        /// The arena info is passed to the PvP UI and also stored in UserManager.
        /// </summary>
        private object GetArenaInfoSucced(byte[] data)
        {
            ByteArray buffer = new ByteArray(data);
            arena_basic_info info = arena_basic_info.UnPack(buffer);
            UIBase<PvpUI>.Instance.GetAeranInfoData(info);
            buffer.Dispose();
            Singleton<UserManager>.Instance.AddArenaInfo(info);
            return null;
        }

        /// <summary>
        /// An arena info failure is only logged as a warning; login continues.
        /// </summary>
        private object GetArenaInfoFailed(byte[] data)
        {
            ByteArray buffer = new ByteArray(data);
            error_info info = error_info.UnPack(buffer);
            buffer.Dispose();
            UDebug.LogWarning(info.msg);
            return null;
        }

        /// <summary>
        /// Returns "pc" for Windows players and editors, the macOS editor, and any platform the
        /// switch does not list. Only iPhone and Android get "ios" and "Android".
        /// </summary>
        public string GetChannel()
        {
            string channel = "pc";
            RuntimePlatform platform = Application.platform;
            switch (platform)
            {
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.OSXEditor:
                    channel = "pc";
                    break;

                case RuntimePlatform.IPhonePlayer:
                    channel = "ios";
                    break;

                case RuntimePlatform.Android:
                    channel = "Android";
                    break;
            }
            return channel;
        }

        public void Exit(Action exitHandle)
        {
            manager.Exit(exitHandle);
        }

        /// <summary>
        /// Tourist accounts use the device UUID as the account and an empty password. A null
        /// callback makes this do nothing.
        /// </summary>
        public void GetTouristAccount(Action<string, string> callBack)
        {
            if (callBack != null)
            {
                callBack(this.GetDeviceUniqueIdentifier(), string.Empty);
            }
        }

        /// <summary>
        /// Acts only when the active manager is PlatformLoginManager; with EditLoginManager this
        /// call does nothing.
        /// </summary>
        public void SaveLoginType(PlatformLoginType loginType, string userUid = "", string token = "")
        {
            if (manager is EditLogin.PlatformLoginManager)
            {
                (manager as EditLogin.PlatformLoginManager).SaveLoginType(loginType, userUid, token);
            }
        }

        /// <summary>
        /// Like SaveLoginType, this has no effect unless the PlatformLoginManager implementation is
        /// active.
        /// </summary>
        public void ClearPlatFormLogin()
        {
            if (manager is EditLogin.PlatformLoginManager)
            {
                (manager as EditLogin.PlatformLoginManager).ClearPlatFormLogin();
            }
        }

        /// <summary>
        /// A tourist account sends a cancellation request carrying its stored uid, which for
        /// tourists is the device UUID from GetTouristAccount. Any other account type logs out
        /// through the login manager instead.
        /// </summary>
        public void LogOff()
        {
            if (this.third_type == LoginAccountType.Tourist)
            {
                Generic_info info = new Generic_info();
                info.generic = this.third_uid;
                NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.cancellation_account_req, info);
            }
            else
            {
                this.GameLogOut();
            }
        }

        /// <summary>
        /// Connection phases: Ready idles on connect, Wait triggers a login, DisConnect triggers a
        /// reconnect, and Connected enables the reachability check in Update.
        /// </summary>
        private enum GameConnectState
        {
            GameConnectState_Ready,
            GameConnectState_Wait,
            GameConnectState_Connected,
            GameConnectState_ReConnected,
            GameConnectState_DisConnect
        }
    }
}
