namespace Game.SDK.Purchase
{
    /// <summary>
    /// Every member returns at once or returns nothing, so this interface gives no way to learn
    /// when Init or a purchase finishes.
    /// </summary>
    public interface IPurchaseManager
    {
        /// <summary>
        /// getproduct.
        /// </summary>
        /// <param name="productID"></param>
        /// <returns></returns>
        IAPProduct GetProduct(string productID);

        /// <summary>
        /// is or not exist production.
        /// </summary>
        /// <value></value>
        bool HasProducts { get; }

        /// <summary>
        /// Init this instance.
        /// </summary>
        void Init();

        /// <summary>
        /// Buies the product.
        /// </summary>
        /// <param name="productId"></param>
        void PurchaseProduct(string productId);
    }
}
