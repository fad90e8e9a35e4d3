/*
 * Pairs a count with an item_change_info record; the nested record is packed right after num, so
 * UnPack reads num first and passes the rest of the stream to item_change_info.UnPack.
 */
namespace NetProto.Proto
{
    public class checkin_response : NetBase
    {
        public ushort num;
        public item_change_info itemchange;

        public checkin_response() { }

        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt16(num);
            itemchange.Pack(w);

        }

        public static checkin_response UnPack(ByteArray reader)
        {
            checkin_response data = new checkin_response();
            data.num = reader.ReadUnsignedInt16();
            data.itemchange = item_change_info.UnPack(reader);

            return data;
        }

    }

}
