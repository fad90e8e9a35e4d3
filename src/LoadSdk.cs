using Summoner;

/// <summary>
/// 加载sdk的数据类型
/// </summary>
public class LoadSdk
{
    public LoadSDK sdkType;
    public bool open;
}
