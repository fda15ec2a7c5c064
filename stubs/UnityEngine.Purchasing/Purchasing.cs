// Stand-in for the Unity IAP billing service (UnityEngine.Purchasing): only what the game's Purchaser
// calls. It answers unpaid: every purchase fails, unless a test's own call to PayForTests sets it to pay.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }

    public enum PurchaseFailureReason { PaymentDeclined }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum InitializationFailureReason { PurchasingUnavailable }

    public class Product
    {
        public string id { get; internal set; }
        public ProductType type { get; internal set; }
        public bool availableToPurchase => true;
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        Product WithID(string id);
        void InitiatePurchase(Product product);
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();
        public static ConfigurationBuilder Instance() => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new Product { id = id, type = type });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        static bool paid;

        /// <summary>For tests only: the store then takes payment for every purchase.</summary>
        public static void PayForTests(bool pays) => paid = pays;

        /// <summary>
        /// Unity IAP initializes asynchronously and can report OnInitializeFailed, whereas this
        /// stub calls OnInitialized at once and never fails.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) =>
            listener.OnInitialized(new Store(listener, builder.products));

        class Store : IStoreController
        {
            readonly IStoreListener listener;
            readonly List<Product> products;
            public Store(IStoreListener listener, List<Product> products) { this.listener = listener; this.products = products; }

            public Product WithID(string id) => products.FirstOrDefault(p => p.id == id);

            public void InitiatePurchase(Product product)
            {
                if (!paid)
                {
                    EngineLoop.Report("store: purchase of " + product.id + " declined");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                EngineLoop.Report("store: purchase of " + product.id + " paid");
                // This stub ignores what ProcessPurchase returns, so Pending counts the same as
                // Complete. Unity IAP keeps a pending purchase and delivers it again.
                listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            }
        }
    }
}
