/*
 * Holds an id and a position: Pack writes the ulong id and then the byte pos, so pos is limited to
 * 0 through 255, and UnPack reads them back in that order.
 */
namespace NetProto.Proto
{
    public class room_action : NetBase
    {
        public ulong id;
        public byte pos;

        public room_action() { }

        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(id);
            w.WriteUnsignedInt8(pos);

        }

        public static room_action UnPack(ByteArray reader)
        {
            room_action data = new room_action();
            data.id = reader.ReadUnsignedInt64();
            data.pos = reader.ReadUnsignedInt8();

            return data;
        }

    }

}
