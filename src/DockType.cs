/// <summary>
/// Tab index DockUI opens on (DockUI.CurBtnIndex: 1 build, 2 repair, 3 enhance, 4 dismantle,
/// 5 and 6 accessories).
/// </summary>
public enum DockType
{
    Repair = 2,
    /// <summary>
    /// The enhance tab, where ship points are reset.
    /// </summary>
    Resetting = 3,
    /// <summary>
    /// Sortie and drill have no tab in DockUI; an index outside 1-6 opens the dock with no tab
    /// chosen.
    /// </summary>
    Sortie = 7,
    Drill = 8,
}
