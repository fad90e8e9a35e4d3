/*
 * Drives the login step once a mediator enters: it opens the login UI, registers handlers for
 * account creation, server status, server time, reconnection battle data and arena resets, and
 * picks the first scene when the PlayerLogin event fires. When LoginManager reports that login has
 * ended, the OnLoginEnd callback set in Enter fetches the server notice over HTTP and hands its
 * text to ServiceUI. A name confirmed through ConfirmRoleName goes out as a user_reg_req. Most
 * network handlers decode a payload, update a manager singleton and return null.
 */
using Game.Event;
using Game.Http;
using Game.SDK.Login;
using Game.UI;
using Game.Story;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using NetProto;
using NetProto.Proto;
using NetProto.Api;
using NetProto.Dispatcher;
using Game.Plot;
using Game.Config;
using System.Text;

/// <summary>
/// 登录控制
/// </summary>
public class LoginController : Controller
{
    private LoginMediator mediator;
	private string Accout;
	private bool sureUserNameClick = false;
    public static bool NeedReLogin = false;
    private bool newUser = false;

    //----------------------------------------------------------------------------------
	public override void Enter (IMediator m)
    {
        base.Enter(m);

        this.mediator = m as LoginMediator;
		LoginManager.Instance.OpenUI(this);
		// Assignment replaces any earlier OnLoginEnd delegate, so only this controller's notice
		// request runs when login ends.
		LoginManager.Instance.OnLoginEnd = new Action(this.SendNoticeRequest);
		CreatRoleUI.Instance.SetController(this);
    }

	public void ShowLoginPanel()
	{
		LoginManager.Instance.OpenUI(this);
	}

    protected override void OnRegisterNetHandler()
    {
        NetCore.Instance.RegisterHandler(ENetMsgId.user_new_notify, UserNewNotify);
        NetCore.Instance.RegisterHandler(ENetMsgId.battle_attack_save, GetBreakLineData);
        NetCore.Instance.RegisterHandler(ENetMsgId.arenaship_notify, GetMailNewNotifyByPvp);
        NetCore.Instance.RegisterHandler(ENetMsgId.everyday_zore_push_notify, RestPvpAction);//每天零点推送，重置竞技点
        NetCore.Instance.RegisterHandler(ENetMsgId.server_status_notify, GetServerStatus);//服务器状态改变通知——封停
		NetCore.Instance.RegisterHandler(ENetMsgId.server_time_notify, GetServerTimeStamp);//时间戳
		#region 活动开始
		ActivityFramUIController.LoginRegisterNetHandler();
		#endregion
		// Scene selection happens only through this listener: a PlayerLogin event leads to
		// LoadScene.
		EventCenter.Instance.RegisterListener(EnumEventType.PlayerLogin,OnPlayerLogin);
        Debug.Log(LoginManager.Instance.GetDeviceUniqueIdentifier());
    }
	

	public override void Exit ()
    {
        base.Exit();
		
    }
	public void InitClickState()
	{
		sureUserNameClick = false;
	}
    void JumpToLoginScene()
    {
        // The login scene loads asynchronously, and ShowLoginPanel is passed as the completion
        // callback.
        GameSceneManager.Instance.LoadSceneAsync(GameSceneManager.LoginScene, false, this.ShowLoginPanel);
    }

    public string RandomRoleName()
    {
		int count = Singleton<DataCenter>.Instance.GetRandomNameConfigCount();
		// Random.Range with int arguments excludes its upper bound, so both indices fall in 1 to
		// count-2; with 100 configured rows, rows 1 through 98 can be picked. The surname and the
		// given name come from two independently chosen rows.
		int indexSur = UnityEngine.Random.Range(1, count-1);
		int indexName = UnityEngine.Random.Range(1, count-1);
		RandomNameConfig boySur = Singleton<DataCenter>.Instance.GetConfigData<RandomNameConfig>(indexSur);
        RandomNameConfig boySurDelate = Singleton<DataCenter>.Instance.GetConfigData<RandomNameConfig>(indexName);
		string Rolename = boySur.surname + boySurDelate.name;    
		return Rolename;
    }

