namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// The status of initializing Nearby Connections.
    /// </summary>
    public enum InitializationStatus
    {
        /// <summary>
        /// Indicates that Nearby Connections initialized successfully.
        /// </summary>
        Success,

        /// <summary>
        /// Indicates that Nearby Connections failed to initialize because a version
        /// update is required.
        /// </summary>
        VersionUpdateRequired,

        /// <summary>
        /// Indicates an internal initialization failure. Check internal logs for more
        /// information on the error.
        /// </summary>
        InternalError
    }
}
