
/*
 * Serialises a battle result: a win flag, a float score, a list of npvp_result_buildline records
 * and a list of raw float scores. Each list is a 16-bit count followed by its entries, and UnPack
 * reads in the order Pack writes.
 */
namespace NetProto.Proto
{
    public class npvp_result : NetBase
    {
        public bool win;
        public float score;
        public npvp_result_buildline[] npvpbuild;
        public float[] npvpscores;

        public npvp_result() { }


        public override void Pack(ByteArray w)
        {
            w.WriteBoolean(win);
            w.WriteFloat(score);
            w.WriteUnsignedInt16((ushort)npvpbuild.Length);
            for (int i = 0; i < npvpbuild.Length; i ++)
            {
                npvpbuild[i].Pack(w);
            }
            // npvpscores holds plain floats written inline, while each npvpbuild element packs
            // itself; both arrays must be non-null.
            w.WriteUnsignedInt16((ushort)npvpscores.Length);
            for (int i = 0; i < npvpscores.Length; i ++)
            {
                w.WriteFloat(npvpscores[i]);
            }
        }

        public static npvp_result UnPack(ByteArray reader)
        {
            npvp_result npvp_result =  new npvp_result();
            npvp_result.win = reader.ReadBoolean();
            npvp_result.score = reader.ReadFloat();
            ushort npvpbuildNum = reader.ReadUnsignedInt16();
            npvp_result.npvpbuild = new npvp_result_buildline[npvpbuildNum];
            for (int i = 0; i < npvpbuildNum; i++)
            {
                npvp_result.npvpbuild[i] = npvp_result_buildline.UnPack(reader);
            }
            ushort npvpscoresNum = reader.ReadUnsignedInt16();
            npvp_result.npvpscores = new float[npvpscoresNum];
            for (int i = 0; i < npvpscoresNum; i++)
            {
                npvp_result.npvpscores[i] = reader.ReadFloat();
            }
            return npvp_result;
        }
    }
}
