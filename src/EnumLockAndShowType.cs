/// <summary>
/// Four unlock condition kinds numbered 0 to 3, None through ActivityKillNum.
/// </summary>
public enum EnumLockAndShowType
{
	None,
	PlayerLevel,
	LevelComplete,
	ActivityKillNum
}
