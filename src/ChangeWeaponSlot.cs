/// <summary>
/// Describes one slot's planned swap from CurrentWeaponId to TargetWeaponId. It looks up both
/// weapons' profiles in the user data to give seven stats before and after, their difference, and
/// the item cost of the fit, and treats an id of 0 as an empty slot.
/// </summary>
public class ChangeWeaponSlot
{
    public int SlotId;

    public ulong CurrentWeaponId;

    public ulong TargetWeaponId;

    public float[] PreviousProperties()
    {
        // A profile that cannot be found yields all zeros, so an empty slot counts as having no
        // stats.
        WeaponProfile weaponProfileByID = Singleton<UserManager>.Instance.GetWeaponProfileByID(this.CurrentWeaponId);
        return new float[]
        {
            (weaponProfileByID == null) ? 0f : weaponProfileByID.GunPower,
            (weaponProfileByID == null) ? 0f : weaponProfileByID.TorpedoPower,
            (weaponProfileByID == null) ? 0f : weaponProfileByID.AAPower,
            (weaponProfileByID == null) ? 0f : weaponProfileByID.AircraftPower,
            (weaponProfileByID == null) ? 0f : weaponProfileByID.Hit,
            (weaponProfileByID == null) ? 0f : weaponProfileByID.Reload,
            (weaponProfileByID == null) ? 0f : weaponProfileByID.Weight
        };
    }

    public float[] TargetProperties()
    {
        WeaponProfile weaponProfileByID = Singleton<UserManager>.Instance.GetWeaponProfileByID(this.TargetWeaponId);
        return new float[]
        {
            (weaponProfileByID == null) ? 0f : weaponProfileByID.GunPower,
            (weaponProfileByID == null) ? 0f : weaponProfileByID.TorpedoPower,
            (weaponProfileByID == null) ? 0f : weaponProfileByID.AAPower,
            (weaponProfileByID == null) ? 0f : weaponProfileByID.AircraftPower,
            (weaponProfileByID == null) ? 0f : weaponProfileByID.Hit,
            (weaponProfileByID == null) ? 0f : weaponProfileByID.Reload,
            (weaponProfileByID == null) ? 0f : weaponProfileByID.Weight
        };
    }

    /// <summary>
    /// Target minus previous per index, e.g. gun power going from 10 to 14 gives +4, and removing a
    /// weapon gives its stats negated.
    /// </summary>
    public float[] ChangeProperties()
    {
        float[] change = new float[7];
        float[] previous = this.PreviousProperties();
        float[] target = this.TargetProperties();
        for (int i = 0; i < 7; i++)
        {
            change[i] = target[i] - previous[i];
        }
        return change;
    }

    /// <summary>
    /// Charges only when a target weapon is set and differs from the current one. The cost is the
    /// item count of the target's first EquipConsumption entry, or 0 when that list is empty.
    /// Clearing a slot or keeping the same weapon costs nothing.
    /// </summary>
    public float Consume()
    {
        float result = 0f;
        if (this.CurrentWeaponId != 0uL)
        {
            if (this.TargetWeaponId != 0uL)
            {
                if (this.CurrentWeaponId != this.TargetWeaponId)
                {
                    WeaponProfile weaponProfileByID = Singleton<UserManager>.Instance.GetWeaponProfileByID(this.TargetWeaponId);
                    result = ((weaponProfileByID.EquipConsumption.Length == 0) ? 0 : weaponProfileByID.EquipConsumption[0].itemcnt);
                }
            }
        }
        else if (this.TargetWeaponId != 0uL)
        {
            WeaponProfile weaponProfileByID2 = Singleton<UserManager>.Instance.GetWeaponProfileByID(this.TargetWeaponId);
            result = ((weaponProfileByID2.EquipConsumption.Length == 0) ? 0 : weaponProfileByID2.EquipConsumption[0].itemcnt);
        }
        return result;
    }
}
