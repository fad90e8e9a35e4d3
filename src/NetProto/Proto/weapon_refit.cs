
/*
 * Carries an unsigned template id and a list of 64-bit weapon ids. Pack writes the template id,
 * the count and each id, and UnPack reads them back in that order.
 */
namespace NetProto.Proto
{
    /// <summary>
    /// Template id, then a 16-bit count of bare 8-byte ids: 6 + 8 × count bytes, for example 2 ids
    /// take 22 bytes.
    /// </summary>
    public class weapon_refit : NetBase
    {
        public uint weapontid;
        public ulong[] weaponids;

        public weapon_refit() { }


        public override void Pack(ByteArray w)
        {
            // The template id is a fixed 4 bytes, so the count always starts at offset 4.
            w.WriteUnsignedInt(weapontid);
            w.WriteUnsignedInt16((ushort)weaponids.Length);
            for (int i = 0; i < weaponids.Length; i ++)
            {
                w.WriteUnsignedInt64(weaponids[i]);
            }
        }

        public static weapon_refit UnPack(ByteArray reader)
        {
            weapon_refit weapon_refit =  new weapon_refit();
            weapon_refit.weapontid = reader.ReadUnsignedInt32();
            ushort weaponidsNum = reader.ReadUnsignedInt16();
            // A zero count gives an empty array, and the message is then just 6 bytes.
            weapon_refit.weaponids = new ulong[weaponidsNum];
            for (int i = 0; i < weaponidsNum; i++)
            {
                weapon_refit.weaponids[i] = reader.ReadUnsignedInt64();
            }
            return weapon_refit;
        }
    }
}
