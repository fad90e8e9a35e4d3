
/*
 * Pairs a ship id with its weapon slot list. Pack writes the id, then the count, then each
 * weaponinfo, and UnPack reads them back in that order.
 */
namespace NetProto.Proto
{
    /// <summary>
    /// Ship id, then a 16-bit count of fixed 9-byte weapon slots.
    /// </summary>
    public class newWeapon_fit : NetBase
    {
        public ulong shipid;
        public weaponinfo[] weapons;

        public newWeapon_fit() { }


        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(shipid);
            // More than 65535 weapons would wrap this count.
            w.WriteUnsignedInt16((ushort)weapons.Length);
            for (int i = 0; i < weapons.Length; i ++)
            {
                weapons[i].Pack(w);
            }
        }

        public static newWeapon_fit UnPack(ByteArray reader)
        {
            newWeapon_fit newWeapon_fit =  new newWeapon_fit();
            // The id is read before the count, so the count always starts 8 bytes in.
            newWeapon_fit.shipid = reader.ReadUnsignedInt64();
            ushort weaponsNum = reader.ReadUnsignedInt16();
            // Zero weapons yields an empty array. For example, 3 weapons occupy 8 + 2 + 3 × 9 = 37
            // bytes in total.
            newWeapon_fit.weapons = new weaponinfo[weaponsNum];
            for (int i = 0; i < weaponsNum; i++)
            {
                newWeapon_fit.weapons[i] = weaponinfo.UnPack(reader);
            }
            return newWeapon_fit;
        }
    }
}
