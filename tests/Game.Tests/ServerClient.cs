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

// The client's login against the game server's stand-in in this process, for tests: the client's own
// GameInit, LoginManager, AgentManager, TcpManager and NetCore on the player loop; the server on a free
// port named by a ServerManager.xml of the test's own, reading the tables of the content folder given.
public class ServerClient : IDisposable
{
    private readonly string root = Path.Combine(Path.GetTempPath(), "server-test-" + Guid.NewGuid().ToString("N"));
    private readonly string content;
    private readonly string playerData;
    private readonly int httpPort;
    private GameServer.Server server;

    // Every message id the client received, in order.
    public readonly List<ENetMsgId> Received = new List<ENetMsgId>();

    public bool LoggedIn { get; private set; }

    // The server reads contentDir/tables; the client reads its TranslationConfig too.
    public ServerClient(string contentDir)
    {
        content = contentDir;
        playerData = Path.Combine(root, "PlayerData");
        Directory.CreateDirectory(Path.Combine(playerData, "StreamingAssets"));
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
        // A request the server read before it stopped may still save its account: try again then.
        for (int tries = 1; ; tries++)
        {
            try
            {
                Directory.Delete(root, true);
                return;
            }
            catch (IOException) when (tries < 50)
            {
                System.Threading.Thread.Sleep(20);
            }
        }
    }

    // A later run of the server, going on from the kept accounts; the client forgets its user data.
    public void RestartServer()
    {
        server.Stop();
        server = GameServer.Server.Start(content, playerData);
        UserManager.Instance.ClearUsersData();
        Received.Clear();
        LoggedIn = false;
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
        // The dock's new ships take their skills through WarshipConfig.SkillList, which reads SkillConfig here.
        string skills = Path.Combine(content, "tables", "SkillConfig.txt");
        if (File.Exists(skills))
        {
            DataCenter.Instance.ReadConfig("SkillConfig", File.ReadAllText(skills));
        }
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
            Received.Add(id);
        };
        EventCenter.Instance.RegisterListener(EnumEventType.PlayerLogin, OnPlayerLogin);
    }

    private void OnPlayerLogin(GameEvent e)
    {
        LoggedIn = true;
    }

    // Login with EditLoginUI's name, then CreatRoleUI's part: the name goes to the server.
    public void NewPlayer(string name, string nickname)
    {
        Login(name);
        Run(() => Received.Contains(ENetMsgId.user_new_notify));
        new LoginController().SendUserName(nickname, 1076);
        Run(() => LoggedIn);
    }

    // EditLoginUI's login button (the token is the one EditLoginManager computes), then ServiceUI's
    // confirm (ServerController.DoConfirmClick).
    public void Login(string name)
    {
        EditLoginManager editLogin = new EditLoginManager();
        editLogin.Init(LoginManager.Instance);
        editLogin.LoginEnd(name, "typed password");
        Confirm();
    }

    public void ConnectAs(string name, string token)
    {
        LoginManager.Instance.SetThirdLoginData(name, token, LoginAccountType.Normal);
        Confirm();
    }

    private void Confirm()
    {
        LoginManager.Instance.ChangeToWaitState();
        AgentManager.Instance.GetAndConnRealAddr("127.0.0.1", httpPort, null);
    }

    // Sends a request and runs frames until the reply id comes; the reply, unpacked.
    public static T Ask<T>(ENetMsgId request, NetBase body, ENetMsgId replyId, Func<ByteArray, T> unpack)
    {
        T reply = default(T);
        bool got = false;
        NetCore.Instance.RegisterHandler(replyId, data =>
        {
            reply = unpack(new ByteArray(data));
            got = true;
            return null;
        });
        NetCore.Instance.Send(request, body);
        Run(() => got);
        return reply;
    }

    // Sends a request the server should refuse and runs frames until its failure reply comes; the code.
    public static int Refused(ENetMsgId request, NetBase body, ENetMsgId failed)
    {
        return Ask(request, body, failed, error_index.UnPack).code;
    }

    // Runs frames until done (at most 10 s).
    public static void Run(Func<bool> done)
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
