namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>
    /// Event visibility.
    /// Note that this is currently a test only API.
    /// </summary>
    public enum EventVisibility
    {
        /// <summary>
        /// Event currently is hidden.
        /// </summary>
        Hidden = 1,

        /// <summary>
        /// Event currently is visible.
        /// </summary>
        Revealed = 2,
    }
}
