/*
 * Holds three int amounts, a luckyItem id and a slotNo, and writes and reads them field by field
 * in declaration order.
 */
namespace NetProto.Proto
{
    public class build_info : NetBase
    {
        public int gold;
        public int fuel;
        public int material;
        public ushort luckyItem;
        public short slotNo;

        public build_info() { }

        public override void Pack(ByteArray w)
        {
            w.WriteInt32(gold);
            w.WriteInt32(fuel);
            w.WriteInt32(material);
            w.WriteUnsignedInt16(luckyItem);
            // slotNo is the only signed 16-bit field here and is read back with ReadInt16, so
            // negative slot numbers survive the round trip; luckyItem beside it is unsigned.
            w.WriteInt16(slotNo);

        }

        public static build_info UnPack(ByteArray reader)
        {
            build_info data = new build_info();
            data.gold = reader.ReadInt32();
            data.fuel = reader.ReadInt32();
            data.material = reader.ReadInt32();
            data.luckyItem = reader.ReadUnsignedInt16();
            data.slotNo = reader.ReadInt16();

            return data;
        }

    }

}
