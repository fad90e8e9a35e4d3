/// <summary>
/// Ship states 0, 1, 3, 4 and 5; value 2 has no member.
/// </summary>
public enum EnumOwnedShipState
{
	None,
	Repairing,
	Reforming = 3,
	ReformConfirm,
	Expedition
}
