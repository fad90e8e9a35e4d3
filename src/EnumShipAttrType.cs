/// <summary>
/// Ship attribute ids with explicit values from MaxHp 101 to AANum 130. Every value in that range
/// is used once except 118, which no member takes, so Steer is 117 and GunEfficiency is 119. That
/// gives 29 members, and the default value 0 matches none of them.
/// </summary>
public enum EnumShipAttrType
{
	MaxHp = 101,
	Armor = 102,
	TorpedoArmor = 103,
	Dodge = 104,
	GunPower = 105,
	TorpedoPower = 106,
	AaPower = 107,
	AircraftPower = 108,
	Hit = 109,
	Range = 110,
	Ap = 111,
	TorpedoAp = 112,
	Reload = 113,
	Sight = 114,
	MaxSpeed = 115,
	Acceleration = 116,
	Steer = 117,
	GunEfficiency = 119,
	TorpedoEfficiency = 120,
	AaEfficiency = 121,
	FighterEfficiency = 122,
	BomberEfficiency = 123,
	TorpedoPlaneEfficiency = 124,
	LoadLimit = 125,
	LoadReasonable = 126,
	WeaponControl = 127,
	GunNum = 128,
	TorpedoNum = 129,
	AANum = 130
}
