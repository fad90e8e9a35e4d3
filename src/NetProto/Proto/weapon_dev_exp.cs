/*
 * Carries a byte devType and an unsigned devExp, with devType written first. devType ranges from 0
 * to 255 and devExp cannot be negative, and weapon_study_change embeds this after its item
 * changes.
 */
namespace NetProto.Proto
{
    public class weapon_dev_exp : NetBase
    {
        public byte devType;            //研发点类型
        public uint devExp;            //研发点数

        public weapon_dev_exp() { }

        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt8(devType);
            w.WriteUnsignedInt(devExp);

        }

        public static weapon_dev_exp UnPack(ByteArray reader)
        {
            weapon_dev_exp data = new weapon_dev_exp();
            data.devType = reader.ReadUnsignedInt8();
            data.devExp = reader.ReadUnsignedInt32();

            return data;
        }

    }

}
