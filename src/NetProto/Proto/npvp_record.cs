
/*
 * Serialises one battle record: an id, per-ship records, resource changes, a star count, two
 * destroy rates, a nickname and a time. Pack writes both arrays as 16-bit counts with their
 * elements and then the scalar fields, and UnPack mirrors that order.
 */
namespace NetProto.Proto
{
    public class npvp_record : NetBase
    {
        public long id;
        public npvp_ship_record[] ships;
        public res_change[] res;
        /// <summary>
        /// star is one byte, so it holds values 0 to 255.
        /// </summary>
        public byte star;
        /// <summary>
        /// destroy_rate and destroy_rate1 are written back to back as floats, so their order is the
        /// only thing that tells them apart on the wire.
        /// </summary>
        public float destroy_rate;
        public float destroy_rate1;
        public string nickname;
        public long time;

        public npvp_record() { }


        public override void Pack(ByteArray w)
        {
            w.WriteInt64(id);
            // ships and res must be non-null; an empty array writes a zero count.
            w.WriteUnsignedInt16((ushort)ships.Length);
            for (int i = 0; i < ships.Length; i ++)
            {
                ships[i].Pack(w);
            }
            w.WriteUnsignedInt16((ushort)res.Length);
            for (int i = 0; i < res.Length; i ++)
            {
                res[i].Pack(w);
            }
            w.WriteUnsignedInt8(star);
            w.WriteFloat(destroy_rate);
            w.WriteFloat(destroy_rate1);
            w.WriteUTF(nickname);
            w.WriteInt64(time);
        }

        public static npvp_record UnPack(ByteArray reader)
        {
            npvp_record npvp_record =  new npvp_record();
            npvp_record.id = reader.ReadInt64();
            ushort shipsNum = reader.ReadUnsignedInt16();
            npvp_record.ships = new npvp_ship_record[shipsNum];
            for (int i = 0; i < shipsNum; i++)
            {
                npvp_record.ships[i] = npvp_ship_record.UnPack(reader);
            }
            ushort resNum = reader.ReadUnsignedInt16();
            npvp_record.res = new res_change[resNum];
            for (int i = 0; i < resNum; i++)
            {
                npvp_record.res[i] = res_change.UnPack(reader);
            }
            npvp_record.star = reader.ReadUnsignedInt8();
            npvp_record.destroy_rate = reader.ReadFloat();
            npvp_record.destroy_rate1 = reader.ReadFloat();
            npvp_record.nickname = reader.ReadUTFBytes();
            npvp_record.time = reader.ReadInt64();
            return npvp_record;
        }
    }
}
