using System;

/// <summary>
/// Chooses the third-party sign-in platform (InitGameLogin) and signs in through it. Only Twitter
/// has a platform class in this client (TwitterLogin); Google Play Games, Game Center and
/// Facebook have none, so for them IsInitSuccess stays false and AccessGameCenter answers that no
/// account signed in.
/// </summary>
public class GameLoginManager
{
    private static readonly GameLoginManager intance = new GameLoginManager();

    private GameLoginBase current;

    public static GameLoginManager Intance
    {
        get { return intance; }
    }

    public void InitGameLogin(LoginType type)
    {
        switch (type)
        {
            case LoginType.Twitter:
                current = TwitterLogin.Intance;
                break;
            default:
                current = null;
                break;
        }
    }

    /// <summary>
    /// True once a platform with a sign-in class has been chosen.
    /// </summary>
    public bool IsInitSuccess()
    {
        return current != null;
    }

    public void AccessGameCenter(Action<bool, PlatformPlayInfo> accessCallback)
    {
        GameLoginBase login = current ?? new GameLoginBase();
        login.AccessGameCenter(accessCallback);
    }
}
