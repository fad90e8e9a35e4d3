/// <summary>
/// Two battle level kinds: Normal is 0, EX is 1.
/// </summary>
public enum EnumBattleLevelType
{
	Normal,
	EX
}
