/*
 * Pairs a ulong warshipId with a byte position, written in that order, so positions range from 0
 * to 255; team_info packs a length-prefixed array of these.
 */
namespace NetProto.Proto
{
    public class warship_config : NetBase
    {
        public ulong warshipId;
        public byte position;

        public warship_config() { }

        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(warshipId);
            w.WriteUnsignedInt8(position);

        }

        public static warship_config UnPack(ByteArray reader)
        {
            warship_config data = new warship_config();
            data.warshipId = reader.ReadUnsignedInt64();
            data.position = reader.ReadUnsignedInt8();

            return data;
        }

    }

}
