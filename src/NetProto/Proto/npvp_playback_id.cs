
/*
 * Carries a single signed 64-bit time value; Pack writes it with WriteInt64 and UnPack reads it
 * back with ReadInt64.
 */
namespace NetProto.Proto
{
    public class npvp_playback_id : NetBase
    {
        public long time;

        public npvp_playback_id() { }


        public override void Pack(ByteArray w)
        {
            w.WriteInt64(time);
        }

        public static npvp_playback_id UnPack(ByteArray reader)
        {
            npvp_playback_id npvp_playback_id =  new npvp_playback_id();
            npvp_playback_id.time = reader.ReadInt64();
            return npvp_playback_id;
        }
    }
}
