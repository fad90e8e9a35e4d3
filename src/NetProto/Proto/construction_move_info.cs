/*
 * Holds an id plus unsigned 16-bit x and y coordinates, serialized as id, x, y. Because x and y
 * are ushort, coordinates range from 0 to 65535 and cannot be negative.
 */
namespace NetProto.Proto
{
    public class construction_move_info : NetBase
    {
        public ulong id;
        public ushort x;
        public ushort y;

        public construction_move_info() { }

        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(id);
            w.WriteUnsignedInt16(x);
            w.WriteUnsignedInt16(y);

        }

        public static construction_move_info UnPack(ByteArray reader)
        {
            construction_move_info data = new construction_move_info();
            data.id = reader.ReadUnsignedInt64();
            data.x = reader.ReadUnsignedInt16();
            data.y = reader.ReadUnsignedInt16();

            return data;
        }

    }

}
