
/*
 * Wraps an array of npvp_mail entries as a 16-bit count followed by each mail. Every mail nests
 * its own counted string and item lists, so a wrong count inside one mail misaligns all the mails
 * after it.
 */
namespace NetProto.Proto
{
    public class npvp_mail_list : NetBase
    {
        public npvp_mail[] mail;

        public npvp_mail_list() { }


        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt16((ushort)mail.Length);
            for (int i = 0; i < mail.Length; i ++)
            {
                mail[i].Pack(w);
            }
        }

        public static npvp_mail_list UnPack(ByteArray reader)
        {
            npvp_mail_list npvp_mail_list =  new npvp_mail_list();
            ushort mailNum = reader.ReadUnsignedInt16();
            npvp_mail_list.mail = new npvp_mail[mailNum];
            for (int i = 0; i < mailNum; i++)
            {
                npvp_mail_list.mail[i] = npvp_mail.UnPack(reader);
            }
            return npvp_mail_list;
        }
    }
}
