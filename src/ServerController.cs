/*
 * Runs the server-selection step of login: on Enter it shows ServiceUI and fetches the server list
 * over HTTP, which ServerManager parses and ServiceUI displays. A LoginSuccess event supplies the
 * platform user id, and DoConfirmClick passes it with the chosen server's address to AgentManager
 * to connect. InitServerData only holds a name, ip, port and url.
 */
using Game.Event;
using Game.Http;
using Game.SDK.Login;
using Game.UI;
using NetProto;
using System;
using System.Text;
using UnityEngine;

public class InitServerData
{
    public int port;
    public string url = string.Empty;
    public string ip = string.Empty;
    public string name = string.Empty;
    public InitServerData()
    {
    }
    public InitServerData(string name, string ip, int port)
    {
        this.ip = ip;
        this.port = port;
        this.name = name;
    }
}

public class ServerController : Controller
{
    private LoginMediator mediator;    
    private int _reTryCount = 0;

	private System.Action onStartGame;
	
	private string platformUserId;

    private string Url = "http://game01.example:8080/query";
    //---------------------------------------------------------------------------------

    public ServerController()
    {
    }

    public override void Enter(IMediator m)
    {
        base.Enter(m);

        mediator = m as LoginMediator;
        ServiceUI.Instance.Load(0);
        ServiceUI.Instance.SetServerController(this);
        ServiceUI.Instance.SetVisible(true,0);
        ServerRequest();
    }

    protected override void OnRegisterNetHandler()
    {
        EventCenter.Instance.RegisterListener(EnumEventType.LoginSuccess, OnShowUid);
    }

    public override void Exit()
    {
        base.Exit();
        ServiceUI.Instance.UnLoad();
    }

    public void ServerRequest()
    {
        // The old list is cleared before the new one is requested.
        ServerManager.Instance.ClearServerList();
        ServiceUI.Instance.SetDefultServerInfo();
        BaseServerInfo baseServerInfo = GameInit.Instance.GetCurrentServerInfo();
        if (baseServerInfo != null)
        {
            int pageIndex = 1;
            int pageSize = 20;
            string version = Application.version;
            
            // The token is the MD5 of the page index, the encryption key and the page size
            // concatenated as text, here 1 + key + 20; only the first page of 20 servers is
            // requested.
            string token = Util.Md5(pageIndex + baseServerInfo.encrptKey + pageSize);
            string url = string.Format(baseServerInfo.serverURL + baseServerInfo.listPath + "?token={0}&pageIndex={1}&pageSize={2}&version={3}&platformId={4}&channel={5}",
                token, pageIndex, pageSize, version, baseServerInfo.platformId, CommonFunction.GetChannel());

            SendServerRequest(url, null);
        }
        else
        {
            Debug.LogError("Can't find " + Application.identifier + " or normal info");
        }
    }

    private void SendServerRequest(string url, WWWForm form)
    {
        HttpRequest request = new HttpRequest(url, ServerResponse, null);
        HttpManager.Instance.Send(request);
    }
    private void ServerResponse(HttpResponse data)
    {
        string str = data.Text;
        UTF8Encoding res = new UTF8Encoding();
        byte[] buf = res.GetBytes(str);
        str = res.GetString(buf);
        UDebug.Log("str::" + str);

        // The raw text goes to ServerManager, after which ServiceUI refreshes its default server.
        ServerManager.Instance.SetServerList(str);
        ServiceUI.Instance.SetDefultServerInfo();
    }

	public void DoConfirmClick(ServerManager.ServerData serverData)
	{
		// The login state switches to waiting before connecting, so further clicks are ignored
		// until LoginManager is ready again. The port is parsed with int.Parse, which throws on
		// non-numeric text, and platformUserId stays null until a LoginSuccess event arrives.
		if (LoginManager.Instance.CurrentStateIsReady())
		{
			LoginManager.Instance.ChangeToWaitState();
			AgentManager.Instance.GetAndConnRealAddr(serverData.Ip, int.Parse(serverData.Port), platformUserId);
		}
	}
	private void OnShowUid(GameEvent mEvent)
    {
		// The event's Param must be a string, or the cast throws.
		platformUserId = (string)mEvent.Param;
		ServiceUI.Instance.OnShowUid(platformUserId);
    }
}
