
/*
 * Holds one construction's 64-bit id and its hit points as a signed 32-bit value, written and read
 * in that order; fight_enemy_report serialises an array of these.
 */
namespace NetProto.Proto
{
    public class fight_construction : NetBase
    {
        public ulong constructionId;
        public int constructionHp;

        public fight_construction() { }


        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(constructionId);
            w.WriteInt32(constructionHp);
        }

        public static fight_construction UnPack(ByteArray reader)
        {
            fight_construction fight_construction =  new fight_construction();
            fight_construction.constructionId = reader.ReadUnsignedInt64();
            fight_construction.constructionHp = reader.ReadInt32();
            return fight_construction;
        }
    }
}
