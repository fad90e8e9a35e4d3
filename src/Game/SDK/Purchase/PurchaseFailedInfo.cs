/*
 * Payload of a purchase-failure event: the product and the failure reason.
 */
using Game.Config;

namespace Game.SDK.Purchase
{
    public class PurchaseFailedInfo
    {
        public IAPProduct product;
        public PurchaseFailureReason reason;

        public PurchaseFailedInfo()
        {
        }
    }
}
