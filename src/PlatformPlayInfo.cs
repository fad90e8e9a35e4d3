/// <summary>
/// Result of a third-party sign-in: the platform player id, name and token on success, the error
/// text on failure.
/// </summary>
public class PlatformPlayInfo
{
    public string id;
    public string userName;
    public string token;
    public string err;

    public void Init()
    {
        id = string.Empty;
        userName = string.Empty;
        token = string.Empty;
        err = string.Empty;
    }
}
