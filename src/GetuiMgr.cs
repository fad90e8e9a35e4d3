/// <summary>
/// Push notifications (Getui service). Created when the server list enables it; this client has
/// no push service attached, so it registers nothing and receives nothing.
/// </summary>
public class GetuiMgr
{
    private static GetuiMgr instance;

    public static GetuiMgr Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GetuiMgr();
                UDebug.Log("GetuiMgr: no push service in this client");
            }
            return instance;
        }
    }
}
