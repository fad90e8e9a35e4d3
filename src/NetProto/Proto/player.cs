
/*
 * Carries three experience and level ints for a player, and UnPack reads them in the order Pack
 * writes them.
 */
namespace NetProto.Proto
{
    /// <summary>
    /// Fixed 12 bytes: three signed 4-byte ints in this order.
    /// </summary>
    public class player : NetBase
    {
        public int roleExp;
        public int playerLv;
        public int playExp;

        public player() { }


        public override void Pack(ByteArray w)
        {
            // All three fields share one type and width, so reordering a write without the
            // matching read would swap values without any error.
            w.WriteInt32(roleExp);
            w.WriteInt32(playerLv);
            w.WriteInt32(playExp);
        }

        public static player UnPack(ByteArray reader)
        {
            player player =  new player();
            player.roleExp = reader.ReadInt32();
            player.playerLv = reader.ReadInt32();
            player.playExp = reader.ReadInt32();
            return player;
        }
    }
}
