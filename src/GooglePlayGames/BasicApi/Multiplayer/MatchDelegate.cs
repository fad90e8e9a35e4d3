namespace GooglePlayGames.BasicApi.Multiplayer
{
    /// <summary>
    /// Handler for match events.
    /// </summary>
    public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);
}
