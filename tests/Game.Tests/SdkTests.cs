/*
 * Exercises the client's store and sign-in code with no device: GamePurchaseManager buying through
 * the store that StandInStore answers, GameLoginManager's platform sign-in, LoginManager's saved
 * login type, and NextPrimeFinder. Each test gets a reset PlayerLoop whose data, persistent and
 * StreamingAssets folders sit under its own temp root. Dispose puts back the DataCenter singleton
 * captured at construction, resets the loop and deletes that root. The shop tests must load the
 * server info before swapping in a new DataCenter, reading ShopConfig and calling
 * GamePurchaseManager.Init, and StartGooglePlayShop keeps that order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using Game.Config;
using Game.SDK.Login;
using Game.SDK.Purchase;
using Mono.Math;
using Mono.Math.Prime.Generator;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class SdkTests : IDisposable
{
    /// <summary>
    /// Server config that picks Google Play for purchases and Twitter for platform login, with the
    /// Twitter and Tourist sign-in types switched on; both the shop tests and the login test load
    /// it.
    /// </summary>
    private const string GooglePlayServer =
        "<ServerManger><Server bundleID=\"normal\">"
        + "<Param key=\"PlatformPurchaseType\" value=\"GooglePlay\"/>"
        + "<Param key=\"PlatformLoginType\" value=\"Twitter\"/>"
        + "<LoginSDKType><Type key=\"Twitter\" value=\"true\"/><Type key=\"Tourist\" value=\"true\"/></LoginSDKType>"
        + "</Server></ServerManger>";

    // Shop table as the config files hold it: field names, a second header line, then rows.
    private const string ShopTable =
        "id\tgpId\tiapId\tconsumeType\tprice\n"
        + "id\tgpId\tiapId\tconsumeType\tprice\n"
        + "7\tgp.gems.1\tios.gems.1\t0\t99\n";

    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own random folder and no
    /// test sees another's files.
    /// </summary>
    private readonly string root = Path.Combine(Path.GetTempPath(), "sdktests-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Captured before any test replaces the singleton through SetDataCenter, so Dispose can put
    /// the game-wide instance back.
    /// </summary>
    private readonly DataCenter savedDataCenter = DataCenter.Instance;

    public SdkTests()
    {
        PlayerLoop.Reset();
        // All three folders sit under root, so everything the tests write goes when Dispose
        // deletes root. This includes ServerManager.xml, which LoadServerInfo writes through
        // Application.streamingAssetsPath.
        PlayerLoop.SetFolders(Path.Combine(root, "Data"), Path.Combine(root, "Persistent"), Path.Combine(root, "StreamingAssets"));
    }

    public void Dispose()
    {
        // Restored first, so the next test starts from the DataCenter that was in place before
        // this one.
        SetDataCenter(savedDataCenter);
        PlayerLoop.Reset();
        PlayerLoop.SetFolders(null, null, null);
        // Tests that never write a file, such as the prime ones, leave no folder behind, hence the
        // check.
        if (Directory.Exists(root))
        {
            Directory.Delete(root, true);
        }
    }

    // DataCenter is a game-wide singleton; each test reads its tables into a fresh one.
    private static void SetDataCenter(DataCenter dataCenter)
    {
        // Singleton<DataCenter> keeps its instance in a private static field; FieldInfo.SetValue
        // takes a null target for a static field.
        typeof(Singleton<DataCenter>).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, dataCenter);
    }

    // As the game starts: GameInit reads StreamingAssets/ServerManager.xml, then calls back.
    private void LoadServerInfo(string xml)
    {
        Directory.CreateDirectory(Application.streamingAssetsPath);
        File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "ServerManager.xml"), xml);
        bool loaded = false;
        // The callback may come on a later frame, so frames are run until it does. The 100-frame
        // cap turns a load that never ends into a failed assert instead of a hang.
        GameInit.Instance.Initiallze(() => loaded = true);
        for (int i = 0; i < 100 && !loaded; i++)
        {
            PlayerLoop.RunFrame();
        }
        Assert.True(loaded);
    }

    private void StartGooglePlayShop()
    {
        LoadServerInfo(GooglePlayServer);
        // A fresh DataCenter keeps tables read by other tests out, and the shop table is in it
        // before GamePurchaseManager.Init runs.
        SetDataCenter(new DataCenter());
        DataCenter.Instance.ReadConfig("ShopConfig", ShopTable);
        GamePurchaseManager.Instance.Init();
    }

    [Fact]
    public void ShopPurchaseIsAnsweredAsNotPaidAndTheCallbackGetsTheFailureCode()
    {
        StartGooglePlayShop();
        int calls = 0;
        bool success = true;
        int error = -1;
        // Starts non-null, so the Assert.Null below shows that the callback really passed null.
        NetBase data = new verify_recharge();

        GamePurchaseManager.Instance.PurchaseProduct(7, "gp.gems.1", (ok, code, d) => { calls++; success = ok; error = code; data = d; });

        // The store answers on the next frame, as a store's answer comes after the call.
        Assert.Equal(0, calls);
        // A single frame is enough for the store's answer to reach the callback.
        PlayerLoop.RunFrame();
        // gp.gems.1 comes from the gpId column of ShopTable's row 7.
        Assert.True(PurchaseManager.Intance.IsInitProductBuyId("gp.gems.1"));
        Assert.Equal(1, calls);
        Assert.False(success);
        Assert.Equal(PurchaseFailurReasonType.Failed, error);
        Assert.Null(data);
        // Nothing was recorded as waiting for the server's verification.
        Assert.Equal(string.Empty, PlayerPrefs.GetString("buyProduct_"));

        // An id the store was not set up with starts nothing and calls nothing back.
        GamePurchaseManager.Instance.PurchaseProduct(8, "gp.not.in.shop", (ok, code, d) => calls++);
        // A frame is run so that a late answer would have shown up; calls staying at 1 proves none
        // came.
        PlayerLoop.RunFrame();
        Assert.Equal(1, calls);
    }

    [Fact]
    public void PaidPurchaseIsKeptAndItsReceiptSentForVerification()
    {
        StartGooglePlayShop();
        bool answered = false;
        // The purchase is started and, one frame later, answered as failed. answered is then reset
        // so the end of the test can show that completing the pending purchase calls nothing back.
        GamePurchaseManager.Instance.PurchaseProduct(7, "gp.gems.1", (ok, code, d) => answered = true);
        PlayerLoop.RunFrame();
        Assert.True(answered);
        answered = false;

        // Three nested layers in the shape of a Unity IAP Google Play receipt. The inner json
        // holds productId and purchaseToken, the payload wraps it with a signature, and the
        // receipt names the store, the transaction id and the payload. Each inner layer is carried
        // as a string.
        string json = JsonSerializer.Serialize(new Dictionary<string, string> { { "productId", "gp.gems.1" }, { "purchaseToken", "tok-1" } });
        string payload = JsonSerializer.Serialize(new Dictionary<string, string> { { "json", json }, { "signature", "sig" } });
        string receipt = JsonSerializer.Serialize(new Dictionary<string, string> { { "Store", "GooglePlay" }, { "TransactionID", "GPA.1234" }, { "Payload", payload } });
        NetCore core = NetCore.Instance;
        ENetMsgId sentId = 0;
        byte[] sentBody = null;
        // NetCore is put in the connected state for the call, and _beforeSendHook records the id
        // and the packed body of the message that is sent.
        core.SetCurrentState(NetCore.State.connected);
        core._beforeSendHook = (id, body) => { sentId = id; sentBody = body; };
        PurchaseProcessingResult? result;
        try
        {
            result = StandInStore.CompletePendingPurchaseAsPaidForTest("gp.gems.1", "GPA.1234", receipt);
        }
        finally
        {
            // Undone in finally, so a throwing call still leaves NetCore closed and unhooked for
            // the next test.
            core._beforeSendHook = null;
            core.SetCurrentState(NetCore.State.closed);
        }

        // The store is told the purchase is complete even though the server has not confirmed it;
        // the record kept below is what still waits.
        Assert.Equal(PurchaseProcessingResult.Complete, result);
        Assert.Equal(ENetMsgId.recharge_verify_req, sentId);
        // Unpacking the captured bytes with the message's own type checks what actually went on
        // the wire.
        verify_recharge sent = verify_recharge.UnPack(new ByteArray(sentBody));
        Assert.Equal(7u, sent.shopid);
        Assert.Equal(7, sent.paraminfo.Length);
        // The range [0..3] takes indices 0 to 2: the transaction id, the product id, and the
        // purchase token taken from the receipt's inner json.
        Assert.Equal(new[] { "GPA.1234", "gp.gems.1", "tok-1" }, sent.paraminfo[0..3]);
        // Index 6 carries the shop id as text; the indices in between aren't checked.
        Assert.Equal("7", sent.paraminfo[6]);
        // The purchase waits, stored under the player's key, until the server confirms it.
        ProductInfos pending = JsonUtility.FromJson<ProductInfos>(PlayerPrefs.GetString("buyProduct_"));
        // Assert.Single also fails if the purchase had been kept twice.
        ProductInfo kept = Assert.Single(pending.PurchaseInfoList);
        Assert.Equal("GPA.1234", kept.transactionID);
        Assert.Equal(7, kept.shopID);
        Assert.Equal(receipt, kept.receipt);
        Assert.False(answered);
    }

    [Fact]
    public void PlatformSignInReportsNoAccount()
    {
        // Twitter has a sign-in class; its kit answers that no account is signed in.
        GameLoginManager.Intance.InitGameLogin(LoginType.Twitter);
        // Twitter has a sign-in class, so its init reports success.
        Assert.True(GameLoginManager.Intance.IsInitSuccess());
        bool? signedIn = null;
        PlatformPlayInfo info = null;
        // The asserts follow with no frame run, so this answer comes back within the call itself.
        GameLoginManager.Intance.AccessGameCenter((ok, i) => { signedIn = ok; info = i; });
        Assert.False(signedIn);
        Assert.Equal(string.Empty, info.id);
        Assert.Equal(string.Empty, info.token);
        Assert.Equal("No Twitter account is signed in.", info.err);

        // Google Play Games has no sign-in class: not initialised, and answered as not signed in.
        GameLoginManager.Intance.InitGameLogin(LoginType.GooglePlayGames);
        Assert.False(GameLoginManager.Intance.IsInitSuccess());
        signedIn = null;
        GameLoginManager.Intance.AccessGameCenter((ok, i) => { signedIn = ok; info = i; });
        Assert.False(signedIn);
        Assert.Equal(string.Empty, info.id);
        // Only the presence of some error text is checked, not its wording.
        Assert.NotEmpty(info.err);
    }

    [Fact]
    public void PlatformLoginRemembersTheLoginTypeAndOnlyAGuestsAccount()
    {
        LoadServerInfo(GooglePlayServer);
        LoginManager.Instance.Init();
        // Init takes the login type from GooglePlayServer's PlatformLoginType param.
        Assert.Equal(PlatformLoginType.Twitter, LoginManager.Instance.baseServerInfo.loginType);

        // A guest (Tourist) login saves its type, its uid and its token.
        LoginManager.Instance.SaveLoginType(PlatformLoginType.Tourist, "u-1", "t-1");
        Assert.Equal("Tourist", PlayerPrefs.GetString("lastLoginType"));
        Assert.Equal("u-1", PlayerPrefs.GetString("lastLoginType_Uid"));
        Assert.Equal("t-1", PlayerPrefs.GetString("lastLoginType_Token"));

        // A Twitter login updates only the saved type; the guest's uid from before stays.
        LoginManager.Instance.SaveLoginType(PlatformLoginType.Twitter, "x", "y");
        Assert.Equal("Twitter", PlayerPrefs.GetString("lastLoginType"));
        Assert.Equal("u-1", PlayerPrefs.GetString("lastLoginType_Uid"));

        // Clearing removes all three keys, rather than emptying them.
        LoginManager.Instance.ClearPlatFormLogin();
        Assert.False(PlayerPrefs.HasKey("lastLoginType"));
        Assert.False(PlayerPrefs.HasKey("lastLoginType_Uid"));
        Assert.False(PlayerPrefs.HasKey("lastLoginType_Token"));

        // A server with the plain account login and no sign-in types uses the edit login, which saves nothing.
        LoadServerInfo("<ServerManger><Server bundleID=\"normal\"><Param key=\"PlatformLoginType\" value=\"Normal\"/></Server></ServerManger>");
        // After Init with the second config, SaveLoginType no longer writes anything.
        LoginManager.Instance.Init();
        LoginManager.Instance.SaveLoginType(PlatformLoginType.Tourist, "u-2", "t-2");
        Assert.False(PlayerPrefs.HasKey("lastLoginType"));
    }

    [Theory]
    [InlineData(10000UL, 10007UL)]
    [InlineData(1000000UL, 1000003UL)]
    [InlineData(1000000000UL, 1000000007UL)]
    [InlineData(10007UL, 10007UL)]
    [InlineData(10006UL, 10007UL)]
    public void NextPrimeFinderFindsTheFirstPrimeFromTheGivenNumber(ulong from, ulong expected)
    {
        // The start counts when it is prime itself (10007 gives 10007); otherwise the next prime
        // is returned, as 10000 and 10006 both give 10007.
        BigInteger prime = new NextPrimeFinder().GenerateNewPrime(0, new BigInteger(from));

        Assert.Equal(new BigInteger(expected), prime);
    }

    [Fact]
    public void NextPrimeFinderEdgeCases()
    {
        NextPrimeFinder finder = new NextPrimeFinder();
        // ulong.MaxValue + 1 is 2^64, a start that no ulong can hold.
        BigInteger from = new BigInteger(ulong.MaxValue) + new BigInteger(1u);

        // Past 64 bits: 2^64 + 13 is the first prime after 2^64; the start value is not changed.
        Assert.Equal("18446744073709551629", finder.GenerateNewPrime(0, from).ToString());
        // GenerateNewPrime leaves its argument at 2^64.
        Assert.Equal("18446744073709551616", from.ToString());
        // Trial division by the primes up to 4000 rules those primes out too, so a small start gives 4001.
        Assert.Equal(new BigInteger(4001u), finder.GenerateNewPrime(0, new BigInteger(30u)));
        // A null start throws ArgumentNullException.
        Assert.Throws<ArgumentNullException>(() => finder.GenerateNewPrime(0, null));
    }
}
