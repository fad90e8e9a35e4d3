/*
 * Carries an id and two int values, armor and torpedo, as a fixed sequence: Pack writes id, armor,
 * torpedo and UnPack reads them back in that same order.
 */
namespace NetProto.Proto
{
    public class armor_fit : NetBase
    {
        public ulong id;
        public int armor;
        public int torpedo;

        public armor_fit() { }

        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(id);
            w.WriteInt32(armor);
            w.WriteInt32(torpedo);

        }

        public static armor_fit UnPack(ByteArray reader)
        {
            armor_fit data = new armor_fit();
            data.id = reader.ReadUnsignedInt64();
            data.armor = reader.ReadInt32();
            data.torpedo = reader.ReadInt32();

            return data;
        }

    }

}
