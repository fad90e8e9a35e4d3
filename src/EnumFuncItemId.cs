/// <summary>
/// Function items of the shop's function tab, each raising one capacity. The values are the shop
/// goods 1003-1008 that ProductItemData.GetSinglePrice prices for the same six capacities, in the
/// same order (1003 ship cap, 1004 fleets, 1005 build slots, 1006 fitting slots, 1007 repair
/// slots, 1008 dorm rooms).
/// </summary>
public enum EnumFuncItemId
{
    /// <summary>
    /// Ship cap (slot_info.shipCap, limit Miscellaneous 35).
    /// </summary>
    shipSlot = 1003,
    /// <summary>
    /// Number of fleets (limit Miscellaneous 16).
    /// </summary>
    friendCard = 1004,
    /// <summary>
    /// Build slots (slot_info.shipslotnum, limit Miscellaneous 18).
    /// </summary>
    formation = 1005,
    /// <summary>
    /// Fitting slots (slot_info.fitslotnum, limit Miscellaneous 10).
    /// </summary>
    decoratedSlot = 1006,
    /// <summary>
    /// Repair slots (slot_info.repairslotnum, limit Miscellaneous 17).
    /// </summary>
    repaireSlot = 1007,
    /// <summary>
    /// Dorm rooms (slot_info.dormRoomnum, limit Miscellaneous 39).
    /// </summary>
    dorm = 1008,
}
