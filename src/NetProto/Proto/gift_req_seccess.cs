/*
 * Answers with the updated warship_info followed by the gift_info change. Both nested fields must
 * be set before Pack, and UnPack reads warship first because nothing on the wire separates the
 * two.
 */
namespace NetProto.Proto
{
    /******************************************************
    奖励响应
    *******************************************************/
    public class gift_req_seccess : NetBase
    {
        public warship_info warship;
        public gift_info giftchange;

        public gift_req_seccess() { }

        public override void Pack(ByteArray w)
        {
            warship.Pack(w);
            giftchange.Pack(w);

        }

        public static gift_req_seccess UnPack(ByteArray reader)
        {
            gift_req_seccess data = new gift_req_seccess();
            data.warship = warship_info.UnPack(reader);
            data.giftchange = gift_info.UnPack(reader);

            return data;
        }

    }

}
