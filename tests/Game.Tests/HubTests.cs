using System;
using System.IO;
using System.Linq;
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

    // The touches of the account login (EditLoginUI) and the server's confirm (ServiceUI).
    internal static string[] Login(string name)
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

    // Logs in as a new player, creates the role, and keeps the account as past the tutorial.
    private void NewPlayerPastTheTutorial(string name, string nickname)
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

    // Logs the kept account in and returns the run's output.
    private string LogIn(string name, params string[] touches)
    {
        string[] hub = { "until CampUI/Btn_down/Btn_port 30", "wait 1s" };
        return PlayerRun.Run(dir, 6000, Login(name).Concat(hub).Concat(touches).ToArray());
    }

    [Fact]
    public void PlayerPastTheTutorialLogsIntoTheHubWithNameResourcesAndButtons()
    {
        NewPlayerPastTheTutorial("captain", "Nelson");

        string output = LogIn("captain", "print");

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