	public void ConfirmRoleName(string roleName)
	{
		char[] chars = roleName.ToCharArray();
		// Checks run in order: a name containing a space shows tip 50111, an empty name shows tip
		// 50113, and only a name passing both is sent. A tip appears only when its translation
		// entry exists.
		if(roleName.IndexOf(" ") >= 0)
		{
            TranslationConfig config = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(50111);
            if(config != null)
            {
                ShowTipsUI.Instance.ShowTips(config.text, 1);
            }
           
		}else if(roleName == string.Empty)
		{
            TranslationConfig config = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(50113);
            if (config != null)
            {
                ShowTipsUI.Instance.ShowTips(config.text, 1);
            }
		} else
		{
            // The head icon id is fixed at 1076 for every name sent from here.
            SendUserName(roleName, 1076);
            return;
		}
	}

    /// <summary>
    /// The payload is ignored; the notice only makes the role-creation UI visible and shows its
    /// notice.
    /// </summary>
    object UserNewNotify(byte[] data)
    {
		CreatRoleUI.Instance.SetVisible(true);
        CreatRoleUI.Instance.ShowUserNotice();
        return null;
    }

    public void SendUserName(string name, uint headicon)
    {
        Proto.user_reg_info userNameInfo = new user_reg_info();
        userNameInfo.nickname = name;
        userNameInfo.headIcon = headicon;
        NetCore.Instance.Send(ENetMsgId.user_reg_req, userNameInfo);
    }

    object GetServerStatus(byte[] data)
    {
        Proto.ByteArray buff = new ByteArray(data);
        Proto.server_status serverInfo = Proto.server_status.UnPack(buff);
        // Only status 4 closes the socket and shows translation tip 7124; every status is logged
        // afterwards.
        if (serverInfo.status == 4)
        {
            TcpManager.Instance.CloseSocket();
            TranslationConfig config = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(7124);
            ShowTipsUI.Instance.ShowTips(config.text, 1);
        }
        UDebug.LogWarning("ServerStatus = " + serverInfo.status);
        return null;
    }

	object GetServerTimeStamp(byte[] data)
	{
		ByteArray buff = new ByteArray(data);
		server_time serverTime = server_time.UnPack(buff);
		buff.Dispose();

		TimeManager.Instance.SetServerTime(serverTime.time, serverTime.timezoneoffset);
        
        var secondDayRefEvent = new SignInSecondDayRefEvent();
        DateTime time = TimeManager.Instance.ServerTime;
        // The event is aimed at 23:59:59 on the current server day. Its delay is the gap between
        // that moment's timestamp and the current server timestamp, so at 22:00:00 server time the
        // gap covers 1 h 59 min 59 s. The same gap is reused as RepeatTime, with a repeat interval
        // of 1 and IsDoOnce false.
        DateTime refTime = new DateTime(time.Year, time.Month, time.Day, 23, 59, 59);
        var diffTime = TimeManager.Instance.GetTimeStamp(refTime) - TimeManager.Instance.GetCurServerTimeStamp();
        secondDayRefEvent.SetParam(refTime);
        secondDayRefEvent.DelayTime = diffTime;
        secondDayRefEvent.IsDoOnce = false;
        secondDayRefEvent.RepeatInterval = 1;
        secondDayRefEvent.RepeatTime = diffTime;
        // A new event is added on every server_time notify; nothing here removes an earlier one.
        TimeManager.Instance.AddTimeEvent(secondDayRefEvent);
        return null;
	}

    void OnPlayerLogin(GameEvent mEvent)
    {
        LoadScene();
    }
    void LoadScene()
    {
        UIManager.Instance.ClearAll();
        // GuideNode 1 leads to the story scene, GuideNode 2 or 3 to the PVE scene, and any other
        // value to the camp scene. With Setting.SkipGuide set, nodes 1 to 3 also go to the camp
        // scene. Only the camp scene loads with the second argument true.
        if(UserManager.Instance.GuideNode == 1 && !Setting.SkipGuide)//第1次登录，进入剧情关
        {
            GameSceneManager.Instance.LoadSceneAsync(GameSceneManager.StoryScene, false, null);
        }
        else if (UserManager.Instance.GuideNode == 2 || UserManager.Instance.GuideNode == 3)
        {
            if (!Setting.SkipGuide)
            {
                GameSceneManager.Instance.LoadSceneAsync(GameSceneManager.PVEScene, false, null);
            }
            else
            {
                GameSceneManager.Instance.LoadSceneAsync(GameSceneManager.CampScene, true, null);
            }
            
        }
        else
        {
            GameSceneManager.Instance.LoadSceneAsync(GameSceneManager.CampScene, true, null);
        }
    }
    public void LoginAnimFinish()
    {
        PlotTrigger.Instance.TriggerPlot(801,"Story");
        // The callback is registered after plot 801 is triggered; when StoryManager invokes it,
        // user_data_req is sent with no body.
        StoryManager.Instance.RegisterCallBack(delegate()
        {
            NetCore.Instance.Send(ENetMsgId.user_data_req);
        });
    }

