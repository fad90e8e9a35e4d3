namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// ReadCacheOrNetwork is 0, so the default value reads from cache or network.
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// Attempts to read the data from a local cache or from network depending on
        /// which data is newer.
        /// </summary>
        ReadCacheOrNetwork = 0,

        /// <summary>
        /// Attempts to read the data from network only.
        /// </summary>
        ReadNetworkOnly = 1
    }
}
