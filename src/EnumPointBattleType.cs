/// <summary>
/// Twelve point battle kinds numbered 0 to 11, None through Commission.
/// </summary>
public enum EnumPointBattleType
{
	None,
	Piece,
	Normal,
	PutShip,
	Activity,
	NormalElite,
	NormalBoss,
	OccupyBuilding,
	GuardBuilding,
	PutShipElite,
	PutShipBoss,
	Commission
}
