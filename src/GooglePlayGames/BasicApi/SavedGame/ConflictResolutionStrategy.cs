namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// This strategy controls how SavedGameClient.Open handles conflicts that
    /// might occur when the cloud version of the saved game metadata conflicts
    /// with the local version.
    /// </summary>
    public enum ConflictResolutionStrategy
    {
        /// <summary>
        /// The saved game that's played the longest is chosen.
        /// </summary>
        UseLongestPlaytime = 0,

        /// <summary>
        /// The original, device stored version.
        /// </summary>
        UseOriginal = 1,

        /// <summary>
        /// The saved game from the cloud.
        /// </summary>
        UseUnmerged = 2,

        /// <summary>
        /// Resolve the conflict using a manual method (the saved game conflict callback).
        /// </summary>
        UseManual = 3,

        /// <summary>
        /// The last known good copy of the save, which may be the original (meaning
        /// the game has not been played on a second device), or the latest save data
        /// (meaning the game has been played since entering a conflict state.
        /// </summary>
        UseLastKnownGood = 4,

        /// <summary>
        /// Use the most recently saved game record.
        /// </summary>
        UseMostRecentlySaved = 5
    }
}
