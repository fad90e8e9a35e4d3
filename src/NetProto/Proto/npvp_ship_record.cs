
/*
 * Records one ship's template id and level, as used in npvp_record's ship list, and Pack and
 * UnPack keep the two ints in the same order.
 */
namespace NetProto.Proto
{
    /// <summary>
    /// Fixed 8 bytes: two signed 4-byte ints for template id and level.
    /// </summary>
    public class npvp_ship_record : NetBase
    {
        public int tid;
        public int level;

        public npvp_ship_record() { }


        public override void Pack(ByteArray w)
        {
            // Both fields are signed ints of equal width, so only their order tells them apart.
            w.WriteInt32(tid);
            w.WriteInt32(level);
        }

        public static npvp_ship_record UnPack(ByteArray reader)
        {
            npvp_ship_record npvp_ship_record =  new npvp_ship_record();
            npvp_ship_record.tid = reader.ReadInt32();
            npvp_ship_record.level = reader.ReadInt32();
            return npvp_ship_record;
        }
    }
}
