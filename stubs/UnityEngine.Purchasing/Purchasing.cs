// Stand-in for Unity IAP, Unity's store (no store or billing here): initialising succeeds with the
// products declared, and the store answers unpaid: nothing is owned. Only a test's own
// StoreStandIn.MarkBought(id) makes a product owned; on initialising, each owned product declared
// is handed to the listener's ProcessPurchase, as a store restores it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid,
        UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown
    }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() { return instance; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            // Ignores the modules given, while Unity IAP uses them to choose the store.
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; }
        public ProductType type { get; }
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        /// <summary>
        /// Only a StoreStandIn.MarkBought call makes this true; in Unity IAP a receipt comes from
        /// the store.
        /// </summary>
        public bool hasReceipt { get { return StoreStandIn.IsBought(definition.id); } }
        internal Product(ProductDefinition definition) { this.definition = definition; }
    }

    public class ProductCollection
    {
        public Product[] all { get; }
        internal ProductCollection(Product[] all) { this.all = all; }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public interface IExtensionProvider { }

    public interface IStoreController
    {
        ProductCollection products { get; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            Store store = new Store { products = new ProductCollection(builder.products.Select(d => new Product(d)).ToArray()) };
            // OnInitialized runs inside Initialize, before it returns, and restored products
            // follow at once; Unity IAP answers asynchronously.
            listener.OnInitialized(store, store);
            foreach (Product product in store.products.all.Where(p => p.hasReceipt))
            {
                // The result is ignored here, so Pending changes nothing, unlike Unity IAP, which
                // keeps a pending purchase until it is confirmed.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
        }

        private class Store : IStoreController, IExtensionProvider
        {
            public ProductCollection products { get; set; }
        }
    }

    // Test hook: the only way a product becomes owned. Nothing in the game, its start, its
    // settings or its files calls it.
    public static class StoreStandIn
    {
        private static readonly HashSet<string> bought = new HashSet<string>();

        public static void MarkBought(string productId) { bought.Add(productId); }
        public static bool IsBought(string productId) { return bought.Contains(productId); }
        public static void Reset() { bought.Clear(); }
    }
}
