using System;

/// <summary>
/// One third-party sign-in platform. AccessGameCenter signs in and answers through the callback;
/// AccessGameCenterCallback is where a platform reports its SDK's answer. The base has no
/// platform behind it, so it answers that no account signed in.
/// </summary>
public class GameLoginBase
{
    public virtual void AccessGameCenter(Action<bool, PlatformPlayInfo> accessCallback)
    {
        PlatformPlayInfo info = new PlatformPlayInfo();
        info.Init();
        info.err = "sign-in platform not available";
        if (accessCallback != null)
        {
            accessCallback(false, info);
        }
    }

    public virtual void AccessGameCenterCallback(bool success, string err)
    {
        if (!success)
        {
            UDebug.LogWarning("Platform sign-in failed: " + err);
        }
    }
}
