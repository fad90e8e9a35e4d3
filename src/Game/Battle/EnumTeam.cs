namespace Game.Battle
{
    /// <summary>
    /// Battle sides by TeamID: the player's units are team 0 and the enemy's team 1.
    /// </summary>
    public enum EnumTeam : byte
    {
        PLAYER = 0,
        ENEMY = 1,
    }
}
