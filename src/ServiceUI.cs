/*
 * Drives the login-time server selection screen: it binds prefab children in OnLoad, fills the
 * selected-server panel from ServerManager's default entry, builds and animates a list of server
 * rows when that panel is clicked, and hands the chosen entry to the controller on confirm.
 * serverDataList and curServerData are shared state that rows, clicks, confirm and SkipNotice all
 * read. SetDefultServerInfo must run before the list is opened, because row creation and click
 * handling index into serverDataList. Each row's GameObject name encodes its position so that a
 * click can find its data entry. ServerInfo holds the widgets of one row, or of the selected
 * panel, and writes the id, name and status text and colors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Game.Config;
using Game.UI;
using Manager;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Summoner;

    public class ServiceUI : UIBase<ServiceUI> 
    {
        #region 变量

        /// <summary>
        /// Set through SetServerController. ConfirmClick calls it, so it must be set before the
        /// confirm button is pressed.
        /// </summary>
        private ServerController controller;

        /// <summary>
        /// 登陆mesh
        /// </summary>
        private GameObject handleObj;
        private GameObject serverList;

        /// <summary>
        /// Row widgets, built once when the list is first opened and reused afterwards; entry i
        /// shows serverDataList[Count - 1 - i].
        /// </summary>
        private List<ServerInfo> serverInfoList;
        /// <summary>
        /// Snapshot taken from ServerManager in SetDefultServerInfo; the rows, item clicks and the
        /// selected entry all index into it.
        /// </summary>
        private List<ServerManager.ServerData> serverDataList;
        /// <summary>
        /// Widgets of the selected-server panel, bound in OnLoad. Its obj, anim and canvasGroup
        /// fields are never assigned.
        /// </summary>
        private ServerInfo curServerInfo;
        /// <summary>
        /// The entry sent to the controller on confirm and used by SkipNotice to connect. It stays
        /// null until a default entry or a clicked entry is chosen.
        /// </summary>
        private ServerManager.ServerData curServerData;
        private GameObject noticeObj;//服务器公告
        private Text noticeTitle;
        private Text noticeMsg;

        private Text versionText;
        private GameObject noticeSure;

        private Text uidText;
        #endregion


        public override string ComponentName
        {
            get { return "ServiceUI"; }
        }

        /// <summary>
        /// The as cast yields null for any Controller that isn't a ServerController, which leaves
        /// ConfirmClick with nothing to call.
        /// </summary>
        public void SetServerController(Controller c)
        {
            controller = c as ServerController;
        }

        protected override string ComponentPath
        {
            get { return "ServiceUI"; }
        }

        public override EnumUIType ComponentType
        {
            get { return EnumUIType.Login; }
        }
        
        /// <summary>
        /// Resolves every child by a path relative to this UI, so renaming prefab children breaks
        /// these lookups. curServerInfo is created only if absent, and then its widget fields are
        /// rebound.
        /// </summary>
        protected override void OnLoad()
        {
            handleObj = GetUIObject("Handle");

            serverList = GetUIObject("Handle/List");
            EventTriggerListener.Get(GetUIObject("Handle/ConfirmBtn")).onClick = ConfirmClick;
            EventTriggerListener.Get(GetUIObject("Handle/HaveSelect")).onClick = ServerClick;

            noticeObj = GetUIObject("Notice_custom");
            noticeTitle = GetUIObject("Notice_custom/Notice/Name").GetComponent<Text>();
            noticeMsg = GetUIObject("Notice_custom/Notice/Scroll View/Viewport/Content/Msg").GetComponent<Text>();
            noticeSure = GetUIObject("Notice_custom/Notice/btnSure");

            versionText = GetUIObject("Bg/addictied/num").GetComponent<Text>();
            // The version label is filled from a translation entry that formats
            // Application.version; if the entry is missing, the label keeps its prefab text.
            TranslationConfig versionConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(75341);
            if (versionConfig != null)
                versionConfig.SetText(versionText, Application.version);

            if (curServerInfo == null)
            {
                curServerInfo = new ServerInfo();
            }
            curServerInfo.serverNum = GetUIObject("Handle/HaveSelect/num/num").GetComponent<Text>();
            curServerInfo.serverName = GetUIObject("Handle/HaveSelect/num/name").GetComponent<Text>();
            curServerInfo.serverState = GetUIObject("Handle/HaveSelect/condition/name").GetComponent<Text>();
            curServerInfo.stateBg = GetUIObject("Handle/HaveSelect/condition").GetComponent<Image>();

            EventTriggerListener.Get(noticeObj).onClick = CloseNotice;
            EventTriggerListener.Get(noticeSure).onClick = CloseNotice;
            
            // Switches a solid-color camera clear to the skybox; other clear modes are left
            // unchanged.
            if (Camera.main.clearFlags == CameraClearFlags.Color)
                Camera.main.clearFlags = CameraClearFlags.Skybox;
            
            uidText = GetUIObject("forgetUID/UID").GetComponent<Text>();
        }

        protected override void OnVisible()
        {
            // Runs on every show, so the panel stays hidden until SetDefultServerInfo finds server
            // data and turns it back on.
            handleObj.SetActive(false);
            noticeObj.SetActive(false);
        }

        public void OnShowUid(string uid)
        {
            uidText.text = "UID:" + uid;
            // Activates the label's parent, so the whole UID container appears along with the
            // text.
            uidText.transform.parent.gameObject.SetActive(true);
        }

        /// <summary>
        /// Returns early, leaving the panel hidden, when ServerManager has no servers. The default
        /// entry is remembered even while this UI is hidden, but the panel text and the UserManager
        /// server id and name are written only when the UI is visible.
        /// </summary>
        public void SetDefultServerInfo()
        {
            serverDataList = ServerManager.Instance.ServerDataList;
            if (serverDataList == null || serverDataList.Count == 0)
                return;
            handleObj.SetActive(true);
            
            ServerManager.ServerData defaultData = ServerManager.Instance.GetDefultData();
            if (defaultData != null)
            {
                curServerData = defaultData;
                if (IsVisible)
                {
                    curServerInfo.SetInfo(curServerData.Id, curServerData.Name, curServerData.Status);
                    UserManager.Instance.ServerId = curServerData.Id;
                    UserManager.Instance.ServerName = curServerData.Name;

                }
            }
        }

        private void ServerClick(PointerEventData eventData)
        {
            serverList.SetActive(true);
            // The reveal coroutine runs on the shared CoroutineManager rather than on this UI.
            CoroutineManager.Instance.StartCoroutine(ShowServerList());
        }
        
        private void ConfirmClick(PointerEventData eventData)
        {
            controller.DoConfirmClick(curServerData);
        }
        
        /// <summary>
        /// Connects to the selected server's socket and does nothing if no server was picked.
        /// int.Parse throws if Port isn't a decimal integer.
        /// </summary>
        public void SkipNotice()
        {
            if(curServerData!=null)
                TcpManager.Instance.ConnectSocket(curServerData.Ip, int.Parse(curServerData.Port));
        }

        /// <summary>
        /// Bound to both the notice backdrop and its confirm button.
        /// </summary>
        private void CloseNotice(PointerEventData eventData)
        {
            noticeObj.SetActive(false);
        }

        public void GetServerNoticeSuccess(string name, string msg)
        {
            SetNoticeInfo(name, msg);
        }
        
        /// <summary>
        /// The notice is shown even when a translation entry is missing; in that case the matching
        /// text keeps whatever it held before.
        /// </summary>
        private void SetNoticeInfo(string name, string msg)
        {
            if (noticeObj != null)
            {
                noticeObj.SetActive(true);
                TranslationConfig titleData = DataCenter.Instance.GetConfigData<TranslationConfig>(13071022);
                TranslationConfig msgData = DataCenter.Instance.GetConfigData<TranslationConfig>(13071023);
                if (titleData != null)
                    titleData.SetText(noticeTitle, name);
                if (msgData != null)
                    msgData.SetText(noticeMsg, msg);
            }
        }

        /// <summary>
        /// Builds the rows on first use, then fills them from serverDataList in reverse order and
        /// stacks them 80 units apart starting at y = -220, waiting 0.1 s between rows. With 3
        /// servers, row 0 shows data[2] at -220, row 1 shows data[1] at -140 and row 2 shows
        /// data[0] at -60, so the first entry ends up at the top.
        /// </summary>
        private IEnumerator ShowServerList()
        {
            if (serverInfoList == null)
            {
                CreatServerList();
            }

            for (int i = 0; i < serverInfoList.Count; i++)
            {
                ServerInfo info = serverInfoList[i];
                ServerManager.ServerData data = serverDataList[serverDataList.Count - 1 - i];
                info.SetInfo(data.Id, data.Name, data.Status);
                info.anim.Play("login_servicer");
                info.obj.transform.localPosition = new Vector3(0, (-220 + 80 * i), 0);
                yield return StaticCoroutine.WaitForSecond(0.1f);

            }
            yield return null;
        }

        /// <summary>
        /// Creates one row per server entry, loaded synchronously and parented under the list
        /// container. Row i is named Count - i, so with 3 entries the names are 3, 2 and 1;
        /// ServerItemClick parses that name back into an index.
        /// </summary>
        private void CreatServerList()
        {
            serverInfoList = new List<ServerInfo>();
            for (int i = 0; i < serverDataList.Count; i++)
            {
                GameObject row = AssetManager.LoadGameObjectSync("ServicerItem");
                row.transform.SetParent(serverList.transform);
                row.transform.localPosition = Vector3.zero;
                row.transform.localScale = Vector3.one;
                row.name = (serverDataList.Count - i).ToString();
                ServerInfo info = new ServerInfo();
                info.obj = row;
                info.serverNum = GetUIObject(row.transform, "item/num/num").GetComponent<Text>();
                info.serverName = GetUIObject(row.transform, "item/num/name").GetComponent<Text>();
                info.serverState = GetUIObject(row.transform, "item/condition/name").GetComponent<Text>();
                info.stateBg = GetUIObject(row.transform, "item/condition").GetComponent<Image>();
                info.anim = GetUIObject(row.transform, "item").GetComponent<Animation>();
                info.canvasGroup = GetUIObject(row.transform, "item").GetComponent<CanvasGroup>();
                
                serverInfoList.Add(info);

                // The click is registered on the item child, not the row itself, which is why the
                // handler reads the parent's name.
                EventTriggerListener.Get(GetUIObject(row.transform, "item")).onClick =
                    ServerItemClick;
            }
        }

        private void ServerItemClick(PointerEventData eventData)
        {
            // The pressed object is the row's item child, so its parent is the row whose name
            // holds a 1-based position, and subtracting one gives the serverDataList index. The
            // row named 3 maps to serverDataList[2], the same entry that ShowServerList put on it.
            int index = int.Parse(eventData.pointerPress.transform.parent.name);
            int dataIndex = index - 1;
            switch (serverDataList[dataIndex].Status)
            {
                // Full, Future and Maintain only show a tip and keep the list open; every other
                // status selects the entry.
                case ServerManager.ServiceStatus.Full:
                    TranslationConfig fData = DataCenter.Instance.GetConfigData<TranslationConfig>(7132); //该服务器人数已满，请尝试加入其他服务器
                    if (fData != null)
                        ShowTipsUI.Instance.ShowTips(fData.text);
                    break;
                case ServerManager.ServiceStatus.Future:
                    // SubmitTime is converted to local time before it is formatted into the tip.
                    DateTime time = TimeManager.Instance.ToLocalTime(serverDataList[dataIndex].SubmitTime);
                    TranslationConfig fData3 = DataCenter.Instance.GetConfigData<TranslationConfig>(78379); //该服务器尚未开启，预计开启时间为{0}
                    if (fData3 != null)
                    {
                        string aa = String.Format(fData3.text, time);
                        ShowTipsUI.Instance.ShowTips(aa);
                    }

                    break;
                case ServerManager.ServiceStatus.Maintain:
                    DateTime nowTime = DateTime.Now;
                    DateTime endTime = DateTime.Now.AddHours(1);
                    TranslationConfig fData4 = DataCenter.Instance.GetConfigData<TranslationConfig>(78380); //该服务器正在维护中，预计维护时间为{0}至{1}
                    if (fData4 != null)
                    {
                        string str = string.Format(fData4.text, nowTime, endTime);
                        ShowTipsUI.Instance.ShowTips(str);
                    }
                    break;
                // Selection hides the list and zeroes every row's alpha, updates the panel and
                // UserManager, stores the id in PlayerPrefs under ServerID, and makes this entry
                // the one the confirm button sends.
                default:
                    serverList.SetActive(false);
                    for(int i=0;i<serverInfoList.Count;i++)
                        serverInfoList[i].canvasGroup.alpha = 0;
                    ServerManager.ServerData picked = serverDataList[dataIndex];
                    curServerInfo.SetInfo(picked.Id, picked.Name, picked.Status);
                    UserManager.Instance.ServerId = picked.Id;
                    UserManager.Instance.ServerName = picked.Name;
                    PlayerPrefs.SetString("ServerID",picked.Id);//缓存服务器ID
                    curServerData = picked;
                    break;
            }
        }

        /// <summary>
        /// Widget bundle for one server row or the selected panel, together with the last id, name
        /// and status written to it.
        /// </summary>
        public class ServerInfo
        {
            public GameObject obj;
            public Text serverNum;
            public Text serverName;
            public Text serverState;
            public Image stateBg;
            public Animation anim;
            public CanvasGroup canvasGroup;
            public string id;
            public ServerManager.ServiceStatus serverStatus;
            public string name;

            /// <summary>
            /// Callers below null-check the result before using it.
            /// </summary>
            private TranslationConfig GetConfig(int id)
            {
                TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(id);
                return config;
            }

            /// <summary>
            /// Stores the values, hides the number text, writes the name through a translation
            /// format, and for the status picks a label entry and a background-and-text color pair.
            /// A missing format or label entry leaves the text unchanged, while the colors are set
            /// regardless.
            /// </summary>
            public void SetInfo(string tId, string tName, ServerManager.ServiceStatus state)
            {
                id = tId;
                name = tName;
                serverStatus = state;

                TranslationConfig fData = DataCenter.Instance.GetConfigData<TranslationConfig>(76011);//{0}服
                TranslationConfig stateData = DataCenter.Instance.GetConfigData<TranslationConfig>(76013);//{0}
                serverNum.enabled = false;

                if (fData != null)
                    fData.SetText(serverName, name);

                // New sets only the label, so its colors stay as they were from the prefab or an
                // earlier call; a status with no case here changes neither the label nor the
                // colors.
                switch (state)
                {
                    case (ServerManager.ServiceStatus.Maintain):
                        TranslationConfig stateData1 = GetConfig(7133);//维护中

                        if (stateData != null && stateData1 != null)
                            stateData.SetText(serverState, stateData1.text);
                        stateBg.color = new Color32(175, 207, 223, 255);
                        serverState.color = new Color32(113, 132, 157, 255);
                        break;
                    case (ServerManager.ServiceStatus.Normal):
                        TranslationConfig stateData2 = GetConfig(7134); //畅通
                        if (stateData != null && stateData2 != null)
                            stateData.SetText(serverState, stateData2.text);
                        stateBg.color = new Color32(114, 216, 212, 255);
                        serverState.color = new Color32(26, 157, 159, 255);
                        break;
                    case (ServerManager.ServiceStatus.Disable):
                        TranslationConfig stateData3 = GetConfig(13071215);//未开启
                        if (stateData != null && stateData3 != null)
                            stateData.SetText(serverState, stateData3.text);
                        stateBg.color = new Color32(113, 132, 157, 255);
                        serverState.color = new Color32(158, 187, 205, 255);
                        break;
                    case (ServerManager.ServiceStatus.Busy):
                        TranslationConfig stateData4 = GetConfig(7135);//拥挤
                        if (stateData != null && stateData4 != null)
                            stateData.SetText(serverState, stateData4.text);
                        stateBg.color = new Color32(242, 199, 67, 255);
                        serverState.color = new Color32(159, 107, 16, 255);
                        break;
                    case (ServerManager.ServiceStatus.Full):
                        TranslationConfig stateData5 = GetConfig(7136);//满员
                        if (stateData != null && stateData5 != null)
                            stateData.SetText(serverState, stateData5.text);
                        stateBg.color = new Color32(219, 96, 96, 255);
                        serverState.color = new Color32(159, 45, 26, 255);
                        break;
                    case (ServerManager.ServiceStatus.New):
                        TranslationConfig stateData6 = GetConfig(7137);//新服
                        if (stateData != null && stateData6 != null)
                            stateData.SetText(serverState, stateData6.text);
                        break;
                    case (ServerManager.ServiceStatus.Future):
                        TranslationConfig stateData7 = GetConfig(7138); //未开放
                        if (stateData != null && stateData7 != null)
                            stateData.SetText(serverState, stateData7.text);
                        stateBg.color = new Color32(63, 174, 244, 255);
                        serverState.color = new Color32(43, 119, 178, 255);
                        break;
                }
            }
        }
    }
