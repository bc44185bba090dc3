// Stand-in for Unity IAP (UnityEngine.Purchasing), a billing service: a plain stand-in.
// UnityPurchasing.Initialize reports the products that were added; a purchase answers unpaid
// (OnPurchaseFailed). Only a test's own call (TestStore.PayNextPurchase) makes the next one paid.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
    }

    public enum AppStore
    {
        GooglePlay,
    }

    public enum FakeStoreUIMode
    {
        StandardUser,
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown,
    }

    public enum PurchaseFailureReason
    {
        ProductUnavailable,
        PaymentDeclined,
    }

    public enum PurchaseProcessingResult
    {
        Pending,
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
        public ProductType type { get; internal set; }
    }

    public class ProductMetadata
    {
        public string localizedTitle { get; internal set; } = string.Empty;
        public string localizedDescription { get; internal set; } = string.Empty;
        public string isoCurrencyCode { get; internal set; } = "VND";
        public decimal localizedPrice { get; internal set; }
        public string localizedPriceString { get; internal set; } = string.Empty;
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; } = new ProductMetadata();
        public bool availableToPurchase { get; internal set; } = true;
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> Items = new List<Product>();

        public Product[] all => Items.ToArray();

        public Product WithID(string id) => Items.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }

        public Product purchasedProduct { get; }
    }

    /// <summary>The receipt's common envelope.</summary>
    public class UnifiedReceipt
    {
        public string Payload;
        public string Store;
        public string TransactionID;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IExtensionProvider { }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public class StandardPurchasingModule
    {
        private static readonly StandardPurchasingModule _instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance() => _instance;

        /// <summary>
        /// The store is fixed to Google Play here; in Unity IAP this property reports the store of
        /// the platform the app was built for.
        /// </summary>
        public AppStore appStore => AppStore.GooglePlay;

        public FakeStoreUIMode useFakeStoreUIMode { get; set; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

        /// <summary>
        /// The module argument is ignored and each call gives a new, empty builder.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule first) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Products.Add(new ProductDefinition { id = id, storeSpecificId = id, type = type });
            return this;
        }
    }

    /// <summary>The test's own switch: the next purchase is paid. No run of the game calls it.</summary>
    public static class TestStore
    {
        internal static bool NextPaid;

        public static void PayNextPurchase() => NextPaid = true;
    }

    public static class UnityPurchasing
    {
        private class Store : IStoreController, IExtensionProvider
        {
            public IStoreListener Listener;
            public ProductCollection products { get; } = new ProductCollection();

            public void InitiatePurchase(string productId)
            {
                var product = products.WithID(productId);
                EngineLoop.Post(() =>
                {
                    if (product == null)
                    {
                        Listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
                        return;
                    }
                    if (!TestStore.NextPaid)
                    {
                        Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                        return;
                    }
                    TestStore.NextPaid = false;
                    product.transactionID = System.Guid.NewGuid().ToString("N");
                    product.receipt = JsonConvert.SerializeObject(new UnifiedReceipt
                    {
                        Store = "GooglePlay",
                        TransactionID = product.transactionID,
                        Payload = JsonConvert.SerializeObject(new { orderId = product.transactionID, productId }),
                    });
                    Listener.ProcessPurchase(new PurchaseEventArgs(product));
                });
            }

            /// <summary>
            /// This has an empty body: nothing is recorded or changed. In Unity IAP this call tells
            /// the store that a pending purchase has been processed, so the store stops delivering
            /// it again.
            /// </summary>
            public void ConfirmPendingPurchase(Product product) { }
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store { Listener = listener };
            store.products.Items.AddRange(builder.Products.Select(d => new Product { definition = d }));
            EngineLoop.Post(() =>
            {
                if (store.products.Items.Count == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else listener.OnInitialized(store, store);
            });
        }
    }
}
