/// <summary>
/// Side of a unit; 0 is the player's own side, as team 0 is in battle.
/// </summary>
public enum EnumCampType
{
    OWN = 0,
}
