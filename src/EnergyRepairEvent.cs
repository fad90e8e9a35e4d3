/*
 * A timer callback that counts a ship's EnergyRestoreTime down by one each tick; at zero it adds
 * one energy and restarts from AutoRepairTime, while IsEnd clamps energy to MaxEnergy and reports
 * completion, and Complete sets the restore time to -1.
 */
using UnityEngine;

public class EnergyRepairEvent : ITimeEvent
{
    public WarShipProfile ship;
    public float DelayTime { get; set; }

    public float RepeatInterval { get; set; }

    public float RepeatTime { get; set; }

    public bool IsDoOnce { get; set; }

    public void Complete()
    {
        ship.EnergyRestoreTime = -1;
    }

    public void Do()
    {
        ship.EnergyRestoreTime -= 1;
        if (ship.EnergyRestoreTime <= 0)
        {
            ship.CurrentEnergy += 1;
            ship.EnergyRestoreTime = ship.AutoRepairTime;
        }
    }

    public bool IsEnd()
    {
        if (ship.CurrentEnergy > ship.MaxEnergy)
            ship.CurrentEnergy = ship.MaxEnergy;
        return ship.CurrentEnergy >= ship.MaxEnergy;
    }
}
