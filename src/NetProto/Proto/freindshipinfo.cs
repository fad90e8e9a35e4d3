
/*
 * Describes one ship slot as a 64-bit ship id, a template id, a level and a one-byte position,
 * serialised in that fixed order; friend_team_dorm_info and shipinfo both carry arrays of these.
 */
namespace NetProto.Proto
{
    public class freindshipinfo : NetBase
    {
        public ulong shipId;
        public int shipTid;
        public int shipLv;
        /// <summary>
        /// posId is a single byte, so only values 0 to 255 fit.
        /// </summary>
        public byte posId;

        public freindshipinfo() { }


        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(shipId);
            w.WriteInt32(shipTid);
            w.WriteInt32(shipLv);
            w.WriteUnsignedInt8(posId);
        }

        public static freindshipinfo UnPack(ByteArray reader)
        {
            freindshipinfo freindshipinfo =  new freindshipinfo();
            freindshipinfo.shipId = reader.ReadUnsignedInt64();
            freindshipinfo.shipTid = reader.ReadInt32();
            freindshipinfo.shipLv = reader.ReadInt32();
            freindshipinfo.posId = reader.ReadUnsignedInt8();
            return freindshipinfo;
        }
    }
}
