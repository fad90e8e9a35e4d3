/// <summary>
/// 剧情表情: the emoji shown over a role. 0 shows none; any other member is shown with the
/// effect named "FX_bq_" + its lower-case name.
/// </summary>
public enum Enum_Story_Emoji
{
    None = 0,
}
