using Xunit;

public class StartTests
{
    [Fact]
    public void FirstStartInstallsRunsTheSevenStepsAndReachesTheLoginScreen()
    {
        string output = PlayerRun.Run(3000, "until ServiceUI/Handle/ConfirmBtn 40", "print");

        Assert.Contains("First run: the game copied 94 tables", output);
        Assert.Contains("First run: the game unpacked the bundle zips", output);
        Assert.Contains("=== screen: scene LoginScene", output);
        Assert.Contains("GlobalRoot/Canvas/ServiceUI/Handle/ConfirmBtn", output);
        Assert.Contains("GlobalRoot/Canvas/EditLoginUI/LoginPanel/BtnLogin", output);
    }
}