    object GetBreakLineData(byte[] data)
    {
        UDebug.Log("监测到断线数据");
        ByteArray buf = new ByteArray(data);
        mission_save dataInfo = Proto.mission_save.UnPack(buf);
        UserManager.Instance.AddBreakData(dataInfo);
        return null;
    }
    public object GetMailNewNotifyByPvp(byte[] data)
    {
        List<WarShipProfile> warShipList = UserManager.Instance.GetAllWarShipList();
        // The payload is ignored; every warship with a nonzero ArenaShip value is reset to 0.
        for (int i = 0; i < warShipList.Count; i++)
        {
            if (warShipList[i].ArenaShip != 0)
            {
                warShipList[i].ArenaShip = 0;
            }

        }
        return null;
    }
    //每天零点推送，重置竞技点 生存战次数
    public object RestPvpAction(byte[] data)
    {
        List<int> curRestNum = new List<int>();
        curRestNum.Add((int)Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstArenaCostquantity1").value);
        curRestNum.Add((int)Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstArenaCostquantity2").value);
        curRestNum.Add((int)Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstArenaCostquantity3").value);
        // Each execution count is raised to at least its configured value and is never lowered.
        // Entries pair by index with the three ConstArenaCostquantity values, so counts [0, 5, 2]
        // against configured values [3, 3, 3] become [3, 5, 3].
        for (int i = 0; i < UserManager.Instance.Arenadata.AremaInfo.executions.Length; i++)
        {
            if (UserManager.Instance.Arenadata.AremaInfo.executions[i] < curRestNum[i])
            {
			    UserManager.Instance.Arenadata.AremaInfo.executions[i] = curRestNum[i];
            }
        }
        return null;
	}

    public void SendNoticeRequest()
    {
        BaseServerInfo baseServerInfo = GameInit.Instance.GetCurrentServerInfo();
        string platformID = baseServerInfo.platformId;
        // The token is the MD5 of the platform id, the encryption key and the platform id again;
        // the URL logged below leaves the token out.
        string token = Util.Md5(platformID + baseServerInfo.encrptKey + platformID);
        string url = string.Format(baseServerInfo.serverURL + "getNotice?&platform={0}&token={1}", platformID, token);
        Debug.Log("url::" + baseServerInfo.serverURL + "getNotice?&platform=" + platformID);
        HttpRequest request = new HttpRequest(url, NoticeResponse, null, NoticeResponseFailed);
        HttpManager.Instance.Send(request);
    }
    public void OnNoticeClose(string ip, int port)
    {
    }
    void NoticeResponse(HttpResponse data)
    {
        string str = data.Text;
        UTF8Encoding res = new UTF8Encoding();
        byte[] buf = res.GetBytes(str);
        str = res.GetString(buf);
        UDebug.Log("str::" + str);
        // An empty body or an empty JSON object means there is no notice, so nothing is shown.
        if (string.Empty == str || "{}" == str)
        { return; }
        try
        {
            // Any exception from parsing or from reading the notice field is logged rather than
            // thrown, and no notice is shown.
            JsonData json = JsonMapper.ToObject(str);
            string sendStr = json["notice"].ToString();
			ServiceUI.Instance.GetServerNoticeSuccess("公告", sendStr);         
        }
        catch (Exception ex)
        {
            UDebug.LogError(ex);
        }
       
    }
    void NoticeResponseFailed(HttpError error)
    {
        Debug.Log("NoticeMsg::" + error.statusCode + " - " + error.error);
    }
}
