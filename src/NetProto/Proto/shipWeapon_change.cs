/*
 * Describes one ship weapon entry: weaponid, weapontid, a byte posid and a signed bullet count.
 * warship_change packs an array of these, so each record's four fields go out back to back in this
 * order with no separator.
 */
namespace NetProto.Proto
{
    public class shipWeapon_change : NetBase
    {
        public ulong weaponid;
        public uint weapontid;
        public byte posid;
        public int bullet;

        public shipWeapon_change() { }

        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(weaponid);
            w.WriteUnsignedInt(weapontid);
            w.WriteUnsignedInt8(posid);
            w.WriteInt32(bullet);

        }

        public static shipWeapon_change UnPack(ByteArray reader)
        {
            shipWeapon_change data = new shipWeapon_change();
            data.weaponid = reader.ReadUnsignedInt64();
            data.weapontid = reader.ReadUnsignedInt32();
            data.posid = reader.ReadUnsignedInt8();
            data.bullet = reader.ReadInt32();

            return data;
        }

    }

}
