/*
 * Returns item changes followed by the updated warship_info; with no separator between them,
 * UnPack must consume the whole item_change_info before warship_info.UnPack reads its first field.
 */
namespace NetProto.Proto
{
    public class warship_change_succeed : NetBase
    {
        public item_change_info itemchange;
        public warship_info warship;

        public warship_change_succeed() { }

        public override void Pack(ByteArray w)
        {
            itemchange.Pack(w);
            warship.Pack(w);

        }

        public static warship_change_succeed UnPack(ByteArray reader)
        {
            warship_change_succeed data = new warship_change_succeed();
            data.itemchange = item_change_info.UnPack(reader);
            data.warship = warship_info.UnPack(reader);

            return data;
        }

    }

}
