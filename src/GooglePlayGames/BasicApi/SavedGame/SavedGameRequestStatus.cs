namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Only Success is positive and every error is negative. The default value 0 matches no named
    /// member.
    /// </summary>
    public enum SavedGameRequestStatus
    {
        /// <summary>
        /// The request for the saved game data was honored successfully.
        /// </summary>
        Success = 1,

        /// <summary>
        /// There was a temporary error while opening or fetching the saved game data.
        /// This might indicate a temporarily lapsed network connection.
        /// </summary>
        TimeoutError = -1,

        /// <summary>
        /// There was an internal error that should be resolved by trying later.
        /// </summary>
        InternalError = -2,

        /// <summary>
        /// There was an authentication failure.
        /// </summary>
        AuthenticationError = -3,

        /// <summary>
        /// The request was rejected because of invalid input.
        /// </summary>
        BadInputError = -4
    }
}
