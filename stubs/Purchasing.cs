// Stand-in for the Unity IAP store (UnityEngine.Purchasing): billing, so it never sells. Initialising succeeds;
// every purchase answers "failed" to the store listener.
namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Unlike Unity IAP, which initialises asynchronously through the platform store, Initialize
    /// here calls OnInitialized synchronously with no extension provider. AddProduct ignores its
    /// arguments, and receipt is always null.
    /// </summary>
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum PurchaseProcessingResult { Complete, Pending }

    public interface IPurchasingModule { }
    public interface IExtensionProvider { }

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
        public string id { get; internal set; }
        public string receipt { get { return null; } }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }
        public ConfigurationBuilder AddProduct(string id, ProductType type) { return this; }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            listener.OnInitialized(new Store { listener = listener }, null);
        }

        class Store : IStoreController
        {
            public IStoreListener listener;

            public void InitiatePurchase(string productId)
            {
                listener.OnPurchaseFailed(new Product { id = productId }, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
