using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using EditLogin;
using Game.Config;
using Game.Event;
using Game.Http;
using Game.SDK;
using Game.SDK.Login;
using Game.SDK.Purchase;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using UnityEngine;
using Xunit;

// The client's login against the game server's stand-in in this process: the client's own GameInit,
// LoginManager, AgentManager, TcpManager and NetCore on the player loop; the server on a free port named
// by a ServerManager.xml of the test's own.
public class ServerTests : IDisposable
{
    private const string Translation = "id\tdes\ttext\tfont\tsize\tcolor1\tcolor2\toutlinesize\toutlinecolor\n";

    private readonly string root = Path.Combine(Path.GetTempPath(), "server-test-" + Guid.NewGuid().ToString("N"));
    private readonly string content;
    private readonly string playerData;
    private readonly int httpPort;
    private readonly List<ENetMsgId> received = new List<ENetMsgId>();
    private GameServer.Server server;
    private bool loggedIn;

    public ServerTests()
    {
        content = Path.Combine(root, "content");
        playerData = Path.Combine(root, "PlayerData");
        Directory.CreateDirectory(Path.Combine(content, "tables"));
        Directory.CreateDirectory(Path.Combine(playerData, "StreamingAssets"));
        File.WriteAllText(Path.Combine(content, "tables", "TranslationConfig.txt"), Translation + Translation
            + "99011\tlogin\tWrong password\tnull\t20\tnull\tnull\t0\tnull\n");
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        httpPort = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        File.WriteAllText(Path.Combine(playerData, "StreamingAssets", "ServerManager.xml"),
            "<ServerManger><Server bundleID=\"normal\">"
            + "<Param key=\"serverURL\" value=\"http://127.0.0.1:" + httpPort + "/\"/>"
            + "<Param key=\"versionPath\" value=\"version\"/><Param key=\"listPath\" value=\"serverlist\"/>"
            + "<Param key=\"initPath\" value=\"init\"/><Param key=\"encrptKey\" value=\"test-key\"/>"
            + "<Param key=\"platformId\" value=\"1\"/><Param key=\"PlatformPurchaseType\" value=\"Normal\"/>"
            + "<Param key=\"PlatformLoginType\" value=\"Normal\"/></Server></ServerManger>");
        server = GameServer.Server.Start(content, playerData);
        StartClient();
    }

    public void Dispose()
    {
        EventCenter.Instance.UnRegisterListener(EnumEventType.PlayerLogin, OnPlayerLogin);
        TcpManager.Instance.CloseSocket();
        server.Stop();
        PlayerLoop.Reset();
        Directory.Delete(root, true);
    }

    [Fact]
    public void NewAccountLogsInCreatesItsRoleAndGetsItsUserData()
    {
        NewPlayer("captain", "Nelson");

        Assert.Equal("Nelson", UserManager.Instance.NickName);
        Assert.Equal(1u, UserManager.Instance.GuideNode);
        Assert.True(received.IndexOf(ENetMsgId.server_time_notify) < received.IndexOf(ENetMsgId.user_data_succeed_ack));
    }

    [Fact]
    public void LaterLoginMustGiveTheSameTokenAndFindsTheKeptAccount()
    {
        NewPlayer("captain", "Nelson");
        TcpManager.Instance.CloseSocket();

        ConnectAs("captain", "not the token of the first login");
        Run(() => received.Contains(ENetMsgId.user_login_faild_ack));
        Assert.True(LoginManager.Instance.CurrentStateIsReady());
        TcpManager.Instance.CloseSocket();

        // A later run of the server goes on from the kept account.
        server.Stop();
        server = GameServer.Server.Start(content, playerData);
        UserManager.Instance.ClearUsersData();
        received.Clear();
        loggedIn = false;
        Login("captain");
        Run(() => loggedIn);
        Assert.DoesNotContain(ENetMsgId.user_new_notify, received);
        Assert.Equal("Nelson", UserManager.Instance.NickName);
    }

