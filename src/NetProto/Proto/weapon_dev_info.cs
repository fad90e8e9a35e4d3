/*
 * Carries one weapon development entry as WeaponId, DevStatus and DevFinishTime, serialized in
 * that order; item_change_info collects these in its wepon_dev section.
 */
namespace NetProto.Proto
{
    /******************************************************
    武器开发信息
    *******************************************************/
    public class weapon_dev_info : NetBase
    {
        public uint WeaponId;                //开发武器
        public byte DevStatus;                //开发状态 （1 进行中 ，2 维修中 ）
        public long DevFinishTime;            //武器开发完成时间  如果武器开发状态为2 时标识为此武器开发剩余维修时间  (此时间戳为秒)

        public weapon_dev_info() { }

        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt(WeaponId);
            w.WriteUnsignedInt8(DevStatus);
            // DevFinishTime is signed, and it is read back with ReadInt64, a signed read, so
            // negative values stay intact.
            w.WriteInt64(DevFinishTime);

        }

        public static weapon_dev_info UnPack(ByteArray reader)
        {
            weapon_dev_info data = new weapon_dev_info();
            data.WeaponId = reader.ReadUnsignedInt32();
            data.DevStatus = reader.ReadUnsignedInt8();
            data.DevFinishTime = reader.ReadInt64();

            return data;
        }

    }

}
