namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Video quality level.
    /// </summary>
    public enum VideoQualityLevel
    {
        /// <summary>
        /// The default value 0 is SD, not Unknown.
        /// </summary>
        Unknown = -1,
        SD = 0,
        HD = 1,
        XHD = 2,
        FullHD = 3
    }
}
