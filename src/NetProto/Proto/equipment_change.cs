/*
 * Describes a change to one equipment entry by id, a ushort tid and a signed quanity. Because
 * quanity is an int, a negative count survives the round trip, and the three fields are read back
 * in the order they were written.
 */
namespace NetProto.Proto
{
    public class equipment_change : NetBase
    {
        public ulong id;
        public ushort tid;
        public int quanity;

        public equipment_change() { }

        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(id);
            w.WriteUnsignedInt16(tid);
            w.WriteInt32(quanity);

        }

        public static equipment_change UnPack(ByteArray reader)
        {
            equipment_change data = new equipment_change();
            data.id = reader.ReadUnsignedInt64();
            data.tid = reader.ReadUnsignedInt16();
            data.quanity = reader.ReadInt32();

            return data;
        }

    }

}
