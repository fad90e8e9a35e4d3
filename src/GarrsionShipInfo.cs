/*
 * Pairs a building profile with the garrison ship shown for it.
 */
using UnityEngine;

public class GarrsionShipInfo
{
    public BuildingProfile buildingProfile;
    public GarrsionShip ship;
}
