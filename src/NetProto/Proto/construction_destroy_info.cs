/*
 * Carries a construction id plus the resulting item changes; Pack writes id and then calls into
 * itemchange, which must not be null, and UnPack reads them back in that order.
 */
namespace NetProto.Proto
{
    public class construction_destroy_info : NetBase
    {
        public ulong id;
        public item_change_info itemchange;

        public construction_destroy_info() { }

        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(id);
            itemchange.Pack(w);

        }

        public static construction_destroy_info UnPack(ByteArray reader)
        {
            construction_destroy_info data = new construction_destroy_info();
            data.id = reader.ReadUnsignedInt64();
            data.itemchange = item_change_info.UnPack(reader);

            return data;
        }

    }

}
