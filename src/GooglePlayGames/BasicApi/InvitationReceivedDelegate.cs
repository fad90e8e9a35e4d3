using GooglePlayGames.BasicApi.Multiplayer;
namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Handler for when invitations are received, and whether they should be
    /// automatically accepted.
    /// </summary>
    public delegate void InvitationReceivedDelegate(Invitation invitation, bool shouldAutoAccept);
}
