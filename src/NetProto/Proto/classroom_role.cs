/*
 * Wraps only the room_data roles array, using the same count-then-elements layout as
 * classroom_info. For example, two roles are written as the count 2 followed by two room_data
 * records, and UnPack allocates a two-element array before filling it.
 */
namespace NetProto.Proto
{
    public class classroom_role : NetBase
    {
        public room_data[] roles;

        public classroom_role() { }

        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt16((ushort)roles.Length);
            for (int i=0; i<roles.Length; i++) 
            {
                roles[i].Pack(w);
            }

        }

        public static classroom_role UnPack(ByteArray reader)
        {
            classroom_role data = new classroom_role();
            ushort roles_len = reader.ReadUnsignedInt16();
            data.roles = new room_data[roles_len];
            for (int i=0; i<roles_len; i++)
            {
                data.roles[i] = room_data.UnPack(reader);
            }

            return data;
        }

    }

}
