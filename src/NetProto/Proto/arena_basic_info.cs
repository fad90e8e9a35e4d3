
/*
 * Serialises arena basics: a list of 32-bit integers, a season id, a 64-bit season time and a list
 * of per-type arena records. Pack and UnPack walk the same field order, and each array is preceded
 * by a 16-bit count.
 */
namespace NetProto.Proto
{
    public class arena_basic_info : NetBase
    {
        public int[] executions;
        public int seasonid;
        public long seasontime;
        public arena_basic_type_info[] arenaInfo;

        public arena_basic_info() { }


        public override void Pack(ByteArray w)
        {
            // executions is written inline as raw 32-bit values, while each arenaInfo element
            // packs itself; both arrays must be non-null and at most 65535 long.
            w.WriteUnsignedInt16((ushort)executions.Length);
            for (int i = 0; i < executions.Length; i ++)
            {
                w.WriteInt32(executions[i]);
            }
            w.WriteInt32(seasonid);
            w.WriteInt64(seasontime);
            w.WriteUnsignedInt16((ushort)arenaInfo.Length);
            for (int i = 0; i < arenaInfo.Length; i ++)
            {
                arenaInfo[i].Pack(w);
            }
        }

        public static arena_basic_info UnPack(ByteArray reader)
        {
            arena_basic_info arena_basic_info =  new arena_basic_info();
            ushort executionsNum = reader.ReadUnsignedInt16();
            arena_basic_info.executions = new int[executionsNum];
            for (int i = 0; i < executionsNum; i++)
            {
                arena_basic_info.executions[i] = reader.ReadInt32();
            }
            // seasonid and seasontime sit between the two arrays, so they are read only after
            // every executions value has been consumed.
            arena_basic_info.seasonid = reader.ReadInt32();
            arena_basic_info.seasontime = reader.ReadInt64();
            ushort arenaInfoNum = reader.ReadUnsignedInt16();
            arena_basic_info.arenaInfo = new arena_basic_type_info[arenaInfoNum];
            for (int i = 0; i < arenaInfoNum; i++)
            {
                arena_basic_info.arenaInfo[i] = arena_basic_type_info.UnPack(reader);
            }
            return arena_basic_info;
        }
    }
}
