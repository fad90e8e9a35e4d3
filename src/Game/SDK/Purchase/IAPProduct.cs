/*
 * A read-only product record passed in purchase events; its values are fixed in the constructor
 * and exposed through getters only.
 */
namespace Game.SDK.Purchase
{
    public class IAPProduct
    {
        private string transactionID;
        private string productID;
        private string isoCurrencyCode;
        private string localizedDescription;
        private decimal localizedPrice;
        private string localizedPriceString;
        private string localizedTitle;
        private string paymentType;

        /// <summary>
        /// Arguments come in the order transaction, product id, currency code, price string, price.
        /// FakeIAPManager passes null, the iapId, USD, USD and the config price, so TransactionID
        /// is null and LocalizedPriceString reads USD.
        /// </summary>
        public IAPProduct(string transaction, string iapId, string currencyCode, string priceString, decimal price, string description = null, string title = null)
        {
            transactionID = transaction;
            productID = iapId;
            isoCurrencyCode = currencyCode;
            localizedPriceString = priceString;
            localizedPrice = price;
            localizedDescription = description;
            localizedTitle = title;
        }

        public string TransactionID
        {
            get
            {
                return transactionID;
            }
        }

        /// <summary>
        /// The key FakeIAPManager uses for its product table.
        /// </summary>
        public string ProductID
        {
            get
            {
                return productID;
            }
        }

        public string IsoCurrencyCode
        {
            get
            {
                return isoCurrencyCode;
            }
        }

        public string LocalizedDescription
        {
            get
            {
                return localizedDescription;
            }
        }

        public decimal LocalizedPrice
        {
            get
            {
                return localizedPrice;
            }
        }

        public string LocalizedPriceString
        {
            get
            {
                return localizedPriceString;
            }
        }

        public string LocalizedTitle
        {
            get
            {
                return localizedTitle;
            }
        }

        public string PaymentType
        {
            get
            {
                return paymentType;
            }
        }
    }
}
