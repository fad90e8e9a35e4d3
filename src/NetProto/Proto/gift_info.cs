/*
 * Pairs an unsigned 32-bit tid with a signed quanity, tid first; item_info, res_change and
 * dormgift_info use the same write calls in the same order.
 */
namespace NetProto.Proto
{
    public class gift_info : NetBase
    {
        public uint tid;
        public int quanity;

        public gift_info() { }

        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt(tid);
            w.WriteInt32(quanity);

        }

        public static gift_info UnPack(ByteArray reader)
        {
            gift_info data = new gift_info();
            data.tid = reader.ReadUnsignedInt32();
            data.quanity = reader.ReadInt32();

            return data;
        }

    }

}
