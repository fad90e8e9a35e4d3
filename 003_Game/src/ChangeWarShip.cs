using System.Collections.Generic;

/// <summary>
/// A ship's set of pending slot swaps; totals are sums over those slots in the same seven-stat
/// order.
/// </summary>
public class ChangeWarShip
{
    public ulong warShipId;

    public List<ChangeWeaponSlot> ChangeWeaponSlots = new List<ChangeWeaponSlot>();

    /// <summary>
    /// Sums only changed slots, so this is the contribution of those slots, not the ship's full
    /// stats.
    /// </summary>
    public float[] PreviousProperties()
    {
        float[] array = new float[7];
        for (int i = 0; i < this.ChangeWeaponSlots.Count; i++)
        {
            float[] array2 = this.ChangeWeaponSlots[i].PreviousProperties();
            array[0] += array2[0];
            array[1] += array2[1];
            array[2] += array2[2];
            array[3] += array2[3];
            array[4] += array2[4];
            array[5] += array2[5];
            array[6] += array2[6];
        }
        return array;
    }

    public float[] LastProperties()
    {
        float[] array = new float[7];
        for (int i = 0; i < this.ChangeWeaponSlots.Count; i++)
        {
            float[] array2 = this.ChangeWeaponSlots[i].TargetProperties();
            array[0] += array2[0];
            array[1] += array2[1];
            array[2] += array2[2];
            array[3] += array2[3];
            array[4] += array2[4];
            array[5] += array2[5];
            array[6] += array2[6];
        }
        return array;
    }

    public float[] ChangeProperties()
    {
        float[] array = new float[7];
        for (int i = 0; i < this.ChangeWeaponSlots.Count; i++)
        {
            float[] array2 = this.ChangeWeaponSlots[i].ChangeProperties();
            array[0] += array2[0];
            array[1] += array2[1];
            array[2] += array2[2];
            array[3] += array2[3];
            array[4] += array2[4];
            array[5] += array2[5];
            array[6] += array2[6];
        }
        return array;
    }

    /// <summary>
    /// Total material for all swaps; 0 when there are no slots.
    /// </summary>
    public float Consume()
    {
        float num = 0f;
        for (int i = 0; i < this.ChangeWeaponSlots.Count; i++)
        {
            num += this.ChangeWeaponSlots[i].Consume();
        }
        return num;
    }
}
