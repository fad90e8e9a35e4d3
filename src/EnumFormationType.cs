/// <summary>
/// Two formation kinds: Team is 0, the default, and Single is 1.
/// </summary>
public enum EnumFormationType
{
	Team,
	Single
}
