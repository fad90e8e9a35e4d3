/*
 * Building profile from construction info that reapplies the info after base construction and
 * skips the ship attribute add-on step.
 */
using UnityEngine;

using NetProto.Proto;
/// <summary>
/// 临时建筑数据 
/// </summary>
public class TempBuildingProfile : BuildingProfile
{
    public TempBuildingProfile(construction_info info)
        :base(info)
    {
        SetInfo(info);

    }
    protected override void SetShipAttrAddOn()
    {
        return;
    }
}
