/// <summary>
/// Nine level point kinds numbered 0 to 8, None through Sciamachy.
/// </summary>
public enum EnumLevelPointType
{
	None,
	Start,
	Battle,
	FakeEnd,
	RealEnd,
	Random,
	Resources,
	Supply,
	Sciamachy
}
