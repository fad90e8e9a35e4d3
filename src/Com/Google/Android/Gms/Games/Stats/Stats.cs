/*
 * loadPlayerStats takes a GoogleApiClient and a bool and returns a PendingResult of
 * Stats_LoadPlayerStatsResultObject; Stats_LoadPlayerStatsResult extends Result, so it offers
 * getStatus alongside getPlayerStats.
 */
using System.Security.Cryptography;
using Com.Google.Android.Gms.Common;
using UnityEngine;
using Com.Google.Android.Gms.Common.Api;

namespace Com.Google.Android.Gms.Games.Stats {
  public interface Stats
  {
    Com.Google.Android.Gms.Common.Api.PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(Com.Google.Android.Gms.Common.Api.GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);

  }

  public interface Stats_LoadPlayerStatsResult:Com.Google.Android.Gms.Common.Api.Result
  {
    Com.Google.Android.Gms.Games.Stats.PlayerStats getPlayerStats();

  }}
