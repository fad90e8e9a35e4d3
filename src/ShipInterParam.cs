/*
 * Bundles a ship interaction kind with the ship's local profile and its network info.
 */
using NetProto;
using NetProto.Proto;

public class ShipInterParam
{
    public EShipInter shipInter;
    public WarShipProfile ship;
    public warship_info shipInfo;
}
