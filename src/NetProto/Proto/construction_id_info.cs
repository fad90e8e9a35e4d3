/*
 * Wraps a single unsigned 64-bit id: Pack writes it and UnPack reads it back unchanged.
 */
namespace NetProto.Proto
{
    public class construction_id_info : NetBase
    {
        public ulong id;

        public construction_id_info() { }

        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(id);

        }

        public static construction_id_info UnPack(ByteArray reader)
        {
            construction_id_info data = new construction_id_info();
            data.id = reader.ReadUnsignedInt64();

            return data;
        }

    }

}
