/*
 * Carries a ship id, a story id, two signed int values and the item changes that go with them.
 * Fields go out in declaration order with item_change_info last, so UnPack reads the four scalars
 * before passing the rest of the stream to the nested record.
 */
namespace NetProto.Proto
{
    public class encounter_info : NetBase
    {
        public ulong shipId;
        public ushort storyId;
        public int rolelovepoint;
        public int encounter;
        public item_change_info itemchange;

        public encounter_info() { }

        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(shipId);
            w.WriteUnsignedInt16(storyId);
            w.WriteInt32(rolelovepoint);
            w.WriteInt32(encounter);
            itemchange.Pack(w);

        }

        public static encounter_info UnPack(ByteArray reader)
        {
            encounter_info data = new encounter_info();
            data.shipId = reader.ReadUnsignedInt64();
            data.storyId = reader.ReadUnsignedInt16();
            data.rolelovepoint = reader.ReadInt32();
            data.encounter = reader.ReadInt32();
            data.itemchange = item_change_info.UnPack(reader);

            return data;
        }

    }

}
