
/*
 * Carries a fixed-size record of a team byte, a warzone id, a position and a 64-bit time; Pack
 * writes and UnPack reads these four fields in the same order, with no counts or nesting.
 */
namespace NetProto.Proto
{
    public class execute_warzone_task_success : NetBase
    {
        public byte team;
        public uint warzone_id;
        public int pos;
        public long time;

        public execute_warzone_task_success() { }


        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt8(team);
            // The id is written with WriteUnsignedInt and read with ReadUnsignedInt32; the two
            // must keep the same byte width, or pos and time are read from the wrong place.
            w.WriteUnsignedInt(warzone_id);
            w.WriteInt32(pos);
            w.WriteInt64(time);
        }

        public static execute_warzone_task_success UnPack(ByteArray reader)
        {
            execute_warzone_task_success execute_warzone_task_success =  new execute_warzone_task_success();
            execute_warzone_task_success.team = reader.ReadUnsignedInt8();
            execute_warzone_task_success.warzone_id = reader.ReadUnsignedInt32();
            execute_warzone_task_success.pos = reader.ReadInt32();
            execute_warzone_task_success.time = reader.ReadInt64();
            return execute_warzone_task_success;
        }
    }
}
