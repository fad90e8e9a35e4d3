// Stand-in for the Mobile Native Popups plug-in (namespace MobileNativePopups). The project only imports the namespace
// (BattleLogUI.cs) and calls nothing in it, so this declares the namespace with one empty class and shows no dialog.
namespace MobileNativePopups
{
    /// <summary>
    /// Holds the namespace; it has no members, because the project calls none.
    /// </summary>
    public static class MobileNativePopupsStandIn
    {
    }
}
