/// <summary>
/// Two acceptance kinds: Build 1, Reform 2; default 0 names nothing.
/// </summary>
public enum EnumShipAcceptanceType
{
	Build = 1,
	Reform
}
