/*
 * Identifies a curriculum slot inside a room by two byte positions, room first and curriculum
 * second. Each ranges from 0 to 255, and swapping the write order would swap their meaning on the
 * reading side.
 */
namespace NetProto.Proto
{
    public class room_curriculum_ids : NetBase
    {
        public byte roompos;
        public byte curriculumpos;

        public room_curriculum_ids() { }

        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt8(roompos);
            w.WriteUnsignedInt8(curriculumpos);

        }

        public static room_curriculum_ids UnPack(ByteArray reader)
        {
            room_curriculum_ids data = new room_curriculum_ids();
            data.roompos = reader.ReadUnsignedInt8();
            data.curriculumpos = reader.ReadUnsignedInt8();

            return data;
        }

    }

}
