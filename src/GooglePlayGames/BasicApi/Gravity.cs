namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Controls the gravity used for popups/overlays. These values are suitable to
    /// be passed directly to android.view.Gravity methods.
    /// </summary>
    public enum Gravity
    {
        /// <summary>
        /// Gravity constant: Push object to the top of its container, not changing its size.
        /// </summary>
        TOP =       0x30,

        /// <summary>
        /// Gravity constant: Push object to the bottom of its container, not changing its size.
        /// </summary>
        BOTTOM =    0x50,

        /// <summary>
        /// Gravity constant: Push object to the left of its container, not changing its size.
        /// </summary>
        LEFT =      0x03,

        /// <summary>
        /// Gravity constant: Push object to the right of its container, not changing its size.
        /// </summary>
        RIGHT =     0x05,

        /// <summary>
        /// Gravity constant: Center horizontally within the container.  For Views (such
        /// as the popup pop point view) which fill the world's coord system this can be
        /// used to underhang the dialog from the screen.
        /// </summary>
        CENTER_HORIZONTAL =     0x01,
    }
}
