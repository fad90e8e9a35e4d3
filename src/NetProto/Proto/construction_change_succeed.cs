
/*
 * Pairs an item change with construction data in one message, written back to back with no count
 * or tag between them, so UnPack must read item_change_info first and then construction_info.
 */
namespace NetProto.Proto
{
    public class construction_change_succeed : NetBase
    {
        public item_change_info itemchange;
        public construction_info constructions;

        public construction_change_succeed() { }


        public override void Pack(ByteArray w)
        {
            // Both members must be non-null here, as Pack calls straight into them.
            itemchange.Pack(w);
            constructions.Pack(w);
        }

        public static construction_change_succeed UnPack(ByteArray reader)
        {
            construction_change_succeed construction_change_succeed =  new construction_change_succeed();
            construction_change_succeed.itemchange = item_change_info.UnPack(reader);
            construction_change_succeed.constructions = construction_info.UnPack(reader);
            return construction_change_succeed;
        }
    }
}
