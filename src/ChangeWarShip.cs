/*
 * Adds up the planned weapon swaps on one warship. Each method walks ChangeWeaponSlots and sums
 * either the per-slot seven-value stat arrays (before, after or their difference) or the per-slot
 * item cost, so an empty list yields all zeros.
 */
using System.Collections.Generic;

public class ChangeWarShip
{
    public ulong warShipId;

    public List<ChangeWeaponSlot> ChangeWeaponSlots = new List<ChangeWeaponSlot>();

    public float[] PreviousProperties()
    {
        // Index order follows ChangeWeaponSlot: gun, torpedo, AA and aircraft power, then hit,
        // reload and weight. For example, two slots with gun power 3 and 5 give totals[0] = 8.
        float[] totals = new float[7];
        for (int i = 0; i < this.ChangeWeaponSlots.Count; i++)
        {
            float[] slotStats = this.ChangeWeaponSlots[i].PreviousProperties();
            totals[0] += slotStats[0];
            totals[1] += slotStats[1];
            totals[2] += slotStats[2];
            totals[3] += slotStats[3];
            totals[4] += slotStats[4];
            totals[5] += slotStats[5];
            totals[6] += slotStats[6];
        }
        return totals;
    }

    public float[] LastProperties()
    {
        float[] totals = new float[7];
        for (int i = 0; i < this.ChangeWeaponSlots.Count; i++)
        {
            float[] slotStats = this.ChangeWeaponSlots[i].TargetProperties();
            totals[0] += slotStats[0];
            totals[1] += slotStats[1];
            totals[2] += slotStats[2];
            totals[3] += slotStats[3];
            totals[4] += slotStats[4];
            totals[5] += slotStats[5];
            totals[6] += slotStats[6];
        }
        return totals;
    }

    /// <summary>
    /// Equals LastProperties minus PreviousProperties index by index, since each slot's change is
    /// its own target minus previous.
    /// </summary>
    public float[] ChangeProperties()
    {
        float[] totals = new float[7];
        for (int i = 0; i < this.ChangeWeaponSlots.Count; i++)
        {
            float[] slotStats = this.ChangeWeaponSlots[i].ChangeProperties();
            totals[0] += slotStats[0];
            totals[1] += slotStats[1];
            totals[2] += slotStats[2];
            totals[3] += slotStats[3];
            totals[4] += slotStats[4];
            totals[5] += slotStats[5];
            totals[6] += slotStats[6];
        }
        return totals;
    }

    /// <summary>
    /// Total item count charged for the swaps; slots that are cleared or left unchanged add 0.
    /// </summary>
    public float Consume()
    {
        float total = 0f;
        for (int i = 0; i < this.ChangeWeaponSlots.Count; i++)
        {
            total += this.ChangeWeaponSlots[i].Consume();
        }
        return total;
    }
}
