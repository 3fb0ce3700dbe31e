// Stand-in for Unity IAP (UnityEngine.Purchasing, over the app store's billing, Google Play or
// the App Store, not on this machine): the store is ready at once and every purchase answers
// unpaid (PaymentDeclined), unless a test's own call has set the next one to pay. A paid
// purchase carries a Google Play receipt whose payload holds the order ("json") and the store's
// signature (the order in base64).
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable
    }

    public enum InitializationFailureReason
    {
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public interface IExtensionProvider
    {
    }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class Product
    {
        internal Product(string receipt)
        {
            this.receipt = receipt;
        }

        public string receipt { get; }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; }
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    // The store sells whatever id it is asked for; the game server checks the ids it credits.
    public class ConfigurationBuilder
    {
        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Store store = new Store(listener);
            listener.OnInitialized(store, store);
        }
    }

    /// <summary>
    /// Stand-in only (no Unity IAP counterpart): the store behind the controller.
    /// </summary>
    public class Store : IStoreController, IExtensionProvider
    {
        private static bool payNext;
        private static int orders;

        private readonly IStoreListener listener;

        internal Store(IStoreListener listener)
        {
            this.listener = listener;
        }

        /// <summary>
        /// For tests only: the next purchase is paid.
        /// </summary>
        public static void PayNextPurchase()
        {
            payNext = true;
        }

        public void InitiatePurchase(string productId)
        {
            if (!payNext)
            {
                listener.OnPurchaseFailed(new Product(null), PurchaseFailureReason.PaymentDeclined);
                return;
            }
            payNext = false;
            orders++;
            string purchaseData = JsonSerializer.Serialize(new { orderId = "GPA." + orders, productId });
            string signature = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(purchaseData));
            string payload = JsonSerializer.Serialize(new { json = purchaseData, signature });
            listener.ProcessPurchase(new PurchaseEventArgs(new Product(JsonSerializer.Serialize(new { Store = "GooglePlay", TransactionID = "GPA." + orders, Payload = payload }))));
        }
    }
}
