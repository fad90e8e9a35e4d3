
/*
 * Holds one weapon and its slot position, used as the fixed-size entries of newWeapon_fit's weapon
 * list.
 */
namespace NetProto.Proto
{
    /// <summary>
    /// Fixed 9 bytes: 8-byte weapon id and a one-byte slot position.
    /// </summary>
    public class weaponinfo : NetBase
    {
        public ulong weaponid;
        public byte posid;

        public weaponinfo() { }


        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(weaponid);
            // List entries have no separator, so this one-byte width must match on both sides.
            w.WriteUnsignedInt8(posid);
        }

        public static weaponinfo UnPack(ByteArray reader)
        {
            weaponinfo weaponinfo =  new weaponinfo();
            weaponinfo.weaponid = reader.ReadUnsignedInt64();
            weaponinfo.posid = reader.ReadUnsignedInt8();
            return weaponinfo;
        }
    }
}
