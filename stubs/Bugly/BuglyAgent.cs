// Stand-in for the Bugly crash reporting SDK: BuglyAgent. Accepts its set-up calls and reports nothing.
public static class BuglyAgent
{
    public static void ConfigDebugMode(bool enable)
    {
    }

    public static void InitWithAppId(string appId)
    {
    }

    public static void EnableExceptionHandler()
    {
    }
}
