
/*
 * Serialises one leaderboard entry: a user id, a name, a head icon and skin, an update time, a
 * record count, a ranking and a rank count, in that fixed order with no nested arrays.
 * all_rank_info uses it both for list entries and for the caller's own entries.
 */
namespace NetProto.Proto
{
    public class rank_info : NetBase
    {
        public ulong uid;
        public string userName;
        public uint headIcon;
        public int headskin;
        public long updateTime;
        public uint recordNum;
        public uint ranking;
        public uint rankNum;

        public rank_info() { }


        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(uid);
            w.WriteUTF(userName);
            // The unsigned fields are written with WriteUnsignedInt and read with
            // ReadUnsignedInt32; these must keep matching widths, or every later field is read
            // from the wrong place.
            w.WriteUnsignedInt(headIcon);
            w.WriteInt32(headskin);
            w.WriteInt64(updateTime);
            w.WriteUnsignedInt(recordNum);
            w.WriteUnsignedInt(ranking);
            w.WriteUnsignedInt(rankNum);
        }

        public static rank_info UnPack(ByteArray reader)
        {
            rank_info rank_info =  new rank_info();
            rank_info.uid = reader.ReadUnsignedInt64();
            rank_info.userName = reader.ReadUTFBytes();
            rank_info.headIcon = reader.ReadUnsignedInt32();
            rank_info.headskin = reader.ReadInt32();
            rank_info.updateTime = reader.ReadInt64();
            rank_info.recordNum = reader.ReadUnsignedInt32();
            rank_info.ranking = reader.ReadUnsignedInt32();
            rank_info.rankNum = reader.ReadUnsignedInt32();
            return rank_info;
        }
    }
}
