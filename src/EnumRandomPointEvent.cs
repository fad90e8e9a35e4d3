/// <summary>
/// Five random point events numbered 0 to 4, None through SupTeam.
/// </summary>
public enum EnumRandomPointEvent
{
	None,
	Battle,
	AddRes,
	CutRes,
	SupTeam
}
