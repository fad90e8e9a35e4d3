using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Via this API, a client can access to a variety of savedgame data.  The client
    /// can perform explicit conflict resolution, if a conflict arises from multiple games
    /// saving the same game across different devices.
    ///
    /// Most data is passed into the call-back block of the asynchronous
    /// methods.  Be sure that any UI related code in these methods has been
    /// delegated (eg: by using the main thread).
    ///
    /// </summary>
    public interface ISavedGameClient
    {
        /// <summary>
        /// Opens the (possibly asynchronously replicated) saved game.
        /// This is a blocking operation which will return once the SavedGame
        /// has been opened and any conflicts have been resolved using the resolver.
        /// When the filename is not found, a new SavedGame entry is created. When an invalid
        /// name is provided, the callback will be called with an error status.(
        /// </summary>
        /// <param name="filename">Filename of the saved game, must not be null or an
        /// empty string</param>
        /// <param name="source">The data source (where the data is retrieved from.
        /// Note that using <see
        /// cref="GooglePlayGames.BasicApi.DataSource.ReadNetworkOnly"/> may incur
        /// additional battery usage but guarantee the freshest data.</param>
        /// <param name="resolutionStrategy">Conflict resolution strategy.</param>
        /// <param name="callback">Callback to invoke upon opening the saved game.</param>
        void OpenWithAutomaticConflictResolution(string filename, DataSource source,
            ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        /// <summary>
        /// Opens the (possibly asynchronously replicated) saved game using manual
        /// conflict resolution. This is an asynchronous operation. When the
        /// filename is not found, a new SavedGame entry is created. When an
        /// invalid name is provided, the callback will be called with an error
        /// status.(
        /// </summary>
        /// <param name="filename">Filename of the saved game.
        /// Filename should not end with any inappropriate extension or have any
        /// invalid characters. File names should be non-null (and will return an
        /// error if supplied).</param>
        /// <param name="source">The data source (where the data is retrieved from.
        /// Note that using <see
        /// cref="GooglePlayGames.BasicApi.DataSource.ReadNetworkOnly"/> may incur
        /// additional battery usage but guarantee the freshest data.</param>
        /// <param name="prefetchDataOnConflict">True if data should be prefetched
        /// in the event of a conflict.  Prefetching data optimizes for the case where
        /// a developer needs to do any sort of guaranteed cross-device merge, such as a
        /// union of items, in their conflict callback.  Otherwise, the data is not
        /// downloaded in the event of a conflict.</param>
        /// <param name="conflictCallback">Callback invoked whenever a conflict is to be resolved.</param>
        /// <param name="completedCallback">Callback to called once a conflict is resolved.</param>
        void OpenWithManualConflictResolution(string filename, DataSource source,
            bool prefetchDataOnConflict, ConflictCallback conflictCallback,
            Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);

        /// <summary>
        /// Reads the saved game binary data.
        /// </summary>
        /// <param name="metadata">The metadata for the saved game to read.</param>
        /// <param name="completedCallback">Completed callback.</param>
        void ReadBinaryData(ISavedGameMetadata metadata,
            Action<SavedGameRequestStatus, byte[]> completedCallback);

        /// <summary>
        /// Displays the default saved game UI in order to satisfy the user's save game.
        ///
        /// <para>selecton.. The currently authenticated user, the game can show a default "select
        /// savedgame" UI which allows the user to either select a saved game to play, create a new
        /// saved game, and, depending on the flags, delete an existing saved game.  After the user
        /// makes their selection the callback handler will be invoked with the SavedGame that
        /// should be used.</para>
        ///
        /// <para>Only one UI can exist at a time, and typically the game execution should pause
        /// while this UI is being shown. Users can cancel out of the UI, in which case the
        /// callback will be invoked with a null SavedGame value.</para>
        /// </summary>
        /// <param name="uiTitle">The human readable title to show for the save games UI.</param>
        /// <param name="maxDisplayedSavedGames">The maximum number of saved games to display
        /// before allowing the user to see more saved games.</param>
        /// <param name="showCreateSaveUI">True to show the create savedgame UI button.</param>
        /// <param name="showDeleteSaveUI">True to show the delete savedgame UI option.</param>
        /// <param name="callback">Callback to invoke when the UI completes.</param>
        void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames,
            bool showCreateSaveUI, bool showDeleteSaveUI,
            Action<SelectUIStatus, ISavedGameMetadata> callback);

        /// <summary>
        /// Commits changes to the saved game, if any were made.  Note that calls must
        /// be serialized.  Independent SavedGameClients on the same game for the same file
        /// can commit changes without issue, since data is anonymous.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        /// <param name="updateForMetadata">Update for metadata.</param>
        /// <param name="updatedBinaryData">Updated binary data.</param>
        /// <param name="callback">Callback to invoke once updating is complete.</param>
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata,
            byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        /// <summary>
        /// Asynchronously fetches all saved games for the current user and game.  Note that
        /// since the saved games is a list that if the dataset is large
        /// (not likely), there might be some additional network and memory
        /// overhead.  For the given user, there will not be two saved games
        /// of the same name, so once can reasonably expect the number of saved
        /// games returned by this function to be on the order of tens of saved
        /// games.  Setting the maxResults on the initial Open can limit the number
        /// of saved games returned here by this function.
        /// </summary>
        /// <param name="source">The data source (where the data is retrieved from.
        /// Note that using <see
        /// cref="GooglePlayGames.BasicApi.DataSource.ReadNetworkOnly"/> may incur
        /// additional battery usage but guarantee the freshest data.</param>
        /// <param name="callback">Callback to invoke once the request is complete.</param>
        void FetchAllSavedGames(DataSource source,
            Action<SavedGameRequestStatus, List<ISavedGameMetadata>> callback);

        /// <summary>
        /// Deletes the saved game and it's metadata.  Note that typically the client
        /// should open the saved game
        /// with false prior to calling delete, since performing manual conflict resolution
        /// may result in the saved game requested to be deleted being replaced (it's unlikely
        /// that this would ever happen, however).  This could lead to unintentional data loss.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        void Delete(ISavedGameMetadata metadata);
    }
}
