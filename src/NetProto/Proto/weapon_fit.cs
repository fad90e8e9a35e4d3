/*
 * Carries a ulong id, a string pos and a uint weaponId in that order. pos is written with WriteUTF
 * and read with ReadUTFBytes, so the reader can find weaponId only if those two calls agree on how
 * the string's length is encoded.
 */
namespace NetProto.Proto
{
    public class weapon_fit : NetBase
    {
        public ulong id;
        public string pos;
        public uint weaponId;

        public weapon_fit() { }

        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(id);
            w.WriteUTF(pos);
            w.WriteUnsignedInt(weaponId);

        }

        public static weapon_fit UnPack(ByteArray reader)
        {
            weapon_fit data = new weapon_fit();
            data.id = reader.ReadUnsignedInt64();
            data.pos = reader.ReadUTFBytes();
            data.weaponId = reader.ReadUnsignedInt32();

            return data;
        }

    }

}
