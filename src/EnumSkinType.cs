/// <summary>
/// Four skin kinds with implicit values, Girl 0 through GiftBox 3.
/// </summary>
public enum EnumSkinType
{
	Girl,
	Ship,
	Weapon,
	GiftBox
}
