/// <summary>
/// 加载的SDK
/// </summary>
public enum LoadSDK
{
    /// <summary>
    /// (默认不使用平台SDK)
    /// </summary>
    Normal,

    /// <summary>
    /// (加载 GooglePlaySDK)
    /// </summary>
    GooglePlay,

    /// <summary>
    /// (加载 AppleSdk)
    /// </summary>
    AppleAppStore,

    /// <summary>
    /// (加载 QuickSDK)
    /// </summary>
    QuickSDK,

    /// <summary>
    /// (加载热云SDK)
    /// </summary>
    ReYunSDK,

    /// <summary>
    /// (加载AdJust SDK)
    /// </summary>
    AdJust
};
