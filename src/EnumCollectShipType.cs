/// <summary>
/// Six ship class filters with implicit values, All 0 through Submarine 5.
/// </summary>
public enum EnumCollectShipType
{
	All,
	Destroyer,
	Cruiser,
	Battleship,
	AircraftCarrier,
	Submarine
}
