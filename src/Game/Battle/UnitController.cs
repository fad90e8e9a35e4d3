namespace Game.Battle
{
    /// <summary>
    /// Constants shared by unit controllers.
    /// </summary>
    public static class UnitController
    {
        /// <summary>
        /// The unit lists BattleController.GetEnemyList and GetAllyList pick from: 1 gives the sea
        /// units, any other value the aircraft.
        /// </summary>
        public static class UnitType
        {
            public const byte Aircraft = 2;
        }
    }
}
