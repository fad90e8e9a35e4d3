
/*
 * Lists ship ids to remove plus a weapon flag. Pack writes the count, the ids and the flag, and
 * UnPack reads them in that order.
 */
namespace NetProto.Proto
{
    /// <summary>
    /// A 16-bit count, bare 8-byte ids, then one flag; the flag's position depends on the count
    /// being right.
    /// </summary>
    public class remove_warship : NetBase
    {
        public ulong[] ids;
        public bool isremoveweapon;

        public remove_warship() { }


        public override void Pack(ByteArray w)
        {
            // A null ids array throws here, and more than 65535 ids would wrap the count.
            w.WriteUnsignedInt16((ushort)ids.Length);
            for (int i = 0; i < ids.Length; i ++)
            {
                w.WriteUnsignedInt64(ids[i]);
            }
            w.WriteBoolean(isremoveweapon);
        }

        public static remove_warship UnPack(ByteArray reader)
        {
            remove_warship remove_warship =  new remove_warship();
            ushort idsNum = reader.ReadUnsignedInt16();
            // The size is 2 + 8 × count + 1 bytes, so 3 ids take 27 bytes, and zero ids still send
            // the flag.
            remove_warship.ids = new ulong[idsNum];
            for (int i = 0; i < idsNum; i++)
            {
                remove_warship.ids[i] = reader.ReadUnsignedInt64();
            }
            remove_warship.isremoveweapon = reader.ReadBoolean();
            return remove_warship;
        }
    }
}
