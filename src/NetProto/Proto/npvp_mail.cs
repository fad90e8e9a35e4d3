
/*
 * Serialises one mail entry: a template id, a list of strings, a result flag, a list of item_info
 * records, a status flag, a 64-bit time id and a time string. The string list and the item list
 * are each prefixed by a 16-bit count, and UnPack reads the fields in Pack's order.
 */
namespace NetProto.Proto
{
    public class npvp_mail : NetBase
    {
        public int tid;
        public string[] str;
        public bool result;
        public item_info[] items;
        public bool status;
        public long time_id;
        public string time;

        public npvp_mail() { }


        public override void Pack(ByteArray w)
        {
            w.WriteInt32(tid);
            // Each string is written separately after the count, so the count is of strings, not
            // bytes. For example, a str of two entries writes 2 followed by two encoded strings.
            w.WriteUnsignedInt16((ushort)str.Length);
            for (int i = 0; i < str.Length; i ++)
            {
                w.WriteUTF(str[i]);
            }
            w.WriteBoolean(result);
            w.WriteUnsignedInt16((ushort)items.Length);
            for (int i = 0; i < items.Length; i ++)
            {
                items[i].Pack(w);
            }
            // time_id and the time string are separate fields, both read last, after all item
            // records.
            w.WriteBoolean(status);
            w.WriteInt64(time_id);
            w.WriteUTF(time);
        }

        public static npvp_mail UnPack(ByteArray reader)
        {
            npvp_mail npvp_mail =  new npvp_mail();
            npvp_mail.tid = reader.ReadInt32();
            ushort strNum = reader.ReadUnsignedInt16();
            npvp_mail.str = new string[strNum];
            for (int i = 0; i < strNum; i++)
            {
                npvp_mail.str[i] = reader.ReadUTFBytes();
            }
            npvp_mail.result = reader.ReadBoolean();
            ushort itemsNum = reader.ReadUnsignedInt16();
            npvp_mail.items = new item_info[itemsNum];
            for (int i = 0; i < itemsNum; i++)
            {
                npvp_mail.items[i] = item_info.UnPack(reader);
            }
            npvp_mail.status = reader.ReadBoolean();
            npvp_mail.time_id = reader.ReadInt64();
            npvp_mail.time = reader.ReadUTFBytes();
            return npvp_mail;
        }
    }
}
