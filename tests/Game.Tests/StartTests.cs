/*
 * Runs the installed player twice through PlayerRun with scripted touches and checks what it
 * prints and leaves on disk. The first run waits for the login screen and registers admiral01 with
 * two different passwords and then two equal ones, so only the second try reaches the server. It
 * then confirms the server choice and arrives at role creation. The second run registers the same
 * name again and must get the taken-name tip. Both runs share one install folder, so the server's
 * saved account and the device prefs carry over from the first run to the second.
 */
using System.IO;
using System.Linq;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstStartReachesTheLoginScreenAndARegisteredNameLogsInOnce()
    {
        string dir = PlayerRun.Install();
        try
        {
            // The script's three "print" commands make three screen dumps: the login screen, the
            // state after the mismatched try, and role creation.
            string output = PlayerRun.Run(dir, 3000, new[] { "until ServiceUI/Handle/ConfirmBtn 40", "print", "click EditLoginUI/LoginPanel/BtnRegister" }
                .Concat(Register("secret01", "secret02")).Concat(new[] { "wait 0.5s", "print" })
                .Concat(Register("secret01", "secret01"))
                .Concat(new[] { "wait 1s", "click ServiceUI/Handle/ConfirmBtn", "until CreatRoleUI/Panel/SetName/ConfirmBtn 20", "print" }).ToArray());
            // A later start: the passport keeps the registered name taken.
            string again = PlayerRun.Run(dir, 3000, new[] { "until EditLoginUI/LoginPanel/BtnLogin 40", "click EditLoginUI/LoginPanel/BtnRegister" }
                .Concat(Register("secret03", "secret03")).Concat(new[] { "until ShowTipsUI/0/Text 10", "print" }).ToArray());
            // Each element is one printed screen, in the order of the "print" commands.
            string[] screens = PlayerRun.Screens(output);

            Assert.Contains("First run: the game copied 94 tables", output);
            Assert.Contains("First run: the game unpacked the bundle zips", output);
            Assert.StartsWith(" scene LoginScene", screens[0]);
            Assert.Contains("GlobalRoot/Canvas/ServiceUI/Handle/ConfirmBtn", screens[0]);
            Assert.Contains("GlobalRoot/Canvas/EditLoginUI/LoginPanel/BtnLogin", screens[0]);
            // A repeat password that differs: the client's own text (7140), and no answer since nothing was sent.
            Assert.Contains("ShowTipsUI/0/Text | text \"两次输入的密码不一致或账号为空\"", screens[1]);
            // Splitting on the reply marker leaves exactly one piece after the first, so the
            // server answered one registration only.
            Assert.Single(output.Split("{\"status\":").Skip(1));
            Assert.Contains("CreatRoleUI/Panel/SetName/ConfirmBtn", screens[2]);
            Assert.True(File.Exists(Path.Combine(dir, "PlayerData", "Server", "admiral01.json")));
            // The device keeps the account name for the next login, not the password.
            Assert.DoesNotContain("secret01", File.ReadAllText(Path.Combine(dir, "PlayerData", "Persistent", "PlayerPrefs.json")));
            Assert.Contains("ShowTipsUI/0/Text | text \"该名字已被使用\"", PlayerRun.Screens(again)[0]);
        }
        finally
        {
            // Runs in finally, so a failed assertion still removes the install.
            Directory.Delete(dir, true);
        }
    }

    // The registration panel's touches for the name admiral01.
    private static string[] Register(string password, string repeat)
    {
        // Every call uses the name admiral01, so a later run registers a name the server already
        // keeps.
        return new[]
        {
            "type EditLoginUI/RegisterPanel/UserName/Input admiral01",
            "type EditLoginUI/RegisterPanel/Key/Input " + password,
            "type EditLoginUI/RegisterPanel/KeyAgin/Input " + repeat,
            "click EditLoginUI/RegisterPanel/RegisterAndLoginBtn",
        };
    }
}
