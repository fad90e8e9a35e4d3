/// <summary>
/// Building classes numbered 1 to 4; 0, the default, names nothing.
/// </summary>
public enum EnumBuildClassify
{
	Defense = 1,
	Resources,
	Facility,
	Trap
}
