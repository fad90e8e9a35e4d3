
/*
 * Carries a single signed 64-bit id, which Pack and UnPack write and read with the same 8-byte
 * width.
 */
namespace NetProto.Proto
{
    /// <summary>
    /// One signed 8-byte id.
    /// </summary>
    public class id64 : NetBase
    {
        public long id;

        public id64() { }


        public override void Pack(ByteArray w)
        {
            w.WriteInt64(id);
        }

        public static id64 UnPack(ByteArray reader)
        {
            id64 id64 =  new id64();
            id64.id = reader.ReadInt64();
            return id64;
        }
    }
}
