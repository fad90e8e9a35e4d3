/*
 * Eagerly created singleton that starts third-party SDKs and forwards account and payment events
 * to them. Init must run before every other member, because it creates the persistent listener
 * object, loads the current server info whose LoadSDKDic list drives all dispatch, sets up Bugly
 * crash reporting and analytics, starts each enabled SDK, and subscribes to ClientReady. Register,
 * Login and PaySuccess each walk that list, skip entries whose open flag is false, and call ReYun
 * only; Adjust is started but receives no events from this class.
 */
using Game.Event;
using Game.SDK.Analyse;
using Game.SDK.Login;
using UnityEngine;
using AdjustSDK;
using com.adjust.sdk;

namespace Game.SDK
{
    public class SDKManager
    {
        private GameObject listenerObj;
        private static SDKManager instance = new SDKManager();
        private BaseServerInfo sdkInfo;

        public static SDKManager Instance
        {
            get { return instance; }
        }

        public GameObject ListenerObj
        {
            get { return listenerObj; }
        }

        public void Init()
        {
            listenerObj = new GameObject("SDKListener");
            Object.DontDestroyOnLoad(listenerObj);

            sdkInfo = GameInit.Instance.GetCurrentServerInfo();
            BuglyAgent.ConfigDebugMode(false);
            BuglyAgent.InitWithAppId("YOUR_BUGLY_APP_ID");
            BuglyAgent.EnableExceptionHandler();
            AnalyseManager.Init(null);
            InitLoadSDK();

            Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.ClientReady, new System.Action<GameEvent>(OnClientReady));
        }

        /// <summary>
        /// Entries whose type matches neither case are skipped. ReYun is keyed by the server's
        /// platformId, and Adjust starts in the production environment with verbose logging.
        /// </summary>
        private void InitLoadSDK()
        {
            for (int i = 0; i < sdkInfo.LoadSDKDic.Count; i++)
            {
                LoadSdk loadSDC = sdkInfo.LoadSDKDic[i];
                if (loadSDC.open == false)
                {
                    continue;
                }
                switch (loadSDC.sdkType)
                {
                    case LoadSDK.ReYunSDK:
                        ReYunSdkManager.Instance.InitReYun("YOUR_REYUN_APP_KEY", sdkInfo.platformId);
                        break;
                    case LoadSDK.AdJust:
                        AdjustManager.Instance.InitSDK("YOUR_ADJUST_APP_TOKEN", AdjustEnvironment.Production, AdjustLogLevel.Verbose);
                        break;
                }
            }
        }

        /// <summary>
        /// Only ReYun entries receive the registration; an enabled Adjust entry falls through the
        /// switch.
        /// </summary>
        public void Register(string account)
        {
            for (int i = 0; i < sdkInfo.LoadSDKDic.Count; i++)
            {
                LoadSdk loadSDC = sdkInfo.LoadSDKDic[i];
                if (loadSDC.open == false)
                {
                    continue;
                }
                switch (loadSDC.sdkType)
                {
                    case LoadSDK.ReYunSDK:
                        ReYunSdkManager.Instance.Register(account);
                        break;
                }
            }
        }

        public void Login(string account)
        {
            for (int i = 0; i < sdkInfo.LoadSDKDic.Count; i++)
            {
                LoadSdk loadSDC = sdkInfo.LoadSDKDic[i];
                if (loadSDC.open == false)
                {
                    continue;
                }
                switch (loadSDC.sdkType)
                {
                    case LoadSDK.ReYunSDK:
                        ReYunSdkManager.Instance.Login(account);
                        break;
                }
            }
        }

        /// <summary>
        /// Forwards the transaction ID, payment type, currency code and amount to ReYun unchanged.
        /// </summary>
        public void PaySuccess(string transactionId, string ryzfType, string currencyType, float currencyAmount)
        {
            for (int i = 0; i < sdkInfo.LoadSDKDic.Count; i++)
            {
                LoadSdk loadSDC = sdkInfo.LoadSDKDic[i];
                if (loadSDC.open == false)
                {
                    continue;
                }
                switch (loadSDC.sdkType)
                {
                    case LoadSDK.ReYunSDK:
                        ReYunSdkManager.Instance.PaySuccess(transactionId, ryzfType, currencyType, currencyAmount);
                        break;
                }
            }
        }

        //游戏服务器登陆成功 暂时不用
        public void OnClientReady(GameEvent mEvent)
        {
        }

        /// <summary>
        /// Reads platformId from LoginManager's server info, not from sdkInfo; int.Parse throws
        /// when that value is not a plain integer.
        /// </summary>
        public static int ChannelId
        {
            get { return int.Parse(Singleton<LoginManager>.Instance.baseServerInfo.platformId); }
        }
    }
}
