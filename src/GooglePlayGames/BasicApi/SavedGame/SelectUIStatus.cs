namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Select UI status.  Returned alongside <see cref="ISavedGameMetadata"/> as part of the
    /// callback to <see
    /// cref="GooglePlayGames.BasicApi.SavedGame.ISavedGameClient.ShowSelectSavedGameUI"/>.
    /// </summary>
    public enum SelectUIStatus
    {
        /// <summary>
        /// The user selected a saved game to use.
        /// </summary>
        SavedGameSelected = 1,

        /// <summary>
        /// The user closed the UI without selecting a saved game.  Note that if the game does not
        /// support access to the Saved Game UI while the user is signed out, the user has an
        /// option to sign in so that they can create a game here.  Even though the user cancelled
        /// out of the UI, the game is now signed in, and should do any processing such as
        /// signed-in-only network calls here.
        /// </summary>
        UserClosedUI = 2,

        /// <summary>
        /// There was an internal error that should be resolved by trying later.
        /// </summary>
        InternalError = -1,

        /// <summary>
        /// There was a temporary error while opening or fetching the saved game data.
        /// This might indicate a temporarily lapsed network connection.
        /// </summary>
        TimeoutError = -2,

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
