namespace GooglePlayGames.BasicApi.SavedGame
{
    using System;

    /// <summary>
    /// Information about a particular SavedGame.<p/>
    /// Note that the user needs to be authenticated in order to obtain valid <see cref="ISavedGameMetadata"/>
    /// instances.  Calling into TitleScreen* or ShowSavedGameUI will automatically authenticate
    /// the current user.<p/>
    /// </summary>
    public interface ISavedGameMetadata
    {
        /// <summary>
        /// Returns true if the SavedGame is open.  Note that it is an error to request
        /// cover images, binary data or other parameters that make sense only when the
        /// metadata is actually open.
        /// </summary>
        /// <value><c>true</c> if is open; otherwise, <c>false</c>.</value>
        bool IsOpen { get; }

        /// <summary>
        /// The file name of the saved game.
        /// </summary>
        /// <value>The file name.</value>
        string Filename { get; }

        /// <summary>
        /// The description of the saved game, usually human readable.
        /// </summary>
        /// <value>The description.</value>
        string Description { get; }

        /// <summary>
        /// The URI of the cover image.  This can be used to load
        /// an image for display.  Note that the image might not be updated
        /// simultaneously with the description.
        /// </summary>
        /// <value>The cover image URI, or null if there isn't one.</value>
        string CoverImageURL { get; }

        /// <summary>
        /// The total amount of time that this SavedGame has been played.
        /// </summary>
        /// <value>The total time played.</value>
        TimeSpan TotalTimePlayed { get; }

        /// <summary>
        /// Returns the oldest known change in timestamp between the device that is
        /// currently playing the game and the cloud.  For example,
        /// if a player linked their two devices at 6 pm PST, but the first device played the game
        /// yesterday, then this would return 6 pm PST yesterday for the second device.
        /// </summary>
        /// <value>The timestamp for the last known change.</value>
        DateTime LastModifiedTimestamp { get; }
    }
}
