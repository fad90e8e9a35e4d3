
/*
 * Pairs a team number with a formation number as two bytes, and UnPack reads them back in the
 * order Pack writes them.
 */
namespace NetProto.Proto
{
    /// <summary>
    /// Two single bytes; team and formation numbers are limited to 0 to 255.
    /// </summary>
    public class team_formation : NetBase
    {
        public byte teamNo;
        public byte formationNo;

        public team_formation() { }


        public override void Pack(ByteArray w)
        {
            // Both fields are the same width, so only their order tells them apart on read.
            w.WriteUnsignedInt8(teamNo);
            w.WriteUnsignedInt8(formationNo);
        }

        public static team_formation UnPack(ByteArray reader)
        {
            team_formation team_formation =  new team_formation();
            team_formation.teamNo = reader.ReadUnsignedInt8();
            team_formation.formationNo = reader.ReadUnsignedInt8();
            return team_formation;
        }
    }
}
