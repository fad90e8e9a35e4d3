/// <summary>
/// Static holder for one compile-time event ID string constant.
/// </summary>
public static class GPGSIds
{
    public const string event_recharge_investment = "GPGS_EVENT_ID_PLACEHOLDER";
}
