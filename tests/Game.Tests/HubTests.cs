using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Game.Config;
using Newtonsoft.Json.Linq;
using Xunit;

// The hub (CampScene, CampUI) as a player past the tutorial reaches it: a new account made through the
// login and role creation, its kept guide node moved past the tutorial and today signed in, then a
// second start that logs into the hub.
public class HubTests : IDisposable
{
    private readonly string dir = PlayerRun.Install();

    public void Dispose()
    {
        Directory.Delete(dir, true);
    }

    // Reads the named tables of player/tables into the game's DataCenter.
    internal static void ReadTables(params string[] names)
    {
        string tables = Path.Combine(Installer.FindPlayerFolder(), "tables");
        foreach (string name in names)
        {
            DataCenter.Instance.ReadConfig(name, File.ReadAllText(Path.Combine(tables, name + ".txt")));
        }
    }

    // The touches of the account login (EditLoginUI) and the server's confirm (ServiceUI).
    private static string[] Login(string name)
    {
        return new[]
        {
            "until EditLoginUI/LoginPanel/BtnLogin 60",
            "type EditLoginUI/LoginPanel/UserName/Input " + name,
            "type EditLoginUI/LoginPanel/Key/Input secret",
            "click EditLoginUI/LoginPanel/BtnLogin",
            "wait 1s",
            "click ServiceUI/Handle/ConfirmBtn",
        };
    }

    // Logs in as a new player in dir, creates the role, and keeps the account as past the tutorial.
    internal static void NewPlayerPastTheTutorial(string dir, string name, string nickname)
    {
        PlayerRun.Run(dir, 3000, Login(name).Concat(new[]
        {
            "until CreatRoleUI/Panel/SetName/ConfirmBtn 20",
            "type CreatRoleUI/Panel/SetName/Input " + nickname,
            "click CreatRoleUI/Panel/SetName/ConfirmBtn",
            "wait 2s",
        }).ToArray());
        string file = Path.Combine(dir, "PlayerData", "Server", name + ".json");
        JObject account = JObject.Parse(File.ReadAllText(file));
        Assert.True((bool)account["roleCreated"]);
        account["user"]["basic"]["guide_node"] = new JArray(1, 2, 3, 4);
        account["user"]["check_info"]["checkInDays"] = new JArray(Enumerable.Range(101, 7));
        File.WriteAllText(file, account.ToString());
    }

    // Logs the kept account in dir into the hub, then the touches; the run's output.
    internal static string LogIn(string dir, string name, params string[] touches)
    {
        string[] hub = { "until CampUI/Btn_down/Btn_port 30", "wait 1s" };
        return PlayerRun.Run(dir, 20000, Login(name).Concat(hub).Concat(touches).ToArray());
    }

    [Fact]
    public void PlayerPastTheTutorialLogsIntoTheHubWithNameResourcesAndButtons()
    {
        NewPlayerPastTheTutorial(dir, "captain", "Nelson");

        string output = LogIn(dir, "captain", "print", "click CampUI/Right_btn/04", "wait 5", "print");

        Assert.Contains("=== screen: scene CampScene", output);
        Assert.Contains("GlobalRoot/Canvas/CampUI/Head/name | text \"Nelson\"", output);
        Assert.Contains("GlobalRoot/Canvas/CampUI/Head/LV | text \"Lv.1\"", output);
        Assert.Contains("CampUI/R_resource/Res/ResourceItemUI/0/Text_in | text \"2000\"", output);
        Assert.Contains("CampUI/R_resource/Res/ResourceItemUI/0/Text_max | text \"/5000\"", output);
        Assert.Contains("CampUI/R_resource/floor_Diamonds/Text_in | text \"100\"", output);
        Assert.Contains("GlobalRoot/Canvas/CampUI/Btn_down/Btn_port", output);
        // The unread welcome mail raises the mail button's red flag.
        Assert.Contains("GlobalRoot/Canvas/CampUI/mail/Eye/tishi", output);
        // Research opens at level 5: its button shows the lock, and a touch shows the lock's tip.
        Assert.Contains("GlobalRoot/Canvas/CampUI/Right_btn/04/tip", output);
        Assert.Contains("GlobalRoot/Canvas1/ShowTipsUI/0/Text | text \"指挥官等级5级开放\"", output);
    }

    [Fact]
    public void QuickEnterHarvestAddsTheStoredGoldToTheResourcesShown()
    {
        NewPlayerPastTheTutorial(dir, "captain", "Nelson");

        string output = LogIn(dir, "captain",
            "click CampUI/quick/Eye", "wait 10", "print", "click QuickEnterUI/left/top/res/1", "wait 1s",
            "click QuickEnterUI/bg1", "wait 10", "print");

        Assert.Contains("GlobalRoot/Canvas/QuickEnterUI/left/top/res/1 | image quick_res_jinbi", output);
        // The gold mine's store (150 and what it made since) is added to the 2000 the port started with.
        string gold = output.Split('\n').Last(l => l.StartsWith("GlobalRoot/Canvas/CampUI/R_resource/Res/ResourceItemUI/0/Text_in"));
        Assert.True(int.Parse(gold.Split('"')[1]) >= 2150, gold);
    }

    [Fact]
    public void ALockedFeatureShowsItsTipUntilThePlayerReachesItsLevel()
    {
        HubTests.ReadTables("FunctionOpenConfig", "TextConfig", "TranslationConfig");
        List<FunctionOpenConfig> camp = DataCenter.Instance.GetConfigList<FunctionOpenConfig>()
            .Cast<FunctionOpenConfig>().Where(c => c.interfaceType == "CampUI").ToList();
        CampMediator mediator = new CampMediator();

        UserManager.Instance.PlayerLevel = 1;
        Assert.True(mediator.ShowLockTipInfo(camp, 1, false));
        Assert.False(mediator.ShowLockTipInfo(camp, 6, false));
        // An id the list does not hold counts as open.
        Assert.False(mediator.ShowLockTipInfo(camp, 99, false));
        UserManager.Instance.PlayerLevel = 5;
        Assert.False(mediator.ShowLockTipInfo(camp, 1, false));
    }
}
