using System;
using System.IO;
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

        string output = PlayerRun.InTheHub(dir, "captain", "print");

        Assert.Contains("=== screen: scene CampScene", output);
        Assert.Contains("GlobalRoot/Canvas/CampUI/Head/name | text \"Nelson\"", output);
        Assert.Contains("GlobalRoot/Canvas/CampUI/Head/LV | text \"Lv.1\"", output);
        Assert.Contains("CampUI/R_resource/Res/ResourceItemUI/0/Text_in | text \"2000\"", output);
        Assert.Contains("CampUI/R_resource/Res/ResourceItemUI/0/Text_max | text \"/5000\"", output);
        Assert.Contains("CampUI/R_resource/floor_Diamonds/Text_in | text \"100\"", output);
        Assert.Contains("GlobalRoot/Canvas/CampUI/Btn_down/Btn_port", output);
        // The unread welcome mail raises the mail button's red flag.
        Assert.Contains("GlobalRoot/Canvas/CampUI/mail/Eye/tishi", output);
    }
}
