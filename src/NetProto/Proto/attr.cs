/*
 * Pairs an unsigned 16-bit attribute id with a float value; Pack and UnPack must both keep attrId
 * before value, or the reader would misparse the stream.
 */
namespace NetProto.Proto
{
    public class attr : NetBase
    {
        public ushort attrId;
        public float value;

        public attr() { }

        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt16(attrId);
            w.WriteFloat(value);

        }

        public static attr UnPack(ByteArray reader)
        {
            attr data = new attr();
            data.attrId = reader.ReadUnsignedInt16();
            data.value = reader.ReadFloat();

            return data;
        }

    }

}
