
/*
 * Wraps a list of msg entries as a 16-bit count followed by each msg's packed form. UnPack
 * allocates an array of exactly that count, so a count of 0 gives an empty array, not null.
 */
namespace NetProto.Proto
{
    public class offline_msg : NetBase
    {
        public msg[] msgs;

        public offline_msg() { }


        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt16((ushort)msgs.Length);
            for (int i = 0; i < msgs.Length; i ++)
            {
                msgs[i].Pack(w);
            }
        }

        public static offline_msg UnPack(ByteArray reader)
        {
            offline_msg offline_msg =  new offline_msg();
            ushort msgsNum = reader.ReadUnsignedInt16();
            offline_msg.msgs = new msg[msgsNum];
            for (int i = 0; i < msgsNum; i++)
            {
                offline_msg.msgs[i] = msg.UnPack(reader);
            }
            return offline_msg;
        }
    }
}
