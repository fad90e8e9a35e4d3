/// <summary>
/// Building type ids, compared with BuildingProfile.Type / BuildType (the construction type id of
/// the config row, not its classify; see EnumBuildClassify for that).
/// </summary>
public enum EnumBuildingType
{
    /// <summary>
    /// 10100, the command centre: the only type whose model carries the "all/jiguang" laser
    /// (CenterLaserGunController is bound to BuildType 10100 in ConstructionBuilder).
    /// </summary>
    GENERATE = 10100,
    /// <summary>
    /// 14000, the defence institute: its level counts the defend-fleet slots against
    /// Miscellaneous 49, the same check PortUI makes on type 14000.
    /// </summary>
    Institute = 14000,
    /// <summary>
    /// 15000, the aircraft works that builds air bullets (QuickEnterUI and TimeManager fetch it
    /// by type 15000).
    /// </summary>
    Plane = 15000,
}
