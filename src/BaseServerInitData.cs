/// <summary>
/// Holds five public string fields and no logic; each stays null until something assigns it.
/// </summary>
public class BaseServerInitData
{
    public string operatorId;
    public string id;
    public string resVersion;
    public string cfgVersion;
    public string url;
}
