/// <summary>
/// Six fitting filters with implicit values, All 0 through Assist 5.
/// </summary>
public enum EnumFittingType
{
	All,
	FireControl,
	Power,
	Armoured,
	Shell,
	Assist
}
