/// <summary>
/// Five level task kinds numbered 1 to 5; 0 names nothing.
/// </summary>
public enum EnumLevelTaskType
{
	KillAnyWarship = 1,
	KillSpecifiedTypeWarship,
	KillSpecifiedIdWarship,
	PassSpecifiedLevelPoint,
	PassAllLevelPoint
}
