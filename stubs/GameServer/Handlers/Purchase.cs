// Stands in for the game server's payment side (Assets/Script/SDK/Purchase/Pay/*.cs) and its redeem
// codes (ExchangePagesController.cs). Real money is never granted: a store receipt cannot be verified
// here, so recharge_verify_req always fails, recharge_rmb_notify is never pushed, shop_order_notice_req
// grants nothing, and first-pay, month-card and recharge counters (user.basic.rechangeTimes,
// totalRechange, monthcardTime) are never raised. No redeem codes exist.
using NetProto.Api;
using NetProto.Proto;

namespace GameServer
{
    public static partial class Codes
    {
        public const int PurchaseRefused = 99021;
        public const int NoSuchCode = 99022;
    }

    internal static class Purchase
    {
        /// <summary>
        /// The order (paraminfo[0]) goes back with -1 verify tries: the client drops it for good
        /// (Unity_GooglePay/Unity_AppStorePay server_BuyFail_CalBack).
        /// </summary>
        [Handler(ENetMsgId.recharge_verify_req)]
        private static void Verify(Session s, byte[] body)
        {
            verify_recharge order = verify_recharge.UnPack(new ByteArray(body));
            Server.Log("recharge_verify_req for shop id " + order.shopid + ": refused, nothing is paid here");
            s.Send(ENetMsgId.recharge_verify_failed_ack, new verify_recharge_fail_info { paraminfo = order.paraminfo, orderFailureVerifyTimes = -1 });
        }

        /// <summary>
        /// Its only reply (shop_order_notice_success_ack) counts as paid on the client, so it is never sent.
        /// </summary>
        [Handler(ENetMsgId.shop_order_notice_req)]
        private static void OrderNotice(Session s, byte[] body)
        {
            s.Fail(ENetMsgId.error_ack, Codes.PurchaseRefused);
        }

        [Handler(ENetMsgId.CDKEY_req)]
        private static void RedeemCode(Session s, byte[] body)
        {
            s.Fail(ENetMsgId.error_ack, Codes.NoSuchCode);
        }
    }
}
