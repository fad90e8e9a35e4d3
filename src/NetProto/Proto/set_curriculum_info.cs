/*
 * Carries classroom and warship state, packing classroom_info first and warship_info second.
 * UnPack must read them in that same order, and both fields need values before Pack.
 */
namespace NetProto.Proto
{
    public class set_curriculum_info : NetBase
    {
        public classroom_info classroom;
        public warship_info warship;

        public set_curriculum_info() { }

        public override void Pack(ByteArray w)
        {
            classroom.Pack(w);
            warship.Pack(w);

        }

        public static set_curriculum_info UnPack(ByteArray reader)
        {
            set_curriculum_info data = new set_curriculum_info();
            data.classroom = classroom_info.UnPack(reader);
            data.warship = warship_info.UnPack(reader);

            return data;
        }

    }

}
