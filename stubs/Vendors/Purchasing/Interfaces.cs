// Stand-in for Unity IAP (UnityEngine.Purchasing, UnityEngine.Purchasing.Extension): the listener,
// controller, module and store interfaces and the module/store base classes. IPurchasingModule is declared
// in UnityEngine.Purchasing, where the game's files look for it.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    /// <summary>
    /// Only Product overloads are declared here. Unity IAP's controller also has InitiatePurchase
    /// taking a product id string.
    /// </summary>
    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void ConfirmPendingPurchase(Product product);
    }

    /// <summary>Store-specific extensions (none are offered by the stand-in store).</summary>
    public interface IExtensionProvider
    {
    }

    /// <summary>A module that registers stores when a ConfigurationBuilder is set up.</summary>
    public interface IPurchasingModule
    {
        void Configure(IPurchasingBinder binder);
    }
}

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingBinder
    {
        void RegisterStore(string name, IStore store);
    }

    public interface IStore
    {
        void Initialize(IStoreCallback callback);
        void RetrieveProducts(ReadOnlyCollection<ProductDefinition> products);
        void Purchase(ProductDefinition product, string developerPayload);
        void FinishTransaction(ProductDefinition product, string transactionId);
    }

    /// <summary>
    /// No setup-failure callback is declared, so a store here cannot report that it failed to
    /// initialize. Unity IAP's IStoreCallback has OnSetupFailed for that.
    /// </summary>
    public interface IStoreCallback
    {
        void OnProductsRetrieved(List<ProductDescription> products);
        void OnPurchaseSucceeded(string storeSpecificId, string receipt, string transactionIdentifier);
        void OnPurchaseFailed(PurchaseFailureDescription desc);
    }

    public abstract class AbstractPurchasingModule : IPurchasingModule
    {
        protected IPurchasingBinder m_Binder;

        public void Configure(IPurchasingBinder binder)
        {
            m_Binder = binder;
            Configure();
        }

        protected void RegisterStore(string name, IStore store)
        {
            m_Binder.RegisterStore(name, store);
        }

        public abstract void Configure();
    }

    public abstract class AbstractStore : IStore
    {
        public abstract void Initialize(IStoreCallback callback);
        public abstract void RetrieveProducts(ReadOnlyCollection<ProductDefinition> products);
        public abstract void Purchase(ProductDefinition product, string developerPayload);
        public abstract void FinishTransaction(ProductDefinition product, string transactionId);
    }

    /// <summary>A store's description of one product (with the receipt of an unfinished purchase, if any).</summary>
    public class ProductDescription
    {
        public ProductDescription(string id, ProductMetadata metadata) : this(id, metadata, null, null) { }

        public ProductDescription(string id, ProductMetadata metadata, string receipt, string transactionId)
        {
            storeSpecificId = id;
            this.metadata = metadata;
            this.receipt = receipt;
            this.transactionId = transactionId;
        }

        public string storeSpecificId { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public string receipt { get; private set; }
        public string transactionId { get; set; }
    }

    public class PurchaseFailureDescription
    {
        public PurchaseFailureDescription(string productId, PurchaseFailureReason reason, string message)
        {
            this.productId = productId;
            this.reason = reason;
            this.message = message;
        }

        public string productId { get; private set; }
        public PurchaseFailureReason reason { get; private set; }
        public string message { get; private set; }
    }
}
