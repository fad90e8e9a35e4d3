// Stand-in for Unity IAP (UnityEngine.Purchasing): the store set-up pieces — ConfigurationBuilder, StandardPurchasingModule, IDs, ProductType.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// A store module handed to ConfigurationBuilder.Instance.
    /// </summary>
    public interface IPurchasingModule
    {
    }

    /// <summary>
    /// The standard module; here it stands for the stand-in store, which takes no payment.
    /// </summary>
    public class StandardPurchasingModule : IPurchasingModule
    {
        private static StandardPurchasingModule s_instance;

        public static StandardPurchasingModule Instance()
        {
            if (s_instance == null)
            {
                s_instance = new StandardPurchasingModule();
            }
            return s_instance;
        }
    }

    /// <summary>
    /// Values as in Unity IAP: Consumable 0, NonConsumable 1, Subscription 2.
    /// </summary>
    public enum ProductType
    {
        Consumable = 0,
        NonConsumable = 1,
        Subscription = 2,
    }

    /// <summary>
    /// Store-specific ids of a product: each id with the store names it applies to.
    /// </summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly List<KeyValuePair<string, string>> m_Ids = new List<KeyValuePair<string, string>>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores)
            {
                m_Ids.Add(new KeyValuePair<string, string>(store, id));
            }
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return m_Ids.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Collects the products the store is set up with; UnityPurchasing.Initialize reads them.
    /// </summary>
    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> m_Products = new List<ProductDefinition>();

        private ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        /// <summary>
        /// A second product with the same id replaces the first.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            m_Products.RemoveAll(p => p.id == id);
            m_Products.Add(new ProductDefinition(id));
            return this;
        }
    }
}
