
/*
 * Wraps a counted array of npvp_record entries. Each record holds its own counted arrays and a
 * string, so every record must be consumed fully before the next one starts, which
 * npvp_record.UnPack does by reading its fields in Pack's order.
 */
namespace NetProto.Proto
{
    public class npvp_record_list : NetBase
    {
        public npvp_record[] item;

        public npvp_record_list() { }


        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt16((ushort)item.Length);
            for (int i = 0; i < item.Length; i ++)
            {
                item[i].Pack(w);
            }
        }

        public static npvp_record_list UnPack(ByteArray reader)
        {
            npvp_record_list npvp_record_list =  new npvp_record_list();
            ushort itemNum = reader.ReadUnsignedInt16();
            npvp_record_list.item = new npvp_record[itemNum];
            for (int i = 0; i < itemNum; i++)
            {
                npvp_record_list.item[i] = npvp_record.UnPack(reader);
            }
            return npvp_record_list;
        }
    }
}
