// Stand-in for Unity IAP (UnityEngine.Purchasing): UnityPurchasing.Initialize and the store behind it, which takes no payment.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        /// <summary>
        /// Sets up the stand-in store with the builder's products and answers at once: OnInitialized with
        /// every product available, or OnInitializeFailed(NoProductsAvailable) when the builder has none.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StandInStore store = new StandInStore(listener, builder.m_Products);
            if (store.products.count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            StandInStore.Current = store;
            listener.OnInitialized(store, store);
        }
    }

    /// <summary>
    /// The store the stand-in answers with. No payment can be made here: every InitiatePurchase is
    /// answered with OnPurchaseFailed(product, PurchasingUnavailable) on the next frame. A purchase
    /// reaches the game's ProcessPurchase only through CompletePendingPurchaseAsPaidForTest, a hook for
    /// tests alone.
    /// </summary>
    public class StandInStore : IStoreController, IExtensionProvider, IGooglePlayStoreExtensions
    {
        private readonly IStoreListener m_Listener;
        private readonly ProductCollection m_Products = new ProductCollection();

        internal StandInStore(IStoreListener listener, List<ProductDefinition> definitions)
        {
            m_Listener = listener;
            foreach (ProductDefinition definition in definitions)
            {
                m_Products.Add(new Product(definition));
            }
        }

        /// <summary>
        /// The store of the last successful UnityPurchasing.Initialize; null before.
        /// </summary>
        public static StandInStore Current { get; internal set; }

        public ProductCollection products
        {
            get { return m_Products; }
        }

        /// <summary>
        /// An unknown id starts nothing; a known product is answered as not paid, at the start of the
        /// next frame, as a store's answer comes after the call that asked.
        /// </summary>
        public void InitiatePurchase(string productId)
        {
            Product product = m_Products.WithID(productId);
            if (product == null)
            {
                return;
            }
            PurchaseFailureReason reason = product.availableToPurchase ? PurchaseFailureReason.PurchasingUnavailable : PurchaseFailureReason.ProductUnavailable;
            Debug.Log("Unity IAP stand-in: no payment is taken here; the purchase of " + productId + " fails (" + reason + ")");
            Jobs.Add(() =>
            {
                m_Listener.OnPurchaseFailed(product, reason);
                return true;
            });
        }

        /// <summary>
        /// The extensions are answered by the store itself; they take no calls.
        /// </summary>
        public T GetExtension<T>() where T : IStoreExtension
        {
            return this is T ? (T)(object)this : default(T);
        }

        /// <summary>
        /// TEST HOOK ONLY — nothing in the game or host calls it. Completes a purchase of a known
        /// product as paid on the current store: the product gets the transaction id and receipt
        /// given, and the game's ProcessPurchase is called with it. Returns the listener's answer,
        /// or null when no store is initialised or the product is unknown.
        /// </summary>
        public static PurchaseProcessingResult? CompletePendingPurchaseAsPaidForTest(string productId, string transactionId, string receipt)
        {
            StandInStore store = Current;
            if (store == null)
            {
                return null;
            }
            Product product = store.m_Products.WithID(productId);
            if (product == null)
            {
                return null;
            }
            product.transactionID = transactionId;
            product.receipt = receipt;
            return store.m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
        }
    }
}
