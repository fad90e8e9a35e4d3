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

    [Fact]
    public void PlayerPastTheTutorialLogsIntoTheHubWithNameResourcesAndButtons()
    {
        PlayerRun.NewPlayerPastTheTutorial(dir, "captain", "Nelson");

        string output = PlayerRun.InTheHub(dir, "captain", "print", "click CampUI/Right_btn/04", "wait 5", "print");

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
    public void ACommanderAtLevel5SeesResearchUnlockedOnceAndTheQuickEnterHarvestAddsTheStoredGold()
    {
        string file = PlayerRun.NewPlayerPastTheTutorial(dir, "captain", "Nelson");
        JObject account = JObject.Parse(File.ReadAllText(file));
        account["user"]["basic"]["playerRiseLevel"] = 5;
        account["user"]["basic"]["playerRiseExp"] = 700;
        File.WriteAllText(file, account.ToString());

        // The unlock popup closes itself after 5 s.
        string[] screens = PlayerRun.Screens(PlayerRun.InTheHub(dir, "captain",
            "print", "wait 6s", "click CampUI/quick/Eye", "wait 10", "print", "click QuickEnterUI/left/top/res/1", "wait 1s",
            "click QuickEnterUI/bg1", "wait 10", "print"));

        Assert.Contains("GlobalRoot/Canvas/ShowFunctionToUnlockUI/message01/name | text \"研究所\"", screens[0]);
        Assert.DoesNotContain("ShowFunctionToUnlockUI", screens[1]);
        Assert.Contains("GlobalRoot/Canvas/QuickEnterUI/left/top/res/1 | image quick_res_jinbi", screens[1]);
        // The gold mine's store (150 and what it made since) is added to the 2000 the port started with.
        string gold = screens[2].Split('\n').Single(l => l.StartsWith("GlobalRoot/Canvas/CampUI/R_resource/Res/ResourceItemUI/0/Text_in"));
        Assert.True(int.Parse(gold.Split('"')[1]) >= 2150, gold);
        // The unlock was kept as seen: the next login shows no popup.
        Assert.DoesNotContain("ShowFunctionToUnlockUI", PlayerRun.Screens(PlayerRun.InTheHub(dir, "captain", "print"))[0]);
    }

    [Fact]
    public void ALockedFeatureShowsItsTipUntilThePlayerReachesItsLevel()
    {
        PlayerRun.ReadTables("FunctionOpenConfig", "TextConfig", "TranslationConfig");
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
