// Stand-in for the Google Play Games types that src/Com/Google/... names (Status, PendingResult<T>, GoogleApiClient, PlayerStats, Stats_LoadPlayerStatsResultObject): types only, nothing calls them.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status
    {
    }

    public class PendingResult<R>
    {
    }

    public class GoogleApiClient
    {
    }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public class PlayerStats
    {
    }

    public class Stats_LoadPlayerStatsResultObject
    {
    }
}
