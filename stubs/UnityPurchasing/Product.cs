// Stand-in for Unity IAP (UnityEngine.Purchasing): Product, ProductDefinition, ProductCollection, PurchaseEventArgs and the result/failure enums.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public ProductDefinition(string id)
        {
            this.id = id;
        }

        public string id { get; private set; }
    }

    /// <summary>
    /// A product the store knows. It carries a transaction and a receipt only after a purchase was
    /// completed as paid, which here only a test's call does (StandInStore.CompletePendingPurchaseAsPaidForTest).
    /// </summary>
    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            availableToPurchase = true;
        }

        public ProductDefinition definition { get; private set; }

        public bool availableToPurchase { get; internal set; }

        public string transactionID { get; internal set; }

        public bool hasReceipt
        {
            get { return !string.IsNullOrEmpty(receipt); }
        }

        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        private readonly List<Product> m_Products = new List<Product>();

        internal void Add(Product product)
        {
            m_Products.Add(product);
        }

        internal int count
        {
            get { return m_Products.Count; }
        }

        /// <summary>
        /// Null when the store does not know the id.
        /// </summary>
        public Product WithID(string id)
        {
            foreach (Product product in m_Products)
            {
                if (product.definition.id == id)
                {
                    return product;
                }
            }
            return null;
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending,
    }

    /// <summary>
    /// Values as in Unity IAP, from PurchasingUnavailable 0 to Unknown 7; the game passes them on as ints.
    /// </summary>
    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown,
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown,
    }
}
