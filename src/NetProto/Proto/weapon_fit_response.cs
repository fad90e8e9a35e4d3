/*
 * Returns item changes followed by the updated warship_info in ship_info. Both fields must be set
 * before Pack, and UnPack reads the item changes first because nothing marks where they end.
 */
namespace NetProto.Proto
{
    public class weapon_fit_response : NetBase
    {
        public item_change_info itemchange;
        public warship_info ship_info;

        public weapon_fit_response() { }

        public override void Pack(ByteArray w)
        {
            itemchange.Pack(w);
            ship_info.Pack(w);

        }

        public static weapon_fit_response UnPack(ByteArray reader)
        {
            weapon_fit_response data = new weapon_fit_response();
            data.itemchange = item_change_info.UnPack(reader);
            data.ship_info = warship_info.UnPack(reader);

            return data;
        }

    }

}
