
/*
 * Sends a team number and a fight point value as two bytes, and UnPack reads them back in the same
 * order.
 */
namespace NetProto.Proto
{
    /// <summary>
    /// Two single bytes, so team and point values are limited to 0 to 255.
    /// </summary>
    public class npvp_fight_enemy : NetBase
    {
        public byte teamId;
        public byte fightpoint;

        public npvp_fight_enemy() { }


        public override void Pack(ByteArray w)
        {
            // Both fields are the same width, so swapping the writes without the reads would
            // silently exchange the values.
            w.WriteUnsignedInt8(teamId);
            w.WriteUnsignedInt8(fightpoint);
        }

        public static npvp_fight_enemy UnPack(ByteArray reader)
        {
            npvp_fight_enemy npvp_fight_enemy =  new npvp_fight_enemy();
            npvp_fight_enemy.teamId = reader.ReadUnsignedInt8();
            npvp_fight_enemy.fightpoint = reader.ReadUnsignedInt8();
            return npvp_fight_enemy;
        }
    }
}
