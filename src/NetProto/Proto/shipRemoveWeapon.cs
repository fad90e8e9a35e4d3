
/*
 * Carries a counted list of newWeapon_fit records. Pack writes a 16-bit count and then each
 * record, and UnPack allocates an array of that count and fills it in order. The array must be
 * non-null and hold at most 65535 entries when packed.
 */
namespace NetProto.Proto
{
    public class shipRemoveWeapon : NetBase
    {
        public newWeapon_fit[] shipweapons;

        public shipRemoveWeapon() { }


        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt16((ushort)shipweapons.Length);
            for (int i = 0; i < shipweapons.Length; i ++)
            {
                shipweapons[i].Pack(w);
            }
        }

        public static shipRemoveWeapon UnPack(ByteArray reader)
        {
            shipRemoveWeapon shipRemoveWeapon =  new shipRemoveWeapon();
            ushort shipweaponsNum = reader.ReadUnsignedInt16();
            shipRemoveWeapon.shipweapons = new newWeapon_fit[shipweaponsNum];
            for (int i = 0; i < shipweaponsNum; i++)
            {
                shipRemoveWeapon.shipweapons[i] = newWeapon_fit.UnPack(reader);
            }
            return shipRemoveWeapon;
        }
    }
}
