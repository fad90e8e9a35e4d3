
/*
 * Reports a query outcome with a rating, a ticket count and a ticket restore value, and UnPack
 * mirrors Pack field by field.
 */
namespace NetProto.Proto
{
    /// <summary>
    /// Fixed 17 bytes: flag, two signed ints, then a signed 8-byte restore value.
    /// </summary>
    public class query_enemy_status : NetBase
    {
        public bool result;
        public int baserating;
        public int nPvPTicket;
        public long nPvPTicketRestore;

        public query_enemy_status() { }


        public override void Pack(ByteArray w)
        {
            // The flag comes first, so the three numeric fields start one byte in.
            w.WriteBoolean(result);
            w.WriteInt32(baserating);
            w.WriteInt32(nPvPTicket);
            // The restore value is the only 8-byte field and sits last, after the two 4-byte ints.
            w.WriteInt64(nPvPTicketRestore);
        }

        public static query_enemy_status UnPack(ByteArray reader)
        {
            query_enemy_status query_enemy_status =  new query_enemy_status();
            query_enemy_status.result = reader.ReadBoolean();
            query_enemy_status.baserating = reader.ReadInt32();
            query_enemy_status.nPvPTicket = reader.ReadInt32();
            query_enemy_status.nPvPTicketRestore = reader.ReadInt64();
            return query_enemy_status;
        }
    }
}
