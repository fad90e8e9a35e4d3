namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Conflict callback.  This handler is called when a conflict has been
    /// found in the client saved games database.  Note that this callback might be invoked
    /// from a non-UI thread.
    /// </summary>
    /// <param name="resolver">An instance of the conflict resolution class responsible for
    /// resolving the conflict.</param>
    /// <param name="original">The original version of the snapshot.</param>
    /// <param name="originalData">The original version of the snapshot data.</param>
    /// <param name="unmerged">The local, unmerged version of the snapshot.</param>
    /// <param name="unmergedData">The local, unmerged version of the snapshot data.</param>
    public delegate void ConflictCallback(IConflictResolver resolver, ISavedGameMetadata original,
        byte[] originalData, ISavedGameMetadata unmerged, byte[] unmergedData);
}
