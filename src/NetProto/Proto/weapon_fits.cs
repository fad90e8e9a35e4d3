/*
 * Wraps a batch of weapon_fit entries as a ushort count followed by each entry. Each weapon_fit
 * holds a string, so entries can differ in length, and UnPack must parse them one at a time in
 * order rather than by fixed offsets.
 */
namespace NetProto.Proto
{
    public class weapon_fits : NetBase
    {
        public weapon_fit[] fit_info;

        public weapon_fits() { }

        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt16((ushort)fit_info.Length);
            for (int i=0; i<fit_info.Length; i++) 
            {
                fit_info[i].Pack(w);
            }

        }

        public static weapon_fits UnPack(ByteArray reader)
        {
            weapon_fits data = new weapon_fits();
            ushort fit_info_len = reader.ReadUnsignedInt16();
            data.fit_info = new weapon_fit[fit_info_len];
            for (int i=0; i<fit_info_len; i++)
            {
                data.fit_info[i] = weapon_fit.UnPack(reader);
            }

            return data;
        }

    }

}
