namespace Game.Battle
{
    /// <summary>
    /// Ship classes by their UnitType byte, the same values as ShipType: destroyer 1, light
    /// cruiser 2, heavy cruiser 3, battleship 4, light carrier 5, carrier 6.
    /// </summary>
    public enum EnumUnitType
    {
        DD = 1,
        CL = 2,
        CA = 3,
        BB = 4,
        CVL = 5,
        CV = 6,
    }
}
