/// <summary>
/// Friend list numbers: friend_info.friendStatus and the FriendUI tab index share them
/// (1 Friend, 2 Add, 3 Apply, 4 Close). Ints, because RefreshCurrentList takes an int.
/// </summary>
public static class EnumFriendData
{
    /// <summary>
    /// Status 1 / tab 1: friends.
    /// </summary>
    public const int Friends = 1;
    /// <summary>
    /// Tab 2, where our own sent requests wait; FriendController refreshes it when another
    /// player accepts or rejects one of them, and refreshing it requests the list again.
    /// </summary>
    public const int Strangers = 2;
    /// <summary>
    /// Status 3 / tab 3: requests from strangers waiting for our answer.
    /// </summary>
    public const int Requests = 3;
    /// <summary>
    /// Tab 4, the black list; refreshed with the others when another player blocks us.
    /// </summary>
    public const int Blocked = 4;
}
