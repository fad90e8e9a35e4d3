/// <summary>
/// Two team states: Normal is 0, the default, and Sciamachy is 1.
/// </summary>
public enum EnumFormationTeamState
{
	Normal,
	Sciamachy
}
