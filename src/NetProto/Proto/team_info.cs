/*
 * Describes one team: its byte number, a length-prefixed list of warship_config entries, then two
 * flags around a formation number. Pack and UnPack walk the same sequence, so the trailing fields
 * are reachable only after the reader has consumed every warship_config.
 */
namespace NetProto.Proto
{
    public class team_info : NetBase
    {
        public byte teamNo;
        public warship_config[] warshipConfig;
        public bool isExpedition;
        public byte formationNo;
        public bool IsDiscipline;

        public team_info() { }

        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt8(teamNo);
            w.WriteUnsignedInt16((ushort)warshipConfig.Length);
            for (int i=0; i<warshipConfig.Length; i++) 
            {
                warshipConfig[i].Pack(w);
            }
            // The two booleans sit on either side of formationNo; keeping isExpedition,
            // formationNo, IsDiscipline in this order on both sides stops them being read into the
            // wrong field.
            w.WriteBoolean(isExpedition);
            w.WriteUnsignedInt8(formationNo);
            w.WriteBoolean(IsDiscipline);

        }

        public static team_info UnPack(ByteArray reader)
        {
            team_info data = new team_info();
            data.teamNo = reader.ReadUnsignedInt8();
            ushort warshipConfig_len = reader.ReadUnsignedInt16();
            data.warshipConfig = new warship_config[warshipConfig_len];
            for (int i=0; i<warshipConfig_len; i++)
            {
                data.warshipConfig[i] = warship_config.UnPack(reader);
            }
            data.isExpedition = reader.ReadBoolean();
            data.formationNo = reader.ReadUnsignedInt8();
            data.IsDiscipline = reader.ReadBoolean();

            return data;
        }

    }

}
