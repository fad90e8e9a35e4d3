using NetProto;

/// <summary>
/// Short name for the game server connection.
/// </summary>
public static class NetService
{
    public static NetCore Api
    {
        get { return NetCore.Instance; }
    }
}
