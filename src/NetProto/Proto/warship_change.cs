/*
 * Describes a change to one warship: id, tid, a signed quanity, a lock flag and a list of
 * shipWeapon_change entries. The scalars come first and the array last, prefixed by its ushort
 * count, and UnPack mirrors that order.
 */
namespace NetProto.Proto
{
    public class warship_change : NetBase
    {
        public ulong id;
        public uint tid;
        public int quanity;
        public bool islock;
        public shipWeapon_change[] weapon;

        public warship_change() { }

        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(id);
            w.WriteUnsignedInt(tid);
            w.WriteInt32(quanity);
            w.WriteBoolean(islock);
            // weapon must be non-null, and a warship with no entries writes just a zero count;
            // since item_change_info packs arrays of these records, this array nests inside each
            // one.
            w.WriteUnsignedInt16((ushort)weapon.Length);
            for (int i=0; i<weapon.Length; i++) 
            {
                weapon[i].Pack(w);
            }

        }

        public static warship_change UnPack(ByteArray reader)
        {
            warship_change data = new warship_change();
            data.id = reader.ReadUnsignedInt64();
            data.tid = reader.ReadUnsignedInt32();
            data.quanity = reader.ReadInt32();
            data.islock = reader.ReadBoolean();
            ushort weapon_len = reader.ReadUnsignedInt16();
            data.weapon = new shipWeapon_change[weapon_len];
            for (int i=0; i<weapon_len; i++)
            {
                data.weapon[i] = shipWeapon_change.UnPack(reader);
            }

            return data;
        }

    }

}
