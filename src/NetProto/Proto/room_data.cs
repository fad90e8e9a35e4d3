/*
 * Describes one entry of a room: its byte pos, ulong id and a learning flag, in that wire order.
 * classroom_info and classroom_role embed arrays of these, with each element packed back to back.
 */
namespace NetProto.Proto
{
    public class room_data : NetBase
    {
        public byte pos;
        public ulong id;
        public bool isLearning;

        public room_data() { }

        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt8(pos);
            w.WriteUnsignedInt64(id);
            w.WriteBoolean(isLearning);

        }

        public static room_data UnPack(ByteArray reader)
        {
            room_data data = new room_data();
            data.pos = reader.ReadUnsignedInt8();
            data.id = reader.ReadUnsignedInt64();
            data.isLearning = reader.ReadBoolean();

            return data;
        }

    }

}
