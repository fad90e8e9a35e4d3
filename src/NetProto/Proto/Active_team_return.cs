/*
 * Bundles a team_info and a res_change into one message; Pack writes them back to back and UnPack
 * reads them in that same order, handing each part to its own type.
 */
namespace NetProto.Proto
{
    public class Active_team_return : NetBase
    {
        public team_info teamINfo;
        public res_change Diamond;

        public Active_team_return() { }

        public override void Pack(ByteArray w)
        {
            // UnPack reads teamINfo first, so this order must stay fixed, and both fields need
            // values before Pack runs.
            teamINfo.Pack(w);
            Diamond.Pack(w);

        }

        public static Active_team_return UnPack(ByteArray reader)
        {
            Active_team_return data = new Active_team_return();
            data.teamINfo = team_info.UnPack(reader);
            data.Diamond = res_change.UnPack(reader);

            return data;
        }

    }

}
