/*
 * Warship profile from warship info; the flag constructor can mark it for npvp use, taking max HP
 * from the ship's durability.
 */
using UnityEngine;

using NetProto.Proto;

/// <summary>
/// 临时战船数据
/// </summary>
public class TempShipProfile : WarShipProfile
{
    public TempShipProfile(warship_info info) : base(info)
    {
        SetWarshipInfo(info);
    }

    public TempShipProfile(warship_info info, bool npvp) : base(info) {
        // When npvp is false this behaves like the single-argument constructor.
        if (npvp) {
            npvpUse = true;
            npvpMaxHp = info.warshipDurability;
        }
        SetWarshipInfo(info);
    }
}
