
/*
 * Serialises a list of int ids as a count followed by the values, and rebuilds it in the same
 * order, so Pack and UnPack must stay mirrored.
 */
namespace NetProto.Proto
{
    /// <summary>
    /// A 16-bit count then bare 4-byte ints: 2 + 4 × count bytes, for example 5 ids take 22 bytes.
    /// </summary>
    public class entity_array : NetBase
    {
        public int[] tid;

        public entity_array() { }


        public override void Pack(ByteArray w)
        {
            // A null tid throws here, and an array longer than 65535 would wrap this count and
            // desync the reader.
            w.WriteUnsignedInt16((ushort)tid.Length);
            for (int i = 0; i < tid.Length; i ++)
            {
                w.WriteInt32(tid[i]);
            }
        }

        public static entity_array UnPack(ByteArray reader)
        {
            entity_array entity_array =  new entity_array();
            ushort tidNum = reader.ReadUnsignedInt16();
            // A zero count yields an empty array rather than null.
            entity_array.tid = new int[tidNum];
            for (int i = 0; i < tidNum; i++)
            {
                entity_array.tid[i] = reader.ReadInt32();
            }
            return entity_array;
        }
    }
}
