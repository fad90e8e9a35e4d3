/// <summary>
/// These are the push-service alias action names. The strings must match what the service sends.
/// </summary>
public struct BindAliasActionType
{
    public static string kGtResponseBindType = "bindAlias";

    public static string kGtResponseUnBindType = "unbindAlias";
}
