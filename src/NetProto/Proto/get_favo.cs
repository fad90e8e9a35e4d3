
/*
 * Encodes a 64-bit id followed by a one-byte room id, written and read in that fixed order with
 * nothing else in the record.
 */
namespace NetProto.Proto
{
    public class get_favo : NetBase
    {
        public ulong id;
        public byte roomid;

        public get_favo() { }


        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(id);
            w.WriteUnsignedInt8(roomid);
        }

        public static get_favo UnPack(ByteArray reader)
        {
            get_favo get_favo =  new get_favo();
            get_favo.id = reader.ReadUnsignedInt64();
            get_favo.roomid = reader.ReadUnsignedInt8();
            return get_favo;
        }
    }
}
