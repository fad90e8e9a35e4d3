
/*
 * Serialises an id, a list of freindshipinfo ship slots and a default room byte. Pack writes the
 * id, a 16-bit ship count, each ship, and then the room byte. UnPack reads them back in that
 * order, so defaultdormRoom is only reached after every ship record has been consumed.
 */
namespace NetProto.Proto
{
    public class friend_team_dorm_info : NetBase
    {
        public ulong id;
        public freindshipinfo[] ships;
        public byte defaultdormRoom;

        public friend_team_dorm_info() { }


        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(id);
            // ships must be non-null; an empty array writes count 0, and UnPack then returns an
            // empty array.
            w.WriteUnsignedInt16((ushort)ships.Length);
            for (int i = 0; i < ships.Length; i ++)
            {
                ships[i].Pack(w);
            }
            w.WriteUnsignedInt8(defaultdormRoom);
        }

        public static friend_team_dorm_info UnPack(ByteArray reader)
        {
            friend_team_dorm_info friend_team_dorm_info =  new friend_team_dorm_info();
            friend_team_dorm_info.id = reader.ReadUnsignedInt64();
            ushort shipsNum = reader.ReadUnsignedInt16();
            friend_team_dorm_info.ships = new freindshipinfo[shipsNum];
            for (int i = 0; i < shipsNum; i++)
            {
                friend_team_dorm_info.ships[i] = freindshipinfo.UnPack(reader);
            }
            friend_team_dorm_info.defaultdormRoom = reader.ReadUnsignedInt8();
            return friend_team_dorm_info;
        }
    }
}
