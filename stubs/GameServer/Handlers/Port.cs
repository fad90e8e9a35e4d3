// Stands in for the game server's home port (BuildingController.cs, QuickEnterUI.cs): the player's
// starting stock of resources.
namespace GameServer
{
    internal static class Port
    {
        /// <summary>
        /// A new commander takes over the port with a starting stock of each resource and some diamonds.
        /// </summary>
        [NewAccount]
        private static void SeedResources(Account a)
        {
            a.user.res.gold = 2000;
            a.user.res.fuel = 2000;
            a.user.res.material = 2000;
            a.user.res.diamondtoken = 100;
        }
    }
}
