
/*
 * Wraps one signed int count, which Pack writes and UnPack reads back with the same 4-byte width.
 */
namespace NetProto.Proto
{
    /// <summary>
    /// A single signed 4-byte count.
    /// </summary>
    public class npvp_times : NetBase
    {
        public int times;

        public npvp_times() { }


        public override void Pack(ByteArray w)
        {
            w.WriteInt32(times);
        }

        public static npvp_times UnPack(ByteArray reader)
        {
            npvp_times npvp_times =  new npvp_times();
            // Negative values round-trip unchanged because the field is signed.
            npvp_times.times = reader.ReadInt32();
            return npvp_times;
        }
    }
}
