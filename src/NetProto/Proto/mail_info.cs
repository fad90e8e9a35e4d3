
/*
 * Pairs a success flag with an item change record: the boolean goes first, then the nested
 * item_change_info, which must be non-null when Pack runs.
 */
namespace NetProto.Proto
{
    public class mail_info : NetBase
    {
        public bool isok;
        public item_change_info items;

        public mail_info() { }


        public override void Pack(ByteArray w)
        {
            w.WriteBoolean(isok);
            items.Pack(w);
        }

        public static mail_info UnPack(ByteArray reader)
        {
            mail_info mail_info =  new mail_info();
            mail_info.isok = reader.ReadBoolean();
            mail_info.items = item_change_info.UnPack(reader);
            return mail_info;
        }
    }
}
