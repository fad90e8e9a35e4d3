namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Leaderboard start. Should either be the top (highest) scores, or player
    /// centered (near a player's position).
    /// </summary>
    public enum LeaderboardStart
    {
        /// <summary>
        /// Scores at the top of the leaderboard.
        /// </summary>
        TopScores = 1,

        /// <summary>
        /// Scores near the player - specifically this is scores which appear
        /// in the ranking above and below the current player.
        /// </summary>
        PlayerCentered = 2,
    }
}
