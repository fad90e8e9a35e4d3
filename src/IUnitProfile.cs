/*
 * A unit's stat profile, mostly combat values, in which only InstanceId and CurrentHp have
 * setters. GetWeaponNum returns an int for each EnumWeaponType, and two movement values,
 * Acceleration and MaxQueenSpeed, come last.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public interface IUnitProfile
{
    int ConfigId { get; }
    int MaxHp { get; }
    int Dodge { get; }
    int Armor { get; }
    int TorpedoArmor { get; }
    int GunPower { get; }
    int TorpedoPower { get; }
    int AntiAirPower { get; }
    int AircraftPower { get; }
    int Hit { get; }
    int Range { get; }
    float Reload { get; }
    List<byte> TargetList { get; }
    byte UnitType { get; }
    float ArmorPiercing { get; }
    float TorpedoArmorPiercing { get; }
    /// <summary>
    /// Horizon is a byte here, whereas IUnitController exposes Horizon as a float.
    /// </summary>
    byte Horizon { get; }
    int FigureID { get; }
    string UnitName { get; }
    /// <summary>
    /// InstanceId is a settable ulong, the same type as InstanceID on IUnitController.
    /// </summary>
    ulong InstanceId { get; set; }
    float GunNum { get; }
    float TorpedoNum { get; }
    float AANum { get; }
    float MaxSpeed { get; }

    int CurrentHp { get; set; }

    float GunEfficiency { get; }
    float TorpedoEfficiency { get; }
    float AaEfficiency { get; }
    float BomberEfficiency { get; }
    float TorpedoPlaneEfficiency { get; }
    float FighterEfficiency { get; }

    float Acceleration { get; }
    float MaxQueenSpeed { get; }

    int GetWeaponNum(Game.Config.EnumWeaponType type);
}
