/*
 * Combines item changes with a weapon_dev_exp change in one message. The nested item_change_info
 * varies in length, so the dev-exp record can be read only after UnPack has consumed all thirteen
 * of its sections, and both fields need values before Pack.
 */
namespace NetProto.Proto
{
    /******************************************************
    研究武器
    *******************************************************/
    public class weapon_study_change : NetBase
    {
        public item_change_info itemChange;            //道具变化
        public weapon_dev_exp devExpChange;            //研发点变化

        public weapon_study_change() { }

        public override void Pack(ByteArray w)
        {
            itemChange.Pack(w);
            devExpChange.Pack(w);

        }

        public static weapon_study_change UnPack(ByteArray reader)
        {
            weapon_study_change data = new weapon_study_change();
            data.itemChange = item_change_info.UnPack(reader);
            data.devExpChange = weapon_dev_exp.UnPack(reader);

            return data;
        }

    }

}
