namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// The default value 0 is File, not Unknown, so an unset mode means file capture.
    /// </summary>
    public enum VideoCaptureMode
    {
        /// <summary>
        /// Unknown is -1 so that it stays apart from the real modes 0 and 1.
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// Represents a value where the video client saves the captured video into a file. This
        /// is useful for all game scenarios where the device is not constrained, such as casual
        /// gameplay or multiplayer gameplay over WiFi connectivity.
        /// </summary>
        File = 0,

        /// <summary>
        /// Indicates that the video client streams the captured video. Streaming is useful for
        /// specific circumstances where the game doesn't require an offline capable hard drive,
        /// for example when gameplay involves highly constrained streaming bandwidths or over a
        /// cellular connection.
        /// 
        /// Streaming consumes the highest possible battery power and can have a considerable cost
        /// on the reliability of Hangout On Air broadcasting.
        /// </summary>
        Stream = 1
    }
}
