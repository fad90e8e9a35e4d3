/*
 * Carries a ulong id and a string pos, the same leading fields as weapon_fit but without weaponId;
 * pos goes out through WriteUTF and comes back through ReadUTFBytes.
 */
namespace NetProto.Proto
{
    public class weapon_remove : NetBase
    {
        public ulong id;
        public string pos;

        public weapon_remove() { }

        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(id);
            w.WriteUTF(pos);

        }

        public static weapon_remove UnPack(ByteArray reader)
        {
            weapon_remove data = new weapon_remove();
            data.id = reader.ReadUnsignedInt64();
            data.pos = reader.ReadUTFBytes();

            return data;
        }

    }

}
