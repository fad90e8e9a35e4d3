
/*
 * Serialises a battle report: an abandon flag, a team id, three arrays (own ship durability,
 * construction states, enemy ship durability), a record string and a debug flag. Each array goes
 * out as a 16-bit count and then its elements, and each element packs itself. UnPack mirrors Pack
 * step by step, so any field that is added or moved must change in both.
 */
namespace NetProto.Proto
{
    public class fight_enemy_report : NetBase
    {
        public bool isAbandon;
        public byte teamId;
        /// <summary>
        /// info_dura and info_dura_enemy share an element type, so only their position on the wire
        /// tells them apart; swapping their order in one method exchanges the two sides without any
        /// error.
        /// </summary>
        public warship_durability_info[] info_dura;
        public fight_construction[] info_con;
        public warship_durability_info[] info_dura_enemy;
        public string record;
        public bool debug;

        public fight_enemy_report() { }


        public override void Pack(ByteArray w)
        {
            w.WriteBoolean(isAbandon);
            w.WriteUnsignedInt8(teamId);
            // Each array must be non-null and hold at most 65535 elements, because the length is
            // cast to a 16-bit count.
            w.WriteUnsignedInt16((ushort)info_dura.Length);
            for (int i = 0; i < info_dura.Length; i ++)
            {
                info_dura[i].Pack(w);
            }
            w.WriteUnsignedInt16((ushort)info_con.Length);
            for (int i = 0; i < info_con.Length; i ++)
            {
                info_con[i].Pack(w);
            }
            w.WriteUnsignedInt16((ushort)info_dura_enemy.Length);
            for (int i = 0; i < info_dura_enemy.Length; i ++)
            {
                info_dura_enemy[i].Pack(w);
            }
            // record is written with WriteUTF and read back with ReadUTFBytes, the same pairing
            // these messages use for every string.
            w.WriteUTF(record);
            w.WriteBoolean(debug);
        }

        public static fight_enemy_report UnPack(ByteArray reader)
        {
            fight_enemy_report fight_enemy_report =  new fight_enemy_report();
            fight_enemy_report.isAbandon = reader.ReadBoolean();
            fight_enemy_report.teamId = reader.ReadUnsignedInt8();
            ushort info_duraNum = reader.ReadUnsignedInt16();
            fight_enemy_report.info_dura = new warship_durability_info[info_duraNum];
            for (int i = 0; i < info_duraNum; i++)
            {
                fight_enemy_report.info_dura[i] = warship_durability_info.UnPack(reader);
            }
            ushort info_conNum = reader.ReadUnsignedInt16();
            fight_enemy_report.info_con = new fight_construction[info_conNum];
            for (int i = 0; i < info_conNum; i++)
            {
                fight_enemy_report.info_con[i] = fight_construction.UnPack(reader);
            }
            ushort info_dura_enemyNum = reader.ReadUnsignedInt16();
            fight_enemy_report.info_dura_enemy = new warship_durability_info[info_dura_enemyNum];
            for (int i = 0; i < info_dura_enemyNum; i++)
            {
                fight_enemy_report.info_dura_enemy[i] = warship_durability_info.UnPack(reader);
            }
            fight_enemy_report.record = reader.ReadUTFBytes();
            // debug is last on the wire, so it is read only after the whole record string.
            fight_enemy_report.debug = reader.ReadBoolean();
            return fight_enemy_report;
        }
    }
}
