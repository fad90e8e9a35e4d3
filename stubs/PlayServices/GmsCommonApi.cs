// Stand-in for Google Play services for Android, as bound for Unity (Com.Google.Android.Gms.Common.Api): GoogleApiClient, PendingResult<R>, Status; and Com.Google.Android.Gms.Games.Stats.Stats_LoadPlayerStatsResultObject. Only named by the project's interfaces; nothing connects.
namespace Com.Google.Android.Gms.Common.Api
{
    public class GoogleApiClient
    {
    }

    /// <summary>
    /// The Java original limits R to Result, an interface the project declares itself, so here R is open.
    /// </summary>
    public class PendingResult<R>
    {
    }

    /// <summary>
    /// The Java original also implements Result, an interface the project declares itself; here it does not.
    /// </summary>
    public class Status
    {
    }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    /// <summary>
    /// The Java binding implements Stats_LoadPlayerStatsResult, an interface the project declares itself;
    /// here it stands alone.
    /// </summary>
    public class Stats_LoadPlayerStatsResultObject
    {
    }
}
