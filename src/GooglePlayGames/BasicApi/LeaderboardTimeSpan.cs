namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Time span supported by leaderboards.
    /// </summary>
    public enum LeaderboardTimeSpan
    {
        /// <summary>
        /// Scores collected in the last day.
        /// </summary>
        Daily = 1,

        /// <summary>
        /// Scores collected in the last week.
        /// </summary>
        Weekly = 2,

        /// <summary>
        /// Scores collected since the leaderboard was created.
        /// </summary>
        AllTime = 3
    }
}
