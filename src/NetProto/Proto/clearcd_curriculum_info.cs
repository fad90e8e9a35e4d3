/*
 * Combines classroom, warship and item-change state in one message by chaining each nested type's
 * Pack and UnPack. Nothing separates the three parts, so their order must match on both sides, and
 * every field must be non-null before Pack.
 */
namespace NetProto.Proto
{
    public class clearcd_curriculum_info : NetBase
    {
        public classroom_info classroom;
        public warship_info warship;
        public item_change_info itemchange;

        public clearcd_curriculum_info() { }

        public override void Pack(ByteArray w)
        {
            classroom.Pack(w);
            warship.Pack(w);
            itemchange.Pack(w);

        }

        public static clearcd_curriculum_info UnPack(ByteArray reader)
        {
            clearcd_curriculum_info data = new clearcd_curriculum_info();
            data.classroom = classroom_info.UnPack(reader);
            data.warship = warship_info.UnPack(reader);
            data.itemchange = item_change_info.UnPack(reader);

            return data;
        }

    }

}
