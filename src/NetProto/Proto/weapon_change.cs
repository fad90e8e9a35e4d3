/*
 * Describes a weapon by a ulong id, a uint tid and a ushort lv, written and read in that fixed
 * order; since lv is unsigned, it covers 0 to 65535 and cannot go negative.
 */
namespace NetProto.Proto
{
    public class weapon_change : NetBase
    {
        public ulong id;
        public uint tid;
        public ushort lv;

        public weapon_change() { }

        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(id);
            w.WriteUnsignedInt(tid);
            w.WriteUnsignedInt16(lv);

        }

        public static weapon_change UnPack(ByteArray reader)
        {
            weapon_change data = new weapon_change();
            data.id = reader.ReadUnsignedInt64();
            data.tid = reader.ReadUnsignedInt32();
            data.lv = reader.ReadUnsignedInt16();

            return data;
        }

    }

}
