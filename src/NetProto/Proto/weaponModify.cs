
/*
 * Pairs an item change with a weapon record. Pack writes item_change_info and then newWeapon_info,
 * and UnPack reads them in that order with nothing between, so both members must be non-null when
 * packed.
 */
namespace NetProto.Proto
{
    public class weaponModify : NetBase
    {
        public item_change_info itemchange;
        public newWeapon_info weapon;

        public weaponModify() { }


        public override void Pack(ByteArray w)
        {
            itemchange.Pack(w);
            weapon.Pack(w);
        }

        public static weaponModify UnPack(ByteArray reader)
        {
            weaponModify weaponModify =  new weaponModify();
            weaponModify.itemchange = item_change_info.UnPack(reader);
            weaponModify.weapon = newWeapon_info.UnPack(reader);
            return weaponModify;
        }
    }
}
