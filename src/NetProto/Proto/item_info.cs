/*
 * Holds an item tid and a signed quanity, packed in that order; it shares its write calls with
 * gift_info, so the bytes alone do not tell the two apart.
 */
namespace NetProto.Proto
{
    public class item_info : NetBase
    {
        public uint tid;
        public int quanity;

        public item_info() { }

        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt(tid);
            w.WriteInt32(quanity);

        }

        public static item_info UnPack(ByteArray reader)
        {
            item_info data = new item_info();
            data.tid = reader.ReadUnsignedInt32();
            data.quanity = reader.ReadInt32();

            return data;
        }

    }

}