    [Fact]
    public void PaymentsAreRefusedAndGrantNothing()
    {
        NewPlayer("captain", "Nelson");
        int diamonds = UserManager.Instance.GetResouceAmount(6);

        NetCore.Instance.Send(ENetMsgId.recharge_verify_req, new verify_recharge { shopid = 1, paraminfo = new[] { "order-1", "product", "receipt" } });
        NetCore.Instance.Send(ENetMsgId.shop_order_notice_req, new Generic_info { generic = "order-2" });
        NetCore.Instance.Send(ENetMsgId.CDKEY_req, new CDKEY_info { Conversion_code = "FREE" });
        Run(() => received.FindAll(id => id == ENetMsgId.error_ack).Count == 2);

        Assert.Contains(ENetMsgId.recharge_verify_failed_ack, received);
        Assert.DoesNotContain(ENetMsgId.recharge_verify_success_ack, received);
        Assert.DoesNotContain(ENetMsgId.shop_order_notice_success_ack, received);
        Assert.DoesNotContain(ENetMsgId.CDKEY_suceess_ack, received);
        Assert.Equal(diamonds, UserManager.Instance.GetResouceAmount(6));
        Assert.Equal(0, UserManager.Instance.PrepaidNum);
    }

    // The start's steps as far as login goes: ServerManager.xml read, InitExManagerMachine's managers.
    private void StartClient()
    {
        PlayerLoop.Reset();
        PlayerLoop.SetFolders(Path.Combine(playerData, "Data"), Path.Combine(playerData, "Persistent"), Path.Combine(playerData, "StreamingAssets"));
        new GameObject("GlobalRoot").AddComponent<HttpManager>();
        bool read = false;
        GameInit.Instance.Initiallze(() => read = true);
        Run(() => read);
        DataCenter.Instance.ReadConfig("TranslationConfig", File.ReadAllText(Path.Combine(content, "tables", "TranslationConfig.txt")));
        // The sign-in day the user data's handler counts needs one sign-in row.
        DataCenter.Instance.ReadConfig("CheckInConfig", "id\tgroupId\nid\tgroupId\n1\t1\n");
        Setting.SkipLoginAnim = true;
        Setting.ArrGuide = new List<uint>();
        SDKManager.Instance.Init();
        GamePurchaseManager.Instance.Init();
        TcpManager.Instance.Init();
        LoginManager.Instance.Init();
        ErrorMessageManager.Instance().RegisterErrorMsg();
        Action<ENetMsgId> log = NetCore.Instance._afterRecvHook;
        NetCore.Instance._afterRecvHook = id =>
        {
            log(id);
            received.Add(id);
        };
        EventCenter.Instance.RegisterListener(EnumEventType.PlayerLogin, OnPlayerLogin);
    }

    private void OnPlayerLogin(GameEvent e)
    {
        loggedIn = true;
    }

    // Login with EditLoginUI's name, then CreatRoleUI's part: the name goes to the server.
    private void NewPlayer(string name, string nickname)
    {
        Login(name);
        Run(() => received.Contains(ENetMsgId.user_new_notify));
        new LoginController().SendUserName(nickname, 1076);
        Run(() => loggedIn);
    }

    // EditLoginUI's login button (the token is the one EditLoginManager computes), then ServiceUI's
    // confirm (ServerController.DoConfirmClick).
    private void Login(string name)
    {
        EditLoginManager editLogin = new EditLoginManager();
        editLogin.Init(LoginManager.Instance);
        editLogin.LoginEnd(name, "typed password");
        Confirm();
    }

    private void ConnectAs(string name, string token)
    {
        LoginManager.Instance.SetThirdLoginData(name, token, LoginAccountType.Normal);
        Confirm();
    }

    private void Confirm()
    {
        LoginManager.Instance.ChangeToWaitState();
        AgentManager.Instance.GetAndConnRealAddr("127.0.0.1", httpPort, null);
    }

    private static void Run(Func<bool> done)
    {
        DateTime end = DateTime.UtcNow.AddSeconds(10);
        while (!done())
        {
            Assert.True(DateTime.UtcNow < end, "timed out");
            PlayerLoop.RunFrame();
            TcpManager.Instance.Update();
            System.Threading.Thread.Sleep(2);
        }
    }
}
