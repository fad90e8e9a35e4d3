/*
 * Sends one unsigned 32-bit WeaponId, so Pack and UnPack only need to agree that it is written
 * with WriteUnsignedInt and read with ReadUnsignedInt32.
 */
namespace NetProto.Proto
{
    /******************************************************
    开发武器
    *******************************************************/
    public class dev_weapon : NetBase
    {
        public uint WeaponId;            //当此字段不为 0 时 为开发此武器，为 0 时为将武器设计图解压为研究点

        public dev_weapon() { }

        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt(WeaponId);

        }

        public static dev_weapon UnPack(ByteArray reader)
        {
            dev_weapon data = new dev_weapon();
            data.WeaponId = reader.ReadUnsignedInt32();

            return data;
        }

    }

}
