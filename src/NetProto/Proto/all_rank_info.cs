
/*
 * Serialises a leaderboard snapshot made of four ranking lists, plus the caller's own entry in
 * each of those four rankings. Pack writes each list as a 16-bit count followed by that many
 * rank_info records, in the order archives, sinking, blow-falling, drill. It then writes the four
 * single MySelf entries in the same order. UnPack reads the fields back in exactly that sequence,
 * so moving a field in one method but not the other shifts every later read.
 */
namespace NetProto.Proto
{
    public class all_rank_info : NetBase
    {
        public rank_info[] ArchivesRank;
        public rank_info[] SinkingRank;
        public rank_info[] BlowFallingRank;
        public rank_info[] DrillRank;
        /// <summary>
        /// The four MySelf entries are single records with no count before them, so each must be
        /// non-null when Pack runs.
        /// </summary>
        public rank_info MySelfArchivesRank;
        public rank_info MySelfSinkingRank;
        public rank_info MySelfBlowFallingRank;
        public rank_info MySelfDrillRank;

        public all_rank_info() { }


        public override void Pack(ByteArray w)
        {
            // The cast keeps only the low 16 bits of the length, so each list must hold at most
            // 65535 entries for the count to match the records that follow; a null array throws
            // here. Example: three entries write count 3, then three rank_info records.
            w.WriteUnsignedInt16((ushort)ArchivesRank.Length);
            for (int i = 0; i < ArchivesRank.Length; i ++)
            {
                ArchivesRank[i].Pack(w);
            }
            w.WriteUnsignedInt16((ushort)SinkingRank.Length);
            for (int i = 0; i < SinkingRank.Length; i ++)
            {
                SinkingRank[i].Pack(w);
            }
            w.WriteUnsignedInt16((ushort)BlowFallingRank.Length);
            for (int i = 0; i < BlowFallingRank.Length; i ++)
            {
                BlowFallingRank[i].Pack(w);
            }
            w.WriteUnsignedInt16((ushort)DrillRank.Length);
            for (int i = 0; i < DrillRank.Length; i ++)
            {
                DrillRank[i].Pack(w);
            }
            MySelfArchivesRank.Pack(w);
            MySelfSinkingRank.Pack(w);
            MySelfBlowFallingRank.Pack(w);
            MySelfDrillRank.Pack(w);
        }

        public static all_rank_info UnPack(ByteArray reader)
        {
            all_rank_info all_rank_info =  new all_rank_info();
            // Each count is read just before its records; a count of 0 gives an empty array, not
            // null.
            ushort ArchivesRankNum = reader.ReadUnsignedInt16();
            all_rank_info.ArchivesRank = new rank_info[ArchivesRankNum];
            for (int i = 0; i < ArchivesRankNum; i++)
            {
                all_rank_info.ArchivesRank[i] = rank_info.UnPack(reader);
            }
            ushort SinkingRankNum = reader.ReadUnsignedInt16();
            all_rank_info.SinkingRank = new rank_info[SinkingRankNum];
            for (int i = 0; i < SinkingRankNum; i++)
            {
                all_rank_info.SinkingRank[i] = rank_info.UnPack(reader);
            }
            ushort BlowFallingRankNum = reader.ReadUnsignedInt16();
            all_rank_info.BlowFallingRank = new rank_info[BlowFallingRankNum];
            for (int i = 0; i < BlowFallingRankNum; i++)
            {
                all_rank_info.BlowFallingRank[i] = rank_info.UnPack(reader);
            }
            ushort DrillRankNum = reader.ReadUnsignedInt16();
            all_rank_info.DrillRank = new rank_info[DrillRankNum];
            for (int i = 0; i < DrillRankNum; i++)
            {
                all_rank_info.DrillRank[i] = rank_info.UnPack(reader);
            }
            all_rank_info.MySelfArchivesRank = rank_info.UnPack(reader);
            all_rank_info.MySelfSinkingRank = rank_info.UnPack(reader);
            all_rank_info.MySelfBlowFallingRank = rank_info.UnPack(reader);
            all_rank_info.MySelfDrillRank = rank_info.UnPack(reader);
            return all_rank_info;
        }
    }
}
