
/*
 * One line of result data: a 16-bit template id, a float destoryRate and a signed 32-bit count,
 * written and read in that fixed order; npvp_result carries an array of these.
 */
namespace NetProto.Proto
{
    public class npvp_result_buildline : NetBase
    {
        /// <summary>
        /// tid is 16-bit, so only values 0 to 65535 fit.
        /// </summary>
        public ushort tid;
        public float destoryRate;
        public int num;

        public npvp_result_buildline() { }


        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt16(tid);
            w.WriteFloat(destoryRate);
            w.WriteInt32(num);
        }

        public static npvp_result_buildline UnPack(ByteArray reader)
        {
            npvp_result_buildline npvp_result_buildline =  new npvp_result_buildline();
            npvp_result_buildline.tid = reader.ReadUnsignedInt16();
            npvp_result_buildline.destoryRate = reader.ReadFloat();
            npvp_result_buildline.num = reader.ReadInt32();
            return npvp_result_buildline;
        }
    }
}
