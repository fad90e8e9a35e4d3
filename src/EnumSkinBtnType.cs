/// <summary>
/// None is -1, so ShipSkin is 0 and Fighter is 4.
/// </summary>
public enum EnumSkinBtnType
{
	None = -1,
	ShipSkin,
	GunSkin,
	Torpedo,
	Arogun,
	Fighter
}
