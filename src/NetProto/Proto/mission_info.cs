/*
 * Carries a mission id, a length-prefixed array of ushort point records and a reward flag. Unlike
 * the object arrays elsewhere, pointRecord elements are raw ushort values written inline, so three
 * points are the count 3 followed by three ushort values.
 */
namespace NetProto.Proto
{
    public class mission_info : NetBase
    {
        public uint id;
        public ushort[] pointRecord;
        public bool levelRewardStatus;

        public mission_info() { }

        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt(id);
            w.WriteUnsignedInt16((ushort)pointRecord.Length);
            for (int i=0; i<pointRecord.Length; i++) 
            {
                w.WriteUnsignedInt16(pointRecord[i]);
            }
            // The flag follows the array, so the reader reaches it only after consuming exactly
            // pointRecord_len values.
            w.WriteBoolean(levelRewardStatus);

        }

        public static mission_info UnPack(ByteArray reader)
        {
            mission_info data = new mission_info();
            data.id = reader.ReadUnsignedInt32();
            ushort pointRecord_len = reader.ReadUnsignedInt16();
            data.pointRecord = new ushort[pointRecord_len];
            for (int i=0; i<pointRecord_len; i++)
            {
                data.pointRecord[i] = reader.ReadUnsignedInt16();
            }
            data.levelRewardStatus = reader.ReadBoolean();

            return data;
        }

    }

}
