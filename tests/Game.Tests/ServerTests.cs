/*
 * Drives the client's login and payment messages against the in-process game server that
 * ServerClient starts, with a content folder made for each test. The constructor writes
 * tables/TranslationConfig.txt before building ServerClient, which reads that file while starting
 * the client. Dispose stops the client and its server before deleting the folder. The asserts
 * check which message ids arrived in the client's received list, and in what order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Game.SDK.Login;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using Xunit;

// The client's login against the game server's stand-in in this process (ServerClient), with a
// content folder of the test's own.
public class ServerTests : IDisposable
{
    /// <summary>
    /// Header of the translation table; it is written twice because the tables carry a second
    /// header line before their rows.
    /// </summary>
    private const string Translation = "id\tdes\ttext\tfont\tsize\tcolor1\tcolor2\toutlinesize\toutlinecolor\n";

    private readonly string content = Path.Combine(Path.GetTempPath(), "server-content-" + Guid.NewGuid().ToString("N"));
    private readonly ServerClient client;
    private readonly List<ENetMsgId> received;

    public ServerTests()
    {
        Directory.CreateDirectory(Path.Combine(content, "tables"));
        // One row, id 99011, is the table's only entry.
        File.WriteAllText(Path.Combine(content, "tables", "TranslationConfig.txt"), Translation + Translation
            + "99011\tlogin\tWrong password\tnull\t20\tnull\tnull\t0\tnull\n");
        client = new ServerClient(content);
        received = client.Received;
    }

    public void Dispose()
    {
        client.Dispose();
        Directory.Delete(content, true);
    }

    [Fact]
    public void NewAccountLogsInCreatesItsRoleAndGetsItsUserData()
    {
        client.NewPlayer("captain", "Nelson");

        Assert.Equal("Nelson", UserManager.Instance.NickName);
        Assert.Equal(1u, UserManager.Instance.GuideNode);
        // The server's time notice has to arrive before the user data acknowledgement.
        Assert.True(received.IndexOf(ENetMsgId.server_time_notify) < received.IndexOf(ENetMsgId.user_data_succeed_ack));
    }

    [Fact]
    public void LaterLoginMustGiveTheSameTokenAndFindsTheKeptAccount()
    {
        client.NewPlayer("captain", "Nelson");
        TcpManager.Instance.CloseSocket();

        // A token other than the one the first login saved gets the failed-login reply, and
        // LoginManager returns to its ready state.
        client.ConnectAs("captain", "not the token of the first login");
        ServerClient.Run(() => received.Contains(ENetMsgId.user_login_faild_ack));
        Assert.True(LoginManager.Instance.CurrentStateIsReady());
        TcpManager.Instance.CloseSocket();

        // A later run of the server goes on from the kept account.
        client.RestartServer();
        client.Login("captain");
        ServerClient.Run(() => client.LoggedIn);
        // No new-user notice this time, because the restarted server found the kept account.
        Assert.DoesNotContain(ENetMsgId.user_new_notify, received);
        Assert.Equal("Nelson", UserManager.Instance.NickName);
    }

    [Fact]
    public void PaymentsAreRefusedAndGrantNothing()
    {
        client.NewPlayer("captain", "Nelson");
        int diamonds = UserManager.Instance.GetResouceAmount(6);

        NetCore.Instance.Send(ENetMsgId.recharge_verify_req, new verify_recharge { shopid = 1, paraminfo = new[] { "order-1", "product", "receipt" } });
        NetCore.Instance.Send(ENetMsgId.shop_order_notice_req, new Generic_info { generic = "order-2" });
        NetCore.Instance.Send(ENetMsgId.CDKEY_req, new CDKEY_info { Conversion_code = "FREE" });
        // Waits until two error_ack replies have come; the recharge request's own failed ack is
        // checked below.
        ServerClient.Run(() => received.FindAll(id => id == ENetMsgId.error_ack).Count == 2);

        Assert.Contains(ENetMsgId.recharge_verify_failed_ack, received);
        Assert.DoesNotContain(ENetMsgId.recharge_verify_success_ack, received);
        Assert.DoesNotContain(ENetMsgId.shop_order_notice_success_ack, received);
        Assert.DoesNotContain(ENetMsgId.CDKEY_suceess_ack, received);
        // Resource 6 is unchanged and the prepaid count is still zero, so none of the three
        // requests granted anything.
        Assert.Equal(diamonds, UserManager.Instance.GetResouceAmount(6));
        Assert.Equal(0, UserManager.Instance.PrepaidNum);
    }
}
