/*
 * Defines two warship messages that both start with an id. warship_evolution_info follows the
 * ulong id with a ushort count and that many ulong values, while warship_clearcd_info follows it
 * with a single byte. Each reads its fields back in the order they were written.
 */
namespace NetProto.Proto
{
    public class warship_evolution_info : NetBase
    {
        public ulong id;
        public ulong[] type;

        public warship_evolution_info() { }

        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(id);
            // The count is a ushort, so type must hold at most 65535 entries; for example, two
            // values write the count 2 and then two ulong values.
            w.WriteUnsignedInt16((ushort)type.Length);
            for (int i=0; i<type.Length; i++) 
            {
                w.WriteUnsignedInt64(type[i]);
            }

        }

        public static warship_evolution_info UnPack(ByteArray reader)
        {
            warship_evolution_info data = new warship_evolution_info();
            data.id = reader.ReadUnsignedInt64();
            ushort type_len = reader.ReadUnsignedInt16();
            data.type = new ulong[type_len];
            for (int i=0; i<type_len; i++)
            {
                data.type[i] = reader.ReadUnsignedInt64();
            }

            return data;
        }

    }

    public class warship_clearcd_info : NetBase
    {
        public ulong id;
        public byte type;

        public warship_clearcd_info() { }

        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(id);
            w.WriteUnsignedInt8(type);

        }

        public static warship_clearcd_info UnPack(ByteArray reader)
        {
            warship_clearcd_info data = new warship_clearcd_info();
            data.id = reader.ReadUnsignedInt64();
            data.type = reader.ReadUnsignedInt8();

            return data;
        }

    }

}
