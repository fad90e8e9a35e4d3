namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// The default value 0 matches no member: Unknown is -1 and the named states run from 1 to 4.
    /// </summary>
    public enum VideoCaptureOverlayState
    {
        /// <summary>
        /// Unknown is kept at -1 so that it cannot be mistaken for any real overlay state.
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// The capture overlay is currently showing. This value is sent to clients not when the
        /// overlay is first shown, but each time the user is clicks the capture button but
        /// recording is not enabled.
        /// 
        /// This event is useful for games that must pause when the overlay is engaged.
        /// </summary>
        Shown = 1,

        /// <summary>
        /// The user has clicked the button to start recording and the user must transition the
        /// permission dialogs.
        /// </summary>
        Started = 2,

        /// <summary>
        /// The user has clicked the button to stop recording.
        /// </summary>
        Stopped = 3,

        /// <summary>
        /// The capture overlay has been fully removed from the screen. This can occur when the
        /// user exits the overlay using the "exit" button or when the user has started recording
        /// and then calls back to the game.
        /// </summary>
        Dismissed = 4
    }
}
