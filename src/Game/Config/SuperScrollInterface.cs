/*
 * Shared plain data types for purchases, item and ship rewards, time windows and warship accessory
 * data, holding fields only and no behaviour.
 */
namespace Game.Config
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }
    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        Unknown
    }
    /// <summary>
    /// QItem and QItem4 carry the same two ints but with differently cased field names, so code
    /// written against one does not compile against the other.
    /// </summary>
    public struct QItem
    {
        public int ItemId;

        public int ItemQuantity;
    }
    public struct QItem4
    {
        public int itemid;
        public int itemQuantity;
    }
    public struct RewardShip
    {
        public ulong shipId;
        public ushort typeId;
    }
    /// <summary>
    /// None is 0, so a default TimeType reads as None.
    /// </summary>
    public enum TimeType
    {
        None,
        AppointTime,
        EveryWeek,
        EveryDay,
        CreatePlayer,
        OpenServer,
        Normal,
    }
    public struct TimeValue
    {
        public string start;
        public string end;
    }
    public struct TimeValue2
    {
        public long start;
        public long end;
    }
    public struct WarshipAccessoryData
    {
        public int level;
        public string size;
        public int pos;
    }
}
