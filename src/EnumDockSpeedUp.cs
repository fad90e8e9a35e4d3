/// <summary>
/// Speed-up kinds 0 to 5; Reform, Repair and Build equal their EnumAccelerateType values.
/// </summary>
public enum EnumDockSpeedUp
{
	None,
	Enhance,
	Reform,
	Repair,
	Supply,
	Build
}
