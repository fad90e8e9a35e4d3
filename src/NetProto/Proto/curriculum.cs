/*
 * Describes one curriculum slot as a byte position, a ushort id and a learned flag. Pack and
 * UnPack use the same three-step order, and classroom_info and curriculums_info embed it with that
 * layout.
 */
namespace NetProto.Proto
{
    public class curriculum : NetBase
    {
        public byte pos;
        public ushort id;
        public bool isLearned;

        public curriculum() { }

        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt8(pos);
            w.WriteUnsignedInt16(id);
            w.WriteBoolean(isLearned);

        }

        public static curriculum UnPack(ByteArray reader)
        {
            curriculum data = new curriculum();
            data.pos = reader.ReadUnsignedInt8();
            data.id = reader.ReadUnsignedInt16();
            data.isLearned = reader.ReadBoolean();

            return data;
        }

    }

}
