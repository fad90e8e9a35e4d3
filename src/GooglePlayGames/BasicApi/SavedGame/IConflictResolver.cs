namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Interface through which the client can resolve conflicts.  If there are
    /// conflicts (which can occur when multiple devices play with the
    /// same account, then the resolver is called.  Resolution must occur
    /// before the open request returns.  See
    /// <see cref="ISavedGameClient.OpenWithManualConflictResolution(String, DataSource, Boolean, ConflictCallback, Action{SavedGameRequestStatus, ISavedGameMetadata})"/>
    /// </summary>
    /// <remarks>
    ///  <para>Each resolution method is mutually exclusive, and attempting to resolve
    ///  the same conflict twice for two devices will result in a dead lock with no possibility
    ///  of reporting an error.  Use with caution.</para>
    ///
    ///  <para>Also note that some resolution methods (the ones that involve uploading data) will
    ///  automatically retry until a write is successfully completed.  This means that if a user
    ///  is offline, the upload might take a long time to resolve.  During this time, disabling
    ///  SavedGameClient.ShowSelectSavedGameUI, or SavedGameClient.OpenWithManualConflictResolution
    ///  will effectively disable any conflicts that could happen on the device.</para>
    /// </remarks>
    public interface IConflictResolver
    {
        /// <summary>
        /// Chooses the SavedGame referred to by supplied SavedGameMetadata.
        /// </summary>
        /// <remarks>
        /// If this method is used from within a SavedGameClient.OpenWithManualConflictResolution
        /// conflict callback, then a pointer is simply returned. If used outside of a conflict
        /// handler, then all conflicts will be resolved , with a callback occuring in the
        /// SavedGameClient.OpenWithManualConflictResolution request.</remarks>
        /// <param name="chosenMetadata">Chosen metadata.</param>
        void ChooseMetadata(ISavedGameMetadata chosenMetadata);

        /// <summary>
        /// Merges two conflicting SavedGames using the provided metadata and
        /// data. This is a blocking operation, and furthermore, this data might not necessarily be
        /// committed to the network. The callback supplied to
        /// SavedGameClient.OpenWithManualConflictResolution will not be called if
        /// updatedData, is supplied.
        /// </summary>
        /// <remarks>
        /// <para>If this method is called outside of a conflict callback in
        /// SavedGameClient.OpenWithManualConflictResolution and updatedData is supplied, then
        /// the callback result passed to SavedGameClient.OpenWithManualConflictResolution
        /// will immediately return.</para> <para>If this method is called inside of a conflict
        /// callback in SavedGameClient.OpenWithManualConflictResolution and updatedData is
        /// supplied, then the callback passed to SavedGameClient.OpenWithManualConflictResolution
        /// will be called again with the resulting metadata (or null
        /// if an error occured).</para>
        /// </remarks>
        /// <param name="chosenMetadata">An instance of SavedGameMetadata that represents
        /// the merged result.</param>
        /// <param name="metadataUpdate">Metadata update.</param>
        /// <param name="updatedData">A byte array that represents the merged data.</param>
        void ResolveConflict(ISavedGameMetadata chosenMetadata,
                                           SavedGameMetadataUpdate metadataUpdate,
                                           byte[] updatedData);
    }
}
