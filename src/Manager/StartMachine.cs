/*
 * Runs game startup as an ordered chain of steps, each a BaseStartMachine that raises IsFinish
 * when done. StartManager.Init builds the chain and enters the first step. Each Update then exits
 * a finished head step, removes it and enters the next. The steps apply basic settings, start the
 * core managers, play the logo and check the version, load assets, load configuration data, start
 * the remaining managers, and finally close the loading UI and load the login scene. Steps that
 * finish inside Enter still take one Update to advance, while the version and asset steps wait for
 * callbacks.
 */
using Game.Config;
using Game.Event;
using Game.Http;
using Game.SDK;
using Game.SDK.Login;
using Game.SDK.Purchase;
using Game.StateMachine;
using Game.UI;
using LitJson;
using Summoner;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Manager
{
    internal class BaseStartMachine
    {
        public BaseStartMachine() { }
        public virtual void Enter() { }
        public virtual void Update() { }
        public virtual void Exit() { }

        private bool isFinish;
        public bool IsFinish
        {
            get
            {
                return isFinish;
            }
            set
            {
                isFinish = value;
            }
        }
    }

    public class StartManager : Singleton<StartManager>, IManager
    {
        List<BaseStartMachine> startMachineList = new List<BaseStartMachine>();

        public StartManager() { }
        public void Init()
        {
            startMachineList.Clear();

            startMachineList.Add(new BaseSetMachine());
            startMachineList.Add(new InitBaseManagerMachine());
            startMachineList.Add(new LoadHotUpMachine());//添加了热更
            startMachineList.Add(new LoadAssetsMachine());
            startMachineList.Add(new LoadExcelMachine());
            startMachineList.Add(new InitExManagerMachine());//调用SDK方法在这
            startMachineList.Add(new StartEndMachine());

            // Only the first step is entered here. Every later step is entered from Update once
            // its predecessor finishes.
            startMachineList[0].Enter();

        }

        public void Update()
        {
            if (startMachineList.Count > 0)
            {
                // At most one step is advanced per Update call, even when the next step finishes
                // immediately inside its own Enter.
                if (startMachineList[0].IsFinish)
                {
                    startMachineList[0].Exit();
                    startMachineList.RemoveAt(0);
                    if (startMachineList.Count > 0)
                    {
                        startMachineList[0].Enter();
                    }
                }
            }
        }

        public void Destroy()
        {
            // The remaining steps are dropped without calling Exit on them.
            startMachineList.Clear();
        }
    }

    internal class BaseSetMachine : BaseStartMachine
    {
        public BaseSetMachine() { }
        public override void Enter()
        {
            UDebug.IsEditor = Application.isEditor;

            // NeverSleep stops the device screen from dimming or locking while the game runs.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            IsFinish = true;
        }
    }

    internal class InitBaseManagerMachine : BaseStartMachine
    {
        public InitBaseManagerMachine() { }
        public override void Enter()
        {
            CoroutineManager.Instance.Init();
            AudioManager.Instance.Init();
            UIManager.Instance.Init();
            InputManager.Instance.Init();
            IsFinish = true;
        }
    }

    internal class LoadHotUpMachine : BaseStartMachine
    {
        public LoadHotUpMachine() { }
        public override void Enter()
        {
            //加载基础配置
            BaseResourceLoad();
            UpdateUI.Instance.SetVisible(true);
            UpdateUI.Instance.SetUpdateAction();
            // This step does not finish here. IsFinish is set only when UpdateFeature raises
            // onCompleted, which is handled by OnUpdateCompleted.
            UpdateFeature.Instance.onCompleted += OnUpdateCompleted;
            LoadUnzipUIControl.Instance.OpenLoadUnzipUI();
            LoadUnzipUIControl.Instance.SetLoadingTipsInfo(13063012);
            // After the logo, GameInit is initialized with GetGameNewVersion as its callback,
            // which then sends the version request.
            UpdateUI.Instance.ShowPlayLogo(LogoPlayEnd);
        }

        private void LogoPlayEnd()
        {
            GameInit.Instance.Initiallze(GetGameNewVersion);
        }

        private void BaseResourceLoad()
        {
            TextAsset translationText = Resources.Load<TextAsset>("BaseAsset/TranslationConfigSmall");
            DataCenter.Instance.ReadConfig("TranslationConfig", translationText.text);
        }

        private void GetGameNewVersion()
        {
            BaseServerInfo serverInfo = GameInit.Instance.GetCurrentServerInfo();
            string channelId = CommonFunction.GetChannel();
            string platform = serverInfo.platformId;
            // The token is the MD5 of channel id, server key and platform id joined in that order.
            // The server receives channel and platformId alongside it in the query string.
            string token = Util.Md5(channelId + serverInfo.encrptKey + platform);
            string url = string.Format(serverInfo.serverURL + serverInfo.versionPath + "?channel={0}&platformId={1}&token={2}", channelId, platform, token);
            SendServerRequest(url, null);
        }

        private void SendServerRequest(string url, WWWForm form)
        {
            HttpRequest request = new HttpRequest(url, ServerResponse, null, null);
            HttpManager.Instance.Send(request);
        }

        private void ServerResponse(HttpResponse data)
        {
            string ret = data.Text;
            UTF8Encoding utf8 = new UTF8Encoding();
            byte[] bytes = utf8.GetBytes(ret);
            ret = utf8.GetString(bytes);
            bool showUpdate = false;
            string downPath = string.Empty;
            // An empty response leaves showUpdate false, so startup goes on through InitEnd. A
            // non-empty one must be JSON with "version" and "downloadPath" keys.
            if (!string.IsNullOrEmpty(ret))
            {
                JsonData serverIp = JsonMapper.ToObject(ret);
                string serverVersion = serverIp["version"].ToString();
                downPath = serverIp["downloadPath"].ToString();
                string localVersion = Application.version;
                // When CheckVersion returns true, the update prompt is shown with the server's
                // download path instead of continuing startup.
                showUpdate = CommonFunction.CheckVersion(localVersion, serverVersion);
                Debug.Log(showUpdate + " " + localVersion);
            }
            if (showUpdate)
            {
                UpdateUI.Instance.ShowUpdateTips(downPath);
            }
            else
            {
                UpdateUI.Instance.InitEnd();
            }
        }

        private void OnUpdateCompleted()
        {
            // Unsubscribing first means a later onCompleted raise cannot run this handler again.
            UpdateFeature.Instance.onCompleted -= OnUpdateCompleted;
            IsFinish = true;
            LoadUnzipUIControl.Instance.SetLoadingTipsInfo(13063011);
        }
    }

    internal class LoadAssetsMachine : BaseStartMachine
    {
        public LoadAssetsMachine() { }
        public override void Enter()
        {
            float startTime = Time.realtimeSinceStartup;
            // IsFinish is set from AssetManager's callback. The log below measures only the time
            // until Init returns.
            AssetManager.Init(delegate ()
            {
                IsFinish = true;
            });
            Debug.Log("初始化资源结束 耗时:" + (Time.realtimeSinceStartup - startTime).ToString("F2") + "秒");
        }
    }

    internal class LoadExcelMachine : BaseStartMachine
    {
        public LoadExcelMachine() { }
        public override void Enter()
        {
            DataCenter.Instance.Init(OnEnd);
        }

        private void OnEnd()
        {
            IsFinish = true;
        }
    }


    internal class InitExManagerMachine : BaseStartMachine
    {
        public InitExManagerMachine() { }
        public override void Enter()
        {
            BaseServerInfo serverInfo = GameInit.Instance.GetCurrentServerInfo();
            // GetuiMgr.Instance is touched only when the server info enables useGetui. The local
            // variable itself is not used.
            if(serverInfo.useGetui)
            {
                GetuiMgr getuiMgr = GetuiMgr.Instance;
            }

            TimeManager.Instance.Init();
            GameSceneManager.Instance.Init();
            SDKManager.Instance.Init();
            GamePurchaseManager.Instance.Init();
            AudioPlayHelper.Instance.RegisterAudioPlayEvent();
            TcpManager.Instance.Init();
            LoginManager.Instance.Init();
            NotificationManager.Instance.Init();
            IsFinish = true;
        }
    }

    internal class StartEndMachine : BaseStartMachine
    {
        public StartEndMachine() { }
        public override void Enter()
        {
            LoadUnzipUIControl.Instance.CloseLoadUnzipUI();
            LoadUnzipUIControl.Instance.RemoveLoadUnzipUI();
            ErrorMessageManager.Instance().RegisterErrorMsg();
            // IsFinish is set right after the scene load is requested, so the chain ends without
            // waiting for it. ClientReady is sent from the load callback.
            GameSceneManager.Instance.LoadScene(GameSceneManager.LoginScene, OnLoadSceneEnd);
            IsFinish = true;
        }

        private void OnLoadSceneEnd()
        {
            EventCenter.Instance.SendEvent(EnumEventType.ClientReady);
        }
    }
}
