/// <summary>
/// ShopConfig.timeLimitType; 0 means the offer is not time limited (ShopUI shows no time badge).
/// </summary>
public enum EnumTimeLimitType
{
    /// <summary>
    /// timeString holds date windows (TimeStringList).
    /// </summary>
    Durative = 1,
    /// <summary>
    /// timeString holds weekly windows (TimeWeekStringList).
    /// </summary>
    Cycle = 2,
}
