/// <summary>
/// Values 1, 2, 3 and 5; 0 and 4 have no member.
/// </summary>
public enum EnumAccelerateType
{
	Reinforce = 1,
	Reform,
	Repair,
	Build = 5
}
