
/*
 * Holds a ship id and a one-byte index, and UnPack reads the two fields in the order Pack writes
 * them.
 */
namespace NetProto.Proto
{
    /// <summary>
    /// Fixed 9 bytes: 8-byte ship id and a one-byte index.
    /// </summary>
    public class weaponship : NetBase
    {
        public ulong shipid;
        public byte index;

        public weaponship() { }


        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(shipid);
            // Widening the index would change the record size on both sides, and any reader that
            // depends on the fixed size.
            w.WriteUnsignedInt8(index);
        }

        public static weaponship UnPack(ByteArray reader)
        {
            weaponship weaponship =  new weaponship();
            weaponship.shipid = reader.ReadUnsignedInt64();
            weaponship.index = reader.ReadUnsignedInt8();
            return weaponship;
        }
    }
}
