/*
 * Asks a balance server over HTTP for a game server address, then connects to it or logs in.
 * GetAndConnRealAddr posts the user id and a salted MD5 token. BalanceResponse parses the returned
 * Url, notifies onBalanced and passes the address to RequestLoginMsg. An empty reply or an HTTP
 * error goes to ErrorCallback, which puts login back in its ready state and raises a network
 * timeout event. One shared instance is exposed through Instance.
 */
using System;
using Game.Event;
using Game.Http;
using Game.SDK.Login;
using UnityEngine;

public class AgentManager
{
    private int port = 8888;
    private string balanceUrl = "http://192.168.10.122:6668?burl";
    private string ipAddress;
    private float heartbeatCount = 0f;
    private float gameTime = 0f;
    private bool isConnecting = false;
    private bool isHeart = false;
    private float heartTime = 0f;

    private static AgentManager instance = new AgentManager();
    public static AgentManager Instance { get { return instance; } }

    private int tipsbol = 0;

    private Action<string, int> onBalanced = null;

    public AgentManager() { }

    public void GetAndConnRealAddr(string balanceIp, int balancePort, string platformUser)
    {
        WWWForm form = new WWWForm();
        // Prefers the third-party login uid and falls back to the device identifier when it is
        // null or empty.
        string uid = LoginManager.Instance.GetThirdLoginUid();
        if (string.IsNullOrEmpty(uid))
        {
            uid = LoginManager.Instance.GetDeviceUniqueIdentifier();
        }
        form.AddField("User", uid);
        form.AddField("Token", Util.Md5(uid + "BALANCE_SALT_PLACEHOLDER").ToLower());
        string url = "http://" + balanceIp + ":" + balancePort + "/burl?";
        HttpRequest request = new HttpRequest(url, BalanceResponse, form, ErrorCallback);
        HttpManager.Instance.Send(request);
    }

    private void BalanceResponse(HttpResponse data)
    {
        byte[] Reslut = data.Bytes;
        string BalanceResult = System.Text.Encoding.Default.GetString(Reslut);
        if (!string.IsNullOrEmpty(BalanceResult))
        {
            LitJson.JsonData tmpdata = LitJson.JsonMapper.ToObject(BalanceResult);
            string url = tmpdata["Url"].ToString();
            // The Url is expected as host:port; for example host:9000 splits into host and 9000,
            // and a Url without a colon leaves arr[1] out of range.
            string[] arr = url.Split(':');

            if (onBalanced != null)
            {
                // The callback receives the address before the connection or login request is
                // issued.
                onBalanced(arr[0], int.Parse(arr[1]));
            }

            RequestLoginMsg(arr[0], int.Parse(arr[1]));
        }
        else
        {
            ErrorCallback(default(HttpError));
        }
    }

    private void ErrorCallback(HttpError error)
    {
        LoginManager.Instance.ChangeToReadyState();
        EventCenter.Instance.SendEvent(EnumEventType.NetworkTimeOut);
    }

    private void RequestLoginMsg(string address, int port)
    {
        // An existing connection is reused for the login request; otherwise only the socket
        // connect is started here.
        if (NetProto.NetCore.Instance.IsConnected)
        {
            LoginManager.Instance.UserLoginReq();
        }
        else
        {
            TcpManager.Instance.ConnectSocket(address, port);
        }
    }
}
