/*
 * Pairs a byte teamNo with the resulting item_change_info. teamNo goes first on the wire, and
 * itemchange must be non-null before Pack because Pack calls into it directly.
 */
namespace NetProto.Proto
{
    public class team_repair_supply : NetBase
    {
        public byte teamNo;
        public item_change_info itemchange;

        public team_repair_supply() { }

        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt8(teamNo);
            itemchange.Pack(w);

        }

        public static team_repair_supply UnPack(ByteArray reader)
        {
            team_repair_supply data = new team_repair_supply();
            data.teamNo = reader.ReadUnsignedInt8();
            data.itemchange = item_change_info.UnPack(reader);

            return data;
        }

    }

}
