/*
 * Pairs a giftId with a warshipId; Pack writes giftId before warshipId, and UnPack must read them
 * in that order to land each value in the right field.
 */
namespace NetProto.Proto
{
    public class gift_req_info : NetBase
    {
        public uint giftId;
        public ulong warshipId;

        public gift_req_info() { }

        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt(giftId);
            w.WriteUnsignedInt64(warshipId);

        }

        public static gift_req_info UnPack(ByteArray reader)
        {
            gift_req_info data = new gift_req_info();
            data.giftId = reader.ReadUnsignedInt32();
            data.warshipId = reader.ReadUnsignedInt64();

            return data;
        }

    }

}
