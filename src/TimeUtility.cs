using System;

/// <summary>
/// Time conversions for server values.
/// </summary>
public static class TimeUtility
{
    /// <summary>
    /// A server time in whole seconds since 1970-01-01 as a DateTime, on the same scale as
    /// TimeManager.ServerTime (no time zone applied).
    /// </summary>
    public static DateTime ConvertIntDateTime(long seconds)
    {
        return new DateTime(1970, 1, 1).AddSeconds(seconds);
    }
}
