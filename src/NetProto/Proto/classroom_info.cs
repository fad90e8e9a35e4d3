/*
 * Describes a classroom as an encounter value followed by two length-prefixed arrays, room_data
 * roles and curriculum entries. Each array is written as a ushort count and then its elements, and
 * UnPack rebuilds an array of exactly that count. An empty array therefore round-trips as a single
 * zero count.
 */
namespace NetProto.Proto
{
    public class classroom_info : NetBase
    {
        public int encounter;
        public room_data[] roles;
        public curriculum[] curriculums;

        public classroom_info() { }

        public override void Pack(ByteArray w)
        {
            w.WriteInt32(encounter);
            // The cast keeps only the low 16 bits of Length, so roles must hold at most 65535
            // entries for the reader to see the true count.
            w.WriteUnsignedInt16((ushort)roles.Length);
            for (int i=0; i<roles.Length; i++) 
            {
                roles[i].Pack(w);
            }
            w.WriteUnsignedInt16((ushort)curriculums.Length);
            for (int i=0; i<curriculums.Length; i++) 
            {
                curriculums[i].Pack(w);
            }

        }

        public static classroom_info UnPack(ByteArray reader)
        {
            classroom_info data = new classroom_info();
            data.encounter = reader.ReadInt32();
            ushort roles_len = reader.ReadUnsignedInt16();
            data.roles = new room_data[roles_len];
            for (int i=0; i<roles_len; i++)
            {
                data.roles[i] = room_data.UnPack(reader);
            }
            ushort curriculums_len = reader.ReadUnsignedInt16();
            data.curriculums = new curriculum[curriculums_len];
            for (int i=0; i<curriculums_len; i++)
            {
                data.curriculums[i] = curriculum.UnPack(reader);
            }

            return data;
        }

    }

}
