
/*
 * Serialises a team number byte followed by a counted list of freindshipinfo ship slots. The count
 * is read into a local before the array is allocated, so the array size matches the number of
 * records UnPack consumes.
 */
namespace NetProto.Proto
{
    public class shipinfo : NetBase
    {
        public byte teamNo;
        public freindshipinfo[] warship;

        public shipinfo() { }


        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt8(teamNo);
            // warship must be non-null. With three ships, Pack writes teamNo, count 3, then three
            // freindshipinfo records.
            w.WriteUnsignedInt16((ushort)warship.Length);
            for (int i = 0; i < warship.Length; i ++)
            {
                warship[i].Pack(w);
            }
        }

        public static shipinfo UnPack(ByteArray reader)
        {
            shipinfo shipinfo =  new shipinfo();
            shipinfo.teamNo = reader.ReadUnsignedInt8();
            ushort shipNum = reader.ReadUnsignedInt16();
            shipinfo.warship = new freindshipinfo[shipNum];
            for (int i = 0; i < shipNum; i++)
            {
                shipinfo.warship[i] = freindshipinfo.UnPack(reader);
            }
            return shipinfo;
        }
    }
}
