/*
 * Read-only accessors for a player's statistics: session count, average length and percentile,
 * days since last play, purchase count, and float values for churn, spending and spend percentile.
 */
using System.Security.Cryptography;
using Com.Google.Android.Gms.Common;
using UnityEngine;
using Com.Google.Android.Gms.Common.Api;

namespace Com.Google.Android.Gms.Games.Stats {
  public interface PlayerStats
  {
    float getAverageSessionLength();
    float getChurnProbability();
    int getDaysSinceLastPlayed();
    int getNumberOfPurchases();
    int getNumberOfSessions();
    float getSessionPercentile();
    float getSpendPercentile();
    float getSpendProbability();
    float getHighSpenderProbability();
    float getTotalSpendNext28Days();
  }
}
