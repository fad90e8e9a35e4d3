
/*
 * Describes one weapon instance as four fixed-width fields, which UnPack reads in the exact order
 * Pack writes them.
 */
namespace NetProto.Proto
{
    /// <summary>
    /// Fixed 17 bytes: 8-byte id, unsigned 4-byte template id, lock flag, signed 4-byte bullet
    /// count.
    /// </summary>
    public class newWeapon_info : NetBase
    {
        public ulong weaponid;
        public uint weapontid;
        public bool weaponlock;
        public int weaponbullet;

        public newWeapon_info() { }


        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(weaponid);
            // The template id is unsigned and is read back with ReadUnsignedInt32, so both calls
            // must keep the same 4-byte width.
            w.WriteUnsignedInt(weapontid);
            w.WriteBoolean(weaponlock);
            w.WriteInt32(weaponbullet);
        }

        public static newWeapon_info UnPack(ByteArray reader)
        {
            newWeapon_info newWeapon_info =  new newWeapon_info();
            newWeapon_info.weaponid = reader.ReadUnsignedInt64();
            newWeapon_info.weapontid = reader.ReadUnsignedInt32();
            // The bullet count is signed, so negative values survive a round trip unchanged.
            newWeapon_info.weaponlock = reader.ReadBoolean();
            newWeapon_info.weaponbullet = reader.ReadInt32();
            return newWeapon_info;
        }
    }
}
