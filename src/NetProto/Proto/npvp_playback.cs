
/*
 * Serialises data for replaying a battle: own warships, enemy warships, constructions, a record
 * string and a formation byte. The three arrays each go out as a 16-bit count and their elements,
 * followed by the string and the byte. UnPack follows the same sequence.
 */
namespace NetProto.Proto
{
    public class npvp_playback : NetBase
    {
        /// <summary>
        /// ships and shipsEnemy share the warship_info type, so which side a ship belongs to is
        /// known only from which array it sits in on the wire.
        /// </summary>
        public warship_info[] ships;
        public warship_info[] shipsEnemy;
        public construction_info[] constructions;
        public string record;
        public byte formation;

        public npvp_playback() { }


        public override void Pack(ByteArray w)
        {
            // All three arrays must be non-null when Pack runs, and the 16-bit count limits each
            // to 65535 elements.
            w.WriteUnsignedInt16((ushort)ships.Length);
            for (int i = 0; i < ships.Length; i ++)
            {
                ships[i].Pack(w);
            }
            w.WriteUnsignedInt16((ushort)shipsEnemy.Length);
            for (int i = 0; i < shipsEnemy.Length; i ++)
            {
                shipsEnemy[i].Pack(w);
            }
            w.WriteUnsignedInt16((ushort)constructions.Length);
            for (int i = 0; i < constructions.Length; i ++)
            {
                constructions[i].Pack(w);
            }
            w.WriteUTF(record);
            // formation is one byte that comes after the record string, so it can only be read
            // once the whole string has been consumed.
            w.WriteUnsignedInt8(formation);
        }

        public static npvp_playback UnPack(ByteArray reader)
        {
            npvp_playback npvp_playback =  new npvp_playback();
            ushort shipsNum = reader.ReadUnsignedInt16();
            npvp_playback.ships = new warship_info[shipsNum];
            for (int i = 0; i < shipsNum; i++)
            {
                npvp_playback.ships[i] = warship_info.UnPack(reader);
            }
            ushort shipsEnemyNum = reader.ReadUnsignedInt16();
            npvp_playback.shipsEnemy = new warship_info[shipsEnemyNum];
            for (int i = 0; i < shipsEnemyNum; i++)
            {
                npvp_playback.shipsEnemy[i] = warship_info.UnPack(reader);
            }
            ushort constructionsNum = reader.ReadUnsignedInt16();
            npvp_playback.constructions = new construction_info[constructionsNum];
            for (int i = 0; i < constructionsNum; i++)
            {
                npvp_playback.constructions[i] = construction_info.UnPack(reader);
            }
            npvp_playback.record = reader.ReadUTFBytes();
            npvp_playback.formation = reader.ReadUnsignedInt8();
            return npvp_playback;
        }
    }
}
