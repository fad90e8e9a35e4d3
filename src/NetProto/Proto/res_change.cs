/*
 * Describes a resource change as tid and signed quanity, so a negative quanity passes through
 * unchanged. item_change_info packs an array of these first, and Active_team_return embeds one
 * directly.
 */
namespace NetProto.Proto
{
    public class res_change : NetBase
    {
        public uint tid;
        public int quanity;

        public res_change() { }

        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt(tid);
            w.WriteInt32(quanity);

        }

        public static res_change UnPack(ByteArray reader)
        {
            res_change data = new res_change();
            data.tid = reader.ReadUnsignedInt32();
            data.quanity = reader.ReadInt32();

            return data;
        }

    }

}
