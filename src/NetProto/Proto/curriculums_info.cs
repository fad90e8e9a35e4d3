/*
 * Returns item changes together with a full list of curriculum entries. The nested
 * item_change_info is written before the ushort count of curriculums, so UnPack first consumes
 * that whole record and only then reads the count.
 */
namespace NetProto.Proto
{
    public class curriculums_info : NetBase
    {
        public item_change_info itemchange;
        public curriculum[] curriculums;

        public curriculums_info() { }

        public override void Pack(ByteArray w)
        {
            itemchange.Pack(w);
            // An empty curriculums array still writes a zero count; a null one would throw here,
            // so callers must assign at least an empty array.
            w.WriteUnsignedInt16((ushort)curriculums.Length);
            for (int i=0; i<curriculums.Length; i++) 
            {
                curriculums[i].Pack(w);
            }

        }

        public static curriculums_info UnPack(ByteArray reader)
        {
            curriculums_info data = new curriculums_info();
            data.itemchange = item_change_info.UnPack(reader);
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
