/// <summary>
/// Fixed numbers and ConstConfig keys the screens use.
/// </summary>
public enum EnumConstant
{
    /// <summary>
    /// Used by name only: ToString() gives the ConstConfig key of the friend cap.
    /// </summary>
    ConstFriendNum = 0,
    /// <summary>
    /// Most units one shop purchase can take; ShopUI clamps the count to the same 99.
    /// </summary>
    MaxComNum = 99,
}
