/*
 * Reports item changes followed by a construction_info record. The item changes come first on the
 * wire, so UnPack must consume the whole item_change_info before construction_info.UnPack starts.
 */
namespace NetProto.Proto
{
    public class construction_succeed_info : NetBase
    {
        public item_change_info itemchange;
        public construction_info construction;

        public construction_succeed_info() { }

        public override void Pack(ByteArray w)
        {
            itemchange.Pack(w);
            construction.Pack(w);

        }

        public static construction_succeed_info UnPack(ByteArray reader)
        {
            construction_succeed_info data = new construction_succeed_info();
            data.itemchange = item_change_info.UnPack(reader);
            data.construction = construction_info.UnPack(reader);

            return data;
        }

    }

}
