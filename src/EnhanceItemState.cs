/// <summary>
/// Six enhance item states numbered 0 to 5, Default 0 through HasEnhanced 5.
/// </summary>
public enum EnhanceItemState
{
	Default,
	Lock,
	HasUnLockNoEnhance,
	HasUnLockAndEnhance,
	HasUnLockEnhancing,
	HasEnhanced
}
