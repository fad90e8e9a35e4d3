namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Leaderboard collection.
    /// </summary>
    public enum LeaderboardCollection
    {
        /// <summary>
        /// Public leaderboards are discoverable by all users.
        /// </summary>
        Public = 1,

        /// <summary>
        /// Social leaderboards are only available for users who are playing with
        /// other players who have also played the game or leaderboard.
        /// </summary>
        Social = 2
    }
}
